/*
 * Shows the leaderboard screen, one panel per enabled LeaderboardInfo, cycled with NextLeaderboard
 * and PreviousLeaderboard. Awake filters the enabled entries into activeLeaderboards. OnEnable
 * hides all panels, shows the first active one and fills the player's own rows from local
 * progression data. The Init methods are fed profiles or rank data from outside; they rebuild the
 * rows in each container and store rank prefixes, which later UpdateSelfInfo calls reuse.
 */
using UnityEngine;
using System.Collections.Generic;
using GameSparks.Core;

public class LeaderboardDisplayer : MonoBehaviour
{

	[Header ("Main References")]
	public UILabel titleLabel;
	public LeaderboardInfo[] leaderboards;
	[ReadOnly]
	public int activeLeaderboardIndex;

	[Header ("Friend Containers")]
	public Transform trophiesFriendsContainer;
	public Transform xpLevelFriendsContainer;
	public Transform bestCircusFriendsContainer;

	[Header ("Self References")]
	public UILabel selfNameTrophy;
	public UILabel selfNameXP;
	public UILabel selfNameBestCreator;
	public UILabel selfTrophies;
	public UILabel selfXP;
	public UILabel selfBestCreator;

	UIGrid trophiesGrid;
	UIGrid xpGrid;
	UIGrid bestCircusGrid;
	/// <summary>
	/// Rank prefixes such as "3. ", kept so reopening the screen shows the last known rank before
	/// new data arrives.
	/// </summary>
	string trophyRankString = string.Empty;
	string xpRankString =  string.Empty;


	LeaderboardInfo[] activeLeaderboards;

	string selfName{ get { return MainReferences.PresentationLayer.services.GetPlayerName(); }}


	void Awake ()
	{
		List<LeaderboardInfo> temp = new List<LeaderboardInfo> ();

		foreach (LeaderboardInfo leaderboard in leaderboards)
		{
			if(leaderboard.enabled)
				temp.Add (leaderboard);
		}

		// The enabled flags are read only here, so changing them after Awake does not change which
		// panels can be cycled.
		activeLeaderboards = temp.ToArray ();
	}

	void OnEnable ()
	{
		DisableAllLeaderboards ();

		// Every reopen starts again at the first enabled leaderboard.
		activeLeaderboardIndex = 0;
		ShowLeaderboard (activeLeaderboardIndex);
		UpdateSelfInfo ();
	}

	void UpdateSelfInfo ()
	{
		selfNameTrophy.text = trophyRankString + selfName;
		// Scores here come from local progression and experience, not from the server response.
		selfTrophies.text = MainReferences.PresentationLayer.services.playerData.progression.trophies.ToString();

		selfNameXP.text = xpRankString + selfName;
		selfXP.text = MainReferences.PresentationLayer.services.experience.level.ToString();
	}

	public void InitSelfTrophies (int? trophies, int? rank)
	{
		// Rank 3 becomes "3. ", a null rank gives no prefix, and null trophies show "0".
		trophyRankString = rank == null ? string.Empty : rank.ToString () + ". ";
		string trophiesString = trophies == null ? "0" : trophies.ToString ();

		selfNameTrophy.text = trophyRankString + selfName;
		selfTrophies.text = trophiesString;
	}

	public void InitSelfExperience (int? xpLevel, int? rank)
	{
		xpRankString = rank == null ? string.Empty : rank.ToString () + ". ";
		string xpLevelString = xpLevel == null ? "0" : xpLevel.ToString ();

		selfNameXP.text = xpRankString + selfName;
		selfXP.text = xpLevelString;
	}


	public void InitTrophies (C91UserProfile[] players_trophies)
	{
		trophiesGrid = trophiesFriendsContainer.GetComponent<UIGrid> ();

		Utilities.DestroyChildren (trophiesFriendsContainer, new List<string> (){ "Empty" });

		int position = 1;
		// Position comes from array order, starting at 1. Each profile must have trophies set,
		// because .Value on a null long? throws.
		foreach (C91UserProfile player in players_trophies)
			CreateFriendInUI (player, (int)player.trophies.Value, trophiesFriendsContainer,"trophy",position++);

		// Tells the UIGrid to lay out the newly added rows.
		trophiesGrid.repositionNow = true;
	}

	public void InitBestCircus (C91UserProfile[] players_bestCircus)
	{
		bestCircusGrid = bestCircusFriendsContainer.GetComponent<UIGrid> ();

		Utilities.DestroyChildren (bestCircusFriendsContainer, new List<string> (){ "Empty" });

		int position = 1;
		// The best-circus rows use the same "xp_medal" icon as the XP rows, and need
		// bestCircusPoints set on every profile.
		foreach (C91UserProfile player in players_bestCircus)
			CreateFriendInUI (player, (int)player.bestCircusPoints.Value, bestCircusFriendsContainer,"xp_medal",position++);

		bestCircusGrid.repositionNow = true;
	}

	public void InitXpLevel (C91UserProfile[] players_xp)
	{

		xpGrid = xpLevelFriendsContainer.GetComponent<UIGrid> ();

		Utilities.DestroyChildren (xpLevelFriendsContainer, new List<string> (){ "Empty" });

		int position = 1;
 		foreach (C91UserProfile player in players_xp)
			CreateFriendInUI (player, (int)player.xpLevel.Value, xpLevelFriendsContainer, "xp_medal",position++);

		xpGrid.repositionNow = true;
	}

	void CreateFriendInUI (C91UserProfile friendProfile, int score, Transform container, string icon,int position)
	{
		GameObject friendInstantiated = Instantiate (MainReferences.PrefabReferences.friendInLeaderboard, Vector3.zero, Quaternion.identity, container) as GameObject;

		FriendDisplayer friend = friendInstantiated.GetComponent<FriendDisplayer> ();
		// Position 2 and name "Ana" give the text "2.    Ana".
		friend.name.text = position.ToString() + ".    " + friendProfile.userName;
		friend.score.text = score.ToString ();

		// The friend prefab must have a child named "Icon" with a UISprite, or this line throws.
		friendInstantiated.transform.Find ("Icon").GetComponent<UISprite> ().spriteName = icon;
	}

	public void NextLeaderboard ()
	{
		DisableAllLeaderboards ();

		// With 3 active leaderboards, index 2 wraps to 0.
		activeLeaderboardIndex = (activeLeaderboardIndex + 1 >= activeLeaderboards.Length) ? 0 : activeLeaderboardIndex + 1; 

		ShowLeaderboard (activeLeaderboardIndex);
	}

	public void PreviousLeaderboard ()
	{
		DisableAllLeaderboards ();

		// From index 0, the index wraps to the last active leaderboard.
		activeLeaderboardIndex = (activeLeaderboardIndex - 1 < 0) ? activeLeaderboards.Length - 1 : activeLeaderboardIndex - 1; 

		ShowLeaderboard (activeLeaderboardIndex);
	}

	void ShowLeaderboard (int index)
	{
		var leaderboard = activeLeaderboards [index];

		leaderboard.leaderboardObject.SetActive (true);
		titleLabel.text = LabelLocalizationManager.GetLabel (leaderboard.titleKeyString);
	}

	void DisableAllLeaderboards ()
	{
		// Loops over all configured leaderboards, including disabled ones, so disabled panels stay
		// hidden.
		foreach (LeaderboardInfo leaderboard in leaderboards)
			leaderboard.leaderboardObject.SetActive (false);
	}
}

[System.Serializable]
public class LeaderboardInfo
{
	public GameObject leaderboardObject;
	public string titleKeyString;
	/// <summary>
	/// Defaults to true, so an entry is shown unless it is unticked.
	/// </summary>
	public bool enabled = true;
}
