/*
 * Picks one of two social UI setups at start. With Play Games active, it disables googleController
 * and shows the leaderboard and Play Games button; otherwise it enables googleController and hides
 * both.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class SocialController : MonoBehaviour {

	[Header("Social Platform Dependencies")]
    public bool bFacebookActivity;
	public bool bPlayGamesActivity;

	[Header("Social Scripts")]
	public GoogleController googleController;
	public FacebookController facebookController;

	[Header("Props")]
	public GameObject ConnectWith;
	public GameObject PlayGamesButton;
	public GameObject Leaderboard;

	void Start () {
		bFacebookActivity = true;
		UpdateActivityOfPlayGames();
		if(bPlayGamesActivity)
			EnablePlayGames();
		else
			DisablePlayGames();
	}

	/// <summary>
	/// Sets the flag to true unconditionally, so Start takes the EnablePlayGames branch.
	/// </summary>
	void UpdateActivityOfPlayGames()
	{
		bPlayGamesActivity = true;
	}

	void EnablePlayGames()
	{
		googleController.enabled = false;
		this.ConnectWith.SetActive(true);
		Leaderboard.SetActive(true);
		PlayGamesButton.SetActive(true);
	}
	void DisablePlayGames()
	{
		googleController.enabled = true;
		// ConnectWith is shown in both setups.
		this.ConnectWith.SetActive(true);
		Leaderboard.SetActive(false);
		PlayGamesButton.SetActive(false);
	}
}
