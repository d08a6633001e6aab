using UnityEngine;

public class Bonus : MonoBehaviour {
    public enum BonusType
    {
        Shield,
        Explosion,
        Smaller,
        Collect,
        Star
    }

    public BonusType bonusType;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if(GameManager.instance.gameState != GameManager.GameState.Playin)
        {
            return;
        }

	    transform.position = transform.position - Vector3.up * Time.deltaTime * 3f;
	}
}
