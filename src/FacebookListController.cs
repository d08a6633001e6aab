/*
 * Requests the app's score list once at Start and fills scoreScrollList with one prefab row per
 * user, each showing a name, a score and an avatar that loads asynchronously. ScoreCallback clears
 * the old rows before adding new ones, so calling ShowFriends again replaces the list. Share posts
 * a link through the SDK's share dialog, and ShareCallback only logs the outcome. Back returns to
 * the Launcher scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Facebook.Unity;

public class FacebookListController : MonoBehaviour {

    public GameObject friendPrefab;
    public GameObject scoreScrollList;
    public Sprite defaultAvatar;
    public Image friendImage;

    // Use this for initialization
    void Start () {
        ShowFriends();
    }

    public void Back()
    {
        SceneManager.LoadScene("Launcher");
    }
    public void Share()
    {
        FacebookDelegate<IShareResult> callback = new FacebookDelegate<IShareResult>(ShareCallback);
        FB.ShareLink(new System.Uri("https://gooogle.com"), string.Empty, string.Empty, null, callback);
    }
    // Callback function on sharing
    private void ShareCallback(IShareResult result)
    {
        // A cancellation is logged as an error too, with empty error text; PostId is logged only
        // when the reply carries one.
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!string.IsNullOrEmpty(result.PostId))
        {
            Debug.Log(result.PostId);
        }
        else
        {
            Debug.Log("SharedLink Success!");
        }
    }

    public void ShowFriends()
    {
        FB.API("/app/scores?fields=score,user.limit(30)", HttpMethod.GET, ScoreCallback);
    }

    /// <summary>
    /// A cancelled or failed request is logged and leaves the list as it is.
    /// </summary>
    void ScoreCallback(IResult result)
    {
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Scores Error: " + result.Error);
            return;
        }
        var users = FBUser.CreateFromRawResult(result);
        // Old rows are removed only after a successful reply; Destroy takes effect at frame end,
        // so they briefly coexist with the new rows.
        foreach (Transform child in scoreScrollList.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        foreach (var entry in users)
        {
            
            var scoreID = entry.Id;
            var scoreText = entry.Score;
            var scoreName = entry.Name;
            var item = Instantiate(friendPrefab);
            // false keeps the prefab's local layout instead of preserving its world position.
            item.transform.SetParent(scoreScrollList.transform, false);

            // Relies on prefab children named Name, Score and Avatar; a missing one makes the
            // GetComponent call below throw.
            var fname = item.transform.Find("Name");
            var fscore = item.transform.Find("Score");

            Text tName = fname.GetComponent<Text>();
            Text tScore = fscore.GetComponent<Text>();

            tName.text = scoreName;
            tScore.text = "Score: " + scoreText;
            var fAvatar = item.transform.Find("Avatar");

            Image imgAvatar = fAvatar.GetComponent<Image>();
            imgAvatar.sprite = defaultAvatar;
            // Each row sends its own request and captures its own Image, so replies can arrive in
            // any order without mixing up the avatars.
            FB.API("/" + scoreID + "/picture?type=square&width=128&height=128", HttpMethod.GET, pictureResult =>
            {
                if (pictureResult.Error != null)
                {
                    Debug.LogError("Picture failed!");
                }
                else
                {
                    // The rectangle assumes the 128 by 128 size requested above, with the pivot
                    // centred.
                    imgAvatar.sprite = Sprite.Create(pictureResult.Texture, new Rect(0, 0, 128, 128), new Vector2(0.5f, 0.5f));
                }
            });

        }
    }
}
