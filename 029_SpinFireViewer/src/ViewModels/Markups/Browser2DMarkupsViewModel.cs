/*
 * Browser pane for 2D markups that adds a stamps group and a shapes group beside the base groups
 * and routes markup events by model type. Stamp models go to the stamps group and shape models to
 * the shapes group. Any other model falls through to the base class. Column layout is read from
 * and saved to the 2D column setting.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Properties;
using SpinFire.Graphics;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups;

public class Browser2DMarkupsViewModel : BrowserMarkupsViewModel
{
    /// <summary>
    /// Set once Dispose has run, so later calls return at once.
    /// </summary>
    private bool _disposed;

    public StampsGroupItemViewModel StampsGroupItemViewModel { get; private set; }

    public ShapesGroupItemViewModel ShapesGroupItemViewModel { get; private set; }

    protected override void OnStampDeleted(MarkupItemViewModel item)
    {
        StampsGroupItemViewModel.DeleteMarkup(item.MarkupModel);
    }

    /// <summary>
    /// Refreshes the stamps group's check state after a stamp's visibility changes; the shapes
    /// handler below does the same for its group.
    /// </summary>
    protected override void OnStampVisibilityChanged()
    {
        StampsGroupItemViewModel.UpdateIsChecked(false);
    }

    protected override void OnShapeDeleted(MarkupItemViewModel item)
    {
        ShapesGroupItemViewModel.DeleteMarkup(item.MarkupModel);
    }

    protected override void OnShapesVisibilityChanged()
    {
        ShapesGroupItemViewModel.UpdateIsChecked(false);
    }

    protected override void OnMarkupCreated(MarkupModel markup, bool updateMarkupGroupItemIsChecked)
    {
        // StampModel is tested before ShapeModel, so a model matching both is treated as a stamp.
        if (markup is StampModel stampModel)
        {
            StampsGroupItemViewModel.GroupModel.AddMarkupModel(stampModel);
            // Each add publishes IncreaseChangeCounterMessage on the current thread, then updates
            // the group's check state as the caller's flag asks.
            Events.PublishOnCurrentThread(new IncreaseChangeCounterMessage());
            UpdateIsChecked(StampsGroupItemViewModel, updateMarkupGroupItemIsChecked);
        }
        else if (markup is ShapeModel shapeModel)
        {
            ShapesGroupItemViewModel.GroupModel.AddMarkupModel(shapeModel);
            Events.PublishOnCurrentThread(new IncreaseChangeCounterMessage());
            UpdateIsChecked(ShapesGroupItemViewModel, updateMarkupGroupItemIsChecked);
            // Only for the right, left and cloud callout shapes, Properties is called on the last
            // item of the shapes group. This relies on the new model's item having been appended
            // at the end; other shape kinds open nothing.
            if (shapeModel.MarkupData is SpinFire.IO.Data.Markups.Shapes.RightCallout2DData or SpinFire.IO.Data.Markups.Shapes.LeftCallout2DData or SpinFire.IO.Data.Markups.Shapes.CloudCallout2DData)
            {
                ShapesGroupItemViewModel.MarkupItemViewModels.Last().Properties();
            }
        }
        else
        {
            base.OnMarkupCreated(markup, updateMarkupGroupItemIsChecked);
        }
    }

    /// <summary>
    /// Undo-side counterpart of OnMarkupCreated with the same type routing, but it leaves the work
    /// to each group's UncreateMarkup and publishes no change-counter message here.
    /// </summary>
    protected override void OnMarkupUncreated(MarkupModel markup, bool updateMarkupGroupItemIsChecked)
    {
        if (markup is StampModel stampModel)
        {
            StampsGroupItemViewModel.UncreateMarkup(stampModel, updateMarkupGroupItemIsChecked);
        }
        else if (markup is ShapeModel shapeModel)
        {
            ShapesGroupItemViewModel.UncreateMarkup(shapeModel, updateMarkupGroupItemIsChecked);
        }
        else
        {
            base.OnMarkupUncreated(markup, updateMarkupGroupItemIsChecked);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (_disposed)
        {
            return;
        }

        // Only an explicit dispose releases the two groups, and both are nulled so the properties
        // no longer point at disposed objects.
        if (disposing)
        {
            if (StampsGroupItemViewModel != null)
            {
                StampsGroupItemViewModel.Dispose();
                StampsGroupItemViewModel = null;
            }

            if (ShapesGroupItemViewModel != null)
            {
                ShapesGroupItemViewModel.Dispose();
                ShapesGroupItemViewModel = null;
            }
        }

        _disposed = true;
        base.Dispose(disposing);
    }

    public override void SaveColumnsData()
    {
        string serializeColumnsDataByName = _columnsModel.SerializeColumnsDataByName();
        // Compares ordinally and writes and saves settings only when the serialized columns
        // differ, so an unchanged layout causes no save.
        if (!Settings.Default.Browser2DMarkupsColumnsData.Equals(serializeColumnsDataByName, StringComparison.Ordinal))
        {
            Settings.Default.Browser2DMarkupsColumnsData = serializeColumnsDataByName;
            Settings.Default.Save();
        }
    }

    public void UpdateSelection()
    {
        TryUpdateViews();
    }

    public Browser2DMarkupsViewModel(IEventAggregator events, IWindowManager windowManager, Document2DBrowserViewModel document2DBrowserViewModel, Graphics2DModel graphics2DModel)
        : base(events, windowManager, document2DBrowserViewModel, graphics2DModel, Settings.Default.Browser2DMarkupsColumnsData)
    {
        // Stamps are added to MarkupGroupItemViewModels before shapes, so they precede the shapes
        // group in that list.
        StampsGroupItemViewModel = new StampsGroupItemViewModel(events, windowManager, this, graphics2DModel.MarkupsModel.StampsModel);
        MarkupGroupItemViewModels.Add(StampsGroupItemViewModel);
        ShapesGroupItemViewModel = new ShapesGroupItemViewModel(events, windowManager, this, graphics2DModel.MarkupsModel.ShapesModel);
        MarkupGroupItemViewModels.Add(ShapesGroupItemViewModel);
    }
}
