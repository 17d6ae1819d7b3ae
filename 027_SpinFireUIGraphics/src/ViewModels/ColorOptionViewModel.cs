/*
 * A colour option view model that exposes the option's value as a WPF Color and Brush and opens a
 * modal colour picker to change it. The picker context is created on the first SetColor call and
 * reused afterwards. Before each opening, its selected colour is reset to the current value and a
 * custom palette group is rebuilt from the user colours. Those come from a list given to the
 * constructor or, when none was given, from the import/export model.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Caliburn.Micro;
using SpinFire.Controls.ColorPicker;
using SpinFire.Graphics.Interfaces;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.ViewModels
{
	public class ColorOptionViewModel : OptionViewModel
	{
		public const string CustomPaletteGroupResourceName = "PaletteColors";

		private readonly List<Color> _userColorsList;
		private readonly IImportExportModel _importExportModel;

		/// <summary>
		/// Evaluated on each use, so the palette gets the import/export model's current list; null
		/// when neither source exists.
		/// </summary>
		private List<Color> _userColors => _userColorsList ?? _importExportModel?.UserColorsList;

		protected ColorPickerDataContext _colorPickerDataContext;

		private Color _configuredColor => (Color)ConfiguredValue;

		public override OptionType OptionViewModelType
		{
			get { return OptionType.Color; }
		}

		public override object Value
		{
			get
			{
				// The cast throws if the stored value is not a Color.
				return (Color)base.Value;
			}
			set
			{
				base.Value = value;
				NotifyOfPropertyChange(() => Color);
				NotifyOfPropertyChange(() => Brush);
				NotifyOfPropertyChange(() => ColorHasPendingChanges);

				if (_colorPickerDataContext != null)
				{
					// Each new value replaces the forbidden list with just that colour.
					_colorPickerDataContext.ForbiddenColors = new List<Color>() { (Color)value };
				}
			}
		}

		public Color Color
		{
			get { return (Color)Value; }
			set
			{
				Value = value;
			}
		}

		public bool ColorHasPendingChanges
		{
			get { return Color != _configuredColor; }
		}

		public Brush Brush
		{
			get
			{
				// A new brush is built on each read; NotifyOfValueChanged raises Brush so bindings
				// read it again.
				return new SolidColorBrush(Color);
			}
		}

		protected void InitializeCustomColors()
		{
			// Remove Custom Color group if is exist
			if (_colorPickerDataContext.ColorGroups.Any(a => a.GroupResourceName == CustomPaletteGroupResourceName))
			{
				// Removing the previous group first stops repeated openings from stacking
				// duplicate custom groups.
				_colorPickerDataContext.ColorGroups.RemoveAll(a => a.GroupResourceName == CustomPaletteGroupResourceName);
			}

			if (_userColors != null && _userColors.Count > 0)
			{
				var items = new ObservableCollection<ColorItem>();
				foreach (var color in _userColors)
				{
					items.Add(new ColorItem(color));
				}

				var colorsGroup = new ColorGroupItem(items, CustomPaletteGroupResourceName);
				_colorPickerDataContext.ColorGroups.Add(colorsGroup);

				// The group is new on each call, so the handler attaches to the fresh group
				// instead of the removed one.
				colorsGroup.SelectionChanged += _colorPickerDataContext.OnSelectionChanged;
			}
		}

		public virtual void SetColor()
		{
            if (_colorPickerDataContext == null)
			{
				_colorPickerDataContext = new ColorPickerDataContext(Color, true);
			}
			else
			{
				_colorPickerDataContext.SelectedColor = Color;
			}

			_colorPickerDataContext.ResetForbiddenColors();
			InitializeCustomColors();

			var result = SpinFire.Controls.ColorPicker.ColorPicker.ShowDialog(_colorPickerDataContext);

			// The colour changes only on a true dialog result; false or null leaves it unchanged.
			if (result != null && result.Value)
			{
				Color = _colorPickerDataContext.SelectedColor;
			}
		}

		public override void NotifyOfValueChanged()
		{
			base.NotifyOfValueChanged();
			NotifyOfPropertyChange(() => Brush);
		}

		public ColorOptionViewModel(ColorOptionModel colorOptionModel, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel, IImportExportModel importExportModel = null) : 
			base(colorOptionModel, events, optionPanelViewModel)
		{
			// With this constructor _userColorsList stays null, so user colours come from the
			// import/export model.
			_importExportModel = importExportModel;
		}

		public ColorOptionViewModel(ColorOptionModel colorOptionModel, IEventAggregator events,
			IOptionPanelViewModel optionPanelViewModel, List<Color> userColorsList = null) : base(colorOptionModel, events, optionPanelViewModel)
		{
			// With this constructor _importExportModel stays null, so only the given list is used.
			_userColorsList = userColorsList;
		}
	}
}
