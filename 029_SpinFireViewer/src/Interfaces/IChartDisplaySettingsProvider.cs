/*
 * Supplies chart styling: fonts, colours, brushes, legend positions for cartesian and circular
 * charts, and a value format string, plus separate sizes and brushes for selected elements.
 */
using LiveChartsCore.Measure;
using SpinFire.Common.Models;
using System;
using System.Windows.Media;

namespace SpinFire.Viewer.Interfaces
{
    public interface IChartDisplaySettingsProvider
    {
        event EventHandler SettingsUpdated;

        FontModel AxisFont { get; }
        int NumberOfDistinctColors { get; }
        string ValueFormatString { get; }

        LegendPosition CartesianLegendPosition { get; }
        LegendPosition CircularLegendPosition { get; }
        Brush Background { get; }
        GradientStopCollection ColorGradient { get; }
        double DefaultFontSize { get; }
        double DefaultLegendFontSize { get; }
        SolidColorBrush DefaultTextColorBrush { get; }
        SolidColorBrush SelectedTextColorBrush { get; }

        double SelectedFontSize { get; }
        double SelectedStrokeThickness { get; }
        SolidColorBrush SelectedStrokeColorBrush { get; }

        #region methods

        /// <summary>
        /// UpdateThemeSettings and the SettingsUpdated event are the interface's only members that
        /// are not get-only properties.
        /// </summary>
        void UpdateThemeSettings();

        #endregion
    }
}
