// The player's currencies: tickets and candies live in the player data; the wallet reads and changes them there.
public class Wallet
{
    /// <summary>
    /// Tickets popped during the current level. They are not part of the player data until
    /// collected.
    /// </summary>
    public int currencyObtainedByPoppingBalloons;

    public delegate void CurrencyChanged();
    public CurrencyChanged OnCurrencyChanged;

    private ServiceLayer services;

    public Wallet(ServiceLayer services)
    {
        this.services = services;
    }

    /// <summary>
    /// Returns a new Currency built from the current balance. Changing it does not change the
    /// wallet, and any name other than TICKET reads candies.
    /// </summary>
    public Currency GetByName(Currency.NAME name)
    {
        Currency currency = new Currency();
        currency.name  = name;
        currency.value = (name == Currency.NAME.TICKET) ? services.playerData.tickets : services.playerData.candies;
        return currency;
    }

    public void IncreaseBy(Currency.NAME name, int amount)
    {
        Add(name, amount);
        NotifyCurrencyChanged();
    }

    public void DecreaseBy(Currency.NAME name, int amount)
    {
        // Callers such as Shop check the balance before calling, since this method subtracts
        // whatever amount it is given.
        Add(name, -amount);
        NotifyCurrencyChanged();
    }

    public void CollectCurrencyObtainedByPoppingBalloons()
    {
        // Raises no change event, so the caller has to save; ServiceLayer's win and fail paths do.
        Add(Currency.NAME.TICKET, currencyObtainedByPoppingBalloons);
        currencyObtainedByPoppingBalloons = 0;
    }

    private void Add(Currency.NAME name, int amount)
    {
        // Every name other than TICKET goes to candies.
        if (name == Currency.NAME.TICKET)
            services.playerData.tickets += amount;
        else
            services.playerData.candies += amount;
    }

    private void NotifyCurrencyChanged()
    {
        if (OnCurrencyChanged != null)
            OnCurrencyChanged();
    }
}
