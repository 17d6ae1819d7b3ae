/*
 * A colour option view model for backgrounds that pairs the colour with a boolean gradient option
 * taken from the model. Before the picker opens, it builds a background-specific picker context on
 * first use and records the gradient option's current value on it. The base class then shows the
 * dialog.
 */
using Caliburn.Micro;
using SpinFire.Controls.ColorPicker;
using SpinFire.Controls.Interfaces;
using SpinFire.Graphics.Interfaces;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.ViewModels
{
	public class BackgroundColorOptionViewModel : ColorOptionViewModel
	{
		private readonly BackgroundColorOptionModel _backgroundColorModel;
		private readonly BoolOptionViewModel _boolOptionViewModel;

		public override void SetColor()
		{
			if (_colorPickerDataContext == null)
			{
				// Created only once and reused afterwards, so later calls refresh only
				// OriginalGradientValue.
				_colorPickerDataContext = new BackgroundOptionColorPickerDataContext(Color, _boolOptionViewModel, true);
			}
			((BackgroundOptionColorPickerDataContext)_colorPickerDataContext).OriginalGradientValue = _boolOptionViewModel.Value;

			base.SetColor();
		}

		public BackgroundColorOptionViewModel(BackgroundColorOptionModel backgroundColorOptionModel, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel, IImportExportModel importExportModel = null) 
			: base(backgroundColorOptionModel, events, optionPanelViewModel, importExportModel)
		{
			_backgroundColorModel = backgroundColorOptionModel;
			// The gradient model's view model must already exist as a BoolOptionViewModel; another
			// type makes the cast throw.
			_boolOptionViewModel = (BoolOptionViewModel)_backgroundColorModel.GradientOptionModel.OptionViewModel;
			_boolOptionViewModel.HideGroupHeader = true;
		}
	}
}
