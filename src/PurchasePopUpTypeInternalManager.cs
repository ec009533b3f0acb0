/*
 * Shows the purchase price and currency icon on a purchase pop-up, taken from a PurchaseArguments
 * object passed in through arguments.
 */
using UnityEngine;

[System.Serializable]
public class PurchaseArguments
{
    public string buttonKeyString = string.Empty;
    public int purchasePrice;
    public string currencySpriteName;
}

public class PurchasePopUpTypeInternalManager : PopUpTypeInternalManager
{
    public UILabel purchasePriceLabel;
    public UISprite currencyIcon;
    public PopUpEventManager eventManager;

    protected PurchaseArguments purchaseArgs;

    void OnEnable()
    {
        // Runs on every enable. If arguments is not a PurchaseArguments the cast throws, and if it
        // is null the field reads throw.
        purchaseArgs = (PurchaseArguments)arguments;
        purchasePriceLabel.text = LabelLocalizationManager.GetLabelWithInsertion(purchaseArgs.buttonKeyString, purchaseArgs.purchasePrice.ToString());
        currencyIcon.spriteName = purchaseArgs.currencySpriteName;
    }
}
