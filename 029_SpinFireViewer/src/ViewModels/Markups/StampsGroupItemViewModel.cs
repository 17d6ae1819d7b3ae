/*
 * Browser-tree group for stamp markups. It creates a StampItemViewModel for each Stamp-type model
 * already in the StampsModel and for each one later raised by MarkupAdded. It confirms before
 * deleting all stamps, receives typed delete messages through the event aggregator, and re-raises
 * the Paste enabled state when its context menu opens.
 */
using Caliburn.Micro;
using SpinFire.Controls.MessageBox;
using SpinFire.Graphics;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Viewer.Messages;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Viewer.ViewModels.Markups
{
  public class StampsGroupItemViewModel : MarkupGroupItemViewModel, IHandle<DeleteMarkupMessage<StampModel>>
  {
    /// <summary>
    /// Reads the stamp flag of the copy buffer from GraphicsModel on every get.
    /// </summary>
    public override bool IsPasteEnabled => GraphicsModel.IsStampsDataInCopyBuffer;

    /// <summary>
    /// Only Stamp models produce a child item; other types are ignored.
    /// </summary>
    private void HandleMarkupChange(MarkupModel markupModel)
    {
      switch (markupModel.Type)
      {
        case MarkupModel.MarkupType.Stamp:
          AddMarkup(new StampItemViewModel(_events, _windowManager, (StampModel)markupModel, this));
          break;
        default:
          break;
      }
    }

    protected override void OnMarkupAdded(object sender, MarkupEventArgs markupEventArgs)
    {
      HandleMarkupChange(markupEventArgs.MarkupModel);
    }

    /// <summary>
    /// The base deletion runs only when the user answers Yes in the confirmation box.
    /// </summary>
    public override void DeleteAll()
    {
      if (SpinFire.Controls.MessageBox.MessageBox.Show(Application.Current.TryFindResource("DeleteAllStampsConfirmation").ToString(), Application.Current.TryFindResource("DeleteStamps").ToString(), System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Exclamation) == System.Windows.MessageBoxResult.Yes)
      {
        base.DeleteAll();
      }
    }

    /// <summary>
    /// Receives the messages published by StampItemViewModel.Delete and passes the model and
    /// IsUndoing flag to the base delete logic.
    /// </summary>
    public void Handle(DeleteMarkupMessage<StampModel> message)
    {
      HandleDeleteMarkupRequest(message.MarkupModel, message.IsUndoing);
    }

    /// <summary>
    /// Raising the change makes the Paste item re-read IsPasteEnabled each time the menu opens.
    /// </summary>
    public override void ContextMenuOpening(ContextMenuEventArgs e)
    {
      NotifyOfPropertyChange(() => IsPasteEnabled);
    }

    [ImportingConstructor]
    public StampsGroupItemViewModel(IEventAggregator events, IWindowManager windowManager, BrowserMarkupsViewModel browserMarkupsViewModel, StampsModel stampsModel)
      : base(events, windowManager, browserMarkupsViewModel, stampsModel)
    {
      // Current stamps are wrapped before the event is hooked, so each one is added once.
      foreach (var markupModel in stampsModel.MarkupModels)
      {
        HandleMarkupChange(markupModel);
      }
      stampsModel.MarkupAdded += OnMarkupAdded;

      UpdateIsChecked(false);
    }
  }
}
