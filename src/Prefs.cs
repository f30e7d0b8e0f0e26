/*
 * Keeps two strings, stored in PlayerPrefs under the keys Email and Grader, in step with two input
 * fields, and keeps one instance across scene loads. Start loads the stored values into the fields
 * and hooks their submit events. HandleSubmit copies the field text and marks the values dirty,
 * and the next Update writes both keys and saves.
 */
using UnityEngine;

using UnityEngine.UI;
using TMPro;

public class Prefs : MonoBehaviour
{
    public static Prefs instance { get; private set; }

    string emailME = "";
    string emailGrader = "";

    bool dirty = false;

    public TMP_InputField inputFieldMe;
    public TMP_InputField inputFieldGrader;


    public string GetUserID()
    {
        return emailME;
    }

    public string GetGraderID()
    {
        return emailGrader;
    }



    void Awake()
    {
        // A second copy destroys only this component, not its GameObject. The first instance stays
        // as the one used, and takes over this copy's fields.
        if (instance != null && instance != this)
        {
            instance.inputFieldMe = inputFieldMe;
            instance.inputFieldGrader = inputFieldGrader;
            // Rerunning Start on the kept instance fills the handed-over fields from PlayerPrefs
            // and hooks their submit events to that instance.
            instance.Start();
            Destroy(this);
            return;
        }

        instance = this;

    }

    void Start()
    {
        DontDestroyOnLoad(this.gameObject);

        Debug.Log("Prefs::Start");

        // A missing key reads as an empty string.
        emailME = PlayerPrefs.GetString("Email", "");
        emailGrader = PlayerPrefs.GetString("Grader", "");

        Debug.Log("Prefs::Read - Email: " + emailME);

        inputFieldMe.text = emailME;
        inputFieldGrader.text = emailGrader;

        inputFieldMe.onSubmit.AddListener(delegate { HandleSubmit(); });
        inputFieldGrader.onSubmit.AddListener(delegate { HandleSubmit(); });

    }

    void HandleSubmit()
    {
        Debug.Log("Prefs::Submit " + inputFieldMe.text);

        emailME = inputFieldMe.text;
        emailGrader = inputFieldGrader.text;

        dirty = true;

    }


    void Update()
    {
        // However many submits arrive in one frame, the keys are written at most once per frame.
        if (dirty)
        {
            PlayerPrefs.SetString("Email", emailME);
            PlayerPrefs.SetString("Grader", emailGrader);
            PlayerPrefs.Save();

            dirty = false;
        }
    }




}
