/*
 * Two plain value structs: a start and end coordinate pair, and a point with area, BER and density
 * fields.
 */
namespace IXRORA
{
    public struct EyeboundLevel
    {
        public double xSart, ySart, xEnd, yEnd;
    }

    public struct EyeboundPoint
    {
        public int areaNumber;
        public bool IsOne;
        public double BER;
        public double x, y;
        public double Density, YaffectedByDensity;

    }
}
