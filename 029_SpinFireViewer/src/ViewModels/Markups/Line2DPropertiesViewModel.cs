/*
 * Edits a line markup's stroke: its width, chosen from seven fixed options, its dash pattern, and
 * its pen colour through the shared colour picker. Each edit writes straight to the model. Only
 * when the value actually changed does it then clear the browser selection and redraw the canvas.
 * The width options hold a reference back to this view model, and the constructor checks the
 * option that matches the model's current weight.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Shapes;
using SpinFire.LinearAlgebra.Utilities;
using System.Linq;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class Line2DPropertiesViewModel : BaseLine2DPropertiesViewModel
    {
        private readonly ILine2DModel line2DModel;

        private Line2DWidthViewModel selectedLine2DWidthViewModel;

        private readonly Line2DWidthViewModel[] line2DWidths;

        public Line2DWidthViewModel[] Line2DWidthViewModels
        {
            get
            {
                return line2DWidths;
            }
        }

        public Line2DWidthViewModel SelectedLine2DWidthViewModel
        {
            get
            {
                return selectedLine2DWidthViewModel;
            }
            set
            {
                // Assigning the same instance again does nothing. The previous option is unchecked
                // here, but this setter neither checks the new one nor raises a change
                // notification.
                if (selectedLine2DWidthViewModel != value)
                {
                    if (selectedLine2DWidthViewModel != null)
                    {
                        selectedLine2DWidthViewModel.IsChecked = false;
                    }
                    selectedLine2DWidthViewModel = value;

                    // Writes the chosen option's ActualWidth into the model before the canvas is
                    // redrawn.
                    line2DModel.Weight = selectedLine2DWidthViewModel.ActualWidth;

                    _markupGroupItemViewModel.BrowserMarkupsViewModel.ClearSelectionAndUpdateCanvas();
                }
            }
        }

        public LinePattern Pattern
        {
            get => line2DModel.Pattern;
            set
            {
                if (line2DModel.Pattern != value)
                {
                    line2DModel.Pattern = value;
                    NotifyOfPropertyChange(() => Pattern);
                    _markupGroupItemViewModel.BrowserMarkupsViewModel.ClearSelectionAndUpdateCanvas();
                }
            }
        }

        public void OnLineColorPickerOpened()
        {
            // Loads the shared picker with this line's colour and resets its forbidden-colour list
            // before it opens.
            ColorPickerDataContext.SelectedColor = line2DModel.PenColor;
            ColorPickerDataContext.ResetForbiddenColors();
        }

        public void OnLineColorPickerClosed()
        {
            // A cancelled dialog or an unchanged colour leaves the model alone and skips the
            // redraw.
            if (ColorPickerDataContext.IsDialogResultOK && line2DModel.PenColor != ColorPickerDataContext.SelectedColor)
            {
                line2DModel.PenColor = ColorPickerDataContext.SelectedColor;
                _markupGroupItemViewModel.BrowserMarkupsViewModel.ClearSelectionAndUpdateCanvas();
            }
        }

        public Line2DPropertiesViewModel(ILine2DModel line2DModel, MarkupGroupItemViewModel markupGroupItemViewModel)
            : base(markupGroupItemViewModel)
        {
            this.line2DModel = line2DModel;

            line2DWidths = new[] {
                new Line2DWidthViewModel(this, Constants._1, 1),
                new Line2DWidthViewModel(this, Constants._2, 2),
                new Line2DWidthViewModel(this, Constants._3, 3),
                new Line2DWidthViewModel(this, Constants._4, 4),
                new Line2DWidthViewModel(this, Constants._6, 6),
                new Line2DWidthViewModel(this, Constants._8, 8),
                new Line2DWidthViewModel(this, Constants._16, 16)
            };
            // Takes the first option whose ActualWidth EqualityUtilities treats as equal to the
            // model's weight. If none matches, the option built with 1 is selected and the model's
            // weight is left unchanged. The field is set directly, not through the setter, so
            // construction neither writes the weight nor redraws the canvas.
            var matchingWidth = Line2DWidthViewModels.FirstOrDefault(x => EqualityUtilities.AreEqual(x.ActualWidth, line2DModel.Weight));
            selectedLine2DWidthViewModel = matchingWidth == null ? Line2DWidthViewModels[0] : matchingWidth;
            selectedLine2DWidthViewModel.IsChecked = true;
        }
    }
}
