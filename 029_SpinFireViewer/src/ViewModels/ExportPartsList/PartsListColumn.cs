using System.Windows;

namespace SpinFire.Viewer.ViewModels.ExportPartsList
{
    /// <summary>
    /// How one column of a printed table is laid out; tagged on the print grid's column. A column
    /// with a WidthWeight above 0 takes that share of the width left over.
    /// </summary>
    public class PartsListColumn
    {
        public TextAlignment HorizontalTextAlignment { get; set; }

        public bool IsResizable { get; set; }

        public double WidthWeight { get; set; }
    }
}
