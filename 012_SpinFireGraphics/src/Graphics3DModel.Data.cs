using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using SpinFire.Common.EventArguments;
using SpinFire.Common.Managers;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Common.ViewModels;
using SpinFire.Common.Utilities;
using SpinFire.Exchange.Utilities;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Features;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Utilities;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Data;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Utilities;
using SpinFire.IO.Options.Export;
using SpinFire.IO.Options.Import;
using SpinFire.IO.Options.Visualization;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using HPS;
using SpinFire.Core.Diagnostics;
using ZetaLongPaths;

#region Aliased namespaces
using SI = global::SpinFire.IO;
using SIUtilities = global::SpinFire.Visualize.Utilities;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Layouts;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
#endregion

namespace SpinFire.Graphics
{
    /// <summary>
    /// Manages the model for the 3D data file
    /// </summary>
    public partial class Graphics3DModel : GraphicsModel,  IHandle<UpdateLanguageMessage>
    {
        #region Data Methods

        /// <summary>
        /// Retrieves configuration values from a local settings file.
        /// </summary>
        private void InitializeDataFromLocalSettings()
        {
            ProfileEdgeColor = Viewer3DSettings.Default.ProfileEdgeColor;
            ProfileFaceColor = Viewer3DSettings.Default.ProfileFaceColor;
            GradientEnabled = Viewer3DSettings.Default.GradientBackgroundEnabled;

            // Enum.Parse throws if a stored setting string does not name a member of the enum, so
            // each parsed setting must hold a valid member name.
            CurrentSelectionMode = (SelectionModeOptionModel.SelectionMode)Enum.Parse(typeof(SelectionModeOptionModel.SelectionMode), Viewer3DSettings.Default.SelectionMode);

            SelectedAngleProjection = _defaultVisualizationOptions.AngleProjection;
            SelectedCameraProjection = _defaultVisualizationOptions.CameraProjection;

            _lengthUnit = (LengthUnit)Enum.Parse(typeof(LengthUnit), Viewer3DSettings.Default.LengthUnit);
            DecimalPlaces = Viewer3DSettings.Default.DecimalPlaces;

            _angularUnit = (AngularUnit)Enum.Parse(typeof(AngularUnit), Viewer3DSettings.Default.AngularUnit);

            // Shared materials are only tried when shared settings exist and have a directory. If
            // that lookup yields null, the local material library is loaded instead.
            if (ApplicationProperties.IsSharedSettingsAvailable
                && !string.IsNullOrEmpty(SharedSettings.Default.SharedSettingsDirectoryPath))
            {
                Materials = MaterialUtilities.FindLoadMaterials(SharedSettings.Default.SharedSettingsDirectoryPath);
            }
            if (Materials == null)
            {
                Materials = MaterialUtilities.Load(out var messageToUser);
            }

            // The material saved in settings is used when it is found by name, otherwise the last
            // material in the list. The result is null only when the list is empty.
            SelectedMaterial =
                Materials.FirstOrDefault(material => material.Name == Viewer3DSettings.Default.SelectedMaterial) ??
                Materials.LastOrDefault();
            _weightUnit =
                (WeightUnitOptionModel.WeightUnit)
                    Enum.Parse(typeof(WeightUnitOptionModel.WeightUnit), Viewer3DSettings.Default.WeightUnit);

            AutoSpin3DEnabled = Viewer3DSettings.Default.AutoSpin3DEnabled;
            LabelsTextFont = new FontModel(FontUtilities.CreateFontData(Viewer3DSettings.Default.LabelsTextFont));
            LabelsTextColor = Viewer3DSettings.Default.LabelsTextColor;
            LabelsBackgroundColor = Viewer3DSettings.Default.LabelsBackgroundColor;
            GridLineColor = Viewer3DSettings.Default.GridLineColor;
            MarkupLineColor = Viewer3DSettings.Default.MarkupLineColor;
            MarkupArrowColor = Viewer3DSettings.Default.MarkupArrowColor;
            GridRulerUnit = (LengthUnit)Enum.Parse(typeof(LengthUnit), Viewer3DSettings.Default.GridRulerUnit);
            RulerBackgroundColor = Viewer3DSettings.Default.RulerBackgroundColor;
            RulerTextColor = Viewer3DSettings.Default.RulerTextColor;
            SelectablePointColor = Viewer3DSettings.Default.SelectablePointColor;
            HighlightColor = Viewer3DSettings.Default.HighlightColorOption;
            TrueColorMode = Viewer3DSettings.Default.TrueColorMode;
            HighlightedEdgeColor = Viewer3DSettings.Default.HighlightedEdgeColor;
            SelectedEdgeColor = Viewer3DSettings.Default.SelectedEdgeColor;
            EdgeColor = Viewer3DSettings.Default.EdgeColor;

            BRepCompression = (PRCBRepCompression)Enum.Parse(typeof(PRCBRepCompression), ExportPellenixSettings.Default.BRepCompression);
            IncludeBRep = ExportPellenixSettings.Default.IncludeBRep;
            TessellationCompression = ExportPellenixSettings.Default.TessellationCompression;
            SavePreview3D = ExportPellenixSettings.Default.SavePreview3D;

            CullingEnabled = Viewer3DSettings.Default.CullingEnabled;
            // The setting is assigned to itself and then copied to the property, so the property
            // ends up with the stored value.
            ProfileEdgesAndFacesOnSectionCutEnabled = Viewer3DSettings.Default.ProfileEdgesAndFacesOnSectionCutEnabled =
                Viewer3DSettings.Default.ProfileEdgesAndFacesOnSectionCutEnabled;
            CullingLevel = Viewer3DSettings.Default.CullingLevel;

            DepthPeelingLayersEnabled = Viewer3DSettings.Default.DepthPeelingEnabled;
            DepthPeelingLayers = Viewer3DSettings.Default.DepthPeelingLayers;
            AntiAliasing = Viewer3DSettings.Default.AntiAliasing;
            AnimationSpeed = Viewer3DSettings.Default.AnimationSpeed;

            _displayAxisTriad = _defaultVisualizationOptions.DisplayAxisTriad;
            _displayNavigationCube = _defaultVisualizationOptions.DisplayNavigationCube;
            _displayRulers = _defaultVisualizationOptions.DisplayRulers;
            _displayScaleBar = _defaultVisualizationOptions.DisplayScaleBar;
            _scaleBarLocation = _defaultVisualizationOptions.ScaleBarLocation;
            AutoZoomFitEnabled = Viewer3DSettings.Default.AutoZoomFitEnabled;
            DoubleClickZoomFitEnabled = Viewer3DSettings.Default.DoubleClickZoomFitEnabled;
            BackfaceCulling = Viewer3DSettings.Default.BackfaceCulling;
            // Automatic view updates are always switched on at start and are not read from
            // settings.
            AutoUpdateViewEnabled = true;
            ShowMeasurementInformationPanel = Viewer3DSettings.Default.ShowMeasurementInformationPanel;
            ShowNoteInformationPanel = Viewer3DSettings.Default.ShowNoteInformationPanel;
            IsLockToolEnabled = Viewer3DSettings.Default.IsLockToolEnabled;
        }

        /// <summary>
        /// Initializes the length units and the solid volume scaling factor for a given CAD model.
        /// </summary>
        /// <param name="cadModel">The CAD model whose Exchange entity holds the length unit</param>
        private void InitializeDataFromExchangeEntity(HPS.CADModel cadModel)
        {
            var exchangeModel = new HPS.Exchange.CADModel(cadModel);

            // The length unit comes from the Exchange entity of the loaded model. It must be set
            // before SolidVolumeScalingFactor because that factor is derived from OriginalUnit.
            ExchangeEntityUtilities.GetModelUnit(exchangeModel.GetExchangeEntity(), out var lengthUnit);

            InitializeLengthUnits(lengthUnit);
            // Volume scales with the cube of the length unit factor, so a unit factor of 10 gives
            // a volume factor of 1000.
            SolidVolumeScalingFactor = Math.Pow(OriginalUnit, 3);
        }

        private void TransformChildSubAssembly(CADSubAssemblyRootItemModel childSubAssemblyRootItemModel, float[] transformMatrix, bool convertLengthUnits = true)
        {
            // The cumulative matrix is built in a fixed order: the child's own modelling matrix,
            // then the length unit scale, then the transform given to the graphic. Changing that
            // order changes the result when the matrices do not commute.
            var cumMatrix = HPS.MatrixKit.GetDefault();

            // First multiply by the modelling matrix of the child. This can be set by the user.
            if (childSubAssemblyRootItemModel.SegmentKey.ShowModellingMatrix(out var modellingMatrix))
            {
                cumMatrix.MultiplyAndAssign(modellingMatrix);
            }
            else
            {
                // If there is no modelling matrix, it is empty by default. However, Show Modelling Matrix currently
                // returns a full empty matrix. (3 lines of commas). In the future it may return an empty matrix. Setting
                // this to be a default matrix makes compatible for old and new versions as they should be equivalent at
                // the start.
                modellingMatrix = HPS.MatrixKit.GetDefault();
            }

            // TransformMatrix is reset here so that it holds only the unit scale and the supplied
            // transform, not the user's modelling matrix.
            childSubAssemblyRootItemModel.TransformMatrix = HPS.MatrixKit.GetDefault();

            // Next do length unit conversion. This is a transform.
            if (convertLengthUnits)
            {
                ExchangeEntityUtilities.GetModelUnit(childSubAssemblyRootItemModel.GetExchangeEntity(), out var childRootUnit);
                // Units are compared with a small tolerance so that rounding in the stored unit
                // factors does not add a scale of almost 1.
                if (!Math3DUtilities.Equal(childRootUnit, OriginalUnit, 0.000000001f))
                {
                    // The ratio maps child units onto the model's units. For example, a child root
                    // unit of 25.4 over an original unit of 1 gives a uniform scale of 25.4.
                    var scaleFactor = (float)(childRootUnit / OriginalUnit);
                    var lengthUnitTransformMatrix = HPS.MatrixKit.GetDefault().Scale(scaleFactor, scaleFactor, scaleFactor);
                    cumMatrix.MultiplyAndAssign(lengthUnitTransformMatrix);
                    childSubAssemblyRootItemModel.TransformMatrix.MultiplyAndAssign(lengthUnitTransformMatrix);
                }
            }

            // Finally append this information to the transform the graphic has been given.
            if (transformMatrix != null)
            {
                var transformKitMatrix = new HPS.MatrixKit(transformMatrix);
                cumMatrix.MultiplyAndAssign(transformKitMatrix);
                childSubAssemblyRootItemModel.TransformMatrix.MultiplyAndAssign(transformKitMatrix);
            }

            // The modelling matrix is written back only when the accumulated unit and graphic
            // transform differs from what the segment already holds, which avoids rewriting an
            // unchanged matrix.
            if (childSubAssemblyRootItemModel.TransformMatrix != modellingMatrix)
            {
                childSubAssemblyRootItemModel.SegmentKey.SetModellingMatrix(cumMatrix);
            }
        }

        private void ExportToDXF(string fileName, LayoutSections layoutSections)
        {
            Events.PublishOnUIThreadAsync(new ProcessingStartedMessage($"{Application.Current.TryFindResource("ExportToDXF")}...", true, null));
            Events.PublishOnUIThreadAsync(new ProcessingMessageMessage($"{Application.Current.TryFindResource("PreparingToExport")}..."));

            var stopwatch = new Stopwatch();
            stopwatch.Start();

            // Prepare the Section cut and highlight to be flattened.
            var sectionCutGeometrySegmentKey = PrepareSegmentForSectionCutGeometry(LengthUnit.Millimeters);

            // Copy the section cut to the soft clone.
            SelectedGraphics3DView.SectionCutGeometrySegmentKey.CopyTo(sectionCutGeometrySegmentKey);

            // Finish the transaction to make sure that any geometry is created if not.
            SubscriptionManager.EndHoopsSoftClonedTransaction();

            Events.PublishOnUIThreadAsync(new ProcessingMessageMessage(string.Format($"{Application.Current.TryFindResource("ExportingDocument")}...", fileName)));

            var importAutoCADSettings = ImportAutoCADSettings.Default;
            // The AutoCAD unit name is parsed as AutoCADUnits and then cast to DXFExportUnits,
            // which assumes both enums share underlying values.
            var autoCADDefaultUnits = (DXFExportUnits)Enum.Parse(typeof(AutoCADUnits), importAutoCADSettings.AutoCADDefaultUnits);

            GenerateFacePoints(sectionCutGeometrySegmentKey, out var facePoints);

            DXFMarkupUtilities.AddPolyfacesToExportFile(fileName, facePoints, layoutSections, autoCADDefaultUnits, out var errorData);

            // The prepared segment is disposed once the file is written, whether or not the write
            // reported an error.
            sectionCutGeometrySegmentKey?.Dispose();

            // Telemetry is recorded only when the writer returned no error data. The elapsed time
            // covers preparation as well as writing.
            if (errorData == default(ErrorData))
            {
                TelemetryManager.TrackEvent(TelemetryManager.ExportFile, TelemetryId,
                    new Dictionary<string, string>
                    {
                        { TelemetryManager.Format, "AutoCAD" },
                        { TelemetryManager.ExportSection, "True" }
                    },
                    new Dictionary<string, double>
                    {
                        { TelemetryManager.Timing, stopwatch.ElapsedMilliseconds },
                        { TelemetryManager.FileSize, ZlpIOHelper.GetFileLength(fileName) }
                    },
                    false);
            }

            // The finished message carries the error data from the writer, so a failed export
            // still ends the processing state.
            Events.PublishOnUIThreadAsync(new ProcessingFinishedMessage(null, errorData, false, false));
        }

        private void OnGraphics3DViewportStateChanged(object sender, StateChangedEventArgs e)
        {
            var oldState = State;
            ResolveState();
            // The change event fires only when resolving the state actually changes it. The new
            // arguments carry the old and new states rather than the sender's arguments.
            if (oldState != State)
            {
                InvokeStateChanged(this, new StateChangedEventArgs(oldState, State));
            }
        }

        /// <summary>
        /// Adds an axis length markup between the given points.
        /// </summary>
        internal void AddAxisLength(BoundingBoxModel parentBoundingBoxModel, HPS.Point coordinates1,
            HPS.Point coordinates2, HPS.Point textPosition, DistanceType type)
        {
            var midPoint = Math3DUtilities.TransformedMidpoint(coordinates1, coordinates2, textPosition);

            var angleModel = AxisLengthModel.Create(this,
                coordinates1.ToPoint3D(),
                coordinates2.ToPoint3D(),
                midPoint.ToPoint3D(),
                type,
                parentBoundingBoxModel);
            // The dimension is registered with the markups model and the bounding box before it is
            // drawn, so both hold it when it is added to a view.
            MarkupsModel.DimensionsModel.AddMarkupModel(angleModel);
            parentBoundingBoxModel.AddChild(angleModel, true);

            CreateMarkup(angleModel, false);
        }

        /// <summary>
        /// Adds the markup to the selected view, or to all views if it could not be added there, and
        /// optionally publishes that the markup was created.
        /// </summary>
        private void CreateMarkup(MarkupModel markup, bool publishMessage)
        {
            // A missing selected view, or a failed add to it, falls back to drawing in every view.
            // Only a successful add attaches the markup to the selected view.
            if (SelectedGraphics3DView == null || !SelectedGraphics3DView.AddMarkup(markup))
            {
                DrawInAllViews(markup);
            }
            else
            {
                markup.AddMarkupToView(SelectedGraphics3DView);
            }

            if (publishMessage)
            {
                Events.PublishOnUIThread(new MarkupCreatedMessage(markup, SelectedGraphics3DView, false, true));
            }
        }

        private void ProcessSegmentStateStyleChanged(CADSubAssemblyRootItemModel cadSubAssemblyRootItemModel)
        {
            // The edits and the visibility updates run inside a single style transaction.
            Models.Views.AssemblyItemStates.SegmentStateStyle.StyleChanged.Transaction(() =>
            {
                if (cadSubAssemblyRootItemModel.CADModel?.SegmentKeys?.Edit != null)
                {
                    //Applying the edits from the document
                    cadSubAssemblyRootItemModel.SegmentKey.SegmentStateStyle.ExecuteEdits(cadSubAssemblyRootItemModel.CADModel.SegmentKeys.Edit, (uint)EditingLevel.Assembly);
                }

                foreach (var childItem in cadSubAssemblyRootItemModel.SortedAssemblyItemModels)
                {
                    // Children without a segment key have no graphics to update, so they are
                    // skipped.
                    if (childItem.SegmentKey != null)
                    {
                        childItem.ProcessSurfaceColorItemVisibility();
                    }
                }
            });
        }

        #endregion

        #region Assembly Methods

        /// <summary>
        /// Create a new PMIItemModel based on the given Component
        /// </summary>
        /// <param name="cadModel">Parent <see cref="CADModelItemModel"/>.</param>
        /// <param name="cadSubAssemblyRootItemModel">Parent CAD sub assembly.</param>
        /// <param name="component">Assembly Component from which to create a branch model</param>
        /// <param name="type">ComponentType that describes the Component geometry</param>
        /// <param name="parentAssemblyBranchItemModel">Assembly branch containing the branch items</param>
        private void AddPMIItem(CADModelItemModel cadModel,
            CADSubAssemblyRootItemModel cadSubAssemblyRootItemModel, HPS.Component component,
            HPS.Component.ComponentType type, AssemblyBranchItemModel parentAssemblyBranchItemModel, bool updateData)
        {
            // When updating, an existing item that matches the component is kept and no new one is
            // made.
            if (updateData &&
                GetItemFromData<PMIItemModel>(component, parentAssemblyBranchItemModel, out var pmiItemModel))
            {
                return;
            }
            var itemName = AssemblyItemModel.CreateAssemblyItemName(component, type.ToString(), null, 0);
            pmiItemModel = new PMIItemModel(this, cadModel, cadSubAssemblyRootItemModel, itemName, component, parentAssemblyBranchItemModel);
            parentAssemblyBranchItemModel.Children.Add(pmiItemModel);
        }

        /// <summary>
        /// Create a new product occurrence based on a Component and add it to the proper AssemblyBranchItem,
        /// which could be either the Root or a ProductOccurrenceItem.
        /// </summary>
        /// <param name="cadModel">Parent <see cref="CADModelItemModel"/>.</param>
        /// <param name="cadSubAssemblyRootItemModel">Parent CAD sub assembly.</param>
        /// <param name="component">Assembly Component from which to create a branch model.</param>
        /// <param name="parentAssemblyBranchItemModel">Assembly branch containing the branch items.</param>
        /// <param name="name">Name of the graphic/product occurrence.</param>
        /// <param name="updateData">Flag to indicate whether to update existing data items with the information from the components.</param>
        /// <param name="updateExcessFromData">Flag to indicate whether to update items missing in the component but in the data with information from the data.</param>
        /// <param name="productOccurrenceCount">Count of number of product occurrences.</param>
        /// <param name="nullProductOccurrenceCount">Counter of number of null product occurrences.</param>
        private void AddProductOccurrenceItem(CADModelItemModel cadModel,
            CADSubAssemblyRootItemModel cadSubAssemblyRootItemModel, HPS.Component component,
            AssemblyBranchItemModel parentAssemblyBranchItemModel, string name, bool updateData, bool updateExcessFromData, ref int productOccurrenceCount, ref int nullProductOccurrenceCount)
        {
            var componentName = AssemblyItemModel.GetAssemblyItemName(component);

            ProductOccurrenceItemModel productOccurrenceItemModel;
            bool updatingData;

            // A model whose only unnamed subcomponent has no children of its own gets no product
            // occurrence item. The component is skipped and its converted name is not used.
            if (parentAssemblyBranchItemModel.Type == AssemblyItemModel.AssemblyItemType.CADModel)
            {
                var subComponents = parentAssemblyBranchItemModel.Component.GetSubcomponents();
                if (subComponents.Length == 1 && string.IsNullOrEmpty(componentName) && subComponents[0].GetSubcomponents().Length == 0)
                {
                    ExchangeNameUtilities.ConvertComponentName(new HPS.Exchange.Component(component).GetExchangeEntity(), false, out var newComponentName);
                    return;
                }
            }

            if (!(updateData
                &&
                GetItemFromData(component, parentAssemblyBranchItemModel, out productOccurrenceItemModel)))
            {
                productOccurrenceItemModel = ProductOccurrenceItemModel.Create(this, cadModel, string.Empty, component,
                    parentAssemblyBranchItemModel);
                if (FeatureTreeGroupModel.AssemblyItemContainsFeatureTrees(productOccurrenceItemModel))
                {
                    AddFeatureItems(cadModel, IntPtr.Zero, null, productOccurrenceItemModel, null);
                }
                parentAssemblyBranchItemModel.Children.Add(productOccurrenceItemModel);
                updatingData = false;
                // updatingData is false at this point, so this branch runs whenever updateData is
                // set. The new item is then flagged as updated and the change counter is raised.
                if (updateData && !updatingData)
                {
                    // Flag the graphic as being updated.
                    productOccurrenceItemModel.State =
                        RegisterChangesUtilities.State.Updated;
                    Events.PublishOnUIThreadAsync(new IncreaseChangeCounterMessage());
                }
            }
            else
            {
                updatingData = true;
            }

            // The name falls back in order to the component name, the given name, and then the
            // model name.
            ProcessComponentText(cadModel, cadSubAssemblyRootItemModel, component, productOccurrenceItemModel,
                componentName ?? name ?? cadModel.Name, updateData, updateExcessFromData);

            // Product occurrences and null product occurrences keep separate counters, and each
            // counter numbers the default names of its own kind.
            if (productOccurrenceItemModel.HasProductOccurrence)
            {
                productOccurrenceCount++;

                // Only add and update the default name if creating a new product occurrence. (Non loading).
                if (!updatingData)
                {
                    productOccurrenceItemModel.Name = AssemblyItemModel.CreateAssemblyItemName(
                        componentName, ExchangeProductOccurrenceName,
                        DefaultProductOccurrenceName, productOccurrenceCount);
                }
            }
            else
            {
                nullProductOccurrenceCount++;

                // Only add and update the default name if creating a new product occurrence. (Non loading).
                if (!updatingData)
                {
                    productOccurrenceItemModel.Name = AssemblyItemModel.CreateAssemblyItemName(
                        componentName, ExchangeProductOccurrenceName,
                        DefaultNullProductOccurrenceName, nullProductOccurrenceCount);
                }
            }

            // A new item added during an update is also pushed to the live tree view, because that
            // view was already built from the old data.
            if (updateData && !updatingData)
            {
                parentAssemblyBranchItemModel.AssemblyBranchItemViewModel?.AddChild(productOccurrenceItemModel);
            }

            productOccurrenceItemModel.CheckForUnloadedSubassemblies();
        }

        /// <summary>
        /// Create a new CAD BRep model based on a Component and add it to the given
        /// CADSubassemblyItem.
        /// </summary>
        /// <param name="cadModelItemModel">Parent <see cref="CADModelItemModel"/>.</param>
        /// <param name="cadSubAssemblyRootItemModel">Parent CAD sub assembly.</param>
        /// <param name="allSurfaces">Keys of all the component's surfaces.</param>
        /// <param name="component">Assembly Component from which to create a solid/open shell.</param>
        /// <param name="componentType">Component type.</param>
        /// <param name="parentAssemblyBranchItemModel">Assembly branch containing the branch items.</param>
        /// <param name="graphicName">Name of the graphic/product occurrence.</param>
        /// <param name="updateData">Flag to indicate whether to update existing data items with the information from the components.</param>
        /// <param name="updateExcessItemsFromData">Flag to indicate whether to update items missing in the component but in the data with information from the data.</param>
        /// <param name="childrenCount">Total number of children.</param>
        /// <param name="solidItemCount">Count of number of solid model in current branch.</param>
        /// <param name="openShellItemCount">Count of number of open shell in current branch.</param>
        /// <param name="surfaceItemCount">Count of number of surfaces in current branch.</param>
        private void BRepModelItemModel(CADModelItemModel cadModelItemModel, CADSubAssemblyRootItemModel cadSubAssemblyRootItemModel,
            AssemblyBranchItemModel parentAssemblyBranchItemModel, HPS.Component[] allSurfaces, HPS.Component component, HPS.Component.ComponentType componentType, string graphicName, bool updateData, bool updateExcessItemsFromData, int childrenCount, ref int solidItemCount, ref int openShellItemCount, ref int surfaceItemCount, ref int surfaceIndex)
        {
            var localComponent = component;

            // The surface count is reset for each BRep item, so surface numbers restart at 1 under
            // every solid or shell.
            surfaceItemCount = 0;

            RootItemModel assemblyItemModel;
            bool isBRepSolid;
            bool isPolyBRepSolid;

            // An existing item is reused only when the branch already has the expected number of
            // children. Otherwise the item is recreated.
            if (!(updateData && parentAssemblyBranchItemModel.Children.Count == childrenCount && GetItemFromData(localComponent, parentAssemblyBranchItemModel, out assemblyItemModel)))
            {
                // Both flags start true, so an item is treated as solid unless the check for its
                // own type says it is not.
                isBRepSolid = true;
                isPolyBRepSolid = true;
                var componentExchange = new HPS.Exchange.Component(localComponent).GetExchangeEntity();
                var itemType = string.Empty;
                string uniqueName;

                if (componentType == HPS.Component.ComponentType.ExchangeRIBRepModel)
                {
                    isBRepSolid = ExchangeBRepUtilities.ModelIsSolid(componentExchange, out var brepType);
                    itemType = BRepItemType;
                }
                else if (componentType == HPS.Component.ComponentType.ExchangeRIPolyBRepModel)
                {
                    isPolyBRepSolid = ExchangePolyBRepUtilities.PolyBrepModelIsSolid(componentExchange, out var polyBRepType);
                    itemType = PolyBRepItemType;
                }

                if (isBRepSolid && isPolyBRepSolid)
                {
                    // Increment solid item count for naming purpose
                    solidItemCount++;

                    var brepName = AssemblyItemModel.GetAssemblyItemName(localComponent);

                    // if basic name check comes up empty
                    if ((string.IsNullOrEmpty(brepName) && !string.IsNullOrEmpty(graphicName)) && allSurfaces.Any(e => e != null))
                    {
                        // don't append solid counter if it's the first one
                        uniqueName = graphicName;
                        if (solidItemCount != 0)
                        {
                            uniqueName += "-" + solidItemCount;
                        }
                    }
                    else
                    {
                        uniqueName = AssemblyItemModel.CreateAssemblyItemName(brepName, itemType, DefaultSolidName, solidItemCount);
                    }

                    if (componentType == HPS.Component.ComponentType.ExchangeRIBRepModel)
                    {
                        assemblyItemModel = new BRepSolidItemModel(this, cadModelItemModel, uniqueName, localComponent, parentAssemblyBranchItemModel);
                    }
                    else
                    {
                        assemblyItemModel = new PolyBRepSolidItemModel(this, cadModelItemModel, uniqueName, localComponent, parentAssemblyBranchItemModel);
                    }
                }
                else
                {
                    // Increment open shell count for naming purpose
                    openShellItemCount++;

                    uniqueName = AssemblyItemModel.CreateAssemblyItemName(localComponent, itemType, DefaultOpenShellName, openShellItemCount);
                    if (componentType == HPS.Component.ComponentType.ExchangeRIBRepModel)
                    {
                        assemblyItemModel = new BRepOpenShellItemModel(this, cadModelItemModel, uniqueName, localComponent, parentAssemblyBranchItemModel);
                    }
                    else
                    {
                        assemblyItemModel = new PolyBrepOpenShellItemModel(this, cadModelItemModel, uniqueName, localComponent, parentAssemblyBranchItemModel);
                    }
                }

                parentAssemblyBranchItemModel.Children.Add(assemblyItemModel);
            }
            else
            {
                // For reused items the solid or shell counters still advance, which keeps the
                // numbering of later new items consistent.
                isBRepSolid = assemblyItemModel.IsSolid();
                isPolyBRepSolid = isBRepSolid;
                if (isBRepSolid)
                {
                    solidItemCount++;
                }
                else
                {
                    openShellItemCount++;
                }
            }

            ProcessComponentText(cadModelItemModel, cadSubAssemblyRootItemModel, localComponent, assemblyItemModel,
                graphicName, updateData, updateExcessItemsFromData);

            if (updateExcessItemsFromData)
            {
                // Tessellated surfaces are gathered only when the item has no children yet, or
                // when an update finds that the component has no topological faces.
                if ((assemblyItemModel.Children.Count == 0) || updateData && localComponent.GetAllSubcomponents(HPS.Component.ComponentType.ExchangeTopoFace).Length == 0)
                {
                    var findResult = new HPS.SegmentKey(localComponent.GetKeys()[0]).Find(HPS.Search.Type.Shell, HPS.Search.Space.Subsegments, out var results);
                    if (findResult > 0)
                    {
                        var surfaceKeys = new List<HPS.Key>((int) findResult);

                        var iterator = results.GetIterator();

                        while (iterator.IsValid())
                        {
                            surfaceKeys.Add(iterator.GetItem());
                            iterator.Next();
                        }

                        iterator.Dispose();

                        // The results are in reverse order.
                        surfaceKeys.Reverse();

                        foreach (var surfaceKey in surfaceKeys)
                        {
                            surfaceItemCount++;

                            // The invariant-culture count serves as the surface id used to match
                            // existing data, so ids match across cultures.
                            var surfaceId = surfaceItemCount.ToString(CultureInfo.InvariantCulture);

                            SurfaceItemModel surfaceItemModel;
                            if (!
                                (updateData &&
                                 GetItemFromData(surfaceKey, assemblyItemModel, out surfaceItemModel, surfaceId)))
                            {
                                var surfaceName = GetSurfaceName(surfaceItemCount);

                                surfaceItemModel = new TessellatedSurfaceItemModel(this, cadModelItemModel, cadSubAssemblyRootItemModel,
                                    surfaceId, surfaceName, surfaceItemCount, surfaceKey, assemblyItemModel);
                                surfaceItemModel.UpdateKeyPath();
                                // These surfaces have no component behind them and are tracked
                                // separately through their keys.
                                KeysWithoutComponents.Add(surfaceKey);

                                assemblyItemModel.Children.Add(surfaceItemModel);

                                Graphics3DViews?.Apply(view =>
                                                                  {
                                                                      surfaceItemModel.AddView(view);
                                                                      // Each view is marked uninitialized so that it picks
                                                                      // up the new surface.
                                                                      view.IsInitialized = false;
                                                                  });
                            }
                        }
                    }
                }
            }
            else
            {
                // This will be used when we show all children and one has not been shown in the past.
                if (!assemblyItemModel.HasUnloadedSurfaces)
                {
                    assemblyItemModel.HasUnloadedSurfaces = true;
                    assemblyItemModel.AssemblyBranchItemViewModel?.NotifyOfUnloadedSurfacesStatusChanged();
                }
            }

            // Always add the shells to the data structure for reference later. This is so we can
            // update their tessellation with the new tessellation from marquee tessellation.
            if (IsPellenixLegacyFile)
            {
                // The assembly item's Id must parse as a Guid, otherwise the Guid constructor
                // throws.
                var id = new Guid(assemblyItemModel.Id);
                if (isBRepSolid && isPolyBRepSolid)
                {
                    // The indexer overwrites an existing entry, so a reused item does not fail on
                    // a duplicate Guid.
                    SolidItemModelsByGuid[id] = (SolidItemModel)assemblyItemModel;
                }
                else
                {
                    OpenShellItemModelsByGuid[id] = (OpenShellItemModel)assemblyItemModel;
                }
            }
        }

        /// <summary>
        /// Create a new segment branch model based on a Component and add it to the given
        /// parentBranch.
        /// </summary>
        /// <param name="cadModel">Parent <see cref="CADModelItemModel"/>.</param>
        /// <param name="cadSubAssemblyRootItemModel">Parent CAD sub assembly.</param>
        /// <param name="component">Assembly Component from which to create a segment branch model.</param>
        /// <param name="parentAssemblyBranchItemModel">Assembly branch containing the branch items.</param>
        /// <param name="name">Name of the graphic/product occurrence.</param>
        /// <param name="updateData">Flag to indicate whether to update existing data items with the information from the components.</param>
        /// <param name="updateExcessFromData">Flag to indicate whether to update items missing in the component but in the data with information from the data.</param>
        /// <param name="setItemCount">Counter of number of set in current branch.</param>
        /// <param name="nullProductOccurrenceCount">Counter of number of null product occurrences.</param>
        private void SetItemModel(CADModelItemModel cadModel,
            CADSubAssemblyRootItemModel cadSubAssemblyRootItemModel, HPS.Component component,
            AssemblyBranchItemModel parentAssemblyBranchItemModel, string name, bool updateData, bool updateExcessFromData, ref int setItemCount, ref int nullProductOccurrenceCount)
        {
            // The set counter is reset for each set. The null product occurrence counter advances
            // for every set, reused or new, and numbers the default set names.
            setItemCount = 0;

            // Always increment counter
            nullProductOccurrenceCount++;

            RootItemModel assemblyItemModel;
            if (!
                (updateData &&
                    GetItemFromData(component, parentAssemblyBranchItemModel,
                        out assemblyItemModel)))
            {
                var setItemName = AssemblyItemModel.CreateAssemblyItemName(component, SetItemType, DefaultSetName, nullProductOccurrenceCount);
                assemblyItemModel = new SetItemModel(this, cadModel, setItemName, component, parentAssemblyBranchItemModel);
                parentAssemblyBranchItemModel.Children.Add(assemblyItemModel);
            }

            ProcessComponentText(cadModel, cadSubAssemblyRootItemModel, component, assemblyItemModel,
                name, updateData, updateExcessFromData);

            // Always add the sets to the data structure so we can keep track of them for different purposes.
            if (IsPellenixLegacyFile)
            {
                // As with the solid and shell maps, the indexer overwrites an existing entry, so a
                // reused set does not fail on a duplicate Guid.
                SetItemModelsByGuid[new Guid(assemblyItemModel.Id)] = (SetItemModel)assemblyItemModel;
            }
        }

        /// <summary>
        /// Create a new segment branch model based on a Component and add it to the given
        /// parentBranch.
        /// </summary>
        /// <param name="cadModelItemModel">Parent <see cref="CADModelItemModel"/>.</param>
        /// <param name="component">Assembly Component from which to create a segment branch model</param>
        /// <param name="parentAssemblyBranchItemModel">Assembly branch containing the branch items</param>
        /// <param name="updateData">Flag to indicate whether to update data or not</param>
        /// <param name="polywireCount">Counter of number of polywires in current branch.</param>
        /// <param name="polywireIndex">Polywire index number.</param>
        private void AddPolyWireItem(CADModelItemModel cadModelItemModel, HPS.Component component, AssemblyBranchItemModel parentAssemblyBranchItemModel, bool updateData, ref int polywireCount, ref int polywireIndex)
        {
            // The count and the index advance even when an existing item is reused, so index-based
            // ids stay aligned with the data.
            polywireCount++;
            polywireIndex++;

            var arrayIndex = polywireIndex.ToString(CultureInfo.InvariantCulture);
            if (!updateData || !GetItemFromData(component, parentAssemblyBranchItemModel, out PolywireItemModel polywireItemModel, arrayIndex))
            {
                var name = AssemblyItemModel.CreateAssemblyItemName(component, PolywireItemType, DefaultPolywireName, polywireCount);
                polywireItemModel = new PolywireItemModel(this, cadModelItemModel, arrayIndex, name, component,
                    parentAssemblyBranchItemModel);
                parentAssemblyBranchItemModel.Children.Add(polywireItemModel);
            }
        }

        /// <summary>
        /// Create a new BRepSurface model based on a Component and add it to the given
        /// assembly branch.
        /// </summary>
        /// <param name="cadModelItemModel">Parent <see cref="CADModelItemModel"/>.</param>
        /// <param name="cadSubAssemblyRootItemModel">Parent CAD sub assembly.</param>
        /// <param name="component">Assembly Component from which to create the surface.</param>
        /// <param name="parentAssemblyBranchItemModel">Assembly branch containing the branch items.</param>
        /// <param name="updateData">Flag to indicate whether to update existing data items with the information from the components.</param>
        /// <param name="updateExcessItemsFromData">Flag to indicate whether to update items missing in the component but in the data with information from the data.</param>
        /// <param name="childrenCount">Total number of children.</param>
        /// <param name="surfaceCount">Counter of number of surfaces in current branch.</param>
        /// <param name="surfaceIndex">Surface index number.</param>
        private void AddBRepSurfaceItem(CADModelItemModel cadModelItemModel,
            CADSubAssemblyRootItemModel cadSubAssemblyRootItemModel,
            HPS.Component component,
            AssemblyBranchItemModel parentAssemblyBranchItemModel,
            bool updateData,
            bool updateExcessItemsFromData,
            int childrenCount,
            ref int surfaceCount,
            ref int surfaceIndex)
        {
            if (updateExcessItemsFromData)
            {
                var keys = component.GetKeys();
                // Components without a first key produce no surface and do not advance the
                // counters.
                if (keys.Length > 0 && keys[0] != null)
                {
                    surfaceCount++;
                    surfaceIndex++;

                    var arrayIndex = surfaceIndex.ToString(CultureInfo.InvariantCulture);
                    if (!
                        (updateData && parentAssemblyBranchItemModel.Children.Count == childrenCount
                            &&
                                GetItemFromData(component, parentAssemblyBranchItemModel, out SurfaceItemModel surfaceItemModel, arrayIndex)))
                    {
                        var name = AssemblyItemModel.CreateAssemblyItemName(component, SurfaceItemType, DefaultSurfaceName, surfaceCount);
                        surfaceItemModel = new BRepSurfaceItemModel(this, cadModelItemModel, cadSubAssemblyRootItemModel,
                            arrayIndex, name, surfaceCount, component, parentAssemblyBranchItemModel);
                        surfaceItemModel.UpdateKeyPath();
                        parentAssemblyBranchItemModel.Children.Add(surfaceItemModel);
                    }
                }
            }
            else
            {
                // When excess items are not loaded, the branch only records that it has surfaces
                // still to load.
                if (!parentAssemblyBranchItemModel.HasUnloadedSurfaces)
                {
                    parentAssemblyBranchItemModel.HasUnloadedSurfaces = true;
                }
            }
        }

        /// <summary>
        /// Create a new PointSetItemModel based on the given Component
        /// </summary>
        /// <param name="cadModel">Parent <see cref="CADModelItemModel"/>.</param>
        /// <param name="component">Assembly Component from which to create a branch model</param>
        /// <param name="parentAssemblyBranchItemModel">Assembly branch containing the branch items</param>
        /// <param name="updateData">Flag to indicate update data</param>
        /// <param name="pointsetCount">Counter of number of pointsets in current branch.</param>
        /// <param name="pointsetIndex">Point set index number.</param>
        private void AddPointsetItem(CADModelItemModel cadModel, HPS.Component component, AssemblyBranchItemModel parentAssemblyBranchItemModel, bool updateData, ref int pointsetCount, ref int pointsetIndex)
        {
            pointsetCount++;
            pointsetIndex++;

            var arrayIndex = pointsetIndex.ToString(CultureInfo.InvariantCulture);
            if (!updateData || !GetItemFromData(component, parentAssemblyBranchItemModel,
                out PointsetItemModel pointsetItemModel, arrayIndex))
            {
                var name = AssemblyItemModel.CreateAssemblyItemName(component, PointsetItemType, DefaultPointsetName, pointsetCount);
                pointsetItemModel = new PointsetItemModel(this, cadModel, arrayIndex, name, component, parentAssemblyBranchItemModel);
                parentAssemblyBranchItemModel.Children.Add(pointsetItemModel);
            }
        }

        /// <summary>
        /// Create a new PolylineItemModel based on the given Component
        /// </summary>
        /// <param name="cadModel">Parent <see cref="CADModelItemModel"/>.</param>
        /// <param name="component">Assembly Component from which to create a branch model</param>
        /// <param name="parentAssemblyBranchItemModel">Assembly branch containing the branch items</param>
        /// <param name="updateData">Flag to indicate whether to update data or not</param>
        /// <param name="polylineCount">Counter of number of polylines in current branch.</param>
        /// <param name="polylineIndex">Polyline index number.</param>
        private void AddPolylineItem(CADModelItemModel cadModel, HPS.Component component, AssemblyBranchItemModel parentAssemblyBranchItemModel, bool updateData, ref int polylineCount, ref int polylineIndex)
        {
            polylineCount++;
            polylineIndex++;

            var arrayIndex = polylineIndex.ToString(CultureInfo.InvariantCulture);
            if (!(updateData &&
                  GetItemFromData(component, parentAssemblyBranchItemModel, out PolylineItemModel polylineItemModel,
                      arrayIndex)))
            {
                var name = AssemblyItemModel.CreateAssemblyItemName(component, PolylineItemType, DefaultPolylineName, polylineCount);
                polylineItemModel = new PolylineItemModel(this, cadModel, arrayIndex, name, component,
                    parentAssemblyBranchItemModel);
                parentAssemblyBranchItemModel.Children.Add(polylineItemModel);
            }
        }

        /// <summary>
        /// Create a new PartItemModel based on a Component and add it to the given
        /// ProductOccurrenceItem.
        /// </summary>
        /// <param name="cadModel">Parent <see cref="CADModelItemModel"/>.</param>
        /// <param name="cadSubAssemblyRootItemModel">Parent CAD sub assembly.</param>
        /// <param name="component">Assembly Component from which to create a solid/open shell.</param>
        /// <param name="parentAssemblyBranchItemModel">Assembly branch containing the branch items.</param>
        /// <param name="name">Name used when the component has no name.</param>
        /// <param name="updateData">Flag to indicate whether to update existing data items with the information from the components.</param>
        /// <param name="updateExcessFromData">Flag to indicate whether to update items missing in the component but in the data with information from the data.</param>
        private void AddPartItem(CADModelItemModel cadModel, CADSubAssemblyRootItemModel cadSubAssemblyRootItemModel, HPS.Component component, AssemblyBranchItemModel parentAssemblyBranchItemModel, string name, bool updateData, bool updateExcessFromData)
        {
            var componentName = AssemblyItemModel.GetAssemblyItemName(component);
            PartItemModel partItemModel;

            bool updatingData;

            // New parts are named without a default or counter, so the name comes only from the
            // component name and the part type.
            if (!(updateData && GetItemFromData<PartItemModel>(component, parentAssemblyBranchItemModel, out partItemModel)))
            {
                updatingData = false;
                var partName = AssemblyItemModel.CreateAssemblyItemName(componentName, PartItemType, null, -1);
                partItemModel = new PartItemModel(this, cadModel, partName, component, parentAssemblyBranchItemModel);
            }
            else
            {
                updatingData = true;
            }

            ProcessComponentText(cadModel, cadSubAssemblyRootItemModel, component, partItemModel,
                componentName ?? name, updateData, updateExcessFromData);
            // A new part is added to the tree only when processing its text gave it children.
            // Empty parts are dropped.
            if (!updatingData)
            {
                if (partItemModel.Children.Count != 0)
                {
                    parentAssemblyBranchItemModel.Children.Add(partItemModel);
                }
            }
        }

        /// <summary>
        /// Create a new plane assembly model based on a Component and add it to the given
        /// ProductOccurrence.
        /// </summary>
        /// <param name="cadModel">Parent <see cref="CADModelItemModel"/>.</param>
        /// <param name="component">Component to create a ProductOccurrenceItem from</param>
        /// <param name="parentAssemblyBranchItemModel">Tree model that this item will be added to</param>
        /// <param name="updateData">Flag to indicate whether to update data or not</param>
        /// <param name="planeAssemblyCount">Counter of number of planes in current branch.</param>
        private void AddPlaneItem(CADModelItemModel cadModel, HPS.Component component, AssemblyBranchItemModel parentAssemblyBranchItemModel, bool updateData, ref int planeAssemblyCount)
        {
            // The plane counter advances for reused planes too, which keeps default plane
            // numbering stable.
            planeAssemblyCount++;

            bool updatingData;
            PlaneAssemblyItemModel planeAssemblyItemModel;
            if (!(updateData && GetItemFromData<PlaneAssemblyItemModel>(component, parentAssemblyBranchItemModel, out planeAssemblyItemModel)))
            {
                updatingData = false;
                var name = AssemblyItemModel.CreateAssemblyItemName(component, PlaneItemType, DefaultPlaneName, planeAssemblyCount);
                planeAssemblyItemModel = new PlaneAssemblyItemModel(this, cadModel, name, component, parentAssemblyBranchItemModel);
                planeAssemblyItemModel.UpdateKeyPath();
                parentAssemblyBranchItemModel.Children.Add(planeAssemblyItemModel);
            }
            else
            {
                updatingData = true;
            }

            // NOTE: We do not load the data for the plane because causes different axes to be created for the 
            // plane for each view that is subscribed to it.
            if (!updatingData)
            {
                _planesToAdjust.Add(planeAssemblyItemModel);
            }
        }

        #endregion
    }
}
