// Stand-in for the AvalonDock.Layout interfaces, written from the callers in this repository
// (the layout conversion, the docking utilities and the sprockets control).
using System.Collections.Generic;
using System.Windows.Controls;

namespace AvalonDock.Layout
{
    public interface ILayoutElement
    {
        ILayoutContainer Parent { get; }
    }

    public interface ILayoutContainer : ILayoutElement
    {
        IEnumerable<ILayoutElement> Children { get; }

        int ChildrenCount { get; }

        void RemoveChild(ILayoutElement element);
    }

    public interface ILayoutGroup : ILayoutContainer
    {
    }

    public interface ILayoutOrientableGroup : ILayoutGroup
    {
        Orientation Orientation { get; set; }
    }

    public interface ILayoutPanelElement : ILayoutElement
    {
    }

    public interface ILayoutPane : ILayoutPanelElement, ILayoutContainer
    {
    }

    public interface ILayoutAnchorablePane : ILayoutPanelElement
    {
    }

    public interface ILayoutDocumentPane : ILayoutPanelElement
    {
    }

    /// <summary>A container that keeps an id through a save and load.</summary>
    public interface ILayoutPaneSerializable
    {
        string Id { get; set; }
    }

    /// <summary>An element that remembers the container it left, so it can go back.</summary>
    public interface ILayoutPreviousContainer
    {
        ILayoutContainer PreviousContainer { get; set; }

        string PreviousContainerId { get; set; }
    }

    public interface ILayoutPositionableElementWithActualSize
    {
        double ActualWidth { get; set; }

        double ActualHeight { get; set; }
    }
}
