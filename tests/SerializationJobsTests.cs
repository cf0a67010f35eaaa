/*
 * Covers the save paths: ExampleSaveManager's pData.dat round trip, which must throw
 * SerializationException when the file holds anything but bytes; Rijndael decrypting only with its
 * own key; TestProviderRunner's log; and StringSerializationAPI writing Stats with a "$version" of
 * "2", upgrading a Stats_v1 text and throwing on broken input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using UnityEngine;
using Xunit;

public class SerializationJobsTests : GameTest
{
    [Fact]
    public void SaveManagerWritesEncryptedDataAndLoadsItBack()
    {
        ExampleSaveManager manager = Make<ExampleSaveManager>("SaveManager");
        // One frame lets the manager start. With no file yet in the fresh save folder, loading
        // gives ten levels and power 2.3.
        Frames(1);
        manager.LoadButtonClicked();
        Assert.Equal(10, manager.Data.LevelsPassed.Length);
        Assert.Equal(2.3f, manager.Data.Power);

        // Going by the asserts below, these arguments set a LevelsPassed length of 3, a
        // WeaponUnlocks length of 2, IsAwesome false and Power 7.5.
        manager.Data = new PlayerData(3, 2, false, 7.5f);
        manager.Data.LevelsPassed[1] = 4;
        manager.SaveButtonClicked();
        // A field name absent from the file's text shows that the data is not stored as readable
        // text.
        Assert.DoesNotContain("LevelsPassed", File.ReadAllText(Path.Combine(savePath, "pData.dat")));

        manager.LoadButtonClicked();
        Assert.Equal(new[] { 0, 4, 0 }, manager.Data.LevelsPassed);
        Assert.Equal(2, manager.Data.WeaponUnlocks.Length);
        Assert.False(manager.Data.IsAwesome);
        Assert.Equal(7.5f, manager.Data.Power);
    }

    [Fact]
    public void SaveManagerRefusesAFileHoldingAnythingButBytes()
    {
        ExampleSaveManager manager = Make<ExampleSaveManager>("SaveManager");
        Frames(1);
        Directory.CreateDirectory(savePath);
        using (FileStream file = File.Create(Path.Combine(savePath, "pData.dat")))
        {
            // The file is well-formed binary serializer output, but it holds a list of strings, so
            // loading has to reject it.
            new BinaryFormatter().Serialize(file, new List<string> { "not", "bytes" });
        }

        Assert.Throws<SerializationException>(() => manager.LoadButtonClicked());
    }

    [Fact]
    public void OnlyTheSameKeyDecrypts()
    {
        Rijndael rijndael = new Rijndael();
        byte[] cipher = rijndael.Encrypt("{\"Power\":2.3}", "key");

        Assert.Equal("{\"Power\":2.3}", rijndael.Decrypt(cipher, "key"));
        string wrong = null;
        try
        {
            // A wrong key may throw or may return other text. If it threw, wrong stays null;
            // either way it differs from the plain text.
            wrong = rijndael.Decrypt(cipher, "other key");
        }
        catch (CryptographicException)
        {
        }
        Assert.NotEqual("{\"Power\":2.3}", wrong);
    }

    [Fact]
    public void EveryProvidedValueSurvivesTheRoundTrip()
    {
        List<string> logged = new List<string>();
        // The log type goes with each message, so the single expected entry also shows that no
        // warning or error was logged.
        Application.logMessageReceived += (text, stack, type) => logged.Add(type + " " + text);
        Make<TestProviderRunner>("TestProviderRunner");
        Frames(1);

        Assert.Equal(new[] { "Log Serialization round trips: 7 of 7 passed" }, logged);
    }

    [Fact]
    public void StatsRoundTripAndAnOlderSaveUpgrades()
    {
        Stats stats = new Stats();
        stats.farthestWorld = 2;
        stats.music = false;
        stats.farthestState = GameState.GameStates.levelSelection;
        stats.worldStats[2].gateStates[0] = WorldStat.gateState.animate;
        stats.levelStats[2][5].numOfStars = 3;
        string text = StringSerializationAPI.Serialize(typeof(Stats), stats);
        Assert.Contains("\"$version\":\"2\"", text);

        Stats loaded = (Stats)StringSerializationAPI.Deserialize(typeof(Stats), text);
        Assert.Equal(2, loaded.farthestWorld);
        Assert.False(loaded.music);
        Assert.Equal(GameState.GameStates.levelSelection, loaded.farthestState);
        Assert.Equal(WorldStat.gateState.animate, loaded.worldStats[2].gateStates[0]);
        // The loaded stats keep two gate states per world and ten entries in levelStats, not just
        // the entries that were set.
        Assert.Equal(2, loaded.worldStats[2].gateStates.Count);
        Assert.Equal(3, loaded.levelStats[2][5].numOfStars);
        Assert.Equal(10, loaded.levelStats.Count);

        Stats_v1 old = new Stats_v1();
        old.farthestLevel = 6;
        old.triangleSpeed = 2f;
        old.levelStats[1][4].state = LevelStat.states.complete;
        // Text written for Stats_v1 is read back as Stats: its fields carry over, and gameComplete
        // comes out false.
        Stats upgraded = (Stats)StringSerializationAPI.Deserialize(typeof(Stats), StringSerializationAPI.Serialize(typeof(Stats_v1), old));
        Assert.Equal(6, upgraded.farthestLevel);
        Assert.Equal(2f, upgraded.triangleSpeed);
        Assert.Equal(LevelStat.states.complete, upgraded.levelStats[1][4].state);
        Assert.False(upgraded.gameComplete);
    }

    [Fact]
    public void BadTextAValueThatWontConvertAndAnUnknownVersionThrow()
    {
        // Each line fails in its own way: text cut off mid-value, a string where a number belongs,
        // and a version of 9.
        Assert.ThrowsAny<Exception>(() => StringSerializationAPI.Deserialize(typeof(Stats), "{\"farthestWorld\":"));
        Assert.ThrowsAny<Exception>(() => StringSerializationAPI.Deserialize(typeof(Stats), "{\"farthestWorld\":\"far\"}"));
        Assert.ThrowsAny<Exception>(() => StringSerializationAPI.Deserialize(typeof(Stats), "{\"$version\":\"9\"}"));
    }
}
