/// <summary>
/// A position in double precision (GPS latitude, longitude and altitude keep more digits than a float holds).
/// </summary>
public struct DoubleVector3
{
    public double x;
    public double y;
    public double z;

    public DoubleVector3(double x, double y, double z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }
}
