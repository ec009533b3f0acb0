/*
 * Copies the player's account record between GameSparks and the playerData field. Pull requests
 * account details, overwrites each field only when the server returned a value, then raises
 * OnPlayerDataUpdate. Push sends the PlayerData it is given as attributes of a PUSH_PLAYERDATA
 * event. playerData is not created here, so it must be assigned before Pull's response arrives.
 */
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;


public class PlayerDataSynchronizationProtocol {

	public delegate void PlayerDataUpdate(PlayerData playerData);
	public PlayerDataUpdate OnPlayerDataUpdate;
	
	public PlayerData playerData;
	
	public PlayerDataSynchronizationProtocol()
	{
	}

	public void Pull()
	{
		new AccountDetailsRequest().Send((response) => {
			playerData.userId=response.UserId;
			if(response.Currency1!=null)
				playerData.tickets=(int)response.Currency1;
			if(response.Currency2!=null)
				playerData.candies=(int)response.Currency2;
			var lastCollections=response.ScriptData.GetString("lastCollections");
			if(lastCollections!=null)
				playerData.lastCollections=lastCollections;

			var levelStats=response.ScriptData.GetString("levelResults");
			// These values are stored server side as JSON strings and decoded with JsonUtility
			// into the matching types.
			if(levelStats!=null)
				playerData.levelStatistics=JsonUtility.FromJson<LevelStatistics>(levelStats);

			var progression=response.ScriptData.GetString("progression");
			if(progression!=null)
				playerData.progression=JsonUtility.FromJson<Progression>(progression);
			
			var inventory=response.ScriptData.GetString("inventory");
			if(inventory!=null)
				playerData.inventory=JsonUtility.FromJson<InteractableInventory>(inventory);

			var craftingInformation=response.ScriptData.GetString("craftingInformation");
			if(craftingInformation!=null)
				playerData.craftingInformation=craftingInformation;

			NotifyUpdate();
		});
	}
	
	void NotifyUpdate()
	{
		if(OnPlayerDataUpdate!=null)
			OnPlayerDataUpdate(playerData);
	}

	public void Push(PlayerData playerData)
	{
		bool completedUpload=false;
		
		// Sends the object passed in, not the playerData field.
		new LogEventRequest().SetEventKey("PUSH_PLAYERDATA")
			.SetEventAttribute("ticket",playerData.tickets)
			.SetEventAttribute("candy",playerData.candies)
			.SetEventAttribute("progression",JsonUtility.ToJson(playerData.progression))
			.SetEventAttribute("lastCollections",playerData.lastCollections)
			.SetEventAttribute("levelResults",JsonUtility.ToJson(playerData.levelStatistics))
			.SetEventAttribute("inventory",JsonUtility.ToJson(playerData.inventory))
			.SetEventAttribute("craftingInformation",playerData.craftingInformation)
			.Send((response) => {
			completedUpload=true;
		});
	}
}
