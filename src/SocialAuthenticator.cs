using UnityEngine;

public class SocialAuthenticator : MonoBehaviour
{
	public delegate void OnAuthenticateEnd();
	public OnAuthenticateEnd OnUserAuthenticationEnded;
	public PlayerSocialStatus playerSocialPlatformStatus;

	void Awake ()
	{
		#if UNITY_ANDROID
		GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
			.RequestIdToken()
			.RequestServerAuthCode(false)
			.Build();


		GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
		// Activate the Google Play Games platform
		GooglePlayGames.PlayGamesPlatform.Activate();

		#endif
	}

	// Use this for initialization
	void Start () 
	{
		playerSocialPlatformStatus = (PlayerSocialStatus)PlayerPrefs.GetInt (PlayerPrefsStrings.SocialLinked, (int)playerSocialPlatformStatus);
		switch (playerSocialPlatformStatus)
		{
			case PlayerSocialStatus.LINKED:Authenticate(); break;
			case PlayerSocialStatus.UNLINKED:NotifyOnUserAuthenticationEnded(); break;
		}
	}

	void Authenticate ()
	{
		Social.localUser.Authenticate ((bool success) => 
		{
			if(success)
			{
				PlayerPrefs.SetString(PlayerPrefsStrings.UserName, Social.localUser.userName);
				MainReferences.PresentationLayer.toast.ShowToast (LabelLocalizationManager.GetLabelWithInsertion("welcome",GetPlayerDisplayName()) , 3f, 1.5f);

			}

			else
				MainReferences.PresentationLayer.toast.ShowToast (LabelLocalizationManager.GetLabel("error_social_authentication") , 3f, 1.5f);


			NotifyOnUserAuthenticationEnded();
		});	
	}

	void NotifyOnUserAuthenticationEnded ()
	{
		if(OnUserAuthenticationEnded != null)
			OnUserAuthenticationEnded();
	}


	public enum PlayerSocialStatus
	{
		LINKED,
		UNLINKED
	}

	public string GetPlayerDisplayName ()
	{
		string powerPlayer = Social.localUser.userName == string.Empty ? "NewPlayer" : Social.localUser.userName;
		return PlayerPrefs.GetString (PlayerPrefsStrings.UserName, powerPlayer);
	}

	string GetPlayerID ()
	{
		string token = "UNI_";

		#if UNITY_ANDROID
		token = "AND_";
		#endif

		return token + Social.localUser.id;

	}
}
