using UnityEngine;
using UnityEngine.UI;

namespace Brabefen.UI.MenuStripUI
{
    /// <summary>
    /// example of how to use OnMenuStripItemClicked to launch your functions.
    /// </summary>
    public class GetMenuInfo : MonoBehaviour
    {
        /// <summary>
        /// the output Text
        /// </summary>
        public Text outputText;

        /// <summary>
        /// call back function set up in inspector
        /// </summary>
        /// <param name="data">what's passed in from OnMenuStripItemClicked</param>
        public void GetMenuClickInfo(MenuStripItemData data) => outputText.text = data.name;
    }
}
