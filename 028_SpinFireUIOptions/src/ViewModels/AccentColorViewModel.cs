/*
 * Represents one accent choice for a picker. The constructor takes the swatch brush from the
 * matching light theme, while the label is looked up in application resources on every read.
 */
using System.Windows;
using System.Windows.Media;
using ControlzEx.Theming;
using Caliburn.Micro;

namespace SpinFire.UI.Options.ViewModels
{
    public class AccentColorViewModel : PropertyChangedBase
    {
        private readonly Brush colorBrush;
        private readonly string accent;

        public string DisplayName {
            get {
                string key = this.Accent + "Color";
                // Tries the key accent + "Color" first and falls back to the bare accent name; a
                // missing or non-string resource yields null.
                return Application.Current.TryFindResource(Application.Current.Resources.Contains(key) ? key : this.Accent) as string;
            }
        }
        public Brush ColorBrush { get { return this.colorBrush; } }
        public string Accent { get { return this.accent; } }

        public void UpdateDisplayName()
        {
            this.NotifyOfPropertyChange(() => this.DisplayName);
        }

        public AccentColorViewModel(string accent)
        {
            this.accent = accent;
            // The lookup is case-sensitive, so accent must exactly match a registered "Light."
            // theme name.
            Theme theme = ThemeManager.Current.GetTheme("Light." + accent, false);
            this.colorBrush = theme.ShowcaseBrush;
        }
    }

}
