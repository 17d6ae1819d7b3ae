/*
 * Browser-tree item for placeholder markups; it behaves like a note item and adds a command that
 * cancels the placeholder's calculation.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using System.ComponentModel.Composition;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
  public class PlaceholderItemViewModel : NoteItemViewModel
  {
    /// <summary>
    /// Casts MarkupModel to PlaceholderModel, the type the constructor accepts, and delegates the
    /// cancel to it.
    /// </summary>
    public void CancelCalculation()
    {
      ((PlaceholderModel)MarkupModel).CancelCalculation();
    }

    [ImportingConstructor]
    public PlaceholderItemViewModel(IEventAggregator events, IWindowManager windowManager, PlaceholderModel placeholderModel, MarkupGroupItemViewModel markupGroupItemViewModel)
      : base(events, windowManager, placeholderModel, markupGroupItemViewModel)
    {
    }
  }
}
