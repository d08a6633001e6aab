/*
 * Two lines run from this object down to the left and right screen edges, each with an edge
 * collider whose points are kept relative to the object. ActivateTails enables them, grows each
 * line's far end over one second, and arms a timeLimit countdown. When the countdown ends,
 * DeactivateTails disables everything and the parent. Update redraws the start points each frame,
 * and the bLateActive flags switch control of the collider end from the grow coroutine to the
 * redraw methods.
 */
using UnityEngine;
using System.Collections;

public class DoubleTail : MonoBehaviour {

    public GameObject parent;
    public LineRenderer leftTail;
    public LineRenderer rightTail;
    public EdgeCollider2D leftCollider;
    public EdgeCollider2D rightCollider;

    public float downDistance = 3f;
    public float timeLimit = 10f;

    public bool bActive;

    private Vector3 end1, end2;

    private bool bLateActive1;
    private bool bLateActive2;

    private float timePassed;

	// Use this for initialization
	void Start () {
        // Half the visible width in world units is orthographicSize (half the height) times the
        // aspect. For example, size 5 at 1080×1920 gives 2.8125.
        float width = Camera.main.orthographicSize * Screen.width / Screen.height;
        // The ends are fixed in world space below the origin, so they do not move with the object.
        end1 = -Vector3.up * downDistance - Vector3.right * width;
        end2 = -Vector3.up * downDistance + Vector3.right * width;
    }
	
	// Update is called once per frame
	void Update () {
        DrawLineLeft();
        DrawLineRight();
        ManageTime();
    }

    void DrawLineLeft()
    {
        float width = Camera.main.orthographicSize * Screen.width / Screen.height;
        Vector3 start = transform.position;
        Vector3 end = -Vector3.up * downDistance - Vector3.right * width;

        leftTail.SetPosition(0, start);
        Vector2[] col = leftCollider.points;
        // Collider points are relative to the object, so subtracting its position puts the start
        // point at its origin.
        col[0] = (new Vector2(start.x, start.y)) - (Vector2)transform.position;

        // Until the grow coroutine finishes, it owns col[1], so this method leaves it alone.
        if (bLateActive1)
        {
            col[1] = (new Vector2(end.x, end.y)) - (Vector2)transform.position;
        }

        leftCollider.points = col;

        // Resetting rotation keeps the collider's points aligned with world axes.
        leftCollider.gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
    }

    void DrawLineRight()
    {
        float width = Camera.main.orthographicSize * Screen.width / Screen.height;
        Vector3 start = transform.position;
        Vector3 end = -Vector3.up * downDistance + Vector3.right * width;

        rightTail.SetPosition(0, start);
        Vector2[] col = rightCollider.points;
        col[0] = (new Vector2(start.x, start.y)) - (Vector2)transform.position;

        if(bLateActive2)
        {
            col[1] = (new Vector2(end.x, end.y)) - (Vector2)transform.position;
        }

        rightCollider.points = col;

        rightCollider.gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
    }

    public void ActivateTails()
    {
        bActive = true;
        leftTail.enabled = true;
        rightTail.enabled = true;
        leftCollider.enabled = true;
        rightCollider.enabled= true;
        StartCoroutine(FadeInTailLeft(1f));
        StartCoroutine(FadeInTailRight(1f));
        // The field counts the remaining time down, and calling this again restarts the full
        // limit.
        timePassed = timeLimit;
    }

    public void DeactivateTails()
    {
        bActive = false;
        leftTail.enabled = false;
        rightTail.enabled = false;
        leftCollider.enabled = false;
        rightCollider.enabled = false;
        parent.SetActive(false);
    }

    void ManageTime()
    {
        if(bActive)
        {
            timePassed -= Time.deltaTime;

            if(timePassed < 0)
            {
                DeactivateTails();
            }
        }
    }

    IEnumerator FadeInTailLeft(float time)
    {
        float timePassed = 0f;
        float alpha = 0f;
        // The line grows from where the object was when growth began.
        Vector3 start = transform.position;
        bLateActive1 = false;

        while(timePassed <= time)
        {
            timePassed += Time.deltaTime;
            alpha = timePassed / time;
            // Ease-in: at half time alpha ≈ 0.29. The last pass can overshoot 1, which Lerp
            // clamps.
            alpha = 1f - Mathf.Cos(alpha * Mathf.PI * 0.5f);

            Vector3 newEnd = Vector3.Lerp(start, end1, alpha);
            leftTail.SetPosition(1, newEnd);

            Vector2[] col = leftCollider.points;
            col[1] = (new Vector2(newEnd.x, newEnd.y)) - (Vector2)transform.position;
            leftCollider.points = col;
            yield return new WaitForEndOfFrame();
        }

        // Snaps the collider end to end1 exactly, then hands that point over to DrawLineLeft.
        Vector2[] colLast = leftCollider.points;
        colLast[1] = (new Vector2(end1.x, end1.y)) - (Vector2)transform.position;
        leftCollider.points = colLast;
        bLateActive1 = true;
    }

    IEnumerator FadeInTailRight(float time)
    {
        float timePassed = 0f;
        float alpha = 0f;
        Vector3 start = transform.position;
        bLateActive2 = false;

        while (timePassed <= time)
        {
            timePassed += Time.deltaTime;
            alpha = timePassed / time;
            alpha = 1f - Mathf.Cos(alpha * Mathf.PI * 0.5f);

            Vector3 newEnd = Vector3.Lerp(start, end2, alpha);
            rightTail.SetPosition(1, newEnd);

            Vector2[] col = rightCollider.points;
            col[1] = (new Vector2(newEnd.x, newEnd.y)) - (Vector2)transform.position;
            rightCollider.points = col;
            yield return new WaitForEndOfFrame();
        }

        // Same final snap for the right side, to end2.
        Vector2[] colLast = rightCollider.points;
        colLast[1] = (new Vector2(end2.x, end2.y)) - (Vector2)transform.position;
        rightCollider.points = colLast;
        bLateActive2 = true;
    }
}
