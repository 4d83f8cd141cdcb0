using UnityEngine;
using Steamworks;

/// <summary>
/// Checks the progress counters every frame and unlocks each achievement once its condition holds.
/// After any unlock, the unlocks and counters are sent to Steam together.
/// </summary>
public class SteamAchievements : MonoBehaviour {

	/// <summary>
	/// Each member's name, via ToString(), is the achievement API name sent to Steam. Renaming a
	/// member changes which achievement it sets and reads.
	/// </summary>
	private enum Achievement : int {
		ACH_DRILL_DEBUT,
		ACH_EXPLORER,
		ACH_PROFESSIONAL_DRILLER,
		ACH_END_OF_WORLD,
		ACH_EARTH_SAVER,
		ACH_DRILL_UPGRADE,
		ACH_HULL_UPGRADE,
		ACH_FUEL_UPGRADE,
		ACH_STORAGE_UPGRADE,
		ACH_METEOR_SHOWER,
		ACH_INSURANCE,
		ACH_EXPLOSIVES,
		ACH_BEACON,
		ACH_NEW_SHIP,
		ACH_ALL_UPGRADES
	};

	/// <summary>
	/// Each enum value needs one entry here. A value without an entry is never checked or unlocked.
	/// </summary>
	private Achievement_t[] m_Achievements = new Achievement_t[] {
		new Achievement_t(Achievement.ACH_DRILL_DEBUT, "Drilling Debut", "Drill your first mineral."),
		new Achievement_t(Achievement.ACH_EXPLORER, "Explorer", "Reach 100m depth."),
		new Achievement_t(Achievement.ACH_PROFESSIONAL_DRILLER, "Professional Driller", "Reach 500m depth."),
		new Achievement_t(Achievement.ACH_END_OF_WORLD, "End of the World", "Reach 1000m depth."),
		new Achievement_t(Achievement.ACH_EARTH_SAVER, "Earth Saver", "Drill Dark Matter to save the Earth."),
		new Achievement_t(Achievement.ACH_DRILL_UPGRADE, "Drill Upgrade", "Get a new drill."),
		new Achievement_t(Achievement.ACH_HULL_UPGRADE, "Hull Upgrade", "Get a new hull."),
		new Achievement_t(Achievement.ACH_FUEL_UPGRADE, "Fuel Tank Upgrade", "Get a new fuel tank."),
		new Achievement_t(Achievement.ACH_STORAGE_UPGRADE, "Storage Upgrade", "Get a new storage."),
		new Achievement_t(Achievement.ACH_METEOR_SHOWER, "Survivor", "Survive Meteor Shower."),
		new Achievement_t(Achievement.ACH_INSURANCE, "Better safe than sorry", "Buy Ship Insurance."),
		new Achievement_t(Achievement.ACH_EXPLOSIVES, "Boom", "Buy Explosives."),
		new Achievement_t(Achievement.ACH_BEACON, "No time to lose", "Buy Beacon."),
		new Achievement_t(Achievement.ACH_NEW_SHIP, "Brand new", "Buy a new ship."),
		new Achievement_t(Achievement.ACH_ALL_UPGRADES, "Ship Tuning", "Buy all upgrades.")
	};

	private CGameID m_GameID;
	private bool m_bRequestedStats;
	private bool m_bStatsValid;
	/// <summary>
	/// Only UnlockAchievement sets this, and a successful StoreStats clears it. Counters therefore
	/// reach the server only after an unlock, or on a retry after a failed store.
	/// </summary>
	private bool m_bStoreStats;

	// Stats
	private int stat_minerals_drilled;
	private int stat_cash_collected;
	private int stat_max_depth_reach;
	private int stat_dark_matter_collected;
	/// <summary>
	/// The bool flags below are never written with SetStat or read back, so they last only as long
	/// as this component.
	/// </summary>
	private bool drill_upgrade;
	private bool hull_upgrade;
	private bool fuel_upgrade;
	private bool storage_upgrade;
	private int stat_insurance;
	private int stat_explosives;
	private int stat_beacon;
	private bool new_ship;
	private bool meteor_passed;

	// Callbacks
	protected Callback<UserStatsReceived_t> m_UserStatsReceived;
	protected Callback<UserStatsStored_t> m_UserStatsStored;
	protected Callback<UserAchievementStored_t> m_UserAchievementStored;

/// <summary>
/// Callbacks are registered only when Steam is up. Without Steam, stats are never requested and no
/// achievement is checked.
/// </summary>
void OnEnable() {
	if (!SteamManager.Initialized)
		return;

	// Cache the GameID for use in the Callbacks
	m_GameID = new CGameID(SteamUtils.GetAppID());

	m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
	m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
	m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

	// These need to be reset to get the stats upon an Assembly reload in the Editor.
	m_bRequestedStats = false;
	m_bStatsValid = false;
}
	
/// <summary>
/// Retries the stats request each frame until the call succeeds, then waits for OnUserStatsReceived
/// to mark the stats valid.
/// </summary>
private void Update() {
	if (!SteamManager.Initialized)
		return;

	// Get info from Steam
	if (!m_bRequestedStats) {
		// Is Steam Loaded? if no, can't get stats, done
		if (!SteamManager.Initialized) {
			m_bRequestedStats = true;
			return;
		}

		// If yes, request our info
		bool bSuccess = SteamUserStats.RequestCurrentStats();

		// This function should only return false if we weren't logged in, and we already checked that.
		// But handle it being false again anyway, just ask again later.
		m_bRequestedStats = bSuccess;
	}

	// Checking before Steam's values arrive would work on zeros and would not know which
	// achievements were already earned.
	if (!m_bStatsValid)
		return;

	// Get info for achievemens
	foreach (Achievement_t achievement in m_Achievements) {
		// Skipping achieved entries keeps each unlock to a single SetAchievement call.
		if (achievement.m_bAchieved)
			continue;

		switch (achievement.m_eAchievementID)
		{
		case Achievement.ACH_DRILL_DEBUT:		
			if (stat_minerals_drilled > 0) {
				UnlockAchievement(achievement);
			}
			break;

		case Achievement.ACH_EXPLORER:
			if (stat_max_depth_reach >= 100) {
				UnlockAchievement(achievement);
			}
			break;
		case Achievement.ACH_PROFESSIONAL_DRILLER:
			if (stat_max_depth_reach >= 500) {
				UnlockAchievement(achievement);
			}
			break;	
		case Achievement.ACH_END_OF_WORLD:
			if (stat_max_depth_reach >= 990) {
				UnlockAchievement(achievement);
			}
			break;	
		
		case Achievement.ACH_EARTH_SAVER:
			if (stat_dark_matter_collected > 0) {
				UnlockAchievement(achievement);
			}
			break;

		case Achievement.ACH_DRILL_UPGRADE:
			if (drill_upgrade) {
				UnlockAchievement(achievement);
			}
			break;

		case Achievement.ACH_HULL_UPGRADE:
			if (hull_upgrade) {
				UnlockAchievement(achievement);
			}
			break;

		case Achievement.ACH_FUEL_UPGRADE:
			if (fuel_upgrade) {
				UnlockAchievement(achievement);
			}
			break;

		case Achievement.ACH_STORAGE_UPGRADE:
			if (storage_upgrade) {
				UnlockAchievement(achievement);
			}
			break;

		case Achievement.ACH_METEOR_SHOWER:
			if (meteor_passed) {
				UnlockAchievement(achievement);
			}
			break;

		case Achievement.ACH_INSURANCE:
			if (stat_insurance > 0) {
				UnlockAchievement(achievement);
			}
			break;

		case Achievement.ACH_EXPLOSIVES:
			if (stat_explosives > 0) {
				UnlockAchievement(achievement);
			}
			break;

		case Achievement.ACH_BEACON:
			if (stat_beacon > 0) {
				UnlockAchievement(achievement);
			}
			break;

		case Achievement.ACH_NEW_SHIP:
			if (new_ship) {
				UnlockAchievement(achievement);
			}
			break;

		case Achievement.ACH_ALL_UPGRADES:
			// Needs all four upgrade flags, so it can unlock in the same frame as the last single
			// upgrade.
			if (drill_upgrade && hull_upgrade && fuel_upgrade && storage_upgrade) {
				UnlockAchievement(achievement);
			}
			break;
		}
	}

	//Store stats in the Steam database if necessary
	if (m_bStoreStats) {
		// already set any achievements in UnlockAchievement too!

		// set stats
		SteamUserStats.SetStat("stat_minerals_drilled", stat_minerals_drilled);
		// These stat names must match the GetStat names in OnUserStatsReceived and the stats
		// defined for the app on Steam.
		SteamUserStats.SetStat("stat_cash_collected", stat_cash_collected);
		SteamUserStats.SetStat("stat_max_depth_reach", stat_max_depth_reach);
		SteamUserStats.SetStat("stat_dark_matter_collected", stat_dark_matter_collected);
		SteamUserStats.SetStat("stat_insurance", stat_insurance);
		SteamUserStats.SetStat("stat_explosives", stat_explosives);
		SteamUserStats.SetStat("stat_beacon", stat_beacon);
		
		// Update our info (send it to the server)
		bool bSuccess = SteamUserStats.StoreStats();
		
		// If this failed, we never sent anything to the server, try
		// again later.
		m_bStoreStats = !bSuccess;
	}
}

/// <summary>
/// Names must match exactly, including case. Any other string is ignored.
/// </summary>
public void SetUpgrade(string upgrade) {
	if (upgrade == "Drill") {
		drill_upgrade = true;
	} else if (upgrade == "Hull") {
		hull_upgrade = true;
	} else if (upgrade == "Storage") {
		storage_upgrade = true;
	} else if (upgrade == "Fuel") {
		fuel_upgrade = true;
	}
}

public void MeteorPassed() {
	this.meteor_passed = true;
}

/// <summary>
/// Each purchase adds one to its counter, and any count above zero unlocks the matching
/// achievement. Unknown tool names are ignored.
/// </summary>
public void AddTools(string tool) {
	if (tool == "Insurance") {
		stat_insurance++;
	} else if (tool == "Explosives") {
		stat_explosives++;
	} else if (tool == "Beacon") {
		stat_beacon++;
	}
}

public void NewShip() {
	this.new_ship = true;
}

public void AddMineralDrilled() {
	stat_minerals_drilled++;
}

/// <summary>
/// Rounding happens on every call. For example, 0.4 added three times adds nothing, while 12.6 adds
/// 13.
/// </summary>
public void AddCashCollected(float cash) {
	stat_cash_collected += Mathf.RoundToInt(cash);
}

public void AddDarkMatter() {
	stat_dark_matter_collected++;
}

/// <summary>
/// Only raises the stored record, never lowers it. For example, 99.6 rounds to 100 and already
/// counts for the 100 m check.
/// </summary>
public void SetMaxDepthReached(float depth) {
	int roundedDepth = Mathf.RoundToInt(depth);
	if (roundedDepth > stat_max_depth_reach) {
		stat_max_depth_reach = roundedDepth;
	}
}

//-----------------------------------------------------------------------------
// Purpose: Achievement array which will hold all the achievements and their relevant properties
//-----------------------------------------------------------------------------
class Achievement_t {
	public Achievement m_eAchievementID;
	public string m_strName;
	public string m_strDescription;
	public bool m_bAchieved;

	/// <summary>
	/// Creates an Achievement. You must also mirror the data provided here in https://partner.steamgames.com/apps/achievements/yourappid
	/// </summary>
	/// <param name="achievement">The "API Name Progress Stat" used to uniquely identify the achievement.</param>
	/// <param name="name">The "Display Name" that will be shown to players in game and on the Steam Community.</param>
	/// <param name="desc">The "Description" that will be shown to players in game and on the Steam Community.</param>
	public Achievement_t(Achievement achievement, string name, string desc) {
		m_eAchievementID = achievement;
		m_strName = name;
		m_strDescription = desc;
		m_bAchieved = false;
	}
	}
//-----------------------------------------------------------------------------
// Purpose: Unlock this achievement
//-----------------------------------------------------------------------------
private void UnlockAchievement(Achievement_t achievement) {
	// Marking it first makes the loop in Update skip this entry from now on. SetAchievement only
	// changes Steam's local copy until StoreStats runs.
	achievement.m_bAchieved = true;

	//mark it down
	SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());
	//Store stats end of frame
	m_bStoreStats = true;
}

//-----------------------------------------------------------------------------
// Purpose: We have stats data from Steam. It is authoritative, so update
//			our data with those results now.
//-----------------------------------------------------------------------------
private void OnUserStatsReceived(UserStatsReceived_t pCallback) {
	// Also called from OnUserStatsStored with a callback built there.
	if (!SteamManager.Initialized)
		return;

	// we may get callbacks for other games' stats arriving, ignore them
	if ((ulong)m_GameID == pCallback.m_nGameID) {
		// Values from Steam replace the local counters here, so anything counted before this
		// callback is overwritten.
		if (EResult.k_EResultOK == pCallback.m_eResult) {
			m_bStatsValid = true;

			// load achievements
			foreach (Achievement_t ach in m_Achievements) {
				// If the lookup fails, the name and description from the table above are kept.
				bool bRet = SteamUserStats.GetAchievement(ach.m_eAchievementID.ToString(), out ach.m_bAchieved);
				if (bRet) {
					ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "name");
					ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "desc");
				}
			}

			// load stats
			SteamUserStats.GetStat("stat_minerals_drilled", out stat_minerals_drilled);
			SteamUserStats.GetStat("stat_cash_collected", out stat_cash_collected);
			SteamUserStats.GetStat("stat_max_depth_reach", out stat_max_depth_reach);
			SteamUserStats.GetStat("stat_dark_matter_collected", out stat_dark_matter_collected);
			SteamUserStats.GetStat("stat_insurance", out stat_insurance);
			SteamUserStats.GetStat("stat_explosives", out stat_explosives);
			SteamUserStats.GetStat("stat_beacon", out stat_beacon);
		}
		else {
			Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
		}
	}
}

//-----------------------------------------------------------------------------
// Purpose: Our stats data was stored!
//-----------------------------------------------------------------------------
private void OnUserStatsStored(UserStatsStored_t pCallback) {
	// we may get callbacks for other games' stats arriving, ignore them
	if ((ulong)m_GameID == pCallback.m_nGameID) {
		if (EResult.k_EResultInvalidParam == pCallback.m_eResult) {
			// One or more stats we set broke a constraint. They've been reverted,
			// and we should re-iterate the values now to keep in sync.
			// Fake up a callback here so that we re-load the values.
			UserStatsReceived_t callback = new UserStatsReceived_t();
			callback.m_eResult = EResult.k_EResultOK;
			// The game ID must equal m_GameID, or OnUserStatsReceived ignores this built callback.
			callback.m_nGameID = (ulong)m_GameID;
			OnUserStatsReceived(callback);
		}
	}
}

//-----------------------------------------------------------------------------
// Purpose: An achievement was stored
//-----------------------------------------------------------------------------
private void OnAchievementStored(UserAchievementStored_t pCallback) {
}
}
