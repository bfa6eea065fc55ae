/*
 * Declares an empty MonoBehaviour component in the Michsky.MUIP namespace.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using TMPro;

namespace Michsky.MUIP
{
    public class UIManagerPieChart : MonoBehaviour
    {
    }
}
