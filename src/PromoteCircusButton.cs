/*
 * Lets the player pay to promote their level's visibility. UpdateState sets two activeAt flags
 * when the player or editor is enabled and after a level saves successfully. The first flag
 * follows whether the level is online; the second is true only while the level is not already
 * promoted. OnClick ignores clicks during an open pop-up or for offline levels; otherwise it sets
 * the price and opens the purchase pop-up. PromoteCircusNow checks the wallet, deducts the price,
 * stores new visibility data, then saves, uploads and shows a toast.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public class PromoteCircusButton : GuiButtons
{
    public PopUpCaller caller;
    public ActiveAt activeAt;
    public PresentationLayer presentation;
    public PurchaseArguments arguments;

    public Currency.NAME currencyThatWillPayPromotion = Currency.NAME.CANDY;


    void Start()
    {
        presentation.player.OnEnabled += UpdateState;
        presentation.editor.OnEnabled += UpdateState;
        MainReferences.PresentationLayer.services.validLevelInsurer.OnLevelSavedSuccessfully += UpdateState; // I'm doing this cause this updates the callback when a new level is generated.
    }

    void UpdateState()
    {
        activeAt.controlBoolean = presentation.player.levelData.informationData.isOnline;

        // controlBoolean2 is the inverse of the promotion flag.
        if(presentation.player.levelData.informationData.levelVisibilityData.isLevelBeingPromoted)
            activeAt.controlBoolean2 = false;
        else
            activeAt.controlBoolean2 = true;
        
          
    }

    protected override void OnClick()
    {
        //this condition avoids clicks while a pop-up is open.
        if(MainReferences.PopUpManager.hasPopUpActive)
            return;

        if(!presentation.player.levelData.informationData.isOnline)
        {
            ToastManager.Show(LabelLocalizationManager.GetLabel("error_level_is_not_online"),4);
            return;
        }
            

            // The price must be on the arguments before the caller copies them and opens its
            // pop-up.
            arguments.purchasePrice = Code91Parameters.BOOSTING_VISIBILITY_PRICE;

            caller.arguments = this.arguments;
            caller.Initialize();

            EventDelegate.Execute(onClick);
    }

    public void PromoteCircusNow()
    {
        // The comparison is greater-or-equal, so a balance exactly equal to the price is enough.
        if(presentation.services.wallet.GetByName(currencyThatWillPayPromotion).value >= Code91Parameters.BOOSTING_VISIBILITY_PRICE )
        {
            //decrease currency
            presentation.services.wallet.DecreaseBy(currencyThatWillPayPromotion, Code91Parameters.BOOSTING_VISIBILITY_PRICE);
            //set data in the level-data, and save+upload
            VisibilityData visibilityData = new VisibilityData(DateTime.UtcNow.ToString(System.Globalization.CultureInfo.InvariantCulture), Code91Parameters.LEVEL_PROMOTION_DURATION_IN_HOURS);
            // The promotion start is stored as a UTC string in invariant culture, together with
            // the duration in hours.
            presentation.player.levelData.informationData.levelVisibilityData = visibilityData;
            // The modification date uses local time in a fixed pattern, unlike the UTC promotion
            // start.
            presentation.player.levelData.informationData.modificationDate = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            presentation.editor.SaveAndUploadLevelWithData(presentation.player.levelData);
            //show toast saying it was a success
            ToastManager.Show(LabelLocalizationManager.GetLabelWithInsertion( "level_promoted", Code91Parameters.LEVEL_PROMOTION_DURATION_IN_HOURS), ToastManager.DefaultDuration);
        }
        else
            ToastManager.Show(LabelLocalizationManager.GetLabelWithInsertion("error_not_enough_currency", LabelLocalizationManager.GetLabel(currencyThatWillPayPromotion.ToString()) ), ToastManager.DefaultDuration);
      
        // Runs on both branches, so after a successful promotion the second flag turns false.
        UpdateState();
    }

 
}
