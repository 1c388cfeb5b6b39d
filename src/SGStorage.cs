/*
 * Static facade over one SGStorageData record, persisted as JSON through SecurePlayerPrefs under
 * the key "SGSDATA" with SHARED_KEY. Data loads lazily on first access and falls back to a new
 * record when loading yields null. Properties forward to Data, and the collection accessors
 * replace null collections with empty ones. Edits stay in memory until Save writes them. Commit
 * only bumps the record version and sets CHANGED, so persisting still needs Save.
 */
using Pathfinding.Serialization.JsonFx;
using SeltaDor.Encryption;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System.Collections.Generic;

public class SGStorage
{
    public const string SHARED_KEY = "SHARED_KEY_PLACEHOLDER";

    /// <summary>
    /// Set by Commit; nothing here clears it.
    /// </summary>
    public static bool CHANGED = false;

    public SGStorage()
    {

    }

    private static SGStorageData _data = null;

    public static SGStorageData Data
    {
        get
        {
            if (_data == null)
            {
                // Load sets _data to null when deserialization fails, which the next check turns
                // into a fresh record.
                Load();
            }
            if (_data == null)
            {
                _data = new SGStorageData();
            }
            return _data;
        }
    }

    public static string FullName
    {
        get { return Data.FullName; }
        set { Data.FullName = value; }
    }

    public static int GachaEgg
    {
        get
        {
            return Data.gachaEgg;
        }
        set
        {
            Data.gachaEgg = value;
        }
    }

    public static ObscuredInt Gold
    {
        get { return Data.Gold; }
        set { Data.Gold = value; }
    }

    public static ObscuredInt Gem
    {
        get
        {
            return Data.Gem;
        }
        set
        {
            Data.Gem = value;
        }
    }

    public static Dictionary<string, int> Items
    {
        get
        {
            if (Data.Items == null)
            {
                Data.Items = new Dictionary<string, int>();
            }
            return Data.Items;
        }
        set
        {
            Data.Items = value;
        }
    }

    public static Dictionary<string, int> Skins
    {
        get
        {
            if (Data.Skins == null)
            {
                Data.Skins = new Dictionary<string, int>();
            }
            return Data.Skins;
        }
        set
        {
            Data.Skins = value;
        }
    }

    public static Dictionary<string, int> Trails
    {
        get
        {
            if (Data.Trails == null)
            {
                Data.Trails = new Dictionary<string, int>();
            }
            return Data.Trails;
        }
        set
        {
            Data.Trails = value;
        }
    }
    
    public static List<string> AlreadyInviteFriendList {
        get {
            return Data.AlreadyInviteFriendsList;
        }
        set {
            Data.AlreadyInviteFriendsList = value;
        }
    }

    public static Dictionary<string, int> charactersLevel
    {
        get
        {
            if (Data.charLv == null)
            {
                Data.charLv = new Dictionary<string, int>();
            }
            return Data.charLv;
        }
        set
        {
            Data.charLv = value;
        }
    }

	public static int[] Candies {
		get {
			return Data.CandyData;
		}
		set {
			Data.CandyData = value;
		}
	}

	public static float HighScore {
		get{
			return Data.HighScore;
		}
		set{
			Data.HighScore = value;
		}
	}


    public static Dictionary<string, int> giftData
    {
        get
        {
            if(Data.Gifts == null)
            {
                Data.Gifts = new Dictionary<string, int>();
            }
            return Data.Gifts;
        }
        set
        {
            Data.Gifts = value;
        }
    }

    public static bool IsStarterPackPurchased
    {
        get
        {
            return Data.IsStarterPackPurchased;
        }
        set
        {
            Data.IsStarterPackPurchased = true;
        }
    }



    public static void AddGold(int amount)
    {
        // Example: with Gold at 100, SubGold(250) computes -150, which the clamp raises to 0.
        Gold = Mathf.Clamp(Gold + amount, 0, int.MaxValue);
    }

    public static void SubGold(int amount)
    {
        Gold = Mathf.Clamp(Gold - amount, 0, int.MaxValue);
    }

    /// <summary>
    /// Only compares and does not deduct; the spend itself is a separate SubGold call.
    /// </summary>
    public static bool IsEnoughCoin(int amount)
    {
        return Gold >= amount;
    }

    public static void AddGem(int amount, string source)
    {
        Gem = Mathf.Clamp(Gem + amount, 0, int.MaxValue);
        // Analytics receives the requested amount, not the change actually applied after clamping.
        AnalyticsController.AnalyticsGemSeeking(source, amount);
    }

    public static void SubGem(int amount, string source)
    {
        Gem = Mathf.Clamp(Gem - amount, 0, int.MaxValue);
        AnalyticsController.AnalyticsGemSpending(source, amount);
    }

    public static bool IsEnoughGem(int amount)
    {
        return Gem >= amount;
    }



    public static string RawData
    {
        get { return SGStorageData.Serilize(Data); }
    }

    public static void Commit()
    {
        if (Data == null)
        {
            return;
        }
        CHANGED = true;
        // Increments the record's version only; nothing is written to storage here.
        Data.CommitChange();
    }

    /// <summary>
    /// Replaces the whole record and persists it at once.
    /// </summary>
    public static void SetGameData(SGStorageData data)
    {
        _data = data;
        Save();
    }

    public static void DeleteGameData()
    {
        SecurePlayerPrefs.DeleteKey("SGSDATA");
        _data = null;
        // With _data null, RawData goes through the Data getter. Load then finds the key deleted
        // and reads the "{}" default, so the freshly deserialized record is written back under the
        // key.
        Save();
    }

    public static void Save()
    {
        // RawData serializes Data, loading it first if nothing is in memory yet.
        SecurePlayerPrefs.SetString("SGSDATA", RawData, SHARED_KEY);
        PlayerPrefs.Save();
    }

    public static void Load()
    {
        // A missing key yields "{}", which deserializes to a fresh record.
        string rawData = SecurePlayerPrefs.GetString("SGSDATA", "{}", SHARED_KEY);
        _data = SGStorageData.DeSerilize(rawData);
    }
}
