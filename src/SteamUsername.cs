using UnityEngine;
using Steamworks;

/// <summary>
/// The name keeps its previous value if Steam is not initialized at Start.
/// </summary>
public class SteamUsername : MonoBehaviour {

	public string steamUsername;

	// Use this for initialization
	void Start () {
		if(SteamManager.Initialized){
			steamUsername = SteamFriends.GetPersonaName();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
