/*
 * Mirrors every Unity log message into a Text by appending it on a new line to the static myLog,
 * which all instances share and which keeps every message since startup.
 */
using UnityEngine;
using UnityEngine.UI;

public class debug_Logger : MonoBehaviour {

    public Text logtext;

    public static string myLog = string.Empty;

    string output = string.Empty;
    string stack = string.Empty;



    void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
    }

    //Called for every log message
    void HandleLog(string logString, string stackTrace, LogType type)
    {
        output = logString;
        stack = stackTrace;
        myLog = myLog + "\n" + output;
        logtext.text = myLog;
    }

    void OnDisable()
    {
        // Unsubscribing here keeps the handler from being called on a disabled or destroyed
        // component.
        Application.logMessageReceived -= HandleLog;
    }

}
