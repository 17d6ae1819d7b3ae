using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace SpinFire.Controls.DragDropFramework
{
    /// <summary>
    /// Starts a drag from an element once the left button moves past the system drag distance on
    /// an object that the data provider accepts, and reports the drag's events to the provider.
    /// </summary>
    public class DragManager : IDisposable
    {
        readonly UIElement dragSource;
        readonly IDataProvider dataProvider;
        bool isDragCandidate;
        bool isDragging;

        public DragManager(UIElement dragSource, IDataProvider dataProvider)
        {
            this.dragSource = dragSource;
            this.dataProvider = dataProvider;
            dragSource.PreviewMouseLeftButtonDown += DragSource_PreviewMouseLeftButtonDown;
            dragSource.PreviewMouseMove += DragSource_PreviewMouseMove;
            dragSource.PreviewMouseLeftButtonUp += DragSource_PreviewMouseLeftButtonUp;
        }

        void DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isDragCandidate = dataProvider.IsSupportedContainerAndObject(true, sender, e.Source, e.OriginalSource);
            if (isDragCandidate)
                dataProvider.StartPosition = e.GetPosition((IInputElement)sender);
        }

        void DragSource_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isDragCandidate = false;
        }

        void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!isDragCandidate || isDragging || e.LeftButton != MouseButtonState.Pressed)
                return;
            var position = e.GetPosition((IInputElement)sender);
            if (Math.Abs(position.X - dataProvider.StartPosition.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(position.Y - dataProvider.StartPosition.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            isDragCandidate = false;
            DoDrag();
        }

        void DoDrag()
        {
            isDragging = true;
            var actions = dataProvider.DataProviderActions;
            try
            {
                dataProvider.Init();
                if (actions.HasFlag(DataProviderActions.QueryContinueDrag))
                    dragSource.QueryContinueDrag += dataProvider.DragSourceQueryContinueDrag;
                if (actions.HasFlag(DataProviderActions.GiveFeedback))
                    dragSource.GiveFeedback += dataProvider.DragSourceGiveFeedback;
                if (dataProvider.AddAdorner && dataProvider.SourceObject is UIElement dragged && dataProvider.DragAdorner == null)
                    dataProvider.DragAdorner = new DefaultAdorner(dragSource, dragged, dataProvider.StartPosition);
                if (dataProvider.NeedsCaptureMouse)
                    dragSource.CaptureMouse();

                var data = new DataObject(dataProvider.SourceDataFormat, dataProvider);
                var result = DragDrop.DoDragDrop(dragSource, data, dataProvider.AllowedEffects);

                if (actions.HasFlag(DataProviderActions.DoDragDropDone))
                    dataProvider.DoDragDropDone(result);
            }
            finally
            {
                if (dataProvider.NeedsCaptureMouse)
                    dragSource.ReleaseMouseCapture();
                dragSource.QueryContinueDrag -= dataProvider.DragSourceQueryContinueDrag;
                dragSource.GiveFeedback -= dataProvider.DragSourceGiveFeedback;
                dataProvider.Unparent();
                isDragging = false;
            }
        }

        public void Dispose()
        {
            dragSource.PreviewMouseLeftButtonDown -= DragSource_PreviewMouseLeftButtonDown;
            dragSource.PreviewMouseMove -= DragSource_PreviewMouseMove;
            dragSource.PreviewMouseLeftButtonUp -= DragSource_PreviewMouseLeftButtonUp;
        }
    }
}
