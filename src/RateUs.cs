using UnityEngine;

public class RateUs : MonoBehaviour 
{
	public delegate void OnRateUsCalled();
	public OnRateUsCalled OnRateUsCalledEvents;

	public enum RateUsStatus
	{
		Active,
		Inactive
	}

	public RateUsStatus rateUsStatus;

	public PopUpCaller caller;
	public bool simulateBehavior;

	void Start ()
	{
		rateUsStatus = (RateUsStatus) PlayerPrefs.GetInt (PlayerPrefsStrings.RateUs);
		MainReferences.PresentationLayer.services.experience.OnLevelUp += ShowRateUsPopUp;

		if (simulateBehavior)
			Invoke ("DemoShowPopUp", 5f);
	}

	void DemoShowPopUp()
	{
		ShowRateUsPopUp (1);
	}

	void ShowRateUsPopUp (int level)
	{
		if (level >= Code91Parameters.RATE_US_POP_UP_START_IN_LEVEL && rateUsStatus == RateUsStatus.Active)
			caller.Initialize ();
	}

	public void RateUsNow ()
	{		
		#if UNITY_ANDROID
		Application.OpenURL ("market://details?id=" + Application.identifier);
		#elif UNITY_IOS
		Application.OpenURL("itms-apps://itunes.apple.com/app/idXXXXXXX");
		#endif

		if(OnRateUsCalledEvents != null)
			OnRateUsCalledEvents();

		DisableRateUs ();
	}

	public void RateLater ()
	{
		caller.TerminateAsCancel ();
	}

	public void DisableRateUs ()
	{
		PlayerPrefs.SetInt (PlayerPrefsStrings.RateUs, (int)RateUsStatus.Inactive);
		rateUsStatus = RateUsStatus.Inactive;
		caller.TerminateAsCancel ();
	}
}
