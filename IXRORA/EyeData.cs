/*
 * Holds three parallel buffers of 32768 doubles each for x, y and ber values.
 */
namespace IXRORA
{
    public class EyeData
    {
        public double[] xvalues;
        public double[] yvalues;
        public double[] berValues;
        public EyeData()
        {
            xvalues = new double[32768];
            yvalues = new double[32768];
            berValues = new double[32768];
        }
    }
}
