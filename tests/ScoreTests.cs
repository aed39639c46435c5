/*
 * Checks the online leaderboard against a local server: uploads, ranks, listed rows, and the retry
 * of an upload that failed while no server ran.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class ScoreTests : Game
{
    static OnlineScoreHandler scores => find<OnlineScoreHandler>("Scores");

    [Fact]
    public void FinishedTimeIsUploadedRankedAndListed()
    {
        startServer();
        game();
        finishLevel();
        run("wait 4.5");
        Assert.Equal("#1", text("Rank"));
        // Slow uploads 99 and then 120. Only 99 is listed, and it ranks 2 behind Driver's finished
        // run.
        scores.StartCoroutine(scores.UploadScore("Slow", "Level1", 99, "Hauler T2"));
        scores.StartCoroutine(scores.UploadScore("Slow", "Level1", 120, "Hauler T3"));
        scores.StartCoroutine(scores.GetRank("Slow", "Level1"));
        run("wait 0.1");
        Assert.Equal("2", scores.rank);
        run("click LeaderboardButton", "wait 0.2");
        Assert.StartsWith("1. Driver ", text("Rows"));
        Assert.EndsWith("2. Slow 99 Hauler T2\n", text("Rows"));
    }

    [Fact]
    public void PlayerWithNoTimeGetsABlankRow()
    {
        startServer();
        game();
        find<InGameButtons>("InGameButtons").levelPopUp();
        run("click LeaderboardButton", "wait 0.2");
        Assert.Equal(string.Empty, text("Rows"));
        // A player with no time gets a placeholder row for rank and time.
        scores.StartCoroutine(scores.GetHighScores("Level1", "GetMine", "Driver"));
        run("wait 0.2");
        Assert.Equal("-. Driver --:--:--", text("Rows"));
    }

    [Fact]
    public void FailedUploadIsKeptAndSentBeforeTheNextRank()
    {
        game();
        // A comma decimal separator; the waits are whole seconds so that the host reads them alike.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        run("drive 0 8", "hit Checkpoint(Clone)", "hit Checkpoint(Clone)", "drive 0 0", "wait 6");
        // With no server the upload fails and is kept in FailedUploadLevel1, and the list stays on
        // Loading. Once the server runs, asking for a rank sends the kept time first, clears the
        // pref and returns rank 1.
        Assert.NotNull(find("ScoreMessage"));
        Assert.NotEqual(string.Empty, PlayerPrefs.GetString("FailedUploadLevel1"));
        run("click LeaderboardButton", "wait 1");
        Assert.Equal("Loading", text("Rows"));
        startServer();
        scores.StartCoroutine(scores.GetRank("Driver", "Level1"));
        run("wait 1");
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Equal(string.Empty, PlayerPrefs.GetString("FailedUploadLevel1"));
        Assert.Equal("1", scores.rank);
        scores.StartCoroutine(scores.GetHighScores("Level1", "GetAll", "Driver"));
        run("wait 0.2");
        // The listed time is the stored record, written with a dot separator.
        Assert.Equal("1. Driver " + PlayerPrefs.GetFloat("Level1Time").ToString(CultureInfo.InvariantCulture) + " Hauler T1\n", text("Rows"));
    }
}
