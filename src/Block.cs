/*
 * Each block picks a random spin speed and one of ten colors when it starts, then on every physics
 * step while the game is playing it falls at fallenSpeed, spins, and scales to follow the player's
 * small state. When the game is not playing its velocity is zeroed, so blocks freeze in place. A
 * block that drops below y = -7 removes itself, and a Normal one also resets the player's combo.
 * Kill is the other exit: it plays a sound, spawns an explosion tinted with the block's color, and
 * destroys the block.
 */
using UnityEngine;
using System.Collections;

public class Block : MonoBehaviour {
    public enum BlockType
    {
        Normal,
        Hunter
    }

    public float fallenSpeed = 3f;
    public ParticleSystem ExplosionFX;
    public Color color;
    public BlockType blockType;

    public bool bRotating = true;

    /// <summary>
    /// lowerLimit is left at 0, so the spin speed falls between 0 and 120 degrees per second.
    /// </summary>
    private float upperLimit = 120f, lowerLimit;
    private float rotSpeed;
    private Rigidbody2D rigid2D;
    private bool bSmall = false;

	// Use this for initialization
	void Start () {
        rigid2D = GetComponent<Rigidbody2D>();
        rotSpeed = Random.Range(lowerLimit, upperLimit);
        // The int overload excludes 2 and returns 0 or 1, so each direction has an even chance.
        rotSpeed *= (Random.Range(0, 2) == 0) ? 1f : -1f;
        // Values 0 to 9 each match one branch in SetColor.
        SetColor(Random.Range(0, 10));
	}

    private void FixedUpdate()
    {
        if (GameManager.instance.gameState != GameManager.GameState.Playin)
        {
            // Clearing velocity here is what stops a block falling while paused, because Fall is
            // skipped.
            rigid2D.velocity = Vector3.zero;
            return;
        }

        Fall();
        Rotate();
        SmallControl();
        // Called every step as the off-screen check, not only at destruction time.
        OnDestroy();
    }

    void Fall()
    {
        GetComponent<Rigidbody2D>().velocity = -Vector3.up * fallenSpeed;
    }

    void Rotate()
    {
        if (bRotating)
        {
            transform.Rotate(new Vector3(0f, 0f, rotSpeed) * Time.fixedDeltaTime);
        }
    }

    void SmallControl()
    {
        // The cached bSmall changes only when the player's state differs, so each coroutine starts
        // once per change rather than every step. Blocks named "Block_Destroyer" by BlockManager
        // never scale.
        if(bSmall != PlayerController.instance.bSmall && name != "Block_Destroyer")
        {
            bSmall = PlayerController.instance.bSmall;

            if(bSmall)
            {
                StartCoroutine("GoSmall");
            }
            else
            {
                StartCoroutine("GoBig");
            }
        }
    }

    void OnDestroy()
    {
        //Out of screen
        if(transform.position.y < -7)
        {
            // Only a missed Normal block costs the combo. A Hunter block leaves the screen with no
            // penalty.
            if(blockType == BlockType.Normal)
            {
                GameObject player = GameObject.Find("Kite");

                if (player != null)
                {
                    player.GetComponent<PlayerManager>().ComboReset();
                }
            }

            //This block lost
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// When we eat this block on the kite
    /// </summary>
    public void Kill()
    {
        SoundManager.instance.PlayBlockExplode();

        // The tint is set on the prefab before copying it, so the new instance inherits this
        // block's color.
        ExplosionFX.startColor = color;
        ParticleSystem go = (ParticleSystem)Instantiate(ExplosionFX, transform.position, Quaternion.identity);
        Destroy(go.gameObject, go.startLifetime + 0.1f);
        Destroy(gameObject);
    }

    IEnumerator GoSmall()
    {
        float lerpTime = 1f;
        float currentLerpTime = 0f;
        float t = 0f;

        while (currentLerpTime < lerpTime)
        {
            yield return new WaitForEndOfFrame();

            t = currentLerpTime / lerpTime;
            // Sine easing moves fast at first and then slows. Time advances three times faster
            // than real time, so the shrink takes about a third of a second. At t = 0.5, sin(π/4)
            // ≈ 0.707, giving scale 1 − 0.5·0.707 ≈ 0.65.
            t = Mathf.Sin(t * Mathf.PI * 0.5f);
            transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.5f, t);

            currentLerpTime += Time.deltaTime * 3f;
        }

        // The loop exits before t reaches 1, so the last step snaps to exactly half scale.
        yield return new WaitForEndOfFrame();
        currentLerpTime = lerpTime;
        transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.5f, lerpTime);
    }

    IEnumerator GoBig()
    {
        float lerpTime = 1f;
        float currentLerpTime = 0f;
        float t = 0f;

        while (currentLerpTime < lerpTime)
        {
            yield return new WaitForEndOfFrame();

            t = currentLerpTime / lerpTime;
            t = Mathf.Sin(t * Mathf.PI * 0.5f);
            transform.localScale = Vector3.Lerp(Vector3.one * 0.5f, Vector3.one, t);

            currentLerpTime += Time.deltaTime * 3f;
        }

        // Same snap as GoSmall, this time to full scale.
        yield return new WaitForEndOfFrame();
        currentLerpTime = lerpTime;
        transform.localScale = Vector3.Lerp(Vector3.one * 0.5f, Vector3.one, lerpTime);
    }

    private void SetColor(int seed)
    {
        // Any seed outside 0–9 leaves the block black. The color is stored in the field too, so
        // Kill can tint the explosion to match.
        Color col = Color.black;
        if (seed == 0)
        {
            col = Functions.HexToColor("EE8686FF");
        }
        else if (seed == 1)
        {
            col = Functions.HexToColor("EEBC86FF");
        }
        else if (seed == 2)
        {
            col = Functions.HexToColor("C6EE86FF");
        }
        else if (seed == 3)
        {
            col = Functions.HexToColor("86EEA5FF");
        }
        else if (seed == 4)
        {
            col = Functions.HexToColor("86E9EEFF");
        }
        else if (seed == 5)
        {
            col = Functions.HexToColor("86A5EEFF");
        }
        else if (seed == 6)
        {
            col = Functions.HexToColor("9786EEFF");
        }
        else if (seed == 7)
        {
            col = Functions.HexToColor("C186EEFF");
        }
        else if (seed == 8)
        {
            col = Functions.HexToColor("EC86EEFF");
        }
        else if (seed == 9)
        {
            col = Functions.HexToColor("EE86AFFF");
        }

        transform.GetChild(0).GetComponent<SpriteRenderer>().color = col;
        color = col;
    }
}
