/*
 * Browser-tree item for stamp markups. It supplies a Stamp hide/show menu label and deletes a
 * stamp by publishing a typed delete message rather than acting itself; StampsGroupItemViewModel
 * handles that message type.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Viewer.Messages;
using System.ComponentModel.Composition;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
  public class StampItemViewModel : ShapeItemViewModel
  {
    public static int TypeId { get => 16; }

    public override string HideShowMenuItemHeader
    {
      get
      {
        // The Hide prefix is used unless IsChecked equals false.
        return string.Format(Application.Current.TryFindResource("HideShowItemString").ToString(), (!(IsChecked == false) ? BrowserMarkupsTreeViewItemViewModel.HidePrefix : BrowserMarkupsTreeViewItemViewModel.ShowPrefix), Application.Current.TryFindResource("Stamp"));
      }
    }

    /// <summary>
    /// Publishes on the UI thread a DeleteMarkupMessage typed for StampModel, carrying the model,
    /// showConfirmation and updateCanvas. Because the message is typed for StampModel, a handler of
    /// DeleteMarkupMessage&lt;ShapeModel&gt; such as ShapesGroupItemViewModel does not receive it.
    /// </summary>
    public override void Delete(bool showConfirmation, bool updateCanvas = true)
    {
      _events.PublishOnUIThread(new DeleteMarkupMessage<SpinFire.Graphics.Models.Markups.StampModel>((StampModel)MarkupModel, showConfirmation, updateCanvas));
    }

    [ImportingConstructor]
    public StampItemViewModel(IEventAggregator events, IWindowManager windowManager, SpinFire.Graphics.Models.Markups.StampModel stampModel, MarkupGroupItemViewModel markupGroupItemViewModel)
      : base(events, windowManager, stampModel, markupGroupItemViewModel)
    {
    }
  }
}
