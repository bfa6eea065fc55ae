/*
 * Holds a colour as hue in degrees plus saturation, value and alpha, and converts it to and from
 * Unity's Color. The clamping constructors keep hue in 0..360 and the other parts in 0..1.
 * SetFromRgb derives all four fields from an RGB colour, and ToRgb rebuilds RGB from six 60-degree
 * hue sectors. The public fields can be assigned directly, which skips the clamps.
 */
using UnityEngine;

public class HsvColor
{
	public float Hue;

	public float Saturation;

	public float Value;

	public float Alpha;

	public HsvColor(float hue, float saturation, float value, float alpha)
	{
		this.Hue = Mathf.Clamp(hue, 0f, 360f);
		this.Saturation = Mathf.Clamp01(saturation);
		this.Value = Mathf.Clamp01(value);
		this.Alpha = Mathf.Clamp01(alpha);
	}

	public HsvColor(Color color)
	{
		this.SetFromRgb(color);
	}

	public Color ToRgb()
	{
		Color result = default(Color);
		result.a = this.Alpha;
		// For hue 90, saturation 1 and value 1: chroma is 1, 90/60%2 is 1.5, so x is 0.5 and m is
		// 0, giving red 0.5, green 1, blue 0.
		float chroma = this.Value * this.Saturation;
		float x = chroma * (1f - Mathf.Abs(this.Hue / 60f % 2f - 1f));
		float m = this.Value - chroma;
		// Treats 360 as 0 so it falls in the first sector; this also rewrites the stored field.
		bool isFullTurn = this.Hue == 360f;
		if (isFullTurn)
		{
			this.Hue = 0f;
		}
		bool beforeYellow = this.Hue < 60f;
		if (beforeYellow)
		{
			result.r = chroma;
			result.g = x;
			result.b = 0f;
		}
		else
		{
			bool beforeGreen = this.Hue < 120f;
			if (beforeGreen)
			{
				result.r = x;
				result.g = chroma;
				result.b = 0f;
			}
			else
			{
				bool beforeCyan = this.Hue < 180f;
				if (beforeCyan)
				{
					result.r = 0f;
					result.g = chroma;
					result.b = x;
				}
				else
				{
					bool beforeBlue = this.Hue < 240f;
					if (beforeBlue)
					{
						result.r = 0f;
						result.g = x;
						result.b = chroma;
					}
					else
					{
						bool beforeMagenta = this.Hue < 300f;
						if (beforeMagenta)
						{
							result.r = x;
							result.g = 0f;
							result.b = chroma;
						}
						else
						{
							bool beforeFullTurn = this.Hue < 360f;
							if (beforeFullTurn)
							{
								result.r = chroma;
								result.g = 0f;
								result.b = x;
							}
						}
					}
				}
			}
		}
		// Adding m lifts every channel so that the largest one equals Value.
		result.r += m;
		result.g += m;
		result.b += m;
		return result;
	}

	public void SetFromRgb(Color color)
	{
		float min = Mathf.Min(Mathf.Min(color.r, color.g), color.b);
		float max = Mathf.Max(Mathf.Max(color.r, color.g), color.b);
		float delta = max - min;
		bool isGrey = delta == 0f;
		if (isGrey)
		{
			this.Hue = 0f;
		}
		else
		{
			bool redIsMax = max == color.r;
			if (redIsMax)
			{
				// This can be negative: for red 1, green 0 and blue 0.5 it gives -30, which the
				// Repeat call turns into 330.
				this.Hue = (color.g - color.b) / delta % 6f * 60f;
			}
			else
			{
				bool greenIsMax = max == color.g;
				if (greenIsMax)
				{
					this.Hue = ((color.b - color.r) / delta + 2f) * 60f;
				}
				else
				{
					bool blueIsMax = max == color.b;
					if (blueIsMax)
					{
						this.Hue = ((color.r - color.g) / delta + 4f) * 60f;
					}
				}
			}
		}
		this.Hue = Mathf.Repeat(this.Hue, 360f);
		// A zero max means black, so saturation is set to 0 instead of dividing by zero.
		bool isBlack = max == 0f;
		if (isBlack)
		{
			this.Saturation = 0f;
		}
		else
		{
			this.Saturation = delta / max;
		}
		this.Value = max;
		this.Alpha = color.a;
	}

	public HsvColor(float hue, float saturation, float value)
	{
		this.Hue = Mathf.Clamp(hue, 0f, 360f);
		this.Saturation = Mathf.Clamp01(saturation);
		this.Value = Mathf.Clamp01(value);
		// Alpha defaults to fully opaque.
		this.Alpha = 1f;
	}

	/// <summary>
	/// Leaves every field zero, which ToRgb turns into transparent black.
	/// </summary>
	public HsvColor()
	{
	}
}
