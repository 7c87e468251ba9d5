/*
 * Holds typed records for an item purchase and for item currencies and attributes. ItemPurchase
 * keeps its currency data as three parallel lists. AddCurrency extends all three lists together,
 * so the same index in CurrencyIDs, Costs and CurrentBalances describes one currency. The int
 * overloads widen their arguments to long and pass them to the long versions. ItemCurrency and
 * ItemAttribute are value types whose properties are set only by their constructors.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace EvbeNia.ExternalIntegration
{
	namespace LandevoResources
	{
		/// <summary>
		/// The evbenia struct declarations are utilized to convert raw JSON data from the Landevo API call from JSON to strictly typed C# data. 
		/// </summary>

		public class ItemPurchase
		{
			public ItemPurchase(int itemID, int quantity)
			{
				ItemID = Convert.ToInt64(itemID);
				Quantity = Convert.ToInt64(quantity);
				CurrencyIDs = new List<long>();
				Costs = new List<long>();
				CurrentBalances = new List<long>();
			}
			
			public ItemPurchase(long itemID, long quantity)
			{
				ItemID = itemID;
				Quantity = quantity;
				 CurrencyIDs = new List<long>();
				 Costs = new List<long>();
				CurrentBalances = new List<long>();
			}

			public long ItemID { get; private set; }

			public long Quantity {get; private set; }

			public List<long> CurrencyIDs { get; private set; }

			public List<long> Costs { get; private set; }

			public List<long> CurrentBalances { get; private set; }

			public void AddCurrency(int id, int cost, int currentBalance)
			{
				AddCurrency(Convert.ToInt64(id),
				            Convert.ToInt64(cost),
				            Convert.ToInt64(currentBalance));
			}

			/// <summary>
			/// Each call appends one entry to every list, keeping the three counts equal. For
			/// example, after two calls, index 1 of each list holds the second currency's id, cost
			/// and balance.
			/// </summary>
			public void AddCurrency(long id, long cost, long currentBalance)
			{
				CurrencyIDs.Add(id);
				Costs.Add(cost);
				CurrentBalances.Add(currentBalance);
			}
			
		}
		
		public struct ItemCurrency
		{
			/// <summary>
			/// Calling this() zero-fills the struct first, so the auto-property setters can run
			/// inside a struct constructor before every field has been assigned.
			/// </summary>
			public ItemCurrency(double id, double cost, string alt) : this()
			{
				ID = id;
				Cost = cost;
				AlternateID = alt;
			}
			
			public double ID { get; private set; }
			
			public double Cost { get; private set; }
			
			public string AlternateID { get; private set; }
		};
		
		public struct ItemAttribute
		{
			public ItemAttribute(string name, string value, string displayName, bool summary, bool details) : this()
			{
				Name = name;
				Value = value;
				DisplayName = displayName;
				DisplayInDetails = details;
				DisplayInSummary = summary;
			}
			
			public string Name { get; private set; }
			
			public string Value { get; private set; }
			
			public string DisplayName { get; private set; }
			
			public bool DisplayInSummary { get; private set; }
			
			public bool DisplayInDetails { get; private set; }
		}
	}
}
