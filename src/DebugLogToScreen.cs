/*
 * Mirrors each Unity log message into a TextMeshProUGUI on the same object. It shows a rolling
 * window of recent lines on screen and keeps the full text in a StringBuilder. HandleLog is
 * subscribed only while the component is enabled. It flattens and splits each message, rebuilds
 * the on-screen string and sets a flag. FixedUpdate uses that flag to push the text to the mesh.
 */
using System.Collections;
using UnityEngine;
using TMPro;

/// <summary>
/// The very low order runs this OnEnable before scripts with a higher order, so messages they log
/// early are still caught.
/// </summary>
[DefaultExecutionOrder(-10000)]
public class DebugLogToScreen : MonoBehaviour
{
    Queue logQueue = new Queue();

    TextMeshProUGUI textMesh;
    
    public System.Text.StringBuilder fullLog = new System.Text.StringBuilder(8192);

    int frameCounter = 0;
    bool textChanged = false;
    string logText;

    void OnEnable() { Application.logMessageReceived += HandleLog; }
    void OnDisable() { Application.logMessageReceived -= HandleLog; }

    void Start()
    {
       
        textMesh = GetComponent<TextMeshProUGUI>();
    }

    const int MaxLineLength = 290;

    void HandleLog(string condition, string stackTrace, LogType type)
    {
        logText = condition;
        logText = logText.Replace("\n", " ");
        logText = logText.Replace("\r", " ");

        string line = "\n [" + type.ToString() + "] : " + logText;
        // Cuts the line into 290-character chunks and adds a newline after each full one; a
        // 600-character line gives 290, 290, then a 20-character rest.
        for (int i = 0; i < line.Length; i += MaxLineLength)
        {
            if (line.Length - i >= MaxLineLength)
            {
                string chunk = line.Substring(i, MaxLineLength) + "\n";
                logQueue.Enqueue(chunk);
                fullLog.Append(chunk);
            }
            else
            {
                string rest = line.Substring(i, line.Length - i);
                logQueue.Enqueue(rest);
                fullLog.Append(rest);
            }
        }
        // Only the newest 28 entries stay on screen, while fullLog keeps every chunk appended.
        while (logQueue.Count > 28)
        {
            logQueue.Dequeue();
        }

        // Error reporting
        if (type == LogType.Exception)
        {
            line = "\n" + stackTrace;
            logQueue.Enqueue(line);
            fullLog.Append(line);
        }

        // The displayed string is rebuilt from the whole queue on every message.
        logText = string.Empty;
        foreach (string entry in logQueue)
            logText += entry;

        textChanged = true;
    }

    private void FixedUpdate()
    {
        if (textChanged && frameCounter % 30 == 0)
        {
            textMesh.text = logText;
            textChanged = false;
        }
    }

    private void OnGUI()
    {
    }
}
