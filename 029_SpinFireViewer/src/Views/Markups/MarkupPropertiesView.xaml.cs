using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.Markups
{
    /// <summary>A markup's properties: title, text font and colours, relative coordinate system, description, hyperlink and comments; OK applies them.</summary>
    public partial class MarkupPropertiesView : MetroWindow
    {
        public MarkupPropertiesView()
        {
            InitializeComponent();
        }
    }
}
