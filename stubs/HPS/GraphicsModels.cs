// Stand-in for the HOOPS Visualize renderer (HPS): the members the 3D/2D graphics models and views call
// (sprocket paths, cut geometry gathering). Plain holders over the stand-in's segment tree; nothing is drawn.
using System;
using System.Linq;

namespace HPS
{
    public static partial class CuttingSection
    {
    }

    /// <summary>How the lines where cutting sections cut the geometry are gathered.</summary>
    public partial class CutGeometryGatheringOptionsKit : Kit
    {
    }

    public partial class KeyPath
    {
    }
    public partial class WindowOptionsControl
    {
    }
    public partial class Component
    {
        /// <summary>Every component below this one (at any depth) of the given type, parents before children.</summary>
        public Component[] GetAllSubcomponents(ComponentType in_type)
        {
            var found = new System.Collections.Generic.List<Component>();
            foreach (Component child in children)
            {
                if (child.type == in_type)
                    found.Add(child);
                found.AddRange(child.GetAllSubcomponents(in_type));
            }
            return found.ToArray();
        }
    }
    /// <summary>Sent to a window when it loses the keyboard focus.</summary>
    public partial class FocusLostEvent : Event
    {
        public FocusLostEvent() { }
        public override Event Clone() => new FocusLostEvent();
    }

    public partial class WindowOptionsControl
    {
        /// <summary>The driver the window was made with.</summary>
        public bool ShowDriver(out Window.Driver out_driver)
        {
            out_driver = Window.Driver.Default3D;
            return seg.node != null && seg.Attr<Kit>("WindowOptions") is Kit options && options.Show("Driver", out out_driver);
        }
    }
    public static partial class Exchange
    {
        public partial class CADModel
        {
            /// <summary>The component of the model whose geometry the key is (searched through the whole tree), or an empty one.</summary>
            public HPS.Component GetComponentFromKey(Key in_key)
            {
                foreach (Component component in GetSubcomponents())
                {
                    HPS.Component found = FindByKey(component, in_key);
                    if (found != null)
                        return found;
                }
                return new HPS.Component();
            }

            private static HPS.Component FindByKey(HPS.Component component, Key key) =>
                component.GetKeys().Contains(key) ? component : component.GetSubcomponents().Select(child => FindByKey(child, key)).FirstOrDefault(found => found != null);

            /// <summary>Draws the model's PMI in front of its geometry (or not) in the canvas' view of the given layer; the stand-in draws nothing.</summary>
            public void SetAllPMIInFront(bool in_enable, Canvas in_canvas, ulong in_layer) { }
        }
    }
    public partial class StyleControl
    {
    }
}
