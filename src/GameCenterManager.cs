/*
 * Signs the player into the platform's social service through Unity's Social API, then opens the
 * leaderboard and reports the stored best score. Authenticate marks that a request was made, and a
 * failed sign-in leaves GameCenterState false. Later Authenticate calls then only show a message
 * box. ShowRank opens the leaderboard directly when already signed in and otherwise goes through
 * Authenticate. Both outcomes of sign-in hide the loading progress.
 */
using UnityEngine;
using Scripts.GameLogic.Managers;
using UnityEngine.SocialPlatforms;

public class GameCenterManager : MonoBehaviour {
	public bool GameCenterState = false;
	public string userInfo;
	public bool _hasRequestAuthenticated = false;

	private static GameCenterManager _instance = null;

	private GameCenterManager() {
	}
	
	// Use this for initialization
	void Start () {
    }
	
    /// <summary>
    /// Callback handed to Social.localUser.Authenticate; its result becomes GameCenterState, which
    /// gates later Authenticate calls.
    /// </summary>
    private void HandleAuthenticated(bool success) {
		GameCenterState = success;
        Debug.Log("*** HandleAuthenticated: success = " + success);

        if (success) {
            Debug.Log("torlatia game center Authenticate success");
            WindowManager.Instance.HideLoadingProgress();

            Social.ShowLeaderboardUI();
			userInfo = "Username: " + Social.localUser.userName + "\nUser ID: " + Social.localUser.id + "\nIsUnderage: " + Social.localUser.underage;
            // PlayerPrefs.GetInt returns 0 for a missing key, so a player with no saved score
            // reports 0.
            int hightScore = PlayerPrefs.GetInt("HighestScore");
            Instance.ReportScore(hightScore);
        } else {
            Debug.Log("torlatia game center Authenticate fail");
            WindowManager.Instance.HideLoadingProgress();
            NeedOpenGameCenter();
        }
    }

    private void NeedOpenGameCenter() {
       WindowManager.Instance.ShowMessageBox("请先打开GameCenter功能", true);
    }

	public void Authenticate() {
        // Example: the first call passes. After a failed callback, the flag is true and the state
        // false, so later calls only show the message.
        if(_hasRequestAuthenticated && !GameCenterState) {
            NeedOpenGameCenter();
            return;
        }

        _hasRequestAuthenticated = true;
        Debug.Log("torlatia game center Authenticate");

        Social.localUser.Authenticate(HandleAuthenticated);
    }

    public static GameCenterManager Instance {
        get {
            if (ReferenceEquals(_instance, null)) {
                _instance = new GameCenterManager();
            }

            return _instance;
        }
    }

	public void ShowRank() {
        if(Social.localUser.authenticated) {
            Social.ShowLeaderboardUI();
            WindowManager.Instance.HideLoadingProgress();
        }
        else {
            Authenticate();
        }
    }

    /// <summary>
    /// Does nothing when not signed in; the score goes to the leaderboard with id snake_rank.
    /// </summary>
    public void ReportScore(int score) {
        if (Social.localUser.authenticated) {
            Social.ReportScore(score, "snake_rank", HandleScoreReported);
        }
    }

    public void HandleScoreReported(bool success)
    {
        Debug.Log("*** HandleScoreReported: success = " + success);
    }

    private void HandleProgressReported(bool success)
    {
        Debug.Log("*** HandleProgressReported: success = " + success);
    }
}
