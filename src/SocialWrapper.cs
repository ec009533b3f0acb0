using UnityEngine;
using UnityEngine.SocialPlatforms;
using GameSparks.Core;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class SocialWrapper : MonoBehaviour
{
	public const string TWITTER_ADDRESS = "http://twitter.com/intent/tweet";
	public const string FACEBOOK_ADDRESS = "https://www.facebook.com/sharer/sharer.php?s=100";

	public const string LEADERBOARD_TROPHIES = "LEADERBOARD_TROPHIES";
	public const string LEADERBOARD_BEST_CIRCUS = "LEADERBOARD_BEST_CIRCUS";
	public const string LEADERBOARD_XP_LEVEL = "LEADERBOARD_XP_LEVEL";

	public const string TROPHY_INCREMENT_EVENT = "TROPHY_INCREMENT_EVENT";
	public const string TROPHIES_ATTR = "TROPHIES";

	public const string XP_LEVEL_EVENT = "XP_LEVEL_EVENT";
	public const string XP_LEVEL = "XP_LEVEL";

	public const string BEST_CIRCUS_EVENT = "BEST_CIRCUS_EVENT";

	public LeaderboardDisplayer leaderboardDisplayer;

	private string leaderboardSkill;
	private string leaderboardExperience;
	private string leaderboardBestCircus;
	private PopUpCaller leaderboardCaller;

	IScore[] scores;

	public enum LeaderboardType
	{
		TROPHIES,
		XP_LEVEL,
		BEST_CIRCUS
	}

	public int maxSizeOfLeaderboardPulledPlayers = 10;

	[Header("Android Leaderboards")]
	public string leaderboardSkillAndroid = "leaderboard_id";
	public string leaderboardExperienceAndroid = "leaderboard_id";
	public string leaderboardBestCircusAndroid = "leaderboard_id";

	[Header("IOS Leaderboards")]
	public string leaderboardSkillIOS = "leaderboard_id";
	public string leaderboardExperienceIOS = "leaderboard_id";
	public string leaderboardBestCircusIOS = "leaderboard_id";


	void Awake ()
	{
		leaderboardCaller = GetComponent<PopUpCaller> ();

		#if UNITY_ANDROID
		leaderboardSkill = leaderboardSkillAndroid;
		leaderboardExperience = leaderboardExperienceAndroid;
		leaderboardBestCircus = leaderboardBestCircusAndroid;

		#elif UNITY_IOS
		leaderboardSkill = leaderboardSkillIOS;
		leaderboardExperience = leaderboardExperienceIOS;
		leaderboardBestCircus = leaderboardBestCircusIOS;
		#endif
	}

	public void LoadLeaderboards ()
	{
		new GetLeaderboardEntriesRequest ()
			.SetLeaderboards (new List<string> (){ LEADERBOARD_TROPHIES, LEADERBOARD_XP_LEVEL, LEADERBOARD_BEST_CIRCUS })	
			.SetSocial (false)
			.Send ((response) => 
			{
				if (!response.HasErrors)
					FillSelfUILeaderboards (response.BaseData);

			});

		new LeaderboardDataRequest ()
			.SetLeaderboardShortCode (LEADERBOARD_TROPHIES)
			.SetEntryCount (maxSizeOfLeaderboardPulledPlayers)
			.SetOffset (0)
			.SetSocial (false)
			.Send ((response) => 		
			{	
				if (!response.HasErrors)
					FillUILeaderboard (LeaderboardType.TROPHIES, response.Data);
			});

		new LeaderboardDataRequest ()
			.SetLeaderboardShortCode (LEADERBOARD_BEST_CIRCUS)
			.SetEntryCount (maxSizeOfLeaderboardPulledPlayers)
			.SetOffset (0)
			.SetSocial (false)
			.Send ((response) => 		
				{	
					if (!response.HasErrors)
						FillUILeaderboard (LeaderboardType.BEST_CIRCUS, response.Data);
				});

		new LeaderboardDataRequest ()
			.SetLeaderboardShortCode (LEADERBOARD_XP_LEVEL)
			.SetEntryCount (maxSizeOfLeaderboardPulledPlayers)
			.SetOffset (0)
			.SetSocial (false)
			.Send ((response) => 		
				{	
					if (!response.HasErrors)
						FillUILeaderboard (LeaderboardType.XP_LEVEL, response.Data);
				});
	}

	void FillUILeaderboard(LeaderboardType type, GameSparks.Core.GSEnumerable<LeaderboardDataResponse._LeaderboardData> data)
	{
		switch (type) 
		{
			case LeaderboardType.TROPHIES:

				List<C91UserProfile> trophieUserProfiles = new List<C91UserProfile> ();

				foreach(LeaderboardDataResponse._LeaderboardData userData in data)
				{
					C91UserProfile userProfile = new C91UserProfile();
					userProfile.userName = userData.UserName;
					userProfile.trophies = userData.GetNumberValue(TROPHIES_ATTR);
					trophieUserProfiles.Add(userProfile);
				}

				leaderboardDisplayer.InitTrophies(trophieUserProfiles.ToArray());
				break;

			case LeaderboardType.BEST_CIRCUS:

				List<C91UserProfile> bestCircusUserProfiles = new List<C91UserProfile> ();

				foreach(LeaderboardDataResponse._LeaderboardData userData in data)
				{
					C91UserProfile userProfile = new C91UserProfile();
					userProfile.userName = userData.UserName;
					userProfile.bestCircusPoints = userData.GetNumberValue("CIRCUS_POINTS");
					bestCircusUserProfiles.Add(userProfile);
				}

				leaderboardDisplayer.InitBestCircus(bestCircusUserProfiles.ToArray());
				break;
			
			case LeaderboardType.XP_LEVEL:

				List<C91UserProfile> xpUserProfiles = new List<C91UserProfile> ();

				foreach(LeaderboardDataResponse._LeaderboardData userData in data)
				{
					C91UserProfile userProfile = new C91UserProfile();
					userProfile.userName = userData.UserName;
					userProfile.xpLevel = userData.GetNumberValue(XP_LEVEL);
					xpUserProfiles.Add(userProfile);
				}

				leaderboardDisplayer.InitXpLevel(xpUserProfiles.ToArray());
				break;
		}
	}

	void FillSelfUILeaderboards(GSData selfLeaderboardInfo)
	{
		GSData trophieData = selfLeaderboardInfo.GetGSData (LEADERBOARD_TROPHIES);
		GSData xpData = selfLeaderboardInfo.GetGSData (LEADERBOARD_XP_LEVEL);
		GSData bestCircusData = selfLeaderboardInfo.GetGSData (LEADERBOARD_BEST_CIRCUS);

		leaderboardDisplayer.InitSelfTrophies (trophieData.GetInt (TROPHIES_ATTR), trophieData.GetInt ("rank"));
		leaderboardDisplayer.InitSelfExperience (xpData.GetInt (XP_LEVEL), xpData.GetInt ("rank"));

		int? val = trophieData.GetInt (TROPHIES_ATTR);
		MainReferences.PresentationLayer.services.playerData.progression.trophies = val == null ? 0 : val.Value;
	}


	public void LoadFriends()
	{
		Social.localUser.LoadFriends ((bool success) => 
		{
		});
	}

	public void LoadScores ()
	{
		Social.LoadScores (leaderboardSkill, (IScore[] scores) => 
		{
			this.scores = scores;
		});
	}

	public void ShowLeaderboard ()
	{
		leaderboardCaller.Initialize ();
	}


	public void ShareInFacebook ()
	{
		Application.OpenURL ("https://www.facebook.com/sharer/sharer.php?s=100&p[title]=" + WWW.EscapeURL(LabelLocalizationManager.GetLabel ("game_name")) + "&p[summary]=" + WWW.EscapeURL(LabelLocalizationManager.GetLabel ("share_game")) + "&p[url]=" + WWW.EscapeURL("http://www.game.example/"));
	}

	public void ShareInTwitter ()
	{
		string message = LabelLocalizationManager.GetLabel ("share_game");
		Application.OpenURL ("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL (message + "\nhttp://www.game.example/"));
	}

	public void ShareViaWhatsApp ()
	{
	}

	public void LinkSocialPlatform ()
	{
		PlayerPrefs.SetInt (PlayerPrefsStrings.SocialLinked,0);

		MainReferences.PresentationLayer.services.infrastructure.ReloadScene ();
	}

	public void NotLinkSocialPlatform ()
	{
		PlayerPrefs.SetInt (PlayerPrefsStrings.SocialLinked,1);

		MainReferences.PresentationLayer.services.infrastructure.ReloadScene ();
	}

	public void PostTrophyObtainedInLeaderboard ()
	{
		MainReferences.PresentationLayer.services.playerData.progression.trophies++;

		new LogEventRequest ()
			.SetEventKey (TROPHY_INCREMENT_EVENT)
			.SetEventAttribute (TROPHIES_ATTR, 1)
			.Send ((response) => 
			   {
		});
	}
}
