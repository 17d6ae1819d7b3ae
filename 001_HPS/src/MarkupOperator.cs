/*
 * Exposes a native markup operator to managed code and lets subclasses override its virtual
 * behaviour. Each public constructor creates the native object, stores a shared handle and a raw
 * pointer, then calls DirectorConnect, which uses reflection to find the virtuals a subclass
 * overrides and registers one callback for each. Native code calls back through the static
 * Director methods, which look up the managed object by its native pointer and invoke the
 * override. Managed calls go the other way through P/Invoke, picking a plain or an Explicit entry
 * point by runtime type, and after each native call a pending native exception is rethrown.
 * MarkupInsertedEvent follows the same pattern for an event that carries a markup key and a view.
 */
namespace HPS {
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Managed wrapper over the native operator: cptr is the raw pointer passed to every native call,
/// and sptr is the shared handle that deleteCptr releases.
/// </summary>
public class MarkupOperator : Operator {
  /// <summary>
  /// One delegate field per callback slot. Index N pairs with DirectorN, methodTypesN and the Nth
  /// delegate argument of RegisterCallbacks. A slot stays null unless a subclass overrides that
  /// method, and the field keeps the delegate reachable while this object lives.
  /// </summary>
  private MarkupOperatorDelegate_0 hpsDelegate0;
  private MarkupOperatorDelegate_1 hpsDelegate1;
  private MarkupOperatorDelegate_2 hpsDelegate2;
  private MarkupOperatorDelegate_3 hpsDelegate3;
  private MarkupOperatorDelegate_4 hpsDelegate4;
  private MarkupOperatorDelegate_5 hpsDelegate5;
  private MarkupOperatorDelegate_6 hpsDelegate6;
  private MarkupOperatorDelegate_7 hpsDelegate7;
  private MarkupOperatorDelegate_8 hpsDelegate8;
  private MarkupOperatorDelegate_9 hpsDelegate9;
  private MarkupOperatorDelegate_10 hpsDelegate10;
  private MarkupOperatorDelegate_11 hpsDelegate11;
  private MarkupOperatorDelegate_12 hpsDelegate12;
  private MarkupOperatorDelegate_13 hpsDelegate13;
  private MarkupOperatorDelegate_14 hpsDelegate14;
  private MarkupOperatorDelegate_15 hpsDelegate15;
  private MarkupOperatorDelegate_16 hpsDelegate16;
  private MarkupOperatorDelegate_17 hpsDelegate17;
  private MarkupOperatorDelegate_18 hpsDelegate18;
  private MarkupOperatorDelegate_19 hpsDelegate19;
  private MarkupOperatorDelegate_20 hpsDelegate20;
  private MarkupOperatorDelegate_21 hpsDelegate21;
  private MarkupOperatorDelegate_22 hpsDelegate22;
  private MarkupOperatorDelegate_23 hpsDelegate23;
  private MarkupOperatorDelegate_24 hpsDelegate24;
  /// <summary>
  /// The enum crosses the P/Invoke boundary as its integer value in GetMarkupType and
  /// SetMarkupType, so these numbers have to match the native side.
  /// </summary>
  public enum MarkupType {
    Freehand = 0,
    Text = 1,
    Circle = 2,
    Rectangle = 3,
  };

  /// <summary>
  /// Event wrapper carrying the key of an inserted markup and the view it was inserted into; it
  /// uses the same director scheme as the outer class, plus a destructor callback.
  /// </summary>
  public class MarkupInsertedEvent : Event {
    /// <summary>
    /// Callback slots 0 to 3 map to ClassName, Clone, Drop and Freshen, in the order
    /// DirectorConnect registers them.
    /// </summary>
    private MarkupInsertedEventDelegate_0 hpsDelegate0;
    private MarkupInsertedEventDelegate_1 hpsDelegate1;
    private MarkupInsertedEventDelegate_2 hpsDelegate2;
    private MarkupInsertedEventDelegate_3 hpsDelegate3;
    /// <summary>
    /// Set only for subclasses in DirectorConnect; otherwise null is registered in its place.
    /// </summary>
    private DtorDelegate hpsDtorDelegate;
    public Key markup_key {
      get {
        // Each read builds a fresh Key and has the native getter fill it through its pointer, so
        // two reads return two separate wrappers.
        Key ret = new Key();
        HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_MarkupInsertedEvent_markup_key_get(cptr, Key.getCPtr(ret, false));
        return ret;
      }
      set {
        // Hands the native setter the pointer of the given key; the false flag is passed through
        // to getCPtr unchanged.
        HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_MarkupInsertedEvent_markup_key_set(cptr, Key.getCPtr(value, false));
      }
    }

    public View view {
      get {
        View ret = new View();
        HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_MarkupInsertedEvent_view_get(cptr, View.getCPtr(ret, false));
        return ret;
      }
      set {
        HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_MarkupInsertedEvent_view_set(cptr, View.getCPtr(value, false));
      }
    }


    /// <summary>
    /// Every public constructor chains here with a zero pointer and no ownership, so the object
    /// starts unbound until rebind attaches the native event.
    /// </summary>
    internal MarkupInsertedEvent(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

    /// <summary>
    /// Releases the native event through cptr; Dispose calls this only while cMemOwn is set.
    /// </summary>
    protected internal override void deleteCptr() {
      HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_MarkupInsertedEvent_delete(cptr);
    }

    /// <summary>
    /// The finalizer funnels into Dispose, so release logic lives in one place.
    /// </summary>
    ~MarkupInsertedEvent() { Dispose(); }

    /// <summary>
    /// Under the lock, ownership is cleared before deleteCptr runs and the handle is zeroed
    /// afterwards, so a repeated call finds either cMemOwn false or a zero handle and skips the
    /// native delete.
    /// </summary>
    public override void Dispose() {
      lock(this) {
        if (cptr.Handle != IntPtr.Zero) {
          if (cMemOwn) {
            cMemOwn = false;
            deleteCptr();
          }
          // Zeroed whether or not this wrapper owned the memory, so it no longer refers to the
          // native event in either case.
          cptr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    // This constructor should only be used by the HOOPS Visualize framework
    public MarkupInsertedEvent() : this(IntPtr.Zero, false) {
      // Creates the native event; rebind attaches it with ownership so Dispose will delete it.
      IntPtr retptr = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_MarkupInsertedEvent_MarkupInsertedEvent_0();
      rebind(retptr, true);
      // Must follow rebind, because the callbacks are registered against cptr.
      DirectorConnect();

      // Checked last, so an error raised during creation or callback registration surfaces here as
      // a managed exception.
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }

    public MarkupInsertedEvent(Key in_markup_key, View in_view) : this(IntPtr.Zero, false) {
      IntPtr retptr = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_MarkupInsertedEvent_MarkupInsertedEvent_1(Key.getCPtr(in_markup_key, false), View.getCPtr(in_view, false));
      rebind(retptr, true);
      DirectorConnect();

      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }

    // This constructor should only be used by the HOOPS Visualize framework
    public MarkupInsertedEvent(Event in_event) : this(IntPtr.Zero, false) {
      // A null argument returns early, leaving the wrapper with a zero pointer and no callbacks
      // registered.
      if (in_event == null) return;

      IntPtr retptr = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_MarkupInsertedEvent_MarkupInsertedEvent_2(Event.getCPtr(in_event, false));
      rebind(retptr, true);
      DirectorConnect();

      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }

    public MarkupInsertedEvent(MarkupInsertedEvent in_that) : this(IntPtr.Zero, false) {
      if (in_that == null) return;

      // Copy-constructs a native event from the given one; it is passed through Event.getCPtr as
      // its base type.
      IntPtr retptr = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_MarkupInsertedEvent_MarkupInsertedEvent_3(Event.getCPtr(in_that, false));
      rebind(retptr, true);
      DirectorConnect();

      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }

    public override string ClassName() {
      string ret;
      IntPtr strptr;
      // The exact class uses the plain entry point, and subclasses use the Explicit one.
      // Subclasses have their overrides registered as callbacks, and this is the path a base call
      // from such an override takes.
      if (this.GetType() == typeof(MarkupInsertedEvent))
        HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_MarkupInsertedEvent_ClassName(cptr, out strptr);
      else
        HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_MarkupInsertedEvent_ExplicitClassName(cptr, out strptr);

      // The wrapper takes ownership of the native string, and Dispose frees it before the
      // exception check, so the string is released even when an exception is then thrown.
      InternalString ret_InternalString = new InternalString(strptr, true);

      ret = ret_InternalString.ToString();
      ret_InternalString.Dispose();

      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
      return ret;
    }

    public override Event Clone() {
      Event ret;
      // The cloned native pointer is wrapped with ownership, so the returned event releases its
      // native copy on Dispose.
      if (this.GetType() == typeof(MarkupInsertedEvent))
        ret = new MarkupInsertedEvent(HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_MarkupInsertedEvent_Clone(cptr), true);
      else
        ret = new MarkupInsertedEvent(HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_MarkupInsertedEvent_ExplicitClone(cptr), true);

      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
      return ret;
    }

    private void DirectorConnect() {
      // Only for subclasses: each delegate is created only when reflection shows the subclass
      // declares that method. A plain MarkupInsertedEvent registers all nulls.
      if (IsUserDerived()) {
        if (DerivedClassHasMethod("ClassName", methodTypes0))
          hpsDelegate0 = new MarkupInsertedEventDelegate_0(Director0);

        if (DerivedClassHasMethod("Clone", methodTypes1))
          hpsDelegate1 = new MarkupInsertedEventDelegate_1(Director1);

        if (DerivedClassHasMethod("Drop", methodTypes2))
          hpsDelegate2 = new MarkupInsertedEventDelegate_2(Director2);

        if (DerivedClassHasMethod("Freshen", methodTypes3))
          hpsDelegate3 = new MarkupInsertedEventDelegate_3(Director3);

        // The destructor callback is registered only for subclass instances.
        hpsDtorDelegate = new DtorDelegate(DtorCallback);
      }

      // Called even when every slot is null, so the native side always receives a full set of
      // slots.
      HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_MarkupInsertedEvent_RegisterCallbacks(cptr, hpsDtorDelegate, hpsDelegate0, hpsDelegate1, hpsDelegate2, hpsDelegate3);
    }

    protected override bool IsUserDerived() {
      // IsSubclassOf is strict, so this is false for MarkupInsertedEvent itself and true for any
      // class below it.
      return this.GetType().IsSubclassOf(typeof(MarkupInsertedEvent));
    }

    protected override bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
      // The exact parameter types in methodTypes select one overload; for example, Drop is looked
      // up as Drop(Event).
      System.Reflection.MethodInfo mi = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
      // True only when the most-derived declaration lives below this class. A subclass overriding
      // Clone has DeclaringType equal to the subclass, giving true. One that leaves Freshen alone
      // yields MarkupInsertedEvent or higher, giving false.
      return mi.DeclaringType.IsSubclassOf(typeof(MarkupInsertedEvent));
    }
    /// <summary>
    /// Parameter signatures for the reflection lookups, indexed like the callback slots.
    /// </summary>
    private static System.Type[] methodTypes0 = new System.Type[] {  };
    private static System.Type[] methodTypes1 = new System.Type[] {  };
    private static System.Type[] methodTypes2 = new System.Type[] {  typeof(Event)};
    private static System.Type[] methodTypes3 = new System.Type[] {  };

    /// <summary>
    /// Native side supplies a byte buffer and its capacity; the callback fills it and returns the
    /// number of bytes written.
    /// </summary>
    public delegate int MarkupInsertedEventDelegate_0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str);

    public delegate IntPtr MarkupInsertedEventDelegate_1(IntPtr cPtr);

    public delegate bool MarkupInsertedEventDelegate_2(IntPtr cPtr, IntPtr in_that_event);

    public delegate IntPtr MarkupInsertedEventDelegate_3(IntPtr cPtr);

    [MonoPInvokeCallback(typeof(MarkupInsertedEventDelegate_0))]
    static private int Director0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str) {
      // Recovers the managed instance that owns this native pointer so the call reaches the
      // subclass override.
      MarkupInsertedEvent obj = (MarkupInsertedEvent)FindCachedObject(cPtr);
      string tempRet = obj.ClassName();
      byte[] array = System.Text.Encoding.UTF8.GetBytes(tempRet);
      // Copies at most ret_maxsize bytes; for example, a 10-byte UTF-8 name with a capacity of 6
      // copies 6 bytes and returns 6.
      int len = Math.Min(array.Length, ret_maxsize);
      Marshal.Copy(array, 0, ret_str, len);
      return len;
    }

    [MonoPInvokeCallback(typeof(MarkupInsertedEventDelegate_1))]
    static private IntPtr Director1(IntPtr cPtr) {
      MarkupInsertedEvent obj = (MarkupInsertedEvent)FindCachedObject(cPtr);
      MarkupInsertedEvent ret = (MarkupInsertedEvent)obj.Clone();
      // The clone is recorded with StoreCachedObject before its raw pointer is returned to native
      // code.
      IntPtr retptr = MarkupInsertedEvent.getCPtr(ret, true).Handle;
      StoreCachedObject(ret);
      return retptr;
    }

    [MonoPInvokeCallback(typeof(MarkupInsertedEventDelegate_2))]
    static private bool Director2(IntPtr cPtr, IntPtr in_that_event) {
      MarkupInsertedEvent obj = (MarkupInsertedEvent)FindCachedObject(cPtr);
      // The incoming native event is wrapped with NewCachedObject, with false as its flag, before
      // it is handed to the override.
      return obj.Drop(NewCachedObject(in_that_event, false));
    }

    [MonoPInvokeCallback(typeof(MarkupInsertedEventDelegate_3))]
    static private IntPtr Director3(IntPtr cPtr) {
      MarkupInsertedEvent obj = (MarkupInsertedEvent)FindCachedObject(cPtr);
      // Freshen's pointer result is returned to native code as is.
      return obj.Freshen();
    }


    /// <summary>
    /// Returns the native class id of the non-director type.
    /// </summary>
    protected internal override IntPtr GetNonDirectorClassID() {
      return HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_MarkupInsertedEvent_nondirector_classid();
    }
  }
  /// <summary>
  /// Native signatures of the operator callbacks. Slot 0 returns a string by filling a caller-sized
  /// buffer, and the others receive native pointers that the Director methods wrap.
  /// </summary>
  public delegate int MarkupOperatorDelegate_0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str);

  public delegate void MarkupOperatorDelegate_1(IntPtr cPtr, IntPtr in_attached_view);

  public delegate void MarkupOperatorDelegate_2(IntPtr cPtr, IntPtr in_detached_view);

  public delegate bool MarkupOperatorDelegate_3(IntPtr cPtr, IntPtr in_state);

  public delegate bool MarkupOperatorDelegate_4(IntPtr cPtr, IntPtr in_state);

  public delegate bool MarkupOperatorDelegate_5(IntPtr cPtr, IntPtr in_state);

  public delegate bool MarkupOperatorDelegate_6(IntPtr cPtr, IntPtr in_state);

  public delegate bool MarkupOperatorDelegate_7(IntPtr cPtr, IntPtr in_state);

  public delegate bool MarkupOperatorDelegate_8(IntPtr cPtr, IntPtr in_state);

  public delegate bool MarkupOperatorDelegate_9(IntPtr cPtr, IntPtr in_state);

  /// <summary>
  /// The only slot that receives its argument as a marshalled managed string rather than a pointer.
  /// </summary>
  public delegate bool MarkupOperatorDelegate_10(IntPtr cPtr, string in_text);

  /// <summary>
  /// Slots 11 and 22 return a Type value directly to native code.
  /// </summary>
  public delegate Type MarkupOperatorDelegate_11(IntPtr cPtr);

  public delegate void MarkupOperatorDelegate_12(IntPtr cPtr, IntPtr in_that);

  public delegate bool MarkupOperatorDelegate_13(IntPtr cPtr, IntPtr in_that);

  public delegate bool MarkupOperatorDelegate_14(IntPtr cPtr, IntPtr in_state);

  public delegate bool MarkupOperatorDelegate_15(IntPtr cPtr, IntPtr in_state);

  public delegate bool MarkupOperatorDelegate_16(IntPtr cPtr, IntPtr in_state);

  public delegate bool MarkupOperatorDelegate_17(IntPtr cPtr, IntPtr in_state);

  public delegate bool MarkupOperatorDelegate_18(IntPtr cPtr, IntPtr in_event);

  public delegate void MarkupOperatorDelegate_19(IntPtr cPtr);

  public delegate void MarkupOperatorDelegate_20(IntPtr cPtr);

  public delegate bool MarkupOperatorDelegate_21(IntPtr cPtr, IntPtr in_state);

  public delegate Type MarkupOperatorDelegate_22(IntPtr cPtr);

  public delegate bool MarkupOperatorDelegate_23(IntPtr cPtr);

  public delegate void MarkupOperatorDelegate_24(IntPtr cPtr);

  /// <summary>
  /// Chained to by each public constructor so the object starts unbound; the constructor body then
  /// sets cptr, sptr and ownership itself.
  /// </summary>
  internal MarkupOperator(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

  /// <summary>
  /// Releases the shared handle, not cptr, since cptr was derived from it through rentalPtrGet.
  /// Zeroing sptr makes a second call do nothing.
  /// </summary>
  protected internal override void deleteCptr() {
    if (sptr.Handle != IntPtr.Zero) {
      HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_delete(sptr);
      sptr = new HandleRef(null, IntPtr.Zero);
    }
  }

  ~MarkupOperator() { Dispose(); }

  /// <summary>
  /// Same release sequence as the event class: clear ownership, delete, zero the handle, then let
  /// the base class dispose.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if (cptr.Handle != IntPtr.Zero) {
        if (cMemOwn) {
          cMemOwn = false;
          deleteCptr();
        }
        cptr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public MarkupOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger) : this(IntPtr.Zero, false) {
    // Creates the native operator with both triggers and returns a shared handle rather than a raw
    // pointer.
    IntPtr sptrret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_MarkupOperator_0_0(ref in_mouse_trigger, ref in_modifier_trigger, true);

    // Checked before rentalPtrGet so a failed creation is never dereferenced or stored.
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    // Derives the raw object pointer from the shared handle; native calls use this raw pointer,
    // while disposal releases the shared handle.
    IntPtr retptr = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_rentalPtrGet(sptrret);
    this.cptr = new HandleRef(this, retptr);
    this.sptr = new HandleRef(this, sptrret);
    // Ownership set here makes Dispose call deleteCptr later.
    this.cMemOwn = true;
    // Runs after both handles are set, because callbacks are registered against cptr.
    DirectorConnect();

    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Same sequence as the two-trigger constructor, with only the mouse trigger given.
  /// </summary>
  public MarkupOperator(MouseButtons in_mouse_trigger) : this(IntPtr.Zero, false) {
    IntPtr sptrret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_MarkupOperator_0_1(ref in_mouse_trigger, true);

    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    IntPtr retptr = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_rentalPtrGet(sptrret);
    this.cptr = new HandleRef(this, retptr);
    this.sptr = new HandleRef(this, sptrret);
    this.cMemOwn = true;
    DirectorConnect();

    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Same sequence with no triggers given.
  /// </summary>
  public MarkupOperator() : this(IntPtr.Zero, false) {
    IntPtr sptrret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_MarkupOperator_0_2(true);

    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    IntPtr retptr = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_rentalPtrGet(sptrret);
    this.cptr = new HandleRef(this, retptr);
    this.sptr = new HandleRef(this, sptrret);
    this.cMemOwn = true;
    DirectorConnect();

    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  public MarkupOperator(MarkupOperator in_that) : this(IntPtr.Zero, false) {
    // A null source leaves both handles zero, with no ownership and no callbacks.
    if (in_that == null) return;

    // Copies the native state of the given operator into a new native object, reached through its
    // base Object pointer.
    IntPtr sptrret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_MarkupOperator_1(Object.getCPtr(in_that, false), true);

    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    IntPtr retptr = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_rentalPtrGet(sptrret);
    this.cptr = new HandleRef(this, retptr);
    this.sptr = new HandleRef(this, sptrret);
    this.cMemOwn = true;
    DirectorConnect();

    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Same plain or Explicit dispatch as ClassName, with the native string freed before any pending
  /// exception is thrown.
  /// </summary>
  public override string GetName() {
    string ret;
    IntPtr strptr;
    if (this.GetType() == typeof(MarkupOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_GetName(cptr, out strptr);
    else
      HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_ExplicitGetName(cptr, out strptr);

    InternalString ret_InternalString = new InternalString(strptr, true);

    ret = ret_InternalString.ToString();
    ret_InternalString.Dispose();

    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  public override void OnViewAttached(View in_attached_view) {
    // The exact class calls the plain entry point, and subclasses take the Explicit one, which is
    // the path base calls from their overrides follow.
    if (this.GetType() == typeof(MarkupOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_OnViewAttached(cptr, View.getCPtr(in_attached_view, false));
    else
      HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_ExplicitOnViewAttached(cptr, View.getCPtr(in_attached_view, false));

    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  public override void OnViewDetached(View in_detached_view) {
    if (this.GetType() == typeof(MarkupOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_OnViewDetached(cptr, View.getCPtr(in_detached_view, false));
    else
      HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_ExplicitOnViewDetached(cptr, View.getCPtr(in_detached_view, false));

    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  public override bool OnMouseDown(MouseState in_state) {
    bool ret;
    // The result is the native handler's return value, passed back unchanged once no exception is
    // pending.
    if (this.GetType() == typeof(MarkupOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_OnMouseDown(cptr, MouseState.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_ExplicitOnMouseDown(cptr, MouseState.getCPtr(in_state, false));

    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  public override bool OnMouseUp(MouseState in_state) {
    bool ret;
    if (this.GetType() == typeof(MarkupOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_OnMouseUp(cptr, MouseState.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_ExplicitOnMouseUp(cptr, MouseState.getCPtr(in_state, false));

    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  public override bool OnMouseMove(MouseState in_state) {
    bool ret;
    if (this.GetType() == typeof(MarkupOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_OnMouseMove(cptr, MouseState.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_ExplicitOnMouseMove(cptr, MouseState.getCPtr(in_state, false));

    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  public override bool OnTouchDown(TouchState in_state) {
    bool ret;
    if (this.GetType() == typeof(MarkupOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_OnTouchDown(cptr, TouchState.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_ExplicitOnTouchDown(cptr, TouchState.getCPtr(in_state, false));

    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  public override bool OnTouchUp(TouchState in_state) {
    bool ret;
    if (this.GetType() == typeof(MarkupOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_OnTouchUp(cptr, TouchState.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_ExplicitOnTouchUp(cptr, TouchState.getCPtr(in_state, false));

    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  public override bool OnTouchMove(TouchState in_state) {
    bool ret;
    if (this.GetType() == typeof(MarkupOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_OnTouchMove(cptr, TouchState.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_ExplicitOnTouchMove(cptr, TouchState.getCPtr(in_state, false));

    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  public override bool OnKeyDown(KeyboardState in_state) {
    bool ret;
    if (this.GetType() == typeof(MarkupOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_OnKeyDown(cptr, KeyboardState.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_ExplicitOnKeyDown(cptr, KeyboardState.getCPtr(in_state, false));

    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// The text is marshalled directly, with no wrapper object.
  /// </summary>
  public override bool OnTextInput(string in_text) {
    bool ret;
    if (this.GetType() == typeof(MarkupOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_OnTextInput(cptr, in_text);
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_ExplicitOnTextInput(cptr, in_text);

    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  public MarkupOperator.MarkupType GetMarkupType() {
    // Reads the current markup kind from the native operator.
    MarkupOperator.MarkupType ret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_GetMarkupType(cptr);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  public void SetMarkupType(MarkupOperator.MarkupType in_markup_type) {
    // Selects which kind of markup the operator draws next.
    HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_SetMarkupType(cptr, in_markup_type);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  public RGBColor GetColor() {
    RGBColor ret;
    // The colour comes back as a value struct through an out parameter, so the caller gets its own
    // copy.
    HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_GetColor(cptr, out ret);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  public void SetColor(RGBColor in_color) {
    // Passed by reference to the native setter.
    HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_SetColor(cptr, ref in_color);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  public TextAttributeKit GetTextAttributes() {
    // The returned kit owns its native object and frees it on Dispose.
    TextAttributeKit ret = new TextAttributeKit(HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_GetTextAttributes(cptr), true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  public void SetTextAttribute(TextAttributeKit in_text_attributes) {
    // Passes the kit's native pointer to the native setter.
    HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_SetTextAttribute(cptr, TextAttributeKit.getCPtr(in_text_attributes, false));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  public LineAttributeKit GetLineAttributes() {
    // Like GetTextAttributes, the returned kit owns its native object.
    LineAttributeKit ret = new LineAttributeKit(HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_GetLineAttributes(cptr), true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  public void SetLineAttribute(LineAttributeKit in_line_attributes) {
    HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_SetLineAttribute(cptr, LineAttributeKit.getCPtr(in_line_attributes, false));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  public SegmentKey GetSegmentKey() {
    // Wraps the returned key with ownership, so the caller disposes it.
    SegmentKey ret = new SegmentKey(HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_GetSegmentKey(cptr), true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  public void DeleteMarkups() {
    // Forwards straight to the native operator, then checks for a pending exception.
    HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_DeleteMarkups(cptr);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  public bool IsMarkupActive() {
    // Queries the native operator and returns its answer after the exception check.
    bool ret = HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_IsMarkupActive(cptr);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  private void DirectorConnect() {
    // Creates delegates only for a subclass, and only for the methods it overrides. The rest stay
    // null so native code keeps its own behaviour for them.
    if (IsUserDerived()) {
      if (DerivedClassHasMethod("GetName", methodTypes0))
        hpsDelegate0 = new MarkupOperatorDelegate_0(Director0);

      if (DerivedClassHasMethod("OnViewAttached", methodTypes1))
        hpsDelegate1 = new MarkupOperatorDelegate_1(Director1);

      if (DerivedClassHasMethod("OnViewDetached", methodTypes2))
        hpsDelegate2 = new MarkupOperatorDelegate_2(Director2);

      if (DerivedClassHasMethod("OnMouseDown", methodTypes3))
        hpsDelegate3 = new MarkupOperatorDelegate_3(Director3);

      if (DerivedClassHasMethod("OnMouseUp", methodTypes4))
        hpsDelegate4 = new MarkupOperatorDelegate_4(Director4);

      if (DerivedClassHasMethod("OnMouseMove", methodTypes5))
        hpsDelegate5 = new MarkupOperatorDelegate_5(Director5);

      if (DerivedClassHasMethod("OnTouchDown", methodTypes6))
        hpsDelegate6 = new MarkupOperatorDelegate_6(Director6);

      if (DerivedClassHasMethod("OnTouchUp", methodTypes7))
        hpsDelegate7 = new MarkupOperatorDelegate_7(Director7);

      if (DerivedClassHasMethod("OnTouchMove", methodTypes8))
        hpsDelegate8 = new MarkupOperatorDelegate_8(Director8);

      if (DerivedClassHasMethod("OnKeyDown", methodTypes9))
        hpsDelegate9 = new MarkupOperatorDelegate_9(Director9);

      if (DerivedClassHasMethod("OnTextInput", methodTypes10))
        hpsDelegate10 = new MarkupOperatorDelegate_10(Director10);

      if (DerivedClassHasMethod("ObjectType", methodTypes11))
        hpsDelegate11 = new MarkupOperatorDelegate_11(Director11);

      if (DerivedClassHasMethod("Assign", methodTypes12))
        hpsDelegate12 = new MarkupOperatorDelegate_12(Director12);

      // Looked up with an Operator parameter, so only an Equals(Operator) declared in a subclass
      // counts; an override of object.Equals(object) does not.
      if (DerivedClassHasMethod("Equals", methodTypes13))
        hpsDelegate13 = new MarkupOperatorDelegate_13(Director13);

      if (DerivedClassHasMethod("OnMouseWheel", methodTypes14))
        hpsDelegate14 = new MarkupOperatorDelegate_14(Director14);

      if (DerivedClassHasMethod("OnMouseEnter", methodTypes15))
        hpsDelegate15 = new MarkupOperatorDelegate_15(Director15);

      if (DerivedClassHasMethod("OnMouseLeave", methodTypes16))
        hpsDelegate16 = new MarkupOperatorDelegate_16(Director16);

      if (DerivedClassHasMethod("OnKeyUp", methodTypes17))
        hpsDelegate17 = new MarkupOperatorDelegate_17(Director17);

      if (DerivedClassHasMethod("OnTimerTick", methodTypes18))
        hpsDelegate18 = new MarkupOperatorDelegate_18(Director18);

      if (DerivedClassHasMethod("OnModelAttached", methodTypes19))
        hpsDelegate19 = new MarkupOperatorDelegate_19(Director19);

      if (DerivedClassHasMethod("OnModelDetached", methodTypes20))
        hpsDelegate20 = new MarkupOperatorDelegate_20(Director20);

      if (DerivedClassHasMethod("IsMouseTriggered", methodTypes21))
        hpsDelegate21 = new MarkupOperatorDelegate_21(Director21);

      if (DerivedClassHasMethod("Type", methodTypes22))
        hpsDelegate22 = new MarkupOperatorDelegate_22(Director22);

      if (DerivedClassHasMethod("Empty", methodTypes23))
        hpsDelegate23 = new MarkupOperatorDelegate_23(Director23);

      if (DerivedClassHasMethod("Reset", methodTypes24))
        hpsDelegate24 = new MarkupOperatorDelegate_24(Director24);

      // The cache-removal callback is registered only for subclass instances and uses one static
      // delegate shared by all of them.
      HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_RegisterCacheCallback(removeCacheItemDelegate);

    }

    // Called for every instance. A plain MarkupOperator passes 25 null slots.
    HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_RegisterCallbacks(cptr, hpsDelegate0, hpsDelegate1, hpsDelegate2, hpsDelegate3, hpsDelegate4, hpsDelegate5, hpsDelegate6, hpsDelegate7, hpsDelegate8, hpsDelegate9, hpsDelegate10, hpsDelegate11, hpsDelegate12, hpsDelegate13, hpsDelegate14, hpsDelegate15, hpsDelegate16, hpsDelegate17, hpsDelegate18, hpsDelegate19, hpsDelegate20, hpsDelegate21, hpsDelegate22, hpsDelegate23, hpsDelegate24);
  }

  protected override bool IsUserDerived() {
    return this.GetType().IsSubclassOf(typeof(MarkupOperator));
  }

  protected override bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    // GetMethod with public, non-public and instance flags and an exact signature picks one
    // overload. The result is true only if that overload is declared below MarkupOperator.
    System.Reflection.MethodInfo mi = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    return mi.DeclaringType.IsSubclassOf(typeof(MarkupOperator));
  }
  /// <summary>
  /// Static, so the delegate handed to native code stays reachable for the life of the type, not
  /// just one instance.
  /// </summary>
  private static Operator.RemoveCacheItemDelegate removeCacheItemDelegate = new Operator.RemoveCacheItemDelegate(Operator.RemoveCachedObject);
  /// <summary>
  /// Each array is the parameter list for the same-numbered method name in DirectorConnect; empty
  /// arrays match parameterless overloads.
  /// </summary>
  private static System.Type[] methodTypes0 = new System.Type[] {  };
  private static System.Type[] methodTypes1 = new System.Type[] {  typeof(View)};
  private static System.Type[] methodTypes2 = new System.Type[] {  typeof(View)};
  private static System.Type[] methodTypes3 = new System.Type[] {  typeof(MouseState)};
  private static System.Type[] methodTypes4 = new System.Type[] {  typeof(MouseState)};
  private static System.Type[] methodTypes5 = new System.Type[] {  typeof(MouseState)};
  private static System.Type[] methodTypes6 = new System.Type[] {  typeof(TouchState)};
  private static System.Type[] methodTypes7 = new System.Type[] {  typeof(TouchState)};
  private static System.Type[] methodTypes8 = new System.Type[] {  typeof(TouchState)};
  private static System.Type[] methodTypes9 = new System.Type[] {  typeof(KeyboardState)};
  private static System.Type[] methodTypes10 = new System.Type[] {  typeof(string)};
  private static System.Type[] methodTypes11 = new System.Type[] {  };
  private static System.Type[] methodTypes12 = new System.Type[] {  typeof(Operator)};
  private static System.Type[] methodTypes13 = new System.Type[] {  typeof(Operator)};
  private static System.Type[] methodTypes14 = new System.Type[] {  typeof(MouseState)};
  private static System.Type[] methodTypes15 = new System.Type[] {  typeof(MouseState)};
  private static System.Type[] methodTypes16 = new System.Type[] {  typeof(MouseState)};
  private static System.Type[] methodTypes17 = new System.Type[] {  typeof(KeyboardState)};
  private static System.Type[] methodTypes18 = new System.Type[] {  typeof(TimerTickEvent)};
  private static System.Type[] methodTypes19 = new System.Type[] {  };
  private static System.Type[] methodTypes20 = new System.Type[] {  };
  private static System.Type[] methodTypes21 = new System.Type[] {  typeof(MouseState)};
  private static System.Type[] methodTypes22 = new System.Type[] {  };
  private static System.Type[] methodTypes23 = new System.Type[] {  };
  private static System.Type[] methodTypes24 = new System.Type[] {  };

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_0))]
  static private int Director0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str) {
    // Finds the managed subclass instance that owns this native pointer so its GetName override
    // runs.
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    string tempRet = mobj.GetName();
    byte[] array = System.Text.Encoding.UTF8.GetBytes(tempRet);
    // Truncates to the native buffer size; for example, 12 UTF-8 bytes with ret_maxsize 8 copies 8
    // and returns 8.
    int len = Math.Min(array.Length, ret_maxsize);
    Marshal.Copy(array, 0, ret_str, len);
    return len;
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_1))]
  static private void Director1(IntPtr cPtr, IntPtr in_attached_view) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    // The incoming view pointer is wrapped with the flag set to false before it is handed to the
    // override.
    mobj.OnViewAttached(new View(in_attached_view, false));
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_2))]
  static private void Director2(IntPtr cPtr, IntPtr in_detached_view) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    mobj.OnViewDetached(new View(in_detached_view, false));
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_3))]
  static private bool Director3(IntPtr cPtr, IntPtr in_state) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    // The override's bool result goes straight back to native code.
    return mobj.OnMouseDown(new MouseState(in_state, false));
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_4))]
  static private bool Director4(IntPtr cPtr, IntPtr in_state) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    return mobj.OnMouseUp(new MouseState(in_state, false));
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_5))]
  static private bool Director5(IntPtr cPtr, IntPtr in_state) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    return mobj.OnMouseMove(new MouseState(in_state, false));
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_6))]
  static private bool Director6(IntPtr cPtr, IntPtr in_state) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    return mobj.OnTouchDown(new TouchState(in_state, false));
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_7))]
  static private bool Director7(IntPtr cPtr, IntPtr in_state) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    return mobj.OnTouchUp(new TouchState(in_state, false));
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_8))]
  static private bool Director8(IntPtr cPtr, IntPtr in_state) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    return mobj.OnTouchMove(new TouchState(in_state, false));
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_9))]
  static private bool Director9(IntPtr cPtr, IntPtr in_state) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    return mobj.OnKeyDown(new KeyboardState(in_state, false));
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_10))]
  static private bool Director10(IntPtr cPtr, string in_text) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    // The text arrives already marshalled, so it is passed through unchanged.
    return mobj.OnTextInput(in_text);
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_11))]
  static private Type Director11(IntPtr cPtr) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    return mobj.ObjectType();
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_12))]
  static private void Director12(IntPtr cPtr, IntPtr in_that) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    // The other operator is wrapped as a plain Operator with the flag false, so the override sees
    // the base type.
    mobj.Assign(new Operator(in_that, false));
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_13))]
  static private bool Director13(IntPtr cPtr, IntPtr in_that) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    // Reaches the Equals(Operator) overload, not object.Equals, because the argument is typed
    // Operator.
    return mobj.Equals(new Operator(in_that, false));
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_14))]
  static private bool Director14(IntPtr cPtr, IntPtr in_state) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    return mobj.OnMouseWheel(new MouseState(in_state, false));
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_15))]
  static private bool Director15(IntPtr cPtr, IntPtr in_state) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    return mobj.OnMouseEnter(new MouseState(in_state, false));
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_16))]
  static private bool Director16(IntPtr cPtr, IntPtr in_state) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    return mobj.OnMouseLeave(new MouseState(in_state, false));
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_17))]
  static private bool Director17(IntPtr cPtr, IntPtr in_state) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    return mobj.OnKeyUp(new KeyboardState(in_state, false));
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_18))]
  static private bool Director18(IntPtr cPtr, IntPtr in_event) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    // The timer event pointer is wrapped with the flag false and passed to the override.
    return mobj.OnTimerTick(new TimerTickEvent(in_event, false));
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_19))]
  static private void Director19(IntPtr cPtr) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    // Model attach and detach carry no arguments, so only the lookup is needed.
    mobj.OnModelAttached();
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_20))]
  static private void Director20(IntPtr cPtr) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    mobj.OnModelDetached();
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_21))]
  static private bool Director21(IntPtr cPtr, IntPtr in_state) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    return mobj.IsMouseTriggered(new MouseState(in_state, false));
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_22))]
  static private Type Director22(IntPtr cPtr) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    // Returns the override's Type value directly to native code.
    return mobj.Type();
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_23))]
  static private bool Director23(IntPtr cPtr) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    return mobj.Empty();
  }

  [MonoPInvokeCallback(typeof(MarkupOperatorDelegate_24))]
  static private void Director24(IntPtr cPtr) {
    MarkupOperator mobj = (MarkupOperator)Operator.FindCachedObject(cPtr);
    // Void slots return nothing to native code; the override runs for its side effects.
    mobj.Reset();
  }


  /// <summary>
  /// Returns the native class id of the non-director MarkupOperator type.
  /// </summary>
  protected internal override IntPtr GetNonDirectorClassID() {
    return HPS_pinvoke_hps_sprk_ops.HPS_MarkupOperator_nondirector_classid();
  }
}
}
