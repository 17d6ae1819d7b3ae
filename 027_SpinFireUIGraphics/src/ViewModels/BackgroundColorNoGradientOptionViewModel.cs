/*
 * Colour option whose picker never offers an alpha channel; it prepares or reuses the picker
 * context, turns alpha off, then hands over to the shared colour dialog flow.
 */
using Caliburn.Micro;
using SpinFire.Controls.ColorPicker;
using SpinFire.Graphics.Interfaces;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.ViewModels
{
	public class BackgroundColorNoGradientOptionViewModel : ColorOptionViewModel
	{
		public override void SetColor()
		{
			if (_colorPickerDataContext == null)
			{
				_colorPickerDataContext = new ColorPickerDataContext(Color, true);
			}
			// Runs whether or not the context already existed, so the picker never offers alpha
			// for this option.
			_colorPickerDataContext.UsingAlphaChannel = false;

			// The context exists by now, so the base method keeps it and only resets its selected
			// colour rather than building a fresh one.
			base.SetColor();
		}

		public BackgroundColorNoGradientOptionViewModel(BackgroundColorNoGradientOptionModel backgroundColorNoGradientOptionModel, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel, IImportExportModel importExportModel = null) : base(backgroundColorNoGradientOptionModel, events, optionPanelViewModel, importExportModel)
		{
		}
	}
}
