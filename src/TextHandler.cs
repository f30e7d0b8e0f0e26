/*
 * Passes the text submitted in a TMP input field to the Loader singleton. Text with no dot loads a
 * quiz by that name, and text containing a dot saves one.
 */
using TMPro;
using UnityEngine;

public class TextHandler : MonoBehaviour
{
    public TMP_InputField inputField;
    
    Loader L = Loader.instance;

    void Start()
    {
        Debug.Log("TextHandler::Start");
        // Add a listener to handle the input when the user submits it
        inputField.onSubmit.AddListener(x => HandleSubmit());
    }

    void HandleSubmit()
    {
        Debug.Log("TextHandler::Submit " + inputField.text);
        // Loader.instance is read again at submit time in case it was still null when the field
        // was set.
        if(L == null)
			L = Loader.instance;
	

		if(!inputField.text.Contains("."))
		{
            L.LoadQuiz(inputField.text);
		}
		else
		{
            // TrimStart removes only leading dots, so ".abc" saves as "abc" while "a.b" saves as
            // "a.b".
            L.SaveQuiz(inputField.text.TrimStart('.'));
        }
    }

    void Update()
    {
    }
}
