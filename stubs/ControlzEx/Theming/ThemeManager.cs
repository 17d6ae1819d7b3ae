// Stand-in for ControlzEx.Theming.ThemeManager, written from the callers in this repository
// (Current, Themes, ColorSchemes, GetTheme, DetectTheme, ChangeTheme). It knows a light and a
// dark theme for each accent below and swaps the applied theme's resources in the application.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace ControlzEx.Theming
{
    public class ThemeManager
    {
        private static readonly string[] Accents =
        {
            "Red", "Green", "Blue", "Purple", "Orange", "Lime", "Teal", "Cyan", "Indigo", "Violet",
            "Pink", "Magenta", "Crimson", "Yellow", "Brown", "Olive", "Sienna"
        };

        private readonly ObservableCollection<Theme> _themes = new ObservableCollection<Theme>();

        public static ThemeManager Current { get; } = new ThemeManager();

        public ThemeManager()
        {
            foreach (var baseScheme in new[] { "Light", "Dark" })
                foreach (var accent in Accents)
                    _themes.Add(new Theme(baseScheme, accent, (Color)ColorConverter.ConvertFromString(accent)));
            Themes = new ReadOnlyObservableCollection<Theme>(_themes);
        }

        public ReadOnlyObservableCollection<Theme> Themes { get; }

        public IEnumerable<string> ColorSchemes => _themes.Select(t => t.ColorScheme).Distinct();

        public Theme GetTheme(string name, bool ignoreCase = true)
        {
            var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return _themes.FirstOrDefault(t => string.Equals(t.Name, name, comparison));
        }

        /// <summary>The theme whose resources are merged into the application, or null.</summary>
        public Theme DetectTheme(Application application)
        {
            if (application == null)
                return null;
            return application.Resources.MergedDictionaries
                .Select(d => d.Contains("Theme.Name") ? GetTheme(d["Theme.Name"] as string, false) : null)
                .LastOrDefault(t => t != null);
        }

        public Theme ChangeTheme(Application application, Theme newTheme)
        {
            if (application == null)
                throw new ArgumentNullException(nameof(application));
            if (newTheme == null)
                throw new ArgumentNullException(nameof(newTheme));
            var merged = application.Resources.MergedDictionaries;
            foreach (var old in merged.Where(d => d.Contains("Theme.Name")).ToList())
                merged.Remove(old);
            merged.Add(newTheme.Resources);
            return newTheme;
        }
    }
}
