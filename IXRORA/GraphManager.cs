/*
 * Draws one channel's eye (points coloured by log10 BER, cleaned by EyeClass, with the optional
 * hexagon mask whose failing points it counts) and bathtub on that channel's ZedGraph control,
 * then saves the picture as Mod{channel}EyeGraph.jpg / Mod{channel}BathGraph.jpg in the working
 * folder for the report.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using ZedGraph;

namespace IXRORA
{
    public class GraphManager
    {
        #region Members
        /// <summary>
        /// The control handed in by the constructor; DrawEye, DrawBathtub and Save all work on its
        /// GraphPane.
        /// </summary>
        ZedGraphControl graph;

        /// <summary>
        /// Null until SetSharedVariables is called, and DrawEye and DrawBathtub read it right away,
        /// so it must be set before any drawing.
        /// </summary>
        SharedVariables sharedVariables;

        int channel;

        /// <summary>
        /// Equal to the number of entries ReadBathtub fills. DrawBathtub reads only these first
        /// entries of the shared arrays.
        /// </summary>
        const int BATHTUB_POINTS = 129;

        /// <summary>
        /// Index k is used for BER whose log10 lies in (-(2k+2), -2k]. For example, BER 1E-3 gives
        /// -3, then 1.5, then band 1 (orange), and the last colour, blue, takes everything at or
        /// below 1E-10.
        /// </summary>
        static readonly Color[] bandColors = { Color.Red, Color.Orange, Color.Yellow, Color.LimeGreen, Color.DeepSkyBlue, Color.Blue };
        #endregion

        #region Constructors
        /// <summary>
        /// Only the control and the channel are kept; the channel goes into the titles and the file
        /// names.
        /// </summary>
        public GraphManager(ref ZedGraphControl graph, int graphType, int channel)
        {
            this.graph = graph;
            this.channel = channel;
        }
        #endregion

        #region Public Methods
        public void SetSharedVariables(ref SharedVariables sharedVariables)
        {
            this.sharedVariables = sharedVariables;
        }

        /// <summary>
        /// Eye points with BER 0 (no error seen) are not drawn. Their positions are added up
        /// instead, so the mask can be centred on their mean, and the points that had errors are
        /// drawn after cleanup.
        /// </summary>
        public void DrawEye()
        {
            double[] xs = sharedVariables.eyeXValues, ys = sharedVariables.eyeYValues, bers = sharedVariables.eyeBERValues;
            PointPairList points = new PointPairList();
            double xOpen = 0, yOpen = 0;
            for (int i = 0; i < bers.Length; i++)
            {
                // An exact zero means no errors were seen at that point, so it counts as part of
                // the eye opening.
                if (bers[i] != 0)
                    points.Add(xs[i], ys[i], bers[i]);
                else
                {
                    xOpen += xs[i];
                    yOpen += ys[i];
                }
            }

            // ReadEye sets Z to 0 on the stray points it removes
            List<int> removed = new List<int>();
            // With no errored points ReadEye is skipped entirely. The channel's
            // ShiftingToZeroValue entry is passed by reference, so the call can update it.
            if (points.Count != 0)
                new EyeClass(sharedVariables).ReadEye(sharedVariables.boardID, ref points, ref removed, ref sharedVariables.ShiftingToZeroValue[channel]);
            PointPairList eye = new PointPairList();
            // Removed points still carry Z = 0, and log10(0) is negative infinity, so they are
            // filtered out before the BER goes to log10.
            foreach (PointPair p in points.Where(p => p.Z != 0))
                eye.Add(p.X, p.Y, Math.Log10(p.Z));

            GraphPane pane = ClearPane("Eye - Module " + channel, "Phase position", "Level");
            // The X range comes from every scanned point. The Y range comes from the channel's own
            // yEyeMin/yEyeMax settings, so the axes keep the same size whatever the errors are.
            double xMin = xs.Min(), xMax = xs.Max();
            double yMin = sharedVariables.yEyeMin[channel], yMax = sharedVariables.yEyeMax[channel];
            if (sharedVariables.onoffMask)
            {
                // centred on the eye opening (the points without errors), else on the graph
                int open = bers.Length - points.Count;
                // If no point is error free there is no opening to average, so the centre of the
                // plotted area is used instead.
                double xCenter = open == 0 ? (xMin + xMax) / 2 : xOpen / open, yCenter = open == 0 ? (yMin + yMax) / 2 : yOpen / open;
                Mask mask = sharedVariables.mask;
                // Turns a mask percentage of the X span into a position, with 50 % at the centre.
                // For a span of 0 to 128 centred on 64, X1 = 20 gives 64 - 0.3 * 128 = 25.6, and
                // 100 - X1 gives 102.4.
                Func<double, double> toX = percent => xCenter + (percent - 50) / 100 * (xMax - xMin);
                // Y1 is the full height, split equally above and below the centre. The seventh
                // point repeats the first, so the drawn line closes; in IsInside that zero-length
                // edge never straddles y, so it adds no crossing.
                PointD[] hexagon =
                {
                    new PointD(toX(mask.X1), yCenter), new PointD(toX(mask.X2), yCenter + mask.Y1 / 2),
                    new PointD(toX(mask.X3), yCenter + mask.Y1 / 2), new PointD(toX(100 - mask.X1), yCenter),
                    new PointD(toX(mask.X3), yCenter - mask.Y1 / 2), new PointD(toX(mask.X2), yCenter - mask.Y1 / 2),
                    new PointD(toX(mask.X1), yCenter)
                };
                // Only points that still have errors after cleanup are counted, so a mask over a
                // clean opening reports 0 failing points.
                sharedVariables.eyeMaskFailingPoints[channel] = eye.Count(p => IsInside(hexagon, p.X, p.Y));
                LineItem maskCurve = pane.AddCurve("Mask: " + sharedVariables.eyeMaskFailingPoints[channel] + " failing points",
                    hexagon.Select(p => p.X).ToArray(), hexagon.Select(p => p.Y).ToArray(), Color.Black, SymbolType.None);
                maskCurve.Line.Width = 2;
            }

            // one colour per two BER decades
            foreach (IGrouping<int, PointPair> band in eye.GroupBy(p => Math.Min(bandColors.Length - 1, (int)(-p.Z / 2))).OrderBy(b => b.Key))
            {
                PointPairList bandPoints = new PointPairList();
                bandPoints.AddRange(band);
                LineItem curve = pane.AddCurve("BER <= 1E-" + 2 * band.Key, bandPoints, bandColors[band.Key], SymbolType.Square);
                curve.Line.IsVisible = false;
                curve.Symbol.Size = 5;
                curve.Symbol.Border.IsVisible = false;
                curve.Symbol.Fill = new Fill(bandColors[band.Key]);
            }
            // ClearPane turned auto scaling on, and these fixed limits are set for the eye only,
            // after every curve has been added.
            pane.XAxis.Scale.Min = xMin;
            pane.XAxis.Scale.Max = xMax;
            pane.YAxis.Scale.Min = yMin;
            pane.YAxis.Scale.Max = yMax;

            Save("EyeGraph");
        }

        /// <summary>
        /// Reads the bathtub the scan left in the shared eye arrays, only their first
        /// BATHTUB_POINTS entries. Points with BER 0 are skipped because log10(0) is not a finite
        /// value.
        /// </summary>
        public void DrawBathtub()
        {
            PointPairList bathtub = new PointPairList();
            for (int i = 0; i < BATHTUB_POINTS; i++)
            {
                if (sharedVariables.eyeBERValues[i] != 0)
                    bathtub.Add(sharedVariables.eyeXValues[i], Math.Log10(sharedVariables.eyeBERValues[i]));
            }

            GraphPane pane = ClearPane("Bathtub - Module " + channel, "Phase position", "log10(BER)");
            LineItem curve = pane.AddCurve("", bathtub, Color.Blue, SymbolType.Circle);
            curve.Symbol.Size = 4;
            curve.Symbol.Fill = new Fill(Color.Blue);

            Save("BathGraph");
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Clears every curve and turns auto scaling back on. Without this a bathtub drawn after an
        /// eye would keep the eye's fixed X and Y limits.
        /// </summary>
        GraphPane ClearPane(string title, string xTitle, string yTitle)
        {
            GraphPane pane = graph.GraphPane;
            pane.CurveList.Clear();
            pane.Title.Text = title;
            pane.XAxis.Title.Text = xTitle;
            pane.YAxis.Title.Text = yTitle;
            pane.XAxis.Scale.MinAuto = pane.XAxis.Scale.MaxAuto = true;
            pane.YAxis.Scale.MinAuto = pane.YAxis.Scale.MaxAuto = true;
            return pane;
        }

        /// <summary>
        /// AxisChange recomputes the scales before the image is taken; without it the picture could
        /// show stale axes. The file name is relative, so it lands in the working folder and
        /// replaces the picture of the channel's previous draw.
        /// </summary>
        void Save(string name)
        {
            graph.AxisChange();
            graph.Invalidate();
            graph.Refresh();
            using (Image image = graph.GetImage())
                image.Save("Mod" + channel + name + ".jpg", ImageFormat.Jpeg);
        }

        // ray casting: a point is inside when a ray from it crosses the closed polygon's edges an odd number of times
        internal static bool IsInside(PointD[] polygon, double x, double y)
        {
            // j trails i by one vertex, so every edge is visited once, including the one from the
            // last vertex back to the first.
            bool inside = false;
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                // The first test keeps only edges that straddle the horizontal line through y,
                // which also means the division never has equal end heights. The second test
                // counts a crossing when the edge meets that line to the right of x.
                if ((polygon[i].Y > y) != (polygon[j].Y > y) &&
                    x < (polygon[j].X - polygon[i].X) * (y - polygon[i].Y) / (polygon[j].Y - polygon[i].Y) + polygon[i].X)
                    inside = !inside;
            }
            return inside;
        }
        #endregion
    }
}
