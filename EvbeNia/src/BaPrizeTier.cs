/*
 * Draws a prize from a fixed weighted table and maps prize-tier values to display names;
 * GetRandomPrizeType reads the table's weights, while GetTierName is a standalone lookup.
 */
using UnityEngine;
using System;
using LgPlayerPrefs;
using EvbeNia;
using P31RestKit;
using Ionic.Zlib;

public class BaPrizeTier
{ 
	/// <summary>
	/// Weights here sum to 100; the last entry is also the fallback result.
	/// </summary>
	static Prizes[] prizes = new Prizes[] {	
		new Prizes(PrizeType.PowerUp, 10, "Power Up"),
		new Prizes(PrizeType.Gold, 15, "Gold"),			  	  
		new Prizes(PrizeType.Diamonds, 5, "Diamonds"),			
		new Prizes(PrizeType.Stone, 15, "Stone"),			
		new Prizes(PrizeType.QuestItem, 10, "Quest Item"),			  
		new Prizes(PrizeType.UpgradeKey, 5, "Upgrade Key"),
		new Prizes(PrizeType.NoPrize, 40, "No Prize")
		};	
				
	public static string GetTierName(PrizeTierType tier)
	{
		string name = string.Empty;
		
		switch(tier)
		{
			case PrizeTierType.NoPrize:
				name = "Special Tier";
				break;
			case PrizeTierType.IronTier:							   
				name = "Iron Tier";
				break;
			case PrizeTierType.BronzeTier:
				name = "Bronze Tier";
				break;	
			case PrizeTierType.SilverTier:
				name = "SilverTier";
				break;	
			case PrizeTierType.GoldTier:
				name = "Gold Tier";
				break;	
			case PrizeTierType.PlatinumTier:
				name = "Platinum Tier";
				break;	
			case PrizeTierType.DiamondTier:			  	
				name = "Diamond Tier";
				break;
			default:
				name = "Error: Unknown Tier Type";
				break;
		}
		
		return name;
	}
	
	public static Prizes GetRandomPrizeType()
	{
		// The last entry is the default if no weight brings the roll to zero.
		Prizes result = prizes[prizes.Length - 1];
		int rarity = 0;
		
		for(int i = 0; i < prizes.Length; i++)
		{
			rarity += prizes[i].GetRarity();
		}
		
		int roll = LgBaseClass.RandomInt(1, rarity);
		
		// Subtracts weights in table order until the roll reaches zero or below; a roll of 30 goes
		// 20, 5, 0 and returns Diamonds.
		for(int i = 0; i < prizes.Length; i++)
		{
			roll -= prizes[i].GetRarity();
			
			if(roll <= 0)
			{
				result = prizes[i];
				break;		
			}
		}
		
		return result;	
	}
}
