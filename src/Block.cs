/// <summary>
/// One weighted choice in Global's lists: a mode (type 1), song (2), band (3) or task (4), with
/// its odds, its solo and mute flags and the answers recorded against it.
/// </summary>
public class Block
{
    public int correct = 0;
    public int incorrect = 0;

    private string name;
    private int odds = 0;
    private bool solo = false;
    private bool mute = false;

    /// <summary>
    /// Starting odds make each list sum to Global's baseline: 2 modes of 50, 10 songs of 11 and 4
    /// tasks of 25. Bands start at 0 until Global hands each its entry of eqStarts.
    /// </summary>
    public Block(string name, int index, int type)
    {
        this.name = name;
        switch (type)
        {
            case 1: odds = 50; break;
            case 2: odds = 11; break;
            case 4: odds = 25; break;
        }
    }

    /// <summary>
    /// The net score, correct minus incorrect, that UpdateWeights tests for mastery.
    /// </summary>
    public int bias
    {
        get { return correct - incorrect; }
    }

    public string GetName()
    {
        return name;
    }

    public int GetOdds()
    {
        return odds;
    }

    public void SetOdds(int o)
    {
        odds = o;
    }

    /// <summary>
    /// Odds never fall below 0, since a negative weight would break the cumulative picks.
    /// </summary>
    public void ModifyOdds(int step)
    {
        odds += step;
        if (odds < 0)
            odds = 0;
    }

    /// <summary>
    /// A muted block has no chance of being picked.
    /// </summary>
    public int GetCurrentOdds()
    {
        if (mute)
            return 0;
        return odds;
    }

    public bool GetSolo()
    {
        return solo;
    }

    public void SetSolo(bool b)
    {
        solo = b;
    }

    public void ToggleSolo()
    {
        solo = !solo;
    }

    public bool GetMute()
    {
        return mute;
    }

    public void SetMute(bool b)
    {
        mute = b;
    }

    public void ToggleMute()
    {
        mute = !mute;
    }
}
