using System.Windows;
using System.Windows.Documents;

namespace SpinFire.Controls.DragDropFramework
{
    /// <summary>
    /// Base of a drag source's data provider: it accepts a drag that starts on a TObject inside a
    /// TContainer, remembers where it started and hands itself over as the drag data.
    /// </summary>
    public abstract class DataProviderBase<TContainer, TObject> : IDataProvider
        where TContainer : class
        where TObject : class
    {
        protected DataProviderBase(string dataFormatString)
        {
            SourceDataFormat = dataFormatString;
        }

        public virtual bool AddAdorner => false;

        public virtual bool NeedsCaptureMouse => false;

        public virtual DragDropEffects AllowedEffects => DragDropEffects.Copy;

        public virtual DataProviderActions DataProviderActions => DataProviderActions.None;

        public DefaultAdorner DragAdorner { get; set; }

        public Adorner CustomAdorner { get; set; }

        public Point StartPosition { get; set; }

        public object SourceContainer { get; set; }

        public object SourceObject { get; set; }

        public object OriginalSourceObject { get; set; }

        public string SourceDataFormat { get; }

        public virtual void Init()
        {
        }

        /// <summary>
        /// Whether a drag may start from these objects; with initializeValues the objects are kept as
        /// the drag's source.
        /// </summary>
        public virtual bool IsSupportedContainerAndObject(bool initializeValues, object dragSourceContainer, object dragSourceObject, object dragOriginalSourceObject)
        {
            if (initializeValues)
            {
                SourceContainer = dragSourceContainer;
                SourceObject = dragSourceObject;
                OriginalSourceObject = dragOriginalSourceObject;
            }

            return dragSourceContainer is TContainer && dragSourceObject is TObject;
        }

        public virtual void DragSourceQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
        }

        public virtual void DragSourceGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
        }

        public virtual void DoDragDropDone(DragDropEffects resultEffects)
        {
        }

        /// <summary>Takes the drag adorners off their layers.</summary>
        public virtual void Unparent()
        {
            DragAdorner?.Detach();
            DragAdorner = null;
            if (CustomAdorner != null)
                AdornerLayer.GetAdornerLayer(CustomAdorner.AdornedElement)?.Remove(CustomAdorner);
            CustomAdorner = null;
        }
    }
}
