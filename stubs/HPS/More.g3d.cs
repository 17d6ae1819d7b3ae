// Stand-in for the HOOPS Visualize renderer (HPS): the members the 3D/2D graphics models and views call
// (sprocket paths, cut geometry gathering). Plain holders over the stand-in's segment tree; nothing is drawn.
using System;
using System.Linq;

namespace HPS
{
    /// <summary>The key path from a model's segment up through its view, layout and canvas to the window.</summary>
    public partial class SprocketPath
    {
        private readonly Canvas _canvas;
        private readonly Layout _layout;
        private readonly View _view;
        private readonly Model _model;

        public SprocketPath(Canvas in_canvas, Layout in_layout, View in_view, Model in_model)
        {
            _canvas = in_canvas;
            _layout = in_layout;
            _view = in_view;
            _model = in_model;
        }

        /// <summary>The path, leaf first: model segment, the view's include of it, view, layout, canvas include, window.</summary>
        public KeyPath GetKeyPath()
        {
            var keyPath = new KeyPath();
            if (_model != null && !_model.Empty())
                keyPath.Append(_model.GetSegmentKey());
            if (_view != null && !_view.Empty())
            {
                IncludeKey modelLink = _view.GetAttachedModelIncludeLink();
                if (!modelLink.Empty())
                    keyPath.Append(modelLink);
                keyPath.Append(_view.GetSegmentKey());
            }
            if (_layout != null && !_layout.Empty())
                keyPath.Append(_layout.GetSegmentKey());
            if (_canvas != null && !_canvas.Empty())
            {
                IncludeKey layoutLink = _canvas.GetAttachedLayoutIncludeLink();
                if (!layoutLink.Empty())
                    keyPath.Append(layoutLink);
                keyPath.Append(_canvas.GetWindowKey());
            }
            return keyPath;
        }
    }

    public static partial class CuttingSection
    {
        public enum GatheringLevel { Segment, SegmentTree }
    }

    /// <summary>How the lines where cutting sections cut the geometry are gathered.</summary>
    public partial class CutGeometryGatheringOptionsKit : Kit
    {
        public CutGeometryGatheringOptionsKit SetLevel(CuttingSection.GatheringLevel in_level) { Put("Level", in_level); return this; }
    }

    public partial class KeyPath
    {
        /// <summary>
        /// Gathers the cut lines of the path's cutting sections into the segment and returns how many
        /// were gathered. The stand-in computes no cuts, so none are.
        /// </summary>
        public ulong GatherCutGeometry(SegmentKey in_destination, CutGeometryGatheringOptionsKit in_options) => 0;
    }
    public partial class WindowOptionsControl
    {
        /// <summary>
        /// The window's picture in the given pixel format, at the window's size (an off-screen window's
        /// own size; 0 x 0 for others). The stand-in draws nothing, so every pixel is the window colour
        /// (white when none is set).
        /// </summary>
        public bool ShowImage(Image.Format in_format, out ImageKit out_image)
        {
            (uint width, uint height) = seg.Attr<ValueTuple<uint, uint>>("Size");
            RGBAColor color = new RGBAColor { red = 1, green = 1, blue = 1, alpha = 1 };
            new MaterialMappingControl(seg).Get("WindowColor", out RGBAColor windowColor);
            if (windowColor.IsValid() && (windowColor.red + windowColor.green + windowColor.blue + windowColor.alpha) > 0)
                color = windowColor;
            byte r = (byte)(color.red * 255), g = (byte)(color.green * 255), b = (byte)(color.blue * 255), a = (byte)(color.alpha * 255);
            byte[] pixel;
            switch (in_format)
            {
                case Image.Format.RGB: pixel = new[] { r, g, b }; break;
                case Image.Format.Grayscale: pixel = new[] { (byte)((r + g + b) / 3) }; break;
                case Image.Format.ARGB32: case Image.Format.ARGB32I: pixel = new[] { b, g, r, a }; break;
                default: pixel = new[] { r, g, b, a }; break;
            }
            var data = new byte[width * height * pixel.Length];
            for (int i = 0; i < data.Length; i++)
                data[i] = pixel[i % pixel.Length];
            out_image = new ImageKit().SetData(data).SetSize(width, height).SetFormat(in_format);
            return true;
        }
    }
    public partial class Component
    {
        public Component(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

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
        public FocusLostEvent(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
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

            /// <summary>Whether deleting the model deletes its Exchange entity: the stand-in's models always own theirs (nothing hands one over).</summary>
            public bool GetEntityOwnership() => true;

            /// <summary>Draws the model's PMI in front of its geometry (or not) in the canvas' view of the given layer; the stand-in draws nothing.</summary>
            public void SetAllPMIInFront(bool in_enable, Canvas in_canvas, ulong in_layer) { }
        }
    }
    public partial class StyleControl
    {
        /// <summary>The named styles with the condition each applies under (the stand-in keeps named styles unconditional: "").</summary>
        public bool ShowAllNamed(out string[] out_names, out ConditionalExpression[] out_conditions)
        {
            bool any = ShowAllNamed(out out_names);
            out_conditions = out_names.Select(name => new ConditionalExpression(string.Empty)).ToArray();
            return any;
        }
    }
}
