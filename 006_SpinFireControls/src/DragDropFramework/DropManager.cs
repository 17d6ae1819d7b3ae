using System;
using System.Windows;

namespace SpinFire.Controls.DragDropFramework
{
    /// <summary>Makes an element a drop target and passes the drag events its consumer asks for.</summary>
    public class DropManager : IDisposable
    {
        readonly UIElement dropTarget;
        readonly IDataConsumer dataConsumer;

        public DropManager(UIElement dropTarget, IDataConsumer dataConsumer)
        {
            this.dropTarget = dropTarget;
            this.dataConsumer = dataConsumer;
            var actions = dataConsumer.DataConsumerActions;
            if ((actions & DataConsumerActions.AllowDropMask) != DataConsumerActions.None)
                dropTarget.AllowDrop = true;
            if (actions.HasFlag(DataConsumerActions.DragEnter))
                dropTarget.DragEnter += dataConsumer.DropTargetDragEnter;
            if (actions.HasFlag(DataConsumerActions.DragOver))
                dropTarget.DragOver += dataConsumer.DropTargetDragOver;
            if (actions.HasFlag(DataConsumerActions.Drop))
                dropTarget.Drop += dataConsumer.DropTargetDrop;
            if (actions.HasFlag(DataConsumerActions.DragLeave))
                dropTarget.DragLeave += dataConsumer.DropTargetDragLeave;
        }

        public void Dispose()
        {
            dropTarget.DragEnter -= dataConsumer.DropTargetDragEnter;
            dropTarget.DragOver -= dataConsumer.DropTargetDragOver;
            dropTarget.Drop -= dataConsumer.DropTargetDrop;
            dropTarget.DragLeave -= dataConsumer.DropTargetDragLeave;
        }
    }
}
