/*
 * Plays the first level through the same text commands a host sends (drive, hit, wait, click,
 * key). It checks the built scene, saved files, PlayerPrefs records and on-screen labels. Level
 * text has one row per piece, each of eight comma-separated numbers, and a finished run leads on
 * to the end panel, payouts, level list and unlocks.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : Game
{
    /// <summary>
    /// Looked up on each use, since finishing or reloading a level replaces these objects.
    /// </summary>
    static LevelStuff level => find<LevelStuff>("LevelStuff");
    static LevelReadAndWrite loader => find<LevelReadAndWrite>("Level");

    [Fact]
    public void LevelBuildsItsPiecesAndGatesBetweenNearestCones()
    {
        game();
        Assert.Equal(7, GameObject.FindGameObjectsWithTag("EditorPiece").Length);
        Assert.Equal(20, find<Rigidbody>("Crate(Clone)").mass);
        Assert.Null(find<Rigidbody>("Cone(Clone)"));
        GameObject[] gates = GameObject.FindGameObjectsWithTag("Checkpoint");
        Assert.Equal(2, gates.Length);
        // Each gate is stretched eight units across, between two cones of equal z.
        Assert.All(gates, g => Assert.Equal(8, g.transform.localScale.x, 3));
        Assert.All(gates, g => Assert.Equal(g.GetComponent<Checkpoint>().cone1.transform.position.z, g.GetComponent<Checkpoint>().cone2.transform.position.z));
        // The first two rows differ only in the third field, -3 and 3, and the third row has 20
        // where they have 10; only the first two pair off, so one gate is built.
        loader.LoadBuiltInLevel(new TextAsset("1,0,-3,0,10,0,0,0\n1,0,3,0,10,0,0,0\n1,0,0,0,20,0,0,0") { name = "Odd" });
        run("wait 0.1");
        Assert.Single(GameObject.FindGameObjectsWithTag("Checkpoint"));
    }

    [Fact]
    public void SavedLevelLoadsBackAndDeleteAllClearsIt()
    {
        game();
        find("Crate(Clone)").transform.position = new Vector3(1.5f, 0, 2.25f);
        string file = Path.Combine(Application.persistentDataPath, "mine.txt");
        // With a comma decimal separator, the save and reload must still bring back 1.5 and 2.25
        // exactly.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        loader.SaveLevel(file);
        Assert.Equal(7, File.ReadAllLines(file).Length);
        // With editorLoad set, pieces come back without rigid bodies, unlike the game build, where
        // the crate weighs 20.
        loader.editorLoad = true;
        loader.LoadEditorLevel(file);
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        run("wait 0.1");
        Assert.Equal(7, GameObject.FindGameObjectsWithTag("EditorPiece").Length);
        Assert.Equal(new Vector3(1.5f, 0, 2.25f), find("Crate(Clone)").transform.position);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Checkpoint").Length);
        Assert.Null(find<Rigidbody>("Crate(Clone)"));
        loader.deleteAll();
        run("wait 0.1");
        Assert.Empty(GameObject.FindGameObjectsWithTag("EditorPiece"));
    }

    [Fact]
    public void TestLevelIsCopiedOnceThenLoadedFromTheCopy()
    {
        game();
        // The first load copies testFile to test.txt. The copy is then rewritten with two rows,
        // and getting two pieces shows that later loads read the copy and do not copy again.
        loader.useTestLevel = true;
        loader.testFile = new TextAsset("2,1,0,0,5,0,0,0\n");
        loader.LoadEditorLevel("unused");
        string copy = Path.Combine(Application.persistentDataPath, "test.txt");
        Assert.Equal("2,1,0,0,5,0,0,0\n", File.ReadAllText(copy));
        File.WriteAllText(copy, "2,1,0,0,5,0,0,0\n2,1,0,0,9,0,0,0\n");
        loader.LoadEditorLevel("unused");
        run("wait 0.1");
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("EditorPiece").Length);
    }

    [Fact]
    public void RunStartsWhenTheTruckMovesCountsGatesAndPenaltiesAndFinishesAtRest()
    {
        game();
        run("wait 0.5");
        Assert.False(level.startTimer);
        Assert.Equal(0, level.timer);
        run("drive 0 8", "wait 0.5");
        Assert.True(level.startTimer);
        Assert.Equal(90, find("Gate").transform.localEulerAngles.y, 3);
        Checkpoint target = GameObject.FindGameObjectsWithTag("Checkpoint").Select(g => g.GetComponent<Checkpoint>()).OrderBy(c => c.transform.position.z).First();
        Assert.Equal(Color.green, target.cone1.line.startColor);
        Assert.NotEqual(0, find("Arrow").transform.eulerAngles.x);
        // Two cone hits in a row count as one penalty; the timer then holds about 0.5 s of driving
        // plus the two seconds shown as +2.
        run("hit Cone(Clone)", "hit Cone(Clone)");
        Assert.Equal(1, level.penalties);
        Assert.Equal("+2", text("Penalty"));
        Assert.InRange(level.timer, 2.5f, 2.7f);
        run("hit Checkpoint(Clone)");
        Assert.Equal(1, level.checkpointsHit);
        Assert.Single(GameObject.FindGameObjectsWithTag("Checkpoint"));
        // All gates are passed, but the run ends only once the truck stops: while it still drives,
        // braking is on and no end panel appears.
        run("hit Checkpoint(Clone)", "wait 1.1");
        Assert.Null(find("EndLevel"));
        Assert.True(level.truckStuff.braking);
        run("drive 0 0", "wait 1.1");
        Assert.NotNull(find("EndLevel"));
        Assert.Null(find("LevelStuff"));
        Assert.True(find("Celebration").activeInHierarchy);
    }

    [Fact]
    public void FinishPaysStoresTheRecordAndContinueUnlocksTheNextLevel()
    {
        game();
        PlayerPrefs.SetInt("Money", 10);
        // Kept in a local because the LevelStuff object is gone after the finish.
        LevelStuff stuff = level;
        finishLevel();
        float time = stuff.timer;
        run("wait 4.5");
        // 10 starting money + 100 base + 62 bonus - 0 damage gives the 172 shown and stored.
        Assert.Equal("+100", text("BaseCash"));
        Assert.Equal("+62", text("BonusCash"));
        Assert.Equal("-0", text("DamageCash"));
        Assert.Equal("172", text("Money"));
        Assert.Equal(172, PlayerPrefs.GetInt("Money"));
        Assert.Equal(time, PlayerPrefs.GetFloat("Level1Time"));
        Assert.True(find("GoldGear").activeSelf);
        run("click Continue");
        // Continue plays a single unlock animation, gone within 0.6 s, and then the level list
        // shows.
        Assert.Single(Object.FindObjectsOfType(typeof(UnlockAnimation)));
        run("wait 0.6");
        Assert.Empty(Object.FindObjectsOfType(typeof(UnlockAnimation)));
        Assert.Equal("Select Level", text("Title"));
        run("click Levels", "wait 0.1");
        // CurrentLevel counts from 0 here: 1 loads Level2.
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Contains("level Level2 loaded", printed);
    }

    [Fact]
    public void SecondFinishPaysLessAndDamageCosts()
    {
        // With a stored record of 1 s and 3 penalties, base pay drops from 100 to 25 and the crate
        // hit costs 8; the slower run leaves the record at 1, while the stored penalties become 0.
        PlayerPrefs.SetFloat("Level1Time", 1);
        PlayerPrefs.SetInt("Level1Penalties", 3);
        game();
        run("drive 0 8", "wait 1.5", "hit Crate(Clone)", "hit Checkpoint(Clone)", "hit Checkpoint(Clone)", "drive 0 0", "wait 6");
        Assert.Equal("+25", text("BaseCash"));
        Assert.Equal("+50", text("BonusCash"));
        Assert.Equal("-8", text("DamageCash"));
        Assert.Equal(1, PlayerPrefs.GetFloat("Level1Time"));
        Assert.Equal(0, PlayerPrefs.GetInt("Level1Penalties"));
    }

    [Fact]
    public void EndPanelRestartsGoesToTheGarageAndOffersUpgrades()
    {
        game();
        PlayerPrefs.SetInt("Money", 2000);
        PlayerPrefs.SetInt("upgradeScreen", 5);
        finishLevel();
        run("wait 4.5");
        Assert.NotNull(find("UpgradeMenu"));
        run("click UpgradeNo");
        Assert.Null(find("UpgradeMenu"));
        run("click Replay");
        // Replay goes to Everyplay unless DontUseEveryPlay is set; then the recording menu opens
        // instead.
        Assert.Contains("Everyplay plays the last recording", printed);
        PlayerPrefs.SetInt("DontUseEveryPlay", 1);
        run("click Replay");
        Assert.NotNull(find("RecordingMenu"));
        run("click RecordingClose", "click Restart", "wait 0.1");
        // Restart reloads scene 2 without the end panel; the garage button returns to scene 1 with
        // the garage open.
        Assert.Equal(2, Application.loadedLevel);
        Assert.Null(find("EndLevel"));
        finishLevel();
        run("wait 4.5", "click GarageButton", "wait 0.3");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.True(find("GarageMenu").activeSelf);
    }

    [Fact]
    public void LevelListShowsTheRecordLocksClearsAndOpensTheHighScores()
    {
        PlayerPrefs.SetFloat("Level1Time", 12.5f);
        game();
        find<InGameButtons>("InGameButtons").levelPopUp();
        run("wait 0.5");
        // 12.5 s is shown as minutes, seconds and milliseconds: 0, 12 and 500.
        Assert.Equal("0:12:500", text("BestTime"));
        Assert.Equal("-", text("Rank"));
        Assert.True(find("GoldGear").activeSelf);
        Assert.Empty(Object.FindObjectsOfType(typeof(UnlockAnimation)));
        // Key E clears the stored record at once; the label shows the blank time only after the
        // wait.
        run("key E");
        Assert.Equal(0, PlayerPrefs.GetFloat("Level1Time"));
        run("wait 0.1");
        Assert.Equal("--:--:--", text("BestTime"));
        run("click LeaderboardButton");
        Assert.Equal("Level1 Highscores", text("Title"));
        Assert.Null(find("LevelSectionPanel"));
        run("click Back");
        Assert.Equal("Select Level", text("Title"));
        Assert.Null(find("Leaderboard"));
        Assert.NotNull(find("LevelSectionPanel"));
    }

    [Fact]
    public void SavedLevelIsListedAfterTheBuiltInOnesAndItsRunReachesTheEndPanel()
    {
        // The saved file becomes the entry after the two built-in levels, so CurrentLevel 2
        // selects it. Its two cones give one gate, and its record leaves Level2Time untouched.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "Mine.txt"), "0,0,0,0,0,0,0,0\n1,0,-3,0,10,0,0,0\n1,0,3,0,10,0,0,0\n");
        PlayerPrefs.SetFloat("Level1Time", 12.5f);
        PlayerPrefs.SetFloat("Level2Time", 20);
        PlayerPrefs.SetInt("CurrentLevel", 2);
        game();
        Assert.Contains("level " + Path.Combine(Application.persistentDataPath, "Mine.txt") + " loaded", printed);
        run("drive 0 8", "hit Checkpoint(Clone)", "drive 0 0", "wait 5.7");
        Assert.Equal("+100", text("BaseCash"));
        Assert.Equal(20, PlayerPrefs.GetFloat("Level2Time"));
        run("click Restart", "wait 0.1");
        Assert.Single(GameObject.FindGameObjectsWithTag("Checkpoint"));
        run("drive 0 8", "hit Checkpoint(Clone)", "drive 0 0", "wait 5.7", "click GarageButton", "wait 0.3");
        Assert.True(find("GarageMenu").activeSelf);
    }
}
