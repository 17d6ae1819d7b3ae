/*
 * Container that hosts a result panel and a measurement panel and keeps its title in step with the
 * active measurement. The title comes from cached keys for the measurement name and an optional
 * postfix from the operator manager. It is rebuilt when forced or when the visible panel reports a
 * new key.
 */
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using SpinFire.UI.Graphics;

namespace SpinFire.Viewer.ViewModels.Markups;

public class MeasurementInformationPanelContainerViewModel : InformationPanelContainerViewModel
{
    private readonly MeasurementInformationPanelViewModel _measurementInformationPanelViewModel;
    private string _lastMeasurementDisplayNameResourceKey;
    private string _lastDisplayNamePostfixResourceKey;

    public override void UpdateDisplayName(bool forceUpdate = false)
    {
        // Without force, a rebuild happens only while the measurement panel is visible and its key
        // has changed. The postfix key is re-read from the manager at that moment, or becomes null
        // if there is none.
        if (_measurementInformationPanelViewModel.Visibility == Visibility.Visible && _lastMeasurementDisplayNameResourceKey != _measurementInformationPanelViewModel.MeasurementDisplayNameResourceKey)
        {
            forceUpdate = true;
            _lastMeasurementDisplayNameResourceKey = _measurementInformationPanelViewModel.MeasurementDisplayNameResourceKey;
            _lastDisplayNamePostfixResourceKey = _measurementInformationPanelViewModel.OperatorManager?.DisplayNamePostfixResourceKey;
        }

        if (forceUpdate)
        {
            string displayNameResource = _lastMeasurementDisplayNameResourceKey != null ? Application.Current.TryFindResource(_lastMeasurementDisplayNameResourceKey).ToString() : string.Empty;
            string displayNamePostfixResource = _lastDisplayNamePostfixResourceKey != null ? Application.Current.TryFindResource(_lastDisplayNamePostfixResourceKey).ToString() : string.Empty;
            // With a postfix key the title is MeasurementString formatted with name and postfix.
            // Without one it is the name alone, and with no name key either it is empty.
            DisplayName = _lastDisplayNamePostfixResourceKey != null ? string.Format(Application.Current.TryFindResource("MeasurementString").ToString(), displayNameResource, displayNamePostfixResource) : displayNameResource;
        }
    }

    public override void UpdateDisplayNameForTrackingProperties(string measurementDisplayNameResourceKey)
    {
        _lastMeasurementDisplayNameResourceKey = measurementDisplayNameResourceKey;
        _lastDisplayNamePostfixResourceKey = _measurementInformationPanelViewModel.OperatorManager?.DisplayNamePostfixResourceKey;
        UpdateDisplayName(forceUpdate: true);
        // Tracking results supply their key directly, and the container is then sized to its
        // content.
        FitToContent(doNotRequestFalling: true);
    }

    public virtual void OnMouseMove(MouseEventArgs e)
    {
        _measurementInformationPanelViewModel.Options?.OnMouseMove(e);
    }

    public override void OnCloseResultPanel()
    {
        _measurementInformationPanelViewModel.Visibility = Visibility.Collapsed;
    }

    public MeasurementInformationPanelContainerViewModel(IWindowManager windowManager, IEventAggregator events, DocumentBrowserViewModel documentBrowserViewModel)
        : base(windowManager, events)
    {
        InformationPanels.Add(new MeasurementResultInformationPanelViewModel(events, this));
        InformationPanels.Add(_measurementInformationPanelViewModel = new MeasurementInformationPanelViewModel(windowManager, events, documentBrowserViewModel, this));
    }
}
