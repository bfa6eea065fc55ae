/*
 * UnityEvent with a float argument, serializable so the Inspector can bind listeners.
 */
using System;
using UnityEngine.Events;
using UnityEngine;

namespace ColorPickerUtil
{
	[Serializable]
	public class ColorPickerFloatEvent : UnityEvent<float> { }
}
