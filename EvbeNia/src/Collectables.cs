/*
 * Wraps a store item from the Landevo resources library as a value type holding its ID, name and
 * rarity. The constructor copies the ID and name from the item, then reads its "Rarity" attribute
 * text and passes it to SetRarity, which yields both the enum value and its integer form.
 */
using UnityEngine;
using System.Collections.Generic;

using EvbeNia.ExternalIntegration.LandevoResources;

public struct Collectables
{
    public Item LandevoCollectablesStoreItem;
    public RarityModel rarity;
    public long itemID;
    public string itemName;
    public int rarityValue;
    static private Dictionary<string, int> LandevoRarityToRarityValueMap;

    public Collectables(Item thisItem)
    {
        LandevoCollectablesStoreItem = thisItem;
        itemID = LandevoCollectablesStoreItem.ItemID;
        itemName = LandevoCollectablesStoreItem.Name;
        // A struct constructor must assign every instance field before calling an instance method,
        // so these defaults are set before SetRarity runs.
        rarityValue = 0;
        rarity = RarityModel.Uncommon;

        rarity = SetRarity(LandevoCollectablesStoreItem.GetAttributeValue("Rarity"));

    }

    /// <summary>
    /// Matching is exact and case-sensitive. Any other string, including null, reaches default,
    /// which returns Uncommon and leaves rarityValue as it was (0 when called from the
    /// constructor).
    /// </summary>
    private RarityModel SetRarity(string rarityString)
    {
        RarityModel newRarity = RarityModel.Uncommon;
        switch (rarityString)
        {
            case "Common":
                newRarity = RarityModel.Common;
                // Convert.ToInt32 on an enum returns its underlying number, so rarityValue follows
                // the values the enum declares.
                rarityValue = System.Convert.ToInt32(RarityModel.Common);
                break;
            case "Uncommon":
                newRarity = RarityModel.Uncommon;
                rarityValue = System.Convert.ToInt32(RarityModel.Uncommon);
                break;
            case "Rare":
                newRarity = RarityModel.Rare;
                rarityValue = System.Convert.ToInt32(RarityModel.Rare);
                break;
            case "Legendary":
                newRarity = RarityModel.Legendary;
                rarityValue = System.Convert.ToInt32(RarityModel.Legendary);
                break;
            case "Mythic":
                newRarity = RarityModel.Mythic;
                rarityValue = System.Convert.ToInt32(RarityModel.Mythic);
                break;
            default:
                break;
        }

        return newRarity;
    }


}
