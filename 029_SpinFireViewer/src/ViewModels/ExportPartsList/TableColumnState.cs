using System.Windows;

namespace SpinFire.Viewer.ViewModels.ExportPartsList
{
    /// <summary>
    /// How one column of the printed parts list is laid out; tagged on the print grid's column.
    /// </summary>
    public class TableColumnState
    {
        public TextAlignment colAlignment;

        public int colLevel;

        public bool colEntireLines;
    }
}
