/*
 * Browser-tree group for placeholder markups. It builds a PlaceholderItemViewModel for each
 * Placeholder-type model, first for those already in the group when it is constructed and then for
 * each one announced by MarkupAdded. Delete requests arrive as event-aggregator messages and are
 * passed to the shared base handling.
 */
using Caliburn.Micro;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Viewer.Messages;
using System.ComponentModel.Composition;

namespace SpinFire.Viewer.ViewModels.Markups
{
  public class PlaceholderGroupItemViewModel : MarkupGroupItemViewModel, IHandle<DeleteMarkupMessage<MarkupModel>>
  {
    /// <summary>
    /// Any markup type other than Placeholder is ignored, so no child item is created for it.
    /// </summary>
    private void HandleMarkupChange(MarkupModel markupModel)
    {
      switch (markupModel.Type)
      {
        case MarkupModel.MarkupType.Placeholder:
          AddMarkup(new PlaceholderItemViewModel(_events, _windowManager, (PlaceholderModel)markupModel, this));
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
    /// Forwards the message's model and its IsUndoing flag to the base delete logic.
    /// </summary>
    public void Handle(DeleteMarkupMessage<MarkupModel> message)
    {
      HandleDeleteMarkupRequest(message.MarkupModel, message.IsUndoing);
    }

    [ImportingConstructor]
    public PlaceholderGroupItemViewModel(IEventAggregator events, IWindowManager windowManager, BrowserMarkupsViewModel browserMarkupsViewModel, PlaceholderGroupModel placeholderGroupModel)
      : base(events, windowManager, browserMarkupsViewModel, placeholderGroupModel)
    {
      // Existing markups are wrapped before the event is hooked, so each current model is added
      // once and only later additions arrive through OnMarkupAdded.
      foreach (var markupModel in placeholderGroupModel.MarkupModels)
      {
        HandleMarkupChange(markupModel);
      }
      placeholderGroupModel.MarkupAdded += OnMarkupAdded;

      // Sets the group's checked state once all child items have been added.
      UpdateIsChecked(false);
    }
  }
}
