/*
 * Builds the whole object graph in code inside Engine.LoadScene. Create adds every GameObject and
 * component and wires the references between them while the engine is loading, so Awake and
 * OnEnable run only after all fields are set. The returned Scene exposes the components that Host
 * reads. Its buttons and fields dictionaries map GameObject names to the controls that the click
 * and type commands reach. Bands fixes how many band buttons and hint clips there are and the
 * index of each band.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The app's one scene, as the editor would have saved it: every GameObject with its components
/// and the inspector fields the scripts read. The start and the tests load it through Build.
/// </summary>
public class Scene
{
    /// <summary>
    /// A band's index here is its index in BH.buttons and hintClips, and its string is the button's
    /// name, so "click 125" clicks BH.buttons[2].
    /// </summary>
    public static readonly string[] Bands = { "32", "63", "125", "250", "500", "1000", "2000", "4000", "8000", "16000" };

    public RandWeight R;
    public ButtonHandler BH;
    public Loader loader;
    public Console console;
    public Canvas quizCanvas;
    public Canvas popup;
    public TextMeshProUGUI popupText;
    public TMP_Text target;
    public Image background;
    public Transform player;
    /// <summary>
    /// Keyed by GameObject name; a second control with the same name would replace the first entry.
    /// </summary>
    public readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
    public readonly Dictionary<string, TMP_InputField> fields = new Dictionary<string, TMP_InputField>();

    public static Scene Build()
    {
        Scene scene = new Scene();
        // LoadScene unloads any earlier scene first, so Build can run more than once in one
        // process.
        Engine.LoadScene(scene.Create);
        return scene;
    }

    private void Create()
    {
        // Every toolbar and side bar shares this GameObject; Engine runs their OnGUI in the order
        // they are added, and Show lists their windows and controls in that same order.
        GameObject bars = new GameObject("Toolbars");
        bars.AddComponent<Toolbars>();
        Toolbar1 toolbar1 = bars.AddComponent<Toolbar1>();
        Toolbar2 toolbar2 = bars.AddComponent<Toolbar2>();
        Toolbar3 toolbar3 = bars.AddComponent<Toolbar3>();
        Toolbar4 toolbar4 = bars.AddComponent<Toolbar4>();
        Toolbar5 toolbar5 = bars.AddComponent<Toolbar5>();
        Toolbar99 toolbar99 = bars.AddComponent<Toolbar99>();
        ToolbarQuiz toolbarQuiz = bars.AddComponent<ToolbarQuiz>();
        ToolbarX toolbarX = bars.AddComponent<ToolbarX>();
        SideBar1 sideBar1 = bars.AddComponent<SideBar1>();
        SideBar2 sideBar2 = bars.AddComponent<SideBar2>();
        SideBar3 sideBar3 = bars.AddComponent<SideBar3>();
        SideBar4 sideBar4 = bars.AddComponent<SideBar4>();
        SideBar5 sideBar5 = bars.AddComponent<SideBar5>();
        SideBar99 sideBar99 = bars.AddComponent<SideBar99>();

        loader = new GameObject("Loader").AddComponent<Loader>();
        Prefs prefs = new GameObject("Prefs").AddComponent<Prefs>();
        console = new GameObject("Console").AddComponent<Console>();

        GameObject rand = new GameObject("RandWeight");
        R = rand.AddComponent<RandWeight>();
        R.audioSource = rand.AddComponent<AudioSource>();
        R.beepSource = rand.AddComponent<AudioSource>();
        R.cheerSource = rand.AddComponent<AudioSource>();
        R.jeerSource = rand.AddComponent<AudioSource>();
        R.hintSource = rand.AddComponent<AudioSource>();
        // 8000 samples at 8000 Hz give each of these clips a length of 1 s.
        R.beepSource.clip = AudioClip.Create("Beep", 8000, 1, 8000, false);
        R.cheerSource.clip = AudioClip.Create("Cheer", 8000, 1, 8000, false);
        R.jeerSource.clip = AudioClip.Create("Jeer", 8000, 1, 8000, false);
        R.hintClips = new AudioClip[Bands.Length];
        for (int i = 0; i < Bands.Length; i++)
            R.hintClips[i] = AudioClip.Create("Hint " + Bands[i], 8000, 1, 8000, false);
        background = new GameObject("Background").AddComponent<Image>();
        popup = new GameObject("Popup").AddComponent<Canvas>();
        // Starts disabled, so Show prints the popup as hidden until something enables it.
        popup.enabled = false;
        popupText = Child<TextMeshProUGUI>(popup.gameObject, "Text");

        BH = new GameObject("ButtonHandler").AddComponent<ButtonHandler>();
        BH.buttons = new Button[Bands.Length];
        for (int i = 0; i < Bands.Length; i++)
            BH.buttons[i] = AddButton(Bands[i]);

        Button play = AddButton("Play");
        Child<TextMeshProUGUI>(play.gameObject, "Label").text = "Pause";
        play.onClick.AddListener(() => R.HandlePlayStop(play));
        AddButton("Next").onClick.AddListener(BH.HandleNextButtonClick);

        quizCanvas = new GameObject("Quiz Canvas").AddComponent<Canvas>();
        quizCanvas.enabled = false;
        TextHandler textHandler = quizCanvas.gameObject.AddComponent<TextHandler>();
        textHandler.inputField = AddField("Quiz");
        Button submit = AddButton("Submit");
        // Engine.Click ignores non-interactable buttons, so "click Submit" does nothing until this
        // button is made interactable.
        submit.interactable = false;
        target = Child<TMP_Text>(quizCanvas.gameObject, "Target");
        Button close = AddButton("Close");

        prefs.inputFieldMe = AddField("Email");
        prefs.inputFieldGrader = AddField("Grader");

        GameObject playerObject = new GameObject("Player");
        playerObject.AddComponent<Rigidbody>();
        playerObject.AddComponent<PlayerController>().speed = 5;
        player = playerObject.transform;

        // Inspector fields.
        Texture2D pin = Blank("Pin");
        // A press on a texture button matches against the texture's name, so these names are the
        // text the press command uses.
        toolbar1.buttonImage = Blank("Scoring");
        toolbar2.buttonImage = Blank("Playback");
        toolbar3.buttonImage = Blank("DSP");
        toolbar4.buttonImage = Blank("Tracks");
        toolbar5.buttonImage = Blank("EQ");
        toolbar99.buttonImage = Blank("About");
        toolbarQuiz.buttonImage = Blank("Quiz");
        toolbarQuiz.canvas = quizCanvas;
        toolbarQuiz.bg = close;
        toolbarX.tex = Blank("Console");
        toolbarX.console = console;

        sideBar1.R = R;
        sideBar1.icon = pin;
        sideBar2.R = R;
        sideBar2.BH = BH;
        sideBar2.icon = pin;
        sideBar3.R = R;
        sideBar3.BH = BH;
        sideBar3.icon = pin;
        sideBar4.R = R;
        sideBar4.BH = BH;
        sideBar4.icon = pin;
        sideBar5.R = R;
        sideBar5.BH = BH;
        sideBar5.toolbarX = toolbarX;
        sideBar5.icon = pin;
        sideBar99.R = R;
        sideBar99.BH = BH;

        loader.R = R;
        loader.BH = BH;
        loader.submit = submit;
        loader.toolbarX = toolbarX;
        loader.console = console;
        loader.text = target;
        loader.Q = toolbarQuiz;

        R.BH = BH;
        R.background = background;
        R.popupPanel = popup;
        R.text = popupText;
        // R and BH refer to each other; both links exist before either Awake runs, because
        // LoadScene wakes components only after Create returns.
        BH.R = R;
    }

    private Button AddButton(string name)
    {
        Button button = new GameObject(name).AddComponent<Button>();
        // Registers the button under its name so the click command can find it.
        buttons[name] = button;
        return button;
    }

    private TMP_InputField AddField(string name)
    {
        TMP_InputField field = new GameObject(name).AddComponent<TMP_InputField>();
        fields[name] = field;
        return field;
    }

    private static T Child<T>(GameObject parent, string name) where T : Component, new()
    {
        GameObject child = new GameObject(name);
        // The child GameObject is parented to parent, and only its new component is returned.
        child.transform.SetParent(parent.transform);
        return child.AddComponent<T>();
    }

    private static Texture2D Blank(string name)
    {
        return new Texture2D(48, 48) { name = name };
    }
}
