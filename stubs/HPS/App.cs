// Stand-in for the HOOPS Visualize renderer (HPS): world, database, windows, canvas/layout/view/model (the
// Sprocket layer) and the operator stack. Windows are plain segments: nothing is shown and updates draw nothing.
// Mouse and keyboard events injected into a window's dispatcher reach the operators of its canvas's views.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
    /// <summary>The renderer's world. The key is the renderer's own; the stand-in checks nothing.</summary>
    public partial class World : Object
    {
        public World(string in_license) : base(IntPtr.Zero, false) { }
        public override void Dispose() { }
    }

    public static partial class Window
    {
        public enum UpdateType { Default, Complete, Refresh, Exhaustive, CompileOnly, Synchronous, Scene }
        public enum Driver { Default3D, OpenGL, OpenGL2, DirectX11, Vulkan }
    }

    /// <summary>What an update hands back; the stand-in finishes every update at once.</summary>
    public partial class UpdateNotifier : Object
    {
        public UpdateNotifier() : base(IntPtr.Zero, false) { }
        public void Wait() { }
        public override Type ObjectType() => HPS.Type.UpdateNotifier;
    }

    public partial class EventDispatcher : Object
    {
        private readonly List<(EventHandler handler, System.Type type)> handlers;
        private readonly WindowKey window;
        public EventDispatcher() : base(IntPtr.Zero, false) { handlers = new List<(EventHandler, System.Type)>(); }
        /// <summary>A window's dispatcher: it shares the database's handlers and first hands input events to the window's canvas.</summary>
        internal EventDispatcher(WindowKey in_window) : base(IntPtr.Zero, false) { window = in_window; handlers = Database.GetEventDispatcher().handlers; }
        public void Subscribe(EventHandler in_handler, IntPtr in_type) { handlers.Add((in_handler, null)); }
        public void UnSubscribe(EventHandler in_handler, IntPtr in_type) { handlers.RemoveAll(h => h.handler == in_handler); }
        public void InjectEvent(Event in_event)
        {
            if (window != null && in_event is InputEvent input)
                Canvas.ForWindow(window)?.HandOn(input);
            foreach (var h in handlers.ToList()) if (h.type == null || h.type.IsInstanceOfType(in_event)) h.handler.Handle(in_event);
        }
        public EventNotifier InjectEventWithNotifier(Event in_event) { InjectEvent(in_event); return new EventNotifier(); }
    }

    public partial class EventHandler : Object
    {
        public enum HandleResult { Handled, NotHandled, kHandled = Handled, kNotHandled = NotHandled, kUnhandled = NotHandled }
        public EventHandler() : base(IntPtr.Zero, false) { }
        public virtual HandleResult Handle(Event in_event) => HandleResult.NotHandled;
        /// <summary>Takes the handler off every dispatcher (they share the database's handlers).</summary>
        public void Shutdown() => Database.GetEventDispatcher().UnSubscribe(this, IntPtr.Zero);
        /// <summary>Has the dispatcher hand this handler the events of the given type.</summary>
        public void Subscribe(EventDispatcher in_dispatcher, IntPtr in_type) => in_dispatcher.Subscribe(this, in_type);
    }

    public static partial class Database
    {
        private static readonly EventDispatcher dispatcher = new EventDispatcher();

        public static SegmentKey CreateRootSegment()
        {
            var n = new Node(HPS.Type.SegmentKey, string.Empty, null);
            return new SegmentKey(n);
        }

        public static PortfolioKey CreatePortfolio() => new PortfolioKey(new Node(HPS.Type.PortfolioKey, string.Empty, null));
        public static ApplicationWindowKey CreateApplicationWindow(IntPtr in_window_handle, ApplicationWindowOptionsKit in_options) => NewWindow<ApplicationWindowKey>(HPS.Type.ApplicationWindowKey, in_options);
        public static ApplicationWindowKey CreateApplicationWindow(IntPtr in_window_handle) => CreateApplicationWindow(in_window_handle, new ApplicationWindowOptionsKit());
        public static OffScreenWindowKey CreateOffScreenWindow(uint in_width, uint in_height, OffScreenWindowOptionsKit in_options) { var w = NewWindow<OffScreenWindowKey>(HPS.Type.OffScreenWindowKey, in_options); w.node.Attrs["Size"] = (in_width, in_height); return w; }
        public static OffScreenWindowKey CreateOffScreenWindow(uint in_width, uint in_height) => CreateOffScreenWindow(in_width, in_height, new OffScreenWindowOptionsKit());
        public static EventDispatcher GetEventDispatcher() => dispatcher;

        private static T NewWindow<T>(Type kind, Kit options) where T : Key, new()
        {
            var n = new Node(kind, string.Empty, null);
            n.Attrs["WindowOptions"] = options?.Copy();
            return Key.Wrap<T>(n);
        }
    }

    public partial class WindowKey : SegmentKey
    {
        public WindowKey() { }
        public WindowKey(Key in_that) : base(in_that) { }
        public UpdateNotifier Update(Window.UpdateType in_type) => new UpdateNotifier();
        public UpdateNotifier UpdateWithNotifier() => new UpdateNotifier();
        public UpdateNotifier UpdateWithNotifier(Window.UpdateType in_type) => new UpdateNotifier();
        public SelectionControl GetSelectionControl() => new SelectionControl(this);
        public HighlightControl GetHighlightControl() => new HighlightControl(this);
        public WindowInfoControl GetWindowInfoControl() => new WindowInfoControl(this);
        public WindowOptionsControl GetWindowOptionsControl() => new WindowOptionsControl(this);
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Node, EventDispatcher> Dispatchers = new System.Runtime.CompilerServices.ConditionalWeakTable<Node, EventDispatcher>();
        public EventDispatcher GetEventDispatcher() => Dispatchers.GetValue(node, n => new EventDispatcher(this));
    }

    public partial class ApplicationWindowKey : WindowKey
    {
        public ApplicationWindowKey() { }
        public ApplicationWindowKey(Key in_that) : base(in_that) { }
    }

    public partial class OffScreenWindowKey : WindowKey
    {
        public OffScreenWindowKey() { }
    }

    public partial class ApplicationWindowOptionsKit : Kit
    {
        public ApplicationWindowOptionsKit SetDriver(Window.Driver in_driver) { Put("Driver", in_driver); return this; }
        public ApplicationWindowOptionsKit SetAntiAliasCapable(bool in_state, uint in_samples) { Put("AntiAlias", in_state); Put("Samples", in_samples); return this; }
    }

    public partial class OffScreenWindowOptionsKit : Kit
    {
        public OffScreenWindowOptionsKit SetDriver(Window.Driver in_driver) { Put("Driver", in_driver); return this; }
        public OffScreenWindowOptionsKit SetAntiAliasCapable(bool in_state, uint in_samples) { Put("AntiAlias", in_state); Put("Samples", in_samples); return this; }
    }

    public partial class SelectionControl : Control
    {
        internal SelectionControl(WindowKey w) : base(w, "Selection") { }
        /// <summary>The stand-in draws nothing, so nothing lies under a point or inside a volume: no item is selected.</summary>
        public ulong SelectByPoint(Point in_location, SelectionOptionsKit in_options, out SelectionResults out_results) { out_results = new SelectionResults(); return 0; }
        public ulong SelectByVolume(SimpleCuboid in_volume, SelectionOptionsKit in_options, out SelectionResults out_results) { out_results = new SelectionResults(); return 0; }
    }

    public partial class HighlightControl : Control
    {
        internal HighlightControl(WindowKey w) : base(w, "Highlight") { }
        /// <summary>What is highlighted in this window, each with the options it was highlighted with.</summary>
        private List<KeyValuePair<object, HighlightOptionsKit>> Items
        {
            get
            {
                var n = seg.Live;
                if (!(n.Attrs.TryGetValue(attr, out var v) && v is List<KeyValuePair<object, HighlightOptionsKit>> l)) n.Attrs[attr] = l = new List<KeyValuePair<object, HighlightOptionsKit>>();
                return l;
            }
        }
        private HighlightControl Add(object in_item, HighlightOptionsKit in_options) { Items.Add(new KeyValuePair<object, HighlightOptionsKit>(in_item, in_options)); return this; }
        private HighlightControl Remove(object in_item, HighlightOptionsKit in_options)
        {
            Items.RemoveAll(p => Same(p.Key, in_item) && (in_options == null || ReferenceEquals(p.Value, in_options)));
            return this;
        }
        private static bool Same(object a, object b) => a is KeyPath pa && b is KeyPath pb ? pa.keys.SequenceEqual(pb.keys) : Equals(a, b);
        public HighlightControl Highlight(Key in_item, HighlightOptionsKit in_options) => Add(in_item, in_options);
        public HighlightControl Highlight(KeyPath in_item, HighlightOptionsKit in_options) => Add(in_item, in_options);
        public HighlightControl Highlight(SelectionItem in_item, HighlightOptionsKit in_options) => Add(in_item, in_options);
        public HighlightControl Unhighlight(Key in_item, HighlightOptionsKit in_options = null) => Remove(in_item, in_options);
        public HighlightControl Unhighlight(KeyPath in_item, HighlightOptionsKit in_options = null) => Remove(in_item, in_options);
        public HighlightControl Unhighlight(SelectionItem in_item, HighlightOptionsKit in_options = null) => Remove(in_item, in_options);
        public HighlightControl UnhighlightEverything() { Items.Clear(); return this; }
    }

    public partial class WindowInfoControl : Control
    {
        internal WindowInfoControl(WindowKey w) : base(w, "WindowInfo") { }
        /// <summary>An off-screen window has the size it was made with; an application window shows none here.</summary>
        public bool ShowWindowSize(out uint out_width, out uint out_height)
        {
            bool ok = seg.Attr<(uint, uint)?>("Size") is (uint, uint) size;
            (out_width, out_height) = ok ? seg.Attr<(uint, uint)?>("Size").Value : (0u, 0u);
            return ok;
        }
    }

    public partial class WindowOptionsControl : Control
    {
        internal WindowOptionsControl(WindowKey w) : base(w, "WindowOptions") { }
    }

    /// <summary>Sprocket base: a named item over one segment of the database.</summary>
    public partial class Sprocket : Object
    {
        internal SprocketItem item;
        public Sprocket() : base(IntPtr.Zero, false) { }
        public Sprocket(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        internal override void CopyFrom(Object other) { item = (other as Sprocket)?.item; }
        internal SprocketItem Live => item != null && !item.Deleted ? item : throw new InvalidOperationException("HPS: the object is empty or deleted.");
        public override bool Empty() => item == null || item.Deleted;
        public string GetName() => item?.Name ?? string.Empty;
        public void Delete() { if (item != null) { item.Deleted = true; item.Segment?.Delete(); } }
        public override void Dispose() { }
        public bool Equals(Sprocket other) => other is object && other.item == item;
        public override bool Equals(object o) => o is Sprocket s && s.item == item && o.GetType() == GetType();
        public override int GetHashCode() => item?.GetHashCode() ?? 0;
    }

    internal class SprocketItem
    {
        public string Name;
        public bool Deleted;
        public SegmentKey Segment;
        public Node IncludeLink;
        public Sprocket Attached;
        public readonly List<Sprocket> Layers = new List<Sprocket>();
        public readonly OperatorStack Operators = new OperatorStack();
        public WindowKey Window;
        public PortfolioKey Portfolio;
        public readonly MouseState Mouse = new MouseState();
        public readonly KeyboardState Keyboard = new KeyboardState();
        public View InputView;
    }

    public partial class Canvas : Sprocket
    {
        internal Canvas(SprocketItem i) { item = i; }
        public override Type ObjectType() => HPS.Type.Canvas;
        public WindowKey GetWindowKey() => Live.Window;
        public void AttachLayout(Layout in_layout)
        {
            var it = Live;
            DetachLayout();
            it.Attached = in_layout;
            it.IncludeLink = it.Window.IncludeSegment(in_layout.Live.Segment).node;
        }
        public void AttachViewAsLayout(View in_view)
        {
            var layout = Factory.CreateLayout(in_view.GetName());
            layout.AttachViewFront(in_view);
            AttachLayout(layout);
        }
        public void DetachLayout()
        {
            var it = Live;
            it.IncludeLink?.Delete();
            it.IncludeLink = null;
            it.Attached = null;
        }
        public Layout GetAttachedLayout() => Live.Attached as Layout ?? new Layout();
        public IncludeKey GetAttachedLayoutIncludeLink() => Live.IncludeLink == null ? new IncludeKey() : new IncludeKey(Live.IncludeLink);
        public View GetFrontView() => GetAttachedLayout().Empty() ? new View() : GetAttachedLayout().GetFrontView();
        /// <summary>The canvas drawn in the window, or null.</summary>
        internal static Canvas ForWindow(WindowKey in_window)
        {
            lock (Factory.Sprockets)
                return Factory.Sprockets.Select(reference => reference.TryGetTarget(out var sprocket) ? sprocket as Canvas : null)
                    .FirstOrDefault(canvas => canvas != null && !canvas.Empty() && canvas.item.Window?.node == in_window.node);
        }

        /// <summary>
        /// Hands an input event to the operators of its view (for a mouse event the front layer under
        /// its location, else the view of the last mouse event or the front view), in the order of
        /// the view's operator stack: high priority first, the top of each stack first, until one
        /// handles it. The mouse state keeps the buttons held after the event, the keyboard state the keys.
        /// </summary>
        internal bool HandOn(InputEvent in_event)
        {
            var it = Live;
            if (!(it.Attached is Layout layout) || layout.Empty())
                return false;
            if (it.InputView != null && !layout.Live.Layers.Contains(it.InputView))
                it.InputView = null;
            if (in_event is MouseEvent mouse)
            {
                var held = new MouseButtons();
                held.bits = mouse.CurrentAction == MouseEvent.Action.ButtonDown ? it.Mouse.GetButtons().bits | mouse.CurrentButton.bits
                    : mouse.CurrentAction == MouseEvent.Action.ButtonUp ? it.Mouse.GetButtons().bits & ~mouse.CurrentButton.bits
                    : mouse.CurrentAction == MouseEvent.Action.Move ? mouse.CurrentButton.bits : it.Mouse.GetButtons().bits;
                it.Mouse.SetActiveEvent(mouse);
                it.Mouse.SetButtons(held);
                it.Mouse.SetEventSource(it.Window);
                if (mouse.CurrentAction != MouseEvent.Action.Leave)
                    it.InputView = layout.GetViewAt(mouse.Location) ?? it.InputView;
                return HandOn(it.InputView, op =>
                    mouse.CurrentAction == MouseEvent.Action.ButtonDown ? op.OnMouseDown(it.Mouse)
                    : mouse.CurrentAction == MouseEvent.Action.ButtonUp ? op.OnMouseUp(it.Mouse)
                    : mouse.CurrentAction == MouseEvent.Action.Move ? op.OnMouseMove(it.Mouse)
                    : mouse.CurrentAction == MouseEvent.Action.Scroll ? op.OnMouseWheel(it.Mouse)
                    : mouse.CurrentAction == MouseEvent.Action.Enter ? op.OnMouseEnter(it.Mouse)
                    : mouse.CurrentAction == MouseEvent.Action.Leave && op.OnMouseLeave(it.Mouse));
            }
            if (in_event is KeyboardEvent key)
            {
                it.Keyboard.SetActiveEvent(key);
                it.Keyboard.SetEventSource(it.Window);
                return HandOn(it.InputView ?? layout.GetFrontView(), op =>
                    key.CurrentAction == KeyboardEvent.Action.KeyDown ? op.OnKeyDown(it.Keyboard) : key.CurrentAction == KeyboardEvent.Action.KeyUp && op.OnKeyUp(it.Keyboard));
            }
            return false;
        }

        private static bool HandOn(View in_view, Func<Operator, bool> in_handler)
        {
            if (in_view == null || in_view.Empty())
                return false;
            foreach (var priority in new[] { Operator.Priority.High, Operator.Priority.Default, Operator.Priority.Low })
            {
                var stack = in_view.Live.Operators[priority];
                foreach (var op in stack.ToList())
                    if (stack.Contains(op) && in_handler(op))
                        return true;
            }
            return false;
        }

        public void SetFrameRate(float in_frame_rate) { }
        public void Update() { }
        public void Update(Window.UpdateType in_type) { }
        public UpdateNotifier UpdateWithNotifier() => new UpdateNotifier();
        public UpdateNotifier UpdateWithNotifier(Window.UpdateType in_type) => new UpdateNotifier();
    }

    public partial class Layout : Sprocket
    {
        public Layout() { }
        internal Layout(SprocketItem i) { item = i; }
        public override Type ObjectType() => HPS.Type.Layout;
        public SegmentKey GetSegmentKey() => Live.Segment;
        public ulong GetLayerCount() => (ulong)Live.Layers.Count;
        public void AttachViewFront(View in_view)
        {
            var it = Live;
            it.Layers.Remove(in_view);
            it.Layers.Insert(0, in_view);
            it.Segment.IncludeSegment(in_view.GetSegmentKey());
        }
        public void AttachViewBack(View in_view)
        {
            Live.Layers.Remove(in_view);
            Live.Layers.Add(in_view);
            Live.Segment.IncludeSegment(in_view.GetSegmentKey());
        }
        public View GetFrontView() => Live.Layers.FirstOrDefault() as View ?? new View();
        public IncludeKey GetAttachedViewIncludeLink(ulong in_layer)
        {
            var view = GetAttachedView(in_layer);
            var link = view.Empty() ? null : Live.Segment.node.Children.FirstOrDefault(c => c.Kind == HPS.Type.IncludeKey && c.Target == view.GetSegmentKey().node);
            return link == null ? new IncludeKey() : new IncludeKey(link);
        }
        /// <summary>The front view whose layer (the whole window unless positioned) holds the point, or null.</summary>
        internal View GetViewAt(WindowPoint in_point)
        {
            for (int i = 0; i < Live.Layers.Count; i++)
            {
                var r = i < Positions.Count ? Positions[i] : Rectangle.FullWindow();
                if (Live.Layers[i] is View view && in_point.x >= r.left && in_point.x <= r.right && in_point.y >= r.bottom && in_point.y <= r.top)
                    return view;
            }
            return null;
        }
        public View GetAttachedView(ulong in_layer) => (int)in_layer < Live.Layers.Count ? (View)Live.Layers[(int)in_layer] : new View();
    }

    public partial class View : Sprocket
    {
        public View() { }
        public View(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        internal View(SprocketItem i) { item = i; }
        public override Type ObjectType() => HPS.Type.View;
        public SegmentKey GetSegmentKey() => Live.Segment;
        public void AttachModel(Model in_model)
        {
            var it = Live;
            DetachModel();
            it.Attached = in_model;
            it.IncludeLink = it.Segment.Subsegment("model").IncludeSegment(in_model.GetSegmentKey()).node;
        }
        public void DetachModel()
        {
            var it = Live;
            it.IncludeLink?.Delete();
            it.IncludeLink = null;
            it.Attached = null;
        }
        public Model GetAttachedModel() => Live.Attached as Model ?? new Model();
        public IncludeKey GetAttachedModelIncludeLink() => Live.IncludeLink == null ? new IncludeKey() : new IncludeKey(Live.IncludeLink);
        public OperatorControl GetOperatorControl() => new OperatorControl(this);
        public AxisTriadControl GetAxisTriadControl() => new AxisTriadControl(this);
        public NavigationCubeControl GetNavigationCubeControl() => new NavigationCubeControl(this);

        /// <summary>Aims the camera at the bounding box of the segment (the whole view by default).</summary>
        public View FitWorld() => FitWorld(Live.Segment);
        public View FitWorld(SegmentKey in_segment)
        {
            var seg = Live.Segment;
            in_segment.GetBoundingControl().ShowVolume(out SimpleSphere sphere, out SimpleCuboid box);
            if (!box.IsValid()) return this;
            seg.ShowCamera(out CameraKit cam);
            var dir = cam.Has("Position") && cam.Has("Target") ? cam.Get<Point>("Position") - cam.Get<Point>("Target") : new Vector(0, 0, -1) * -1;
            dir = dir.Normalize();
            float r = Math.Max(sphere.radius, 1e-6f);
            cam.SetTarget(sphere.center).SetPosition(sphere.center + dir * (r * 2.5f)).SetField(2 * r, 2 * r);
            if (!cam.Has("UpVector")) cam.SetUpVector(Vector.YAxis());
            seg.SetCamera(cam);
            return this;
        }
        public void Update() { }
        public void Update(Window.UpdateType in_type) { }
        public UpdateNotifier UpdateWithNotifier() => new UpdateNotifier();
        public UpdateNotifier UpdateWithNotifier(Window.UpdateType in_type) => new UpdateNotifier();
    }

    public partial class Model : Sprocket
    {
        public Model() { }
        internal Model(SprocketItem i) { item = i; }
        public override Type ObjectType() => HPS.Type.Model;
        public SegmentKey GetSegmentKey() => Live.Segment;
        public SegmentKey GetLibraryKey() => Live.Segment.Subsegment("library");
        public Model SetOrientation(Vector in_front_vector, Vector in_up_vector) { Live.Segment.SetAttr("Orientation.Front", in_front_vector); Live.Segment.SetAttr("Orientation.Up", in_up_vector); return this; }
    }

    public static partial class Factory
    {
        private static T Make<T>(string name, Func<SprocketItem, T> wrap, WindowKey window = null) where T : Sprocket
        {
            var it = new SprocketItem { Name = name ?? string.Empty, Window = window, Segment = window ?? Database.CreateRootSegment() };
            it.Segment.SetName(it.Name);
            var sprocket = wrap(it);
            Sprockets.Add(new WeakReference<Sprocket>(sprocket));
            return sprocket;
        }

        public static Canvas CreateCanvas() => CreateCanvas(Database.CreateApplicationWindow(IntPtr.Zero), string.Empty);
        public static Canvas CreateCanvas(WindowKey in_window_key) => CreateCanvas(in_window_key, string.Empty);
        public static Canvas CreateCanvas(WindowKey in_window_key, string in_name) => Make(in_name, i => new Canvas(i), in_window_key);
        public static Canvas CreateCanvas(IntPtr in_window_handle, string in_name, ApplicationWindowOptionsKit in_options) => CreateCanvas(Database.CreateApplicationWindow(in_window_handle, in_options), in_name);
        public static Layout CreateLayout(string in_name) => Make(in_name, i => new Layout(i));
        public static View CreateView() => CreateView(string.Empty);
        public static View CreateView(string in_name) => Make(in_name, i => new View(i));
        public static Model CreateModel() => CreateModel(string.Empty);
        public static Model CreateModel(string in_name)
        {
            var m = Make(in_name, i => new Model(i));
            m.item.Portfolio = Database.CreatePortfolio();
            m.GetSegmentKey().GetPortfolioControl().Push(m.item.Portfolio);
            return m;
        }
    }

    /// <summary>The operator stack of a view (top first). Pushing attaches the operator to the view.</summary>
    internal class OperatorStack
    {
        public readonly Dictionary<Operator.Priority, List<Operator>> Stacks = new Dictionary<Operator.Priority, List<Operator>>();
        public List<Operator> this[Operator.Priority p] => Stacks.TryGetValue(p, out var l) ? l : Stacks[p] = new List<Operator>();
    }

    public partial class OperatorControl : Object
    {
        private readonly View view;
        internal OperatorControl(View in_view) : base(IntPtr.Zero, false) { view = in_view; }
        private List<Operator> S(Operator.Priority p) => view.Live.Operators[p];
        public OperatorControl Push(Operator in_operator) => Push(in_operator, Operator.Priority.Default);
        public OperatorControl Push(Operator in_operator, Operator.Priority in_priority)
        {
            S(in_priority).Insert(0, in_operator);
            in_operator.AttachedView = view;
            in_operator.OnViewAttached(view);
            return this;
        }
        internal bool Pop(Operator op)
        {
            foreach (var s in view.Live.Operators.Stacks.Values) if (s.Remove(op)) { Detach(op); return true; }
            return false;
        }
        private void Detach(Operator op)
        {
            var v = op.AttachedView;
            op.AttachedView = null;
            if (v != null) op.OnViewDetached(v);
        }
    }

    public partial class AxisTriadControl : Object
    {
        private readonly View view;
        internal AxisTriadControl(View in_view) : base(IntPtr.Zero, false) { view = in_view; }
        private SegmentKey Seg => view.GetSegmentKey().Subsegment("axis triad");
        public AxisTriadControl SetVisibility(bool in_visibility) { Seg.SetAttr("Visible", in_visibility); return this; }
        public AxisTriadControl SetInteractivity(bool in_interactivity) { Seg.SetAttr("Interactive", in_interactivity); return this; }
        public AxisTriadControl SetLocation(AxisTriadControl.Location in_location) { Seg.SetAttr("Location", in_location); return this; }
        public SegmentKey GetSegmentKey() => Seg;
        public enum Location { TopRight, TopLeft, BottomRight, BottomLeft, Custom }
    }

    public partial class NavigationCubeControl : Object
    {
        private readonly View view;
        internal NavigationCubeControl(View in_view) : base(IntPtr.Zero, false) { view = in_view; }
        private SegmentKey Seg => view.GetSegmentKey().Subsegment("navigation cube");
        public NavigationCubeControl SetVisibility(bool in_visibility) { Seg.SetAttr("Visible", in_visibility); return this; }
        public NavigationCubeControl SetInteractivity(bool in_interactivity) { Seg.SetAttr("Interactive", in_interactivity); return this; }
        public bool GetInteractivity() => Seg.Attr<bool>("Interactive");
        public NavigationCubeControl SetLocation(NavigationCubeControl.Location in_location) { Seg.SetAttr("Location", in_location); return this; }
        public SegmentKey GetSegmentKey() => Seg;
        public enum Location { TopRight, TopLeft, BottomRight, BottomLeft, Custom }
    }
}
