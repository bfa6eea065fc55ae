using System;
using UnityEngine;

public partial class ImageDrariTec : MonoBehaviour
{
	/// <summary>
	/// Maps a scene name to imageEnvironment by exact, case-insensitive ordinal match; "snow",
	/// "SNOW" and "Snow" all select Snow. Names with extra spaces or no match leave the current
	/// value unchanged. A null name throws when Equals is called on it.
	/// </summary>
	public void SetImageEnvironment(string environmentName)
	{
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
		// Thunderstorm has no value of its own here and maps to Rain, so both names give the same
		// setting.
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
		// Each check is an exact match, so the order of these balloon variants does not matter;
		// "HotAirBalloonsBirds" never matches the shorter "HotAirBalloons".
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
		// "Unknown" is a real name that sets the Unknown value; it is not the fallback for
		// unmatched names.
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
		// As the last check this one needs no return, since the method ends right after it.
		if (environmentName.Equals("HotAirBalloonsOnlyEgo", StringComparison.OrdinalIgnoreCase))
		{
			this.imageEnvironment = ImageDrariTec.ImageEnvironment.HotAirBalloonsOnlyEgo;
		}
	}
}
