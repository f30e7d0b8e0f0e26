/*
 * Runs a listening quiz round. It draws a task, an A/B variant, a song and an EQ index from
 * weights held by Global, turns each index into one segment of a Resources path, then loads and
 * plays that clip together with a hint clip whose volume ramps up. The four path fields and the
 * four last*Rand indexes are the shared state: each SetWise* setter updates one segment and
 * rebuilds the path, and GetAudioClip must run after SetPath to load the new clip. HandleNext
 * draws a new round, Restore replays the current one, and Update runs the popup and hint-volume
 * timers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

using TMPro;


public class RandWeight : MonoBehaviour
{
    /// <summary>
    /// Taken from Global once, when the component is created.
    /// </summary>
    private Global G = Global.GetInstance();

    public ButtonHandler BH;

    public AudioSource audioSource;
    public AudioSource beepSource;
    public AudioSource cheerSource;
    public AudioSource jeerSource;
    public AudioSource hintSource;
    public AudioClip[] hintClips;

    public Image background;

    /// <summary>
    /// Each SetWise* setter clears this and GetAudioClip sets it, so HandlePlayStop knows whether
    /// to stop or reload.
    /// </summary>
    private bool isPlaying = true;

    public bool needsToGuess = true;
    public int attempts = 0;
    public int correct = 0;
    public bool stealth = false;
    public bool hints = true;
    public bool playJeers = true, playCheers = true;
    public bool autoAdvance = false;

    /// <summary>
    /// Indexes of the current round. Restore rebuilds the path from them, and lastEQRand also picks
    /// the hint clip.
    /// </summary>
    private int lastEQRand;
    private int lastABRand;
    private int lastSongRand;
    private int lastTaskRand;

    private string lastPath;
    private string hintPath;

    /// <summary>
    /// Start overwrites these before the first clip loads.
    /// </summary>
    private string abPath = "AB";
    private string eqPath = "1000";
    private string songPath = "Pank";
    private string taskPath = "Bandpass";

    private AudioClip audioClip;
    private AudioClip hintClip;

    private Color defaultColor;

    /// <summary>
    /// popupTime is how long a popup stays up and hintTime is the length of the hint volume ramp,
    /// both in seconds and counted down in Update.
    /// </summary>
    float popupTime = 3.0f;
    float timer;

    float hintTime = 10.0f;
    float hintTimer;

    public Canvas popupPanel;
    public TextMeshProUGUI text;


    public void SetStealth(bool state)
    {
        stealth = state;
    }



    /// <summary>
    /// Ends any flashing left from the previous clip, swaps the loaded clip for the one at
    /// lastPath, plays it, and then colors the background.
    /// </summary>
    private void GetAudioClip()
    {
        StopCoroutine("FlashBackground()");
        StopAllCoroutines();

        Resources.UnloadAsset(audioClip);
        // Resources.Load returns null when no asset is at lastPath, and the next line then throws.
        audioClip = Resources.Load(lastPath) as AudioClip;

        Debug.Log(audioClip.samples);

        audioSource.clip = audioClip;
        audioSource.Play();
        isPlaying = true;

        // Only the AB variant flashes and starts red. In stealth the default color is restored and
        // nothing flashes.
        bool showDSP = false;
        if (abPath == "AB") showDSP = true;

        if (showDSP) background.color = Color.red;
        else background.color = Color.green;

        if (stealth)
        {
            background.color = defaultColor;
            return;
        }

        if (showDSP)
            StartCoroutine(FlashBackground(audioClip.length));
    }

    /// <summary>
    /// Toggles the background every quarter of the clip until StopAllCoroutines in the next
    /// GetAudioClip ends it. For example, an 8 s clip turns green at 2 s, red at 4 s and green at 6
    /// s.
    /// </summary>
    IEnumerator FlashBackground(float clipLength)
    {
        bool dspOn = false;

        while (true)
        {
            yield return new WaitForSeconds(clipLength/4.0f);
            Debug.Log(clipLength/4.0f);

            dspOn = !dspOn;

            if( dspOn )
                background.color = Color.green;
            else
                background.color = Color.red;

        }


    }

    private void CheckHintClips()
    {
        for( int i = 0; i < 10; i++ )
        {
        }
    }

    /// <summary>
    /// The old hint is stopped first, so it falls silent even when stealth or disabled hints skip
    /// the rest.
    /// </summary>
    private void GetHintClip()
    {
        hintSource.Stop();
        if (stealth) return;

        if (!hints) return;
        Resources.UnloadAsset(hintClip);
        // hintClips is indexed by EQ index, so it needs an entry for each index from 0 to 9.
        hintClip = hintClips[lastEQRand];

        hintSource.clip = hintClip;
        hintSource.Play();

        StartFade();

    }

    /// <summary>
    /// With the field defaults this gives Audio/Bandpass/AB/Pank/ogg/1000.
    /// </summary>
    private void SetPath()
    {
        lastPath = "Audio/" + taskPath + "/" + abPath + "/" + songPath + "/ogg/" + eqPath;

        Debug.Log(lastPath);
    }

    void Start()
    {
        // Captured before anything recolors the background, so stealth can restore it.
        defaultColor = background.color;

        CheckHintClips();
        
        // Unlike HandleNext, this first draw uses no Global solo check and no button filter.
        lastTaskRand = GetTask();
        SetWiseTask(lastTaskRand, false);

        lastABRand = GetAB();
        SetWiseAB(lastABRand, false);

        lastSongRand = GetSong();
        SetWiseSong(lastSongRand, false);

        lastEQRand = GetEQ();
        SetWiseEQ(lastEQRand, false);


        SetPath();
        GetAudioClip();
        GetHintClip();
        SetBackgroundImage();
    }

    public int GetLastABRand()
    {
        return lastABRand;
    }
    public int GetLastSongRand()
    {
        return lastSongRand;
    }
    public int GetLastEQRand()
    {
        return lastEQRand;
    }

    public int GetLastTaskRand()
    {
        return lastTaskRand;
    }

    /// <summary>
    /// Stopping halts both sources. Resuming goes through Restore, which reloads the clip and plays
    /// it from the start.
    /// </summary>
    public void HandlePlayStop(Button button )
    {

        TextMeshProUGUI TMPButton = button.GetComponentInChildren<TextMeshProUGUI>();
        if (isPlaying)
        {
            isPlaying = false;
            audioSource.Stop();
            hintSource.Stop();
            TMPButton.text = "Play";
            return;
        }
        else
        {
            TMPButton.text = "Pause";
            Restore();
        }

    }


    /// <summary>
    /// Reapplies the stored indexes. Each setter stops the audio, and GetAudioClip then plays the
    /// reloaded clip.
    /// </summary>
    public void Restore()
    {
        SetWiseAB(lastABRand, false);
        SetWiseTask(lastTaskRand, false);
        SetWiseSong(lastSongRand, false);
        SetWiseEQ(lastEQRand, false);

        SetPath();
        GetAudioClip();
        GetHintClip();
    }

    public void HandleNext()
    {

        int r0 = GetTask();
        // The Global check may replace the draw, and its result is what gets stored.
        r0 = G.CheckForTaskSolo(r0);
        SetWiseTask(r0, false);
        lastTaskRand = r0;

        int r1 = GetAB();
        r1 = G.CheckForABSolo(r1);       
        SetWiseAB(r1, false);
        lastABRand = r1;

        int r2 = GetSong();
        r2 = G.CheckForSongSolo(r2);
        SetWiseSong(r2, false);
        lastSongRand = r2;

        // Redraws the EQ index until its button is interactable, at most 101 times. Reaching the
        // 101st draw calls Beep(-1), which plays only the beep sound and shows no popup, and the
        // last draw is kept.
        bool choosingRandom = true;
        int r3 = 0;
        int count=0;
        while (choosingRandom)
        {
            r3 = GetEQ();
            if(BH.buttons[r3].interactable) choosingRandom = false;
            count++;
            if (count > 100)
            {
                Beep(-1);
                break;
            }


        }
        r3 = G.CheckForEQSolo(r3);
        
        SetWiseEQ(r3, false);
        lastEQRand = r3;

        Debug.Log("AB: " + r1 + ", Task: " + r0 + ", Song: " + r2 + ", EQ: " + r3 );
        // A new round needs a fresh guess.
        needsToGuess = true;

        SetPath();
        GetAudioClip();
        GetHintClip();
        SetBackgroundImage();

        
        if (G.GetDebug())
        {
            ShowPopup("EQ: " + r3 + ", Song: " + r2 + ", AB: " + r1 + ", Task: " + r0);
        }

    }

    /// <summary>
    /// The weights act as rising bounds inside 0 to chances. For example, with 100 chances and
    /// weights 25, 50 and 75, a roll of 60 passes the first two bounds and returns 2, and a roll of
    /// 75 or more returns 3.
    /// </summary>
    public int GetTask()
    {
        int t1 = G.GetTaskChances();

        int r0 = Random.Range(0, t1);

        int i = 0;

        if (r0 < G.GetTaskWeight(1))
            i = 0;
        else if (r0 < G.GetTaskWeight(2))
            i = 1;
        else if (r0 < G.GetTaskWeight(3))
            i = 2;
        else
            i = 3;
        return i;
    }

    /// <summary>
    /// Rolls below GetABWeight(1) give 0, which is Non-AB, and the rest give 1, which is AB.
    /// </summary>
    public int GetAB()
    {

        int t2 = G.GetABChances();

        int r1 = Random.Range(0, t2);

        int i = 0;
        if (r1 < G.GetABWeight(1))
            i = 0;
        else
            i = 1;

        return i;
    }

    /// <summary>
    /// Uses the same scheme with ten bounds. The starting 4 is always overwritten, and a roll past
    /// the ninth bound returns 9.
    /// </summary>
    public int GetSong()
    {
        int t3 = G.GetSongChances();

        int r2 = Random.Range(0, t3);

        int i = 4;

        if (r2 < G.GetSongWeight(1))
            i = 0;
        else if (r2 < G.GetSongWeight(2))
            i = 1;
        else if (r2 < G.GetSongWeight(3))
            i = 2;
        else if (r2 < G.GetSongWeight(4))
            i = 3;
        else if (r2 < G.GetSongWeight(5))
            i = 4;
        else if (r2 < G.GetSongWeight(6))
            i = 5;
        else if (r2 < G.GetSongWeight(7))
            i = 6;
        else if (r2 < G.GetSongWeight(8))
            i = 7;
        else if (r2 < G.GetSongWeight(9))
            i = 8;
        else
            i = 9;
        return i;
    }

    /// <summary>
    /// Uses the same ten-way scheme as GetSong, with the EQ chances and weights.
    /// </summary>
    public int GetEQ()
    {
        int t4 = G.GetEQChances();

        int r3 = Random.Range(0, t4);

        int i = 4;

        if (r3 < G.GetEQWeight(1))
            i = 0;
        else if (r3 < G.GetEQWeight(2))
            i = 1;
        else if (r3 < G.GetEQWeight(3))
            i = 2;
        else if (r3 < G.GetEQWeight(4))
            i = 3;
        else if (r3 < G.GetEQWeight(5))
            i = 4;
        else if (r3 < G.GetEQWeight(6))
            i = 5;
        else if (r3 < G.GetEQWeight(7))
            i = 6;
        else if (r3 < G.GetEQWeight(8))
            i = 7;
        else if (r3 < G.GetEQWeight(9))
            i = 8;
        else
            i = 9;

        return i;
    }

    /// <summary>
    /// Audio stops even for an index outside 0 to 3, which then returns with taskPath unchanged.
    /// When playNow is true, the clip also loads and plays at once.
    /// </summary>
    public void SetWiseTask(int index, bool playNow )
    {
        audioSource.Stop();
        isPlaying = false;

        string v = "error";

        switch (index)
        {
            case 0: v = "Bandpass"; break;
            case 1: v = "Bandreject"; break;
            case 2: v = "Boost"; break;
            case 3: v = "Cut"; break;
            default: return;
        }

        taskPath = v;

        SetPath();
        if (playNow)
        {
            GetAudioClip();
            GetHintClip();
        }

    }

    /// <summary>
    /// 0 maps to Non-AB and 1 to AB, and GetAudioClip flashes the background only for AB.
    /// </summary>
    public void SetWiseAB(int index, bool playNow)
    {
        audioSource.Stop();
        isPlaying = false;

        string v = "error";

        switch (index)
        {
            case 0: v = "Non-AB"; break;
            case 1: v = "AB"; break;
            default: return;
        }


        abPath = v;

        SetPath();
        if (playNow)
        {
            GetAudioClip();
            GetHintClip();
        }


    }

    /// <summary>
    /// Indexes 0 to 9 map to the song folder names, and any other index leaves songPath as it was.
    /// </summary>
    public void SetWiseSong(int index, bool playNow)
    {
        audioSource.Stop();
        isPlaying = false;

        string v = "error";

        switch (index)
        {
            case 0: v = "ACDC"; break;
            case 1: v = "DWS"; break;
            case 2: v = "Fagen"; break;
            case 3: v = "Krauss"; break;
            case 4: v = "Loeb"; break;
            case 5: v = "Mack"; break;
            case 6: v = "Melon"; break;
            case 7: v = "Pank"; break;
            case 8: v = "Rage"; break;
            case 9: v = "Tool"; break;
            default: return;
        }

        songPath = v;

        SetPath();
        if (playNow)
        {
            GetAudioClip();
            GetHintClip();
        }
    }

    /// <summary>
    /// The EQ segment is the last part of the path, so it names the clip file itself.
    /// </summary>
    public void SetWiseEQ(int index, bool playNow)
    {
        audioSource.Stop();
        isPlaying = false;

        string v="error";

        switch (index)
        {
            case 0: v = "32"; break;
            case 1: v = "63"; break;
            case 2: v = "125"; break;
            case 3: v = "250"; break;
            case 4: v = "500"; break;
            case 5: v = "1000"; break;
            case 6: v = "2000"; break;
            case 7: v = "4000"; break;
            case 8: v = "8000"; break;
            case 9: v = "16000"; break;
            default: return;
        }

        eqPath = v;

        SetPath();
        if (playNow)
        {
            GetAudioClip();
            GetHintClip();
        }


    }

    /// <summary>
    /// Indexes 1 to 5 show a message, and 5 also marks Global as damaged. The beep plays for any
    /// index.
    /// </summary>
    public void Beep( int index )
    {
        switch (index)
        {
            case 1:
                this.ShowPopup("Need to guess first...");
                break;
            case 2:
                this.ShowPopup("Already guessed. Maybe click 'Next' ... ?");
                break;
            case 3:
                this.ShowPopup("We have a winner !!!!");
                break;
            case 4:
                this.ShowPopup("Quiz out of range. Try a smaller number.");
                break;
            case 5:
                G.SetDamaged(true);
                this.ShowPopup("This action nullified your quiz result.");
                break;

        }


        beepSource.Play();
    }

    public void Cheer()
    {
        
        if (!playCheers) return;

        cheerSource.Play();
    }

    public void Jeer()
    {
        if (!playJeers) return;

        jeerSource.Play();
    }


    /// <summary>
    /// Each call restarts the countdown, so the newest message gets the full popupTime.
    /// </summary>
    private void ShowPopup(string s)
    {
        popupPanel.enabled = true;
        timer = popupTime;
        text.text = s;
    }

    /// <summary>
    /// Starts the hint silent, and Update then raises its volume over hintTime seconds.
    /// </summary>
    private void StartFade()
    {
        hintSource.volume = 0.0f;
        hintTimer = hintTime;
    }



    private void HidePopup()
    {
        popupPanel.enabled = false;
    }

    private void Update()
    {
        // The timer keeps falling below zero, so HidePopup runs every frame until ShowPopup resets
        // it.
        timer -= Time.deltaTime;
        if (timer < 0.0f)
            HidePopup();

        hintTimer -= Time.deltaTime;
        if( hintTimer > 0.0f )
        {
            // For example, 5 s into the fade leaves hintTimer at 5, so vol becomes (1-0.5)*0.2 =
            // 0.1. The value ends near 0.2 when the timer runs out, and the volume then stays
            // where it last was.
            float vol = (hintTimer / hintTime);
            vol = (1.0f - vol) * 0.20f;
            hintSource.volume = vol;
        }

    }

    /// <summary>
    /// The logo is the fallback and stays in stealth. Otherwise the sprite follows the task index 0
    /// to 3.
    /// </summary>
    public void SetBackgroundImage()
    {
        Sprite tempSprite = Resources.Load<Sprite>("Images/Logo");

        if (!stealth)
        {
            switch (GetLastTaskRand())
            {
                case 0: tempSprite = Resources.Load<Sprite>("Images/Bandpass"); break;
                case 1: tempSprite = Resources.Load<Sprite>("Images/Bandreject"); break;
                case 2: tempSprite = Resources.Load<Sprite>("Images/Boost"); break;
                case 3: tempSprite = Resources.Load<Sprite>("Images/Cut"); break;
            }
        }

        background.sprite = tempSprite;

        if (stealth)
            background.color = defaultColor;

    }



}
