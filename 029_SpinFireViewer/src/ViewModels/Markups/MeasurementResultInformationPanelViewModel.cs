/*
 * Result panel that shows the text of the latest created measurement markup, or of a tracking
 * result, and lets the user copy it or export tube data. After a create, it subscribes to the
 * markup's name stream so later renames update the text. That subscription is disposed when the
 * panel closes or another markup arrives. Undo clears the text, and redo updates it without
 * reopening the panel.
 */
using System;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Viewer.Messages;

namespace SpinFire.Viewer.ViewModels.Markups;

public class MeasurementResultInformationPanelViewModel : InformationPanelViewModel, IHandle<MarkupCreatedMessage>, IHandle, IHandle<TrackingPropertiesMessage>, IHandle<CloseMeasurementInformationPanelMessage>, IHandle<CloseMeasurementResultInformationPanelMessage>
{
    private MarkupModel _markupModel;
    private IDisposable _markupModelNameDisposable;
    private string _result;

    public string Result
    {
        get { return _result; }
        // The setter raises no notice, so every writer calls NotifyOfPropertyChange for Result
        // itself.
        private set { _result = value; }
    }

    public bool ShowExport => _markupModel != null && _markupModel.Type == MarkupModel.MarkupType.Tube;

    public void Copy()
    {
        if (!string.IsNullOrEmpty(Result))
        {
            // Bare line feeds become Environment.NewLine, so "a\nb" is copied as "a\r\nb" on
            // Windows; copy: true keeps the data on the clipboard after the application exits.
            Clipboard.SetDataObject(Result.Replace("\n", Environment.NewLine), copy: true);
        }
    }

    public void Export()
    {
        // Casts to TubeLengthModel, so it relies on the model whose Tube type made ShowExport
        // true.
        _events.PublishOnUIThread(new ExportTubeDataMessage((TubeLengthModel)_markupModel));
    }

    public void ClosePanel()
    {
        // A repeated close returns here, so OnCloseResultPanel and the disposal run once per
        // visible period.
        if (Visibility == Visibility.Collapsed)
        {
            return;
        }

        _informationPanelContainer.OnCloseResultPanel();
        Visibility = Visibility.Collapsed;
        Result = null;
        _markupModelNameDisposable?.Dispose();
        _markupModelNameDisposable = null;
    }

    public override void OnPanelContainerClose()
    {
        ClosePanel();
        _events.PublishOnUIThread(new MeasurementResultInformationPanelCloseMessage());
    }

    public void Handle(CloseMeasurementInformationPanelMessage message)
    {
        ClosePanel();
    }

    public void Handle(CloseMeasurementResultInformationPanelMessage message)
    {
        ClosePanel();
    }

    public void Handle(MarkupCreatedMessage message)
    {
        // Messages that do not ask for the panel are ignored, and the current subscription is
        // kept.
        if (!message.ShowMeasurementPanel)
        {
            return;
        }

        _markupModelNameDisposable?.Dispose();
        _markupModelNameDisposable = null;

        if (!message.IsUndoing)
        {
            _markupModel = message.MarkupModel;
            Result = message.MarkupModel.Name;
            _markupModelNameDisposable = message.MarkupModel.NameObservable.Subscribe(i =>
            {
                Result = i;
                NotifyOfPropertyChange(() => Result);
            });
            NotifyOfPropertyChange(() => Result);
            NotifyOfPropertyChange(() => ShowExport);

            if (!message.IsRedoing)
            {
                Visibility = Visibility.Visible;
            }
        }
        else
        {
            _markupModel = null;
            Result = string.Empty;
            NotifyOfPropertyChange(() => Result);
            NotifyOfPropertyChange(() => ShowExport);
        }
    }

    public void Handle(TrackingPropertiesMessage message)
    {
        Result = message.Result;
        NotifyOfPropertyChange(() => Result);
        // The result type doubles as the container's title key, and the panel is shown for every
        // tracking update.
        _informationPanelContainer.UpdateDisplayNameForTrackingProperties(message.ResultType);
        Visibility = Visibility.Visible;
    }

    public MeasurementResultInformationPanelViewModel(IEventAggregator events, MeasurementInformationPanelContainerViewModel measurementInformationPanelContainer)
        : base(events, measurementInformationPanelContainer)
    {
    }
}
