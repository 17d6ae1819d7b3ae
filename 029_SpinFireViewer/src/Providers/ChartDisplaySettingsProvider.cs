using System;
using System.Windows;
using System.Windows.Media;
using LiveChartsCore.Measure;
using SpinFire.Common.Models;
using SpinFire.IO.Data.Markups;
using SpinFire.Viewer.Interfaces;

namespace SpinFire.Viewer.Providers
{
	/// <summary>
	/// Theme-dependent brushes are reassigned in UpdateThemeSettings, while sizes, legend positions
	/// and the gradient stay fixed at their initial values.
	/// </summary>
	public class ChartDisplaySettingsProvider : IChartDisplaySettingsProvider /* <-- update 'UpdateThemeSettings()' if you add a new interface member */
	{
		/// <inheritdoc />
		public event EventHandler SettingsUpdated;
		
		public SpinFire.Common.Models.FontModel AxisFont { get; } = new FontModel(new FontData());

		public int NumberOfDistinctColors { get; } = 10;
		
		/// <summary>
		/// "G3" keeps three significant digits, so 1234.5 shows as "1.23E+03" and 0.012345 shows as
		/// "0.0123".
		/// </summary>
		public string ValueFormatString { get; } = "G3";
		
		public LegendPosition CartesianLegendPosition { get; } = LegendPosition.Bottom;
		public LegendPosition CircularLegendPosition { get; } = LegendPosition.Right;

		/// <summary>
		/// Offsets run from 0.0 to 1.0 and alpha rises with the offset, so low values draw fainter
		/// than high ones. The short 0.0 to 0.01 step gives the lowest values their own grey stop.
		/// </summary>
		public GradientStopCollection ColorGradient { get; } = new GradientStopCollection
		{
			new GradientStop {Color = new System.Windows.Media.Color { A = 0x55, R = 0x55, G = 0x55, B = 0x55 }, Offset = 0.0 },
			new GradientStop {Color = new System.Windows.Media.Color { A = 0x77, R = 0x00, G = 0x00, B = 0xFF }, Offset = .01   },
			new GradientStop {Color = new System.Windows.Media.Color { A = 0x99, R = 0x00, G = 0x99, B = 0x99 }, Offset = .25   },
			new GradientStop {Color = new System.Windows.Media.Color { A = 0xBB, R = 0x00, G = 0xFF, B = 0x00 }, Offset = .5   },
			new GradientStop {Color = new System.Windows.Media.Color { A = 0xDD, R = 0x99, G = 0x99, B = 0x00 }, Offset = .75   },
			new GradientStop {Color = new System.Windows.Media.Color { A = 0xFF, R = 0xFF, G = 0x00, B = 0x00 }, Offset = 1.0  },
		};

		public System.Windows.Media.Brush Background { get; private set; }
		
		public double DefaultFontSize { get; } = 11;
		public double DefaultLegendFontSize { get; } = 12;
		public System.Windows.Media.SolidColorBrush DefaultTextColorBrush { get; private set; }
		
		public System.Windows.Media.SolidColorBrush SelectedTextColorBrush { get; private set; }
		public double SelectedFontSize { get; } = 15;
		public double SelectedStrokeThickness { get; } = 1.5;
		public System.Windows.Media.SolidColorBrush SelectedStrokeColorBrush { get; private set; }

		public ChartDisplaySettingsProvider()
		{
			// The constructor depends on this call to give the brush properties values.
			UpdateThemeSettings();
		}
		
		/// <summary>
		/// Invokes the <see cref="SettingsUpdated"/> event.
		/// </summary>
		private void OnSettingsUpdated()
		{
			SettingsUpdated?.Invoke(this, EventArgs.Empty);
		}
		
		/// <summary>
		/// Updates all settings based on the current theme.<br/>
		/// This method MUST be called in the constructor, the implementation of all
		/// colors are set to defaults in the theme files in the Viewer resources. Only
		/// update this method if you need to override those defaults.
		/// </summary>
		public void UpdateThemeSettings()
		{
			// When a resource is missing or is not a SolidColorBrush, black text and a white
			// background are used, so the brushes never end up null.
			DefaultTextColorBrush = 
				Application.Current.TryFindResource("Brush") as SolidColorBrush ?? new SolidColorBrush(Colors.Black);
			// The selected text and stroke share the same brush instance as the default text.
			SelectedTextColorBrush = DefaultTextColorBrush;
			SelectedStrokeColorBrush = DefaultTextColorBrush;
			Background = 
				Application.Current.TryFindResource("WindowBackgroundBrush") as SolidColorBrush ?? 
				new SolidColorBrush(Colors.White);
			// Raised last, so subscribers only see the new brushes after every one of them has
			// been assigned.
			OnSettingsUpdated();
		}
	}
}
