/*
 * Ties a graphics canvas to a WPF tree view and a WinForms property grid hosted in a dock panel.
 * The constructor builds the scene tree over the canvas, creates the grid on the UI thread, then
 * wraps it in a PropertiesPanel. SetRoot decides which level of the canvas hierarchy (canvas,
 * layout, front view or model) the tree starts from. Disposal releases the scene tree.
 */
using HPS;
using SpinFire.Visualize.ExtendedHPS;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Threading;
using Application = System.Windows.Application;
using TreeView = System.Windows.Controls.TreeView;
using Type = HPS.Type;

namespace SpinFire.UI.Graphics.SegmentBrowser
{
    public class SegmentBrowser : IDisposable
    {
        public TreeView TreeView { get { return _treeView; } }
        public PropertiesPanel PropertiesPanel { get { return _propertiesPanel; } }

        /// <summary>
        /// The setter is private; it is assigned once, inside the UI-thread action in the
        /// constructor.
        /// </summary>
        public PropertyGrid PropertyGrid { get { return _propertyGrid; } private set { _propertyGrid = value; } }

        public enum SegmentBrowserRoot
        {
            Model,
            View,
            Layout,
            Canvas
        };

        private readonly WPFSceneTree _sceneTree;
        private readonly HpsCanvasModel _canvas;
        private bool _disposed = false;

        private readonly TreeView _treeView;
        private readonly PropertiesPanel _propertiesPanel;
        private PropertyGrid _propertyGrid;

        public SegmentBrowser(SpinFire.Graphics.GraphicsModel graphicsModel, TreeView treeView, DockPanel dockPanel)
        {
            _canvas = graphicsModel.ViewControl.Canvas;
            _treeView = treeView;
            _sceneTree = new WPFSceneTree(_canvas, this);
            // Dispatcher.Invoke is synchronous, so PropertyGrid is already set when the
            // PropertiesPanel is built after this call.
            InvokeUIAction(() =>
            {
                // The grid is a WinForms control, so it needs a WindowsFormsHost to sit inside the
                // WPF dock panel.
                var windowsHost = new WindowsFormsHost();
                PropertyGrid = new PropertyGrid();
                PropertyGrid.ToolbarVisible = false;
                PropertyGrid.HelpVisible = false;
                PropertyGrid.PropertySort = PropertySort.Categorized;
                windowsHost.Child = PropertyGrid;
                dockPanel.Children.Add(windowsHost);
            });
            _propertiesPanel = new PropertiesPanel(PropertyGrid);
        }

        ~SegmentBrowser()
        {
            Dispose(false);
        }

        /// <summary>
        /// Runs the action on the application's dispatcher at normal priority and blocks until it
        /// finishes, so callers on other threads can touch WPF controls.
        /// </summary>
        public static void InvokeUIAction(Action action)
        {
            Application.Current.Dispatcher?.Invoke(DispatcherPriority.Normal, new Action(action));
        }

        /// <summary>
        /// Validity is checked from the top down and each level requires the one above, so a root
        /// whose level is missing flushes the tree instead of building it. Example: a canvas whose
        /// attached layout has no layers gives validLayout true but validView false, so Layout
        /// builds a tree while View and Model flush.
        /// </summary>
        public void SetRoot(SegmentBrowserRoot root)
        {
            WPFSceneTreeItem sceneTreeItem = null;
            bool validCanvas = _canvas.Type() != Type.INVALID_TYPE;
            bool validLayout = validCanvas && _canvas.GetAttachedLayout().Type() != Type.INVALID_TYPE;
            // GetLayerCount is checked before GetFrontView, so the front view is fetched only when
            // the layout has at least one layer.
            bool validView = validLayout && _canvas.GetAttachedLayout().GetLayerCount() != 0 && _canvas.GetAttachedLayout().GetFrontView().GetSegmentKey().Type() != Type.INVALID_TYPE;
            bool validModel = validView && _canvas.GetAttachedLayout().GetFrontView().GetAttachedModel().Type() != Type.INVALID_TYPE && _canvas.GetAttachedLayout().GetFrontView().GetAttachedModel().GetSegmentKey().Type() != Type.INVALID_TYPE;
            switch (root)
            {
                case SegmentBrowserRoot.Model:
                    if (validModel)
                    {
                        sceneTreeItem = new WPFSceneTreeItem(_sceneTree, _canvas.GetFrontView().GetAttachedModel());
                    }
                    break;
                case SegmentBrowserRoot.View:
                    if (validView)
                    {
                        sceneTreeItem = new WPFSceneTreeItem(_sceneTree, _canvas.GetFrontView());
                    }
                    break;
                case SegmentBrowserRoot.Layout:
                    if (validLayout)
                    {
                        sceneTreeItem = new WPFSceneTreeItem(_sceneTree, _canvas.GetAttachedLayout());
                    }
                    break;
                case SegmentBrowserRoot.Canvas:
                    if (validCanvas)
                    {
                        sceneTreeItem = new WPFSceneTreeItem(_sceneTree, _canvas);
                    }
                    break;
                default: break;
            }
            if (sceneTreeItem != null)
            {
                _sceneTree.SetRoot(sceneTreeItem);
            }
            else
            {
                _sceneTree.Flush();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only managed cleanup happens here: the scene tree is disposed when called from Dispose,
        /// not from the finalizer, and the flag makes repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                _sceneTree.Dispose();
            }
            _disposed = true;
        }
    }
}
