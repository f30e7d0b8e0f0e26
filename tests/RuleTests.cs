/*
 * Checks the scoring and pick rules of Global, Block, RandWeight and XMLData. Most tests begin
 * with App.Start, which resets the singletons and HOME so that each one starts at the start-up
 * odds. Some tests work on App.G directly, while others drive the scene through Host.Do with the
 * clicks and typing a person would give. The Block and XMLData tests build their objects by hand.
 * The XMLData tests edit an in-memory copy of local.xml, so the file itself stays unchanged.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

/// <summary>The rules that the jobs rest on, each group in one test.</summary>
public class RuleTests
{
    static Global Fresh()
    {
        App.Start();
        return App.G;
    }

    [Fact]
    public void UpdateWeights_StepsTheOddsByTheNetScore()
    {
        Global G = Fresh();
        // Band 0 starts at 10, as the prefix sums further down show, so one right answer takes it
        // down one step to 9.
        G.UpdateWeights(0, 0, 0, 0, true);
        Assert.Equal(9, G.bands[0].GetOdds());
        Assert.Equal(10, G.songs[0].GetOdds());
        Assert.Equal(49, G.modes[0].GetOdds());
        Assert.Equal(24, G.tasks[0].GetOdds());

        G.UpdateWeights(1, 1, 1, 1, false);
        Assert.Equal(11, G.bands[1].GetOdds());

        // Band 0, at net +1, rises one step on this wrong answer. Band 1, at net -1, falls two
        // steps on its right answer, from 11 to 9.
        G.UpdateWeights(0, 0, 0, 0, false);
        Assert.Equal(10, G.bands[0].GetOdds());
        G.UpdateWeights(1, 1, 1, 1, true);
        Assert.Equal(9, G.bands[1].GetOdds());

        // Band 2 starts at 20. The two right answers take one each, then the wrong answer at net
        // +2 adds two, which brings it back to 20.
        G.UpdateWeights(2, 2, 0, 2, true);
        G.UpdateWeights(2, 2, 0, 2, true);
        G.UpdateWeights(2, 2, 0, 2, false);
        Assert.Equal(20 - 1 - 1 + 2, G.bands[2].GetOdds());
    }

    [Fact]
    public void UpdateWeights_MastersABandAtANetOfTenOrThreeInDebug()
    {
        Global G = Fresh();
        // Nine right answers leave band 4 short of mastery. The tenth brings its net to 10,
        // returns true and zeroes its odds.
        for (int i = 0; i < 9; i++)
            Assert.False(G.UpdateWeights(4, 0, 0, 0, true));
        Assert.True(G.UpdateWeights(4, 0, 0, 0, true));
        Assert.Equal(0, G.bands[4].GetOdds());

        G.SetDebug(true);
        G.UpdateWeights(5, 0, 0, 0, true);
        G.UpdateWeights(5, 0, 0, 0, true);
        Assert.True(G.UpdateWeights(5, 0, 0, 0, true));
    }

    [Fact]
    public void UpdateWeights_RecordsNothingWhileANonFirstBlockIsSoloed()
    {
        Global G = Fresh();
        // With song 3 soloed the call returns false and leaves band 1's count and odds untouched.
        // With a solo on mode 0 instead, the answer counts.
        G.songs[3].SetSolo(true);
        Assert.False(G.UpdateWeights(1, 3, 0, 0, true));
        Assert.Equal(0, G.bands[1].correct);
        Assert.Equal(10, G.bands[1].GetOdds());

        G.songs[3].SetSolo(false);
        G.modes[0].SetSolo(true);
        G.UpdateWeights(1, 3, 0, 0, true);
        Assert.Equal(1, G.bands[1].correct);
    }

    [Fact]
    public void CheckForPlayerWin_NeedsEveryBandAtTheMasteryMargin()
    {
        Global G = Fresh();
        foreach (Block band in G.bands)
            band.correct = 10;
        Assert.True(G.CheckForPlayerWin());

        // One wrong answer on band 7 drops its net to 9, below the margin of 10, yet the debug
        // margin still passes it.
        G.bands[7].incorrect = 1;
        Assert.False(G.CheckForPlayerWin());

        G.SetDebug(true);
        Assert.True(G.CheckForPlayerWin());
    }

    [Fact]
    public void Answer_WrongBandJeersAndTheLastMasteredBandWins()
    {
        Host host = App.Start();
        RandWeight R = host.scene.R;
        // A wrong answer clicks the band after the one that plays, so it counts one attempt, no
        // correct answer and one incorrect on the played band.
        App.Answer(host, false);
        Assert.Equal(1, R.attempts);
        Assert.Equal(0, R.correct);
        Assert.True(R.jeerSource.isPlaying);
        Assert.False(R.cheerSource.isPlaying);
        Assert.Equal(1, App.G.bands[R.GetLastEQRand()].incorrect);

        host.Do("click Next");
        foreach (Block band in App.G.bands)
            band.correct = 11;
        App.Answer(host, true);
        Assert.Equal("We have a winner !!!!", App.Popup(host));
    }

    [Fact]
    public void Submit_PassesAtTheQuizTargets()
    {
        Host host = App.Start();
        // Quiz 1 sets targets of 12 attempts and 10 correct, as the XMLData test reads them, and
        // these counts meet both exactly; 10 of 12 is 83.3 %, written as 83 %.
        host.Do("type Quiz 1");
        host.scene.R.attempts = 12;
        host.scene.R.correct = 10;
        host.Do("click Submit");
        // The report travels URL-encoded in the opened link, so it is decoded before the text
        // checks.
        string body = System.Net.WebUtility.UrlDecode(UnityEngine.Engine.openedURL);
        Assert.Contains(" - Percent: 83 %", body);
        Assert.Contains("! PASS . . . ", body);
        Assert.DoesNotContain("FAIL", body);
        Assert.DoesNotContain("DAMAGED", body);
    }

    [Fact]
    public void Fills_MapTheOddsAndBiasToZeroThroughOne()
    {
        Global G = Fresh();
        Assert.Equal(0.5f, G.GetABFill());
        Assert.Equal(0.5f, G.GetSongFill());
        Assert.Equal(0.5f, G.GetEQFill());

        foreach (Block song in G.songs)
            song.SetOdds(0);
        G.songs[0].SetOdds(55);
        Assert.Equal(0.75f, G.GetSongFill());
        G.modes[0].SetOdds(0);
        G.modes[1].SetOdds(0);
        Assert.Equal(1f, G.GetABFill());

        Assert.Equal(0.5f, G.GetEQFills(0));
        G.bands[0].correct = 5;
        // The band fill follows the bias: +5 gives 0.75, +15 already reads 1, and 15 right against
        // 40 wrong (a bias of -25) reads 0.
        Assert.Equal(0.75f, G.GetEQFills(0));
        G.bands[0].correct = 15;
        Assert.Equal(1f, G.GetEQFills(0));
        G.bands[0].incorrect = 40;
        Assert.Equal(0f, G.GetEQFills(0));
    }

    [Fact]
    public void WeightedPicks_FollowThePrefixSumsOfTheCurrentOdds()
    {
        Host host = App.Start();
        Global G = App.G;
        RandWeight R = host.scene.R;
        Assert.Equal(0, G.GetABOdds());
        Assert.Equal(0, G.GetSongOdds());
        Assert.Equal(0, G.GetEQOdds());
        Assert.Equal(100, G.GetTaskChances());
        // Each weight is the sum of the odds of the bands before it, so the steps give the
        // starting odds 10, 10, 20, 50, 60, 50, 50, 50 and 25.
        Assert.Equal(new[] { 0, 10, 20, 40, 90, 150, 200, 250, 300, 325 }, Enumerable.Range(0, 10).Select(G.GetEQWeight));

        G.tasks[1].SetOdds(5);
        G.tasks[1].SetMute(true);
        // Muting task 1 drops its current odds to 0 despite the 5 it holds, so the prefix before
        // task 2 is task 0's 25 alone and the total falls from 100 to 75.
        Assert.Equal(25, G.GetTaskWeight(2));
        Assert.Equal(75, G.GetTaskChances());

        foreach (Block song in G.songs.Skip(1))
            song.SetMute(true);
        for (int i = 0; i < 50; i++)
        {
            Assert.NotEqual(1, R.GetTask());
            Assert.Equal(0, R.GetSong());
        }

        for (int i = 0; i < 10; i++)
            host.scene.BH.MuteBand(i, i == 4);
        for (int i = 0; i < 20; i++)
        {
            R.HandleNext();
            Assert.Equal(4, R.GetLastEQRand());
        }
        G.bands[2].SetSolo(true);
        R.HandleNext();
        Assert.Equal(2, R.GetLastEQRand());
    }

    [Fact]
    public void Block_OddsNeverFallBelowZeroAndMutedBlocksHaveNone()
    {
        Block mode = new Block("AB", 1, 1);
        Assert.Equal(50, mode.GetOdds());
        mode.SetOdds(1);
        // Odds of 1 less 2 stop at 0, and adding 2 then gives 2, so the step lost at the floor is
        // not kept.
        mode.ModifyOdds(-2);
        Assert.Equal(0, mode.GetOdds());
        mode.ModifyOdds(2);
        Assert.Equal(2, mode.GetCurrentOdds());

        mode.ToggleMute();
        Assert.Equal(0, mode.GetCurrentOdds());
        Assert.Equal(2, mode.GetOdds());
        mode.ToggleMute();
        Assert.Equal(2, mode.GetCurrentOdds());

        // The bias is correct minus incorrect, here 2 - 5 = -3.
        mode.correct = 2;
        mode.incorrect = 5;
        Assert.Equal(-3, mode.bias);
    }

    /// <summary>
    /// A null name looks up "none", which removes nothing when no such element exists. The quiz's
    /// first child is returned, so the test can reach the quiz again through Parent.
    /// </summary>
    static XElement Quiz(int version, string without = null)
    {
        XElement quiz = XDocument.Load(Path.Combine(App.root, "Assets", "Resources", "XML", "local.xml")).Descendants("quiz").First();
        quiz.Element("version").Value = version.ToString();
        quiz.Element(without ?? "none")?.Remove();
        return quiz.Elements().First();
    }

    [Fact]
    public void XMLData_ReadsVersionTwoValuesAndDefaultsVersionOne()
    {
        XMLData two = new XMLData(Quiz(2));
        Assert.Equal(1, two.quizNum);
        Assert.Equal("Quiz 1", two.quizName);
        Assert.Equal("0b6e4c1a-5d2f-4f3e-9a71-3c8d2e6f1a01", two.uuid);
        Assert.Equal(12, two.minAttempts);
        Assert.Equal(10, two.minCorrect);
        Assert.True(two.hints);
        Assert.False(two.stealth);

        // Version one takes neither the uuid, which then reads "null", nor minattempts: 99 in the
        // file still yields 12.
        XElement first = Quiz(1, "uuid");
        first.Parent.Element("minattempts").Value = "99";
        XMLData one = new XMLData(first);
        Assert.Equal("null", one.uuid);
        Assert.Equal(12, one.minAttempts);
        Assert.Equal(10, one.minCorrect);
    }

    [Fact]
    public void XMLData_ThrowsOnAMissingElement()
    {
        // In version two, a missing band7mute or uuid element throws instead of falling back to a
        // default.
        Assert.Throws<NullReferenceException>(() => new XMLData(Quiz(2, "band7mute")));
        Assert.Throws<NullReferenceException>(() => new XMLData(Quiz(2, "uuid")));
    }
}
