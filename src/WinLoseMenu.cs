using UnityEngine;
using UnityEngine.UI;
using Steamworks;
using UnityEngine.SceneManagement;

/// <summary>
/// End-of-run screen for the main mode. It shows the saved stats text and, when a Steam client is
/// running, checks the player's best score on the "Main" board and uploads the new one only if it
/// beats it.
/// </summary>
public class WinLoseMenu : MonoBehaviour {

	public const int BOOSTER = 0;

	public Text txtStats;
	public Text txtCongrats;

	public string stats;

	private SteamLeaderboard_t m_SteamLeaderboard;
	private SteamLeaderboardEntries_t m_SteamLeaderboardEntries;

	private CallResult<LeaderboardFindResult_t> LeaderboardFindResult;
	private CallResult<LeaderboardScoresDownloaded_t> LeaderboardScoresDownloaded;
	private CallResult<LeaderboardScoreUploaded_t> LeaderboardScoreUploaded;

	private bool scoreChanged = false;

	void OnEnable()
	{	
		//Without an initialized steam client there is nothing to set up

		if (!SteamManager.Initialized) { return; }

		//For us to be able to get returned callbacks we create our callresult objects here 

		//We create our findresult call result object and specifiy the callback method that we want to get called the result is ready 
		LeaderboardFindResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult);

		//We create our leaderboardscores downloaded result object and specifiy the callback method that we want to get called the result is ready 
		LeaderboardScoresDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnLeaderboardScoresDownloaded);

		//We create our leaderboard score uploaded result object and specifiy the callback method that we want to get called the result is ready 
		LeaderboardScoreUploaded = CallResult<LeaderboardScoreUploaded_t>.Create(OnLeaderboardScoreUploaded);
	}
	
	//Our callback for finding a leaderboard 
	void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool bIOFailure)
	{

		if (pCallback.m_bLeaderboardFound != 0)
		{
			//We got our leaderboard!
			m_SteamLeaderboard = pCallback.m_hSteamLeaderboard;
		}

		CSteamID[] ourselves = { SteamUser.GetSteamID() };

		//We look up our ownscore in the leaderboard so we can check if we have uploaded it before we try to upload it again 
		SteamAPICall_t downloadLeaderboardEntryForUsers = SteamUserStats.DownloadLeaderboardEntriesForUsers(m_SteamLeaderboard, ourselves, ourselves.Length);

		//We bind our download call result to our method that we want the result returned to.
		LeaderboardScoresDownloaded.Set(downloadLeaderboardEntryForUsers);

	}

	void OnLeaderboardScoresDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure)
	{
		//Our leaderboardentry that the game returned to us

		m_SteamLeaderboardEntries = pCallback.m_hSteamLeaderboardEntries;

		//Our own entry and whether it could be read
		LeaderboardEntry_t leaderboardEntry;
		// Index 0 is the only entry because the download asked for the local user alone. When the
		// user has no entry yet, success is false and the score is uploaded anyway.
		bool success = SteamUserStats.GetDownloadedLeaderboardEntry(m_SteamLeaderboardEntries, 0, out leaderboardEntry, null, 0);

		//Is it a new Highscore?
		if (leaderboardEntry.m_nScore < getScore() || success == false)
		{
			//We upload our score together with our days had survived as detail score

			int[] details = { getDays() };

			// ForceUpdate replaces the stored score even when it is lower, so the comparison above
			// is what keeps a better old score.
			SteamAPICall_t uploadLeaderboardScore = SteamUserStats.UploadLeaderboardScore(m_SteamLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate, getScore(), details, 1);

			LeaderboardScoreUploaded.Set(uploadLeaderboardScore);
			// Set only after an upload is started, so the upload callback adds the rank line only
			// in that case.
			scoreChanged = true;

		}
		else
			txtStats.text += "\nYou did better before.\nCurrent Rank #" + leaderboardEntry.m_nGlobalRank;
		
	}

	void OnLeaderboardScoreUploaded(LeaderboardScoreUploaded_t pCallback, bool bIOFailure)
	{
		//Is it a new highscore?
		if (scoreChanged)
			txtStats.text += "\nYou reached a new Highscore! Congratulations\nCurrent Rank #" + 
				pCallback.m_nGlobalRankNew + " ( " + (pCallback.m_nGlobalRankPrevious - pCallback.m_nGlobalRankNew) + " )";
	}

	// Use this for initialization
	void Start () {
		// Must load before the leaderboard chain starts, because the download callback reads the
		// score from this text.
		stats = SaveFile.LoadGame("stats");

		//Find Leaderboard "Main" with above defined method calls
		if (LeaderboardFindResult != null)
		{
			SteamAPICall_t findLeaderboard = SteamUserStats.FindLeaderboard("Main");
			LeaderboardFindResult.Set(findLeaderboard);
		}

		// Any value other than 0 counts as a win.
		if (PlayerPrefs.GetInt("Win")==0)
		{
			txtCongrats.text = "Oh no! You died...\nDidn't you check the hull?\nYou're not indestructable you know?\nTry again maybe?";
			if(stats != string.Empty)
				txtStats.text = stats;
			else
				txtStats.text = "Your stats couldn't be saved... but you still lost!";
		}
		else
		{
			txtCongrats.text = "Congratulations!\nYou found the DarkMatter and saved the world!";
			if(stats != string.Empty)
				txtStats.text = stats;
			else
				txtStats.text = "Your stats couldn't be saved... but you still won!";
		}
	}

	int getScore()
	{
		// The score is the fifth line of the stats text, after its colon. A stats string with
		// fewer lines or no colon there throws here.
		return int.Parse(stats.Split('\n')[4].Split(':')[1].Trim());
	}

	int getDays()
	{
		// Days come from the third line, taking the first word after the colon, so a value such as
		// "12 days" gives 12.
		return int.Parse(stats.Split('\n')[2].Split(':')[1].Trim().Split(' ')[0]);
	}

	int getCash()
	{
		return int.Parse(stats.Split('\n')[1].Split(':')[1].Replace("$", string.Empty));
	}

	public void MainMenu()
	{
		SceneManager.LoadScene(0);
	}
}
