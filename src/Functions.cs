using UnityEngine;

/// <summary>
/// Shared helpers for the scripts.
/// </summary>
public static class Functions
{
    /// <summary>
    /// Reads "RRGGBBAA" hex, with no leading '#', e.g. "EE8686FF" gives (238, 134, 134, 255).
    /// </summary>
    public static Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        return new Color32(r, g, b, a);
    }
}
