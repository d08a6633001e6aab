using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Counts game overs and shows an interstitial on every third one, pausing game time while the ad
/// is up.
/// </summary>
public class AdmobController : MonoBehaviour {

	public bool adShowing;

	InterstitialAd interstitial;
	AdRequest request;
	int gameOverCount;

	void Start () 
	{
		RequestInterstitial ();
	}

	void Update () 
	{
	
	}

    private void RequestInterstitial()
    {
        string adUnitId = "YOUR_AD_UNIT_ID";

        // Release the previous interstitial, then create a new one.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(adUnitId);

        // Create an ad request.
        request = new AdRequest.Builder().AddTestDevice("YOUR_TEST_DEVICE_ID").Build();

        // Listen to events the interstitial may raise.
        interstitial.OnAdFailedToLoad += FailedToLoad;
        interstitial.OnAdClosed += OnClosed;
        interstitial.OnAdLoaded += OnLoaded;
        interstitial.OnAdOpening += OnOpening;

        // Load the interstitial with the request.
        interstitial.LoadAd(request);
    }

	void ShowAd()
	{
		if(interstitial.IsLoaded())
		{
			interstitial.Show();
			// Time is frozen here and only restored in OnClosed, so the game stays paused until
			// the ad closes.
			Time.timeScale = 0;
		}
		else
		{
			Debug.Log("Interstitial not loaded !!!!");
			// A failed load is requested again, so a later game over can show it.
			RequestInterstitial();
		}
	}

	public void OnGameOver()
	{
		gameOverCount ++;
		// The counter resets only when it reaches 3, so the ad fires on the third, sixth, ninth
		// game over and so on.
		if(gameOverCount == 3)
		{
			ShowAd();
			gameOverCount = 0;
		}
	}

	void OnClosed (object sender, System.EventArgs args)
	{
		adShowing = false;
		// A shown interstitial cannot be reused, so a fresh one is requested before play resumes.
		RequestInterstitial();
		Time.timeScale = 1;
	}

	void FailedToLoad (object sender, System.EventArgs args)
	{
		Debug.LogError("Failed to load ad !!!!");
	}

	void OnLoaded (object sender, System.EventArgs args)
	{
		Debug.Log ("AD LOADED ---> [Galtalia Game] ***");
	}

	void OnOpening (object sender, System.EventArgs args)
	{
		Debug.Log ("AD OPENING ---> [Galtalia Game] ***");
	}
}
