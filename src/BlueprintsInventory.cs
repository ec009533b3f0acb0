/*
 * Keeps a blueprint count saved in PlayerPrefs and shows it on a label. Awake loads the saved
 * count, refreshes the label and subscribes to the services' level-win prize event. Each prize
 * event rolls a chance, and a success adds, saves and shows one blueprint in a reward pop-up.
 * PlaceBlueprintInSlot removes one and saves.
 */
using UnityEngine;

public class BlueprintsInventory : MonoBehaviour 
{
    public UILabel inventoryNumberLabel;
    public int inventory;
    public Currency.NAME type;

    [Header("References")]
    public RewardsManager rewardsManager;
    public PopUpCaller rewardCaller;

    void Awake() 
    {
        inventory = PlayerPrefs.GetInt(PlayerPrefsStrings.BlueprintsInventory, 0);
        UpdateLabel();
        // Each level-win prize event only awards a blueprint when the chance roll succeeds.
        MainReferences.PresentationLayer.services.OnLevelWinPrize += GiveBlueprintWithAProbability; 
    }  

    void UpdateLabel()
    {
        inventoryNumberLabel.text = inventory + "";
    }
        

    void GiveBlueprintWithAProbability()
    {
        if(Utilities.DidISucceed(Code91Parameters.CHANCE_OF_RECEIVING_BLUEPRINT_AFTER_PVP))
            GetBlueprint();
    }

    void GetBlueprint()
    {
        inventory++;
        PlayerPrefs.SetInt(PlayerPrefsStrings.BlueprintsInventory, inventory);
        UpdateLabel();
        // Invoke finds the method by its string name, so renaming PlayBlueprintObtainedAnimation
        // would silently stop the pop-up; the 0.2 second delay runs after the count is already
        // saved.
        Invoke("PlayBlueprintObtainedAnimation", .2f);
    }

    void PlayBlueprintObtainedAnimation()
    {
        rewardsManager.Init(type, 1);
        rewardCaller.Initialize();
    }

    public void UseBlueprintFromInventory()
    {
        // Saves the current count without changing it.
        PlayerPrefs.SetInt(PlayerPrefsStrings.BlueprintsInventory, inventory);
    }

    public void PlaceBlueprintInSlot()
    {
        inventory--;
        UpdateLabel();
        PlayerPrefs.SetInt(PlayerPrefsStrings.BlueprintsInventory, inventory);//saving an updated version of the inventory. 
    }

   
     
}
