using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Caliburn.Micro;
using HPS;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics.Factories;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Widgets.Grids;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Options.Visualization;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.ExtendedHPS;
using SpinFire.Visualize.Utilities;
using UnitsNet;
using Color = System.Windows.Media.Color;
using Point = HPS.Point;
using RGBAColor = HPS.RGBAColor;
using Size = System.Drawing.Size;
using ImageUtilities = SpinFire.Graphics.Utilities.ImageUtilities;

namespace SpinFire.Graphics
{
    public partial class Graphics2DModel : GraphicsModel
    {
        private const string DrawingViewString = "Drawing View";

        #region Fields

        private bool _bDisposed;

        private Graphics2DView _graphics2DView;

        #endregion

        #region Constructors

        public Graphics2DModel(Model model, View view, bool createViewRepresentation, string filePath,
                               string documentName, Visualization2DOptions visualization2DOptions, bool isPellenixLegacyFile = false, SizeF documentSize = default, bool reverseViewOrder = false) :
            this(
                model,
                HpsViewFactory.Create(view),
                createViewRepresentation,
                filePath,
                documentName,
                visualization2DOptions,
                isPellenixLegacyFile,
                documentSize,
                reverseViewOrder
            )
        {
        }

        public static Graphics2DModel FromSectionCutGeometry(string name, string filePath, Graphics3DModel graphics3DModel,
                                                             Visualization2DOptions visualization2DOptions)
        {
            return CreateGraphicsModel(name, filePath, visualization2DOptions, (modelKey, drawingKey) =>
            {
                using (SegmentKey sectionCutGeometrySegment = graphics3DModel.PrepareSegmentForSectionCutGeometry(graphics3DModel.LengthUnit))
                {
                    SearchOptionsKit searchOptions = new SearchOptionsKit()
                        .SetSearchSpace(Search.Space.Subsegments)
                        .SetCriteria(Types.OBJECTS2D);
                    graphics3DModel.SelectedGraphics3DView.SectionCutGeometrySegmentKey.Find(searchOptions, out SearchResults searchResults);
                    SearchResultsIterator iterator = searchResults.GetIterator();

                    // Each section cut segment gets a unique name made from a new Guid, so
                    // repeated cuts do not share a name.
                    string geometryName = $"LINES-View(1)(1)-{Guid.NewGuid()}";
                    sectionCutGeometrySegment.SetName(geometryName);

                    while (iterator.IsValid())
                    {
                        var itemKey = iterator.GetItem();

                        // Only non-empty line keys are copied. Other 2D objects found by the
                        // search are left out.
                        if (itemKey.Type() == HPS.Type.LineKey && !itemKey.Empty())
                        {
                            new LineKey(itemKey).ShowPoints(out Point[] points);
                            sectionCutGeometrySegment.InsertLine(points);
                        }
                        iterator.Next();
                    }

                    // ReSharper disable once AccessToDisposedClosure
                    sectionCutGeometrySegment.CopyTo(drawingKey);
                }
            });
        }

        public static Graphics2DModel FromSnapshot(string name, string filePath, Graphics3DModel graphics3DModel, Visualization2DOptions visualization2DOptions)
        {
            return CreateGraphicsModel(name, filePath, visualization2DOptions, (modelKey, drawingKey) =>
            {
                // It is possible the drawing view is a different size than the 3D view
                var canvasSize = new Size(graphics3DModel.ViewControl.Width, graphics3DModel.ViewControl.Height);

                byte[] pngBytes;
                using (var snapShotStream = graphics3DModel.GetOffScreenWindowScreenshot(canvasSize))
                {
                    pngBytes = snapShotStream.ToArray();
                }

                var imageKit = new ImageKit()
                    .SetData(pngBytes)
                    .SetSize((uint)canvasSize.Width, (uint)canvasSize.Height)
                    .SetFormat(HPS.Image.Format.Png);

                string imageFileName = Guid.NewGuid().ToString();
                // The image is registered in the top portfolio of the model, under a name made
                // from a new Guid so it is unique.
                modelKey.GetPortfolioControl().ShowTop(out PortfolioKey defaultPortfolioKeyTop);

                ImageUtilities.InsertImageToSegmentKey(imageKit, drawingKey, imageFileName, defaultPortfolioKeyTop);
            });
        }

        #endregion

        #region Properties

        protected override SegmentKey LayoutSegmentKey => _graphics2DView.SegmentKey;

        public IDrawingCompareViewModel DrawingCompareViewModel { get; set; }
        public IDrawingCompareResultsViewModel DrawingCompareResultsViewModel { get; set; }
        public int ModelCount => ModelKeys.Count;
        public HpsViewModel HPSView { get; set; }
        public List<SegmentKey> ModelKeys { get; } = new List<SegmentKey>();
        public DrawingRootItemModel DrawingRoot { get; private set; }
        /// <summary>
        /// The value -1 is kept as it stands; nothing here assigns it.
        /// </summary>
        public float FontScaleFactor { get; } = -1.0f;
        public SizeF DefaultDocumentSize { get; } = new SizeF();
        /// <summary>
        /// A4 landscape, 297 by 210 mm, divided by 25.4 to give inches, about 11.69 by 8.27.
        /// </summary>
        public readonly SizeF LandscapeA4PageSize = new SizeF(297 / 25.4f, 210 / 25.4f);

        public Grid2DModel GridModel { get; set; }

        public Color HighlightedEdgeColor
        {
            get { return m_highlightedEdgeColor; }
            set
            {
                // An unchanged colour returns early, so the shared segment style is not updated
                // again.
                if (m_highlightedEdgeColor == value)
                {
                    return;
                }

                // The shared style is updated before the field, so the field only holds a colour
                // that has been applied.
                StyleManager.ModifyNamedStyleColor(StyleManager.Style.HighlightedEdge, value, true);
                m_highlightedEdgeColor = value;
            }
        }

        public Color SelectedEdgeColor
        {
            get { return m_selectedEdgeColor; }
            set
            {
                if (m_selectedEdgeColor == value)
                {
                    return;
                }

                StyleManager.ModifyNamedStyleColor(StyleManager.Style.SelectedEdge, value, true);
                m_selectedEdgeColor = value;
            }
        }

        public Color ShapeBackgroundColor { get; set; }

        public override GraphicsView SelectedGraphicsView => _graphics2DView;

        public Graphics2DView Graphics2DView => _graphics2DView;

        public override GraphicsView[] GraphicsViews => new GraphicsView[] { Graphics2DView };

        public List<StampViewModel> Stamps { get; internal set; }

        public StampViewModel SelectedStamp { get; set; }

        public SizeF GridCellSize { get; set; }

        private Color m_highlightedEdgeColor;

        private Color m_selectedEdgeColor;

        #endregion

        #region Methods

        private static Graphics2DModel CreateGraphicsModel(string name, string filePath, Visualization2DOptions visualization2DOptions,
                                                           Action<SegmentKey, SegmentKey> performAdditionalSteps)
        {
            HpsViewModel hpsViewModel = HpsViewFactory.Create();

            var model = Factory.CreateModel();
            hpsViewModel.AttachModel(model);

            SegmentKey segmentKey = model.GetSegmentKey();
            // The document name is stored as UTF-16 user data at index 0. GetDrawingName reads it
            // back with the same encoding and index, so the two must stay matched.
            segmentKey.SetUserData(new IntPtr(0), Encoding.Unicode.GetBytes(name));

            string drawingKeyName = $"{Application.Current.TryFindResource("Layer")} (1)";
            SegmentKey drawingsSegmentKey = segmentKey.Subsegment();
            // The sub-segment is labelled like the first layer and is the drawingKey handed to
            // performAdditionalSteps.
            drawingsSegmentKey.SetUserData(new IntPtr(0), Encoding.Unicode.GetBytes(drawingKeyName));

            // The content is inserted before the Graphics2DModel is built, so the constructor sees
            // the finished segment tree.
            performAdditionalSteps.Invoke(segmentKey, drawingsSegmentKey);

            // Create the Graphics2DModel with the existing segmentKey
            return new Graphics2DModel(model, hpsViewModel, true, filePath, name, visualization2DOptions, false, default, false);
        }

        private static string GetDrawingName(SegmentKey segmentKey)
        {
            segmentKey.ShowUserData(new IntPtr(0), out byte[] nameBytes);
            return Encoding.Unicode.GetString(nameBytes);
        }
        
        private SheetItemModel BuildNewDrawing(SegmentKey modelKey, bool reverseViewOrder)
        {
            string drawingName = GetDrawingName(modelKey);
            SheetItemModel sheetItemModel = new SheetItemModel(this, drawingName, modelKey, DrawingRoot) { IsVisible = true };

            modelKey.ShowSubsegments(out SegmentKey[] viewKeys);
            // When no WPF application is running, the fixed English prefix is used instead.
            string viewNamePrefix = Application.Current != null ? Application.Current.TryFindResource("DefaultViewName").ToString() : DrawingViewString;

            if (reverseViewOrder)
            {
                // This call placed the last view first in 2D Explorer, matching the drawing order in Model Tree UI
                for (int viewIndex = 0; viewIndex < viewKeys.Length; viewIndex++)
                {
                    InsertViewToDrawing(viewNamePrefix, viewKeys, viewIndex, sheetItemModel);
                }
            }
            else
            {
                // This call placed the last view last in 2D Explorer, matching the drawing order in Model Tree UI
                for (int viewIndex = viewKeys.Length - 1; viewIndex >= 0; viewIndex--)
                {
                    InsertViewToDrawing(viewNamePrefix, viewKeys, viewIndex, sheetItemModel);
                }
            }

            DrawingRoot.Children.Add(sheetItemModel);
            return sheetItemModel;
        }

        private void InsertViewToDrawing(string viewNamePrefix, SegmentKey[] viewKeys, int index, SheetItemModel sheetItemModel)
        {
            string viewName = GetDrawingName(viewKeys[index]);

            if (string.IsNullOrEmpty(viewName))
            {
                // Views without a stored name are numbered from 1 by their position in the
                // segment, whatever order the loop visits them in.
                viewName = $"{viewNamePrefix} {index + 1}";
            }

            sheetItemModel.Children.Add(new ViewItemModel(this, viewName, sheetItemModel, viewKeys[index]));
        }

        protected override void DrawMarkups()
        {
            // Draw the markups
            foreach (var markupModel in MarkupsModel.ShapesModel.MarkupModels)
            {
                DrawMarkup(markupModel);
            }

            foreach (var markupModel in MarkupsModel.StampsModel.MarkupModels)
            {
                DrawMarkup(markupModel);
            }

            foreach (var markupModel in MarkupsModel.DimensionsModel.MarkupModels)
            {
                DrawMarkup(markupModel);
            }

            foreach (var markupModel in MarkupsModel.NotesModel.MarkupModels)
            {
                DrawMarkup(markupModel);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Repeated calls return at once, so the view control and view are disposed only once.
            if (_bDisposed)
            {
                return;
            }

            if (disposing)
            {
                ViewControl.Dispose();
                ViewControl = null;

                if (_graphics2DView != null)
                {
                    _graphics2DView.Dispose();
                    _graphics2DView = null;
                }
            }

            _bDisposed = true;

            base.Dispose(disposing);
        }

        protected override HpsViewModel PrepareHPSViewForScreenshot(out LightsModel lightsModel, Model model)
        {
            HPSView.FitWorld();
            lightsModel = null;
            return HPSView;
        }

        protected override void UpdateLayoutSize(int width, int height)
        {
            // A subregion view is refreshed even when the size itself did not change.
            if (_graphics2DView.UpdateViewSize(width, height) ||
                _graphics2DView.GraphicsModel.UsingSubregion)
            {
                _graphics2DView.ViewSizeChanged();
            }
        }

        protected override void UpdateLayoutSize()
        {
            if (_graphics2DView.UpdateViewSize())
            {
                _graphics2DView.ViewSizeChanged();
            }
        }

        protected override void UpdateHighlightColorSegmentStyle()
        {
            StyleManager.ModifyNamedStyleColor(StyleManager.Style.Common2DHighlight, HighlightColor, true);
            StyleManager.ModifyNamedStyleEmission(StyleManager.Style.CommonHighlight, HighlightColor);
        }

        public override string GetDisplayPoint(Point point, bool displayUnits = true)
        {
            string formattedValue = $@"{ConvertLengthFromDefaultToSpecifiedUnit(point.x, _lengthUnit).ToString(PrecisionString)}{MarkupUtilities.NumberSeparator} " +
                                    $"{ConvertLengthFromDefaultToSpecifiedUnit(point.y, _lengthUnit).ToString(PrecisionString)}";

            if (displayUnits)
            {
                formattedValue += $@" {MarkupUtilities.GetAbbreviation(_lengthUnit)}";
            }

            return formattedValue;
        }

        public override void ZoomFit(bool updateView = true)
        {
            Graphics2DView.ZoomFit(updateView);
        }

        public override void SetBackgroundColor(Color color)
        {
            SetWindowBackgroundColor(color);

            _graphics2DView?.Interactive2DView?.UpdateMagnifyingGlassBackgroundColor();
            _graphics2DView?.Update();
        }

        public void UpdateKeyPath()
        {
            _graphics2DView.UpdateKeyPath();
            _graphics2DView.ZoomFit(true);
        }

        public void InitializeGraphicsView()
        {
            _graphics2DView = new Graphics2DView(Events, this);
        }

        public override void DrawMarkup(MarkupModel markupModel)
        {
            markupModel.AddMarkupToView(_graphics2DView);
        }

        /// <summary>
        /// This function uses a nearest neighbor algorithm to "match" corresponding line segments from the two models (first drawing list and second drawing list).
        /// For each line segment, the matched line segment is the closest line segment from the other model that satisfies a specified tolerance.
        /// Matched unique line segments are categorized as changed, and unmatched unique line segments are categorized as unchanged. 
        /// Both drawing lists are moved from their current coordinates to be adjacent on the left side of this function's graphics model with a specified tolerance 
        /// between the adjacent drawings.
        /// </summary>
        /// <param name="tolerance">The tolerance which is the maximum distance between two line segments that are being compared/categorized for change.</param>
        /// <param name="firstDrawingList">The first model to be compared.</param>
        /// <param name="secondDrawingList">The second model to be compared.</param>
        /// <returns>Return a DrawingCompareModel object which is a class that stores and encapsulates change data between two line segment models.</returns>
        public DrawingCompareModel DrawingCompare(double tolerance, List<DrawingItemModel> firstDrawingList, List<DrawingItemModel> secondDrawingList)
        {
            // The tolerance comes in the active unit and is converted to the default unit that the
            // geometry uses. For example, 1 in the active unit becomes its equal in the default
            // unit before the lines are compared.
            tolerance = ConvertLengthFromActiveToDefaultUnit(tolerance);
            return DrawingCompareModel.DrawingCompare(firstDrawingList.ToArray(), secondDrawingList.ToArray(), tolerance , this, Events);
        }
        
        /// <summary>
        /// Computes the cumulative bounding box of all visible drawing items in the specified drawing root, or a specified drawing item and all of its
        /// children, the bounding box is returned. If there are no shown items, <c>null</c> is returned.
        /// </summary>
        /// <param name="respectVisibility">If <c>true</c>, only calculate the bounds of visible items at the top level, otherwise calculate the bounds
        ///     of all items in the specified drawing root or specified item and all of its children.</param>
        /// <param name="item">The item to calculate the bounds of. If <c>null</c>, the <see cref="DrawingRoot"/> is used.</param>
        /// <returns>The cumulative bounding box of the items, or <c>null</c> if there are no items.</returns>
        public Point[] GetBounds(bool respectVisibility = true, DrawingItemModel item = null)
        {
            // A null item means the whole document.
            item ??= DrawingRoot;

            Point[] aabb = BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();

            if (respectVisibility)
            {
                // The boxes of the top visible items are combined by hand, so hidden segments add
                // nothing. If no child has any bounds, the result is null and not the initial
                // empty box.
                bool anyChildHasBounds = false;
                Point[] aggregateAABB = BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();
                
                foreach (var child in item.CollectTopVisibleItems())
                {
                    // The item's own bounds are used first. If the item has none, the bounds of
                    // its segment geometry are used instead.
                    if (child.GetBounds(true, ref aabb) || BoundingBoxUtilities.GetSegmentBoundingBox(child.SegmentKey, out aabb))
                    {
                        anyChildHasBounds = true;

                        // 7770 For some reason the calculation (or use of) the AABB isn't properly respecting visibility of the bounding box segments.
                        // We have to do a test to determine if any child's geometry is drawn. The solution is to just accumulate them ourself.
                        BoundingBoxUtilities.AccumulateAxisAlignedBoundingBox(aabb, ref aggregateAABB);
                    }
                }

                return anyChildHasBounds ? aggregateAABB : null;
            }

            // When visibility is ignored, the bounds are those of the whole item, or null if
            // neither source gives any.
            return item.GetBounds(false, ref aabb) || BoundingBoxUtilities.GetSegmentBoundingBox(item.SegmentKey, out aabb)
                       ? aabb
                       : null;
        }

        public Point2F[] GetPoint2FBounds(bool respectVisibility = true, DrawingItemModel item = null)
        {
            // This passes on the null from GetBounds when there are no bounds.
            return GetBounds(respectVisibility, item).ConvertToPoint2D();
        }

        public override void UpdateGrid()
        {
            GridModel.CellSize = GridCellSize;
            GridModel.LengthUnit = GridRulerUnit;
            GridModel.LineColor = new RGBAColor(GridLineColor.ScR, GridLineColor.ScG, GridLineColor.ScB, GridLineColor.ScA);

            base.UpdateGrid();
        }

        public override void ToggleGrid()
        {
            DisplayGrid = !DisplayGrid;
            _graphics2DView.ToggleGrid();
        }

        public void ReloadStamps()
        {
            // Stamps from shared settings take priority when they are available and load
            // successfully. Otherwise the local stamps are loaded.
            Stamps = ApplicationProperties.IsSharedSettingsAvailable && StampUtilities.FindLoadStamps(SharedSettings.Default.SharedSettingsDirectoryPath, out var sharedStamps)
                         ? sharedStamps
                         : StampUtilities.Load(out _);

            // A stamp selected earlier is looked up again by Key in the reloaded list. With no
            // earlier selection, the stamp name saved in settings is used.
            SelectedStamp = SelectedStamp != null 
                                ? Stamps.FirstOrDefault(a => a.Key == SelectedStamp.Key) 
                                : Stamps.FirstOrDefault(a => a.Name == Viewer2DSettings.Default.SelectedStamp);
            // If neither lookup matches, the last stamp is chosen. If the list is empty,
            // SelectedStamp stays null.
            SelectedStamp ??= Stamps.LastOrDefault();
        }

        /// <inheritdoc />
        public override void Initialize()
        {
            // The view must exist before base initialisation, and before the grid update below
            // uses it.
            InitializeGraphicsView();
            base.Initialize();

            if (GridModel.Enabled)
            {
                _graphics2DView.UpdateGrid();
            }
        }

        public bool ImportFile(string filePath, IEventAggregator events, ProgressNotifierModel progressNotifierModel,
                               Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions,
                               List<ImportModel> importModels = null, CancellationToken cancellationToken = default)
        {
            // Setup and execute the import process
            ImportConfigurationsModel returnedImportConfigurationsModel = ImportFile(filePath, null, events,
                                                                                     progressNotifierModel,
                                                                                     null,
                                                                                     visualization2DOptions, visualization3DOptions,
                                                                                     out _, out Dictionary<string, GraphicsModel> graphicsModels, cancellationToken, importModels);
            // A cancelled import, or one that produced no configuration, returns false before
            // anything is added to this document.
            if (cancellationToken.IsCancellationRequested || returnedImportConfigurationsModel == null)
            {
                return false;
            }
            // Only need to process 2D view models.
            KeyValuePair<string, GraphicsModel>[] graphics2DModels = graphicsModels == null
                                                                         ? Array.Empty<KeyValuePair<string, GraphicsModel>>()
                                                                         : graphicsModels.Where(x => x.Value is Graphics2DModel).ToArray();

            // index walks the non-3D configurations and graphics2DModels together, so the Nth
            // configuration uses the Nth loaded 2D model. It is advanced even when a configuration
            // is skipped or loaded as a simple model, which keeps the pairing by position.
            int index = 0;
            foreach (var importConfigurationModel in returnedImportConfigurationsModel.Configurations.Where(a => a.DocumentType != DocumentType.Document3D))
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                // Try to import all of the models in the ImportModel.
                if (importConfigurationModel.ImportAction == ImportAction.Import)
                {
                    // Check if we can add the file as a simple model (.prc file for example)
                    if (importConfigurationModel.LoadedModel is not null)
                    {
                        AddModel(importConfigurationModel.LoadedModel.GetSegmentKey(), false);
                    }
                    else
                    {
                        // We couldn't import it as a simple model, it most be a CADEX model or an exchange format.
                        // A CADEX model or an exchange format is exepected to just have a single Graphics2DModel in the graphicsModels list.

                        if (graphics2DModels.Length <= index)
                        {
                            continue;
                        }

                        // Check if this is a Graphics2DModel.
                        Graphics2DModel loadedGraphics2DModel = graphics2DModels[index].Value as Graphics2DModel;
                        if (loadedGraphics2DModel != null)
                        {
                            // Copy the MarkupModels to this Graphics2DModel.
                            foreach (HPS.SegmentKey importedModelKey in loadedGraphics2DModel.ModelKeys)
                            {
                                // The view order is reversed only for drawings that are not
                                // Pellenix legacy files.
                                AddModel(importedModelKey, !loadedGraphics2DModel.IsPellenixLegacyFile);
                            }

                            foreach (var markupModel in loadedGraphics2DModel.MarkupsModel.ShapesModel.MarkupModels)
                            {
                                MarkupsModel.ShapesModel.AddMarkupModel(markupModel);
                            }

                            foreach (var markupModel in loadedGraphics2DModel.MarkupsModel.StampsModel.MarkupModels)
                            {
                                MarkupsModel.StampsModel.AddMarkupModel(markupModel);
                            }

                            foreach (var markupModel in loadedGraphics2DModel.MarkupsModel.DimensionsModel.MarkupModels)
                            {
                                MarkupsModel.DimensionsModel.AddMarkupModel(markupModel);
                            }

                            foreach (var markupModel in loadedGraphics2DModel.MarkupsModel.NotesModel.MarkupModels)
                            {
                                MarkupsModel.NotesModel.AddMarkupModel(markupModel);
                            }

                            // Its segments and markups now belong to this model, so the loaded
                            // model is disposed once the copying is done.
                            loadedGraphics2DModel.Dispose();
                        }

                        // The merged entry is removed from graphicsModels. Otherwise it would also
                        // be opened as a separate document by the message published below.
                        graphicsModels?.Remove(graphics2DModels[index].Key);
                    }
                }

                ++index;
            }

            // Draw all of the markups contained in the MarkupModel.
            DrawMarkups();

            // Zoom fit all the loaded models.
            ZoomFit(false);

            // Update the render control now that all the graphics have been loaded.
            UpdateCanvas();

            // Any graphics models that were not merged here, such as 3D results, are opened as
            // documents of their own.
            if (graphicsModels?.Count > 0)
            {
                events.PublishOnUIThread(new AddGraphicsModelsAsNewDocumentsMessage(graphicsModels));
            }
            
            if (ApplicationSettings.Default.OptimizeMemoryEnabled)
            {
                MemoryOptimizer.Optimize();
            }

            // The import configuration is cleared once merging is finished.
            ImportConfigurationsModel = null;

            return true;
        }

        public void AddModel(SegmentKey modelSegmentKey, bool reverseViewOrder)
        {
            // The segment is moved under ModelSegmentKey before its sheet is built. This way the
            // views read by BuildNewDrawing are the ones that now belong to this document.
            modelSegmentKey.MoveTo(ModelSegmentKey);
            ModelKeys.Add(modelSegmentKey);

            SheetItemModel drawingItemModel = BuildNewDrawing(modelSegmentKey, reverseViewOrder);
            Events.PublishOnUIThread(new AddDrawingMessage(drawingItemModel));
        }

        public bool RemoveModel(int modelIndex)
        {
            // Out-of-range indices, including negative ones, return false with nothing changed.
            // With an empty ModelKeys every index is rejected.
            if (modelIndex >= ModelKeys.Count || modelIndex < 0)
            {
                return false;
            }

            // Deleting the segment, dropping its key and removing the sheet all use the same
            // index, so ModelKeys and DrawingRoot.Children must stay in step. AddModel and
            // BuildNewDrawing append to both lists together. Removing from only one list would
            // make later indices delete the wrong sheet.
            ModelKeys.ElementAt(modelIndex).Delete();
            ModelKeys.RemoveAt(modelIndex);
            DrawingRoot.Children.RemoveAt(modelIndex);

            UpdateCanvas();

            return true;
        }

        public void UpdateHighlightForMeasurement(List<DrawingItemModel> drawingItemModels, bool enable)
        {
            // Calls with an empty list, or after the view control has been disposed, change
            // nothing and do not redraw.
            if (drawingItemModels.Count == 0 || ViewControl == null)
            {
                return;
            }

            // Null entries are skipped and not treated as errors.
            foreach (var drawingItemModel in drawingItemModels.Where(drawingItemModel => drawingItemModel != null))
            {
                drawingItemModel.SetHighlightStyle(enable);
                drawingItemModel.IsSelectedForMeasurement = enable;
            }

            UpdateCanvas();
        }

        #endregion
    }
}
