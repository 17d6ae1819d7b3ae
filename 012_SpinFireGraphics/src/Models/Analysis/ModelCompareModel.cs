using Caliburn.Micro;
using HPS;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Analysis.ModelCompare;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;


namespace SpinFire.Graphics.Models.Analysis
{
    /// <summary>
    /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
    /// <br/>
    /// <br/>
    /// Class used to initialize, validate, and unload a Model Compare.
    /// </summary>
    public class ModelCompareModel : IDisposable
    {
        #region enum ModelCompareColor

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// Used to specify what color the Model Compare surfaces should be set to.
        /// </summary>
        public enum ModelCompareColor
        {
            /// <summary>
            /// The Model Compare surfaces added to the view should be set to the default added color.
            /// </summary>
            Added,

            /// <summary>
            /// The Model Compare surfaces added to the view should be set to the default unchanged color.
            /// </summary>
            Unchanged,

            /// <summary>
            /// The Model Compare surfaces added to the view should be set to the default removed color.
            /// </summary>
            Removed,
        }

        #endregion


        #region Fields

        /// <summary>
        /// These names link each segment to its group: Intersection is unchanged (principle1),
        /// Added is principle2 and Removed is principle3. Reloading a project looks the segments up
        /// by these names.
        /// </summary>
        const string principle1Segment = "Intersection";
        const string principle2Segment = "Added";
        const string principle3Segment = "Removed";

        /// <summary>
        /// This signature is written to user data slot 0 of the compare's root segment, and it is
        /// what marks a segment as a Model Compare.
        /// </summary>
        static readonly byte[] modelComparSignature = Encoding.ASCII.GetBytes("SpinFireModelCompare");

        bool isDisposed = false;
        int viewsCounter = 0;

        IncludeKey modelCompareInclude;
        SegmentKey principle3SegmentKey, principle1SegmentKey, principle2SegmentKey;
        SegmentKey renderedPrinciple3SegmentKey, renderedPrinciple1SegmentKey, renderedPrinciple2SegmentKey;
        /// <summary>
        /// Both are sized to MaxNumberOfGraphicsViews, so every view index must be below that
        /// value.
        /// </summary>
        int[] sliderValues;
        /// <summary>
        /// This holds the indexes of the views currently showing the compare. Its count decides
        /// when the include is created or deleted.
        /// </summary>
        HashSet<int> viewNumbers;
        (SegmentKey PostCompareSegmentKey, SegmentKey Principle1PostCompareSegmentKey, SegmentKey Principle2PostCompareSegmentKey)?[] renderedSegmentKeys;

        Graphics3DModel graphics3DModel;

        bool hideUnchangedGeometry;
        ModelCompareSurfaceModel[] modelCompareSurfaceModels;

        #endregion


        #region Properties

        /// <summary>
        /// Gets the ModelCompareData associated with this instance.
        /// </summary>
        public ModelCompareData ModelCompareData { get; private set; }

        /// <summary>
        /// Gets the ModelCompareType associated with this instance.
        /// </summary>
        public ModelCompareType Type => this.ModelCompareData.Type;

        /// <summary>
        /// Gets the ID associated with this Model Compare.
        /// </summary>
        public string ID => this.ModelCompareData.ID;

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// Gets or sets a value determining whether the unchanged geometry is hidden on all views.
        /// </summary>
        public bool HideUnchangedGeometry
        {
            get
            {
                return this.hideUnchangedGeometry;
            }
            set
            {
                // Only the selected view is refreshed here. Other views pick up the new flag when
                // their slider value is next applied.
                this.hideUnchangedGeometry = value;
                this.UpdateSliderValue(this.graphics3DModel.SelectedGraphics3DView);
                this.graphics3DModel.SelectedGraphicsView.Update();
            }
        }

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// Gets or sets the number of graphics views this Model Compare is currently being displayed in.
        /// If the Model Compare is no longer rendered on any graphics views, then that indicates this
        /// instance is no longer needed and should be disposed. As such, when this value is set to zero,
        /// <see cref="HPS.Key.Delete"/> and <see cref="HPS.Object.Dispose"/> are both called.
        /// </summary>
        public int ViewsCounter
        {
            get
            {
                return this.viewsCounter;
            }
            set
            {
                // Setting the current value again does nothing. Dropping to zero closes the
                // results view if it belongs to this compare and then disposes this instance.
                if (this.viewsCounter != value)
                {
                    this.viewsCounter = value;
                    if (this.viewsCounter == 0)
                    {
                        // The results view is closed only when it shows this compare, so results
                        // of another compare stay open.
                        if (this.graphics3DModel.ModelCompareResultsViewModel != null && this.graphics3DModel.ModelCompareResultsViewModel.ModelCompareModel == this)
                        {
                            this.graphics3DModel.ModelCompareResultsViewModel.Close(false);
                            this.graphics3DModel.ModelCompareResultsViewModel = null;
                        }

                        this.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// Gets the <see cref="SegmentKey"/> associated with this instance.
        /// </summary>
        public SegmentKey ModelCompareSegment { get; private set; }

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// Retrieves the <see cref="HPS.Exchange.CADModel"/> associated with this instance, if created from a
        /// <see cref="ModelCompareType.BRep"/>. Otherwise, <see langword="null"/> will be
        /// returned.
        /// </summary>
        public HPS.Exchange.CADModel CADModel { get; private set; }

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// Retrieves the <see cref="SceneItemModel"/> associated with this instance, if created from a
        /// <see cref="CADModel"/>. Otherwise, <see langword="null"/> will be returned.
        /// </summary>
        public SceneItemModel SceneItemModel { get; private set; }

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// Gets or sets the <see cref="IBrowser3DAssemblyViewModel"/>, which is populated whenever
        /// any item in this model compare is clicked in the Browser3DView.
        /// </summary>
        public IBrowser3DAssemblyViewModel Browser3DAssemblyViewModel { get; set; }

        /// <summary>
        /// Allows you to positionally associate a <see cref="GeometryData"/> with a Model Compare. When a Model
        /// Compare's geometry data is being set, you should assign the geometry data to this value. If this is not
        /// populated, <see cref="ResetGeometryData"/> derives a geometry data from the view's current one instead.
        /// </summary>
        public GeometryData DefaultGeometryData { get; set; }

        #endregion


        #region Methods

        #region Dispose

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// <b>NOTE:</b> If the <see cref="Type"/> is
        /// <see cref="ModelCompareType.Tessellation"/>, and you are replacing this Model Compare with a
        /// different one, you must ensure to close the results view first.
        /// <br/>
        /// <br/>
        /// Releases all resource used by the <see cref="SpinFire.Graphics.Models.Analysis.ModelCompareModel"/> object.
        /// </summary>
        /// <param name="disposing">Called whenever the last graphics view containing this Model Compare is closed.</param>
        protected virtual void Dispose(bool disposing)
        {
            // A second call returns here, so keys are never deleted twice.
            if (isDisposed) return;

            // The finalizer passes false, which only marks the instance as disposed. HPS keys are
            // released only through Dispose().
            if (disposing)
            {
                if (this.CADModel != null)
                {
                    // CAD model compares release their styles and scene items. The three group
                    // keys belong to that scene item, so they are not deleted separately.
                    if (this.SceneItemModel != null)
                    {
                        this.SceneItemModel.RecursivelyRemoveStyles();
                        this.SceneItemModel.Dispose();
                    }

                    this.CADModel = null;
                }
                else
                {
                    // For Segments and Geometry compares, the removed and added keys are always
                    // set. The unchanged key is null for Geometry compares and for loaded compares
                    // with only two subsegments.
                    this.principle3SegmentKey.Delete();
                    this.principle3SegmentKey.Dispose();
                    this.principle3SegmentKey = null;

                    if (this.principle1SegmentKey != null)
                    {
                        this.principle1SegmentKey.Delete();
                        this.principle1SegmentKey.Dispose();
                        this.principle1SegmentKey = null;
                    }

                    this.principle2SegmentKey.Delete();
                    this.principle2SegmentKey.Dispose();
                    this.principle2SegmentKey = null;

                    if (this.modelCompareSurfaceModels != null)
                    {
                        foreach (var modelCompareSurfaceModel in this.modelCompareSurfaceModels)
                        {
                            modelCompareSurfaceModel.Dispose();
                        }
                        this.modelCompareSurfaceModels = null;
                    }
                }
                this.SceneItemModel = null;

                // The ID is removed before the data and graphics3DModel references are cleared,
                // because it is read from them.
                graphics3DModel.ModelCompareModelsByGuid.Remove(this.ModelCompareData.ID);
                this.ModelCompareData = null;
                this.graphics3DModel = null;
            }

            isDisposed = true;
        }

        #endregion


        #region ModelCompare(AssemblyItemModel[] firstAssemblyItemModels, AssemblyItemModel[] secondAssemblyItemModels, double modellingTolerance, Graphics3DModel graphics3DModel, IEventAggregator events)

        static AssemblyItemModel[] GatherSolidsAndOpenShells(AssemblyItemModel[] assemblyItemModels)
        {
            // Each item is expanded into all of its Solid and OpenShell descendants, and the
            // results of all items are flattened into one array.
            return assemblyItemModels.SelectMany(item => item.GetAllAssemblyItemsByTwoBaseTypes<AssemblyItemModel>(AssemblyItemModel.AssemblyItemType.Solid,
                                                                                                                   AssemblyItemModel.AssemblyItemType.OpenShell))
                                     .ToArray();
        }

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// Initialize and validate a Model Compare based on the <see cref="AssemblyItemModel"/> arrays with
        /// a given <paramref name="modellingTolerance"/> and <paramref name="events"/>.
        /// </summary>
        /// <param name="firstAssemblyItemModels">Represents the first set of <see cref="AssemblyItemModel"/> to compare.</param>
        /// <param name="secondAssemblyItemModels">Represents the second set of <see cref="AssemblyItemModel"/> to compare.</param>
        /// <param name="modellingTolerance">Represents the modelling tolerance to use when comparing geometry.</param>
        /// <param name="graphics3DModel">The <see cref="Graphics3DModel"/> for which the Model Compare Model is to be
        /// loaded into. The Model Compare Model will not be rendered.</param>
        /// <param name="events">Used to create a <see cref="Common.Models.ProgressNotifierModel"/>.</param>
        public static ModelCompareModel ModelCompare(AssemblyItemModel[] firstAssemblyItemModels, AssemblyItemModel[] secondAssemblyItemModels, double modellingTolerance, Graphics3DModel graphics3DModel, IEventAggregator events, ModelCompareType modelCompareType)
        {
            switch (modelCompareType)
            {
                case ModelCompareType.BRep:
                    graphics3DModel.ModelCompareViewModel.NotifyOfProcessingValueChanged(0);
                    var firstComparePolygonalEntityIds = GatherSolidsAndOpenShells(firstAssemblyItemModels)
                                                                          .Where(item => item.IsVisible is not false)
                                                                          .ToArray();
                    var secondComparePolygonalEntityIds = GatherSolidsAndOpenShells(secondAssemblyItemModels)
                                                                           .Where(item => item.IsVisible is not false)
                                                                           .ToArray();
                    // A false return from the progress notification stops the compare, and null is
                    // returned.
                    if (!graphics3DModel.ModelCompareViewModel.NotifyOfProcessingValueChanged(.1f)) return null;

                    // The matrices are gathered from the same filtered arrays, so they stay
                    // index-aligned with the exchange entities below.
                    var firstModelCompareMatrices = AssemblyItemModel.GatherAssociatedNetModellingMatrices(firstComparePolygonalEntityIds);
                    var secondModelCompareMatrices = AssemblyItemModel.GatherAssociatedNetModellingMatrices(secondComparePolygonalEntityIds);
                    if (!graphics3DModel.ModelCompareViewModel.NotifyOfProcessingValueChanged(.2f)) return null;

                    var firstExchangeEntities = firstComparePolygonalEntityIds.Select(item => item.GetExchangeEntity()).ToArray();
                    var secondExchangeEntities = secondComparePolygonalEntityIds.Select(item => item.GetExchangeEntity()).ToArray();

                    // The colours are passed in the order unchanged, removed, added. A failed
                    // compare returns null, and its message is not passed on.
                    if (MCManager.ModelCompare(firstExchangeEntities,
                                               secondExchangeEntities,
                                               firstModelCompareMatrices,
                                               secondModelCompareMatrices,
                                               Viewer3DSettings.Default.ModelCompareUnchangedColor,
                                               Viewer3DSettings.Default.ModelCompareRemovedColor,
                                               Viewer3DSettings.Default.ModelCompareAddedColor,
                                               modellingTolerance,
                                               out var compareExchangeEntity,
                                               out var exceptionMessage) is false)
                    {
                        return null;
                    }
                    if (!graphics3DModel.ModelCompareViewModel.NotifyOfProcessingValueChanged(.7f)) return null;

                    // The import progress notifier starts at 0.7, the last value reported above.
                    if (ImportManager.CreateModelFromExchangeEntities(events,
                                                                      default,
                                                                      new HPS.Exchange.ImportOptionsKit(),
                                                                      new ProgressNotifierModel(events, 0.7, 0.3),
                                                                      out var cadModel,
                                                                      out exceptionMessage,
                                                                      compareExchangeEntity,
                                                                      default) is false)
                    {
                        return null;
                    }

                    return new ModelCompareModel(cadModel, graphics3DModel);
                case ModelCompareType.Tessellation:
                    if (!graphics3DModel.ModelCompareViewModel.NotifyOfProcessingValueChanged(0)) return null;

                    var firstCompareData = AssemblyItemModel.CopyPolygonalItemsWithoutSubnetMatrices(firstAssemblyItemModels, true);
                    // An empty point list on either side means there is nothing to compare, so
                    // null is returned.
                    if (firstCompareData.Point.Length == 0) return null;

                    var secondCompareData = AssemblyItemModel.CopyPolygonalItemsWithoutSubnetMatrices(secondAssemblyItemModels, true);
                    if (secondCompareData.Point.Length == 0) return null;
                    if (!graphics3DModel.ModelCompareViewModel.NotifyOfProcessingValueChanged(.3f)) return null;

                    // Geometry found only in the first set is the removed group, and geometry
                    // found only in the second set is the added group.
                    var principle3Data = SegmentUtilities.CalculateUnsharedShellData(firstCompareData, secondCompareData);
                    if (!graphics3DModel.ModelCompareViewModel.NotifyOfProcessingValueChanged(.4f)) return null;

                    var principle2Data = SegmentUtilities.CalculateUnsharedShellData(secondCompareData, firstCompareData);
                    if (!graphics3DModel.ModelCompareViewModel.NotifyOfProcessingValueChanged(.5f)) return null;

                    // Geometry found in both sets is the unchanged (intersection) group.
                    var principle1Data = SegmentUtilities.CalculateSharedShellData(firstCompareData, secondCompareData);
                    if (!graphics3DModel.ModelCompareViewModel.NotifyOfProcessingValueChanged(.7f)) return null;

                    // The compare gets its own root segment. It is not drawn until ShowInView
                    // includes it into the model segment.
                    var modelCompareKey = Database.CreateRootSegment();
                    modelCompareKey.GetSelectabilityControl().SetEverything(Selectability.Value.Selectable);

                    // The subsegment order here does not matter on reload, because the constructor
                    // names each segment and loading looks them up by name first.
                    var principle3Key = modelCompareKey.Subsegment();
                    var principle2Key = modelCompareKey.Subsegment();
                    var principle1Key = modelCompareKey.Subsegment();

                    principle3Key.InsertShell(ByteUtilities.VertexConversion(principle3Data));
                    principle2Key.InsertShell(ByteUtilities.VertexConversion(principle2Data));
                    principle1Key.InsertShell(ByteUtilities.VertexConversion(principle1Data));
                    if (!graphics3DModel.ModelCompareViewModel.NotifyOfProcessingValueChanged(.8f)) return null;

                    // This is needed to ensure that every part of the shell shows up for both views.
                    // Otherwise, the principle1 segment will be partially occluded by the Added or
                    // Removed surfaces, as a result of being on the same plane.
                    principle3Key.GetDrawingAttributeControl().SetFaceDisplacement(1);
                    principle2Key.GetDrawingAttributeControl().SetFaceDisplacement(1);
                    principle1Key.GetDrawingAttributeControl().SetFaceDisplacement(-1);

                    modelCompareKey.GetStyleControl().PushSegment(graphics3DModel.StyleManager.GetRenderModeSegment(graphics3DModel.DefaultRenderMode),
                                                                  Managers.SegmentStyleManager.RenderingCondition);

                    // These are the base colours. SetSegmentColors can change them later.
                    principle3Key.GetMaterialMappingControl().SetFaceColor(ColorUtilities.RGBAColorFromColor(Viewer3DSettings.Default.ModelCompareRemovedColor));
                    principle2Key.GetMaterialMappingControl().SetFaceColor(ColorUtilities.RGBAColorFromColor(Viewer3DSettings.Default.ModelCompareAddedColor));
                    principle1Key.GetMaterialMappingControl().SetFaceColor(ColorUtilities.RGBAColorFromColor(Viewer3DSettings.Default.ModelCompareUnchangedColor));

                    if (!graphics3DModel.ModelCompareViewModel.NotifyOfProcessingValueChanged(.9f)) return null;
                    return new ModelCompareModel(graphics3DModel, ModelCompareType.Tessellation, modelCompareKey, principle3Key, principle1Key, principle2Key);
                case ModelCompareType.Visual:
                    // A Geometry compare holds the first and second sets as two whole shells. The
                    // view's subwindow compares them when ShowInView sets model compare mode.
                    var principle1ModelCompareKey = Database.CreateRootSegment();
                    var principle1KeyPath1 = principle1ModelCompareKey.Subsegment();
                    var principle1KeyPath2 = principle1ModelCompareKey.Subsegment();

                    var firstPointLists = new List<HPS.Point[]>();
                    var firstFaceLists = new List<int[]>();
                    foreach (var first in firstAssemblyItemModels)
                    {
                        first.CreateAggregateShell(out var pointList, out var faceList, true);
                        firstPointLists.Add(pointList);
                        firstFaceLists.Add(faceList);
                    }
                    // The per-item point and face lists are merged into one shell per set.
                    ShellUtilities.AggregateFaceAndPointLists(firstFaceLists.ToArray(), firstPointLists.ToArray(), out var firstPoints, out var firstFaces);

                    var secondPointLists = new List<HPS.Point[]>();
                    var secondFaceLists = new List<int[]>();
                    foreach (var second in secondAssemblyItemModels)
                    {
                        second.CreateAggregateShell(out var pointList, out var faceList, true);
                        secondPointLists.Add(pointList);
                        secondFaceLists.Add(faceList);
                    }
                    ShellUtilities.AggregateFaceAndPointLists(secondFaceLists.ToArray(), secondPointLists.ToArray(), out var secondPoints, out var secondFaces);

                    principle1KeyPath1.InsertShell(firstPoints, firstFaces);
                    principle1KeyPath2.InsertShell(secondPoints, secondFaces);
                    // The first set is passed as the removed segment and the second as the added
                    // one. There is no intersection segment in this mode.
                    return new ModelCompareModel(graphics3DModel, ModelCompareType.Visual, principle1ModelCompareKey, principle1KeyPath1, null, principle1KeyPath2);
                default:
                    return null;
            }
        }

        #endregion


        #region ModelCompareSliderValue

        void HandleHideUnchanged(int modelCompareSliderValue, int viewIndex)
        {
            // Only Segments and CAD model compares that are shown in this view have styled
            // segments; Geometry compares and views not showing this compare return here without
            // changing anything.
            if (this.renderedSegmentKeys[viewIndex] is not (SegmentKey postCompareSegmentKey, SegmentKey principle1PostCompareSegmentKey, SegmentKey principle2PostCompareSegmentKey)) return;

            // The slider is read as a percentage. Its magnitude fades the unchanged geometry only
            // while HideUnchangedGeometry is set, for example ±50 gives 1 - 0.5 = 0.5, and 0.495
            // after scaling. Otherwise the unchanged alpha stays at 0.99.
            var principle3And2Alpha = this.hideUnchangedGeometry ? 1 - Math.Abs(modelCompareSliderValue) / 100.0f : 1;
            // Values below 0.01 are raised to 0.01 and all others are scaled by 0.99, so the faces
            // never become fully transparent or fully opaque. A slider of ±100 or beyond gives
            // 0.01.
            principle3And2Alpha = principle3And2Alpha < 0.01f ? 0.01f : principle3And2Alpha * 0.99f;
            principle1PostCompareSegmentKey.GetMaterialMappingControl().SetFaceAlpha(principle3And2Alpha);

            // A negative slider fades the removed group. The third tuple item is the style segment
            // pushed onto the removed (principle3) key, for example -30 gives 0.7 * 0.99 = 0.693.
            var principle3Alpha = modelCompareSliderValue >= 0 ? 1 : 1 - modelCompareSliderValue / -100.0f;
            principle3Alpha = principle3Alpha < 0.01f ? 0.01f : principle3Alpha * 0.99f;
            principle2PostCompareSegmentKey.GetMaterialMappingControl().SetFaceAlpha(principle3Alpha);

            // A positive slider fades the added group. The first tuple item is the style segment
            // pushed onto the added (principle2) key, for example +80 gives 0.2 * 0.99 = 0.198.
            var principle2Alpha = modelCompareSliderValue <= 0 ? 1 : 1 - modelCompareSliderValue / 100.0f;
            principle2Alpha = principle2Alpha < 0.01f ? 0.01f : principle2Alpha * 0.99f;
            postCompareSegmentKey.GetMaterialMappingControl().SetFaceAlpha(principle2Alpha);
        }

        #endregion


        #region SetPrincipleSegmentKey

        void SetupCADModelModelCompareResources(CADModelItemModel cadModelItemModel)
        {
            // The three compare groups are expected four levels down, always through the first
            // child, under the scene item's first child.
            var principleAssemblyItemModel = cadModelItemModel.Children[0].AssemblyBranchItemModel.Children[0].AssemblyBranchItemModel.Children[0].AssemblyBranchItemModel.Children[0].AssemblyBranchItemModel;

            // The group is looked up by name first. If it is not found, children 0, 1 and 2 are
            // taken as unchanged, removed and added, and each is renamed so later loads find it by
            // name. Fewer than three children makes the positional fallback fail.
            this.principle1SegmentKey = principleAssemblyItemModel.Children.FirstOrDefault(item => item.Name == principle1Segment)?.SegmentKey;
            if (this.principle1SegmentKey == null)
            {
                this.principle1SegmentKey = principleAssemblyItemModel.Children[0].SegmentKey;
                principleAssemblyItemModel.Children[0].ChangeName(principle1Segment);
            }

            this.principle3SegmentKey = principleAssemblyItemModel.Children.FirstOrDefault(item => item.Name == principle3Segment)?.SegmentKey;
            if (this.principle3SegmentKey == null)
            {
                this.principle3SegmentKey = principleAssemblyItemModel.Children[1].SegmentKey;
                principleAssemblyItemModel.Children[1].ChangeName(principle3Segment);
            }

            this.principle2SegmentKey = principleAssemblyItemModel.Children.FirstOrDefault(item => item.Name == principle2Segment)?.SegmentKey;
            if (this.principle2SegmentKey == null)
            {
                this.principle2SegmentKey = principleAssemblyItemModel.Children[2].SegmentKey;
                principleAssemblyItemModel.Children[2].ChangeName(principle2Segment);
            }
        }

        /// <summary>
        /// This ORs the condition of every view currently showing the compare. It returns null when
        /// no view is shown.
        /// </summary>
        ConditionalExpression ConditionalExpressionForSegment()
        {
            ConditionalExpression conditionalExpression = null;
            foreach (var viewNumber in this.viewNumbers)
            {
                var segmentConditionalExpressionEnabled = this.graphics3DModel.ViewConditionalExpressions[viewNumber];
                conditionalExpression = conditionalExpression == null ? segmentConditionalExpressionEnabled : conditionalExpression.OR(segmentConditionalExpressionEnabled);
            }

            return conditionalExpression;
        }

        void AdjustModelKeyPathConditionalExpression()
        {
            this.modelCompareInclude.SetConditionalExpression(this.ConditionalExpressionForSegment());
        }

        /// <summary>
        /// Each view gets its own style segment, pushed under that view's condition, so alpha set
        /// for one view does not affect the others. The caller owns the returned segment, and
        /// ResetModelCompareSegment deletes it.
        /// </summary>
        SegmentKey StyleModelCompareSegment(SegmentKey segmentKey, int viewNumber)
        {
            var modelCompareResultsStyleSegment = Database.CreateRootSegment();
            modelCompareResultsStyleSegment.GetAttributeLockControl()
                .SetLock((AttributeLock.Type)50331712)
                .SetLock((AttributeLock.Type)50331700);

            segmentKey.GetStyleControl().PushSegment(modelCompareResultsStyleSegment, this.graphics3DModel.ViewConditionalExpressions[viewNumber]);

            return modelCompareResultsStyleSegment;
        }

        void ResetModelCompareSegment(SegmentKey segmentKey, SegmentKey styledSegmentKey, int viewNumber)
        {
            // Flush is given the same condition that was used for the push, so only this view's
            // entry is removed before the segment is deleted.
            segmentKey.GetStyleControl().Flush(styledSegmentKey, this.graphics3DModel.ViewConditionalExpressions[viewNumber]);
            styledSegmentKey.Delete();
            styledSegmentKey.Dispose();
        }

        #endregion


        void HandleSegmentModelCompareResources()
        {
            if (this.ModelCompareData.Type != ModelCompareType.Tessellation) return;

            // The surface models are created in the order added, unchanged, removed. They need the
            // group keys, which is why this runs after the keys are assigned.
            this.modelCompareSurfaceModels = [
                new(this.principle2SegmentKey, this, this.graphics3DModel),
                new(this.principle1SegmentKey, this, this.graphics3DModel),
                new(this.principle3SegmentKey, this, this.graphics3DModel)
                ];
        }

        /// <summary>
        /// Geometry compares are never tagged, so TryGetModelCompareID returns false for their
        /// keys. principle1SegmentKey must already be set for a CAD model compare, because its root
        /// segment is the one tagged.
        /// </summary>
        void EnsureRootModelCompareSegmentContainsAttribute()
        {
            if (Type == ModelCompareType.Visual) return;

            (Type == ModelCompareType.BRep ? OperatorUtilities.GetRootSegmentKey(this.principle1SegmentKey) : this.ModelCompareSegment)
                .SetUserData(new IntPtr(0), modelComparSignature)
                .SetUserData(new IntPtr(1), Encoding.ASCII.GetBytes(ID));
        }

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// Updates the slider value (in the rendered results if rendered on the <paramref name="graphics3DView"/>)
        /// based the stored value in the <see cref="SpinFire.Graphics.Models.Analysis.ModelCompareModel"/>.
        /// </summary>
        /// <param name="graphics3DView"><see cref="Graphics3DView"/> on which this Model Compare is to be potentially
        /// added.</param>
        public void UpdateSliderValue(Graphics3DView graphics3DView)
        {
            // Views whose geometry data is not Model Compare data are left unchanged.
            if (graphics3DView.GeometryData is ModelCompareGeometryData modelCompareGeometryData)
            {
                this.sliderValues[graphics3DView.Index] = modelCompareGeometryData.SliderValue;
                this.HandleHideUnchanged(modelCompareGeometryData.SliderValue, graphics3DView.Index);
            }
        }

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// Gets the stored slider value on the specified <paramref name="graphics3DView"/>.
        /// </summary>
        public int GetSliderValue(Graphics3DView graphics3DView)
        {
            return this.sliderValues[graphics3DView.Index];
        }

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// Sets the slider value (in the rendered results if rendered on the <paramref name="graphics3DView"/>)
        /// based on the passed in <paramref name="value"/>.
        /// </summary>
        public void SetSliderValue(Graphics3DView graphics3DView, int value)
        {
            // The value is stored and applied even when the view does not hold Model Compare
            // geometry data. It is only written back when it does.
            this.sliderValues[graphics3DView.Index] = value;
            this.HandleHideUnchanged(value, graphics3DView.Index);

            if (graphics3DView.GeometryData is ModelCompareGeometryData modelCompareGeometryData)
            {
                modelCompareGeometryData.SliderValue = value;
            }
        }

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// Show or hide this model compare on the provided <paramref name="graphics3DView"/>.
        /// </summary>
        /// <param name="graphics3DView"><see cref="Graphics3DView"/> on which this Model Compare is to be potentially
        /// added.</param>
        /// <param name="show"><see langword="true"/> to show this model compare, otherwise hide.</param>
        /// <example>
        /// <code>
        /// modelCompareModel.ShowInView(graphics3DModel.SelectedGraphics3DView, true);
        /// </code>
        /// </example>
        public void ShowInView(Graphics3DView graphics3DView, bool show)
        {
            if (show)
            {
                // Add returns false when the view already shows the compare, so nothing is set up
                // twice.
                if (this.viewNumbers.Add(graphics3DView.Index))
                {
                    if (this.Type == ModelCompareType.Visual)
                    {
                        graphics3DView.SegmentKey.GetSubwindowControl().SetModelCompareMode(this.principle3SegmentKey, this.principle2SegmentKey);

                        // The following three segments are always equal to the same segment keys. However, to do so, each geometry
                        // view must first call subwindow behaviour to generate the styles
                        this.renderedPrinciple3SegmentKey = graphics3DView.SegmentKey.Down("model_compare_styles").Down("model_compare_style_seg_1");
                        this.renderedPrinciple1SegmentKey = graphics3DView.SegmentKey.Down("model_compare_styles").Down("model_compare_style_seg_2");
                        this.renderedPrinciple2SegmentKey = graphics3DView.SegmentKey.Down("model_compare_styles").Down("model_compare_style_seg_3");
                    }
                    else
                    {
                        // The first view creates the include into the model segment. Later views
                        // only widen its condition, so the compare is included once but drawn only
                        // in views that show it.
                        if (this.viewNumbers.Count == 1)
                        {
                            this.modelCompareInclude = this.graphics3DModel.ModelSegmentKey.IncludeSegment(this.ModelCompareSegment, this.ConditionalExpressionForSegment());
                        }
                        else
                        {
                            AdjustModelKeyPathConditionalExpression();
                        }

                        // Tuple order is (added style, unchanged style, removed style).
                        // HandleHideUnchanged and the hide branch below rely on this order.
                        this.renderedSegmentKeys[graphics3DView.Index] = (StyleModelCompareSegment(this.principle2SegmentKey, graphics3DView.Index),
                                                                          StyleModelCompareSegment(this.principle1SegmentKey, graphics3DView.Index),
                                                                          StyleModelCompareSegment(this.principle3SegmentKey, graphics3DView.Index));
                        // This applies the slider value stored in the view's geometry data to the
                        // new style segments straight away.
                        UpdateSliderValue(graphics3DView);
                    }

                    // The counter is only incremented when the view was newly added to
                    // viewNumbers, so showing the same view twice counts once.
                    ++this.ViewsCounter;
                }
            } // On hide
            else if (viewNumbers.Remove(graphics3DView.Index))
            {
                if (this.Type == ModelCompareType.Visual)
                {
                    graphics3DView.SegmentKey.GetSubwindowControl().UnsetModelCompareMode();
                }
                else
                {
                    // When the last view is removed, the include is deleted, and from then on
                    // GetKeyPath returns only the compare segment.
                    if (this.viewNumbers.Count == 0)
                    {
                        this.modelCompareInclude.Delete();
                        this.modelCompareInclude.Dispose();
                        this.modelCompareInclude = null;
                    }
                    else
                    {
                        AdjustModelKeyPathConditionalExpression();
                    }

                    if (this.renderedSegmentKeys[graphics3DView.Index] is (SegmentKey postCompareSegmentKey, SegmentKey principle1PostCompareSegmentKey, SegmentKey principle2PostCompareSegmentKey))
                    {
                        // Each styled segment must be flushed from the same key it was pushed onto
                        // in the show branch, using the same view condition.
                        ResetModelCompareSegment(this.principle2SegmentKey, postCompareSegmentKey, graphics3DView.Index);
                        ResetModelCompareSegment(this.principle1SegmentKey, principle1PostCompareSegmentKey, graphics3DView.Index);
                        ResetModelCompareSegment(this.principle3SegmentKey, principle2PostCompareSegmentKey, graphics3DView.Index);
                        this.renderedSegmentKeys[graphics3DView.Index] = null;
                    }
                }

                // The counter is decremented last because reaching zero disposes this instance, so
                // all per-view cleanup above must already be done.
                --this.ViewsCounter;
            }
        }

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// Setting the colors of the Model Compare Model segments which are shown to the Model Compare Colors specified when comparison has finished.
        /// </summary>
        /// <param name="modelCompareColor">A Model Compare Color from the <see cref="ModelCompareColor"/> enum.</param>
        /// <param name="color">An optional Windows Media <see cref="Color"/>. If provided, it is applied to the model compare
        /// segments corresponding to the given ModelCompareColor; otherwise the user settings color is applied.</param>
        public void SetSegmentColors(ModelCompareColor modelCompareColor, Color? color = default)
        {
            RGBAColor RGBAModelCompareColor;
            switch (modelCompareColor)
            {
                case ModelCompareColor.Added:
                    RGBAModelCompareColor = ColorUtilities.RGBAColorFromColor(color ?? Viewer3DSettings.Default.ModelCompareAddedColor);
                    // The rendered keys exist only after a Geometry compare has been shown, and
                    // the unchanged key can be null, hence the null-conditional calls. A null
                    // colour falls back to the user settings colour.
                    this.renderedPrinciple2SegmentKey?.GetMaterialMappingControl().SetFaceColor(RGBAModelCompareColor);
                    this.principle2SegmentKey?.GetMaterialMappingControl().SetFaceColor(RGBAModelCompareColor);
                    break;

                case ModelCompareColor.Unchanged:
                    RGBAModelCompareColor = ColorUtilities.RGBAColorFromColor(color ?? Viewer3DSettings.Default.ModelCompareUnchangedColor);
                    this.renderedPrinciple1SegmentKey?.GetMaterialMappingControl().SetFaceColor(RGBAModelCompareColor);
                    this.principle1SegmentKey?.GetMaterialMappingControl().SetFaceColor(RGBAModelCompareColor);
                    break;

                case ModelCompareColor.Removed:
                    RGBAModelCompareColor = ColorUtilities.RGBAColorFromColor(color ?? Viewer3DSettings.Default.ModelCompareRemovedColor);
                    this.renderedPrinciple3SegmentKey?.GetMaterialMappingControl().SetFaceColor(RGBAModelCompareColor);
                    this.principle3SegmentKey?.GetMaterialMappingControl().SetFaceColor(RGBAModelCompareColor);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// Show this model compare on the selected <see cref="Graphics3DView"/>.
        /// </summary>
        public void AddToSelectedView()
        {
            // The geometry data must be changed before ShowInView, because UpdateSliderValue reads
            // the slider value from the view's current geometry data.
            this.graphics3DModel.SelectedGraphics3DView.ChangeGeometryData(new ModelCompareGeometryData(this.graphics3DModel.SelectedGraphics3DView.GeometryData)
            {
                ModelCompareModel = this,
                SliderValue = this.GetSliderValue(this.graphics3DModel.SelectedGraphics3DView),
            });
            this.ShowInView(this.graphics3DModel.SelectedGraphics3DView, true);
        }

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// <para>
        /// Gets the <see cref="KeyPath"/> to the Model Compare segment. If this Model Compare
        /// is included into the model, the <see cref="KeyPath"/> also contains the include and
        /// the model segment. If a <paramref name="graphics3DView"/> is provided, it also
        /// contains the view's graphics model include and container segment.
        /// </para>
        /// <para>
        /// This method is particularly useful since the ModelCompareModel contains some
        /// shared resources and it is not preferable to expose those resources to the rest
        /// of the architecture.
        /// </para>
        /// </summary>
        /// <param name="graphics3DView">The graphics view through which a path to the
        /// Model Compare is to be generated. If <see langword="null"/> is provided, a path
        /// will still be generated though you must ignore any properties of the returned
        /// <see cref="KeyPath"/> obtained on the viewport.</param>
        /// <returns>A <see cref="HPS.KeyPath"/> starting with the Model Compare segment.</returns>
        public KeyPath GetKeyPath(Graphics3DView graphics3DView)
        {
            // The path is built from the compare segment outward: the include and model segment,
            // then the view's include and container segment.
            var keyPath = new KeyPath();

            keyPath.PushBack(this.ModelCompareSegment);
            if (this.modelCompareInclude == null) return keyPath;
            keyPath.PushBack(this.modelCompareInclude).PushBack(this.graphics3DModel.ModelSegmentKey);
            if (graphics3DView == null) return keyPath;
            keyPath.PushBack(graphics3DView.GraphicsModelIncludeKey).PushBack(graphics3DView.GraphicsModelContainerSegmentKey);

            return keyPath;
        }

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// Gets all surfaces of this Model Compare.
        /// </summary>
        /// <returns>The surfaces of a CAD model or segments Model Compare; an empty collection
        /// for a geometry Model Compare.</returns>
        public IEnumerable<ISurface> GetAllSurfaces()
        {
            switch (ModelCompareData.Type)
            {
                case ModelCompareType.BRep:
                    // Segments compares return the three surface models created at construction,
                    // and Geometry compares return an empty sequence.
                    return SceneItemModel.GetAllAssemblyItemsByBaseType<SurfaceItemModel>(AssemblyItemModel.AssemblyItemType.Surface);
                case ModelCompareType.Tessellation:
                    return this.modelCompareSurfaceModels;
                default:
                    return Enumerable.Empty<ISurface>();
            }
        }

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// Given a <see cref="HPS.SegmentKey"/>, this method determines if that key is representing a
        /// ModelCompareModel.
        /// </summary>
        /// <param name="segmentKey"><see cref="HPS.SegmentKey"/> with potential user data on key zero.</param>
        /// <returns><see langword="true"/> if the <paramref name="segmentKey"/> is a Model Compare Model,
        /// otherwise <see langword="false"/>.</returns>
        public static bool HasModelCompareSignature(SegmentKey segmentKey)
        {
            // The stored bytes must match the signature byte for byte. A segment without user data
            // in slot 0 returns false.
            return segmentKey.ShowUserData(new IntPtr(0), out var value) && value.SequenceEqual(modelComparSignature);
        }

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// Given a <see cref="HPS.Key"/>, this method attempts to show the data associated to its top
        /// key (which will have the ID as its user data if it has the ModelCompareSignature).
        /// </summary>
        /// <param name="key"><see cref="HPS.Key"/> that either belongs to a ModelCompare Model or is one itself.</param>
        /// <param name="modelCompareID">The <see cref="string"/> associated to the ModelCompareModel data.</param>
        /// <returns><see langword="true"/> if <paramref name="key"/> belongs to a ModelCompareModel.</returns>
        public static bool TryGetModelCompareID(Key key, out string modelCompareID)
        {
            // The ID is read from the root segment only when that segment also carries the
            // signature.
            var segmentKey = OperatorUtilities.GetRootSegmentKey(key);
            if (HasModelCompareSignature(segmentKey) && segmentKey.ShowUserData(new IntPtr(1), out var userData))
            {
                modelCompareID = Encoding.ASCII.GetString(userData);
                return true;
            }

            modelCompareID = null;
            return false;
        }

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// Given a <see cref="HPS.Key"/>, this method attempts to find a <see cref="ModelCompareSurfaceModel"/>
        /// within its <see cref="ModelCompareModel"/>. If not found, <see langword="null"/> and false will be
        /// returned. This method is only applicable if using a <see cref="ModelCompareModel"/> constructed with
        /// segments.
        /// </summary>
        /// <param name="key">The <see cref="HPS.Key"/> to compare against the <see cref="ModelCompareSurfaceModel"/>s
        /// contained within this <see cref="ModelCompareModel"/>.</param>
        /// <param name="surface">Populated with the <see cref="ModelCompareSurfaceModel"/> corresponding to the <see
        /// cref="ModelCompareModel"/>.</param>
        /// <returns><see langword="true"/> if the surface was found, <see langword="false"/> otherwise.</returns>
        public bool TryGetSurfaceByKey(Key key, out ISurface surface)
        {
            surface = null;
            // Only Segments compares have surface models, so CAD model and Geometry compares
            // always return false here.
            if (this.modelCompareSurfaceModels == null)
            {
                return false;
            }

            surface = Array.Find(this.modelCompareSurfaceModels, surf => surf.Key == key);
            return surface != null;
        }

        /// <summary>
        /// <para>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// </para>
        /// <para>
        /// Resets the geometry data of the <paramref name="graphics3DView"/> based on the following aspects in order:
        /// <br/>
        /// 1. The passed in <paramref name="selectedGeometryData"/>.
        /// <br/>
        /// 2. The <see cref="ModelCompareModel"/>'s <see cref="DefaultGeometryData"/>.
        /// <br/>
        /// 3. A new <see cref="GeometryData"/> derived from the view's current geometry data.
        /// </para>
        /// <para>
        /// This method is particularly useful when building your own user interface to change the geometry
        /// data, and when allowing the user to totally reset it back to the default state.
        /// </para>
        /// </summary>
        /// <param name="graphics3DView"><see cref="Graphics3DView"/> on which the geometry data should be reset.</param>
        /// <param name="selectedGeometryData">The <see cref="GeometryData"/> selected based on whatever option the user
        /// selected. If <see langword="null"/> is passed in, the geometry data will be either set to this instances
        /// <see cref="DefaultGeometryData"/>, and if that is also <see langword="null"/>, it will be derived from the
        /// view's current geometry data.</param>
        public void ResetGeometryData(Graphics3DView graphics3DView, GeometryData selectedGeometryData = null)
        {
            // A non-null selection also replaces DefaultGeometryData, so later resets without an
            // argument reuse it.
            if (selectedGeometryData is not null)
            {
                this.DefaultGeometryData = selectedGeometryData;
            }

            // When no default exists, new data is derived from the view's current geometry data,
            // keeping the listed state types.
            graphics3DView.ChangeGeometryData(this.DefaultGeometryData ?? new GeometryData (graphics3DView.GeometryData,
                AssemblyItemState.AssemblyItemStateType.RenderMode
                        | AssemblyItemState.AssemblyItemStateType.Transform
                        | AssemblyItemState.AssemblyItemStateType.FrontColor
                        | AssemblyItemState.AssemblyItemStateType.BackColor
                        | AssemblyItemState.AssemblyItemStateType.Alpha
                        | AssemblyItemState.AssemblyItemStateType.HidePoints
                        | AssemblyItemState.AssemblyItemStateType.HideCurvesAndPolywires
                        | AssemblyItemState.AssemblyItemStateType.HideSurfacesAndSolids
                        | AssemblyItemState.AssemblyItemStateType.SectionCutMaterial
                        | AssemblyItemState.AssemblyItemStateType.SectionProfileColor,
                        true));
        }

        #endregion


        #region IDisposable Members

        /// <summary>
        /// Releases all resource used by the <see cref="SpinFire.Graphics.Models.Analysis.ModelCompareModel"/> object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion


        #region Constructors, Destructors

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// <para>
        /// Loads up and initializes a new instance of a <see cref="ModelCompareType.Tessellation"/> or
        /// <see cref="ModelCompareType.Visual"/> <see cref="SpinFire.Graphics.Models.Analysis.ModelCompareModel"/>.
        /// </para>
        /// </summary>
        /// <param name="graphics3DModel">The <see cref="Graphics3DModel"/> for which the Model Compare
        /// Model is to be loaded into. The Model Compare Model will not be rendered.</param>
        /// <param name="modelCompareType">The <see cref="ModelCompareType"/> to generate a Model Compare of.</param>
        /// <param name="modelCompareSegment">The top level <see cref="SegmentKey"/> for the Model Compare Model.</param>
        /// <param name="removedSegment">The top level <see cref="SegmentKey"/> for the removed Model Compare Model.</param>
        /// <param name="intersectionSegment">The top level <see cref="SegmentKey"/> for the intersection Model Compare Model.</param>
        /// <param name="addedSegment">The top level <see cref="SegmentKey"/> for the added Model Compare Model.</param>
        public ModelCompareModel(Graphics3DModel graphics3DModel, ModelCompareType modelCompareType, SegmentKey modelCompareSegment, SegmentKey removedSegment = null, SegmentKey intersectionSegment = null, SegmentKey addedSegment = null)
        {
            this.ModelCompareData = new()
            {
                ID = Guid.NewGuid().ToString(),
                Type = modelCompareType,
            };
            // The colours are stored in the data only for Geometry compares, because the other
            // types colour their segments directly.
            if (modelCompareType == ModelCompareType.Visual)
            {
                this.ModelCompareData.AddedColor = Viewer3DSettings.Default.ModelCompareAddedColor;
                this.ModelCompareData.UnchangedColor = Viewer3DSettings.Default.ModelCompareUnchangedColor;
                this.ModelCompareData.RemovedColor = Viewer3DSettings.Default.ModelCompareRemovedColor;
            }

            this.graphics3DModel = graphics3DModel;
            this.ModelCompareSegment = modelCompareSegment;
            // Each supplied segment is given its group name so that reload and
            // SetupCADModelModelCompareResources can find it by name.
            this.principle3SegmentKey = removedSegment;
            if (this.principle3SegmentKey != null)
            {
                this.principle3SegmentKey.SetName(principle3Segment);
            }

            this.principle1SegmentKey = intersectionSegment;
            if (this.principle1SegmentKey != null)
            {
                this.principle1SegmentKey.SetName(principle1Segment);
            }

            this.principle2SegmentKey = addedSegment;
            if (this.principle2SegmentKey != null)
            {
                this.principle2SegmentKey.SetName(principle2Segment);
            }

            this.renderedSegmentKeys = new (SegmentKey, SegmentKey, SegmentKey)?[graphics3DModel.MaxNumberOfGraphicsViews];
            this.viewNumbers = [];
            this.sliderValues = new int[graphics3DModel.MaxNumberOfGraphicsViews];

            // The instance is registered under its new ID, and Dispose removes it again.
            this.graphics3DModel.ModelCompareModelsByGuid.Add(ModelCompareData.ID, this);
            this.HandleSegmentModelCompareResources();
            // The root segment is tagged last, after the keys and ModelCompareSegment are set.
            this.EnsureRootModelCompareSegmentContainsAttribute();
        }

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// <para>
        /// Loads up and initializes a new instance of a <see cref="ModelCompareType.BRep"/>
        /// <see cref="ModelCompareModel"/>.
        /// </para>
        /// </summary>
        /// <param name="compareCADModel">The <see cref="HPS.Exchange.CADModel"/>, which if the top level item contains three children named
        /// appropriately, then all specified operations in the user settings will be utilized on those items.</param>
        /// <param name="graphics3DModel">The <see cref="Graphics3DModel"/> for which the Model Compare Model is to be
        /// loaded into. The Model Compare Model will not be rendered.</param>
        public ModelCompareModel(HPS.Exchange.CADModel compareCADModel, Graphics3DModel graphics3DModel)
        {
            this.ModelCompareData = new()
            {
                ID = Guid.NewGuid().ToString(),
                Type = ModelCompareType.BRep,
            };

            // The compare segment is the CAD model's model segment, not a new root segment.
            this.ModelCompareSegment = compareCADModel.GetModel().GetSegmentKey();
            this.graphics3DModel = graphics3DModel;
            this.CADModel = compareCADModel;

            this.SceneItemModel = graphics3DModel.CreateSceneItemModel(compareCADModel, Application.Current.TryFindResource("ModelCompare").ToString());

            // This must run before EnsureRootModelCompareSegmentContainsAttribute, which tags the
            // root of principle1SegmentKey.
            this.SetupCADModelModelCompareResources((CADModelItemModel)this.SceneItemModel.Children[0]);

            this.renderedSegmentKeys = new (SegmentKey, SegmentKey, SegmentKey)?[graphics3DModel.MaxNumberOfGraphicsViews];
            this.viewNumbers = [];
            this.sliderValues = new int[graphics3DModel.MaxNumberOfGraphicsViews];

            this.graphics3DModel.ModelCompareModelsByGuid.Add(ModelCompareData.ID, this);
            this.EnsureRootModelCompareSegmentContainsAttribute();
        }

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// <para>
        /// Used when loading an existing project file or assembly.
        /// </para>
        /// </summary>
        /// <param name="graphics3DModel">The <see cref="Graphics3DModel"/> for which the Model Compare Model is to be
        /// loaded into. The Model Compare Model will not be rendered.</param>
        /// <param name="modelCompareData">The saved <see cref="ModelCompareData"/>.</param>
        /// <param name="cadModel">The <see cref="HPS.Exchange.CADModel"/> for a Model Compare which is a CADModel.</param>
        /// <param name="modelCompareSegment">The top level <see cref="SegmentKey"/> to a Segments Model Compare.</param>
        public ModelCompareModel(Graphics3DModel graphics3DModel, ModelCompareData modelCompareData, HPS.Exchange.CADModel cadModel, SegmentKey modelCompareSegment)
        {
            this.graphics3DModel = graphics3DModel;
            this.ModelCompareData = modelCompareData;
            this.CADModel = cadModel;

            if (cadModel != null)
            {
                this.SceneItemModel = graphics3DModel.CreateSceneItemModel(cadModel, Application.Current.TryFindResource("ModelCompare").ToString());

                this.SetupCADModelModelCompareResources((CADModelItemModel)this.SceneItemModel.Children[0]);
            }
            else
            {
                // Saved segments are matched by name first and by position second.
                var numberOfSegments = modelCompareSegment.ShowSubsegments(out var segments);

                var SetupCADModelModelCompareKey = Array.Find(segments, keyPath => keyPath.Name() == principle3Segment) ?? segments[0];

                SegmentKey principle1SegmentKey;
                SegmentKey principle2SegmentKey;
                // Exactly three subsegments means an unchanged group exists. Otherwise the compare
                // is treated as having only removed and added groups, and the unchanged key stays
                // null.
                if (numberOfSegments == 3)
                {
                    principle1SegmentKey = Array.Find(segments, keyPath => keyPath.Name() == principle1Segment) ?? segments[1];
                    principle2SegmentKey = Array.Find(segments, keyPath => keyPath.Name() == principle2Segment) ?? segments[2];
                }
                else
                {
                    principle1SegmentKey = null;
                    principle2SegmentKey = Array.Find(segments, keyPath => keyPath.Name() == principle2Segment) ?? segments[1];
                }

                this.principle3SegmentKey = SetupCADModelModelCompareKey;
                this.principle1SegmentKey = principle1SegmentKey;
                this.principle2SegmentKey = principle2SegmentKey;

                HandleSegmentModelCompareResources();
            }

            // ModelCompareSegment must be set before the root segment is tagged below.
            this.ModelCompareSegment = modelCompareSegment;

            this.renderedSegmentKeys = new (SegmentKey, SegmentKey, SegmentKey)?[graphics3DModel.MaxNumberOfGraphicsViews];
            this.viewNumbers = [];
            this.sliderValues = new int[graphics3DModel.MaxNumberOfGraphicsViews];

            this.EnsureRootModelCompareSegmentContainsAttribute();
        }

        /// <summary>
        /// <strong><em><font color="red">Beta Version: Subject to Change</font></em></strong>
        /// <br/>
        /// <br/>
        /// Used as a destructor, if <see cref="IDisposable.Dispose"/> forgets to be called. Typically not required
        /// to manually invoke.
        /// </summary>
        ~ModelCompareModel()
        {
            // Only marks the instance as disposed. HPS keys are not touched from the finalizer.
            Dispose(false);
        }

        #endregion
    }
}
