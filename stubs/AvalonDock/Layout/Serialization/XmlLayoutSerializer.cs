// Stand-in for AvalonDock.Layout.Serialization.XmlLayoutSerializer, written from the callers in
// this repository, which derive from it and call Manager, StartDeserialization, FixupLayout and
// EndDeserialization around their own serialization.
using System;
using System.Linq;

namespace AvalonDock.Layout.Serialization
{
    public class XmlLayoutSerializer
    {
        public XmlLayoutSerializer(DockingManager manager)
        {
            Manager = manager ?? throw new ArgumentNullException(nameof(manager));
        }

        public DockingManager Manager { get; }

        public bool IsDeserializing { get; private set; }

        protected void StartDeserialization()
        {
            IsDeserializing = true;
        }

        protected void EndDeserialization()
        {
            IsDeserializing = false;
        }

        /// <summary>
        /// Points previous-container ids back at the containers carrying those ids, and gives the
        /// contents of the new layout the content of the current layout's contents with the same ContentId.
        /// </summary>
        protected virtual void FixupLayout(LayoutRoot layout)
        {
            var containers = layout.Descendents().OfType<ILayoutPaneSerializable>()
                .Where(p => !string.IsNullOrEmpty(p.Id)).GroupBy(p => p.Id).ToDictionary(g => g.Key, g => g.First());
            foreach (var element in layout.Descendents().OfType<ILayoutPreviousContainer>())
                if (element.PreviousContainerId != null && containers.TryGetValue(element.PreviousContainerId, out var container))
                    element.PreviousContainer = container as ILayoutContainer;

            var current = Manager.Layout?.Descendents().OfType<LayoutContent>()
                .Where(c => c.ContentId != null).GroupBy(c => c.ContentId).ToDictionary(g => g.Key, g => g.First());
            if (current == null)
                return;
            foreach (var content in layout.Descendents().OfType<LayoutContent>())
                if (content.ContentId != null && content.Content == null && current.TryGetValue(content.ContentId, out var old))
                {
                    content.Content = old.Content;
                    old.Content = null;
                }
        }
    }
}
