/*
 * Browser-tree group for 2D shape markups. It creates a typed item view model for each supported
 * shape model already in the ShapesModel, and for each one later raised by MarkupAdded. It also
 * asks for confirmation before deleting all shapes. The Paste command's enabled state is re-raised
 * each time the context menu opens, so the menu reflects what is currently in the copy buffer.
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
  public class ShapesGroupItemViewModel : MarkupGroupItemViewModel, IHandle<DeleteMarkupMessage<ShapeModel>>
  {
    /// <summary>
    /// Read live from GraphicsModel on each get; ContextMenuOpening raises the change so bound menu
    /// items query it again.
    /// </summary>
    public override bool IsPasteEnabled => GraphicsModel.IsShapesDataInCopyBuffer;

    /// <summary>
    /// Maps ten shape types to their item view models. Any other type falls to the default branch
    /// and gets no child item.
    /// </summary>
    private void HandleMarkupChange(MarkupModel markupModel)
    {
      switch (markupModel.Type)
      {
        case MarkupModel.MarkupType.TwoPointsLine2D:
          // Each item receives this group as its parent, along with the shared event aggregator
          // and window manager.
          AddMarkup(new TwoPointsLine2DItemViewModel(_events, _windowManager, (TwoPointsLine2DModel)markupModel, this));
          break;
        case MarkupModel.MarkupType.Polyline2D:
          AddMarkup(new Polyline2DItemViewModel(_events, _windowManager, (Polyline2DModel)markupModel, this));
          break;
        case MarkupModel.MarkupType.ClosedPolyline2D:
          AddMarkup(new ClosedPolyline2DItemViewModel(_events, _windowManager, (ClosedPolyline2DModel)markupModel, this));
          break;
        case MarkupModel.MarkupType.CurveLine2D:
          AddMarkup(new CurveLine2DItemViewModel(_events, _windowManager, (CurveLine2DModel)markupModel, this));
          break;
        case MarkupModel.MarkupType.Rectangle2D:
          AddMarkup(new Rectangle2DItemViewModel(_events, _windowManager, (Rectangle2DModel)markupModel, this));
          break;
        case MarkupModel.MarkupType.RoundedRectangle2D:
          AddMarkup(new RoundedRectangle2DItemViewModel(_events, _windowManager, (RoundedRectangle2DModel)markupModel, this));
          break;
        case MarkupModel.MarkupType.Oval2D:
          AddMarkup(new Oval2DItemViewModel(_events, _windowManager, (Oval2DModel)markupModel, this));
          break;
        case MarkupModel.MarkupType.RightCallout2D:
          AddMarkup(new RightCallout2DItemViewModel(_events, _windowManager, (RightCallout2DModel)markupModel, this));
          break;
        case MarkupModel.MarkupType.LeftCallout2D:
          AddMarkup(new LeftCallout2DItemViewModel(_events, _windowManager, (LeftCallout2DModel)markupModel, this));
          break;
        case MarkupModel.MarkupType.CloudCallout2D:
          AddMarkup(new CloudCallout2DItemViewModel(_events, _windowManager, (CloudCallout2DModel)markupModel, this));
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
    /// Shows a Yes/No confirmation built from resource strings; any answer other than Yes leaves
    /// all shapes in place.
    /// </summary>
    public override void DeleteAll()
    {
      if (SpinFire.Controls.MessageBox.MessageBox.Show(Application.Current.TryFindResource("DeleteAllShapesConfirmation").ToString(), Application.Current.TryFindResource("DeleteShapes").ToString(), System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Exclamation) == System.Windows.MessageBoxResult.Yes)
      {
        base.DeleteAll();
      }
    }

    /// <summary>
    /// Handles delete messages typed for ShapeModel and forwards the model and IsUndoing flag to
    /// the base delete logic.
    /// </summary>
    public void Handle(DeleteMarkupMessage<ShapeModel> message)
    {
      HandleDeleteMarkupRequest(message.MarkupModel, message.IsUndoing);
    }

    /// <summary>
    /// The event args are not used; the method only triggers a re-evaluation of IsPasteEnabled.
    /// </summary>
    public override void ContextMenuOpening(ContextMenuEventArgs e)
    {
      NotifyOfPropertyChange(() => IsPasteEnabled);
    }

    [ImportingConstructor]
    public ShapesGroupItemViewModel(IEventAggregator events, IWindowManager windowManager, BrowserMarkupsViewModel browserMarkupsViewModel, ShapesModel shapesModel)
      : base(events, windowManager, browserMarkupsViewModel, shapesModel)
    {
      // Existing shapes are wrapped before subscribing, so none is added twice and later additions
      // come through OnMarkupAdded.
      foreach (var markupModel in shapesModel.MarkupModels)
      {
        HandleMarkupChange(markupModel);
      }
      shapesModel.MarkupAdded += OnMarkupAdded;

      // Sets the group's checked state after all child items exist.
      UpdateIsChecked(false);
    }
  }
}
