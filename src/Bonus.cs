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

	    // This uses fixedDeltaTime inside Update, so the fall speed per second depends on frame
	    // rate rather than being a steady 3 units.
	    transform.position = transform.position - Vector3.up * Time.fixedDeltaTime * 3f;
	}
}
