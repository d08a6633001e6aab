/*
 * Handles hits from the player's particles: blocks are killed and reported to PlayerManager,
 * bonuses are applied through PlayerController and removed, and stars raise the star count.
 */
using UnityEngine;

public class ParticleCollide : MonoBehaviour {

    public Transform target;
    PlayerManager playerManager;
    PlayerController playerController;
    // Use this for initialization
    void Start () {

        // Both components come from the grandparent, so this object must sit exactly two levels
        // below the player object.
        playerManager = transform.parent.parent.GetComponent<PlayerManager>();
        playerController = transform.parent.parent.GetComponent<PlayerController>();

    }
	
	/// <summary>
	/// Unity calls this only when the particle system's collision module sends collision messages.
	/// </summary>
	void OnParticleCollision (GameObject go) {
        if(go.tag == "Block")
        {
            Block block = go.GetComponent<Block>();
            // Both branches kill the block; only the PlayerManager callback differs.
            if(block.blockType == Block.BlockType.Hunter)
            {
                block.Kill();
                playerManager.OnHunterDestroyed();
            }
            else
            {
                block.Kill();
                playerManager.OnBlockDestroyed();
            }
            
        }
        else if(go.tag == "Bonus")
        {
            Bonus bonus = go.GetComponent<Bonus>();
            // The pickup sound plays for every bonus, but a type not listed below is neither
            // applied nor destroyed.
            SoundManager.instance.PlayPickupSkill();
            switch (bonus.bonusType)
            {
                case Bonus.BonusType.Shield:
                    playerController.OnShieldPickup(go.transform.position);
                    Destroy(go);
                    break;
                case Bonus.BonusType.Explosion:
                    playerController.OnExplosionPickup();
                    
                    Destroy(go);
                    break;
                case Bonus.BonusType.Smaller:
                    playerController.OnSmallPickup();
                    Destroy(go);
                    break;
                case Bonus.BonusType.Collect:
                    Debug.Log("Collect");
                    playerController.OnCollectPickup();
                    Destroy(go);
                    break;
                default:
                    break;
            }

        }
        else if(go.tag == "Star")
        {
            SoundManager.instance.PlayPickupStar();
            playerManager.StarCountChanged(playerManager.countOfStar + 1);

            Star star = go.GetComponent<Star>();
            // OnDestroy is called directly here as an ordinary Star method.
            star.OnDestroy();
            
        }
    }
}
