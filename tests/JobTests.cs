/*
 * Tests the ear-training scene from the outside: each test starts the app through App.Start and
 * then steers it with text commands passed to host.Do ("click", "press", "type", "act", "wait").
 * After each step it checks the scene's fields, the lines in App.log, the popup text, the text of
 * open windows and the last URL kept in Engine.openedURL. The four solo and mute tests share one
 * routine, SoloAndMute, which gets the block list and the matching last pick for each panel as
 * delegates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job of shared/JOBS.md, driven through the start's commands.</summary>
public class JobTests
{
    /// <summary>
    /// These three arrays must keep the order of the indexes the picker reports, because the first
    /// test turns the last task, AB and song picks into folder names through them.
    /// </summary>
    static readonly string[] tasks = { "Bandpass", "Bandreject", "Boost", "Cut" };
    static readonly string[] modes = { "Non-AB", "AB" };
    static readonly string[] songs = { "ACDC", "DWS", "Fagen", "Krauss", "Loeb", "Mack", "Melon", "Pank", "Rage", "Tool" };

    [Fact]
    public void Start_LoadsLocalQuizzesAndPlaysAWeightedClipWithItsHintAndImage()
    {
        Host host = App.Start();
        RandWeight R = host.scene.R;

        Assert.Contains(App.log, l => l.Contains("www.eartraining.example"));
        Assert.Contains("Quiz 1 1", App.log);
        Assert.Contains("Quiz 2 2", App.log);
        // The expected clip path is built from the last four picks. For example, task 0, AB pick 1
        // and song 3 give "Audio/Bandpass/AB/Krauss/ogg/" followed by Scene.Bands at the last EQ
        // pick.
        string path = "Audio/" + tasks[R.GetLastTaskRand()] + "/" + modes[R.GetLastABRand()] + "/" + songs[R.GetLastSongRand()] + "/ogg/" + Scene.Bands[R.GetLastEQRand()];
        Assert.Equal(path, App.Clip(host));
        Assert.True(R.audioSource.isPlaying);
        Assert.Equal(8000, R.audioSource.clip.samples);
        // The hint clip must be the one at the same index as the band that was picked, not just
        // any hint.
        Assert.Same(R.hintClips[R.GetLastEQRand()], R.hintSource.clip);
        Assert.True(R.hintSource.isPlaying);
        Assert.Equal("Images/" + tasks[R.GetLastTaskRand()], host.scene.background.sprite.name);
    }

    [Fact]
    public void PlayPause_StopsThenReplaysTheSameClip()
    {
        Host host = App.Start();
        string clip = App.Clip(host);
        var label = host.scene.buttons["Play"].GetComponentInChildren<TMPro.TextMeshProUGUI>();

        // The same button toggles: the first click stops playback and relabels it "Play", and the
        // second click resumes the very same clip and relabels it "Pause".
        host.Do("click Play");
        Assert.False(host.scene.R.audioSource.isPlaying);
        Assert.Equal("Play", label.text);

        host.Do("click Play");
        Assert.True(host.scene.R.audioSource.isPlaying);
        Assert.Equal(clip, App.Clip(host));
        Assert.Equal("Pause", label.text);
    }

    [Fact]
    public void Answer_RightBandCheersAndIsRecordedOnce()
    {
        Host host = App.Start();
        RandWeight R = host.scene.R;
        int band = R.GetLastEQRand();

        App.Answer(host, true);
        Assert.Equal(1, R.attempts);
        Assert.Equal(1, R.correct);
        Assert.True(R.cheerSource.isPlaying);
        Assert.Equal(1, App.G.bands[band].correct);

        // A second right answer to the same clip is refused with a popup and does not raise the
        // attempt count.
        App.Answer(host, true);
        Assert.Equal("Already guessed. Maybe click 'Next' ... ?", App.Popup(host));
        Assert.Equal(1, R.attempts);
    }

    [Fact]
    public void Next_NeedsAGuessFirstThenPicksANewClip()
    {
        Host host = App.Start();
        // Next before any guess only shows a popup; no "AB: " line is logged until a guess has
        // been made.
        host.Do("click Next");
        Assert.Equal("Need to guess first...", App.Popup(host));
        Assert.DoesNotContain(App.log, l => l.StartsWith("AB: "));

        App.Answer(host, false);
        host.Do("click Next");
        Assert.Contains(App.log, l => l.StartsWith("AB: "));
        Assert.True(host.scene.R.needsToGuess);
        Assert.True(host.scene.R.audioSource.isPlaying);
    }

    [Fact]
    public void LoadQuiz_AppliesTheFileAndRejectsANumberOutOfRange()
    {
        Host host = App.Start();
        RandWeight R = host.scene.R;
        // Attempts is set to 3 first, so that the later check for 0 proves that loading a quiz
        // resets the score.
        R.attempts = 3;
        host.Do("press Quiz");
        Assert.True(host.scene.quizCanvas.enabled);

        // Every value checked below is expected to come from the quiz 2 file that was loaded at
        // start: a target of 15/20, stealth mode, the Logo image, mode 0 soloed, song 0 and band 0
        // muted, and the first and tenth band buttons disabled.
        host.Do("type Quiz 2");
        Assert.Equal("15/20", host.scene.target.text);
        Assert.True(R.stealth);
        Assert.Equal("Images/Logo", host.scene.background.sprite.name);
        Assert.True(App.G.modes[0].GetSolo());
        Assert.True(App.G.songs[0].GetMute());
        Assert.True(App.G.bands[0].GetMute());
        Assert.False(host.scene.BH.buttons[0].interactable);
        Assert.False(host.scene.BH.buttons[9].interactable);
        Assert.True(host.scene.BH.buttons[1].interactable);
        Assert.Equal(0, R.attempts);
        Assert.Contains("Quiz 2 Started...", App.log);
        Assert.True(App.G.GetQuizzing());
        Assert.True(host.scene.buttons["Submit"].interactable);
        Assert.False(host.scene.quizCanvas.enabled);

        // Only two quizzes were loaded at start, so quiz 9 is refused, and the failed load also
        // leaves no quiz running.
        host.Do("type Quiz 9");
        Assert.Equal("Quiz out of range. Try a smaller number.", App.Popup(host));
        Assert.False(App.G.GetQuizzing());
    }

    [Fact]
    public void SaveQuiz_WritesAQuizThatReadsBackAndNeverOverwrites()
    {
        Host host = App.Start();
        // These two settings are what the saved file must record: jeers come out false, and band
        // index 2 appears as band3mute because the file counts bands from 1.
        host.scene.R.playJeers = false;
        App.G.bands[2].SetMute(true);
        string folder = Path.Combine(App.home, "Desktop", "QUIZZES", "eq");

        // A leading dot saves rather than loads. The fields are quiz number, minimum attempts,
        // minimum correct and a last digit: 0 writes no local.xml, while 1 does.
        host.Do("type Quiz .3.12.10.0");
        XMLData quiz = new XMLData(XDocument.Load(Path.Combine(folder, "quiz 3.txt")).Descendants("quiz").Elements().First());
        Assert.Equal(3, quiz.quizNum);
        Assert.Equal(12, quiz.minAttempts);
        Assert.Equal(10, quiz.minCorrect);
        Assert.False(quiz.jeers);
        Assert.True(quiz.cheers);
        Assert.True(quiz.band3mute);
        Assert.False(File.Exists(Path.Combine(folder, "local.xml")));

        host.Do("type Quiz .4.12.10.1");
        Assert.True(File.Exists(Path.Combine(folder, "local.xml")));
        string kept = File.ReadAllText(Path.Combine(folder, "quiz 4.txt"));
        // Saving quiz 4 again with other numbers must leave the first file unchanged and only log
        // an error.
        host.Do("type Quiz .4.20.15.0");
        Assert.Equal(kept, File.ReadAllText(Path.Combine(folder, "quiz 4.txt")));
        Assert.Contains("... SaveQuiz FILE EXISTS Error ...", App.log);

        // With the last digit missing, no file is written. The folder therefore still holds
        // exactly quiz 3.txt, quiz 4.txt and local.xml.
        host.Do("type Quiz .5.12.10");
        Assert.Equal(3, Directory.GetFiles(folder).Length);
    }

    [Fact]
    public void Submit_MailsTheResultToTheGraderAndMarksADamagedQuiz()
    {
        Host host = App.Start();
        host.Do("type Email a@b.c");
        host.Do("type Grader g@b.c");
        host.Do("type Quiz 1");
        App.Answer(host, true);
        // Muting a DSP task while the quiz runs damages the result. The bare "press" then closes
        // the open panel before Submit is clicked.
        host.Do("press DSP");
        host.Do("press M 1");
        host.Do("press");
        host.Do("click Submit");

        string url = Engine.openedURL;
        // The subject "Quiz 1: Submission" has to appear percent-encoded, and the next assert
        // checks that no raw space is left anywhere in the mailto URL.
        Assert.StartsWith("mailto:g@b.c?subject=Quiz%201%3A%20Submission&body=", url);
        Assert.DoesNotContain(" ", url);
        // Adding 6 skips the six characters of "&body=", so only the encoded body is decoded.
        string body = WebUtility.UrlDecode(url.Substring(url.IndexOf("&body=") + 6));
        Assert.Contains(" - Attempts: 1", body);
        Assert.Contains(" - Correct: 1", body);
        Assert.Contains(" - Percent: 100 %", body);
        Assert.Contains(" *** FAIL *** FAIL *** a@b.c", body);
        Assert.Contains(" *** DAMAGED ***", body);
        // The body must hold a line of exactly 32 lowercase hex digits, standing on its own
        // between two newlines.
        Assert.Matches("\n[0-9a-f]{32}\n", body);
        Assert.False(host.scene.quizCanvas.enabled);
        Assert.False(host.scene.buttons["Submit"].interactable);
        Assert.False(App.G.GetQuizzing());
    }

    [Fact]
    public void EmailSettings_AreKeptForTheNextStart()
    {
        Host host = App.Start();
        host.Do("type Email a@b.c");
        host.Do("type Grader g@b.c");

        // The second start is expected to read back both addresses in the fields and the grader
        // address in Prefs.
        host = App.Start(again: true);
        Assert.Equal("a@b.c", host.scene.fields["Email"].text);
        Assert.Equal("g@b.c", host.scene.fields["Grader"].text);
        Assert.Equal("g@b.c", Prefs.instance.GetGraderID());
    }

    [Fact]
    public void ScoringPanel_ShowsTheScoreSetsTheFlagsAndResets()
    {
        Host host = App.Start();
        RandWeight R = host.scene.R;
        R.attempts = 3;
        R.correct = 2;
        host.Do("press Scoring");
        // Two correct out of three is 66.7 %, so the expected "66 %" shows that the percent is cut
        // to a whole number, not rounded.
        Assert.Equal(new[] { "Pin", "", "Attempts: 3", "Correct: 2", "Percent: 66 %" }, App.Window("Scoring").Take(5));

        // Each press flips a flag from its default: cheers and jeers start on and are turned off,
        // while hints and stealth start off and are turned on.
        host.Do("press Cheers");
        host.Do("press Jeers");
        host.Do("press Aural Hints");
        host.Do("press Stealth Mode");
        Assert.False(R.playCheers);
        Assert.False(R.playJeers);
        Assert.True(R.hints);
        Assert.True(R.stealth);

        host.Do("press Reset");
        Assert.Equal(0, R.attempts);
        Assert.Equal(0, R.correct);
    }

    /// <summary>
    /// The rules shared by the four solo and mute panels: a solo forces the pick and clears the
    /// other solos, un-solo or Reset replays the last clip, a mute drops the block out of the
    /// picks, each during a quiz nullifies it, and Reset clears.
    /// </summary>
    static void SoloAndMute(string panel, string title, Func<Global, List<Block>> list, Func<RandWeight, int> pick)
    {
        Host host = App.Start();
        List<Block> blocks = list(App.G);
        RandWeight R = host.scene.R;
        host.Do("type Quiz 1");
        host.Do("press " + panel);
        // The panel must list the first block's name, which shows the press opened the window for
        // this block list.
        Assert.Contains(blocks[0].GetName(), App.Window(title));
        string clip = App.Clip(host);

        host.Do("press S 2");
        Assert.True(blocks[1].GetSolo());
        Assert.Equal("This action nullified your quiz result.", App.Popup(host));
        Assert.True(App.G.GetDamaged());
        host.Do("press S 2");
        Assert.False(blocks[1].GetSolo());
        Assert.Equal(clip, App.Clip(host));
        // This solos a block other than the current pick, so the replay check means something. The
        // 0-based next index is turned into a 1-based button number: with 4 blocks and pick 3,
        // (3+1)%4+1 gives button 1.
        host.Do("press S " + ((pick(R) + 1) % blocks.Count + 1));
        host.Do("press Reset");
        Assert.Equal(clip, App.Clip(host));

        // Soloing block 2 must clear the solo on block 1. After that, 20 draws in a row must all
        // pick index 1.
        host.Do("press S 1");
        host.Do("press S 2");
        Assert.False(blocks[0].GetSolo());
        for (int i = 0; i < 20; i++)
        {
            R.HandleNext();
            Assert.Equal(1, pick(R));
        }

        host.Do("press Reset");
        Assert.False(blocks[1].GetSolo());
        // Muting block 1 must keep index 0 out of all 20 draws, and Reset must clear the mute
        // again.
        host.Do("press M 1");
        Assert.True(blocks[0].GetMute());
        for (int i = 0; i < 20; i++)
        {
            R.HandleNext();
            Assert.NotEqual(0, pick(R));
        }
        host.Do("press Reset");
        Assert.False(blocks[0].GetMute());
    }

    [Fact]
    public void PlaybackOptions_SoloAndMuteModes()
    {
        SoloAndMute("Playback", "Playback Options", G => G.modes, R => R.GetLastABRand());
    }

    [Fact]
    public void DSPOptions_SoloAndMuteTasks()
    {
        SoloAndMute("DSP", "DSP Options", G => G.tasks, R => R.GetLastTaskRand());
    }

    [Fact]
    public void TrackOptions_SoloAndMuteSongs()
    {
        SoloAndMute("Tracks", "Track Options", G => G.songs, R => R.GetLastSongRand());
    }

    [Fact]
    public void EQOptions_SoloAndMuteBands()
    {
        SoloAndMute("EQ", "EQ Options", G => G.bands, R => R.GetLastEQRand());
    }

    [Fact]
    public void EQOptions_MuteDisablesTheButtonAndDebugTurnsOnDebugMode()
    {
        Host host = App.Start();
        host.Do("press EQ");
        host.Do("press Debug");
        Assert.True(App.G.GetDebug());
        List<string> window = App.Window("EQ Options");
        // With debug on, the test expects the label 63 to sit four entries after 32 in the window
        // text, with 10 right after 63.
        Assert.Equal("63", window[window.IndexOf("32") + 4]);
        Assert.Equal("10", window[window.IndexOf("63") + 1]);
        Assert.Contains(Engine.drawn, d => d.window == null && d.text == "Console");
        // The test expects two identical calls to return false and only the third to return true.
        Assert.False(App.G.UpdateWeights(1, 0, 0, 0, true));
        Assert.False(App.G.UpdateWeights(1, 0, 0, 0, true));
        Assert.True(App.G.UpdateWeights(1, 0, 0, 0, true));

        host.Do("press");
        App.Answer(host, false);
        host.Do("click Next");
        // In debug mode the popup after Next begins with the EQ index that was just picked.
        Assert.StartsWith("EQ: " + host.scene.R.GetLastEQRand() + ", Song: ", App.Popup(host));

        host.Do("press EQ");
        host.Do("press M 1");
        Assert.False(host.scene.BH.buttons[0].interactable);
        host.Do("press Reset");
        Assert.True(host.scene.BH.buttons[0].interactable);
    }

    [Fact]
    public void About_ShowsTheSiteAndVersionAndOpensTheSite()
    {
        Host host = App.Start();
        host.Do("press About");
        Assert.Contains("tonestudio.example/", App.Window("About"));
        Assert.Contains("23.9.8", App.Window("About"));

        host.Do("press Go to our web site ...");
        Assert.Equal("https://www.tonestudio.example/", Engine.openedURL);
    }

    [Fact]
    public void Toolbars_OneUnpinnedPanelAtATimeAndOpenPanelsBlockBandClicks()
    {
        Host host = App.Start();
        RandWeight R = host.scene.R;
        host.Do("press Scoring");
        host.Do("press Playback");
        // Opening Playback while Scoring is not pinned replaces Scoring. While any panel is open,
        // an answer is not counted.
        Assert.Equal(new[] { "Playback Options" }, App.Windows());
        App.Answer(host, true);
        Assert.Equal(0, R.attempts);

        host.Do("press Pin");
        host.Do("press DSP");
        Assert.Equal(new[] { "Playback Options", "DSP Options" }, App.Windows());
        App.Answer(host, true);
        Assert.Equal(0, R.attempts);

        // Once pinned, Playback Options stays open through "press 2" and the Quiz press, while the
        // unpinned DSP Options closes.
        host.Do("press 2");
        host.Do("press Quiz");
        Assert.Equal(new[] { "Playback Options" }, App.Windows());
        Assert.True(host.scene.quizCanvas.enabled);
        App.Answer(host, true);
        Assert.Equal(0, R.attempts);

        // Only after the quiz canvas closes does an answer count; the final bare "press" leaves no
        // window open.
        host.Do("click Close");
        Assert.False(host.scene.quizCanvas.enabled);
        App.Answer(host, true);
        Assert.Equal(1, R.attempts);

        host.Do("press");
        Assert.Empty(App.Windows());
    }

    [Fact]
    public void Console_ShowsTheLogAndIsClearedWhenAQuizLoads()
    {
        Host host = App.Start();
        host.Do("press EQ");
        host.Do("press Debug");
        host.Do("press Console");
        Assert.Contains("Console", App.Windows());
        Assert.Contains("TextHandler::Start", App.Window("Console"));

        // Loading a quiz clears the console, so the first line it shows is the start message.
        host.Do("type Quiz 1");
        Assert.Equal("Quiz 1 Started...", App.Window("Console").First());
        Assert.DoesNotContain("TextHandler::Start", App.Window("Console"));
    }

    [Fact]
    public void Player_MovesTurnsAndRisesWhileAnActionIsHeld()
    {
        Host host = App.Start();
        Transform player = host.scene.player;
        // Move is held for one simulated second, which must carry x to between 5 and 8 with z
        // unchanged. After release, another second must not move the player.
        host.Do("act Move 1 0");
        host.Do("wait 1");
        host.Do("act Move");
        float x = player.position.x;
        Assert.InRange(x, 5f, 8f);
        Assert.Equal(0f, player.position.z);
        host.Do("wait 1");
        Assert.Equal(x, player.position.x);

        host.Do("act Rotate 1");
        host.Do("act Rotate");
        float turned = player.eulerAngles.y;
        // The turn must be positive and a whole multiple of 5 degrees.
        Assert.True(turned > 0 && turned % 5 == 0);

        host.Do("act Elevate 1");
        host.Do("act Elevate");
        Assert.True(player.position.y > 0);
        Assert.Equal(x, player.position.x);
    }

    [Fact]
    public void PopupHidesAfterThreeSecondsAndTheHintFadesIn()
    {
        Host host = App.Start();
        RandWeight R = host.scene.R;
        // The hint starts almost silent. After Next, the popup must be gone within 4 seconds, and
        // after 10 more the volume must be between 0.19 and 0.2.
        Assert.InRange(R.hintSource.volume, 0f, 0.02f);
        host.Do("click Next");
        Assert.NotNull(App.Popup(host));
        host.Do("wait 4");
        Assert.Null(App.Popup(host));

        host.Do("wait 10");
        Assert.InRange(R.hintSource.volume, 0.19f, 0.2f);
    }
}
