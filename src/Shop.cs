// Product purchases: inter-currency products are paid from the wallet, real-money products through the app store.
using System.Collections.Generic;

public class Shop
{
    private Wallet   wallet;
    private AppStore appStore = new AppStore();

    public Shop(Wallet wallet)
    {
        this.wallet = wallet;
    }

    /// <summary>
    /// The flag picks how the product is paid for: from the wallet, or through the store. The store
    /// callback grants the product only when paid is true.
    /// </summary>
    public void PurchaseRequest(ShopProduct product, bool intercurrencyEnabled)
    {
        if (intercurrencyEnabled)
            PurchaseWithInterCurrency(product);
        else
            appStore.Purchase(product.storeSpecificId, (paid) =>
            {
                if (paid)
                    GiveProduct(product);
            });
    }

    // Hands the downloaded STORE_PRODUCTS to the shop's buttons: amounts, bonus and inter-currency price or real-money mode.
    public void ShowProducts(List<ProductButton> buttons)
    {
        foreach (ProductButton button in buttons)
        {
            // The id follows the button's place among its siblings, counting from one: the first
            // child is product 1. Reordering the buttons therefore changes which product each one
            // sells.
            button.numericId = button.transform.GetSiblingIndex() + 1;
            // The ShopProduct is built only to derive the store id, which keys every monetization
            // table below.
            string id = new ShopProduct(button.numericId, button.name, button).storeSpecificId;

            button.amountToBeGiven      = Code91Parameters.MonetizationAmounts.AMOUNTS[id];
            button.bonusAmount          = Code91Parameters.MonetizationAmounts.BONUS_AMOUNTS[id];
            button.intercurrencyEnabled = Code91Parameters.MonetizationAmounts.INTERCURRENCY_ENABLED[id];
            button.amount.text          = button.amountToBeGiven.ToString();
            button.amountSimple.text    = button.amountToBeGiven.ToString();
            button.promo.text           = "+" + button.bonusAmount;

            // A button with a bonus shows the amount together with a promo line. A button without
            // one shows the amount alone.
            if (button.bonusAmount > 0)
                button.SetComplexAmountMode();
            else
                button.SetSimpleAmountMode();

            if (button.intercurrencyEnabled)
                button.SetInterCurrencyMode(Code91Parameters.MonetizationAmounts.INTERCURRENCY_PRICE[id]);
            else
                button.SetRealCurrencyMode();
        }
    }

    private void PurchaseWithInterCurrency(ShopProduct product)
    {
        // A product is paid for in the other currency: ticket products cost candies, and every
        // other product costs tickets.
        Currency.NAME currencyUsed = (product.name == Currency.NAME.TICKET) ? Currency.NAME.CANDY : Currency.NAME.TICKET;
        int price = Code91Parameters.MonetizationAmounts.INTERCURRENCY_PRICE[product.storeSpecificId];

        // An equal balance is enough. With a price of 10 and 10 held, the purchase goes through
        // and leaves 0.
        if (wallet.GetByName(currencyUsed).value >= price)
        {
            wallet.DecreaseBy(currencyUsed, price);
            GiveProduct(product);
        }
        else
            ToastManager.Show(LabelLocalizationManager.GetLabelWithInsertion("error_not_enough_currency", LabelLocalizationManager.GetLabel(currencyUsed.ToString())), ToastManager.DefaultDuration);
    }

    private void GiveProduct(ShopProduct product)
    {
        // Amount and bonus are added in one call, so 100 plus a bonus of 20 gives 120 with a
        // single change notification, which saves and pushes the player data once.
        wallet.IncreaseBy(product.name, product.amountToBeGiven + product.bonusAmount);
    }
}
