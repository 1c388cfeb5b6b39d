/*
 * Serializable player save record. JsonName attributes fix the JSON keys that JsonFx reads and
 * writes through the public properties. Gold and Gem live in ObscuredInt fields but are exposed as
 * plain ints, so the JSON holds ordinary numbers. The collection and array properties create empty
 * values on first get and never return null. Serilize and DeSerilize wrap JsonFx, logging
 * exceptions and returning fallbacks instead of throwing.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

public class SGStorageData
{
    /// <summary>
    /// A record built with this constructor starts with 1500 gold and 10 gems.
    /// </summary>
    public SGStorageData()
    {
		Gold = 1500;
		Gem = 10;
    }


	[JsonName("version")]
	public int Version {
		get;
		set;
	}


    [JsonName("play_time")]
    public float PlayTime { get; set; }

    [JsonName("Name")]
    public string FullName { get; set; }

	/// <summary>
	/// The property converts to and from int on each access, so only this field holds the obscured
	/// value.
	/// </summary>
	ObscuredInt _Gold;
    [JsonName("gold")]
    public int Gold
    {
        get
        {
            return _Gold;
        }
        set
        {
            _Gold = value;
        }
    }

	private List<string> _alreadyInviteFriends;

	/// <summary>
	/// Stores friend ids already invited, under the key "invited_friends".
	/// </summary>
	[JsonName("invited_friends")]
	public List<string> AlreadyInviteFriendsList {
		get {
			if (_alreadyInviteFriends == null) {
				_alreadyInviteFriends = new List<string>();
			}
			return _alreadyInviteFriends;
		}
		set { 
			_alreadyInviteFriends = value;
		}
	}

	ObscuredInt _Gem;
    [JsonName("gem")]
    public int Gem
    {
        get
        {
            return _Gem;
        }
        set
        {
            _Gem = value;
        }
    }

    [JsonName("gachaEgg")]
    public int gachaEgg { get; set; }
    

    private Dictionary<string, int> _items;
    [JsonName("items")]
    public Dictionary<string, int> Items
    {
        get
        {
            if (_items == null)
            {
                _items = new Dictionary<string, int>();
            }
            return _items;
        }
        set
        {
            _items = value;
        }
    }

    private int[] _candyData;
	[JsonName("candys")]
	public int[] CandyData {
		get {
			if (_candyData == null) {
				// With no saved data, this is ten zero entries.
				_candyData = new int[10];
			}
			return _candyData;
		}
		set {
			_candyData = value;
		}
	}

	private Dictionary<string, int> _charLv;

	[JsonName("charLv")]
	public Dictionary<string, int> charLv {
		get {
			if (_charLv == null) {
				_charLv = new Dictionary<string, int>();
			}
			return _charLv;
		}
		set {
			_charLv = value;
		}
	}

	private Dictionary<string, int> _skins;

	[JsonName("skins")]
	public Dictionary<string, int> Skins {
		get {
			if (_skins == null) {
				_skins = new Dictionary<string, int>();
			}
			return _skins;
		}
		set {
			_skins = value;
		}
	}

	private Dictionary<string, int> _trails;

	[JsonName("trails")]
	public Dictionary<string, int> Trails {
		get {
			if (_trails == null) {
				_trails = new Dictionary<string, int>();
			}
			return _trails;
		}
		set {
			_trails = value;
		}
	}

    private Dictionary<string, int> _giftData;
    [JsonName("Gift")]
    public Dictionary<string, int> Gifts
    {
        get
        {
            if (_giftData == null)
            {
                _giftData = new Dictionary<string, int>();
            }
            return _giftData;
        }
        set
        {
            _giftData = value;
        }
    }

	float _highScore;

	[JsonName("HighScore")]
	public float HighScore {
		get {
			return _highScore;
		}
		set {
			_highScore = value;
		}
	}

    [JsonName("is_started_pack_purchased")]
    public bool IsStarterPackPurchased { get; set; }

    /*
	 *		[Methods]
	 */

    public void CommitChange() {
		// Example: Version 5 becomes 6. The clamp keeps the value from going below 0.
		Version = Mathf.Clamp(++Version, 0, int.MaxValue);

	}

    public static string Serilize(SGStorageData data)
    {
		if (data == null) {
			// Both a null record and a serialization exception produce "{}".
			return "{}";
		}
        try
        {
            return JsonWriter.Serialize(data);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
        }
        return "{}";
    }

    public static SGStorageData DeSerilize(string jsonData)
    {
        // Null or empty input is parsed as an empty object.
        if (string.IsNullOrEmpty(jsonData))
        {
            jsonData = "{}";
        }
        try
        {
            return JsonReader.Deserialize<SGStorageData>(jsonData);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
        }
        // The null returned after a parse failure is what makes SGStorage.Data create a new
        // record.
        return null;
    }
}
