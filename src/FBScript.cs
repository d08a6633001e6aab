/*
 * Shows a list of friends' scores from the Facebook Graph API and keeps requesting it until one
 * load succeeds. Start launches the FriendsScore coroutine, which drives the shared friendState
 * field. From NotLoaded it marks Loading, sends the score request, posts any stored local high
 * score and then waits frame by frame. FriendsCallback either rebuilds the rows under listParent
 * and sets Loaded, which ends the loop, or sets NotLoaded on cancel or error, so the coroutine
 * sends the request again. The remaining public methods are button handlers that load the Launcher
 * scene or forward to FBManager.
 */
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FBScript : MonoBehaviour {

    [Header("Score Properties")]
    public GameObject prefabFriend;
    public GameObject listParent;
    public Sprite defaultAvatar;

    public enum State {
        NotLoaded,
        Loaded,
        Loading
    };

    /// <summary>
    /// Shared by FriendsScore and FriendsCallback: only the coroutine sets Loading, and only the
    /// callback sets Loaded or moves it back to NotLoaded.
    /// </summary>
    State friendState = State.NotLoaded;

    private void Start() {
        StartCoroutine(FriendsScore());
    }

    //For friends scores
    void FriendsCallback(IResult result) {
        // A cancelled or failed request resets the state so the FriendsScore loop sends it again
        // on its next pass; the rows already shown stay as they are.
        if (result.Cancelled) {
            friendState = State.NotLoaded;
        }
        else if (result.Error != null) {
            friendState = State.NotLoaded;
        }
        else {
            var users = FBUser.CreateFromRawResult(result);
            // Destroy takes effect at the end of the frame, so the old rows are still children
            // while the new ones are added.
            foreach (Transform child in listParent.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            foreach (var entry in users) {

                var scoreID = entry.Id;
                var scoreText = entry.Score;
                var scoreName = entry.Name;

                var item = Instantiate(prefabFriend);
                // Passing false keeps the prefab's local layout values instead of converting its
                // world position into the parent's space.
                item.transform.SetParent(listParent.transform, false);

                // The prefab must have children named Name, Score and Avatar with Text, Text and
                // Image components, or the GetComponent calls below throw.
                var fname = item.transform.Find("Name");
                var fscore = item.transform.Find("Score");

                Text tName = fname.GetComponent<Text>();
                Text tScore = fscore.GetComponent<Text>();

                tName.text = scoreName;
                tScore.text = "Score: " + scoreText;
                var fAvatar = item.transform.Find("Avatar");

                Image imgAvatar = fAvatar.GetComponent<Image>();
                // The default avatar stays until the picture reply arrives; the request asks for
                // 128 by 128 so the sprite rectangle below matches the texture.
                imgAvatar.sprite = defaultAvatar;
                FB.API("/" + scoreID + "/picture?type=square&width=128&height=128", HttpMethod.GET, pictureResult =>
                {
                    // An Image destroyed before the reply arrives, for example by a later list
                    // rebuild, compares equal to null under Unity's object rules, so that reply is
                    // dropped.
                    if (pictureResult.Error != null)
                    {
                        Debug.LogError("Picture failed!");
                    }                    
                    else if (imgAvatar != null)
                    {
                        imgAvatar.sprite = Sprite.Create(pictureResult.Texture, new Rect(0, 0, 128, 128), new Vector2(0.5f, 0.5f));
                    }
                });

            }
            friendState = State.Loaded;
        }
    }

    void PostLocalScore(int score) {

        Dictionary<string, string> data = new Dictionary<string, string>();
        data["score"] = score.ToString();

        // The score is sent as a form field; only success is logged, and a failure is silently
        // ignored.
        FB.API("/me/scores", HttpMethod.POST, result => {
            if (result.Error == null) {
                Debug.Log("Local score saved!");
            }
        }, data);
    }
    public IEnumerator FriendsScore() {

        yield return new WaitForEndOfFrame();

        // Every pass yields at least one frame, so a request in flight is polled once per frame
        // until FriendsCallback changes the state.
        while (friendState != State.Loaded) {

            if (friendState == State.Loading) {

                yield return new WaitForEndOfFrame();
            }
            else if (friendState == State.Loaded) {

                yield break;
            }
            else if (friendState == State.NotLoaded) {

                yield return new WaitForEndOfFrame();

                friendState = State.Loading;

                //Get Scores of friends
                FB.API("/app/scores?fields=score", HttpMethod.GET, FriendsCallback);

                // post local score, if user is playing first time w/ FB
                if (PlayerPrefs.HasKey("highscore")) {

                    // Only a previously saved high score is posted, and because a failed load
                    // resets the state, each retry posts it again.
                    int highscore = PlayerPrefs.GetInt("highscore");
                    PostLocalScore(highscore);
                }
            }

            yield return new WaitForEndOfFrame();
        }
    }
    public void Back()
    {
        SceneManager.LoadScene("Launcher");
    }
    public void Share()
    {
        FBManager.Instance.Share();
    }
    public void Invite()
    {
        FBManager.Instance.Invite();
    }
    public void Logout()
    {
        FBManager.Instance.FBLogout();
    }
}
