/*
 * Imports the saved views of subassembly files into the open 3D views of this partial model. Each
 * import posts progress messages through the event aggregator on the UI thread, does the work
 * inside Task.Run, then passes a nullable result to the caller's callback. The import has three
 * stages in a fixed order. First it loads each saved view's serialized markups, then it applies
 * any stored geometry states to the matching views and commits them, and last it rebuilds older
 * open and closed line-string markups as polygon markups. Every stage finds live views in the
 * shared Graphics3DViews collection, by options Id for markups and by stored index for geometry.
 */
namespace SpinFire.Graphics
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows;
    using Caliburn.Micro;
    using HPS;
    using SpinFire.Common.Messages;
    using SpinFire.Common.Models;
    using SpinFire.Graphics.Models;
    using SpinFire.Graphics.Models.Assembly;
    using SpinFire.Graphics.Models.Assembly.Serialization;
    using SpinFire.Graphics.Models.Markups;
    using SpinFire.Graphics.Models.Views;
    using SpinFire.Graphics.Models.Views.AssemblyItemStates;
    using SpinFire.IO;
    using UnitsNet;
    using UnitsNet.Units;
    
    /// <summary>
    /// A model for sprockets 3D graphics.
    /// </summary>
    public partial class Graphics3DModel : GraphicsModel
    {
        #region Delegates
        /// <summary>
        /// Both parameters are passed by ref, so a filter can replace the assembly item state or
        /// the filter value in place and the caller sees the change.
        /// </summary>
        private delegate void AssemblyItemStateFilter<TFilter>(ref AssemblyItemState a_sAssemblyItemState, ref TFilter a_sViewFilter);
        /// <summary>
        /// TFilter is contravariant (in), so a filter written for a base filter type can be
        /// assigned where one for a derived filter type is expected.
        /// </summary>
        private delegate void SegmentStateStyleFilter<in TFilter>(SegmentStateStyle a_sSegmentStateStyle, TFilter a_sViewFilter);
        #endregion

        #region Methods
        /// <summary>
        /// What the callback receives: null when the branch item is null, when its model is not a
        /// serialized assembly holding views JSON, or when the markup stage throws. It receives
        /// true once every view's markups are imported, even if a later stage throws, because
        /// exceptions are only written to debug output.
        /// </summary>
        private async Task TryImportSubassemblyAssync(AssemblyBranchItemModel a_sAssemblyBranchItemModel, IEventAggregator a_sEventAggregator, ProgressNotifierModel a_sProgressNotifierModel, StrongBox<bool?> a_sRunWhenResult, bool a_bImportMarkups, Action<bool?> a_sOnResultAction)
        {
            // Task.Run executes work on a thread-pool thread, so use PublishOnUIThread
            // for any event that and event handler that touches the UI (e.g. status bar).
            var sFileName = a_sAssemblyBranchItemModel.GetFileName();
            // When a_bImportMarkups is true, no started/finished pair is published and only the
            // per-file Loading message is sent.
            if (!a_bImportMarkups)
            {
                a_sEventAggregator.PublishOnUIThread(new ProcessingStartedMessage(Application.Current.TryFindResource("ImportSubassembly").ToString(), false, null));
            }
            a_sEventAggregator.PublishOnUIThread(new ProcessingMessageMessage($"{Application.Current.TryFindResource("Loading")} {sFileName}..."));
            // Execution resumes here after the background Import completes, so the finished
            // message and the callback below always follow the whole import.
            var bIsImported = await Task.Run(() => Import());
            if (!a_bImportMarkups)
            {
                a_sEventAggregator.PublishOnUIThread(new ProcessingFinishedMessage());
            }
            a_sOnResultAction?.Invoke(bIsImported);

            #region Local Functions
            // Runs on a thread-pool thread and reads and changes the model's views directly; the
            // stages below are declared and called one after another, and their order matters.
            bool? Import()
            {
                #region Initial test for validity of input.
                if (a_sAssemblyBranchItemModel is null)
                {
                    return null;
                }
                #endregion

                // Starts as null, so any early return or exception before the markup loop finishes
                // yields null. Nothing in this method ever assigns false.
                var bImportedAll = default(bool?);
                try
                {
                    // Both type tests must pass. A branch item whose model carries no views JSON
                    // ends the import with the still-null result.
                    if (a_sAssemblyBranchItemModel.Model is not SerializableAssemblyModel sSerializableAssemblyModel || sSerializableAssemblyModel.JsonModel is not AssemblyViewsJsonModel sAssemblyViewsJsonModel)
                    {
                        return bImportedAll;
                    }
                    // Shared by the markup stage and the legacy-markup stage, which both walk the
                    // same saved view options.
                    var aGraphics3DViewOptions = sAssemblyViewsJsonModel.Graphics3DViews;
                    // Built fresh on every call, keyed by each live view's options Id. If two
                    // views share an Id, Add throws ArgumentException and the outer catch turns
                    // the whole import into a null result.
                    Dictionary<int, Graphics3DView> aExistingViews()
                    {
                        var sDictionary = new Dictionary<int, Graphics3DView>();
                        foreach (var sView in Graphics3DViews)
                        {
                            sDictionary.Add(sView.Graphics3DViewModel.Options.Id, sView);
                        }
                        return sDictionary;
                    }

                    // Each saved view must have a live view with the same Id, otherwise the
                    // indexer throws KeyNotFoundException. Example: saved Ids 1 and 2 with only
                    // view 1 open imports view 1's markups, throws on Id 2, and the result stays
                    // null.
                    void HandleDictionaryMarkups(Dictionary<int, Graphics3DView> a_sExistingViews)
                    {
                        foreach (var sGraphics3DViewOptions in aGraphics3DViewOptions)
                        {
                            var sTargetView = a_sExistingViews[sGraphics3DViewOptions.Id];
                            // Only a length unit is accepted. Any other unit aborts the loop with
                            // InvalidOperationException, so views after it get no markups and the
                            // result stays null.
                            if (sGraphics3DViewOptions.AssemblyAuthoringSettingsSerializationModel.MarkupsUnitsSerializationModel.UnitsNetUnit is LengthUnit eUnitsNetUnit)
                            {
                                // Overwrite the units so they import correctly and just get deserialized back to what they were
                                sTargetView.Graphics3DViewModel.Options.AssemblyAuthoringSettingsSerializationModel.MarkupsUnitsSerializationModel.UnitsNetUnit = eUnitsNetUnit;
                                sTargetView.ImportSerializedMarkups(sGraphics3DViewOptions.AssemblyAuthoringMarkupsSerializationModel, null, false);
                                // After the import, the saved model's active markup type is
                                // overwritten with the flattened value computed from that same
                                // markup model.
                                sGraphics3DViewOptions.AssemblyAuthoringMarkupsSerializationModel.ActiveMarkupType = Markup.GetActiveMarkupType(sGraphics3DViewOptions.AssemblyAuthoringMarkupsSerializationModel).Flatten();
                            }
                            else
                            {
                                throw new InvalidOperationException();
                            }
                        }
                        // Set only after the loop has handled every saved view, so true means all
                        // markups were imported.
                        bImportedAll = true;
                    }

                    HandleDictionaryMarkups(aExistingViews());
                    // Applies stored per-item states to the live views. This stage runs after the
                    // markups and before the legacy markups.
                    void UpdateGeometryAndApply()
                    {
                        // A null JSON model or an empty view array leaves every view untouched and
                        // skips the final tree update.
                        if (sAssemblyViewsJsonModel?.Graphics3DViews is not { Length: > 0 })
                        {
                            return;
                        }
                        
                        bool bAnyProcessed = false;

                        foreach (var sGraphics3DViewData in sAssemblyViewsJsonModel.Graphics3DViews)
                        {
                            // Views saved without geometry are skipped and do not count as
                            // processed.
                            if (sGraphics3DViewData is null || sGraphics3DViewData.Geometry is null)
                            {
                                continue;
                            }

                            // Get the real view object from your loaded model
                            var sView = Graphics3DViews[sGraphics3DViewData.Graphics3DViewIndex];
                            // A live view with no view rectangle is skipped too, so its stored
                            // geometry is ignored.
                            if (sView.ViewRectangle is null)
                            {
                                continue;
                            }

                            // Sets the tree state to this view's index before the geometry is
                            // added, so the states applied next belong to it.
                            UpdateAssemblyTreeState(sGraphics3DViewData.Graphics3DViewIndex);

                            // Copy union list of items, because ApplyAssemblyStatesToView also could modify them
                            var aAssemblyItemModels = sView.AssemblyItemStatesByAssemblyItemModel.Keys.ToList();

                            // Apply geometry states to the view
                            sView.AddGeometryData(sGraphics3DViewData.Geometry.AssemblyItemStatesByAssemblyItemModel, false);
                            // Because the key list was taken before AddGeometryData, states are
                            // applied to the items the view had before the merge.
                            ApplyAssemblyStatesToView(sView, aAssemblyItemModels, true);
                            // Committed per view, so each processed view is finalised before the
                            // loop moves on.
                            sView.CommitChanges();
                            bAnyProcessed = true;
                        }
                        if (bAnyProcessed)
                        {
                            // Runs once after the loop, so the tree state ends on the selected
                            // view instead of the last index processed above.
                            UpdateAssemblyTreeState(SelectedGraphics3DView);
                        }
                    }
                    UpdateGeometryAndApply();
                    // Handles the older open and closed markup lists, turning each line string
                    // into a polygon markup on the view whose Id matches.
                    void HandleObsolete(Dictionary<int, Graphics3DView> a_sExistingViews)
                    {
                        foreach (var sGraphics3DViewOptions in aGraphics3DViewOptions)
                        {
                            if (sGraphics3DViewOptions.OpenMarkups != null)
                            {
                                foreach (var sOpenMarkup in sGraphics3DViewOptions.OpenMarkups)
                                {
                                    // Uses the tolerance from the saved view's own unit settings,
                                    // which the markup stage left unchanged.
                                    var dTolerance = sGraphics3DViewOptions.AssemblyAuthoringSettingsSerializationModel.MarkupsUnitsSerializationModel.ToleranceValue;
                                    var sTargetView = a_sExistingViews[sGraphics3DViewOptions.Id];
                                    // Converts the line string using the target view's domain
                                    // length and the tolerance, giving the shared set of line
                                    // points.
                                    var sLinePoints = sOpenMarkup.LineString.ToSprocketsPoint3Ds(sTargetView.ViewerDomainModel.Length, dTolerance);
                                    // Wraps the points in a display points object only to take its
                                    // buffer, which the markup view expects.
                                    var aPoints = new Displays.Points(sLinePoints.SharedSetLinePoints, false).Buffer;
                                    // Null and false arguments are passed through as given; the
                                    // target view is passed as the owning view.
                                    sTargetView.ConstructionMarkupView.CreateOpenPolygonMarkup(aPoints, null, false, sTargetView, null);
                                }
                            }
                            if (sGraphics3DViewOptions.ClosedMarkups != null)
                            {
                                foreach (var sClosedMarkup in sGraphics3DViewOptions.ClosedMarkups)
                                {
                                    var dTolerance = sGraphics3DViewOptions.AssemblyAuthoringSettingsSerializationModel.MarkupsUnitsSerializationModel.ToleranceValue;
                                    var sTargetView = a_sExistingViews[sGraphics3DViewOptions.Id];
                                    var sLinePoints = sClosedMarkup.LineString.ToSprocketsPoint3Ds(sTargetView.ViewerDomainModel.Length, dTolerance);
                                    var aPoints = new Displays.Points(sLinePoints.SharedSetLinePoints, false).Buffer;
                                    // Same path as the open list, but it creates a closed polygon
                                    // markup.
                                    sTargetView.ConstructionMarkupView.CreateClosedPolygonMarkup(aPoints, null, false, sTargetView, null);
                                }
                            }
                        }
                    }
                    // Rebuilds the Id dictionary so this stage sees the views as they are after
                    // the geometry stage.
                    HandleObsolete(aExistingViews());
                }
                catch(Exception e)
                {
                    // Any exception ends the import here and is only written to debug output. The
                    // result keeps whatever value it had: null before the markup loop finished,
                    // true after it.
                    System.Diagnostics.Debug.WriteLine(e);
                }
                return bImportedAll;
            }

            #endregion
        }
        /// <summary>
        /// Batch form of the import above. It always publishes started and finished messages, and
        /// its Import always returns null, so the callback always receives null.
        /// </summary>
        [Obsolete]
        private async Task TryImportSubassembliesAsync(List<AssemblyBranchItemModel> a_aAssemblyBranchItemModels, IEventAggregator a_sEventAggregator, ProgressNotifierModel a_sProgressNotifierModel, StrongBox<bool?> a_sRunWhenResult, Action<bool?> a_sOnResultAction)
        {
            // Task.Run executes work on a thread-pool thread, so use PublishOnUIThread
            // for any event that and event handler that touches the UI (e.g. status bar).
            string sKey = a_aAssemblyBranchItemModels.Count > 1 ? "ImportSubassemblies" : "ImportSubassembly";
            // More than one item picks the plural resource text; one item, or an empty list, uses
            // the singular.
            a_sEventAggregator.PublishOnUIThread(new ProcessingStartedMessage(Application.Current.TryFindResource(sKey).ToString(), false, null));
            // The finished message and the callback run only after every item has been processed
            // on the thread pool.
            var bIsImported = await Task.Run(() => Import());
            a_sEventAggregator.PublishOnUIThread(new ProcessingFinishedMessage());
            a_sOnResultAction?.Invoke(bIsImported);
            
            #region Local Functions
            bool? Import()
            {
                #region Initial test for validity of input.
                // A null list returns null. Every other path also ends with null.
                if(a_aAssemblyBranchItemModels is null)
                {
                    return null;
                }
                #endregion
                try
                {
                    // Items are processed in list order, and each one runs all three stages before
                    // the next starts.
                    foreach (var sAssemblyBranchItemModel in a_aAssemblyBranchItemModels)
                    {
                        // Has its own try block, so a failure in one item is logged and the loop
                        // moves on to the next item.
                        void HandleMarkups()
                        {
                            try
                            {
                                // An item whose model is not a serialized assembly with views JSON
                                // is skipped silently.
                                if (sAssemblyBranchItemModel.Model is not Models.Assembly.Serialization.SerializableAssemblyModel sSerializableAssemblyModel || sSerializableAssemblyModel.JsonModel is not Models.Assembly.Serialization.AssemblyViewsJsonModel sAssemblyViewsJsonModel)
                                {
                                    return;
                                }
                                var aGraphics3DViewOptions = sAssemblyViewsJsonModel.Graphics3DViews;
                                // Rebuilt on each call from the current views. Duplicate option
                                // Ids make Add throw, and the per-item catch then handles it.
                                Dictionary<int, Graphics3DView> aExistingViews()
                                {
                                    var sDictionary = new Dictionary<int, Graphics3DView>();
                                    foreach (var sView in Graphics3DViews)
                                    {
                                        sDictionary.Add(sView.Graphics3DViewModel.Options.Id, sView);
                                    }
                                    return sDictionary;
                                }
                                // Same rules as the single import: a missing Id or a non-length
                                // unit throws and ends this item's import, but no result flag is
                                // kept.
                                void HandleDictionaryMarkups(Dictionary<int, Graphics3DView> a_sExistingViews)
                                {
                                    foreach (var sGraphics3DViewOptions in aGraphics3DViewOptions)
                                    {
                                        var sTargetView = a_sExistingViews[sGraphics3DViewOptions.Id];
                                        if(sGraphics3DViewOptions.AssemblyAuthoringSettingsSerializationModel.MarkupsUnitsSerializationModel.UnitsNetUnit is LengthUnit eUnitsNetUnit)
                                        {
                                            // Overwrite the units so they import correctly and just get deserialized back to what they were
                                            sTargetView.Graphics3DViewModel.Options.AssemblyAuthoringSettingsSerializationModel.MarkupsUnitsSerializationModel.UnitsNetUnit = eUnitsNetUnit;
                                            sTargetView.ImportSerializedMarkups(sGraphics3DViewOptions.AssemblyAuthoringMarkupsSerializationModel, null, false);
                                            sGraphics3DViewOptions.AssemblyAuthoringMarkupsSerializationModel.ActiveMarkupType = Markup.GetActiveMarkupType(sGraphics3DViewOptions.AssemblyAuthoringMarkupsSerializationModel).Flatten();
                                        }
                                        else
                                        {
                                            throw new InvalidOperationException();
                                        }
                                    }
                                }
                                HandleDictionaryMarkups(aExistingViews());
                                // Applies stored states per view as in the single import, then
                                // sets the tree state to the selected view if anything was
                                // applied.
                                void HandleGeometry()
                                {
                                    if (sAssemblyViewsJsonModel?.Graphics3DViews is not { Length: > 0 })
                                        return;

                                    bool bAnyProcessed = false;

                                    foreach (var sGraphics3DViewData in sAssemblyViewsJsonModel.Graphics3DViews)
                                    {
                                        // The null-conditional covers both a null entry and an
                                        // entry without geometry.
                                        if (sGraphics3DViewData?.Geometry is null)
                                            continue;

                                        // Get the real view object from your loaded model
                                        var sView = Graphics3DViews[sGraphics3DViewData.Graphics3DViewIndex];
                                        // Views without a view rectangle are left as they are.
                                        if (sView.ViewRectangle is null)
                                            continue;

                                        // The tree state is switched to this view's index before
                                        // its geometry is merged.
                                        UpdateAssemblyTreeState(sGraphics3DViewData.Graphics3DViewIndex);

                                        // Copy union list of items, because ApplyAssemblyStatesToView also could modify them
                                        var aAssemblyItemModels = sView.AssemblyItemStatesByAssemblyItemModel.Keys.ToList();

                                        // Apply geometry states to the view
                                        sView.AddGeometryData(sGraphics3DViewData.Geometry.AssemblyItemStatesByAssemblyItemModel, false);
                                        // States are applied to the items the view held before
                                        // AddGeometryData merged the stored ones.
                                        ApplyAssemblyStatesToView(sView, aAssemblyItemModels, true);
                                        // Committed per view before the loop moves on.
                                        sView.CommitChanges();
                                        bAnyProcessed = true;
                                    }

                                    if (bAnyProcessed)
                                    {
                                        // Sets the tree state to the selected view once this
                                        // item's views have been processed.
                                        UpdateAssemblyTreeState(SelectedGraphics3DView);
                                    }
                                }
                                HandleGeometry();
                                // Rebuilds this item's older open and closed line strings as
                                // polygon markups on the views whose Ids match.
                                void HandleObsolete(Dictionary<int, Graphics3DView> a_sExistingViews)
                                {
                                    foreach (var sGraphics3DViewOptions in aGraphics3DViewOptions)
                                    {
                                        if (sGraphics3DViewOptions.OpenMarkups != null)
                                        {
                                            foreach (var sOpenMarkup in sGraphics3DViewOptions.OpenMarkups)
                                            {
                                                var dTolerance = sGraphics3DViewOptions.AssemblyAuthoringSettingsSerializationModel.MarkupsUnitsSerializationModel.ToleranceValue;
                                                var sTargetView = a_sExistingViews[sGraphics3DViewOptions.Id];
                                                // The conversion uses the target view's domain
                                                // length and the saved tolerance.
                                                var sLinePoints = sOpenMarkup.LineString.ToSprocketsPoint3Ds(sTargetView.ViewerDomainModel.Length, dTolerance);
                                                var aPoints = new Displays.Points(sLinePoints.SharedSetLinePoints, false).Buffer;
                                                sTargetView.ConstructionMarkupView.CreateOpenPolygonMarkup(aPoints, null, false, sTargetView, null);
                                            }
                                        }
                                        if (sGraphics3DViewOptions.ClosedMarkups != null)
                                        {
                                            foreach (var sClosedMarkup in sGraphics3DViewOptions.ClosedMarkups)
                                            {
                                                var dTolerance = sGraphics3DViewOptions.AssemblyAuthoringSettingsSerializationModel.MarkupsUnitsSerializationModel.ToleranceValue;
                                                var sTargetView = a_sExistingViews[sGraphics3DViewOptions.Id];
                                                var sLinePoints = sClosedMarkup.LineString.ToSprocketsPoint3Ds(sTargetView.ViewerDomainModel.Length, dTolerance);
                                                var aPoints = new Displays.Points(sLinePoints.SharedSetLinePoints, false).Buffer;
                                                // Closed markups take the same path as open ones but
                                                // create closed polygons.
                                                sTargetView.ConstructionMarkupView.CreateClosedPolygonMarkup(aPoints, null, false, sTargetView, null);
                                            }
                                        }
                                    }
                                }
                                // A fresh Id dictionary reflects the views after this item's
                                // geometry has been applied.
                                HandleObsolete(aExistingViews());
                            }
                            catch(Exception e)
                            {
                                // The failure is only logged, and later items still run.
                                System.Diagnostics.Debug.WriteLine(e);
                            }
                        }
                        HandleMarkups();
                    }
                }
                catch (Exception e)
                {
                    // Reached only if iterating the list itself throws, since each item catches
                    // its own exceptions.
                    System.Diagnostics.Debug.WriteLine(e);
                }
                // default for bool? is null.
                return default;
            }
            #endregion
        }
        #endregion
    }
}
