/*
 * Shows a timed power-up notice: OpenNotify picks the sprite for a Notification value and fires
 * the animator's "Open" trigger, UpdateNotification writes the remaining seconds and CloseNotify
 * fires "Close".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Notifications : MonoBehaviour {
    [Header("Images Notifications")]
    public Sprite imageShield;
    public Sprite imageDoubleTail;
    public Sprite imageNone;

    [Header("Components Reference")]
    public Text textCountDown;
    public Image imageNotify;
    public Animator animatorNotify;

    Notification currentNotify;
    bool bActive;
    float time;

    #region UI
    public void UpdateNotification(float time)
    {
        // The cast truncates, so 3.9 seconds shows as 3.
        textCountDown.text = "" + (int)time;
    }
    public void OpenNotify(Notification _notify)
    {
        // An unconsumed "Close" trigger would still fire after this open, so it is cleared first.
        animatorNotify.ResetTrigger("Close");
        currentNotify = _notify;

        switch (currentNotify)
        {
            case Notification.Shield:
                imageNotify.sprite = imageShield;
                break;
            case Notification.DoubleTail:
                imageNotify.sprite = imageDoubleTail;
                break;
            case Notification.None:
                imageNotify.sprite = imageNone;
                break;
            // All three enum values are handled; default only matters for cast values and keeps
            // the current sprite.
            default:
                break;
        }

        animatorNotify.SetTrigger("Open");
    }
    public void CloseNotify()
    {
        Debug.Log("Notification Closing...");
        animatorNotify.SetTrigger("Close");
    }
    #endregion

    IEnumerator ShieldClose()
    {
        yield return new WaitForSeconds(1.0f);

        // Finds the player by the object name "Kite" and stops quietly if it is gone; otherwise it
        // turns the shield off.
        GameObject Kite = GameObject.Find("Kite");
        if(Kite == null)
        {
            yield break;
        }
        PlayerController controller = Kite.GetComponent<PlayerController>();
        controller.OnChangeShield(false);
    }

    public enum Notification { Shield, DoubleTail, None }
    public enum NotifyState { Hide, Visible }
    public enum NotifyCommand { Open, Close }
}
