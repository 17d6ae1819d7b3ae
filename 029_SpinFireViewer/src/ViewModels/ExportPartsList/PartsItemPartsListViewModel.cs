using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Viewer.ViewModels.ExportPartsList
{
    /// <summary>
    /// One printed row of the parts list, holding its column cells, its nesting level and its
    /// height in print units.
    /// </summary>
    class PrintItemViewModel
    {
        /// <summary>
        /// Holds column entries as plain objects, so nothing here ties an entry's type to
        /// PrintColumnViewModel.
        /// </summary>
        internal List<object> Columns { get; set; }
        internal int Level { get; set; }
        internal int RowHeight { get; set; }
        internal PrintItemViewModel()
        {
            Columns = new List<object>();
        }
    }

    /// <summary>
    /// Layout of one printed column cell. A new column is Left aligned and not bold, and width,
    /// offset and height start at zero.
    /// </summary>
    class PrintColumnViewModel
    {
        int _width;
        int _offset;
        int _height;
        bool _isBold;
        TextAlignment _alignment;

        internal int Width { get => _width; set => _width = value; }

        internal int Offset { get => _offset; set => _offset = value; }

        internal int Height { get => _height; set => _height = value; }

        internal bool IsBold { get => _isBold; set => _isBold = value; }

        internal TextAlignment Alignment { get => _alignment; set => _alignment = value; }

        /// <summary>
        /// Both shorter constructors chain to the full one, so a default column has width 0 and
        /// offset 0.
        /// </summary>
        internal PrintColumnViewModel() : this(0) { }

        internal PrintColumnViewModel(int width) : this(width, 0) { }

        internal PrintColumnViewModel(int width, int offset)
        {
            Width = width;
            Offset = offset;
            IsBold = false;
            Alignment = TextAlignment.Left;
        }
    }

    /// <summary>
    /// Represents a rendering of a collection of <see cref="PartItemViewModel"/>s for 
    /// the Parts List feature in archive export.
    /// </summary>
    public class PartsItemPartsListViewModel : AssemblyItemPartsListViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PartsItemPartsListViewModel"/> class.
        /// </summary>
        /// <param name="assemblyBranchItemModel">The represented <see cref="AssemblyBranchItemModel"/>.</param>
        /// <param name="parent">The containing <see cref="AssemblyItemPartsListViewModel"/>.</param>
        public PartsItemPartsListViewModel(AssemblyBranchItemModel assemblyBranchItemModel, AssemblyItemPartsListViewModel parent)
            : base(assemblyBranchItemModel, parent, null)
        { }
    }
}
