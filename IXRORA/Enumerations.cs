/*
 * The status-line texts, one per BoardMessages member in declaration order, and the frozen LED
 * brushes the panels fill their status lights with; with the plain types SharedVariables holds.
 */
using System.Windows.Media;

namespace IXRORA
{
    /// <summary>
    /// Static members hold one copy of these texts and brushes, which every panel reads from.
    /// </summary>
    public static class Enumerations
    {
        /// <summary>
        /// A BoardMessages value is turned into its text by using it as an index here. A member
        /// added to that enum needs its text inserted at the same position, or every later text
        /// shifts by one.
        /// </summary>
        public static readonly string[] messages =
        {
            "Connected", "Connecting...", "Loading...", "Disconnected", "Disconnecting...",
            "Connection error: the board did not answer", "Unexpected error", "Synchronizing with the hardware...",
            "Input error", "Resetting the board...", "Board reset", "Error in the board configuration", "Connection lost",
            "Clock input", "Bit rate not applied", "Bit rate applied",
            "Pattern generator set", "User pattern set", "User pattern not applied", "TX invert set",
            "Pattern checker set", "Trying to lock...", "Amplitude set", "Pre-emphasis set", "Post-emphasis set",
            "Aligning skew...", "Alignment done", "Phase modulation set", "Phase modulation error", "Phase modulation RJ set",
            "Amplitude modulation set", "Amplitude modulation RJ set",
            "BER started", "BER test running...", "BER test done", "BER test passed", "BER test failed",
            "Pattern synchronization problem", "Phase skew set", "RX signal skew set", "Checker not set",
            "Full sweep error", "Full sweep started", "Full sweep ended", "Inserting errors continuously",
            "Inserting one bit error", "Inserting errors once", "Inserting one bit error once",
            "Bathtub scan...", "Bathtub scan done", "Bathtub error", "Eye scan...", "Eye scan done", "Dual-Dirac error",
            "TX off", "Connection lost", "Configuration saved", "Configuration loaded",
            "Interpolator step", "Histogram scan...", "Histogram scan done", "Signal-to-noise ratio scan...",
            "Signal-to-noise ratio scan done", "Applying line rate...", "Line rate applied", "SJ calibration required",
            "User pattern invalid", "Invalid line rate"
        };

        /// <summary>
        /// The panels are refreshed from the monitor thread as well as the UI thread, so the
        /// brushes are frozen: a frozen WPF brush can be read from any thread without belonging to
        /// the dispatcher that made it.
        /// </summary>
        public static readonly SolidColorBrush statusTrue = Frozen(Colors.LimeGreen);
        public static readonly SolidColorBrush statusFalse = Frozen(Colors.Red);
        public static readonly SolidColorBrush statusNeutral = Frozen(Colors.LightGray);
        public static readonly SolidColorBrush statusQSFPOn = Frozen(Colors.Orange);
        public static readonly SolidColorBrush statusQSFPOFF = Frozen(Colors.DimGray);

        /// <summary>
        /// Builds one solid brush of the given colour and freezes it. After that it can't be
        /// changed, so a brush shared by every status light keeps its colour.
        /// </summary>
        private static SolidColorBrush Frozen(Color color)
        {
            SolidColorBrush brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }
    }

    /// <summary>
    /// Three members, one for each of the three module panels MainWindow builds.
    /// </summary>
    public enum ClockOut_CDRChannels
    {
        Channel0, Channel1, Channel2
    }

    public enum graphLayout
    {
        Eye, Bathtub
    }

    /// <summary>
    /// Six X coordinates held as plain public fields, with the same X1 to X6 names as the mask
    /// settings.
    /// </summary>
    public class XMask
    {
        public double X1, X2, X3, X4, X5, X6;
    }

    /// <summary>
    /// Seven Y coordinates held as plain public fields, with the same Y0 to Y6 names as the mask
    /// settings.
    /// </summary>
    public class YMask
    {
        public double Y0, Y1, Y2, Y3, Y4, Y5, Y6;
    }
}
