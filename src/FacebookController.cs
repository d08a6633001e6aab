using UnityEngine;

/// <summary>
/// Both Unity methods are empty, so this component does nothing.
/// </summary>
public class FacebookController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
