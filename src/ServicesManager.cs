/*
 * Configures and activates Play Games at startup, then tries to sign in. The result of any sign-in
 * attempt decides which of the sign-in and sign-out buttons is visible. Scores are posted only
 * while the user is authenticated. Opening the leaderboard while signed out starts a sign-in first
 * and shows the board once it succeeds.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class ServicesManager : Singleton<ServicesManager>
{
	public GameObject SignInBtn;

	public GameObject SignOutBtn;

	private void Start()
	{
		PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration.Builder().EnableSavedGames().WithInvitationDelegate(InvitationDelegateNotification).WithMatchDelegate(MatchNotification)
			.RequireGooglePlus()
			.Build();
		// The platform must be initialized and activated before the Social calls below go to Play
		// Games.
		PlayGamesPlatform.InitializeInstance(configuration);
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
		Social.localUser.Authenticate(delegate(bool success)
		{
			if (success)
			{
				SignOutBtn.SetActive(true);
				SignInBtn.SetActive(false);
			}
			else
			{
				SignInBtn.SetActive(true);
				SignOutBtn.SetActive(false);
			}
		});
	}

	private void MatchNotification(TurnBasedMatch match, bool shouldAutoLaunch)
	{
	}

	private void InvitationDelegateNotification(Invitation invitation, bool shouldAutoAccept)
	{
	}

	public void PostHighScoreToLeaderBoard(int hiScore, string leaderboardID)
	{
		// While the user is signed out, the score is dropped without any message.
		if (Social.localUser.authenticated)
		{
			Social.ReportScore(hiScore, leaderboardID, delegate(bool success)
			{
				if (success)
				{
					Debug.Log("post hi score sucess");
				}
				else
				{
					Debug.Log("fail post hi score");
				}
			});
		}
	}

	public void ShowLeaderBoard()
	{
		if (Social.localUser.authenticated)
		{
			Social.ShowLeaderboardUI();
			return;
		}
		// Activation is repeated here so that a later sign-in still goes through Play Games.
		PlayGamesPlatform.Activate();
		Social.localUser.Authenticate(delegate(bool success)
		{
			if (success)
			{
				if (Social.localUser.authenticated)
				{
					Social.ShowLeaderboardUI();
					SignOutBtn.SetActive(true);
					SignInBtn.SetActive(false);
				}
			}
			else
			{
				Debug.Log("Login failed for some reason");
				SignInBtn.SetActive(true);
				SignOutBtn.SetActive(false);
			}
		});
	}

	public void SignInGooglePlayServices()
	{
		PlayGamesPlatform.Activate();
		Social.localUser.Authenticate(delegate(bool success)
		{
			if (success)
			{
				Debug.Log("You've successfully logged in");
				SignOutBtn.SetActive(true);
				SignInBtn.SetActive(false);
			}
			else
			{
				Debug.Log("Login failed for some reason");
				SignInBtn.SetActive(true);
				SignOutBtn.SetActive(false);
			}
		});
	}

	public void SignOutGooglePlayServices()
	{
		// The buttons are swapped right away, without waiting for a callback.
		PlayGamesPlatform.Instance.SignOut();
		SignInBtn.SetActive(true);
		SignOutBtn.SetActive(false);
	}
}
