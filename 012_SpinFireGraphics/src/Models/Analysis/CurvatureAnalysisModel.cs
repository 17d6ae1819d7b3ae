/*
 * Computes per-vertex curvature for a set of surface shells and shows it as vertex colors on
 * replacement shells in the selected 3D view. Analyze collects the surface items and saves the
 * view's current geometry data. It then wraps that data in curvature-analysis data and, for each
 * shell, reads and optimizes its points and face list and computes curvature. The points, face
 * lists, boundary flags and the two analysis arrays are cached in parallel lists that share the
 * shell's index. Recolor turns the cached values into colors through the color-bar markers, which
 * derive from MinValue and MaxValue, so colors can be refreshed without recomputing curvature.
 * Reset restores the saved geometry data of every touched view and drops the caches, so Analyze
 * must run again before Recolor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using MathNet.Numerics;
using HPS;
using Caliburn.Micro;
using SpinFire.Geometry.Algorithms.Curvature;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.MessageBox;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;
using GeometryData = SpinFire.Graphics.Models.Views.Serialization.GeometryData;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
using Point = HPS.Point;
using ColorUtilities = SpinFire.Graphics.Utilities.ColorUtilities;

namespace SpinFire.Graphics.Models.Analysis
{
    public class CurvatureAnalysisModel : ColorBarAnalysisModel
    {
        #region Fields

        /// <summary>
        /// Backing field for MinValue. GetOverallMinimumMaximumCurvatureForAllShells writes it
        /// directly, which skips the setter's marker updates until InvalidateAnalysisResults runs
        /// at the end of that method.
        /// </summary>
        private double minValue;
        /// <summary>
        /// Backing field for MaxValue. Direct writes also skip the setter's clamp against minValue.
        /// </summary>
        private double maxValue;
        /// <summary>
        /// Surface items of the last Analyze run. Their order fixes the index used in every
        /// parallel list below.
        /// </summary>
        private SurfaceItemModel[] _selectedSurfaceItemModels;
        /// <summary>
        /// Shell keys created by Analyze, one per surface item in order. Recolor(false) recolors
        /// them in place.
        /// </summary>
        private List<ShellKey> _previousShellKeys;
        /// <summary>
        /// One per-vertex flag array per shell from FindSurfaceBoundary. Any false entry makes
        /// coloring interpolate along the boundary, unless _deminimizeEnabled is set.
        /// </summary>
        private List<bool[]> _surfaceBoundary;
        /// <summary>
        /// One array per shell, appended by ComputeCurvatureForSingleShell on every path, so the
        /// index matches the shell's position in _selectedSurfaceItemModels.
        /// </summary>
        private List<double[]> _gaussAnalysisResult;
        private List<double[]> _meanAnalysisResult;
        /// <summary>
        /// Optimized points and face lists per shell. Recolor writes them back onto the shell keys
        /// before setting vertex colors, so the color count matches the point count.
        /// </summary>
        private List<Point[]> _shellPoints;
        private List<int[]> _facelists;
        /// <summary>
        /// Starts true in the constructor, which is the only place that sets it true. Any shell
        /// whose curvature falls back to the mesh Shell computation clears it, and from then on
        /// boundary interpolation is skipped.
        /// </summary>
        private bool _deminimizeEnabled;
        /// <summary>
        /// One flag per curvature type, re-armed by ResetColorFirstTimeFlags. While a flag is set,
        /// the next range pass for that type derives MinValue and MaxValue from the data.
        /// Afterwards the current bounds are kept, so later recolors do not overwrite bounds edited
        /// by the user.
        /// </summary>
        private bool _firstPassForGaussianCurvature;
        private bool _firstPassForMeanCurvature;
        private bool _firstPassForRMSCurvature;
        private bool _firstPassForMaximumCurvature;
        #endregion Fields

        #region Properties

        public ICurvatureAnalysisViewModel CurvatureAnalysisViewModel { get; set; }

        public IAnalysisViewModel AnalysisViewModel { get; set; }

        public CurvatureType SelectedCurvatureType { get; set; }

        public double MinResult { get; set; }

        public double MaxResult { get; set; }

        public HPS.Point MinResultPoint { get; set; }

        public HPS.Point MaxResultPoint { get; set; }

        /// <summary>
        /// The setter does not clamp against MaxValue. It refreshes every marker except
        /// UpperMarker, which depends only on MaxValue. The order matters because the two mid
        /// markers read LowerMarker and MiddleMarker.
        /// </summary>
        public double MinValue
        {
            get
            {
                return minValue;
            }
            set
            {
                minValue = value;
                InvalidateLowerMarker();
                InvalidateMiddleMarker();
                InvalidateLowerMiddleMarker();
                InvalidateUpperMiddleMarker();
            }
        }

        /// <summary>
        /// A value within tolerance of the current maximum is ignored. Otherwise it is clamped up
        /// to minValue. With minValue -1, setting 0.5 stores 0.5 and setting -2 stores -1.
        /// </summary>
        public double MaxValue
        {
            get
            {
                return maxValue;
            }
            set
            {
                if (!Math3DUtilities.Equal(maxValue, value))
                {
                    maxValue = Math3DUtilities.LessOrEqual(minValue, value) ? value : minValue;
                    InvalidateUpperMarker();
                    InvalidateMiddleMarker();
                    InvalidateLowerMiddleMarker();
                    InvalidateUpperMiddleMarker();
                }
            }
        }

        /// <summary>
        /// Each marker color reads and writes the curvature entry in Viewer3DSettings.Default. It
        /// also refreshes the cached RGB color that GetColorForCurvatureValue uses, so a color
        /// change takes effect on the next Recolor.
        /// </summary>
        public override Color LowerOutOfRangeMarkerColor
        {
            get
            {
                return Viewer3DSettings.Default.CurvatureLowerOutOfRangeColor;
            }
            set
            {
                Viewer3DSettings.Default.CurvatureLowerOutOfRangeColor = value;
                LowerOutOfRangeMarkerRGBColor = ColorUtilities.ToRGBColor(value);
            }
        }

        public override Color LowerMarkerColor
        {
            get
            {
                return Viewer3DSettings.Default.CurvatureLowerColor;
            }
            set
            {
                Viewer3DSettings.Default.CurvatureLowerColor = value;
                LowerMarkerRGBColor = ColorUtilities.ToRGBColor(value);
            }
        }

        public override Color LowerMiddleMarkerColor
        {
            get
            {
                return Viewer3DSettings.Default.CurvatureLowerMiddleColor;
            }
            set
            {
                Viewer3DSettings.Default.CurvatureLowerMiddleColor = value;
                LowerMiddleMarkerRGBColor = ColorUtilities.ToRGBColor(value);
            }
        }

        public override Color MiddleMarkerColor
        {
            get
            {
                return Viewer3DSettings.Default.CurvatureMiddleColor;
            }
            set
            {
                Viewer3DSettings.Default.CurvatureMiddleColor = value;
                MiddleMarkerRGBColor = ColorUtilities.ToRGBColor(value);
            }
        }

        public override Color UpperMiddleMarkerColor
        {
            get
            {
                return Viewer3DSettings.Default.CurvatureUpperMiddleColor;
            }
            set
            {
                Viewer3DSettings.Default.CurvatureUpperMiddleColor = value;
                UpperMiddleMarkerRGBColor = ColorUtilities.ToRGBColor(value);
            }
        }

        public override Color UpperMarkerColor
        {
            get
            {
                return Viewer3DSettings.Default.CurvatureUpperColor;
            }
            set
            {
                Viewer3DSettings.Default.CurvatureUpperColor = value;
                UpperMarkerRGBColor = ColorUtilities.ToRGBColor(value);
            }
        }

        public override Color UpperOutOfRangeMarkerColor
        {
            get
            {
                return Viewer3DSettings.Default.CurvatureUpperOutOfRangeColor;
            }
            set
            {
                Viewer3DSettings.Default.CurvatureUpperOutOfRangeColor = value;
                UpperOutOfRangeMarkerRGBColor = ColorUtilities.ToRGBColor(value);
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// With the default range -1 to 1, the markers become Lower -1, LowerMiddle -0.5, Middle 0,
        /// UpperMiddle 0.5 and Upper 1.
        /// </summary>
        private void InvalidateLowerMarker()
        {
            LowerMarker = (float)MinValue;
        }

        /// <summary>
        /// Lower, Upper and Middle must be set before the two mid markers, because those average
        /// the current LowerMarker, UpperMarker and MiddleMarker.
        /// </summary>
        private void InvalidateAnalysisResults()
        {
            InvalidateLowerMarker();
            InvalidateUpperMarker();
            InvalidateMiddleMarker();
            InvalidateLowerMiddleMarker();
            InvalidateUpperMiddleMarker();
        }

        private void InvalidateMiddleMarker()
        {
            MiddleMarker = (float)((MinValue + MaxValue) / 2.0);
        }

        /// <summary>
        /// Reads the stored marker fields, so a stale Lower or Middle marker gives a stale result.
        /// </summary>
        private void InvalidateLowerMiddleMarker()
        {
            LowerMiddleMarker = (LowerMarker + MiddleMarker) / 2.0f;
        }

        private void InvalidateUpperMarker()
        {
            UpperMarker = (float)MaxValue;
        }

        private void InvalidateUpperMiddleMarker()
        {
            UpperMiddleMarker = (UpperMarker + MiddleMarker) / 2.0f;
        }

        /// <summary>
        /// Appends exactly one entry to each of the two result lists on every path, which keeps
        /// them aligned with the other per-shell lists. Three cases are tried in order: a
        /// degenerate shell gets zero arrays, a successful BRep evaluation supplies its own
        /// outputs, and any other shell falls back to the mesh computation.
        /// </summary>
        private double[] ComputeCurvatureForSingleShell(SurfaceItemModel surfaceItem, Point[] points, int[] facelist)
        {
            var numberOfPoints = points.Length;
            var meanAnalysisResult = new double[numberOfPoints];
            var gaussAnalysisResult = new double[numberOfPoints];
            var curvature = new double[numberOfPoints];

            var sPoints = points.ConvertToSPoint3DArray();

            // A degenerate shell gets zero-filled arrays sized to the point count, so every vertex
            // later maps to the value of zero.
            if (sPoints.IsDegenerateShell())
            {
                _gaussAnalysisResult.Add(gaussAnalysisResult);
                _meanAnalysisResult.Add(meanAnalysisResult);
                return curvature;
            }

            // Because of the out parameters, the preallocated arrays are replaced even when this
            // returns false. The fallback below then assigns them again.
            if (CurvatureAnalysisUtilities.GetBRepCurvature(SelectedCurvatureType, surfaceItem, points, facelist,
                                out curvature, out gaussAnalysisResult, out meanAnalysisResult))
            {
                _gaussAnalysisResult.Add(gaussAnalysisResult);
                _meanAnalysisResult.Add(meanAnalysisResult);
                return curvature;
            }

            // The mesh fallback clears _deminimizeEnabled, which turns off boundary interpolation
            // for every later coloring pass.
            _deminimizeEnabled = false;
            var shell = new Shell(sPoints, facelist);
            curvature = shell.GetCurvature(SelectedCurvatureType, out gaussAnalysisResult, out meanAnalysisResult);
            _gaussAnalysisResult.Add(gaussAnalysisResult);
            _meanAnalysisResult.Add(meanAnalysisResult);
            return curvature;
        }

        /// <summary>
        /// Combines the two arrays into one value per vertex for the selected curvature type,
        /// optionally smooths it along open boundaries, and maps each value to a color. The result
        /// is applied as vertex colors starting at index 0.
        /// </summary>
        private RGBColor[] ColorCurvatureAnalysis(double[] gaussAnalysisResult, double[] meanAnalysisResult,
                                                  int[] facelist, bool[] boundaries)
        {
            var curvatureResult = gaussAnalysisResult.CalculateColorBasedOnCurvatureType(
                meanAnalysisResult, SelectedCurvatureType);

            // Interpolation runs only when some vertex is flagged false and no shell has used the
            // mesh fallback.
            if (boundaries.Any(a => !a) && !_deminimizeEnabled)
            {
                CurvatureAnalysisUtilities.InterpolateColorOnBoundary(facelist, curvatureResult, boundaries);
            }

            var rgbColors = new RGBColor[curvatureResult.Length];
            for (var i = 0; i < curvatureResult.Length; i++)
            {
                rgbColors[i] = GetColorForCurvatureValue((float)curvatureResult[i]);
            }
            return rgbColors;
        }

        /// <summary>
        /// Outside gradient mode only the sign counts: negative gives the lower color, within 1e-5
        /// of zero gives the middle color, and positive gives the upper color. A value such as 3e-6
        /// is positive but still gets the middle color because the tolerance is checked first.
        /// </summary>
        private RGBColor GetColorForCurvatureValue(float currentAnalysisValue)
        {
            if (!IsGradient)
            {
                if (currentAnalysisValue < 0)
                {
                    return LowerMarkerRGBColor;
                }

                if (Precision.AlmostEqual(currentAnalysisValue, 0, 1e-5))
                {
                    return MiddleMarkerRGBColor;
                }

                if (currentAnalysisValue > 0)
                {
                    return UpperMarkerRGBColor;
                }
            }

            // In gradient mode a value is placed into one of four bands between consecutive
            // markers. With markers -1, -0.5, 0, 0.5 and 1, the value -0.75 blends the lower and
            // lower-middle colors, and 1.2 gets the upper out-of-range color.
            if (currentAnalysisValue < LowerMarker)
            {
                return LowerOutOfRangeMarkerRGBColor;
            }

            // Checked before the bands, so values within 1e-5 of MiddleMarker always get the exact
            // middle color.
            if (Precision.AlmostEqual(currentAnalysisValue, MiddleMarker, 1e-5))
            {
                return MiddleMarkerRGBColor;
            }

            if (currentAnalysisValue < LowerMiddleMarker)
            {
                return ProportionalColor(LowerMarkerRGBColor, LowerMarker, LowerMiddleMarkerRGBColor, LowerMiddleMarker, currentAnalysisValue);
            }

            if (currentAnalysisValue < MiddleMarker)
            {
                return ProportionalColor(LowerMiddleMarkerRGBColor, LowerMiddleMarker, MiddleMarkerRGBColor, MiddleMarker, currentAnalysisValue);
            }

            if (currentAnalysisValue < UpperMiddleMarker)
            {
                return ProportionalColor(MiddleMarkerRGBColor, MiddleMarker, UpperMiddleMarkerRGBColor, UpperMiddleMarker, currentAnalysisValue);
            }

            // The upper bound is inclusive through a tolerance-aware comparison, so a value equal
            // to MaxValue stays inside the gradient.
            if (Math3DUtilities.LessOrEqual(currentAnalysisValue, UpperMarker))
            {
                return ProportionalColor(UpperMiddleMarkerRGBColor, UpperMiddleMarker, UpperMarkerRGBColor, UpperMarker, currentAnalysisValue);
            }

            return UpperOutOfRangeMarkerRGBColor;
        }

        /// <summary>
        /// Re-arms the data-driven range for all four curvature types, so the next range pass
        /// recomputes MinValue and MaxValue from the cached results.
        /// </summary>
        public void ResetColorFirstTimeFlags()
        {
            _firstPassForGaussianCurvature = true;
            _firstPassForMaximumCurvature = true;
            _firstPassForMeanCurvature = true;
            _firstPassForRMSCurvature = true;
        }

        /// <summary>
        /// On the first pass for the selected type outside gradient mode, this folds the two arrays
        /// into one value per vertex. It takes the minimum and maximum over all shells, stores them
        /// in the backing fields and mirrors them into MinResult and MaxResult. In gradient mode
        /// the first pass only clears the flag and returns before the markers are refreshed. Later
        /// passes just refresh the markers from the current bounds.
        /// </summary>
        private void GetOverallMinimumMaximumCurvatureForAllShells()
        {
            if ((SelectedCurvatureType == CurvatureType.Gaussian) && _firstPassForGaussianCurvature)
            {
                if (IsGradient)
                {
                    _firstPassForGaussianCurvature = false;
                    return;
                }

                // At least one shell with at least one vertex is required here, because LINQ Min
                // and Max throw InvalidOperationException on an empty sequence.
                var numberOfShells = _gaussAnalysisResult.Count;
                var minOfShells = new double[numberOfShells];
                var maxOfShells = new double[numberOfShells];
                for (var i = 0; i < numberOfShells; i++)
                {
                    // Gaussian uses the per-vertex product of the two arrays. For example, 0.5 and
                    // -2 give -1.
                    var points = CurvatureAnalysisUtilities.PointwiseMultiply(_gaussAnalysisResult[i],
                                                                              _meanAnalysisResult[i]);
                    minOfShells[i] = points.Min();
                    maxOfShells[i] = points.Max();
                }
                // Writing the fields directly bypasses the MaxValue clamp. The markers are
                // refreshed by InvalidateAnalysisResults at the end.
                maxValue = maxOfShells.Max();
                minValue = minOfShells.Min();
                MinResult = MinValue;
                MaxResult = MaxValue;
                _firstPassForGaussianCurvature = false;
            }
            else if ((SelectedCurvatureType == CurvatureType.Maximum) && _firstPassForMaximumCurvature)
            {
                if (IsGradient)
                {
                    _firstPassForMaximumCurvature = false;
                    return;
                }

                var numberOfShells = _gaussAnalysisResult.Count;
                var minOfShells = new double[numberOfShells];
                var maxOfShells = new double[numberOfShells];
                for (var i = 0; i < _gaussAnalysisResult.Count; i++)
                {
                    var numberOfPoints = _gaussAnalysisResult[i].Length;
                    var results = new double[numberOfPoints];
                    for (var j = 0; j < numberOfPoints; j++)
                    {
                        // Maximum keeps whichever value has the larger magnitude, including its
                        // sign. For example, -3 and 2 give -3, and equal magnitudes pick the
                        // second array's value.
                        results[j] = (Math.Abs(_gaussAnalysisResult[i][j]) > Math.Abs(_meanAnalysisResult[i][j]))
                                    ? _gaussAnalysisResult[i][j]
                                    : _meanAnalysisResult[i][j];
                    }
                    minOfShells[i] = results.Min();
                    maxOfShells[i] = results.Max();
                }
                maxValue = maxOfShells.Max();
                minValue = minOfShells.Min();
                MinResult = MinValue;
                MaxResult = MaxValue;
                _firstPassForMaximumCurvature = false;
            }
            else if ((SelectedCurvatureType == CurvatureType.Mean) && _firstPassForMeanCurvature)
            {
                if (IsGradient)
                {
                    _firstPassForMeanCurvature = false;
                    return;
                }

                var numberOfShells = _gaussAnalysisResult.Count;
                var minOfShells = new double[numberOfShells];
                var maxOfShells = new double[numberOfShells];
                for (var i = 0; i < _gaussAnalysisResult.Count; i++)
                {
                    // Mean uses the pointwise sum scaled by 0.5. For example, 1 and 3 give 2.
                    var points = CurvatureAnalysisUtilities.PointwiseAddAndMultiplyByScalar(
                                _gaussAnalysisResult[i], _meanAnalysisResult[i], 0.5);
                    minOfShells[i] = points.Min();
                    maxOfShells[i] = points.Max();
                }
                maxValue = maxOfShells.Max();
                minValue = minOfShells.Min();
                MinResult = MinValue;
                MaxResult = MaxValue;
                _firstPassForMeanCurvature = false;
            }
            else if ((SelectedCurvatureType == CurvatureType.Radius) && _firstPassForRMSCurvature)
            {
                if (IsGradient)
                {
                    _firstPassForRMSCurvature = false;
                    return;
                }

                var numberOfShells = _gaussAnalysisResult.Count;
                var low = new double[numberOfShells];
                var high = new double[numberOfShells];
                for (var i = 0; i < _gaussAnalysisResult.Count; i++)
                {
                    var numberOfPoints = _gaussAnalysisResult[i].Length;
                    var results = new double[numberOfPoints];

                    for (var j = 0; j < numberOfPoints; j++)
                    {
                        // Radius is the reciprocal of the larger magnitude. A magnitude within
                        // 1e-5 of zero gives 0 instead of a huge reciprocal, and a reciprocal
                        // within 1e-5 of zero is also stored as 0. For example, 0.5 and -0.25 give
                        // 2, while a magnitude of 1e6 gives 0.
                        var maxResult = Math.Max(Math.Abs(_gaussAnalysisResult[i][j]), Math.Abs(_meanAnalysisResult[i][j]));
                        results[j] = maxResult.AlmostEqual(0, 1e-5) ? 0 : 1.0/maxResult;
                        var r = results[j];
                        results[j] = r.AlmostEqual(0, 1e-5) ? 0 : r;
                    }
                    // The low value is the smallest strictly positive radius, so flat vertices
                    // stored as 0 do not pin the minimum. A shell with no positive result keeps
                    // double.MaxValue as its low value.
                    low[i] = results.Aggregate(double.MaxValue, (a, b) => b > 0 && b < a ? b : a);
                    high[i] = results.Max();
                }
                minValue = low.Min();
                maxValue = high.Max();
                MinResult = MinValue;
                MaxResult = MaxValue;
                _firstPassForRMSCurvature = false;
            }
            // Reached by every path except the gradient-mode early returns. It rebuilds all
            // markers from the current bounds.
            InvalidateAnalysisResults();
        }

        /// <summary>
        /// Analyzes every top-level scene child.
        /// </summary>
        public void Analyze(CancellationToken cancellationToken)
        {
            Analyze(Graphics3DModel.Scene.Children, cancellationToken);
        }

        /// <summary>
        /// Flattens each selected assembly item into its surface items.
        /// </summary>
        public void Analyze(IEnumerable<AssemblyItemModel> selectedAssemblyItemModels, CancellationToken cancellationToken)
        {
            var selectedSurfaceItemModels = selectedAssemblyItemModels
                   .SelectMany(a => a.GetAllAssemblyItemsByBaseType<SurfaceItemModel>(AssemblyItemModel.AssemblyItemType.Surface,
                                                                                      null));
            Analyze(selectedSurfaceItemModels, cancellationToken);
        }

        public void Analyze(IEnumerable<SurfaceItemModel> selectedSurfaceItemModels, CancellationToken cancellationToken)
        {
            // An array input is reused, and any other input is materialized once. This lets the
            // loop and Recolor index the items consistently.
            _selectedSurfaceItemModels = selectedSurfaceItemModels as SurfaceItemModel[]
                ?? selectedSurfaceItemModels.ToArray();
            // Visibility only decides whether the warning at the end is shown. All items are
            // analyzed regardless.
            var foundAnyVisibleParts = _selectedSurfaceItemModels.FirstOrDefault(a => a.IsVisible == true) != null;
            _previousShellKeys = new List<ShellKey>();
            _surfaceBoundary = new List<bool[]>();
            _facelists = new List<int[]>();
            _shellPoints = new List<Point[]>();
            _gaussAnalysisResult = new List<double[]>();
            _meanAnalysisResult = new List<double[]>();

            // The view's original geometry data is saved only if the view has no entry yet, so
            // Reset restores the state from before the first analysis. The flag records that this
            // run added the entry, so cancellation removes only an entry this run created.
            var previousGeometryData = Graphics3DModel.SelectedGraphics3DView.GeometryData;
            var wasUserViewNotPreviouslyCreated = false;
            if (!_previousGeometryDataByGraphicsView.ContainsKey(Graphics3DModel.SelectedGraphics3DView))
            {
                _previousGeometryDataByGraphicsView.Add(Graphics3DModel.SelectedGraphics3DView, previousGeometryData);
                wasUserViewNotPreviouslyCreated = true;
            }
            SetViewItemModel();
            // If the view already shows curvature data, the new graphics model is built from the
            // previous one. Otherwise it is built from Graphics3DModel. Either way the view's
            // geometry data is then wrapped in curvature-analysis data.
            var previousCurvatureData = previousGeometryData as CurvatureAnalysisGeometryData;
            var currentCurvatureAnalysisGraphicsModel = previousCurvatureData == null
                                                            ? new CurvatureAnalysisGraphicsModel(Graphics3DModel)
                                                            : new CurvatureAnalysisGraphicsModel(previousCurvatureData.CurvatureAnalysisGraphicsModel);
            Graphics3DModel.SelectedGraphics3DView
                           .ChangeGeometryData(new CurvatureAnalysisGeometryData(Graphics3DModel.SelectedGraphics3DView.GeometryData) { CurvatureAnalysisGraphicsModel = currentCurvatureAnalysisGraphicsModel });

            // The progress step is 1 / (items + 3). With 7 items each step is 0.1, the first
            // report is 0.1, and the loop reaches 0.8.
            var loopCount = 0f;
            var denominator = _selectedSurfaceItemModels.Length + 3f;
            var increment = 1.0f / denominator;
            loopCount += increment;
            CurvatureAnalysisViewModel.NotifyOfProcessingValueChanged(loopCount);
            // Starting values for the result range before a range pass replaces them.
            MinResult = float.MaxValue;
            MaxResult = 0.0;
            var index = 0;
            // Progress is reported about every 1 percent of the denominator, with a minimum step
            // of 2. For example, 497 items give a denominator of 500 and a report every 5th item,
            // 50 items give a report every 2nd item, and a step of 1.5 truncates to 1.
            var notifyStep = 1f * denominator * 0.01f;
            var notificationStep = notifyStep > 1 ? (int)notifyStep : 2;

            foreach (var surfaceItem in _selectedSurfaceItemModels)
            {
                // On cancellation the saved geometry data is put back and the map entry is removed
                // only if this run added it. The partly filled lists are left as they are.
                if (cancellationToken.IsCancellationRequested)
                {
                    Graphics3DModel.SelectedGraphics3DView.ChangeGeometryData(previousGeometryData);
                    if (wasUserViewNotPreviouslyCreated)
                    {
                        _previousGeometryDataByGraphicsView.Remove(Graphics3DModel.SelectedGraphics3DView);
                    }
                    return;
                }
                int[] facelist;
                // The raw face list and points are compacted by OptimizeShell. Every later index
                // and cached array refers to the optimized data.
                surfaceItem.SurfaceShellModel.ShellKey.ShowFacelist(out facelist);
                Point[] points;
                surfaceItem.SurfaceShellModel.ShellKey.ShowPoints(out points);
                Point[] optimizedPoints;
                int[] optimizedFacelist;
                ShellUtilities.OptimizeShell(facelist, points, out optimizedFacelist, out optimizedPoints);
                // Appends to the result lists, so it must run exactly once per shell in the same
                // iteration as the other list appends.
                var curvature = ComputeCurvatureForSingleShell(surfaceItem, optimizedPoints, optimizedFacelist);
                var surfaceBoundary = CurvatureAnalysisUtilities.FindSurfaceBoundary(optimizedFacelist,
                                                                                     optimizedPoints.Length);
                if (surfaceBoundary.Any(a => !a) && !_deminimizeEnabled)
                {
                    CurvatureAnalysisUtilities.InterpolateColorOnBoundary(optimizedFacelist, curvature, surfaceBoundary);
                }
                // The new shell key replaces the item in the scene and is kept for Recolor(false).
                var newShell = currentCurvatureAnalysisGraphicsModel.GetShellKey(surfaceItem);
                Graphics3DModel.SetReplacementEntityForAssemblyItem(surfaceItem, newShell);
                _previousShellKeys.Add(newShell);
                _surfaceBoundary.Add(surfaceBoundary);
                _facelists.Add(optimizedFacelist);
                _shellPoints.Add(optimizedPoints);
                loopCount += increment;
                // The pre-increment counts the current item before the step check.
                if (++index % notificationStep == 0)
                {
                    CurvatureAnalysisViewModel.NotifyOfProcessingValueChanged(loopCount);
                }
            }

            // Recolor(false) colors the shell keys created above, and a first-pass range
            // computation happens inside it.
            Recolor(false, cancellationToken);
            currentCurvatureAnalysisGraphicsModel.UpdateUsedCADModelItemModels();
            currentCurvatureAnalysisGraphicsModel.AddToSelectedView();
            Graphics3DModel.SelectedGraphics3DView.Update();
            // The warning is marshalled to the UI thread and is suppressed when
            // ApplicationProperties.IsAct3DTest is set.
            if (!foundAnyVisibleParts && !ApplicationProperties.IsAct3DTest)
            {
                Execute.OnUIThread(() => MessageBox.Show(Application.Current.TryFindResource("NoVisiblePartsFoundForAnalysis").ToString(),
                                                         Application.Current.TryFindResource("Analysis").ToString(), MessageBoxButton.OK, MessageBoxImage.Exclamation, null, false));
            }
        }

        /// <summary>
        /// When isUserViewCreated is true, this builds curvature data and new shell keys for the
        /// current view from the cached arrays, computing the range once. When it is false, this
        /// recolors the shell keys from the last Analyze. Both modes index the cached lists by
        /// shell order.
        /// </summary>
        public void Recolor(bool isUserViewCreated, CancellationToken cancellationToken)
        {
            if (isUserViewCreated)
            {
                var index = 0;
                var loopCount = 0f;
                // Progress here uses one step per item plus one. With 4 items each step is 0.2.
                var increment = 1.0f / (_selectedSurfaceItemModels.Length + 1);
                loopCount += increment;
                CurvatureAnalysisViewModel.NotifyOfProcessingValueChanged(loopCount);
                // As in Analyze, the view's geometry data is saved only on the first visit, so
                // Reset can restore it.
                var previousGeometryData = Graphics3DModel.SelectedGraphics3DView.GeometryData;
                if (!_previousGeometryDataByGraphicsView.ContainsKey(Graphics3DModel.SelectedGraphics3DView))
                {
                    _previousGeometryDataByGraphicsView.Add(Graphics3DModel.SelectedGraphics3DView, previousGeometryData);
                }
                var previousCurvatureData = previousGeometryData as CurvatureAnalysisGeometryData;
                var currentCurvatureAnalysisGraphicsModel = previousCurvatureData == null
                                                                ? new CurvatureAnalysisGraphicsModel(Graphics3DModel)
                                                                : new CurvatureAnalysisGraphicsModel(previousCurvatureData.CurvatureAnalysisGraphicsModel);
                Graphics3DModel.SelectedGraphics3DView
                               .ChangeGeometryData(new CurvatureAnalysisGeometryData(Graphics3DModel.SelectedGraphics3DView.GeometryData) { CurvatureAnalysisGraphicsModel = currentCurvatureAnalysisGraphicsModel });
                // The range is computed before coloring, so every shell uses the same bounds.
                GetOverallMinimumMaximumCurvatureForAllShells();

                foreach (var surfaceItem in _selectedSurfaceItemModels)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        // Unlike cancellation in Analyze, this restores every saved view and
                        // clears all caches.
                        Reset();
                        return;
                    }
                    var rgbValues = ColorCurvatureAnalysis(_gaussAnalysisResult[index],
                                                          _meanAnalysisResult[index],
                                                          _facelists[index],
                                                          _surfaceBoundary[index]);
                    var newShell = currentCurvatureAnalysisGraphicsModel.GetShellKey(surfaceItem);
                    // Points and the face list are set before colors, so the color range starting
                    // at index 0 covers the optimized vertices.
                    newShell
                        .SetPoints(_shellPoints[index])
                        .SetFacelist(_facelists[index])
                        .SetVertexRGBColorsByRange(0, rgbValues);
                    Graphics3DModel.SetReplacementEntityForAssemblyItem(surfaceItem, newShell);
                    index++;
                    loopCount += increment;
                    CurvatureAnalysisViewModel.NotifyOfProcessingValueChanged(loopCount);
                }
                currentCurvatureAnalysisGraphicsModel.UpdateUsedCADModelItemModels();
                currentCurvatureAnalysisGraphicsModel.AddToSelectedView();
            }
            else
            {
                for (var i = 0; i < _previousShellKeys.Count; i++)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        Reset();
                        return;
                    }

                    // This is called on each shell, but the first-pass flag makes only the first
                    // call derive the bounds. Later calls only refresh the markers.
                    GetOverallMinimumMaximumCurvatureForAllShells();

                    var rgbValues = ColorCurvatureAnalysis(_gaussAnalysisResult[i],
                                                          _meanAnalysisResult[i],
                                                          _facelists[i],
                                                          _surfaceBoundary[i]);
                    _previousShellKeys[i]
                        .SetPoints(_shellPoints[i])
                        .SetFacelist(_facelists[i])
                        .SetVertexRGBColorsByRange(0, rgbValues);
                }
            }
        }

        /// <summary>
        /// Restores each saved view's geometry data, clears the map and refreshes those views. It
        /// then re-arms the first-pass flags and drops the cached per-shell arrays, so Analyze must
        /// run again before Recolor.
        /// </summary>
        public void Reset()
        {
            var setOfViewsToRefresh = new HashSet<Graphics3DView>();
            foreach (var kvp in _previousGeometryDataByGraphicsView)
            {
                kvp.Key.ChangeGeometryData(kvp.Value);
                setOfViewsToRefresh.Add(kvp.Key);
            }
            _previousGeometryDataByGraphicsView.Clear();
            ResetViews(setOfViewsToRefresh);
            ResetColorFirstTimeFlags();
            _selectedSurfaceItemModels = null;
            _facelists = null;
            _shellPoints = null;
            _meanAnalysisResult = null;
            _gaussAnalysisResult = null;
            _surfaceBoundary = null;
        }

        /// <summary>
        /// MinValue is set before MaxValue, so the maximum is clamped against -1 rather than
        /// against the default of 0. Marker RGB colors are cached from settings before
        /// InvalidateAnalysisResults rebuilds all markers from the final range.
        /// </summary>
        public CurvatureAnalysisModel(Graphics3DModel graphics3DModel)
            : base(graphics3DModel)
        {
            Graphics3DModel = graphics3DModel;
            MinValue = -1.0;
            MaxValue = 1.0;
            MinResult = 0.0f;
            MaxResult = 0.0f;
            _deminimizeEnabled = true;
            ResetColorFirstTimeFlags();
            SelectedCurvatureType = CurvatureType.Mean;
            LowerOutOfRangeMarkerRGBColor = ColorUtilities.ToRGBColor(Viewer3DSettings.Default.CurvatureLowerOutOfRangeColor);
            LowerMarkerRGBColor = ColorUtilities.ToRGBColor(Viewer3DSettings.Default.CurvatureLowerColor);
            LowerMiddleMarkerRGBColor = ColorUtilities.ToRGBColor(Viewer3DSettings.Default.CurvatureLowerMiddleColor);
            MiddleMarkerRGBColor = ColorUtilities.ToRGBColor(Viewer3DSettings.Default.CurvatureMiddleColor);
            UpperMiddleMarkerRGBColor = ColorUtilities.ToRGBColor(Viewer3DSettings.Default.CurvatureUpperMiddleColor);
            UpperMarkerRGBColor = ColorUtilities.ToRGBColor(Viewer3DSettings.Default.CurvatureUpperColor);
            UpperOutOfRangeMarkerRGBColor = ColorUtilities.ToRGBColor(Viewer3DSettings.Default.CurvatureUpperOutOfRangeColor);
            InvalidateAnalysisResults();
        }
        #endregion Methods
    }
}
