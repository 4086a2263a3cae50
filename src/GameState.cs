using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class GameState
{
    public const int MAX_POWER = 1650;
    public const int MAX_GRIP = 5;
    public const int MAX_WEIGHT = 1200;
    public const int MAX_STRENGTH = 96;
    public const int TUNE_PAYOUT = 100;
    public const int MIN_WEIGHT = 880;
	public const int FREE_DYNO_RUNS = 5;
	public const int GAME_ID = 1;
	public const int COST_EXPRESS_SERVICE = 200;
    public static int sessionRaceCount = 0;
	public static Race currentRace = null;
	private static Vehicle currentVehicle;
	public static Vehicle CurrentHiredGunVehicle;
    private static string _racerName = "Guest";
    private static MultiplayerRace[] _multiplayerRaces;
    public static bool googlePlayReady = false;
    public static bool googlePlayLoggedIn = false;
    public static int playerLaneIndex = 0;
    public static int sessionWins = 0;
    public static int sessionLosses = 0;
    public static int sessionWinStreak = 0;
    public static int streakBonus = 10;
    public static int streakRequiredOpponents = 5;
    public static List<string> streakOpponents = new List<string>();
    public static int streakBonusThreshold = 15;
    public static int dailyRacesThreshold = 50;
    public static int dailyRacesBonus = 10;
    private static List<KeyValuePair<string, string>> _friends = new List<KeyValuePair<string, string>>();
    public static List<string> FriendsOnline = new List<string>();
    public static List<string> BlockedUsers = new List<string>();
    public static List<KeyValuePair<string, List<KeyValuePair<string, CommunicationPacket>>>> privateChats = new List<KeyValuePair<string, List<KeyValuePair<string, CommunicationPacket>>>>();
    public static bool busy = false;

    static GameState()
    {
		if (DataStore.GetInt("FirstLoad", 1) == 1)
		{
			Debug.Log("First load of game. Clearing prefs.");
			DataStore.Clear();
			DataStore.SetInt("FirstLoad", 0);
			SetCashBalance(21000);
			SetGoldBalance(0);
		}

		int totalLoads = DataStore.GetInt("TotalLoads", 0);
		totalLoads++;
		DataStore.SetInt("TotalLoads", totalLoads);

		if (Gold < 0)
		{
			SetGoldBalance(0);
		}

		if (Cash < 0)
		{
			SetCashBalance(0);
		}

		if (UIController.Instance != null)
		{
			UIController.Instance.RefreshBalances();
		}

        if(RaceCount > 20)
        {
            if(DataStore.GetInt("adtb",0) == 0)
            { 
            
                DataStore.SetInt("adtb", 1);
                GameState.AddDynoRuns(30);
            }
            
		}
        else
        {
            if (DataStore.GetInt("adtb", 0) == 0)
            {

                DataStore.SetInt("adtb", 1);
            }
        }
	}

    public static List<KeyValuePair<string,CommunicationPacket>> GetChat(string playerId)
    {
        List<KeyValuePair<string, CommunicationPacket>> chat = new List<KeyValuePair<string, CommunicationPacket>>();

        foreach (KeyValuePair<string, List<KeyValuePair<string, CommunicationPacket>>> entry in privateChats)
        {
            if (entry.Key == playerId)
            {
                chat = entry.Value;
            }
        }

        return chat;
    }

    public static void RemoveChat(string playerId)
    {
        KeyValuePair<string, List<KeyValuePair<string, CommunicationPacket>>> chat = new KeyValuePair<string, List<KeyValuePair<string, CommunicationPacket>>>();
        foreach (KeyValuePair<string, List<KeyValuePair<string, CommunicationPacket>>> entry in privateChats)
        {
            if (entry.Key == playerId)
            {
                chat = entry;
            }
        }

        privateChats.Remove(chat);
    }

    public static void AddChatMessage(string playerId, CommunicationPacket message)
    {
        List<KeyValuePair<string, CommunicationPacket>> chat = GetChat(playerId);
        if (chat == null)
        {
            chat = new List<KeyValuePair<string, CommunicationPacket>>();
            privateChats.Add(new KeyValuePair<string, List<KeyValuePair<string, CommunicationPacket>>>(playerId, chat));
        }
        RemoveChat(playerId);
        chat.Add(new KeyValuePair<string, CommunicationPacket>(playerId, message));

        privateChats.Add(new KeyValuePair<string, List<KeyValuePair<string, CommunicationPacket>>>(playerId, chat));
    }

    public static bool IsBusy()
    {
        return busy;
    }
    public static void Busy()
    {
        busy = true;
    }
    public static void NotBusy()
    {
        busy = false;
    }

	public static bool isIOS
	{
		get
		{
			#if UNITY_IPHONE
			return true;
			#else
			return false;
			#endif
		}
	}

	public static int DynoBalance
	{
		get
		{
			bool dynoStateOK = true;
			int value = DataStore.GetInt("DynoBalance", -1);
			try 
			{
				if (value == -1 || Utility.HashMatch(value.ToString(), DataStore.GetString("DynoCheck")))
				{
				}
				else 
				{
					dynoStateOK = false;
					value = -1;
				}
			} 
			catch 
			{
				return 0;
			}

			if (value == -1 && dynoStateOK)
			{
				value = FREE_DYNO_RUNS;
			
				if (IsMember && DataStore.GetInt("AppliedMemberDynoBonus", 0) == 0)
				{
					value += 5;
					DataStore.SetInt("AppliedMemberDynoBonus", 1);
				}
			}

			if (value == -1)
			{
				value = 0;
			}

			SetDynoBalance(value);
			return value;
		}
	}

	public static void AddDynoRuns(int amount)
	{
		SetDynoBalance(DynoBalance + amount);
	}

	public static void SpendDyno()
	{
		SetDynoBalance(DynoBalance - 1);
	}

	private static void SetDynoBalance(int balance)
	{
		DataStore.SetInt("DynoBalance", balance);
		DataStore.SetString("DynoCheck", Utility.MD5(balance.ToString()));
	}

    public static bool isAmazon
    {
        get
        {
            return UIController.Instance.isAmazon;
        }
    }

    public static void ClearFriends()
    {
        Friends.Clear();
        SaveFriends();
    }

    public static bool EnableGooglePlay
    {
        get
        {
            return DataStore.GetInt("EnableGooglePlay", 1) == 1 ? true : false;
        }
        set
        {
            DataStore.SetInt("EnableGooglePlay", value ? 1 : 0);
        }
    }

    public static bool EnableSound
    {
        get
        {
            return DataStore.GetInt("EnableSound", 1) == 1 ? true : false;
        }
        set
        {
            DataStore.SetInt("EnableSound", value ? 1 : 0);
        }
    }

    public static List<KeyValuePair<KeyValuePair<string, string>, bool>> FriendsWithStatus
    {
        get
        {
            List<KeyValuePair<KeyValuePair<string, string>, bool>> friendsWithStatus = new List<KeyValuePair<KeyValuePair<string, string>, bool>>();
            foreach (KeyValuePair<string, string> friend in Friends)
            {
                friendsWithStatus.Add(new KeyValuePair<KeyValuePair<string, string>, bool>(friend, FriendsOnline.Contains(friend.Key)));
            }
            return friendsWithStatus;
        }
    }

    public static string[] FriendIds
    {
        get
        {
            List<string> friendIds = new List<string>();
            foreach (KeyValuePair<string, string> friend in Friends)
            {
                friendIds.Add(friend.Key);
            }
            return friendIds.ToArray();
        }
    }

    public static List<KeyValuePair<string, string>> Friends
    {
        get
        {
            if (_friends.Count == 0)
            {
                LoadFriends();
                return _friends;
            }
            else
            {
                return _friends;
            }
        }
        set
        {
            _friends = value;
        }
    }

    public static void LoadFriends()
    {
        Debug.Log("FRIENDS: " + DataStore.GetString("Friends", string.Empty));
        if (DataStore.GetString("Friends", string.Empty).Trim() == string.Empty)
        {
            _friends = new List<KeyValuePair<string, string>>();
        }
        string[] friends = Regex.Split(DataStore.GetString("Friends", string.Empty), @"\|(?=\d+#)");
        List<KeyValuePair<string, string>> resultList = new List<KeyValuePair<string, string>>();
        foreach (string f in friends)
        {
            Debug.Log("Friend instance: " + f);
            if (f != string.Empty && f != null)
            {
                string[] frd = f.Split(new char[] { '#' }, 2);
                resultList.Add(new KeyValuePair<string, string>(frd[0], frd[1]));
            }
        }
        _friends = resultList;
    }

    public static bool HasFriend(string playerId)
    {
        bool hasFriend = false;
        foreach (KeyValuePair<string, string> inst in Friends)
        {
            if (inst.Key == playerId)
            {
                hasFriend = true;
            }
        }

        return hasFriend;
    }

    public static KeyValuePair<string, string> FindFriendById(string playerId)
    {
        KeyValuePair<string, string> frd = new KeyValuePair<string, string>();
        foreach (KeyValuePair<string, string> inst in Friends)
        {
            if (inst.Key == playerId)
            {
                frd = inst;
                break;
            }
        }

        return frd;
    }

    public static void SaveFriends()
    {
        string frdList = string.Empty;
        for (int i = 0; i < _friends.Count; i++)
        {
            if (i > 0)
            {
                frdList += "|" + _friends[i].Key + "#" + _friends[i].Value;
            }
            else
            {
                frdList = _friends[i].Key + "#" + _friends[i].Value;
            }
        }
        DataStore.SetString("Friends", frdList);
    }

    public static void AddFriend(string playerId, string racerName, bool saveNow = true)
    {
        if (!HasFriend(playerId))
        {
            Friends.Add(new KeyValuePair<string, string>(playerId, racerName));
            if (saveNow)
            {
                SaveFriends();
            }
        }
        else
        {
            RemoveFriend(playerId, saveNow);

            Friends.Add(new KeyValuePair<string, string>(playerId, racerName));
            if (saveNow)
            {
                SaveFriends();
            }
        }
    }

    public static void RemoveFriend(string playerId, bool saveNow = true)
    {
        foreach (KeyValuePair<string, string> fr in Friends)
        {
            if (playerId == fr.Key)
            {
                Friends.Remove(fr);
                if (saveNow)
                {
                    SaveFriends();
                }
                break;
            }
        }
    }

    public static bool EnableErrorLogging
    {
        get
        {
            return DataStore.GetInt("EnableErrorLogging", (0)) == 1 ? true : false;
        }
        set
        {
            DataStore.SetInt("EnableErrorLogging", (value ? 1 : 0));
        }
    }

	public static bool EnableEveryplay
	{
		get
		{
			return DataStore.GetInt("EnableEveryplay", (0)) == 1 ? true : false;
		}
		set
		{
			DataStore.SetInt("EnableEveryplay", (value ? 1 : 0));
		}
	}

	public static bool EnableAds
	{
		get
		{
			return false;
		}
		set
		{
			DataStore.SetInt("EnableAds", (value ? 1 : 0));
		}
	}



	public static bool EnableVideoAds
	{
		get
		{
			return false;
		}
	}

    public static bool LoggedIn
    {
        get
        {
            return PlayerId > 0;
        }
    }

    public static int PlayerId
    {
        get
        {
            return DataStore.GetInt("PlayerId");
        }
        set
        {
            DataStore.SetInt("PlayerId", value);
        }
    }

    public static int RacesToday
    {
        get
        {
            return DataStore.GetInt("RT_X");
        }
        set
        {
            DataStore.SetInt("RT_X", value);
        }
    }

    public static int NegativeRepAvailable
    {
        get
        {
            return DataStore.GetInt("NR_X", 10);
        }
        set
        {
            DataStore.SetInt("NR_X", value);
        }
    }

    // Kept only as its hash; a password an earlier version kept in clear is hashed when first read.
    public static string Password
    {
        get
        {
            if (DataStore.GetString("Password", string.Empty) != string.Empty)
            {
                Password = DataStore.GetString("Password");
            }
            return DataStore.GetString("PasswordHash");
        }
        set
        {
            DataStore.SetString("PasswordHash", value == null ? null : Utility.MD5(value));
            DataStore.SetString("Password", string.Empty);
        }
    }

    public static string TeamName
    {
        get
        {
            return DataStore.GetString("TeamName");
        }
        set
        {
            DataStore.SetString("TeamName", value);
        }
    }

    public static string PasswordHash
    {
        get
        {
            if (Password == null || Password == string.Empty)
            {
                Debug.Log("Password was null");
                return null;
            }
            return Password;
        }
    }

    public static MultiplayerRace[] MultiplayerRaces
    {
        get
        {
            return _multiplayerRaces;
        }
        set
        {
            _multiplayerRaces = value;
        }
    }

    public static int RaceCount
    {
        get
        {
            return DataStore.GetInt("RaceCount");
        }
        set
        {
            DataStore.SetInt("RaceCount", value);
        }
    }

    public static string RacerName
    {
        get
        {
            if (!LoggedIn)
            {
                return "Guest";
            }
            else
            {

                return DataStore.GetString("RacerName", _racerName);

            }
        }
        set
        {
            DataStore.SetString("RacerName", value);
        }
    }

    public static string InstallationId
    {
        get
        {
            string installationId = DataStore.GetString("InstallationId");
            if (installationId == null || installationId == string.Empty)
            {
                installationId = System.Guid.NewGuid().ToString();
                DataStore.SetString("InstallationId", installationId);
            }
            return installationId;
        }
    }

    public static long PlayerInstallationId
    {
        get
        {
            return DataStore.GetLong("PlayerInstallationId");
        }
        set
        {
            DataStore.SetLong("PlayerInstallationId", value);
        }
    }

    public static string Email
    {
        get
        {
            return DataStore.GetString("Email", string.Empty);
        }
        set
        {
            DataStore.SetString("Email", value);
        }
    }

    public static bool IsMultiplayer
    {
        get
        {
            return currentRace.type == RaceType.MULTIPLAYER;
        }
    }

    public static bool IsMember
    {
        get
        {
            return DataStore.GetInt("IsMember", 0) == 1 ? true : false;
        }
        set
        {
            DataStore.SetInt("IsMember", value ? 1 : 0);
        }
    }

    public static int CareerProgress
    {
        get
        {
            return DataStore.GetInt("CareerProgress", 1);
        }
        set
        {
            DataStore.SetInt("CareerProgress", value);
        }
    }

    public static int EngineState
    {
        get
        {
            if (CurrentVehicle == null)
            {
                return 0;
            }
            int state = DataStore.GetInt(CurrentVehicle.resourceName + "_EngineState", 20);
            return Mathf.Clamp(state, 0, 20);
        }
        set
        {
            DataStore.SetInt(CurrentVehicle.resourceName + "_EngineState", Mathf.Clamp(value, 0, 20));
        }
    }

    public static int TireState
    {
        get
        {
            if (CurrentVehicle == null)
            {
                return 0;
            }
            int state = DataStore.GetInt(CurrentVehicle.resourceName + "_TireState", 20);
            return Mathf.Clamp(state, 0, 20);
        }
        set
        {
            DataStore.SetInt(CurrentVehicle.resourceName + "_TireState", Mathf.Clamp(value, 0, 20));
        }
    }

    public static int RepairCosts
    {
        get
        {
            if (CurrentVehicle == null)
            {
                return 0;
            }
            float state = (TireStatePercentage + EngineStatePercentage) * 100f;

            int powerFactor = Mathf.RoundToInt(CurrentVehicle.TotalPower / 300f) * 4;

            if (powerFactor == 4)
            {
                powerFactor = 1;
            }
            if (powerFactor == 8)
            {
                powerFactor = 4;
            }
            if (powerFactor == 12)
            {
                powerFactor = 8;
            }
            if (powerFactor == 16)
            {
                powerFactor = 14;
            }

            if (state == 200f)
            {
                return 0;
            }
            else if (state > 195f)
            {
                return Mathf.Min(100 * powerFactor, 100);
            }
            else if (state > 190f)
            {
                return Mathf.Min(120 * powerFactor, 120);
            }
            else if (state > 185f)
            {
                return Mathf.Min(150 * powerFactor, 200);
            }
            else if (state > 180f)
            {
                return Mathf.Min(160 * powerFactor, 300);
            }
            else if (state > 175f)
            {
                return Mathf.Min(200 * powerFactor, 400);
            }
            else if (state > 170f)
            {
                return Mathf.Min(200 * powerFactor, 600);
            }
            else if (state > 165f)
            {
                return Mathf.Min(200 * powerFactor, 800);
            }
            else
            {
                return Mathf.Min(200 * powerFactor, 1000);
            }
        }
    }

    public static float TireStatePercentage
    {
        get
        {
            return (20 * 4 + TireState) / 100f;
        }
    }

    public static float EngineStatePercentage
    {
        get
        {
            return (20 * 4 + EngineState) / 100f;
        }
    }

    public static Vehicle CurrentVehicle
    {
        get
        {
            if (currentVehicle == null || DataStore.GetString("CurrentVehicle") != currentVehicle.resourceName)
            {
                currentVehicle = Vehicle.GetByResourceName(DataStore.GetString("CurrentVehicle"));
            }
            return currentVehicle;
        }
        set
        {
            DataStore.SetString("CurrentVehicle", value.resourceName);
        }
    }

    public static int Rep
    {
        get
        {
            if (DataStore.GetInt("Rep") == 0 && DataStore.GetString("RepCheck", string.Empty) == string.Empty)
            {
                SetRepBalance(50);
            }
            if (Utility.HashMatch(DataStore.GetInt("Rep").ToString(), DataStore.GetString("RepCheck")))
            {
                return DataStore.GetInt("Rep");
            }
            else
            {
                Debug.Log("REP CHECK DID NOT MATCH");
                return 0;
            }
        }
    }

    public static int Gold
    {
        get
        {
            if (DataStore.GetInt("Gold") == 0 && DataStore.GetString("GoldCheck", string.Empty) == string.Empty)
            {
                SetGoldBalance(0);
            }
            if (Utility.HashMatch(DataStore.GetInt("Gold").ToString(), DataStore.GetString("GoldCheck")))
            {
                return DataStore.GetInt("Gold");
            }
            else
            {
                Debug.Log("GOLD CHECK DID NOT MATCH");
                return 0;
            }
        }
    }

    public static long Cash
    {
        get
        {
            if (DataStore.GetString("CashString", string.Empty) == string.Empty)
            {
                DataStore.SetString("CashString", DataStore.GetInt("Cash").ToString());
            }

            try
            {
                if (Utility.HashMatch(DataStore.GetString("CashString"), DataStore.GetString("CashCheck")))
                {
                    return long.Parse(DataStore.GetString("CashString"));
                }
                else
                {
                    Debug.Log("CASH CHECK DID NOT MATCH");
                    return 0;
                }
            }
            catch
            {
                return 0;
            }
        }
    }

    public static void AddCash(long amount)
    {
        SetCashBalance(GameState.Cash + amount);
    }

    public static void AddRep()
    {
        SetRepBalance(GameState.Rep + 1);
    }

    public static void RemoveRep()
    {
        SetRepBalance(GameState.Rep - 1);
    }

    public static void AddGold(int amount)
    {
        SetGoldBalance(GameState.Gold + amount);
    }

    public static void SpendCashOrGold(long amount)
    {
        if (amount <= Cash)
        {
            SpendCash(amount);
        }
        else
        {
            SpendGold(Utility.CashCostToGoldCost((int)amount));
        }
    }

    public static void SpendCash(long amount)
    {
        SetCashBalance(GameState.Cash + (-amount));
    }

    public static void SpendGold(int amount)
    {
        SetGoldBalance(GameState.Gold + (-amount));
    }

    public static void Spend(int amount)
    {
        if (GameState.Cash >= amount)
        {
            SpendCash(amount);
        }
        else if (GameState.Gold >= Utility.CashCostToGoldCost(amount))
        {
            SpendGold(Utility.CashCostToGoldCost(amount));
        }
    }

    private static void SetCashBalance(long balance)
    {
        DataStore.SetString("CashString", balance.ToString());
        DataStore.SetString("CashCheck", Utility.MD5(balance.ToString()));
        if (UIController.Instance != null)
        {
            UIController.Instance.RefreshBalances();
        }
    }

    private static void SetGoldBalance(int balance)
    {
        DataStore.SetInt("Gold", balance);
        DataStore.SetString("GoldCheck",Utility.MD5(balance.ToString()));
        if (UIController.Instance != null)
        {
            UIController.Instance.RefreshBalances();
        }
    }

    private static void SetRepBalance(int balance)
    {
        DataStore.SetInt("Rep", balance);
        DataStore.SetString("RepCheck", Utility.MD5(balance.ToString()));
        if (UIController.Instance != null)
        {
            UIController.Instance.RefreshBalances();
        }
    }
}
