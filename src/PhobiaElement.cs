using System;
using UnityEngine;

/// <summary>
/// One phobia tag of an item (ImageDrariTec.phobiaElements): the phobia's name in lower case, how strongly the whole
/// image shows it, or the area of the image it covers (normalised 0..1; Rect.zero means the whole image), and
/// whether it is mitigated.
/// </summary>
[Serializable]
public class PhobiaElement
{
    public enum PhobiaIntensity
    {
        unknown,
        low,
        medium,
        high
    }

    public string phobiaName;
    public PhobiaIntensity intensity;
    public Rect area;
    public bool mitigated;

    public PhobiaElement(string phobiaName, PhobiaIntensity intensity)
    {
        this.phobiaName = phobiaName;
        this.intensity = intensity;
    }

    /// <summary>
    /// The intensity given by its name ("low", "medium", "high", any case); any other text is unknown.
    /// </summary>
    public PhobiaElement(string phobiaName, string intensity)
    {
        this.phobiaName = phobiaName;
        this.intensity = intensity?.ToLowerInvariant() switch
        {
            "low" => PhobiaIntensity.low,
            "medium" => PhobiaIntensity.medium,
            "high" => PhobiaIntensity.high,
            _ => PhobiaIntensity.unknown
        };
    }

    public PhobiaElement(string phobiaName, bool mitigated)
    {
        this.phobiaName = phobiaName;
        this.mitigated = mitigated;
    }

    public PhobiaElement(string phobiaName, Rect area, bool mitigated)
    {
        this.phobiaName = phobiaName;
        this.area = area;
        this.mitigated = mitigated;
    }

    public PhobiaElement(string phobiaName, float x, float y, float width, float height, bool mitigated)
        : this(phobiaName, new Rect(x, y, width, height), mitigated)
    {
    }
}
