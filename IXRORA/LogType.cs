/*
 * Small enums for log kind and jitter unit, plus a mask coordinate struct.
 */
namespace IXRORA
{
    public enum LogType
    {
        bathtub, eye
    }

    public enum JitterUnit
    {
        Ps, UI
    }
    public struct Mask
    {
        public double X1, X2, X3, X4, X5, X6, Y0, Y1, Y2, Y3, Y4, Y5, Y6;
    }
}
