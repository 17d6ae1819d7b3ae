using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.Graphics.Utilities;

namespace SpinFire.Graphics.Models.Widgets.Rulers
{
    using HPS;

    /*! 
     * \brief Abstract base for a horizontal or vertical set of rulers.
     */
    public abstract class RulerModel
    {
        #region Constants

        /*! 
         * \brief An over-simplified Epsilon for comparing doubles.
         * \remarks 9.999999960041972e-13
         */
        public const double Epsilon = 0.0000000000009999999960041972;

        /*! 
         * \brief The thickness of the various lines created by the Ruler.
         */
        public const float LineWeight = 1.1f;

        /*! 
         * \brief The width of the Rulers in pixels.
         */
        public const float RulerSize = 25.0f;

        /*! 
         * \brief This value is used to determine if the number is shown in a non-scientific format.
         */
        public const int ScientificNotationPoint = 99999999;

        /*! 
         * \brief The size of the smallest marker on the ruler, in world units relative to the size of the ruler.
         */
        public const float SmallestTickLength = 0.3333f;

        /*! 
         * \brief The fraction of world space that text can occupy in the Ruler.
         * \remarks This value prevents text from enlarging to an unreasonable size.
         */
        public const float MaximumTextWidth = 0.2f;

        /*! 
         * \brief The Ruler sub-window space coordinate that represents world space coordinate 0.
         */
        public const float RulerBottom = -.99f;

        #endregion

        #region Private fields

        private readonly SegmentKey text;

        private readonly SegmentKey orthographicPortion;

        private readonly SegmentKey tickmarks;

        private readonly bool isHorizontal;

        protected readonly GraphicsView GraphicsView;

        private double maxCharacterWidth;

        #endregion

        #region Private methods

        /*! 
         * \brief Calculates the appropriate numeric format for display on the rulers.
         * \remarks
         * Numbers greater than ScientificNotationPoint will be in scientific notation.
         * Numbers greater than one will have one digit after the decimal place.
         * Numbers up to one and greater than .01 will have two digits after the decimal place.
         * Numbers up to .01 and greater than .001 will have three digits after the decimal place.
         * Numbers up to .001 and greater than .0001 will have four digits after the decimal place.
         * Smaller numbers will be in scientific notation.
         * \param number The distance between two markings on the ruler.
         * \return A string that represents the number if it was printed on the ruler.
         */
        private static string GetStringFormat(double number)
        {
            // Beyond ScientificNotationPoint, and below 1e-4, numbers use e3 format. In between,
            // the decimal places grow as the spacing shrinks. Epsilon keeps exact powers of ten,
            // such as 0.01, in the coarser band.
            if (Math.Abs(number) > ScientificNotationPoint)
            {
                return "e3";
            }
            if (number + Epsilon > 1.0)
            {
                return "N1";
            }
            if (Math.Log10(number) + Epsilon > -2.0)
            {
                return "N2";
            }
            if (Math.Log10(number) + Epsilon > -3.0)
            {
                return "N3";
            }
            if (Math.Log10(number) + Epsilon > -4.0)
            {
                return "N4";
            }

            return "e3";
        }

        private static string GetTickString(float number, double minor, string format)
        {
            // When labels are 1 or more apart and fit without scientific notation, they are shown
            // as plain integers.
            var rounded = (long)Math.Round(number);
            if (Math.Abs(rounded) <= ScientificNotationPoint && Math.Abs(minor) >= 1)
            {
                return rounded.ToString();
            }

            return number.ToString(format);
        }


        /// <summary>
        /// Uses the first nonzero gap between ticks and prepends one point one gap before the first
        /// tick, plus a copy of the first tick. This extends the baseline leftward. Nothing is
        /// added if the list has fewer than two points or all points coincide.
        /// </summary>
        private static void AddEndingPoints(List<Point> heights)
        {
            float spacing = 0;
            for (int i = 1; i < heights.Count; i++)
            {
                spacing = Math.Max(heights[i].x - heights[i - 1].x, spacing);
                if (spacing > Epsilon)
                {
                    break;
                }
            }

            if (spacing > Epsilon)
            {
                float x = heights[0].x;

                var newPoint = new Point(x - spacing, RulerBottom, 0);
                heights.Insert(0, newPoint);

                newPoint = new Point(x, RulerBottom, 0);
                heights.Insert(1, newPoint);
            }
        }

        /*! 
         * \brief Generates the list of values and locations of markings to display on the ruler.
         * \param ranges [out] The location and values of all markings on the ruler.
         * \param start The scale from model values to ruler coordinates.
         * \param end The offset of the ruler coordinates.
         * \param minor The value of the first marking.
         * \param extraDecimalPlace The value at which no more markings are created.
         * \param wholeNumberMultiplier The factor that turned the values into whole numbers.
         * \param conversionToModelUnit The factor that converted the values into the model unit.
         * \param multiplier Ten times the distance between two markings.
         */
        private static void GenerateUnitRange(List<KeyValuePair<float, float>> ranges, double start, double end, float minor, float extraDecimalPlace, float wholeNumberMultiplier, float conversionToModelUnit, long multiplier)
        {
            // Emits a tick every multiplier/10 values until extraDecimalPlace. Each position is
            // the scale times the value, with the whole-number and unit factors undone, plus the
            // offset.
            while (minor < extraDecimalPlace)
            {
                var tempMinor = minor;
                var distance = (start / wholeNumberMultiplier * tempMinor) / conversionToModelUnit + end;
                ranges.Add(new KeyValuePair<float, float>((float)distance, tempMinor / wholeNumberMultiplier));

                minor += multiplier / 10.0f;
            }
        }


        /*! 
         * \brief Converts a set of values and locations of markings into a set of points for the ruler.
         * \param heights The location and values of all markings on the ruler.
         * \param text [out] The strings to display on the ruler.
         * \param limit The distance between major markings, used to choose the number format.
         * \return A list of points that represent the ticks on the ruler.
         */
        private static List<Point> ConvertToHeights(List<KeyValuePair<float, float>> heights, List<KeyValuePair<Point, string>> text, float limit)
        {

            var finalHeights = new List<Point>();
            double epsilon = limit;
            string stringFormat = GetStringFormat(epsilon);

            for (int i = 0; i < heights.Count; i++)
            {
                float ypos = heights[i].Key;
                float tickHeight = SmallestTickLength;
                

                // Every tenth tick is tallest and labelled, every fifth is middle height, and the
                // rest are smallest. Counting starts from index 0 of the generated range.
                if (i % 10 == 0)
                {
                    tickHeight = 3 * SmallestTickLength;
                    string name = GetTickString(heights[i].Value, epsilon, stringFormat);

                    text.Add(new KeyValuePair<Point, string>(new Point(ypos, 0.1f, 0), name));

                }
                else if (i % 5 == 0)
                {
                    tickHeight = 2 * SmallestTickLength;
                }

                // Each tick goes down, up and back down, so a single polyline draws both the
                // baseline and every tick.
                finalHeights.Add(new Point(ypos, RulerBottom, 0));
                finalHeights.Add(new Point(ypos, RulerBottom + tickHeight, 0));
                finalHeights.Add(new Point(ypos, RulerBottom, 0));


            }

            return finalHeights;
        }

        /*! 
         * \brief Removes everything from the list of data that would not be visible from within the ruler.
         * \param text [in, out] The strings to display on the ruler.
         * \param heights [in,out] The location and values of all markings on the ruler.
         */
        private void ReduceToOnlyKeepVisibleElements(List<Point> heights, List<KeyValuePair<Point, string>> text)
        {
            double scaling = GetScaling();
            // The left bound is pulled in by the ruler width expressed in ruler units. The right
            // bound allows 2% overshoot.
            double rulerMargin = scaling * RulerSize / GraphicsView.Width;

            float max = (float)scaling * 1.02f;
            float min = (float)(max - rulerMargin) * -1;

            var heightsToDelete = heights.Where(p => p.x > max || p.x < min).ToList();
            foreach (var t in heightsToDelete)
            {
                heights.Remove(t);
            }

            AddEndingPoints(heights);


            // Character width is measured once from the first label and cached in
            // maxCharacterWidth. If the text is too wide, or its extent cannot be computed, the
            // labels are left unfiltered.
            if (text.Count > 0 && maxCharacterWidth < 1e-12)
            {
                var str = text[0].Value;

                float textWidth;
                float textHeight;

                if (GraphicsView.KeyPath.ComputeTextExtent(str, out textWidth, out textHeight))
                {
                    if (textWidth > RulerModel.MaximumTextWidth)
                    {
                        return;
                    }

                    double modTextWidth = (GetScaling() * textWidth) / 2.0;
                    maxCharacterWidth = modTextWidth / str.Length;
                }
                else
                {
                    return;
                }
            }

            // Iterates backwards so removals do not shift the items still to be visited. A label
            // is dropped if its half-width would cross the ruler edge.
            for (var i = text.Count - 1; i >= 0; i--)
            {
                var t = text[i];
                double sizeOfMarker = maxCharacterWidth * t.Value.Length;

                if ((Math.Abs(t.Key.x) + sizeOfMarker) > GetScaling())
                {
                    text.Remove(t);
                }
            }
        }


        private void GetExpandedRange(out List<KeyValuePair<float, float>> unitRanges,float end, float start, double minimum, double maximum, float majorDivision, bool isPositiveSide)
        {
            // Values are converted to the grid unit first, then multiplied by 10 until
            // majorDivision is at least 1, so the tick stepping works on whole numbers.
            float scale = GetRangeConversionForTheModelUnit(ref start, ref end);
            float number = GetWholeNumberMultiplier(ref start, ref end, 1, majorDivision);
            majorDivision *= number;
            var multiplier = (long)Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(end - start))));
            // If the span is under 1, the step is 1. Otherwise the magnitude estimate is discarded
            // and the rounded major division is used.
            multiplier = multiplier < 1 ? 1 : (long)Math.Round(majorDivision);

            unitRanges = new List<KeyValuePair<float, float>>();
            float actualStart, actualEnd;

            if (isPositiveSide)
            {
                long actualEndForPositiveSide = (long)Math.Ceiling(end);
                // Snaps the start down to a multiple of the step and pads one step on each side,
                // so ticks cover the visible range.
                actualStart = (long)(Math.Floor(start) / multiplier) * multiplier - multiplier;
                actualEnd = actualEndForPositiveSide + multiplier;
                GenerateUnitRange(unitRanges, minimum, maximum, actualStart, actualEnd, number, scale, multiplier);
            }
            else
            {
                long actualStartForNegativeSide = (long)Math.Floor(end) / multiplier * multiplier;
                long startValue = (long)Math.Ceiling(start);
                actualStart = actualStartForNegativeSide - multiplier;
                actualEnd = startValue + multiplier;
                GenerateUnitRange(unitRanges, minimum, maximum, actualStart, actualEnd, number, scale, multiplier);
            }
        }

        public float GetRangeConversionForTheModelUnit(ref float start, ref float end)
        {
            GraphicsModel graphicsModel = GraphicsView.GraphicsModel;

            // Uses end as the sample length unless it is about zero, to avoid dividing by zero.
            // This assumes the unit conversion is linear.
            float start2 = Math.Abs(end) < RulerModel.Epsilon ? start : end;
            float conversionToModelUnit =
                (float)graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(start2, graphicsModel.GridRulerUnit) / start2;
            start *= conversionToModelUnit;
            end *= conversionToModelUnit;
            return conversionToModelUnit;
        }

        public static float GetWholeNumberMultiplier(ref float start, ref float end, float limit, float check)
        {
            float multiplier = 1;

            // Example: check 0.25 with limit 1 gives multiplier 10, and start and end are scaled
            // by 10 as well. If check is zero or less this never ends.
            while (check * multiplier < limit)
            {
                end *= 10;
                start *= 10;
                multiplier *= 10;
            }

            return multiplier;
        }
        

        // Get the ranges, the delta between values on the ruler  
        private List<Point> ComputeRangeValues(float start, float end, double minimum, double maximum, float majorDivision, bool isPositiveSide, List<KeyValuePair<Point, string>> text)
        {
            GetExpandedRange(out List<KeyValuePair<float, float>> unitRanges, start,  end, minimum, maximum, majorDivision, isPositiveSide);
            var result = ConvertToHeights(unitRanges, text, majorDivision);

            if (this.isHorizontal)
            {
                ReduceToOnlyKeepVisibleElements(result, text);
            }

            return result;
        }

        private void MarkupRightZeroMarker(List<KeyValuePair<Point, string>> text)
        {
            if (text == null || !text.Any())
            {
                return;
            }

            // The label closest to position zero gets the unit abbreviation appended. This is done
            // for horizontal rulers only.
            int zeroIndex = 0;
            float smallestMarker = Math.Abs(text[zeroIndex].Key.x);

            for (int i = 0; i < text.Count; i++)
            {
                if (Math.Abs(text[i].Key.x) < smallestMarker)
                {
                    smallestMarker = Math.Abs(text[i].Key.x);
                    zeroIndex = i;
                }
            }

            var updatedZero = text[zeroIndex];
            var zeroString = $"{updatedZero.Value} {this.GraphicsView.GraphicsModel.GridRulerUnit.GetAbbreviation()}";
            text[zeroIndex] = new KeyValuePair<Point, string>(updatedZero.Key, zeroString);
        }


        private void GetRangeLimits(out double conversionRatioForRange, float start, float end, out double worldStart, out double worldEnd)
        {
            conversionRatioForRange = GetScaling();

            double relStart = end;
            double relEnd = start;

            var tempStart = (-1 * conversionRatioForRange);
            var tempEnd = conversionRatioForRange;

            // A linear map from value to ruler coordinate: relEnd goes to +scaling and relStart to
            // -scaling. worldStart is the slope and worldEnd is the offset.
            worldStart = (tempEnd - tempStart) / (relEnd - relStart);
            worldEnd = tempEnd - (worldStart * relEnd);

        }

        private List<Point> Update(float start, float end, List<KeyValuePair<Point, string>> text, float majorDivision, bool isPositiveSide)
        {
            double conversionRatioForRange;
            double worldStart;
            double worldEnd;

            GetRangeLimits(out conversionRatioForRange, start, end, out worldStart, out worldEnd);
            var result = ComputeRangeValues(start, end, worldStart, worldEnd, majorDivision, isPositiveSide, text);

            if (this.isHorizontal)
            {
                MarkupRightZeroMarker(text);
            }

            return result;
        }

        #endregion

        #region Protected abstract methods

        /// <summary>
        /// Returns the coordinate in the subwindow's space where x=0.
        /// </summary>
        protected abstract float GetViewOffset();

        #endregion

        #region Public methods

        /*! 
         * \brief Shows or Hides the ruler
         * \param isVisible Shows the ruler if true and hides it if false.
         */
        public void SetVisibility(bool isVisible)
        {
            orthographicPortion.GetVisibilityControl().SetWindows(isVisible);
        }

        /*! 
         * \brief Returns the magnitude of the ruler.
         */
        public double GetScaling()
        {
            // Ruler units per pixel across the ruler, based on view width or height divided by 24.
            return (isHorizontal ? GraphicsView.Width : GraphicsView.Height) / (RulerSize - 1.0); 
        }

        /*! 
         * \brief Returns the visibility of the windows rulers.
         * \return True if the ruler is visible, otherwise false.
         */
        public bool GetVisibility()
        {
            bool isVisible;
            orthographicPortion.GetVisibilityControl().ShowWindows(out isVisible);
            return isVisible;
        }

        /*! 
         * \brief Sets the priority of this set of rulers to control the order of rendering versus another set of rulers or object in the scene.
         * \param priority The value that controls the rendering order of this Ruler.
         */
        public void SetPriority(int priority)
        {
            orthographicPortion.SetPriority(priority);
        }

        /*! 
         * \brief Sets the size of the rulers.
         * \param size The part of the window that will show the ruler.
         * \remarks The size is different from what will actually appear in the window as the ruler does not display when certain conditions are met. For example, if there is no model to measure or the ruler leaves the viewport's space.
         */
        public void SetSubWindowSize(Rectangle size)
        {
            orthographicPortion.GetSubwindowControl().SetSubwindow(size);
        }


        /*! 
         * \brief Returns the size of the ruler in window space.
         * \param size [out] Returns the size of the subwindow assigned to the Ruler.
         * \remarks The size is the space that the ruler could occupy if not elided by other conditions.
         */
        public void GetSubWindowSize(out Rectangle size)
        {
            IntRectangle viewPortInt;
            Subwindow.Type unused;
            orthographicPortion.GetSubwindowControl().ShowSubwindow(out size, out viewPortInt, out unused);
        }

        /*! 
         * \brief Sets the colors of the markings on the ruler and the ruler's background.
         * \param markingsColor The color of the markings and text on the ruler.
         * \param backgroundColor The color behind all markings on the ruler.
         */
        public void SetColors(RGBAColor markingsColor, RGBAColor backgroundColor)
        {
            orthographicPortion.GetMaterialMappingControl().SetWindowColor(backgroundColor)
                                                           .SetTextColor(markingsColor)
                                                           .SetLineColor(markingsColor);
        }

        /// <summary>
        /// Updates the position of the ruler to be on the interval [start, stop], marker major divisions. 
        /// </summary>
        /// <param name="start">Minimum extent</param>
        /// <param name="end">Maximum extend</param>
        /// <param name="majorDivision">Distance at which to sparsely label the ruler.</param>
        /// <param name="isPositive">For horizontal rulers pass true if the interval is positive, otherwise false. For vertical rulers pass true if the interval is [0;end].</param>
        /// <param name="isPlaneX">Pass true if this ruler draws along the y axis, otherwise pass false.</param>
        public void Update(float start, float end, float majorDivision, bool isPositive, bool isPlaneX)
        {
            var text = new List<KeyValuePair<Point, string>>();       
            // start and end are passed in swapped order to the private Update.
            var result = Update(end, start, text, majorDivision, isPositive);

            
            // Flush clears the previous ticks and labels, so each update fully rebuilds the ruler
            // contents.
            tickmarks.Flush();
            tickmarks.InsertLine(result.ToArray());

            this.text.Flush();
            text.ForEach(x => this.text.InsertText(x.Key, x.Value));
        }

        /*! 
         * \brief Releases resources associated with the ruler.
         */
        public void Dispose()
        {
            orthographicPortion.Flush();
            orthographicPortion.Delete();
        }

        #endregion

        #region constructor

        /*! 
         * \brief Initializes and configures a set of rulers.
         * \param graphicsView Reference to the graphics view requesting the Rulers.
         * \param subwindowKit The size of the ruler in the window.
         * \param isHorizontal Determines the orientation of the ruler, horizontal if true and vertical otherwise.
         */
        protected RulerModel(GraphicsView graphicsView, SubwindowKit subwindowKit, bool isHorizontal)
        {
            this.isHorizontal = isHorizontal;
            GraphicsView = graphicsView;

            subwindowKit.SetBackground(Subwindow.Background.SolidColor);

            orthographicPortion = GraphicsView.SegmentKey.Subsegment(isHorizontal ? "PellenixHorizontalRuler" : "PellenixVerticalRuler");
            orthographicPortion.SetSubwindow(subwindowKit);
            orthographicPortion.SetCamera(CameraKit.GetDefault());

            text = orthographicPortion.Subsegment();
            tickmarks = orthographicPortion.Subsegment();

            float extraRotation = isHorizontal ? 180.0f : 90.0f;

            // The 180-degree flip plus 180 or 90 degrees makes one ruler-local x axis serve both
            // the horizontal and the vertical ruler.
            orthographicPortion.GetModellingMatrixControl().Rotate(180, 0, extraRotation);

            orthographicPortion.GetTextAttributeControl()
                               .SetFont(SpinFire.Common.Utilities.ApplicationProperties.DefaultViewFont)
                               .SetAlignment(Text.Alignment.BottomCenter)
                               .SetSize(8.0f, Text.SizeUnits.Pixels)
                               .SetTransform(Text.Transform.Transformable);

            orthographicPortion.GetVisibilityControl().SetEverything(true);
            orthographicPortion.GetVisualEffectsControl().SetPostProcessEffectsEnabled(false);
            orthographicPortion.GetSelectabilityControl().SetEverything(Selectability.Value.Off);

            orthographicPortion.GetLineAttributeControl().SetWeight(LineWeight, Line.SizeUnits.Pixels);

            // A zero value makes the next horizontal update measure the label width again.
            maxCharacterWidth = 0;

        }

        #endregion
    }
}
