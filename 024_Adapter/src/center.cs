/*
 * Stores a read-only point whose X and Y come from the width and height given to the internal
 * constructor.
 */
using System.Security;


public class center
{
    internal double coordX;
    internal double coordY;

    public double X
    {
        get { return coordX; }
    }

    public double Y
    {
        get { return coordY; }
    }

    internal center(double dWidth, double dHeight)
    {
        coordX = dWidth;
        coordY = dHeight;
    }
}
