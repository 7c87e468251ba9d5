//----------------------------------------
//Prizes for Loyalty Reward loot table
//----------------------------------------
public struct Prizes
{
    private PrizeType thisPrize;
    private int rarity;     //higher is more rare
    private string displayName;

    /// <summary>
    /// Sets all three fields at once, and no setters exist, so a value cannot change after
    /// construction. default(Prizes) leaves rarity 0 and displayName null.
    /// </summary>
    public Prizes(PrizeType tPrize, int tRarity, string name)
    {
        thisPrize = tPrize;
        rarity = tRarity;
        displayName = name;
    }

    public PrizeType GetThisPrize() { return thisPrize;}
    public int GetRarity() { return rarity; }
    public string GetDisplayName() { return displayName; }
}
