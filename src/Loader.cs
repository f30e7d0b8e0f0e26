/*
 * Loads quiz definitions as XML, first from a web address and otherwise from a bundled resource,
 * turns each quiz into an XMLData entry, and lets the user start, save and submit quizzes. Start
 * sends a web request whose callback parses the reply or falls back to LoadXML; either path fills
 * items and then runs AssignData, which fills data and sets finishedLoading. The public string
 * entry points LoadQuiz and SaveQuiz do nothing until that flag is set. LoadQuiz copies one quiz's
 * targets into the q fields and its solo and mute flags into the Global instance. The submit
 * handler later reads those fields and the R counters to build a pass or fail report and hands it
 * to the mail client.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using TMPro;

/// <summary>
/// Kept alive across scene loads and reached through instance; the serialized references must be
/// assigned in the scene, since the code uses them without null checks.
/// </summary>
public class Loader : MonoBehaviour
{
    public RandWeight R;
    public ButtonHandler BH;
    public Button submit;
    public ToolbarX toolbarX;
    public Console console;
    /// <summary>
    /// Shows the loaded quiz's target as correct over attempts, such as 8/10.
    /// </summary>
    public TMP_Text text;

    public ToolbarQuiz Q;

    /// <summary>
    /// One entry per quiz in quiz-number order, so entry 0 holds quiz 1; only AssignData adds to
    /// it.
    /// </summary>
    private List<XMLData> data = new List<XMLData>();

    /// <summary>
    /// The parsed document comes from the online reply or from LoadXML, and items holds the child
    /// elements of every quiz element in it; both must be set before AssignData reads items.
    /// </summary>
    private XDocument xmlDoc;
    private IEnumerable<XElement> items;
    /// <summary>
    /// Next quiz number AssignData accepts; it starts at 1 and is never reset, so quiz numbers must
    /// run 1, 2, 3 without gaps.
    /// </summary>
    private int iteration = 1;
    /// <summary>
    /// Set once AssignData has run; it gates the string entry points so they never act before data
    /// exists.
    /// </summary>
    private bool finishedLoading = false;

    /// <summary>
    /// Copied from the current quiz by LoadQuiz and read by the submit handler; qAttempts and
    /// qCorrect are the minimum attempts and minimum correct answers that set the pass targets, and
    /// qcPercent is not read in this class.
    /// </summary>
    private string qName;
    private string qUuid;
    private int qAttempts;
    private int qCorrect;
    private int qcPercent;

    /// <summary>
    /// Set in Awake by the first Loader to wake.
    /// </summary>
    public static Loader instance { get; private set; } // singleton

    /// <summary>
    /// A later Loader destroys only its own Loader component, because Destroy(this) targets the
    /// component and not the GameObject.
    /// </summary>
    private void Awake() {
        if (instance != null && instance != this) {
            Destroy(this);
        }
        else {
            instance = this;
        }
    }

    /// <summary>
    /// UnityWebRequest.EscapeURL form-encodes a space as '+', which a mailto link would show
    /// literally, so every '+' becomes %20; a '+' in the input was already escaped as %2B and is
    /// left alone.
    /// </summary>
    private string MyEscapeURL ( string URL)
    {
        return UnityWebRequest.EscapeURL(URL).Replace("+", "%20");
    }

    /// <summary>
    /// Builds the submission report for the current quiz, opens it as a prefilled email to the
    /// grader, then ends quizzing and hides Q. It relies on LoadQuiz having set qName, qUuid and
    /// the targets.
    /// </summary>
    void HandleSubmitButtonClick() {
        Prefs prefs = Prefs.instance;
        string nameID = prefs.GetUserID();
        string graderID = prefs.GetGraderID();
        string systemID = SystemInfo.deviceUniqueIdentifier;
        string salt = "234";

        MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
        // MD5 over user ID, device ID, quiz UUID and salt joined with no separator, so the same
        // four values always give the same hash and changing any one of them changes it.
        byte[] hashedDataBytes = md5Hasher.ComputeHash(System.Text.Encoding.UTF8.GetBytes(nameID + systemID + qUuid + salt));

        var sBuilder = new System.Text.StringBuilder();
        // Loop through each byte of the hashed data  
        // and format each one as a hexadecimal string.
        for (int i = 0; i < hashedDataBytes.Length; i++)
        {
            // Two lowercase hex digits per byte turn the 16-byte digest into a 32-character
            // string.
            sBuilder.Append(hashedDataBytes[i].ToString("x2"));
        }

        // * MAIN OUTPUT PATH
        // output file that we are going to email
        StringWriter sw = new StringWriter(new StringBuilder());
        // User ID, device ID and UUID go on one line with no separators between them, and the hash
        // follows on its own line.
        sw.Write(nameID);
        sw.Write(systemID);
        sw.WriteLine(qUuid);
        sw.WriteLine(sBuilder);

        Debug.Log("Submit Button Clicked");
        sw.WriteLine("Timbre: " + qName + " Completed");
        Debug.Log("Quiz '" + qName + "' Completed");
        Debug.Log("UUID '" + qUuid + "'");
        Debug.Log("systemID '" + systemID + "'");
        Debug.Log("HASH '" + sBuilder.ToString() + "'");
        // Stops a second submission for the same loaded quiz; LoadQuiz enables the button again.
        submit.interactable = false;

        sw.WriteLine(" - Attempts: " + R.attempts);
        Debug.Log(" - Attempts: " + R.attempts);
        sw.WriteLine(" - Correct: " + R.correct);
        Debug.Log(" - Correct: " + R.correct);

        // Integer percentages, with zero attempts giving 0 instead of dividing by zero. With 7
        // correct out of 9, ckPercent is 700/9 = 77; a target of 8 out of 10 gives tPercent 80.
        int ckPercent = R.attempts > 0 ? (100 * R.correct) / R.attempts : 0;
        int tPercent = qAttempts > 0 ? (100 * qCorrect) / qAttempts : 0;
        
        sw.WriteLine(" - Percent: " + ckPercent + " %");
        Debug.Log(" - Percent: " + ckPercent + " %");

        // A pass needs both at least the required number of attempts and a percentage no lower
        // than the target's. In the example above, 9 attempts is under 10 and 77 is under 80, so
        // the FAIL lines report both shortfalls.
        if ((R.attempts >= qAttempts) && (ckPercent >= tPercent)) {
            sw.WriteLine("! PASS . . . " + nameID );
            Debug.Log("! PASS . . . " + nameID );
        } else {
            sw.WriteLine(" *** FAIL *** FAIL *** " + nameID );
            sw.WriteLine(" *** Target %: " + tPercent + " [" + ckPercent + "]");
            Debug.Log(" *** FAIL *** FAIL *** " + nameID );
            Debug.Log(" *** Target %: " + tPercent + " [" + ckPercent + "]");
            sw.WriteLine(" *** Target #: " + qAttempts + " [" + R.attempts + "]");
            Debug.Log(" *** Target #: " + qAttempts + " [" + R.attempts + "]");
        }

        Global G = Global.GetInstance();
        // Checked after the verdict, so even a passing report carries this line when the Global
        // instance reports damage.
        if (G.GetDamaged ()) {
            sw.WriteLine(" *** DAMAGED ***  ||  a 'mute' or 'solo' was used during the quiz.");
        }

        // Subject and body are escaped separately so the spaces and newlines of the report survive
        // inside the mailto link; graderID is placed in the link unescaped.
        string surl = MyEscapeURL(qName + ": Submission");
        string body = MyEscapeURL(sw.ToString());

        Application.OpenURL("mailto:" + graderID + "?subject=" + surl + "&body=" + body);

        // The report text was already copied out by ToString, so closing the writer here does not
        // affect the link.
        sw.Close();

        // Ends quizzing on the Global instance; only LoadQuiz turns it back on.
        G.SetQuizzing(false);

        Q.Hide();
    }

    /// <summary>
    /// Wires the submit button and starts loading; nothing in data is usable until the coroutine
    /// chain below reaches AssignData.
    /// </summary>
    void Start() {
        // Keeps this object, its loaded data and its listeners across scene changes.
        DontDestroyOnLoad(gameObject);

        Debug.Log("XML Loader::Start");

        // Submit quiz from UI button
        submit.onClick.AddListener(delegate { HandleSubmitButtonClick();});

        // Load XMl either locally found or online
        string url = "https://www.eartraining.example/WebGL/Resources/XML/eq.xml";

        // Only a ConnectionError falls back to the bundled file at once; any other result,
        // including an HTTP error status, reaches the else branch, where its text is tested like a
        // normal reply. Every path either starts AssignData or, when LoadXML rejects the root,
        // never sets finishedLoading.
        StartCoroutine(GetRequest(url, (UnityWebRequest req) =>
        {
            // if we did not find a remote file
            if ( req.result == UnityWebRequest.Result.ConnectionError) {
                Debug.Log(req.error + ": " + req.downloadHandler.text);
                // StartCoroutine with a string finds AssignData by name, so renaming that method
                // would stop loading without a compile error.
                if (LoadXML()) StartCoroutine("AssignData");
            }
            // if it already exists
            else {
                Debug.Log("... found online quiz");
                // The reply counts as XML only if its text contains "?xml", the marker of an XML
                // declaration; anything else goes to the bundled file.
                string xmlText = req.downloadHandler.text;

                // if the file isn't bad or corrupt
                if (req.downloadHandler.text.Contains("?xml")) {

                    byte[] byteArray = Encoding.UTF8.GetBytes(xmlText);
                    MemoryStream stream = new MemoryStream(byteArray, 0, byteArray.Length);

                    // DTDs are refused, so a reply containing one throws XmlException and takes
                    // the fallback below, and with no resolver no external resource is fetched
                    // while reading.
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;
                    try {
                        xmlDoc = XDocument.Load(XmlReader.Create(stream, settings));
                    }
                    // a malformed file falls back to the local XML
                    catch (XmlException e) {
                        Debug.Log("ERROR: " + e.Message);
                        if( LoadXML()) StartCoroutine("AssignData");
                        return;
                    }
                    var root = xmlDoc.Root;
                    
                    Debug.Log(root.Name);
                    // if the root is eq
                    if( root.Name == "eq") {
                        // Only a root named eq is accepted; items becomes every child element of
                        // every quiz element, which AssignData then filters.
                        items = xmlDoc.Descendants("quiz").Elements();
                        StartCoroutine("AssignData");
                    }
                    // othewise, try local XML
                    else {
                        Debug.Log("ERROR: no online XML file found !");
                        if( LoadXML()) StartCoroutine("AssignData");
                    }
                }

                // otherwise
                else {
                    Debug.Log("ERROR: no online XML file found !");
                    if( LoadXML()) StartCoroutine("AssignData");
                }
            }
        }
        ));  
    }

    /// <summary>
    /// Yields until the request completes, then calls callback inside the using block, so the
    /// callback must read the response before it returns; the request is disposed right after.
    /// </summary>
    IEnumerator GetRequest(string url, Action<UnityWebRequest> callback) {
        using (UnityWebRequest request = UnityWebRequest.Get(url)) {
            yield return request.SendWebRequest();
            callback(request);
        }
    }
 
    void Update() {

    }

    /// <summary>
    /// Parses the bundled XML/local text asset and fills items when its root is eq. It returns
    /// false otherwise, so the caller skips AssignData and loading never finishes.
    /// </summary>
    private bool LoadXML() {

        xmlDoc = XDocument.Parse(Resources.Load<TextAsset>("XML/local").text);
        var root = xmlDoc.Root;
        
        Debug.Log(root.Name);
        // if the root is eq
        if( root.Name == "eq") {
            items = xmlDoc.Descendants("quiz").Elements();
            return true;
        }
        return false;
    }

   /// <summary>
   /// Applies one quiz's settings and resets the tally so a new attempt can start; called by the
   /// public string overload.
   /// </summary>
   void LoadQuiz(int index) {
        Debug.Log("Loader::LoadQuiz " + data.Count);
        // index is zero-based; anything outside 0 to data.Count-1, including every index before
        // AssignData has run, takes the error branch.
        if((index < data.Count) && (index > -1))
        {
            Debug.Log("... loading " + index);

            XMLData xd = data[index];

            qName = xd.quizName;
            qUuid = xd.uuid;
            qAttempts = xd.minAttempts;
            qCorrect = xd.minCorrect;
            // For minCorrect 8 and minAttempts 10 this shows 8/10.
            text.text = qCorrect + "/" + qAttempts;

            // fixed flags
            R.playCheers = xd.cheers;
            R.playJeers = xd.jeers;
            R.hints = xd.hints;
            R.stealth = xd.stealth;

            // modes index 1 takes the AB flags and index 0 the non-AB ones; tasks 0 to 3 take
            // core1, core2, delay and gain, and songs and bands slots 0 to 9 take numbers 1 to 10.
            Global G = Global.GetInstance();
            // AB
            G.modes[1].SetSolo( xd.absolo );
            G.modes[1].SetMute( xd.abmute );
            // non AB
            G.modes[0].SetSolo( xd.nonabsolo );
            G.modes[0].SetMute( xd.nonabmute );

            // TASKS
            G.tasks[0].SetSolo( xd.core1solo );
            G.tasks[0].SetMute( xd.core1mute );

            G.tasks[1].SetSolo( xd.core2solo );
            G.tasks[1].SetMute( xd.core2mute );

            G.tasks[2].SetSolo( xd.delaysolo );
            G.tasks[2].SetMute( xd.delaymute );

            G.tasks[3].SetSolo( xd.gainsolo );
            G.tasks[3].SetMute( xd.gainmute );

            G.songs[0].SetSolo( xd.song1solo );
            G.songs[0].SetMute( xd.song1mute );
            G.songs[1].SetSolo( xd.song2solo );
            G.songs[1].SetMute( xd.song2mute );
            G.songs[2].SetSolo( xd.song3solo );
            G.songs[2].SetMute( xd.song3mute );
            G.songs[3].SetSolo( xd.song4solo );
            G.songs[3].SetMute( xd.song4mute );
            G.songs[4].SetSolo( xd.song5solo );
            G.songs[4].SetMute( xd.song5mute );
            G.songs[5].SetSolo( xd.song6solo );
            G.songs[5].SetMute( xd.song6mute );
            G.songs[6].SetSolo( xd.song7solo );
            G.songs[6].SetMute( xd.song7mute );
            G.songs[7].SetSolo( xd.song8solo );
            G.songs[7].SetMute( xd.song8mute );
            G.songs[8].SetSolo( xd.song9solo );
            G.songs[8].SetMute( xd.song9mute );
            G.songs[9].SetSolo( xd.song10solo );
            G.songs[9].SetMute( xd.song10mute );

            G.bands[0].SetSolo( xd.band1solo ); 
            G.bands[0].SetMute( xd.band1mute );
            // BH.MuteBand receives the band index and the negation of that band's mute flag, so a
            // band muted in the quiz is passed false.
            BH.MuteBand(0, !xd.band1mute);

            G.bands[1].SetSolo( xd.band2solo );
            G.bands[1].SetMute( xd.band2mute );
            BH.MuteBand(1, !xd.band2mute);

            G.bands[2].SetSolo( xd.band3solo );
            G.bands[2].SetMute( xd.band3mute );
            BH.MuteBand(2, !xd.band3mute);

            G.bands[3].SetSolo( xd.band4solo );
            G.bands[3].SetMute( xd.band4mute );
            BH.MuteBand(3, !xd.band4mute);

            G.bands[4].SetSolo( xd.band5solo );
            G.bands[4].SetMute( xd.band5mute );
            BH.MuteBand(4, !xd.band5mute);

            G.bands[5].SetSolo( xd.band6solo );
            G.bands[5].SetMute( xd.band6mute );
            BH.MuteBand(5, !xd.band6mute);

            G.bands[6].SetSolo( xd.band7solo );
            G.bands[6].SetMute( xd.band7mute );
            BH.MuteBand(6, !xd.band7mute);

            G.bands[7].SetSolo( xd.band8solo );
            G.bands[7].SetMute( xd.band8mute );
            BH.MuteBand(7, !xd.band8mute);

            G.bands[8].SetSolo( xd.band9solo );
            G.bands[8].SetMute( xd.band9mute );
            BH.MuteBand(8, !xd.band9mute);

            G.bands[9].SetSolo( xd.band10solo );
            G.bands[9].SetMute( xd.band10mute );
            BH.MuteBand(9, !xd.band10mute);

            console.Reset();

            Debug.Log("Quiz " + (index+1) + " Started...");
            // The counters are zeroed before HandleNext so the new quiz starts a fresh tally,
            // which the submit handler later compares against qAttempts and qCorrect.
            R.attempts = 0;
            R.correct = 0;
            R.HandleNext();
            submit.interactable = true;
            G.SetQuizzing(true);
        } else {
            // An out-of-range index leaves the previous settings in place, beeps and clears
            // quizzing.
            R.Beep(4);
            Debug.Log("... LoadQuiz Error ...");
            Global G = Global.GetInstance();         
            G.SetQuizzing(false);
        }
    }

    /// <summary>
    /// Public entry taking a one-based quiz number as text, so "3" loads data[2]. It returns early
    /// until loading has finished, text that is not an integer makes int.Parse throw, and Q is
    /// hidden after any load attempt, even an out-of-range one.
    /// </summary>
    public void LoadQuiz(string str)
    {
        if(!finishedLoading)  return; 

        int ind = int.Parse(str) - 1; // Convert from string to int.

        Debug.Log("Loader::LoadQuiz " + str);

        LoadQuiz(ind);

        Q.Hide();
    }

    // Save Quiz File to system
    public void SaveQuiz(int index, int minAttempts, int minCorrect, int putInGlobalFile)
    {

        // Saving does nothing on iPhone or Android builds.
        if((Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.Android)) return;

        Debug.Log("SaveQuiz " + index);

        // Get Guid for this save
        Guid g = Guid.NewGuid();

        // get the desktop folder path
        string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);

        // append our QUIZ folder
        path += "/QUIZZES/eq";
        // The folder is QUIZZES/eq under the desktop; CreateDirectory does nothing when it already
        // exists.
        Directory.CreateDirectory(path);

        string qFilename = path + "/quiz " + index + ".txt";

        // A positive putInGlobalFile writes local.xml in the same folder instead of "quiz N.txt".
        if(putInGlobalFile > 0) qFilename = path + "/local.xml";

        if (!File.Exists(qFilename))
        {
            // An existing file is never overwritten or extended; the save is refused and logged
            // instead, so saving the same index again needs the old file removed first.
            try {
                // XML
                File.AppendAllText(qFilename,
                "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n");
                // The layout matches what the loader reads: an eq root holding one quiz element
                // with a number attribute.
                File.AppendAllText(qFilename,
                "<eq>\n");

                // number is the index passed in; AssignData accepts quizzes only from number 1
                // upwards without gaps, so a file holding only index 3 yields no quiz when loaded.
                File.AppendAllText(qFilename,
                "    <quiz number=\"" + index + "\">\n");
                File.AppendAllText(qFilename,
                "        <name>Quiz " + index + "</name>\n");
                File.AppendAllText(qFilename,
                "        <version>2</version>\n");
                // A new GUID is made on every save, and it is the UUID the submit handler later
                // feeds into the hash.
                File.AppendAllText(qFilename,
                "        <uuid>" + g.ToString() + "</uuid>\n");
                File.AppendAllText(qFilename,
                "        <minattempts>" + minAttempts + "</minattempts>\n");
                File.AppendAllText(qFilename,
                "        <mincorrect>" + minCorrect + "</mincorrect>\n");
                // Values come from the current state of R and the Global instance, not from a
                // loaded quiz, and C# writes booleans as True or False.
                File.AppendAllText(qFilename,
                "        <cheers>" + R.playCheers + "</cheers>\n");
                File.AppendAllText(qFilename,
                "        <jeers>" + R.playJeers + "</jeers>\n");
                File.AppendAllText(qFilename,
                "        <hints> " + R.hints + "</hints>\n");
                File.AppendAllText(qFilename,
                "        <stealth>" + R.stealth + "</stealth>\n");
                File.AppendAllText(qFilename,
                "        <autoadvance>" + R.autoAdvance + "</autoadvance>\n");
                
                Global G = Global.GetInstance();

                File.AppendAllText(qFilename,
                "        <absolo>" + G.modes[1].GetSolo() + "</absolo>\n");
                File.AppendAllText(qFilename,
                "        <abmute>" + G.modes[1].GetMute() + "</abmute>\n");

                File.AppendAllText(qFilename,
                "        <nonabsolo>" + G.modes[0].GetSolo() + "</nonabsolo>\n");
                File.AppendAllText(qFilename,
                "        <nonabmute>" + G.modes[0].GetMute() + "</nonabmute>\n");

                // TASKS
                File.AppendAllText(qFilename,
                    "        <core1solo>" + G.tasks[0].GetSolo() + "</core1solo>\n");
                File.AppendAllText(qFilename,
                    "        <core1mute>" + G.tasks[0].GetMute() + "</core1mute>\n");

                File.AppendAllText(qFilename,
                    "        <core2solo>" + G.tasks[1].GetSolo() + "</core2solo>\n");
                File.AppendAllText(qFilename,
                    "        <core2mute>" + G.tasks[1].GetMute() + "</core2mute>\n");

                File.AppendAllText(qFilename,
                    "        <delaysolo>" + G.tasks[2].GetSolo() + "</delaysolo>\n");
                File.AppendAllText(qFilename,
                    "        <delaymute>" + G.tasks[2].GetMute() + "</delaymute>\n");

                File.AppendAllText(qFilename,
                    "        <gainsolo>" + G.tasks[3].GetSolo() + "</gainsolo>\n");
                File.AppendAllText(qFilename,
                    "        <gainmute>" + G.tasks[3].GetMute() + "</gainmute>\n");

                // SONGS
                File.AppendAllText(qFilename,
                    "        <song1solo>" + G.songs[0].GetSolo() + "</song1solo>\n");
                File.AppendAllText(qFilename,
                    "        <song1mute>" + G.songs[0].GetMute() + "</song1mute>\n");

                File.AppendAllText(qFilename,
                    "        <song2solo>" + G.songs[1].GetSolo() + "</song2solo>\n");
                File.AppendAllText(qFilename,
                    "        <song2mute>" + G.songs[1].GetMute() + "</song2mute>\n");

                File.AppendAllText(qFilename,
                    "        <song3solo>" + G.songs[2].GetSolo() + "</song3solo>\n");
                File.AppendAllText(qFilename,
                    "        <song3mute>" + G.songs[2].GetMute() + "</song3mute>\n");

                File.AppendAllText(qFilename,
                    "        <song4solo>" + G.songs[3].GetSolo() + "</song4solo>\n");
                File.AppendAllText(qFilename,
                    "        <song4mute>" + G.songs[3].GetMute() + "</song4mute>\n");

                File.AppendAllText(qFilename,
                    "        <song5solo>" + G.songs[4].GetSolo() + "</song5solo>\n");
                File.AppendAllText(qFilename,
                    "        <song5mute>" + G.songs[4].GetMute() + "</song5mute>\n");

                File.AppendAllText(qFilename,
                    "        <song6solo>" + G.songs[5].GetSolo() + "</song6solo>\n");
                File.AppendAllText(qFilename,
                    "        <song6mute>" + G.songs[5].GetMute() + "</song6mute>\n");

                File.AppendAllText(qFilename,
                    "        <song7solo>" + G.songs[6].GetSolo() + "</song7solo>\n");
                File.AppendAllText(qFilename,
                    "        <song7mute>" + G.songs[6].GetMute() + "</song7mute>\n");

                File.AppendAllText(qFilename,
                    "        <song8solo>" + G.songs[7].GetSolo() + "</song8solo>\n");
                File.AppendAllText(qFilename,
                    "        <song8mute>" + G.songs[7].GetMute() + "</song8mute>\n");

                File.AppendAllText(qFilename,
                    "        <song9solo>" + G.songs[8].GetSolo() + "</song9solo>\n");
                File.AppendAllText(qFilename,
                    "        <song9mute>" + G.songs[8].GetMute() + "</song9mute>\n");

                File.AppendAllText(qFilename,
                    "        <song10solo>" + G.songs[9].GetSolo() + "</song10solo>\n");
                File.AppendAllText(qFilename,
                    "        <song10mute>" + G.songs[9].GetMute() + "</song10mute>\n");

                // BANDS
                File.AppendAllText(qFilename,
                    "        <band1solo>" + G.bands[0].GetSolo() + "</band1solo>\n");
                File.AppendAllText(qFilename,
                    "        <band1mute>" + G.bands[0].GetMute() + "</band1mute>\n");

                File.AppendAllText(qFilename,
                    "        <band2solo>" + G.bands[1].GetSolo() + "</band2solo>\n");
                File.AppendAllText(qFilename,
                    "        <band2mute>" + G.bands[1].GetMute() + "</band2mute>\n");

                File.AppendAllText(qFilename,
                    "        <band3solo>" + G.bands[2].GetSolo() + "</band3solo>\n");
                File.AppendAllText(qFilename,
                    "        <band3mute>" + G.bands[2].GetMute() + "</band3mute>\n");

                File.AppendAllText(qFilename,
                    "        <band4solo>" + G.bands[3].GetSolo() + "</band4solo>\n");
                File.AppendAllText(qFilename,
                    "        <band4mute>" + G.bands[3].GetMute() + "</band4mute>\n");

                File.AppendAllText(qFilename,
                    "        <band5solo>" + G.bands[4].GetSolo() + "</band5solo>\n");
                File.AppendAllText(qFilename,
                    "        <band5mute>" + G.bands[4].GetMute() + "</band5mute>\n");

                File.AppendAllText(qFilename,
                    "        <band6solo>" + G.bands[5].GetSolo() + "</band6solo>\n");
                File.AppendAllText(qFilename,
                    "        <band6mute>" + G.bands[5].GetMute() + "</band6mute>\n");

                File.AppendAllText(qFilename,
                    "        <band7solo>" + G.bands[6].GetSolo() + "</band7solo>\n");
                File.AppendAllText(qFilename,
                    "        <band7mute>" + G.bands[6].GetMute() + "</band7mute>\n");

                File.AppendAllText(qFilename,
                    "        <band8solo>" + G.bands[7].GetSolo() + "</band8solo>\n");
                File.AppendAllText(qFilename,
                    "        <band8mute>" + G.bands[7].GetMute() + "</band8mute>\n");

                File.AppendAllText(qFilename,
                    "        <band9solo>" + G.bands[8].GetSolo() + "</band9solo>\n");
                File.AppendAllText(qFilename,
                    "        <band9mute>" + G.bands[8].GetMute() + "</band9mute>\n");

                File.AppendAllText(qFilename,
                    "        <band10solo>" + G.bands[9].GetSolo() + "</band10solo>\n");
                File.AppendAllText(qFilename,
                    "        <band10mute>" + G.bands[9].GetMute() + "</band10mute>\n");

                File.AppendAllText(qFilename,
                    "    </quiz>\n");
                File.AppendAllText(qFilename,
                    "</eq>\n");
                }
                catch {
                    // Any exception during the writes is only logged, and lines already appended
                    // stay in the file.
                    Debug.Log("... SaveQuiz Error ...");
                }
        }
        else{
            Debug.Log("... SaveQuiz FILE EXISTS Error ...");
        }
    }

    public void SaveQuiz(string str)
    {
        if(!finishedLoading)  return; 

        String[] tokens = str.Split('.');

        // Anything other than exactly four dot-separated parts is ignored; a part that is not an
        // integer makes int.Parse throw.
        if ( tokens.Length != 4 ) return;

        int index = int.Parse(tokens[0]);
        int minAttempts = int.Parse(tokens[1]);
        int minCorrect = int.Parse(tokens[2]);
        int putInGlobalFile = int.Parse(tokens[3]);
            
        Debug.Log("Loader::SaveQuiz " + str);

        SaveQuiz(index, minAttempts, minCorrect, putInGlobalFile);

        // A private copy is written only after local.xml; with a zero or negative flag the single
        // call above already wrote "quiz N.txt".
        if(putInGlobalFile > 0) {
            SaveQuiz(index, minAttempts, minCorrect, 0); // make a private copy
        }
    }    

    /// <summary>
    /// Builds one XMLData per quiz from the elements in items, then opens the string entry points
    /// by setting finishedLoading.
    /// </summary>
    IEnumerator AssignData()
    {
        // LOAD
        foreach (var quiz in items)
        {
            // items holds child elements, so this tests the number attribute of the enclosing
            // quiz. The first child of quiz 1 matches and raises iteration to 2, its other
            // children no longer match, and the first child of quiz 2 matches next. Each quiz
            // therefore gives one entry built from its first child, and a gap in numbering stops
            // all later quizzes.
            if(quiz.Parent.Attribute("number").Value == iteration.ToString()) {

                data.Add(new XMLData(quiz));
                // data[iteration-1] is the entry just added, because one entry is added per
                // accepted quiz number.
                Debug.Log(data[iteration-1].quizName + " " + data.Count);
                iteration ++;
            }
        }
    
        finishedLoading = true;

        // All the work happens before this single yield, so data is complete in the frame the
        // coroutine starts.
        yield return null ;
    }
}
