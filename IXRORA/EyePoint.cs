/*
 * Value-type point record; copies share one RealPoints list, since PointPairList is a reference
 * type.
 */
using ZedGraph;

namespace IXRORA
{
    public struct EyePoint
    {
        public bool explord;
        public bool IsOne;
        public int areaNumber;
        public double x, y, BER;
        public bool up, down, left, right;
        public PointPairList RealPoints;
        public int xResolution;
        public int yResolution;

    }
}
