// Product purchases: inter-currency products are paid from the wallet, real-money products through the app store.
public class Shop
{
  private Wallet   wallet;
  private AppStore appStore = new AppStore();

  public Shop(Wallet wallet)
  {
    this.wallet = wallet;
  }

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

  private void PurchaseWithInterCurrency(ShopProduct product)
  {
    Currency.NAME currencyUsed = (product.name == Currency.NAME.TICKET) ? Currency.NAME.CANDY : Currency.NAME.TICKET;
    int price = Code91Parameters.MonetizationAmounts.INTERCURRENCY_PRICE[product.storeSpecificId];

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
    wallet.IncreaseBy(product.name, product.amountToBeGiven + product.bonusAmount);
  }
}
