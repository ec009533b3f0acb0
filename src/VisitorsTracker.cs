/*
 * Credits the player for visitors to their own circus in two steps. Init asks GameSparks for the
 * earnings, converts them to tickets and adds them to a running total in PlayerPrefs. When the
 * own-circuses map section activates, that total goes into the wallet, is reset to zero, and the
 * reward pop-up is shown.
 */
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class VisitorsTracker : MonoBehaviour {

	public Currency.NAME currencyUsed;
	public MapScroller ownCircusesMapView;
	public RewardsManager rewardsManager;
	public PopUpCaller reward;

	void Start() {
		ownCircusesMapView.OnMapSectionActivated += CheckIfOwnCircusGeneratedCurrency;
	}

	public void Init() {
		new LogEventRequest().SetEventKey("REQUEST_CIRCUS_EARNINGS").Send((response) => {
			if (!response.HasErrors) {
				int visitorsPerSecond = (int)response.ScriptData.GetInt("EARNINGS");
				// Example: an EARNINGS value of 5 with a per-visitor parameter of 2 gives 10
				// tickets.
				int ticketGenerated = visitorsPerSecond * Code91Parameters.TICKETS_GIVEN_TO_OWNER_PER_VISITOR;
				int previousTicketsAmount = PlayerPrefs.GetInt(PlayerPrefsStrings.TicketsGeneratedByVistors, 0);

				// Adding to the stored value keeps tickets from earlier requests that have not
				// been collected yet.
				PlayerPrefs.SetInt(
				   PlayerPrefsStrings.TicketsGeneratedByVistors,
				   ticketGenerated + previousTicketsAmount
				);
			} 
			else {
				Debug.LogError(response.JSONString);
			}
		});
	}

	public void CheckIfOwnCircusGeneratedCurrency() {
		int ticketsGenerated = PlayerPrefs.GetInt(PlayerPrefsStrings.TicketsGeneratedByVistors, 0);

		if (ticketsGenerated > 0) {
			MainReferences.PresentationLayer.services.wallet.IncreaseBy(currencyUsed, ticketsGenerated);
			// Resetting after crediting stops the same tickets from being paid again on the next
			// activation.
			PlayerPrefs.SetInt(PlayerPrefsStrings.TicketsGeneratedByVistors, 0);
			ShowRewardAnimation(ticketsGenerated);
		}
	}

	void ShowRewardAnimation(int ticketsGenerated) {
		rewardsManager.Init(currencyUsed, ticketsGenerated, "new_tickets_from_visitors");
		reward.Initialize();
	}
}
