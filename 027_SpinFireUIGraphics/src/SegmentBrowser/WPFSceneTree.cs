/*
 * A scene tree that reaches the tree view and properties panel through its SegmentBrowser. Flush
 * empties the tree view's items on the UI thread before calling the base Flush.
 */
using HPS;
using SpinFire.Visualize.ExtendedHPS;
using System;
using System.Windows.Controls;

namespace SpinFire.UI.Graphics.SegmentBrowser
{
    public class WPFSceneTree : SceneTree
    {
        private readonly SegmentBrowser _segmentBrowser;

        public TreeView TreeView { get { return _segmentBrowser.TreeView; } }
        public PropertiesPanel PropertiesPanel { get { return _segmentBrowser.PropertiesPanel; } }

        public WPFSceneTree(HpsCanvasModel canvas, SegmentBrowser segmentBrowser) : base(canvas.Canvas)
        {
            _segmentBrowser = segmentBrowser;
        }

        public static void InvokeUIAction(Action action)
        {
            SegmentBrowser.InvokeUIAction(action);
        }

        public override void Flush()
        {
            // The dispatcher call blocks, so the view is already empty when base.Flush runs.
            InvokeUIAction(
                () =>
                {
                    _segmentBrowser.TreeView.Items.Clear();
                });
            base.Flush();
        }
    }
}
