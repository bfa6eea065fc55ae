/*
 * Turns text names into values for the class's imageEnvironment and imageFormat enum fields, and
 * answers two yes/no questions about the current format. Both setters compare the input
 * case-insensitively against a fixed chain of names, assign the first match and return, and leave
 * the field unchanged when nothing matches. IsFormatUnsupported and IsFullFrameFormat read only
 * imageFormat and change nothing. A caller that wants their answers to reflect new input must call
 * SetImageFormat before querying them.
 */
using System;
using UnityEngine;

public partial class ImageDrariTec : MonoBehaviour
{
	/// <summary>
	/// Walks the name chain top to bottom, and the first match wins. Any name not in the chain,
	/// including an empty string, leaves imageEnvironment at its previous value rather than
	/// resetting it. A null argument throws NullReferenceException, because Equals is called on the
	/// argument itself.
	/// </summary>
	public void SetImageEnvironment(string environmentName)
	{
		// OrdinalIgnoreCase compares characters without culture rules, so "meadow" and "MEADOW"
		// both select Meadow.
		if (environmentName.Equals("Meadow", StringComparison.OrdinalIgnoreCase))
		{
			this.imageEnvironment = ImageDrariTec.ImageEnvironment.Meadow;
			return;
		}
		if (environmentName.Equals("MeadowNoButterflies", StringComparison.OrdinalIgnoreCase))
		{
			this.imageEnvironment = ImageDrariTec.ImageEnvironment.MeadowNoButterflies;
			return;
		}
		if (environmentName.Equals("Snow", StringComparison.OrdinalIgnoreCase))
		{
			this.imageEnvironment = ImageDrariTec.ImageEnvironment.Snow;
			return;
		}
		if (environmentName.Equals("Rain", StringComparison.OrdinalIgnoreCase))
		{
			this.imageEnvironment = ImageDrariTec.ImageEnvironment.Rain;
			return;
		}
		if (environmentName.Equals("Thunderstorm", StringComparison.OrdinalIgnoreCase))
		{
			this.imageEnvironment = ImageDrariTec.ImageEnvironment.Rain;
			return;
		}
		if (environmentName.Equals("Underwater", StringComparison.OrdinalIgnoreCase))
		{
			this.imageEnvironment = ImageDrariTec.ImageEnvironment.Underwater;
			return;
		}
		if (environmentName.Equals("Halloween", StringComparison.OrdinalIgnoreCase))
		{
			this.imageEnvironment = ImageDrariTec.ImageEnvironment.Halloween;
			return;
		}
		if (environmentName.Equals("Leaves", StringComparison.OrdinalIgnoreCase))
		{
			this.imageEnvironment = ImageDrariTec.ImageEnvironment.Leaves;
			return;
		}
		if (environmentName.Equals("Xmas", StringComparison.OrdinalIgnoreCase))
		{
			this.imageEnvironment = ImageDrariTec.ImageEnvironment.Xmas;
			return;
		}
		if (environmentName.Equals("StPatricksDay", StringComparison.OrdinalIgnoreCase))
		{
			this.imageEnvironment = ImageDrariTec.ImageEnvironment.StPatricksDay;
			return;
		}
		if (environmentName.Equals("HotAirBalloons", StringComparison.OrdinalIgnoreCase))
		{
			this.imageEnvironment = ImageDrariTec.ImageEnvironment.HotAirBalloons;
			return;
		}
		if (environmentName.Equals("HotAirBalloonsBirds", StringComparison.OrdinalIgnoreCase))
		{
			this.imageEnvironment = ImageDrariTec.ImageEnvironment.HotAirBalloonsBirds;
			return;
		}
		if (environmentName.Equals("HotAirBalloonsEgo", StringComparison.OrdinalIgnoreCase))
		{
			this.imageEnvironment = ImageDrariTec.ImageEnvironment.HotAirBalloonsEgo;
			return;
		}
		if (environmentName.Equals("HotAirBalloonsBirdsEgo", StringComparison.OrdinalIgnoreCase))
		{
			this.imageEnvironment = ImageDrariTec.ImageEnvironment.HotAirBalloonsBirdsEgo;
			return;
		}
		if (environmentName.Equals("Birds", StringComparison.OrdinalIgnoreCase))
		{
			this.imageEnvironment = ImageDrariTec.ImageEnvironment.Birds;
			return;
		}
		if (environmentName.Equals("Easter", StringComparison.OrdinalIgnoreCase))
		{
			this.imageEnvironment = ImageDrariTec.ImageEnvironment.Easter;
			return;
		}
		// "Unknown" is the only way this method moves the field back to Unknown. An unrecognised
		// name does not do that.
		if (environmentName.Equals("Unknown", StringComparison.OrdinalIgnoreCase))
		{
			this.imageEnvironment = ImageDrariTec.ImageEnvironment.Unknown;
			return;
		}
		if (environmentName.Equals("Egypt", StringComparison.OrdinalIgnoreCase))
		{
			this.imageEnvironment = ImageDrariTec.ImageEnvironment.Egypt;
			return;
		}
		if (environmentName.Equals("UnderwaterNoAnimals", StringComparison.OrdinalIgnoreCase))
		{
			this.imageEnvironment = ImageDrariTec.ImageEnvironment.UnderwaterNoAnimals;
			return;
		}
		// This is the last branch, so it needs no return. Falling past it means no name matched.
		if (environmentName.Equals("HotAirBalloonsOnlyEgo", StringComparison.OrdinalIgnoreCase))
		{
			this.imageEnvironment = ImageDrariTec.ImageEnvironment.HotAirBalloonsOnlyEgo;
		}
	}

	/// <summary>
	/// Works as an allow-list. Five formats return false: VR_180_stereo_fisheye_left_right,
	/// VR_180_stereo_top_down, VR_180_stereo_left_right, Regular_mono and
	/// VR_180_stereo_fisheye_two_files. Every other value, whether listed here or not, ends up
	/// returning true.
	/// </summary>
	public bool IsFormatUnsupported()
    {
        // A field that was never set, or was reset with "Unknown", counts as unsupported.
        if (imageFormat == ImageFormat.Unknown)
            return true;
        if (imageFormat == ImageFormat.VR_180_stereo_fisheye_left_right)
            return false;
        // The fisheye top-down variant is rejected, while its left-right counterpart above is
        // accepted.
        if (imageFormat == ImageFormat.VR_180_stereo_fisheye_top_down)
            return true;
        if (imageFormat == ImageFormat.VR_180_stereo_top_down)
            return false;
        if (imageFormat == ImageFormat.VR_180_stereo_left_right)
            return false;

        if (imageFormat == ImageFormat.Regular_mono)
            return false;

        // SetImageFormat accepts the INSP left-right name, but this check still reports it as
        // unsupported.
        if (imageFormat == ImageFormat.VR_180_stereo_fisheye_INSP_left_right)
            return true;

		if (imageFormat == ImageFormat.VR_180_stereo_fisheye_two_files)
			return false;

        // Default branch. For example, SetImageFormat("VR_360_mono") followed by this call skips
        // every check above and returns true. Adding a new supported format therefore needs its
        // own explicit false branch.
        return true;
    }

	/// <summary>
	/// Works as a deny-list, the inverse of IsFormatUnsupported's structure. Only the five formats
	/// named below give false. Any other value, including Unknown and all Regular_ and VR_180
	/// formats, gives true.
	/// </summary>
	public bool IsFullFrameFormat()
	{
		// These are 360 stereo top-down, 360 mono, 360 mono cubemap, 360 mono fisheye top-down and
		// half-size cylinder stereo top-down. Other 360 and cylinder variants, such as
		// VR_360_stereo_left_right or Cylinder_mono, are not in this list and fall through to
		// true.
		if (imageFormat == ImageFormat.VR_360_stereo_top_down
			|| imageFormat == ImageFormat.VR_360_mono
			|| imageFormat == ImageFormat.VR_360_mono_cubemap
			|| imageFormat == ImageFormat.VR_360_mono_fisheye_top_down
			|| imageFormat == ImageFormat.Cylinder_stereo_top_down_half)
			return false;

		// No check for Unknown comes before this, so an unset format is reported as full frame.
		return true;
	}

    /// <summary>
    /// Each accepted string matches an ImageFormat member name exactly, ignoring case. Input that
    /// matches no name leaves imageFormat unchanged and raises no error, so the caller cannot tell
    /// from this method whether the string was recognised. A null argument throws
    /// NullReferenceException.
    /// </summary>
    public void SetImageFormat(string format)
    {
		// Each branch returns right after assigning, so checks further down are never reached once
		// a name has matched.
		if (format.Equals("Regular_mono", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.Regular_mono;
			return;
		}
		if (format.Equals("VR_180_mono", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.VR_180_mono;
			return;
		}
		if (format.Equals("VR_180_mono_fisheye", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.VR_180_mono_fisheye;
			return;
		}
		if (format.Equals("VR_180_stereo_left_right", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.VR_180_stereo_left_right;
			return;
		}
		if (format.Equals("VR_180_stereo_top_down", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.VR_180_stereo_top_down;
			return;
		}
		if (format.Equals("VR_180_stereo_fisheye_left_right", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.VR_180_stereo_fisheye_left_right;
			return;
		}
		// Accepted here even though IsFormatUnsupported reports this format as unsupported.
		// Parsing and support are checked separately.
		if (format.Equals("VR_180_stereo_fisheye_top_down", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.VR_180_stereo_fisheye_top_down;
			return;
		}
		if (format.Equals("VR_180_stereo_fisheye_INSP_left_right", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.VR_180_stereo_fisheye_INSP_left_right;
			return;
		}
		if (format.Equals("VR_180_stereo_VR_DOT_JPG_left_right", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.VR_180_stereo_VR_DOT_JPG_left_right;
			return;
		}
		// The two-files variants exist for both 180 stereo fisheye here and 360 mono fisheye
		// below. Only the 180 one is in IsFormatUnsupported's allow-list.
		if (format.Equals("VR_180_stereo_fisheye_two_files", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.VR_180_stereo_fisheye_two_files;
			return;
		}
		if (format.Equals("VR_360_mono", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.VR_360_mono;
			return;
		}
		if (format.Equals("VR_360_mono_cubemap", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.VR_360_mono_cubemap;
			return;
		}
		if (format.Equals("VR_360_mono_fisheye_left_right", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.VR_360_mono_fisheye_left_right;
			return;
		}
		if (format.Equals("VR_360_mono_fisheye_top_down", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.VR_360_mono_fisheye_top_down;
			return;
		}
		if (format.Equals("VR_360_mono_INSP_left_right", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.VR_360_mono_INSP_left_right;
			return;
		}
		if (format.Equals("VR_360_stereo_VR_DOT_JPG_left_right", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.VR_360_stereo_VR_DOT_JPG_left_right;
			return;
		}
		if (format.Equals("VR_360_mono_fisheye_two_files", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.VR_360_mono_fisheye_two_files;
			return;
		}
		if (format.Equals("VR_360_stereo_left_right", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.VR_360_stereo_left_right;
			return;
		}
		if (format.Equals("VR_360_stereo_top_down", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.VR_360_stereo_top_down;
			return;
		}
		if (format.Equals("VR_360_stereo_cubemap", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.VR_360_stereo_cubemap;
			return;
		}
		// Because the comparison needs the whole string to be equal, this longer name cannot be
		// caught by the shorter "VR_180_stereo_left_right" check above, whatever order the
		// branches are in.
		if (format.Equals("VR_180_stereo_left_right_canon52", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.VR_180_stereo_left_right_canon52;
			return;
		}
		if (format.Equals("Regular_3D", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.Regular_3D;
			return;
		}
		if (format.Equals("Regular_3D_half", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.Regular_3D_half;
			return;
		}
		if (format.Equals("Cylinder_mono", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.Cylinder_mono;
			return;
		}
		if (format.Equals("Cylinder_stereo_left_right", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.Cylinder_stereo_left_right;
			return;
		}
		if (format.Equals("Cylinder_stereo_left_right_half", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.Cylinder_stereo_left_right_half;
			return;
		}
		if (format.Equals("Cylinder_stereo_top_down", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.Cylinder_stereo_top_down;
			return;
		}
		// Cylinder_stereo_top_down_half is the one cylinder format that IsFullFrameFormat treats
		// as not full frame.
		if (format.Equals("Cylinder_stereo_top_down_half", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.Cylinder_stereo_top_down_half;
			return;
		}
		if (format.Equals("Regular_3D_top_down", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.Regular_3D_top_down;
			return;
		}
		if (format.Equals("Regular_3D_top_down_half", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.Regular_3D_top_down_half;
			return;
		}
		if (format.Equals("Regular_3D_anaglyph", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.Regular_3D_anaglyph;
			return;
		}
		// An explicit "Unknown" is the only string that resets imageFormat. It is checked last,
		// and like every branch it returns after assigning.
		if (format.Equals("Unknown", System.StringComparison.OrdinalIgnoreCase))
		{
			this.imageFormat = ImageFormat.Unknown;
			return;
		}
	}
}
