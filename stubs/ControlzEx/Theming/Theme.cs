// Stand-in for ControlzEx.Theming.Theme, written from the callers in this repository
// (ThemeManager.GetTheme/DetectTheme results, ColorScheme, ShowcaseBrush).
using System.Windows;
using System.Windows.Media;

namespace ControlzEx.Theming
{
    /// <summary>A named theme: a base color scheme ("Light"/"Dark") and an accent color scheme.</summary>
    public class Theme
    {
        public Theme(string baseColorScheme, string colorScheme, Color accent)
        {
            ColorScheme = colorScheme;
            Name = baseColorScheme + "." + colorScheme;
            ShowcaseBrush = new SolidColorBrush(accent);
            ShowcaseBrush.Freeze();
            Resources = new ResourceDictionary();
            Resources["MahApps.Brushes.Accent"] = ShowcaseBrush;
            Resources["MahApps.Colors.Accent"] = accent;
            Resources["Theme.Name"] = Name;
        }

        public string Name { get; }

        public string ColorScheme { get; }

        public SolidColorBrush ShowcaseBrush { get; }

        /// <summary>The resources merged into an application when the theme is applied.</summary>
        public ResourceDictionary Resources { get; }

        public override string ToString() => Name;
    }
}
