/*
 * Builds a tube-length selection from picked arc points and can preview an auto-completed tube
 * path through the visible solids and open shells of the picked assembly. Each pair of consecutive
 * points in _sequenceOfArcPoints becomes one tube section, and each section after the first starts
 * where the previous one ended. With auto-complete on, the top assembly of the last picked arc
 * point is turned into smooth arc data behind a busy indicator. That data is aligned to the picked
 * points, and the part not yet picked is drawn as a dashed line. Visibility changes under that
 * assembly rebuild the data while the model is set up.
 */
using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Common.EventArguments;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls;
using SpinFire.Graphics;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using static SpinFire.Graphics.Models.Assembly.AssemblyItemModel;
using HPSPoint = HPS.Point;
namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public partial class SelectedTubeLengthModel : SelectedSequenceOfArcModel
    {
        /// <summary>
        /// Picked points minus one, never negative: 4 points give 3 sections, and 0 points give 0.
        /// </summary>
        public int TubeSectionCount => Math.Max(0, _sequenceOfArcPoints.Count - 1);        //Section Count

        #region Constructors
        public SelectedTubeLengthModel(IEventAggregator events,Interactive3DCanvas interactive3DCanvas, HPS.SegmentKey highlightSegment) :
            base(interactive3DCanvas, highlightSegment)
        {
            // Two child segments of the highlight segment are created here: one holds the dashed
            // preview line and one the drawn tube sections. Each can be flushed on its own.
            _events = events;
            _previewMarkersSegmentKey = HighlightingSegmentKey.Subsegment();
            _tubeSectionKey = HighlightingSegmentKey.Subsegment();
        } 
        #endregion

        #region Private Fields

        private readonly IEventAggregator _events;
        private readonly HPS.SegmentKey _previewMarkersSegmentKey;
        private readonly HPS.SegmentKey _tubeSectionKey;
        private List<SequenceOfArcData.Point> _sequenceOfArcPoints;
        private List<SequenceOfArcData.Point> _unselectedSequenceOfArcPoints;
        private bool _isAutoCompleteEnabled;
        private AssemblyItemModel _topAssemblyItemModel;
        private SequenceOfArcData _autoCompleteSequenceOfArcData; 
        #endregion
        

        /// <summary>
        /// Finds the assembly level whose visible geometry feeds auto-complete. Returns null when
        /// the picked key maps to no assembly item.
        /// </summary>
        private static AssemblyItemModel GetTopAssemblyItemModel(Graphics3DModel graphics3DModel, SelectedArcPointModel<Interactive3DCanvas, Interactive3DView> selectedArcPoint)
        {
            var selectedAssemblyItemModel = OperatorUtilities.GetAssemblyItem(
                    selectedArcPoint.SelectedKey,
                    selectedArcPoint.SelectedComponent,
                    selectedArcPoint.SelectedKeyPath,
                    graphicsModel: graphics3DModel);
            if (selectedAssemblyItemModel == null)
                return null;

            //go up to first master (assembly or part)
            while (selectedAssemblyItemModel.Type != AssemblyItemType.Part &&
                   selectedAssemblyItemModel.Parent != null)
                selectedAssemblyItemModel = selectedAssemblyItemModel.Parent;

            //keep two levels higher => top assembly item
            return (selectedAssemblyItemModel.Parent?.Parent ?? selectedAssemblyItemModel.Parent) ??
                   selectedAssemblyItemModel;
        }

        private void RetrieveVisibleItemsAndGenerateAutoCompleteData(AssemblyItemModel topAssemblyItemModel, CancellationToken cancellationToken)
        {
            // A null IsVisible is treated as visible; only items explicitly set to false are left
            // out.
            var visibleAssemblyItemModels = topAssemblyItemModel.GetAllAssemblyItemsByBaseType<AssemblyItemModel>(
                AssemblyItemType.Solid | AssemblyItemType.OpenShell).Where(a => a.IsVisible != false);

            AssemblyItemModel.CreateAggregateShell(
                visibleAssemblyItemModels,
                out HPSPoint[] highlightPoints,
                out int[] triangleStripLengths);

            // Checked once the shell is aggregated, so that a cancel stops the work before the
            // smoothing step.
            cancellationToken.ThrowIfCancellationRequested();

            // The smoothing reports its progress through ProcessingValueMessage, published on the
            // UI thread.
            _autoCompleteSequenceOfArcData = SequenceOfArcData.CreateSmoothUsingPolyLines(
                new PolyPoint(highlightPoints.Select(h => h.ToPoint3D()), triangleStripLengths),
                cancellationToken, (value) => _events.PublishOnUIThread(new ProcessingValueMessage(value)));
        }
        private async Task AddTubeAutocomplete(AssemblyItemModel topAssemblyItemModel)
        {
            var cancellationTokenSource = new CancellationTokenSource();
            // Busy-indicator text built from the "TubeLength" and "AutoComplete" resources, joined
            // by a colon.
            var message = $"{System.Windows.Application.Current.TryFindResource("TubeLength")}: {System.Windows.Application.Current.TryFindResource("AutoComplete")}";
            await TaskUtilities.ExecuteWithBusyIndicatorAsync(
                _events,
                () => RetrieveVisibleItemsAndGenerateAutoCompleteData(topAssemblyItemModel, cancellationTokenSource.Token),
                message, cancellationTokenSource: cancellationTokenSource);
        }

        public List<TubeSection> GenerateSelectedTubeSections()
        {
            // Returns an empty list for fewer than two points. The first section runs from point 0
            // to point 1 with point 0's diameter and a false flag. Each later section starts at
            // the previous end circle center, facing the reversed end direction, with a true flag
            // and the current point's diameter. So 3 points give 2 chained sections.
            var tubeSections = new List<TubeSection>();
            if (_sequenceOfArcPoints.Count > 1)
            {
                tubeSections.Add(new TubeSection(_sequenceOfArcPoints[0].Point, _sequenceOfArcPoints[0].Direction,
                    false, _sequenceOfArcPoints[1].Point, _sequenceOfArcPoints[1].Direction,
                    _sequenceOfArcPoints[0].Diameter));

                for (int i = 2; i < _sequenceOfArcPoints.Count; i++)
                {
                    var lastTubeSection = tubeSections[tubeSections.Count - 1];
                    var currentPoint = _sequenceOfArcPoints[i];

                    tubeSections.Add(new TubeSection(
                        lastTubeSection.TubeSectionData.EndCircleCenter,
                        -lastTubeSection.TubeSectionData.EndCircleDirection,
                        true,
                        currentPoint.Point,
                        currentPoint.Direction,
                        currentPoint.Diameter));
                }
            }
            return tubeSections;
        }


        public void EnableAutoComplete(bool enable)
        {
            _isAutoCompleteEnabled = enable;
            // Turning auto-complete on starts the rebuild without awaiting it. Turning it off
            // redraws the preview, which clears it because the flag is now false.
            if (_isAutoCompleteEnabled)
                RetrieveVisibleItemsAndGenerateAutoCompleteData(false);
            else
                DrawTubeSectionPreview();
        }


        #region AssemblySetVisibilityChanged-Section

        /// <summary>
        /// Runs the top-assembly lookup only after at least one arc point is picked. The expensive
        /// rebuild is repeated only for a canvas visibility event or when the top assembly has
        /// changed; otherwise the cached arc data is reused.
        /// </summary>
        private async void RetrieveVisibleItemsAndGenerateAutoCompleteData(bool fromCanvasEvent = false)
        {
            if (_sequenceOfArcPoints == null || _sequenceOfArcPoints.Count == 0)
                return;
            if (_selectedArcPoints.Count == 0)
            {
                // No picked arc points means no assembly to complete against, so stale data is
                // dropped and nothing is drawn.
                _autoCompleteSequenceOfArcData = null;
                return;
            }
            var topAssemblyItemModel = GetTopAssemblyItemModel(InteractiveCanvas.Graphics3DModel, _selectedArcPoints.Last());
            if (topAssemblyItemModel == null)
            {
                _autoCompleteSequenceOfArcData = null;
                return;
            }
            if (fromCanvasEvent || topAssemblyItemModel != _topAssemblyItemModel)
            {
                _topAssemblyItemModel = topAssemblyItemModel;
                await AddTubeAutocomplete(_topAssemblyItemModel);
            }

            // Drops the first Count-1 aligned entries. With 3 picked points and 7 aligned points,
            // the last 5 are kept for the preview. Without arc data the preview list is empty
            // rather than null.
            _unselectedSequenceOfArcPoints = _autoCompleteSequenceOfArcData != null
                ? _autoCompleteSequenceOfArcData.AlignSequenceOfArcs(_sequenceOfArcPoints)
                    .Skip(_sequenceOfArcPoints.Count - 1).ToList()
                : new List<SequenceOfArcData.Point>();

            DrawTubeSectionPreview();

            // Every attached view is refreshed because the preview segment is shared by all of
            // them.
            foreach (var interactive3DView in AttachedInteractiveViews)
                interactive3DView.Graphics3DView.Update();
        } 
        #endregion





        /// <summary>
        /// Handles  VisibilityChanged event of graphics3DModel
        /// </summary>
        private void InteractiveCanvas_AssemblySetVisibilityChanged(object sender, ListOfEventArgs<SpinFire.Controls.TreeListView.ChildEventArgs<AssemblyItemModel>> e)
        {
            // Rebuilds only when auto-complete is on, a top assembly is cached, and a changed item
            // is that assembly or one of its descendants. Visibility changes elsewhere in the
            // model are ignored.
            if (!(_isAutoCompleteEnabled && _topAssemblyItemModel != null && e.Items.Any(a => a.TreeItem.IsThisOrDescendantOf(_topAssemblyItemModel))))
                return;

            RetrieveVisibleItemsAndGenerateAutoCompleteData(true);
        }

        #region Drawing 
        private void DrawTubeSectionPreview()
        {
            // Flushed first so that an earlier dashed line never stays on screen when the flag is
            // off or the points are null.
            _previewMarkersSegmentKey.Flush();
            if (_isAutoCompleteEnabled && _unselectedSequenceOfArcPoints != null)
            {
                var lineModel = new LineModel(_previewMarkersSegmentKey);
                lineModel.DrawLine(_unselectedSequenceOfArcPoints.Select(a => a.Point).Select(point => point.ToHpsPoint()).ToArray());
                lineModel.SetLineColor(Viewer3DSettings.Default.EdgeColor);
                lineModel.SetDashed(true);

                _previewMarkersSegmentKey.GetVisibilityControl().SetEdges(true).SetLines(true);
            }
        }

        private void DrawSelectedTubeSections()
        {
            // Flushed first so that sections from a longer earlier selection are not left behind.
            _tubeSectionKey.Flush();
            foreach (var tubeSection in GenerateSelectedTubeSections())
                TubeLengthModel.DrawTubeSection(null, tubeSection.TubeSectionData, _tubeSectionKey,
                    Point3D.Origin, Viewer3DSettings.Default.HighlightedEdgeColor);

            _tubeSectionKey.GetVisibilityControl().SetEdges(true).SetLines(true);
        }

        #endregion

        #region Inheritence 
        public override void Reset()
        {
            base.Reset();
            _selectedArcPoints.Clear();
            _autoCompleteSequenceOfArcData = null;
            _unselectedSequenceOfArcPoints = null;
            // An empty list instead of null lets TubeSectionCount and GenerateSelectedTubeSections
            // run right after a reset. Nulling the top assembly forces the next auto-complete to
            // rebuild.
            _sequenceOfArcPoints = new List<SequenceOfArcData.Point>();
            _previewMarkersSegmentKey.Flush();
            _tubeSectionKey.Flush();
            _topAssemblyItemModel = null;
        }

        protected override void RestoreCommonSettings()
        {
            base.RestoreCommonSettings();
           
            // Unsubscribing here pairs with the subscription in SetupCommonSettings, so visibility
            // changes stop triggering rebuilds once the model is torn down.
            InteractiveCanvas.Graphics3DModel.VisibilityChanged.Event -= InteractiveCanvas_AssemblySetVisibilityChanged;
        }

        protected override void SetupCommonSettings()
        {
            base.SetupCommonSettings();
            
            InteractiveCanvas.Graphics3DModel.VisibilityChanged.Event += InteractiveCanvas_AssemblySetVisibilityChanged;
        } 
        #endregion
    }
}
