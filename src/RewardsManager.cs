/*
 * Shows one kind of reward. Init activates every RewardItem whose currency matches, fills in
 * "+amount" and a localized name, and hides all the others. The three-argument overload localizes
 * the given key instead of the currency name. If no item matches, every item is hidden.
 */
using UnityEngine;

public class RewardsManager : MonoBehaviour 
{
    public System.Collections.Generic.List<RewardItem> rewards;
     	
    public void Init(Currency.NAME name, int amount)
    {
        foreach(RewardItem reward in rewards)
        {
            if(reward.name == name)
            {
                reward.visualObject.SetActive(true);
                // Example: amount 3 gives the text "+3".
                reward.amountLabel.text = "+" + amount;
                reward.nameLabel.text = LabelLocalizationManager.GetLabel(name.ToString());
            }
            else
            {
                reward.visualObject.SetActive(false);
            }
        }
    }

    public void Init(Currency.NAME name, int amount, string keyString)
    {
        foreach(RewardItem reward in rewards)
        {
            if(reward.name == name)
            {
                reward.visualObject.SetActive(true);
                reward.amountLabel.text = "+" + amount;
                // The only difference from the other overload is the localization key used.
                reward.nameLabel.text = LabelLocalizationManager.GetLabel(keyString);
            }
            else
            {
                reward.visualObject.SetActive(false);
            }
        }
    }



}

/// <summary>
/// One currency's reward display; its name is compared with the currency passed to Init.
/// </summary>
[System.Serializable]
public class RewardItem
{
    public Currency.NAME name;
    public GameObject visualObject;
    public UILabel amountLabel;
    public UILabel nameLabel;    
}
