using System.Windows.Controls.Primitives;
using MahApps.Metro.Controls;
using SpinFire.Viewer.ViewModels;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The exploded assembly of ExplodedAssemblyViewModel: all or chosen parts, the explode type
    /// with its axis, the coordinate system (a new one picked in the view) and the explode slider;
    /// Reset, Create user view, Close (keeps the explosion) and Cancel (undoes it). Closing and the
    /// slider's drag hand on to OnClosing, OnDragStarted and OnDragCompleted.
    /// </summary>
    public partial class ExplodedAssemblyView : MetroWindow
    {
        public ExplodedAssemblyView()
        {
            InitializeComponent();
            Closing += (s, e) => ViewModel?.OnClosing();
            Explode.AddHandler(Thumb.DragStartedEvent, new DragStartedEventHandler((s, e) => ViewModel?.OnDragStarted()));
            Explode.AddHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler((s, e) => ViewModel?.OnDragCompleted()));
        }

        private ExplodedAssemblyViewModel ViewModel => DataContext as ExplodedAssemblyViewModel;
    }
}
