/*
 * Fits the camera viewport to a 0.5625 (9:16) aspect, with bars on the shorter side. For example,
 * on a 1080×2400 screen the aspect is 0.45 and scaleheight is 0.8, giving a centered viewport 0.8
 * high at y = 0.1.
 */
using UnityEngine;

public class ControllingCameraAspectScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		float targetaspect = 0.5625f; 
		float windowAspect = (float)Screen.width / (float)Screen.height;
		float scaleheight = windowAspect / targetaspect;
		Camera camera = GetComponent<Camera>();
		if (scaleheight < 1.0f) 
		{
			Rect rect = camera.rect;			
			rect.width = 1.0f; 
			rect.height = scaleheight; 
			rect.x = 0; 
			rect.y = (1.0f - scaleheight) / 2.0f;			
			camera.rect = rect;
		} else
		{ // add pillarbox			
			
			float scalewidth = 1.0f / scaleheight;
			Rect rect = camera.rect;				
			rect.width = scalewidth;
			rect.height = 1.0f;
			rect.x = (1.0f - scalewidth) / 2.0f;
			rect.y = 0;		
			camera.rect = rect;			
		}
	}
}
