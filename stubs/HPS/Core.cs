// Stand-in for the HOOPS Visualize renderer (HPS): wrapper base classes. It draws nothing; the "native" side is
// the plain C# class HPS_pinvoke_hps_sprk_ops, which keeps its objects in a managed handle table.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: InternalsVisibleTo("HPS.Operators")]

namespace HPS
{
    /// <summary>Handle table standing in for native memory: each handle names a managed object.</summary>
    internal static class Native
    {
        private static readonly Dictionary<IntPtr, object> table = new Dictionary<IntPtr, object>();
        private static long next;

        public static IntPtr New(object value)
        {
            if (value == null) return IntPtr.Zero;
            lock (table)
            {
                var h = new IntPtr(++next);
                table[h] = value;
                return h;
            }
        }

        public static object Get(IntPtr h)
        {
            lock (table) return table.TryGetValue(h, out var v) ? v : null;
        }

        public static void Free(IntPtr h)
        {
            lock (table) table.Remove(h);
        }
    }

    /// <summary>Marks a static method that native code calls back (kept for callers; nothing calls back here).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public partial class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(System.Type type) { }
    }

    /// <summary>A string handed back from the renderer through a handle.</summary>
    public partial class InternalString : IDisposable
    {
        private IntPtr handle;
        private readonly bool owns;
        public InternalString(IntPtr ptr, bool ownMemory) { handle = ptr; owns = ownMemory; }
        public override string ToString() => Native.Get(handle) as string ?? string.Empty;
        public void Dispose()
        {
            if (owns && handle != IntPtr.Zero) Native.Free(handle);
            handle = IntPtr.Zero;
        }
    }

    /// <summary>Base of every wrapper: a handle into the stand-in's table plus ownership.</summary>
    public partial class Object : IDisposable
    {
        protected internal HandleRef cptr;
        protected internal HandleRef sptr;
        protected internal bool cMemOwn;

        public Object(IntPtr cPtr, bool cMemoryOwn)
        {
            if (Native.Get(cPtr) is Object src)
            {
                // A renderer call handed back an object through a handle: take what it shows.
                CopyFrom(src);
                if (cMemoryOwn) Native.Free(cPtr);
                cPtr = IntPtr.Zero;
                cMemoryOwn = false;
            }
            cMemOwn = cMemoryOwn;
            cptr = new HandleRef(this, cPtr);
            sptr = new HandleRef(this, cPtr);
        }

        public Object() : this(IntPtr.Zero, false) { }

        public static HandleRef getCPtr(Object obj) => obj == null ? new HandleRef(null, IntPtr.Zero) : new HandleRef(obj, obj.cptr.Handle);

        public static HandleRef getCPtr(Object obj, bool transferOwnership)
        {
            if (obj == null) return new HandleRef(null, IntPtr.Zero);
            if (transferOwnership) obj.cMemOwn = false;
            return new HandleRef(obj, obj.cptr.Handle);
        }

        /// <summary>Installs a new handle (the object the renderer made for this wrapper).</summary>
        protected internal void rebind(IntPtr cPtr) => rebind(cPtr, true);

        protected internal void rebind(IntPtr cPtr, bool cMemoryOwn)
        {
            cptr = new HandleRef(this, cPtr);
            sptr = new HandleRef(this, cPtr);
            cMemOwn = cMemoryOwn;
        }

        /// <summary>Makes this wrapper show the same thing as other (a key names the same item; a kit copies values).</summary>
        internal virtual void CopyFrom(Object other) { }

        protected internal virtual void deleteCptr()
        {
            if (cptr.Handle != IntPtr.Zero) Native.Free(cptr.Handle);
        }

        public virtual void Dispose() { }

        protected virtual bool IsUserDerived() => false;
        protected virtual bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes) => false;
        protected internal virtual IntPtr GetNonDirectorClassID() => IntPtr.Zero;

        public virtual Type ObjectType() => HPS.Type.None;
        public virtual Type Type() => ObjectType();
        /// <summary>One identifier per wrapper class (what an event's GetClassID is compared with).</summary>
        public static IntPtr ClassID<T>() where T : Object => typeof(T).TypeHandle.Value;
        public IntPtr GetClassID() => GetType().TypeHandle.Value;
        public virtual bool Empty() => true;
        public virtual void Reset() { }
    }

    /// <summary>Base of the operators: keeps a cache from handle to managed operator, as the directors expect.</summary>
    public partial class Operator : Object
    {
        public delegate void RemoveCacheItemDelegate(IntPtr cPtr);
        public enum Priority { Low, Default, High }
        private static readonly Dictionary<IntPtr, WeakReference> cache = new Dictionary<IntPtr, WeakReference>();
        private MouseButtons mouseTrigger = MouseButtons.ButtonLeft();
        private ModifierKeys modifierTrigger = new ModifierKeys();

        public Operator(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

        public Operator() : this(Native.New(new NativeObject("Operator")), true) { StoreCachedObject(this); }

        public Operator(MouseButtons in_mouse_trigger) : this() { mouseTrigger = in_mouse_trigger; }

        public static void StoreCachedObject(Operator op)
        {
            lock (cache) cache[op.cptr.Handle] = new WeakReference(op);
        }

        public static Operator FindCachedObject(IntPtr cPtr)
        {
            lock (cache) return cache.TryGetValue(cPtr, out var w) ? w.Target as Operator : null;
        }

        public static void RemoveCachedObject(IntPtr cPtr)
        {
            lock (cache) cache.Remove(cPtr);
        }

        public virtual string GetName() => "HPS_Operator";
        public virtual bool OnMouseDown(MouseState in_state) => false;
        public virtual bool OnMouseUp(MouseState in_state) => false;
        public virtual bool OnMouseMove(MouseState in_state) => false;
        public virtual bool OnMouseWheel(MouseState in_state) => false;
        public virtual bool OnMouseEnter(MouseState in_state) => false;
        public virtual bool OnMouseLeave(MouseState in_state) => false;
        public virtual bool OnTouchDown(TouchState in_state) => false;
        public virtual bool OnTouchUp(TouchState in_state) => false;
        public virtual bool OnTouchMove(TouchState in_state) => false;
        public virtual bool OnKeyDown(KeyboardState in_state) => false;
        public virtual bool OnKeyUp(KeyboardState in_state) => false;
        public virtual bool OnTextInput(string in_text) => false;
        public virtual bool OnTimerTick(TimerTickEvent in_event) => false;
        public virtual void OnViewAttached(View in_attached_view) { AttachedView = in_attached_view; }
        public virtual void OnViewDetached(View in_detached_view) { AttachedView = null; }
        public virtual void OnModelAttached() { }
        public virtual void OnModelDetached() { }
        public virtual void Assign(Operator in_that) { }
        public virtual bool Equals(Operator in_that) => ReferenceEquals(this, in_that);
        public override Type ObjectType() => HPS.Type.Operator;

        public virtual bool IsMouseTriggered(MouseState in_state) => in_state != null && in_state.HasAll(mouseTrigger, modifierTrigger);

        public void SetMouseTrigger(MouseButtons in_buttons) { mouseTrigger = in_buttons; }
        public void SetModifierTrigger(ModifierKeys in_modifiers) { modifierTrigger = in_modifiers; }
        public void DetachView() { AttachedView?.GetOperatorControl().Pop(this); AttachedView = null; }
        public View GetAttachedView() => AttachedView;

        internal View AttachedView;
    }

    /// <summary>What the stand-in's "native" side keeps for an operator or event: a name and a property bag.</summary>
    internal class NativeObject
    {
        public NativeObject(string name) { Name = name; }
        public string Name;
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public T Read<T>(string key) => Values.TryGetValue(key, out var v) && v is T t ? t : default(T);
    }

    /// <summary>An event sent through the event dispatcher.</summary>
    public partial class Event : Object
    {
        public delegate void DtorDelegate(IntPtr cPtr);
        public enum Status { InProgress, Completed, Failed }
        private static readonly Dictionary<IntPtr, WeakReference> cache = new Dictionary<IntPtr, WeakReference>();

        public Event(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public Event() : this(Native.New(new NativeObject("HPS::Event")), true) { }
        /// <summary>An event of a type the application defines (its own event class id).</summary>
        public Event(IntPtr in_type) : this() { type = in_type; }
        private readonly IntPtr type;

        public static void DtorCallback(IntPtr cPtr) => RemoveCachedObject(cPtr);

        public static void StoreCachedObject(Event ev)
        {
            lock (cache) cache[ev.cptr.Handle] = new WeakReference(ev);
        }

        public static Event FindCachedObject(IntPtr cPtr)
        {
            lock (cache) return cache.TryGetValue(cPtr, out var w) ? w.Target as Event : null;
        }

        public static void RemoveCachedObject(IntPtr cPtr)
        {
            lock (cache) cache.Remove(cPtr);
        }

        public static Event NewCachedObject(IntPtr cPtr) => NewCachedObject(cPtr, false);

        public static Event NewCachedObject(IntPtr cPtr, bool cMemoryOwn) => FindCachedObject(cPtr) ?? new Event(cPtr, cMemoryOwn);

        public virtual string ClassName() => (Native.Get(cptr.Handle) as NativeObject)?.Name ?? "HPS::Event";
        public virtual Event Clone() => new Event(cptr.Handle, false);
        public virtual bool Drop(Event in_that_event) => false;
        public virtual IntPtr Freshen() => IntPtr.Zero;
        public override Type ObjectType() => HPS.Type.Event;
        public IntPtr GetChannel() => type != IntPtr.Zero ? type : new IntPtr(ClassName().GetHashCode());
    }
}
