/*
 * Exposes Application.OpenURL as a public method that takes the URL to open.
 */
using UnityEngine;

namespace Michsky.MUIP
    
{
    public class LaunchURL : MonoBehaviour
    {
        public void GoToURL(string url)
        {
            Application.OpenURL(url);
        }
    }
}
