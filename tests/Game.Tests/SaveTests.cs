/*
 * Checks SGStorage persistence. Values written by Save come back when Load reads a copy of the
 * prefs file. A save encrypted with another password loads as the defaults. Gold and gems stop at
 * zero when more is spent than is held.
 */
using System;
using System.IO;
using SeltaDor.Encryption;
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void SavedProgressComesBackFromThePrefsFile()
    {
        Play.Start("MainScene");
        // After the reset, gold goes from 1500 to 1750 and gems from 10 to 6.
        SGStorage.DeleteGameData();
        SGStorage.AddGold(250);
        SGStorage.SubGem(4, "test");
        SGStorage.Items["Magnet"] = 3;
        SGStorage.Commit();
        int version = SGStorage.Data.Version;
        SGStorage.Save();

        // A copy of the written file under a new path makes PlayerPrefs read it from disk.
        string written = PlayerPrefsPath();
        string copy = Play.NewPrefsFile();
        File.Copy(written, copy, true);
        // The total 1750 must not appear as plain text in the written file.
        Assert.DoesNotContain("1750", File.ReadAllText(copy));
        SGStorage.Load();

        Assert.Equal(1750, (int)SGStorage.Gold);
        Assert.Equal(6, (int)SGStorage.Gem);
        Assert.Equal(3, SGStorage.Items["Magnet"]);
        // The data version is 1 after Commit and does not change on Load.
        Assert.Equal(1, version);
        Assert.Equal(version, SGStorage.Data.Version);
    }

    [Fact]
    public void ASaveThatCannotBeDecryptedGivesTheDefaults()
    {
        Play.Start("MainScene");
        SGStorage.AddGold(99);
        SGStorage.Save();
        // This overwrites SGSDATA with data encrypted under a different password. Load then falls
        // back to 1500 gold and 10 gems, and the 99 added gold is lost.
        SecurePlayerPrefs.SetString("SGSDATA", "{\"gold\":5}", "another password");
        SGStorage.Load();

        Assert.Equal(1500, (int)SGStorage.Gold);
        Assert.Equal(10, (int)SGStorage.Gem);
    }

    [Fact]
    public void GoldAndGemNeverGoBelowZero()
    {
        Play.Start("MainScene");
        SGStorage.DeleteGameData();
        // Spending more than is held leaves 0, and IsEnoughCoin(1) then reports false.
        SGStorage.SubGold(5000);
        SGStorage.SubGem(11, "test");

        Assert.Equal(0, (int)SGStorage.Gold);
        Assert.Equal(0, (int)SGStorage.Gem);
        Assert.False(SGStorage.IsEnoughCoin(1));
    }

    static string PlayerPrefsPath() { return Environment.GetEnvironmentVariable("GAME_PREFS"); }
}
