/// <summary>
/// Enums for prize tiers, prize kinds and rarity values.
/// </summary>
public enum PrizeTierType
{
	NoPrize,
	IronTier,
	BronzeTier,
	SilverTier,
	GoldTier,
	PlatinumTier,
	DiamondTier
}

public enum PrizeType
{
	PowerUp,
	Gold,
	Diamonds,
	Stone,
	QuestItem,
	UpgradeKey,
	NoPrize
}

/// <summary>
/// Values fall as rarity rises, from Common at 10 down to Mythic at 2; NoPrize comes first among
/// tiers but last in PrizeType.
/// </summary>
public enum RarityModel
{
	Common = 10,
	Uncommon = 7,
	Rare = 5,
	Legendary = 3,
	Mythic = 2
}
