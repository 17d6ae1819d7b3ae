using System.Linq;
using System.Windows;

namespace SpinFire.Controls.DragDropFramework
{
    /// <summary>
    /// Base of a drop target's data consumer: it knows the data formats it takes and reads the
    /// dragged data in the first of them that the drag carries.
    /// </summary>
    public abstract class DataConsumerBase : IDataConsumer
    {
        readonly string[] dataFormats;

        protected DataConsumerBase(string[] dataFormats)
        {
            this.dataFormats = dataFormats ?? new string[0];
        }

        public abstract DataConsumerActions DataConsumerActions { get; }

        public virtual void DropTargetDragEnter(object sender, DragEventArgs e)
        {
        }

        public virtual void DropTargetDragOver(object sender, DragEventArgs e)
        {
        }

        public virtual void DropTargetDrop(object sender, DragEventArgs e)
        {
        }

        public virtual void DropTargetDragLeave(object sender, DragEventArgs e)
        {
        }

        /// <summary>The dragged data in the first accepted format present, or null.</summary>
        protected object GetData(DragEventArgs e)
        {
            var format = dataFormats.FirstOrDefault(f => e.Data.GetDataPresent(f));
            return format == null ? null : e.Data.GetData(format);
        }
    }
}
