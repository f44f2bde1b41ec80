/*
 * Bins sample points with nonzero Z (kept as BER) into a coarse grid over their X and Y range,
 * labels connected regions of filled and empty cells, and uses the largest filled region to
 * classify the shape as offset left, right or centred and to mark stray samples. ReadEye drives
 * the flow: it builds the points grid, runs ExpolringEyeAreas to label every cell, then calls
 * FindingLargestOneAreaAndMerging. That method groups cells by label into areas, merges sizable
 * filled regions, computes ShiftingToZeroValue, calls CheckifTheEyeIsCenterdVerticaly and zeroes Z
 * of outlying samples in the caller's list. The grid, resolutions, region lists and PotantialLink
 * are instance state rebuilt on each ReadEye call, so CheckifTheEyeIsCenterdVerticaly and
 * FindTheLargsetXLineInTheEye describe the most recent call. Exceptions are logged through
 * SharedVariables when one was supplied and become NotValid or 0.
 */
#region Usings
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZedGraph;
using static IXRORA.SharedVariables;
#endregion

namespace IXRORA
{
    public class EyeClass
    {
        #region Members
        /// <summary>
        /// Used only to log caught exceptions; it is null with the parameterless constructor, and
        /// isSharedVariables keeps every catch block from touching it then.
        /// </summary>
        SharedVariables sharedVariables;

        /// <summary>
        /// Binned grid indexed [row, column], with the row taken from Y and the column from X;
        /// sized (yResolution+1) by (xResolution+1) so the maximum sample lands in the last cell.
        /// </summary>
        EyePoint[,] points;
       
        /// <summary>
        /// Number of cell widths across the X range; the grid has one more column than this.
        /// </summary>
        int xResolution;

        int yResolution;

        /// <summary>
        /// Highest region label. ExpolringEyeAreas increments its own parameter of the same name,
        /// not this field, so FindingLargestOneAreaAndMerging recomputes it from the grid.
        /// </summary>
        int areaIndex;

        /// <summary>
        /// Count of neighbour visits scheduled by ExpolringEyeAreas and not yet processed; when it
        /// falls to zero the current region is complete and the next unexplored cell starts a new
        /// one.
        /// </summary>
        int PotantialLink;

        bool left;

        bool right;

        bool up;
        
        bool down;

        /// <summary>
        /// Fill state of cell [0,0], which decides whether region 0 is a filled or an empty region.
        /// </summary>
        bool isone;

        bool isSharedVariables;

        /// <summary>
        /// Cells grouped by region label, with list index equal to the label; cleared at the start
        /// of ReadEye and filled in FindingLargestOneAreaAndMerging.
        /// </summary>
        List<List<EyePoint>> areas = new List<List<EyePoint>>();
        #endregion

        #region Constructors
        public EyeClass(SharedVariables SharedVariables)
        {
            this.sharedVariables = SharedVariables;
            isSharedVariables = true;
        }

        /// <summary>
        /// Without SharedVariables caught exceptions are not logged; the methods still return their
        /// fallback values (NotValid or 0).
        /// </summary>
        public EyeClass()
        {
            this.sharedVariables = null;
            isSharedVariables = false;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns the offset class and also writes two outputs: the indices of stray samples go
        /// into indexOFpointTobeDeleted_X, with their Z set to 0 inside Points, and the weighted
        /// mean Y goes into ShiftingToZeroValue. On an exception it returns NotValid, and those
        /// outputs may be partly updated.
        /// </summary>
        public EyeVerticalOffset ReadEye(int BoardID, ref PointPairList Points, ref List<int> indexOFpointTobeDeleted_X, ref double ShiftingToZeroValue)
        {
            try
            {
                // The bounding box covers only samples with nonzero Z; zero-Z samples are ignored
                // by every later step.
                double maxX = double.MinValue, maxY = double.MinValue;
                areaIndex = 0;
                double minX = double.MaxValue, minY = double.MaxValue; ;
                double xdif, ydif;
                xdif = 0; ydif = 0;
                // Board 4339 gets a coarser X grid (35 divisions instead of 75); Y always has 25.
                if (BoardID != 4339)
                {
                    xResolution = 75;
                    yResolution = 25;
                }
                else
                {
                    xResolution = 35;
                    yResolution = 25;
                }

                for (int i = 0; i < Points.Count; i++)
                {
                    if (Points[i].Z != 0)
                    {
                        //find Xmax Ymax Xmin Ymin
                        if (Points[i].X > maxX)
                            maxX = Points[i].X;
                        if (Points[i].X < minX)
                            minX = Points[i].X;
                        if (Points[i].Y > maxY)
                            maxY = Points[i].Y;
                        if (Points[i].Y < minY)
                            minY = Points[i].Y;
                    }
                }

                // Cell size per axis. Example: Y from 0 to 50 with 25 divisions gives ydif 2, so Y
                // 13 maps to row 6 and Y 50 maps to row 25, the extra last row.
                xdif = (maxX - minX) / xResolution;
                ydif = (maxY - minY) / yResolution;

                points = new EyePoint[yResolution + 1, xResolution + 1];
                // Every cell starts empty and unexplored before binning; the labelling depends on
                // explord being false everywhere.
                for (int i = 0; i < xResolution + 1; i++)
                {
                    for (int j = 0; j < yResolution + 1; j++)
                    {
                        points[j, i].IsOne = false;
                        points[j, i].explord = false;
                    }
                }

                // Each nonzero sample marks its cell filled. When several samples share a cell, x,
                // y and BER keep the last one seen, while RealPoints collects all of them; the
                // removal step later uses RealPoints to map a cell back to input samples.
                for (int i = 0; i < Points.Count; i++)
                {
                    if (Points[i].Z != 0)
                    {
                        points[(int)(((Points[i].Y - minY) / ydif)), (int)(((Points[i].X - minX) / xdif))].IsOne = true;
                        points[(int)(((Points[i].Y - minY) / ydif)), (int)(((Points[i].X - minX) / xdif))].x = Points[i].X;
                        points[(int)(((Points[i].Y - minY) / ydif)), (int)(((Points[i].X - minX) / xdif))].y = Points[i].Y;
                        points[(int)(((Points[i].Y - minY) / ydif)), (int)(((Points[i].X - minX) / xdif))].BER = Points[i].Z;
                        points[(int)(((Points[i].Y - minY) / ydif)), (int)(((Points[i].X - minX) / xdif))].xResolution = (int)(((Points[i].X - minX) / xdif));
                        points[(int)(((Points[i].Y - minY) / ydif)), (int)(((Points[i].X - minX) / xdif))].yResolution = (int)(((Points[i].Y - minY) / ydif));
                        if (points[(int)(((Points[i].Y - minY) / ydif)), (int)(((Points[i].X - minX) / xdif))].RealPoints == null)
                        {
                            points[(int)(((Points[i].Y - minY) / ydif)), (int)(((Points[i].X - minX) / xdif))].RealPoints = new PointPairList();
                        }
                        points[(int)(((Points[i].Y - minY) / ydif)), (int)(((Points[i].X - minX) / xdif))].RealPoints.Add(Points[i]);
                    }
                }

                // Region 0 is seeded with cell [0,0], and the labelling starts there with one
                // pending visit.
                areaIndex = 0;
                List<EyePoint> eyePoints = new List<EyePoint>();
                areas.Clear();
                areas.Add(eyePoints);
                areas[0].Add(points[0, 0]);
                points[0, 0].areaNumber = 0;
                isone = points[0, 0].IsOne;
                PotantialLink = 1;

                // Labelling must cover every cell before the merge step, which groups cells by
                // areaNumber.
                ExpolringEyeAreas(areaIndex, 0, 0, isone);
                return FindingLargestOneAreaAndMerging(ref Points, ref indexOFpointTobeDeleted_X, BoardID, ref ShiftingToZeroValue);

            }
            catch (Exception ex)
            {
                if (isSharedVariables)
                {
                    sharedVariables.exceptionLog(ex);
                }
                return EyeVerticalOffset.NotValid;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Picks the largest filled region and folds in filled regions at least a fifth its size.
        /// It then derives ShiftingToZeroValue and the offset class, and clears Z for samples of
        /// other filled regions that lie outside the merged region's envelope.
        /// </summary>
        EyeVerticalOffset FindingLargestOneAreaAndMerging(ref PointPairList Points, ref List<int> indexOFpointTobeDeleted_X, int BoardID, ref double ShiftingToZeroValue)
        {
            try
            {
                EyeVerticalOffset eyeVerticalOffset;




                List<int> areasMergeIndecies = new List<int>();

                int OneAreasMaxNumber = 0;

                // The highest label present in the grid decides how many lists areas needs.
                areaIndex = 0;
                for (int i = 0; i <= yResolution; i++)
                {
                    for (int j = 0; j <= xResolution; j++)
                    {
                        if (points[i, j].areaNumber > areaIndex)
                            areaIndex = points[i, j].areaNumber;
                    }
                }
                // areas already holds list 0 from ReadEye, so adding areaIndex lists gives one
                // list for each label 0..areaIndex.
                for (int i = 0; i < areaIndex; i++)
                {
                    List<EyePoint> eyesList = new List<EyePoint>();
                    areas.Add(eyesList);
                }

                for (int i = 0; i <= yResolution; i++)
                {
                    for (int j = 0; j <= xResolution; j++)
                    {
                        areas[points[i, j].areaNumber].Add(points[i, j]);
                    }
                }


                // A region's fill state is read from its first cell, since labelling only joins
                // cells of equal IsOne. The first filled region is the initial pick, and a later
                // one replaces it only when strictly larger, so ties keep the lower label; with no
                // filled region, label 0 is used.
                bool frist = false;
                //finding largest one area
                for (int i = 0; i <= areaIndex; i++)
                {
                    if (areas[i][0].IsOne == true)
                    {
                        if (frist == false)
                        {
                            frist = true;

                            OneAreasMaxNumber = i;
                        }
                        else if (areas[i].Count() > areas[OneAreasMaxNumber].Count())
                        {
                            OneAreasMaxNumber = i;

                            areasMergeIndecies.Add(i);
                        }
                    }
                }




                List<int> AchievedAreasMergeIndecies = new List<int>();



                //Do I have to merge areas?
                int AreaSizetohavetoBeMerged = areas[OneAreasMaxNumber].Count();
                // The threshold uses integer division of the largest size: 200 cells gives 40, so
                // a filled region of 40 or more cells is appended. The threshold is fixed before
                // any appending. Appended cells keep their own areaNumber, so
                // CheckifTheEyeIsCenterdVerticaly, which selects by label, still sees only the
                // original region.
                for (int i = 0; i < areas.Count; i++)
                {
                    if (areas[i][0].IsOne == true && i != OneAreasMaxNumber)
                    {

                        if (areas[i].Count() >= AreaSizetohavetoBeMerged / 5)
                        {
                            AchievedAreasMergeIndecies.Add(i);
                            for (int j = 0; j < areas[i].Count(); j++)
                            {
                                areas[OneAreasMaxNumber].Add(areas[i][j]);
                            }
                        }
                    }
                }

                // Holds the merged region in real coordinates, with each cell weighted by BerLevel
                // of its BER; YaffectedByDensity is that weight times the cell's y, ready for a
                // weighted mean.
                EyeboundPoint[,] boundpoints = new EyeboundPoint[yResolution + 1, xResolution + 1];

                for (int i = 0; i < areas[OneAreasMaxNumber].Count(); i++)
                {
                    boundpoints[areas[OneAreasMaxNumber][i].yResolution, areas[OneAreasMaxNumber][i].xResolution].IsOne = true;
                    boundpoints[areas[OneAreasMaxNumber][i].yResolution, areas[OneAreasMaxNumber][i].xResolution].areaNumber = OneAreasMaxNumber;
                    boundpoints[areas[OneAreasMaxNumber][i].yResolution, areas[OneAreasMaxNumber][i].xResolution].x = areas[OneAreasMaxNumber][i].x;
                    boundpoints[areas[OneAreasMaxNumber][i].yResolution, areas[OneAreasMaxNumber][i].xResolution].y = areas[OneAreasMaxNumber][i].y;
                    boundpoints[areas[OneAreasMaxNumber][i].yResolution, areas[OneAreasMaxNumber][i].xResolution].BER = areas[OneAreasMaxNumber][i].BER;
                    boundpoints[areas[OneAreasMaxNumber][i].yResolution, areas[OneAreasMaxNumber][i].xResolution].Density = BerLevel(areas[OneAreasMaxNumber][i].BER);
                    boundpoints[areas[OneAreasMaxNumber][i].yResolution, areas[OneAreasMaxNumber][i].xResolution].YaffectedByDensity
                        = boundpoints[areas[OneAreasMaxNumber][i].yResolution, areas[OneAreasMaxNumber][i].xResolution].Density
                        * boundpoints[areas[OneAreasMaxNumber][i].yResolution, areas[OneAreasMaxNumber][i].xResolution].y;
                }

                #region calculate Shifting to zero value
                List<List<EyeboundPoint>> echZeroEyes = new List<List<EyeboundPoint>>();


                // For each grid row, collect the merged-region cells whose BER is nonzero.
                for (int i = 0; i <= yResolution; i++)
                {
                    List<EyeboundPoint> eyeboundPoints = new List<EyeboundPoint>();
                    for (int j = 0; j <= xResolution; j++)
                    {
                        if (boundpoints[i, j].BER != 0)
                        {
                            eyeboundPoints.Add(boundpoints[i, j]);
                        }
                    }
                    echZeroEyes.Add(eyeboundPoints);
                }

                double ChangingTheSensorTobeZerotoAvoidYshit = 0;
                double sumDensity = 0;


                List<double> avges = new List<double>();
                // For each non-empty row, take the density-weighted mean of y: cells with y=1.0
                // and weight 3 and y=2.0 and weight 6 give (3+12)/9 ≈ 1.67. A row whose weights
                // are all zero gives NaN.
                for (int i = 0; i < echZeroEyes.Count(); i++)
                {
                    ChangingTheSensorTobeZerotoAvoidYshit = 0;
                    sumDensity = 0;
                    if (echZeroEyes[i].Count() != 0)
                    {
                        for (int j = 0; j < echZeroEyes[i].Count(); j++)
                        {
                            ChangingTheSensorTobeZerotoAvoidYshit += echZeroEyes[i][j].YaffectedByDensity;
                            sumDensity += echZeroEyes[i][j].Density;

                        }
                        avges.Add(ChangingTheSensorTobeZerotoAvoidYshit / sumDensity);
                    }
                }

                // ShiftingToZeroValue is the plain mean of those row means; with no non-empty row
                // the division is 0/0 and the result is NaN.
                double sumOfAvgofzero = 0;
                for (int i = 0; i < avges.Count(); i++)
                {
                    sumOfAvgofzero += avges[i];
                }

                sumOfAvgofzero /= avges.Count();
                ShiftingToZeroValue = sumOfAvgofzero;
                #endregion


                eyeVerticalOffset = CheckifTheEyeIsCenterdVerticaly(OneAreasMaxNumber, areas[OneAreasMaxNumber]);

                PointPairList BigestCicleIncideces = new PointPairList();

                #region BoundedEye
                // Bounded stores the merged region again, but with x and y set to the cell's
                // column and row indices rather than real coordinates, so the envelope below is in
                // grid units.
                EyeboundPoint[,] Bounded = new EyeboundPoint[yResolution + 1, xResolution + 1];
                EyeboundPoint[,] ConvertedToAOne = new EyeboundPoint[yResolution + 1, xResolution + 1];
                double maxY1 = Double.MaxValue, maxY2 = 0;
                for (int i = 0; i < areas[OneAreasMaxNumber].Count(); i++)
                {
                    Bounded[areas[OneAreasMaxNumber][i].yResolution, areas[OneAreasMaxNumber][i].xResolution].IsOne = true;
                    Bounded[areas[OneAreasMaxNumber][i].yResolution, areas[OneAreasMaxNumber][i].xResolution].areaNumber = OneAreasMaxNumber;
                    Bounded[areas[OneAreasMaxNumber][i].yResolution, areas[OneAreasMaxNumber][i].xResolution].x = areas[OneAreasMaxNumber][i].xResolution;
                    Bounded[areas[OneAreasMaxNumber][i].yResolution, areas[OneAreasMaxNumber][i].xResolution].y = areas[OneAreasMaxNumber][i].yResolution;
                    Bounded[areas[OneAreasMaxNumber][i].yResolution, areas[OneAreasMaxNumber][i].xResolution].BER = areas[OneAreasMaxNumber][i].BER;
                }

                // For each column, eyeboundLevels holds the topmost (lowest row) and bottommost
                // filled cell, and ConvertedToAOne keeps only these edge cells. Any exception in
                // this scan is swallowed and the bounds gathered so far are kept.
                EyeboundLevel[] eyeboundLevels = new EyeboundLevel[xResolution + 1];
                int Xsmallest = 0, Ysmallest = 0, Xbiggest = 0, Ybiggest = 0;
                try
                {
                    for (int x = 0; x <= xResolution; x++)
                    {
                        bool start = false, end = false;
                        for (int y = 0; y <= yResolution; y++)
                        {
                            if (Bounded[y, x].IsOne == true && start == false)
                            {
                                start = true;
                                ConvertedToAOne[y, x] = Bounded[y, x];
                                eyeboundLevels[x].xSart = Bounded[y, x].x;
                                eyeboundLevels[x].ySart = Bounded[y, x].y;
                                Xsmallest = x;
                                Ysmallest = y;

                                break;
                            }
                        }

                        for (int y = yResolution; y >= 0; y--)
                        {
                            if (Bounded[y, x].IsOne == true && end == false)
                            {
                                end = true;
                                ConvertedToAOne[y, x] = Bounded[y, x];
                                eyeboundLevels[x].xEnd = Bounded[y, x].x;
                                eyeboundLevels[x].yEnd = Bounded[y, x].y;
                                Xbiggest = x;
                                Ybiggest = y;
                                break;
                            }
                        }
                        // An empty column copies the last column that had a filled cell into the
                        // column after it, with x+1 and without setting IsOne. The envelope values
                        // carry forward while the row-range scan below ignores them. A run of
                        // empty columns fills only the first of them; the others keep default
                        // bounds of 0 and 0.
                        if (start == false)
                        {
                            ConvertedToAOne[Ysmallest, Xsmallest + 1].y = Bounded[Ysmallest, Xsmallest].y;
                            ConvertedToAOne[Ysmallest, Xsmallest + 1].x = Bounded[Ysmallest, Xsmallest].x + 1;
                            eyeboundLevels[Xsmallest + 1].xSart = Bounded[Ysmallest, Xsmallest].x + 1;
                            eyeboundLevels[Xsmallest + 1].ySart = Bounded[Ysmallest, Xsmallest].y;
                        }

                        if (end == false)
                        {
                            ConvertedToAOne[Ybiggest, Xbiggest + 1].y = Bounded[Ybiggest, Xbiggest].y;
                            ConvertedToAOne[Ybiggest, Xbiggest + 1].x = Bounded[Ybiggest, Xbiggest].x + 1;
                            eyeboundLevels[Xbiggest + 1].xEnd = Bounded[Ybiggest, Xbiggest].x + 1;
                            eyeboundLevels[Xbiggest + 1].yEnd = Bounded[Ybiggest, Xbiggest].y;
                        }


                    }
                }
                catch (Exception)
                {
                }

                // maxY1 and maxY2 end as the lowest and highest row index of the edge cells, which
                // is the vertical extent of the merged region in grid rows; with no filled cell
                // they stay at Double.MaxValue and 0.
                for (int i = 0; i <= yResolution; i++)
                {
                    for (int j = 0; j <= xResolution; j++)
                    {
                        if (ConvertedToAOne[i, j].IsOne == true)
                        {
                            if (ConvertedToAOne[i, j].y < maxY1)
                                maxY1 = ConvertedToAOne[i, j].y;

                            if (ConvertedToAOne[i, j].y > maxY2)
                                maxY2 = ConvertedToAOne[i, j].y;
                        }
                    }
                }
                #endregion


                #region remov extra point
                // A cell of another filled region is dropped when its row lies outside
                // maxY1..maxY2 or outside its own column's ySart..yEnd; cells inside the envelope
                // are kept. In a column with default bounds 0..0, any such cell above row 0 is
                // dropped.
                PointPairList pointsToRemove = new PointPairList();
                for (int i = 0; i < areas.Count(); i++)
                {

                    if (areas[i][0].IsOne == true && i != OneAreasMaxNumber)
                    {
                        for (int j = 0; j < areas[i].Count(); j++)
                        {
                            if (areas[i][j].yResolution < maxY1)
                            {
                                pointsToRemove.Add(areas[i][j].RealPoints);
                            }
                            else if (areas[i][j].yResolution > maxY2)
                            {
                                pointsToRemove.Add(areas[i][j].RealPoints);
                            }
                            else if (eyeboundLevels[areas[i][j].xResolution].ySart > areas[i][j].yResolution || eyeboundLevels[areas[i][j].xResolution].yEnd < areas[i][j].yResolution)
                            {
                                pointsToRemove.Add(areas[i][j].RealPoints);
                            }



                        }
                    }
                }

                // The output list is replaced, not appended to.
                indexOFpointTobeDeleted_X = new List<int>();

                // Samples are matched by exact X and Y. Each match records its index and sets Z to
                // 0 on that PointPair in the caller's list. An index is added once for each
                // matching queued sample, so it can repeat.
                for (int i = 0; i < Points.Count(); i++)
                {
                    for (int j = 0; j < pointsToRemove.Count(); j++)
                    {
                        if (Points[i].X == pointsToRemove[j].X && Points[i].Y == pointsToRemove[j].Y)
                        {
                            indexOFpointTobeDeleted_X.Add(i);
                            Points[i].Z = 0;
                        }
                    }
                }
                #endregion

                return eyeVerticalOffset;
            }
            catch (Exception ex)
            {
                if (isSharedVariables)
                {
                    sharedVariables.exceptionLog(ex);
                }
                return EyeVerticalOffset.NotValid;
            }
        }
        /// <summary>
        /// Counts the multiplications by 10 needed to bring BER to at least 1, which is the number
        /// of decimal places down to its first significant digit: 0.0003 gives 4 and 0.05 gives 2.
        /// Values of 1 or more, zero and negatives give 0.
        /// </summary>
        public int BerLevel(double BER)
        {
            int Berlevel = 0;


            while (BER > 0 && Math.Floor(BER) < 1)
            {
                BER *= 10;
                Berlevel++;

            }

            return Berlevel;
        }
        /// <summary>
        /// Compares the unbroken columns at the two edges of the chosen region to name the side the
        /// shape is offset to. It reads the grid and resolutions left by the last ReadEye call.
        /// </summary>
        public EyeVerticalOffset CheckifTheEyeIsCenterdVerticaly(int OneAreasMaxNumber, List<EyePoint> MainArea)
        {
            // For each column below xResolution, lists the rows (below yResolution) whose label is
            // OneAreasMaxNumber, in ascending order; cells merged in from other regions keep their
            // own label and are not included.
            List<List<PointPair>> ysPoints = new List<List<PointPair>>();

            PointPair temporary = new PointPair();

            for (int i = 0; i < xResolution; i++)//in this case it is irrelevant that i= xResolution or i=< xResolution "read in the description"
            {
                List<PointPair> yPoints = new List<PointPair>();
                ysPoints.Add(yPoints);
                for (int j = 0; j < yResolution; j++)
                {
                    if (points[j, i].areaNumber == OneAreasMaxNumber)
                    {
                        temporary.X = i;
                        temporary.Y = j;

                        // i do not check the lenght to null beacause it could not be that! "we are going through the biggest one area !
                        ysPoints[ysPoints.Count() - 1].Add(temporary.Clone());
                    }
                }

            }

            List<double> listOFnum = new List<double>();

            List<int> listOFindex = new List<int>();
            double max = 0;

            // listOFnum holds each column's largest gap between consecutive region rows: 0 for at
            // most one cell, 1 for an unbroken run, more than 1 when the column has a hole.
            // Unbroken columns are listed in listOFindex.
            for (int i = 0; i < ysPoints.Count(); i++)
            {
                max = 0;
                for (int j = 1; j < ysPoints[i].Count(); j++)
                {
                    double y2 = ysPoints[i][j].Y - ysPoints[i][j - 1].Y;
                    if (y2 > max)
                        max = y2;
                }
                listOFnum.Add(max);
                if (max == 1)
                {

                    listOFindex.Add(i);

                }
            }

            // The height in rows (last minus first) of each unbroken column, from left to right.
            List<double> difrencesYOnes = new List<double>();

            for (int i = 0; i < listOFindex.Count(); i++)
            {
                double y1 = 0, y2 = 0;
                y1 = ysPoints[listOFindex[i]][0].Y;
                y2 = ysPoints[listOFindex[i]][ysPoints[listOFindex[i]].Count() - 1].Y;
                difrencesYOnes.Add(y2 - y1);
            }


            // y1Count counts unbroken columns from the left edge until the first column with a
            // hole or the middle; y2Count does the same from the right edge. Empty columns are
            // skipped without stopping the count.
            int y1Count = 0, y2Count = 0;

            for (int i = 0; i < xResolution / 2; i++)
            {
                if (listOFnum[i] > 1)
                {
                    break;
                }

                if (listOFnum[i] != 0)
                {
                    y1Count++;
                }
            }


            for (int i = xResolution - 1; i >= xResolution / 2; i--)
            {
                if (listOFnum[i] > 1)
                {
                    break;
                }

                if (listOFnum[i] != 0)
                {
                    y2Count++;
                }
            }

            // When only one side has unbroken columns, that side is the result; when neither has
            // any, the result is NotValid.
            if (y1Count == 0 && y2Count != 0)
                return EyeVerticalOffset.Right;
            else if (y1Count != 0 && y2Count == 0)
                return EyeVerticalOffset.left;
            else if (y1Count != 0 && y2Count != 0)
            {
                // With both sides present, dif is the truncated height difference of the leftmost
                // and rightmost unbroken columns. Example: y1Count 5, y2Count 3 and heights 12 and
                // 9 give dif 3, so the result is Centerleft. A dif of 4 or more names the side
                // outright, a dif under 2 gives Center, and equal counts give Center.
                int dif = (int)Math.Abs(difrencesYOnes[0] - difrencesYOnes[difrencesYOnes.Count() - 1]);
                if (y1Count > y2Count)
                {
                    if (dif >= 4)
                    {

                        return EyeVerticalOffset.left;
                    }
                    else if (dif < 2)
                    {

                        return EyeVerticalOffset.Center;
                    }
                    return EyeVerticalOffset.Centerleft;
                }
                else if (y1Count < y2Count)
                {
                    if (dif >= 4)
                    {

                        return EyeVerticalOffset.Right;
                    }
                    else if (dif < 2)
                    {

                        return EyeVerticalOffset.Center;
                    }
                    return EyeVerticalOffset.CenterRight;
                }
                return EyeVerticalOffset.Center;
            }

            return EyeVerticalOffset.NotValid;
        }

        /// <summary>
        /// Finds the rows of the chosen region with the widest horizontal gap and returns the mean
        /// real y of their first cells. It returns 0 when no row qualifies or on an exception, and
        /// it reads the grid of the last ReadEye call.
        /// </summary>
        public double FindTheLargsetXLineInTheEye(int OneAreasMaxNumber, List<EyePoint> MainArea)
        {

            try
            {
                #region starting
                // For each row below yResolution, lists the region's cells in columns below
                // xResolution, from left to right.
                List<List<EyePoint>> Alleyes = new List<List<EyePoint>>();

                for (int i = 0; i < yResolution; i++)
                {
                    List<EyePoint> yeyes = new List<EyePoint>();
                    Alleyes.Add(yeyes);
                    for (int j = 0; j < xResolution; j++)
                    {
                        if (points[i, j].areaNumber == OneAreasMaxNumber)
                        {
                            // i do not check the lenght to null beacause it could not be that! "we are going through the biggest one area !
                            Alleyes[Alleyes.Count() - 1].Add(points[i, j]);
                        }
                    }

                }

                // biggest is the widest gap in real X between neighbouring cells of one row, and
                // index is the first row that reaches it.
                double biggest = 0;
                int index = 0;

                for (int i = 0; i < Alleyes.Count(); i++)
                {
                    for (int j = 1; j < Alleyes[i].Count(); j++)
                    {
                        double x2 = Alleyes[i][j].x - Alleyes[i][j - 1].x;
                        if (x2 > biggest)
                        {
                            biggest = x2;
                            index = i;
                        }
                    }
                }

                List<double> selectedEyedsbiggest = new List<double>();
                List<int> selectedEyedsIndxe = new List<int>();
                // A row qualifies when it has at most three more cells than the widest-gap row and
                // its own widest gap is within a tenth of biggest: with biggest 10, gaps strictly
                // between 9 and 11 pass. With biggest 0 no row passes and the result is 0.
                for (int i = 0; i < Alleyes.Count(); i++)
                {
                    if ((Alleyes[i].Count() == Alleyes[index].Count()) || (Alleyes[i].Count() - 3 <= Alleyes[index].Count()))
                    {
                        double mx = 0;

                        for (int j = 1; j < Alleyes[i].Count(); j++)
                        {
                            double x22 = Alleyes[i][j].x - Alleyes[i][j - 1].x;

                            if (x22 > mx)
                            {
                                mx = x22;
                            }
                        }
                        if (Math.Abs(mx - biggest) < biggest / 10)
                        {
                            selectedEyedsbiggest.Add(mx);
                            selectedEyedsIndxe.Add(i);
                        }
                    }
                }
                #endregion




                if (selectedEyedsIndxe.Count() != 0)
                {
                    // Averages the real y of each selected row's first cell.
                    double meanofY = 0;
                    for (int i = 0; i < selectedEyedsbiggest.Count(); i++)
                    {
                        meanofY += Alleyes[selectedEyedsIndxe[i]][0].y;
                    }

                    meanofY /= selectedEyedsbiggest.Count();

                    return meanofY;
                }
                else
                {
                    return 0;
                }





            }
            catch (Exception ex)
            {
                if (isSharedVariables)
                {
                    sharedVariables.exceptionLog(ex);
                }
                return 0;
            }
        }

        /// <summary>
        /// A recursive four-neighbour flood fill that gives the label areaIndex to every cell
        /// connected to (Xindex, Yindex) with the same IsOne. When nothing is pending it starts the
        /// next label at an unexplored cell. The parameter areaIndex shadows the field, so label
        /// increments stay inside this recursion.
        /// </summary>
        public void ExpolringEyeAreas(int areaIndex, int Xindex, int Yindex, bool ISOne)
        {

            try
            {

                bool right = false, left = false, up = false, down = false;


                // A first visit claims the cell, uses up one pending visit and labels the cell.
                if (PotantialLink != 0 && !points[Yindex, Xindex].explord)
                {
                    PotantialLink--;

                    points[Yindex, Xindex].explord = true;
                    points[Yindex, Xindex].areaNumber = areaIndex;


                    // Each unexplored neighbour with the same fill state adds one pending visit
                    // and is flagged on the cell; up means row+1, which is larger Y. Two cells can
                    // schedule the same neighbour before either visit runs, and the second visit
                    // then takes the last branch.
                    if (Xindex + 1 <= xResolution)
                    {
                        if ((points[Yindex, Xindex + 1].IsOne == ISOne) && !points[Yindex, Xindex + 1].explord)
                        {
                            PotantialLink++;
                            right = true;
                            points[Yindex, Xindex].right = true;
                        }
                    }

                    if (Xindex - 1 >= 0)
                    {
                        if ((points[Yindex, Xindex - 1].IsOne == ISOne) && !points[Yindex, Xindex - 1].explord)
                        {
                            PotantialLink++;
                            left = true;
                            points[Yindex, Xindex].left = true;
                        }
                    }


                    if (Yindex + 1 <= yResolution)
                    {
                        if ((points[Yindex + 1, Xindex].IsOne == ISOne) && !points[Yindex + 1, Xindex].explord)
                        {
                            PotantialLink++;
                            up = true;
                            points[Yindex, Xindex].up = true;
                        }
                    }

                    if (Yindex - 1 >= 0)
                    {
                        if ((points[Yindex - 1, Xindex].IsOne == ISOne) && !points[Yindex - 1, Xindex].explord)
                        {
                            PotantialLink++;
                            down = true;
                            points[Yindex, Xindex].down = true;
                        }
                    }

                    // Neighbours are visited depth first in the order right, left, up, down.
                    if (right)
                    {
                        ExpolringEyeAreas(areaIndex, Xindex + 1, Yindex, ISOne);
                    }
                    if (left)
                    {
                        ExpolringEyeAreas(areaIndex, Xindex - 1, Yindex, ISOne);
                    }
                    if (up)
                    {
                        ExpolringEyeAreas(areaIndex, Xindex, Yindex + 1, ISOne);
                    }
                    if (down)
                    {
                        ExpolringEyeAreas(areaIndex, Xindex, Yindex - 1, ISOne);
                    }

                    // With nothing pending the region is closed, so the scan takes the first
                    // unexplored cell, gives it the next label and explores from it.
                    if (PotantialLink == 0)
                    {
                        for (int i = 0; i <= yResolution; i++)
                        {
                            for (int j = 0; j <= xResolution; j++)
                            {
                                if (points[i, j].explord == false)
                                {
                                    ISOne = points[i, j].IsOne;
                                    PotantialLink = 1;
                                    areaIndex++;
                                    ExpolringEyeAreas(areaIndex, j, i, ISOne);
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (PotantialLink == 0)
                {

                    // Reached when no visit is pending, and also moves on to the next unexplored
                    // cell with a new label.
                    for (int i = 0; i <= yResolution; i++)
                    {
                        for (int j = 0; j <= xResolution; j++)
                        {
                            if (points[i, j].explord == false)
                            {
                                ISOne = points[i, j].IsOne;
                                PotantialLink = 1;
                                areaIndex++;
                                ExpolringEyeAreas(areaIndex, j, i, ISOne);
                                break;
                            }
                        }
                    }

                }
                else
                {
                    // A repeat visit to an explored cell only uses up the pending count it was
                    // scheduled with.
                    PotantialLink--;
                }


            }
            catch (Exception ex)
            {
                if (isSharedVariables)
                {
                    sharedVariables.exceptionLog(ex);
                }
            }

        }
        #endregion
    }
}
