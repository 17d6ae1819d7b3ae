/*
 * Item view model for an Edge3DNoteModel markup; it passes the model and services to
 * NoteItemViewModel and adds no behaviour of its own.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;

#nullable disable
namespace SpinFire.Viewer.ViewModels.Markups;

public class Edge3DNoteItemViewModel : 
  NoteItemViewModel
{
  public Edge3DNoteItemViewModel(
    IEventAggregator events,
    IWindowManager windowManager,
    Edge3DNoteModel edge3DNoteModel,
    MarkupGroupItemViewModel markupGroupItemViewModel)
    : base(events, windowManager, edge3DNoteModel, markupGroupItemViewModel)
  {
  }
}
