/*
 * A shop product button that builds a ShopProduct from its settings on click and sends it to the
 * shop service as a purchase request. The exit button's actions can run afterwards. numericId
 * comes from the button's sibling position and is recomputed on click, on editor validation and on
 * reset, so reordering the buttons changes the id that is requested. The mode methods switch label
 * pairs between simple and complex amounts and between real and intercurrency prices.
 */
using UnityEngine;

public class ProductButton : MonoBehaviour 
{
    public bool intercurrencyEnabled;

    public Currency.NAME name;
    public UILabel amount;
    public UILabel amountSimple;
    public UILabel price;
    public UILabel multiCurrencyPrice;
    public UILabel promo;

    [ReadOnly]
    public int numericId;
    [ReadOnly]
    public int intercurrencyPrice;
    [ReadOnly]
    public int amountToBeGiven;
    [ReadOnly]
    public int bonusAmount;

    public PopUpEventManager exitButton;

    [Header("Exit feature")]
    public bool callExitFeatureAfterClick = true;

    void OnClick()
    {
        UpdateNumericId();

        ShopProduct shopProduct = new ShopProduct(numericId, name, this, amountToBeGiven, bonusAmount);
        // The intercurrency flag travels with the request, so the shop service decides how the
        // product is paid for.
        MainReferences.PresentationLayer.services.shop.PurchaseRequest(shopProduct, intercurrencyEnabled);

        // With callExitFeatureAfterClick set, the exit actions run right after the request is
        // sent, whatever its outcome.
        if(callExitFeatureAfterClick)
            EventDelegate.Execute(exitButton.actions);
    }

    void OnValidate()
    {
        UpdateNumericId();
    }

    void Reset()
    {
        UpdateNumericId();   
    }

    public void SetSimpleAmountMode()
    {
        amount.gameObject.SetActive(false);
        amountSimple.gameObject.SetActive(true);
    }

    public void SetComplexAmountMode()
    {
        amount.gameObject.SetActive(true);
        amountSimple.gameObject.SetActive(false);
    }



    void UpdateNumericId()
    {
        int siblingIndex = transform.GetSiblingIndex();
        // Sibling index is zero-based, so the first button gets id 1.
        numericId = siblingIndex +1;
    }

    public void SetInterCurrencyMode(int priceNumber)
    {
        intercurrencyPrice = priceNumber;
        price.gameObject.SetActive(false);
        multiCurrencyPrice.gameObject.SetActive(true);
        multiCurrencyPrice.text = priceNumber.ToString();
    }

    public void SetRealCurrencyMode()
    {
        price.gameObject.SetActive(true);
        multiCurrencyPrice.gameObject.SetActive(false);
    }
}
