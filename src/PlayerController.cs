using System.Collections;
using UnityEngine;

/// <summary>
/// The kite: follows the pointer, is lost to a block unless shielded, applies the pickups and
/// ends the tutorial once its blocks are gone.
/// </summary>
public class PlayerController : MonoBehaviour {

    public static PlayerController instance = null;

    public bool bSmall;
    /// <summary>
    /// Nothing starts a head start, so this stays false.
    /// </summary>
    public bool bHeading;
    public bool bShield;

    [Header("Pickups")]
    public GameObject shield;
    public DoubleTail doubleTail;
    public float shieldTime = 10f;
    public float smallTime = 10f;

    PlayerManager playerManager;
    TailController tailController;

    void Awake () {
        instance = this;
    }

    void Start () {
        playerManager = GetComponent<PlayerManager>();
        tailController = GetComponent<TailController>();
    }

    void Update () {
        TutorialControl();

        // Only the pointer's x is followed; the kite keeps its height.
        if (GameManager.instance.gameState == GameManager.GameState.Playin && Input.GetMouseButton(0))
        {
            Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            transform.position = new Vector3(point.x, transform.position.y, transform.position.z);
        }
    }

    void TutorialControl()
    {
        GameManager manager = GameManager.instance;
        // The tutorial ends once its blocks are all smashed or have fallen off the screen.
        if (manager.bTutorial && manager.TutorialBlocks.transform.childCount == 0)
        {
            manager.bTutorial = false;
            PlayerPrefs.SetInt("tutorial", 1);
        }
        manager.Hand.SetActive(manager.bTutorial);
        manager.TutorialBlocks.SetActive(manager.bTutorial);
        manager.Tutorial.gameObject.SetActive(manager.bTutorial);
    }

    void OnTriggerEnter2D (Collider2D other) {
        if (other.tag != "Block" || bShield)
        {
            return;
        }
        SoundManager.instance.PlayPlayerExplode();
        GameManager.instance.lost(playerManager.timePassed, playerManager.destroyedBlocks);
        Destroy(gameObject);
    }

    public void OnShieldPickup(Vector3 position)
    {
        OnChangeShield(true);
        StartCoroutine(Notify(Notifications.Notification.Shield, shieldTime));
    }

    public void OnChangeShield(bool val)
    {
        bShield = val;
        shield.SetActive(val);
    }

    /// <summary>
    /// Every block on screen is killed and counted as a tail hit counts it.
    /// </summary>
    public void OnExplosionPickup()
    {
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Block"))
        {
            Block block = go.GetComponent<Block>();
            block.Kill();
            if (block.blockType == Block.BlockType.Hunter)
                playerManager.OnHunterDestroyed();
            else
                playerManager.OnBlockDestroyed();
        }
    }

    public void OnSmallPickup()
    {
        StartCoroutine(Small());
    }

    public void OnCollectPickup()
    {
        tailController.OnDoublePickup();
        doubleTail.parent.SetActive(true);
        doubleTail.ActivateTails();
        StartCoroutine(Notify(Notifications.Notification.DoubleTail, tailController.doubleTailTime));
    }

    IEnumerator Small()
    {
        bSmall = true;
        yield return new WaitForSeconds(smallTime);
        bSmall = false;
    }

    /// <summary>
    /// Shows the pickup's notification counting down its seconds, then closes it; the shield's
    /// close turns the shield off.
    /// </summary>
    IEnumerator Notify(Notifications.Notification kind, float duration)
    {
        Notifications notification = GameManager.instance.noticication;
        notification.OpenNotify(kind);
        for (float left = duration; left > 0; left -= Time.deltaTime)
        {
            notification.UpdateNotification(left);
            yield return null;
        }
        notification.CloseNotify();
        if (kind == Notifications.Notification.Shield)
        {
            notification.StartCoroutine("ShieldClose");
        }
    }
}
