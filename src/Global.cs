/*
 * Keeps one shared instance that holds four fixed groups of Block entries (songs, bands, modes,
 * tasks), plus quiz, damage, debug and input-blocking flags. The solo helpers limit which entries
 * stay soloed. The totals helpers sum each group's odds into chances, running weights and fill
 * fractions for display. UpdateWeights records one answer against one entry per group, nudges each
 * entry's odds and reports whether the band reached the mastery margin. CheckForPlayerWin compares
 * every band's bias against that same margin, so SetDebug changes both checks at once.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class Global
{
    /// <summary>
    /// Created on first GetInstance call and reused afterwards; the private constructor leaves that
    /// method as the only way to get one.
    /// </summary>
    static Global instance;
    /// <summary>
    /// The *Start values are subtracted in the Get*Odds methods and divide the sums in the Get*Fill
    /// methods. The *Win values are the thresholds in CheckForPlayerWin.
    /// </summary>
    private int taskStart = 25, abWin = 50, abStart = 100;
    private int songWin = 60, songStart = 110;
    private int eqWin = 250, eqStart = 335;
    public List<Block> songs;
    public List<Block> bands;
    /// <summary>
    /// Starting odds for the bands, matched by position, so it needs at least as many entries as
    /// bands has. The ten values sum to 335, the same as eqStart.
    /// </summary>
    private int[] eqStarts = { 10, 10, 20, 50, 60, 50, 50, 50, 25, 10 };
    public List<Block> modes;
    public List<Block> tasks;

    /// <summary>
    /// One flag per click-blocking source; GetBlockClicks reports whether any of the seven is set.
    /// </summary>
    private bool[] blockClicks = new bool[7];
    private bool debug = false;
    /// <summary>
    /// The net correct count needed to master a band. SetDebug switches it between 10 and 3.
    /// </summary>
    private int masteryMargin = 10;
    private bool isQuizzing = false;
    private bool damaged = false;

    private string version = "23.9.8";

    public string GetVersion()
    {
        return version;
    }

    /// <summary>
    /// Starting a quiz clears the damaged flag; ending one leaves that flag as it was.
    /// </summary>
    public void SetQuizzing(bool b){
        isQuizzing = b;
        if (b)
            damaged = false;
    }

    public bool GetQuizzing(){
        return isQuizzing;
    }

    public void SetDamaged(bool b){
        damaged = b;
    }

    public bool GetDamaged(){
        return damaged;
    }

    /// <summary>
    /// Only the bands get starting odds here; songs, modes and tasks keep whatever Block sets up by
    /// default.
    /// </summary>
    private Global()
    {
        songs = new List<Block>();
        songs.Add(new Block("AC/DC", 0, 2));
        songs.Add(new Block("Dallas Wind Symphony", 1, 2));
        songs.Add(new Block("Donald Fagen", 2, 2));
        songs.Add(new Block("Alison Krause", 3, 2));
        songs.Add(new Block("Chuck Loeb", 4, 2));
        songs.Add(new Block("Bobby Mack", 5, 2));
        songs.Add(new Block("John Mellencamp", 6, 2));
        songs.Add(new Block("Pink Noise", 7, 2));
        songs.Add(new Block("Rage Against the Machine", 8, 2));
        songs.Add(new Block("Tool", 9, 2));

        bands = new List<Block>();
        bands.Add(new Block("32", 0, 3));
        bands.Add(new Block("63", 1, 3));
        bands.Add(new Block("125", 2, 3));
        bands.Add(new Block("250", 3, 3));
        bands.Add(new Block("500", 4, 3));
        bands.Add(new Block("1,000", 5, 3));
        bands.Add(new Block("2,000", 6, 3));
        bands.Add(new Block("4,000", 7, 3));
        bands.Add(new Block("8,000", 8, 3));
        bands.Add(new Block("16,000", 9, 3));
        for (int i = 0; i < bands.Count; i++)
            bands[i].SetOdds(eqStarts[i]);

        modes = new List<Block>();
        modes.Add(new Block("Non-AB", 0, 1));
        modes.Add(new Block("AB", 1, 1));

        tasks = new List<Block>();
        tasks.Add(new Block("Bandpass", 0, 4));
        tasks.Add(new Block("Bandreject", 1, 4));
        tasks.Add(new Block("Boost", 2, 4));
        tasks.Add(new Block("Cut", 3, 4));
    }

    /// <summary>
    /// Clears the solo on every song except position index. An index outside the list clears all of
    /// them.
    /// </summary>
    public void ClearSongSolos(int index)
    {
        for (int i = 0; i < songs.Count; i++)
        {
            if (i != index)
                songs[i].SetSolo(false);
        }
    }

    /// <summary>
    /// Leaves the first soloed song as it is and clears the solo on every song after it. If no song
    /// is soloed, nothing changes.
    /// </summary>
    public void KeepFirstSongSolo()
    {
        bool found = false;
        for (int i = 0; i < songs.Count; i++)
        {
            if (found)
            {
                songs[i].SetSolo(false);
                continue;
            }
            if (songs[i].GetSolo())
                found = true;
        }
    }

    public void ClearEQSolos(int index)
    {
        for (int i = 0; i < bands.Count; i++)
        {
            if (i != index)
                bands[i].SetSolo(false);
        }
    }

    /// <summary>
    /// Same rule as KeepFirstSongSolo, applied to bands.
    /// </summary>
    public void KeepFirstEQSolo()
    {
        bool found = false;
        for (int i = 0; i < bands.Count; i++)
        {
            if (found)
            {
                bands[i].SetSolo(false);
                continue;
            }
            if (bands[i].GetSolo())
                found = true;
        }
    }

    /// <summary>
    /// Same rule as ClearSongSolos, applied to modes; ClearTaskSolos below does the same for tasks.
    /// </summary>
    public void ClearABSolos(int index)
    {
        for (int i = 0; i < modes.Count; i++)
        {
            if (i != index)
                modes[i].SetSolo(false);
        }
    }

    public void ClearTaskSolos(int index)
    {
        for (int i = 0; i < tasks.Count; i++)
        {
            if (i != index)
                tasks[i].SetSolo(false);
        }
    }

    /// <summary>
    /// Same rule as KeepFirstSongSolo, applied to modes.
    /// </summary>
    public void KeepFirstABSolo()
    {
        bool found = false;
        for (int i = 0; i < modes.Count; i++)
        {
            if (found)
            {
                modes[i].SetSolo(false);
                continue;
            }
            if (modes[i].GetSolo())
                found = true;
        }
    }

    public void UpdateCurrentABOdds()
    {
        for (int i = 0; i < modes.Count; i++)
        {
        }
    }

    public void UpdateCurrentTaskOdds()
    {
        for (int i = 0; i < tasks.Count; i++)
        {
        }
    }

    public void UpdateCurrentEQOdds()
    {
        for (int i = 0; i < bands.Count; i++)
        {
        }
    }

    public void UpdateCurrentSongOdds()
    {
        for (int i = 0; i < songs.Count; i++)
        {
        }
    }

    /// <summary>
    /// Sum of the tasks' current odds. Each Get*Chances method does this for its own group, and
    /// GetABChances, GetSongChances and GetEQChances are compared with the *Win limits.
    /// </summary>
    public int GetTaskChances()
    {
        int total = 0;
        for (int i = 0; i < tasks.Count; i++)
        {
            total += tasks[i].GetCurrentOdds();
        }
        return total;
    }

    /// <summary>
    /// Sum of base odds minus the group's start constant. Each Get*Odds method follows this
    /// pattern.
    /// </summary>
    public int GetTaskOdds()
    {
        int total = 0;
        for (int i = 0; i < tasks.Count; i++)
        {
            total += tasks[i].GetOdds();
        }
        total -= taskStart;
        return total;
    }

    /// <summary>
    /// Running total of current odds for the tasks before index. Index 0 gives 0, and index equal
    /// to the count gives the same value as GetTaskChances. So weights at index and index+1 bound
    /// that task's span within the total. An index above the count throws.
    /// </summary>
    public int GetTaskWeight(int index)
    {
        int total = 0;
        for (int i = 0; i < index; i++)
        {
            total += tasks[i].GetCurrentOdds();
        }
        return total;
    }

    public int GetABChances()
    {
        int total = 0;
        for (int i = 0; i < modes.Count; i++)
        {
            total += modes[i].GetCurrentOdds();
        }
        return total;
    }

    public int GetABOdds()
    {
        int total = 0;
        for (int i = 0; i < modes.Count; i++)
        {
            total += modes[i].GetOdds();
        }
        total -= abStart;
        return total;
    }

    public int GetABWeight(int index)
    {
        int total = 0;
        for (int i = 0; i < index; i++)
        {
            total += modes[i].GetCurrentOdds();
        }
        return total;
    }

    public int GetSongChances()
    {
        int total = 0;
        for (int i = 0; i < songs.Count; i++)
        {
            total += songs[i].GetCurrentOdds();
        }
        return total;
    }

    public int GetSongOdds()
    {
        int total = 0;
        for (int i = 0; i < songs.Count; i++)
        {
            total += songs[i].GetOdds();
        }
        total -= songStart;
        return total;
    }

    public int GetSongWeight(int index)
    {
        int total = 0;
        for (int i = 0; i < index; i++)
        {
            total += songs[i].GetCurrentOdds();
        }
        return total;
    }

    public int GetEQChances()
    {
        int total = 0;
        for (int i = 0; i < bands.Count; i++)
        {
            total += bands[i].GetCurrentOdds();
        }
        return total;
    }

    public int GetEQOdds()
    {
        int total = 0;
        for (int i = 0; i < bands.Count; i++)
        {
            total += bands[i].GetOdds();
        }
        total -= eqStart;
        return total;
    }

    public int GetEQWeight(int index)
    {
        int total = 0;
        for (int i = 0; i < index; i++)
        {
            total += bands[i].GetCurrentOdds();
        }
        return total;
    }

    public bool UpdateWeights(int index, int s, int m, int t, bool yay)
    {
        // Each check returns the first soloed position in its group or passes the previous value
        // on. The result is therefore the position found in the last group, in task, mode, song,
        // EQ order, that has any solo.
        int solo = 0;
        solo = CheckForTaskSolo(solo);
        solo = CheckForABSolo(solo);
        solo = CheckForSongSolo(solo);
        solo = CheckForEQSolo(solo);

        // When that position is above zero, no counts or odds change and the answer is not
        // recorded.
        if (solo > 0)
        {
            return false;
        }

        if (yay)
        {
            bands[index].correct++;
            songs[s].correct++;
            modes[m].correct++;
            tasks[t].correct++;
        }
        else
        {
            bands[index].incorrect++;
            songs[s].incorrect++;
            modes[m].incorrect++;
            tasks[t].incorrect++;
        }

        // Net score per entry, including the answer just counted. Example: 5 right and 2 wrong
        // gives 3.
        int abModifier = modes[m].correct - modes[m].incorrect;
        int songModifier = songs[s].correct - songs[s].incorrect;
        int bandModifier = bands[index].correct - bands[index].incorrect;
        int taskModifier = tasks[t].correct - tasks[t].incorrect;

        // Correct answers pass -1 for entries with a positive net score and -2 otherwise. Wrong
        // answers pass 2 and 1. Example: a wrong answer on a band at net 0 passes 1.
        int pos = 2;
        if (yay)
            pos = -1;

        int neg = 1;
        if (yay)
            neg = -2;

        // Each of the four entries is judged by its own net score, so one answer can pass
        // different values to different groups.
        bands[index].ModifyOdds(bandModifier > 0 ? pos : neg);
        songs[s].ModifyOdds(songModifier > 0 ? pos : neg);
        modes[m].ModifyOdds(abModifier > 0 ? pos : neg);
        tasks[t].ModifyOdds(taskModifier > 0 ? pos : neg);

        // A net of at least masteryMargin (10, or 3 in debug) zeroes this band's odds. Example: 12
        // right and 2 wrong gives 10, which masters the band outside debug.
        if (bandModifier > masteryMargin - 1)
        {
            bands[index].SetOdds(0);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns the first soloed task's position, or the incoming index unchanged when none is
    /// soloed. The three checks below do the same for their groups.
    /// </summary>
    public int CheckForTaskSolo(int index)
    {
        for (int i = 0; i < tasks.Count; i++)
        {
            if (tasks[i].GetSolo())
            {
                Debug.Log("Solo | Task: " + i);
                return i;
            }
        }
        return index;
    }

    public int CheckForABSolo(int index)
    {
        for (int i = 0; i < modes.Count; i++)
        {
            if (modes[i].GetSolo())
            {
                Debug.Log("Solo | Mode: " + i);
                return i;
            }
        }
        return index;
    }

    public int CheckForSongSolo(int index)
    {
        for (int i = 0; i < songs.Count; i++)
        {
            if (songs[i].GetSolo())
            {
                Debug.Log("Solo | Song: " + i);
                return i;
            }
        }
        return index;
    }

    public int CheckForEQSolo(int index)
    {
        for (int i = 0; i < bands.Count; i++)
        {
            if (bands[i].GetSolo())
            {
                Debug.Log("Solo | Band: " + i);
                return i;
            }
        }
        return index;
    }

    /// <summary>
    /// A win requires every band's bias to be at least masteryMargin.
    /// </summary>
    public bool CheckForPlayerWin()
    {
        int tTotal = GetABChances();
        int sTotal = GetSongChances();
        int bTotal = GetEQChances();

        bool win = false;

        win = tTotal < abWin && sTotal < songWin && bTotal < eqWin;
        win = true;
        for (int i = 0; i < bands.Count; i++)
        {
            if (bands[i].bias < masteryMargin)
                win = false;
        }

        return win;
    }

    /// <summary>
    /// Maps the modes' summed base odds to 1 - 0.5 * total / abStart. A total equal to abStart
    /// gives 0.5 and a total of 0 gives 1. The result is not clamped, so totals above twice abStart
    /// go below zero. The song and EQ versions use their own start constants.
    /// </summary>
    public float GetABFill()
    {
        float amount = 0.5f;
        int abTotal = 0;
        for (int i = 0; i < modes.Count; i++)
        {
            abTotal += modes[i].GetOdds();
        }

        amount = (0.5f * abTotal) / abStart;
        return 1f - amount;
    }

    public float GetSongFill()
    {
        float amount = 0.5f;
        int sTotal = 0;
        for (int i = 0; i < songs.Count; i++)
        {
            sTotal += songs[i].GetOdds();
        }

        amount = (0.5f * sTotal) / songStart;
        return 1f - amount;
    }

    public float GetEQFill()
    {
        float amount = 0.5f;
        int bTotal = 0;
        for (int i = 0; i < bands.Count; i++)
        {
            bTotal += bands[i].GetOdds();
        }

        amount = (0.5f * bTotal) / eqStart;
        return 1f - amount;
    }

    /// <summary>
    /// Maps one band's bias to 0.5 + bias / 20, clamped to between 0 and 1. Example: bias 4 gives
    /// 0.7, and bias 10 or more gives 1.
    /// </summary>
    public float GetEQFills(int index)
    {
        float amount = 0.5f;
        float bias = bands[index].bias;
        amount += bias / 20f;
        if (amount > 1)
            amount = 1;
        if (amount < 0)
            amount = 0;
        return amount;
    }

    /// <summary>
    /// Also sets the mastery margin that UpdateWeights and CheckForPlayerWin use.
    /// </summary>
    public void SetDebug(bool b)
    {
        debug = b;
        if (b)
            masteryMargin = 3;
        else
            masteryMargin = 10;
    }

    public bool GetDebug()
    {
        return debug;
    }

    /// <summary>
    /// The flag changes about 0.1 seconds after the call, and callers cannot await it. Until then,
    /// GetBlockClicks still reports the old value. The index must be between 0 and 6.
    /// </summary>
    public async void SetBlockClicks(int index, bool b)
    {
        await Task.Delay(TimeSpan.FromSeconds(0.1f));
        blockClicks[index] = b;
    }

    /// <summary>
    /// True while any one of the seven flags is set.
    /// </summary>
    public bool GetBlockClicks()
    {
        return blockClicks[0] || blockClicks[1] || blockClicks[2] || blockClicks[3] || blockClicks[4] || blockClicks[5] || blockClicks[6];
    }

    /// <summary>
    /// Builds the instance on first use, with all four groups filled by the constructor.
    /// </summary>
    public static Global GetInstance()
    {
        if (instance == null)
        {
            instance = new Global();
        }
        return instance;
    }
}
