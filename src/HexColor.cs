/*
 * Holds a colour as an RRGGBB hex string plus a float alpha: constructors fall back to "000000" on
 * malformed input, ReadHexColor08 parses the string into a Unity Color, and WriteColorAsHex16
 * fills both fields from a Color.
 */
using System.Text.RegularExpressions;
using System.Globalization;
using UnityEngine;

public class HexColor 
{
	public string HexCode;
	public float Alpha;

	public UnityEngine.Color ReadHexColor08()
	{
		// For example, "FF8000" parses to r 255, g 128, b 0, which becomes roughly (1, 0.502, 0)
		// as a Color.
		Color32 argb = new Color32
		{
			r = byte.Parse(this.HexCode.Substring(0, 2), NumberStyles.HexNumber),
			g = byte.Parse(this.HexCode.Substring(2, 2), NumberStyles.HexNumber),
			b = byte.Parse(this.HexCode.Substring(4, 2), NumberStyles.HexNumber)
		};
		Color rgba = argb;
		// The Color32 alpha was never set, so the stored float alpha replaces it.
		rgba.a = this.Alpha;
		return rgba;
	}

	public HexColor()
	{
		this.HexCode = "000000";
	}

	public HexColor(string HexCode)
	{
		var hexPattern = new Regex(@"^[a-fA-F0-9]*$");
		// The length check rejects the empty string, which the regex alone accepts.
		if (HexCode.Length == 6 && hexPattern.IsMatch(HexCode))
		{
			this.HexCode = HexCode;
		}
		else
		{
			this.HexCode = "000000";
		}
		this.Alpha = 1f;
	}

	public HexColor(string HexCode, float Alpha)
	{
		var hexPattern = new Regex(@"^[a-fA-F0-9]*$");
		if (HexCode.Length == 6 && hexPattern.IsMatch(HexCode))
		{
			this.HexCode = HexCode;
		}
		else
		{
			this.HexCode = "000000";
		}
		this.Alpha = Mathf.Clamp01(Alpha);
	}

	public void WriteColorAsHex16(UnityEngine.Color color)
	{
		// The cast quantises each channel to a byte, and "x2" writes each as lowercase two-digit
		// hex.
		var color32 = (Color32)color;
		var green = color32.g.ToString("x2");
		var red = color32.r.ToString("x2");
		var blue = color32.b.ToString("x2");
		this.HexCode = red + green + blue;
		// Alpha is copied without clamping.
		this.Alpha = color.a;
	}

	public HexColor(UnityEngine.Color color)
	{
		this.WriteColorAsHex16(color);
	}
}
