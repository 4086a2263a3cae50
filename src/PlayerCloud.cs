/*
 * Reads the game's saved PlayerPrefs into a name-to-value dictionary and holds the small data
 * types used around the cloud and in-app purchases. PlayerCloud is a component singleton, and
 * ExtractPlayerPrefs reads fixed keys plus per-vehicle keys through GetPlayerPref. Purchase keeps
 * a table of store product ids and settles in-game costs against GameState cash and gold, falling
 * back from cash to gold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility = SampleClassLibrary.Utility;

public class PlayerCloud : MonoBehaviour {

	private static PlayerCloud _instance;

	public PlayerCloud ()
	{
		// Each new instance replaces the static one, so Instance returns the most recently
		// constructed component.
		_instance = this;
	}

	public static PlayerCloud Instance
	{
		get
		{
			return _instance;
		}
	}
	
	void Start () {
	}

	public void Save ()
	{
	}
	
	void DisplayResult(string message) {
		UIController.Instance.PopMessage(message);
	}
		
	/// <summary>
	/// This coroutine yields until the request finishes, then passes a success or failure message
	/// to the callback, for example DisplayResult.
	/// </summary>
	IEnumerator WaitForRequest(WWW www, Action<string> callback) {
		yield return www;
		
		// check for errors
		if (www.error == null)
		{
			callback("Data saved to cloud");
		}
		else
		{
			callback("Data not saved to cloud");
		}
	}
	
	public Dictionary<string, string> ExtractPlayerPrefs ()
	{
		// The 21 slots exactly fit the fixed keys below. Each owned vehicle grows the array by 10
		// before its 10 keys are written, so no slot stays null.
		DataItem[] items = new DataItem[21];
		
		Dictionary<string, string> prefs = new Dictionary<string, string>();
		int count = 0;
		
		items[count++] = GetDataItem("Sponsor_YellowBullet.com");
		items[count++] = GetDataItem("Sponsor_BangShift.com");
		items[count++] = GetDataItem("Sponsor_RaceIQ.com");
		
		items[count++] = GetDataItem("TutorialComplete");
		items[count++] = GetDataItem("Camera");
		items[count++] = GetDataItem("Rated");
		items[count++] = GetDataItem("FirstLoad");
		items[count++] = GetDataItem("TotalLoads");
		items[count++] = GetDataItem("EnableGooglePlay");
		items[count++] = GetDataItem("EnableSound");
		items[count++] = GetDataItem("EnableErrorLogging");
		items[count++] = GetDataItem("EnableAds");
		items[count++] = GetDataItem("RaceCount");
		items[count++] = GetDataItem("IsMember");
		items[count++] = GetDataItem("CareerProgress");
		items[count++] = GetDataItem("Gold");
		items[count++] = GetDataItem("CurrentVehicle");
		items[count++] = GetDataItem("RacerName");
		items[count++] = GetDataItem("GoldCheck");
		items[count++] = GetDataItem("CashString");
		items[count++] = GetDataItem("CashCheck");	
		
		foreach (Vehicle vehicle in Vehicle.Vehicles)
		{
			// A vehicle counts as owned only when its own pref reads "1".
			if (GetPlayerPref(vehicle.resourceName) == "1")
			{
				items = ResizeArray(items, items.Length + 10);
				items[count++] = GetDataItem(vehicle.resourceName);
				items[count++] = GetDataItem(vehicle.resourceName + "_EngineState");
				items[count++] = GetDataItem(vehicle.resourceName + "_TireState");
				items[count++] = GetDataItem(vehicle.resourceName + "Modifications");
				items[count++] = GetDataItem(vehicle.resourceName + "Color");
				items[count++] = GetDataItem(vehicle.resourceName + "Tune");
				items[count++] = GetDataItem(vehicle.resourceName + "Dial");
				items[count++] = GetDataItem(vehicle.resourceName + "Hood");
				items[count++] = GetDataItem(vehicle.resourceName + "Spoiler");
				items[count++] = GetDataItem(vehicle.resourceName + "Wheelset");
			}
		}
		
		foreach (DataItem item in items)
		{
			// Keys missing from PlayerPrefs give a null Data and are left out of the dictionary.
			if (item.Data != null)
			{
				prefs.Add(item.Name, item.Data);
			}
		}
		
		return prefs;
	}
	
	public DataItem GetDataItem (string name)
	{
		return new DataItem(name, GetPlayerPref(name));
	}
	
	public string GetPlayerPref (string name)
	{
		// This returns null for a missing key. An empty string value falls back to the int stored
		// under that key, so int prefs come back as text, for example "3".
		return PlayerPrefs.HasKey(name) ? (PlayerPrefs.GetString(name) == string.Empty ? PlayerPrefs.GetInt(name).ToString() : PlayerPrefs.GetString(name)) : null;
	}
	
	private DataItem[] ResizeArray(DataItem[] current, int newSize) 
	{
		DataItem[] newList = new DataItem[newSize];
		
		// Copies by index into the larger array, leaving the new tail slots null for the caller to
		// fill.
		for (int i = 0; i < current.Length; i++)
		{
			newList[i] = current[i];
		}
		
		return newList;
	}
}

/// <summary>
/// A plain property bag for one cloud request: the user, game, command, token, post type and the
/// pref dictionary.
/// </summary>
public class CloudPost
{
	public string User
	{
		get; set;
	}
	
	public int GameId
	{
		get; set;
	}
	
	public string Command
	{
		get; set;
	}
	
	public string Token
	{
		get; set;
	}
	
	public CloudPostType Type
	{
		get; set;
	}
	
	public Dictionary<string, string> Data
	{
		get; set;
	}
}

/// <summary>
/// A name/value pair, where Data is null when the pref is missing.
/// </summary>
public class DataItem {
	
	public DataItem (string name, string data)
	{
		this.Name = name;
		this.Data = data;
	}
	
	public string Name
	{
		get;
		set;
	}
	
	public string Data
	{
		get;
		set;
	}
}

public class Purchase {
	
	/// <summary>
	/// Each value is an int array read as gold, cash and a membership flag, per the comment below.
	/// </summary>
	public static System.Collections.Hashtable PurchasableItems;

	static Purchase ()
	{
		PurchasableItems = new System.Collections.Hashtable();

		// Gold amount, Cash amount, Member?
		PurchasableItems["com.brivoria.nolimit.50goldb"] = new int[] { 50, 0, 0 };
		PurchasableItems["com.brivoria.nolimit.100gold"] = new int[] { 100, 0, 0 };
		PurchasableItems["com.brivoria.nolimit.300gold"] = new int[] { 250, 0, 0 };
		PurchasableItems["com.brivoria.nolimit.500gold"] = new int[] { 500, 0, 0 };
		PurchasableItems["com.brivoria.nolimit.750gold"] = new int[] { 750, 0, 0 };

		PurchasableItems["com.brivoria.nolimit.5000cash"] = new int[] { 0, 5000, 0 };

		PurchasableItems["com.brivoria.nolimit.membership"] = new int[] { 100, 0, 1 };
		PurchasableItems["com.brivoria.nolimit.membership2"] = new int[] { 100, 0, 1 };
		PurchasableItems["com.brivoria.nolimit.membershipyearly"] = new int[] { 100, 0, 1 };
		PurchasableItems["com.brivoria.nolimit.tip"] = new int[] { 0, 0, 0 };
	}

	/// <summary>
	/// This only logs the id and reports completion.
	/// </summary>
	public static PurchaseStatus IAP (string id)
	{
		Debug.Log("IAP Purchase: " + id);
		return PurchaseStatus.COMPLETE;
	}
	
	public static PurchaseStatus Item (int cashCost, bool membersOnly)
	{
		Debug.Log("Members only? " + membersOnly);
		Debug.Log("Is Member? " + GameState.IsMember);

		int goldCost = Utility.CashCostToGoldCost(cashCost);
		// Cash is tried first, but only when it covers the cost and the membership rule allows.
		// Otherwise the gold equivalent is tried, so a non-member with enough cash for a
		// members-only item still pays in gold.
		if (GameState.Cash >= cashCost)
		{
			if (!membersOnly || (membersOnly && GameState.IsMember))
			{
				return Purchase.Item(cashCost, PaymentType.CASH);
			}
		}
					
		if (GameState.Gold >= goldCost)
		{
			return Purchase.Item(cashCost, PaymentType.GOLD);
		}
		
		Debug.Log ("Couldn't purchase, insufficient funds!");
		return PurchaseStatus.INSUFFICIENT_FUNDS;      
	}
	
	public static PurchaseStatus Item (int cashCost)
	{
		return Purchase.Item(cashCost, false);
	}
    
	public static PurchaseStatus ItemForGold (int goldCost)
	{
		if (goldCost > GameState.Gold)
		{
			return PurchaseStatus.INSUFFICIENT_FUNDS;
		}
		
		GameState.SpendGold(goldCost);
		return PurchaseStatus.COMPLETE;
	}
	
	public static PurchaseStatus Item (int cashCost, PaymentType paymentType)
	{
		int goldCost = Utility.CashCostToGoldCost(cashCost);
		Debug.Log ("Cash Balance: " + GameState.Cash);
		Debug.Log ("Gold Balance: " + GameState.Gold);

		// The balance is checked again here so direct callers can't overspend. A payment type
		// other than CASH or GOLD returns ERROR without spending.
		if (paymentType == PaymentType.CASH)
		{
			if (cashCost > GameState.Cash)
			{
				return PurchaseStatus.INSUFFICIENT_FUNDS;
			}

			GameState.SpendCash(cashCost);

			return PurchaseStatus.COMPLETE;
		}
		else if (paymentType == PaymentType.GOLD) 
		{
			if (goldCost > GameState.Gold)
			{
				return PurchaseStatus.INSUFFICIENT_FUNDS;
			}
			
			GameState.SpendGold (goldCost);
			return PurchaseStatus.COMPLETE;
		}

		return PurchaseStatus.ERROR;
	}
}
