/*
 * Browser-tree item for four-vertex angle markups; it reuses AngleItemViewModel with a plain
 * AngleModel and adds no members.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using System.ComponentModel.Composition;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
  public class FourVerticesAngleItemViewModel : AngleItemViewModel
  {
    [ImportingConstructor]
    public FourVerticesAngleItemViewModel(IEventAggregator events, IWindowManager windowManager, AngleModel angle, MarkupGroupItemViewModel markupGroupItemViewModel)
      : base(events, windowManager, angle, markupGroupItemViewModel)
    {
    }
  }
}
