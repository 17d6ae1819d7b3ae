using System;
using Caliburn.Micro;
using SpinFire.Common.Properties;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Markups;
using SpinFire.UI.Graphics.Canvases;

namespace SpinFire.Viewer.ViewModels.Markups;

/// <summary>
/// Adds the coordinate systems group to the shared markup browser and routes coordinate systems to
/// it, leaving every other kind to the base class.
/// </summary>
public class Browser3DMarkupsViewModel : BrowserMarkupsViewModel
{
    private bool _disposed;

    public CoordinateSystemsGroupItemViewModel CoordinateSystemsGroupItemViewModel { get; private set; }

    protected override void OnCoordinateSystemVisibilityChanged()
    {
        CoordinateSystemsGroupItemViewModel.UpdateIsChecked(false);
    }

    protected override void AddCoordinateSystem(CoordinateSystemModel coordinateSystemModel)
    {
        CoordinateSystemsGroupItemViewModel.AddCoordinateSystem(coordinateSystemModel);
    }

    protected override void DeleteCoordinateSystem(CoordinateSystemItemViewModel coordinateSystemItemViewModel)
    {
        CoordinateSystemsGroupItemViewModel.DeleteCoordinateSystem(coordinateSystemItemViewModel.CoordinateSystemModel);
    }

    protected override void OnMarkupCreated(MarkupModel markup, bool updateMarkupGroupItemIsChecked)
    {
        if (markup is CoordinateSystemModel coordinateSystemModel)
        {
            AddCoordinateSystem(coordinateSystemModel);
            Events.PublishOnCurrentThread(new IncreaseChangeCounterMessage());
            UpdateIsChecked(CoordinateSystemsGroupItemViewModel, updateMarkupGroupItemIsChecked);
        }
        else
        {
            base.OnMarkupCreated(markup, updateMarkupGroupItemIsChecked);
        }
    }

    protected override void OnMarkupUncreated(MarkupModel markup, bool updateMarkupGroupItemIsChecked)
    {
        if (markup is CoordinateSystemModel coordinateSystemModel)
        {
            CoordinateSystemsGroupItemViewModel.UncreateMarkup(coordinateSystemModel, updateMarkupGroupItemIsChecked);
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

        if (disposing && CoordinateSystemsGroupItemViewModel != null)
        {
            CoordinateSystemsGroupItemViewModel.Dispose();
            CoordinateSystemsGroupItemViewModel = null;
        }

        _disposed = true;
        base.Dispose(disposing);
    }

    public override void SaveColumnsData()
    {
        string serializeColumnsDataByName = _columnsModel.SerializeColumnsDataByName();
        if (!Settings.Default.Browser3DMarkupsColumnsData.Equals(serializeColumnsDataByName, StringComparison.Ordinal))
        {
            Settings.Default.Browser3DMarkupsColumnsData = serializeColumnsDataByName;
            Settings.Default.Save();
        }
    }

    public Browser3DMarkupsViewModel(IEventAggregator events, IWindowManager windowManager, Document3DBrowserViewModel document3DBrowserViewModel, Interactive3DCanvas interactive3DCanvas)
        : base(events, windowManager, document3DBrowserViewModel, interactive3DCanvas.Graphics3DModel, Settings.Default.Browser3DMarkupsColumnsData)
    {
        CoordinateSystemsGroupItemViewModel = new CoordinateSystemsGroupItemViewModel(events, windowManager, this, interactive3DCanvas);
        MarkupGroupItemViewModels.Add(CoordinateSystemsGroupItemViewModel);
    }
}
