using UnityEngine;
using Steamworks;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// End-of-run screen for the timed mode. It shows the total time and submits it to
/// "TimeAttackBoard", where lower values rank higher.
/// </summary>
public class WinLoseMenuTimeAttack : MonoBehaviour {
	
	public Text txtStats;
	public Text txtCongrats;
	
	public string stats;
	
	private SteamLeaderboard_t m_SteamLeaderboard;
	private SteamLeaderboardEntries_t m_SteamLeaderboardEntries;
	
	private CallResult<LeaderboardFindResult_t> LeaderboardFindResult;
	private CallResult<LeaderboardScoresDownloaded_t> LeaderboardScoresDownloaded;
	private CallResult<LeaderboardScoreUploaded_t> LeaderboardScoreUploaded;

	// Use this for initialization
	void Start () {
		stats = SaveFile.LoadGame ("time");
		txtCongrats.text = "Congratulations!\nYou found the DarkMatter and saved the world!";
		if (stats != string.Empty)
		{
			// The saved text is a number of seconds. Only hours, minutes and seconds are shown, so
			// whole days drop out: 90061 seconds shows as "01h:01m:01s".
			TimeSpan t = TimeSpan.FromSeconds( double.Parse (stats) );
			string answer = string.Format("{0:D2}h:{1:D2}m:{2:D2}s",
			                              t.Hours,
			                              t.Minutes,
			                              t.Seconds);
			txtStats.text = "Total Time: " + answer;
		}
		else
			txtStats.text = "Your stats couldn't be saved... but you still won!";
	}

	int getScore()
	{
		float score = float.Parse (stats);
		// The board holds whole seconds, so 75.5 becomes 76.
		return Mathf.RoundToInt (score);
	}

	public void MainMenu()
	{
		SceneManager.LoadScene (0);
	}

	public void UploadScore()
	{
		
		//We upload our time as score without detail scores
		
		SteamAPICall_t uploadLeaderboardScore = SteamUserStats.UploadLeaderboardScore(m_SteamLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate, getScore(), null, 0);
		
		LeaderboardScoreUploaded.Set(uploadLeaderboardScore);

		print ("UploadLeaderboardScore(" + m_SteamLeaderboard + ", ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate, " + getScore() + ", null, 0) - " + uploadLeaderboardScore);
		
	}
	
	/// <summary>
	/// Asks for global ranks 1 to 5. The result is stored but not read before the upload.
	/// </summary>
	public void DownloadEntries()
	{
		
		//We download the top global entries of the leaderboard
		SteamAPICall_t downloadLeaderboadEntries = SteamUserStats.DownloadLeaderboardEntries(m_SteamLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 5);
		
		//We bind our download call result to our method that we want the result returned to.
		LeaderboardScoresDownloaded.Set(downloadLeaderboadEntries);

		print ("DownloadLeaderboardEntries(" + m_SteamLeaderboard + ", ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 5) - " + downloadLeaderboadEntries);
	}
	
	public void FindLeaderboard()
	{
		
		//Find or create Leaderboard "TimeAttackBoard" with above defined method calls
		SteamAPICall_t findLeaderboard = SteamUserStats.FindOrCreateLeaderboard("TimeAttackBoard", ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric);
		LeaderboardFindResult.Set(findLeaderboard);

		print ("FindCreate LeaderBoard 'TimeAttackBoard' - " + findLeaderboard);
	}
	
	public void OnEnable()
	{
		//We create our findresult call result object and specifiy the callback method that we want to get called the result is ready 
		LeaderboardFindResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult);
		
		//We create our leaderboardscores downloaded result object and specifiy the callback method that we want to get called the result is ready 
		LeaderboardScoresDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnLeaderboardScoresDownloaded);
		
		//We create our leaderboard score uploaded result object and specifiy the callback method that we want to get called the result is ready 
		LeaderboardScoreUploaded = CallResult<LeaderboardScoreUploaded_t>.Create(OnLeaderboardScoreUploaded);

		// Starts the chain find, download, upload. Each step runs from the callback of the one
		// before, so the upload always happens whatever the download returned.
		FindLeaderboard ();
	}
	
	//Our callback for finding a leaderboard 
	void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool bIOFailure)
	{
		
		// When the board is not found the handle keeps its previous value and the download still
		// runs with it.
		if (pCallback.m_bLeaderboardFound != 0)
		{
			//We got our leaderboard!
			m_SteamLeaderboard = pCallback.m_hSteamLeaderboard;
		}

		DownloadEntries ();
		
	}
	
	void OnLeaderboardScoresDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
	{

		m_SteamLeaderboardEntries = pCallback.m_hSteamLeaderboardEntries;

		UploadScore ();
	}
	
	void OnLeaderboardScoreUploaded(LeaderboardScoreUploaded_t pCallback, bool bIOFailure)
	{
		// Both ranks come from Steam's upload result. With ForceUpdate the new time replaces the
		// stored one even when it is slower.
		txtStats.text +=  '\n' +
			"Your rank: #" 
				+ pCallback.m_nGlobalRankNew 
				+ "\nOld Rank: #" 
				+ pCallback.m_nGlobalRankPrevious;
	}

}
