using System.Runtime.InteropServices;

/// <summary>
/// The native POINT: a screen position in pixels, marshalled field for field.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct Point
{
    public int X;
    public int Y;

    public Point(int x, int y)
    {
        X = x;
        Y = y;
    }
}
