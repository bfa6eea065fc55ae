/*
 * Provides a static method that opens nothing and only writes a debug log message.
 */
using UnityEngine;

public class ExplorerOpener : MonoBehaviour
{
    public static void OpenExplorer(string path)
    {
        Debug.Log("OpenExplorer should not be used anymore!!");
    }
}
