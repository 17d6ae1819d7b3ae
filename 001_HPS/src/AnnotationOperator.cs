/*
 * Exposes a native annotation operator and its annotation-inserted event to .NET through P/Invoke
 * calls into HPS_pinvoke_hps_sprk_ops, with each managed object holding a handle to its native
 * counterpart. Constructors create the native object, bind the handle, and then call
 * DirectorConnect, which hands native code one delegate for each virtual method that a user
 * subclass overrides. When native code fires one of those callbacks, a static Director method
 * looks up the managed wrapper in a cache by native pointer and calls the managed override.
 * Virtual methods choose between a plain and an Explicit native entry point depending on whether
 * the runtime type is exactly the wrapper class. After each native call, an error the native side
 * left pending is rethrown as a managed exception.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace HPS
{
/// <summary>
/// Unlike the nested event, each instance holds two handles: sptr keeps the pointer returned by the
/// native constructor, and cptr keeps the pointer that rentalPtrGet derives from it. Method calls
/// go through cptr, while deletion goes through sptr.
/// </summary>
public class AnnotationOperator : Operator {
  /// <summary>
/// Event emitted when inserting annotation.
/// </summary>
public class AnnotationInsertedEvent : Event {

  /// <summary>
  /// Callback signature for ClassName: the managed side writes UTF-8 bytes into a native buffer of
  /// ret_maxsize bytes and returns how many it wrote.
  /// </summary>
  public delegate int AnnotationInsertedEventDelegate_0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str);

  /// <summary>
  /// Callback signature for Clone; it returns the native pointer of the new event.
  /// </summary>
  public delegate IntPtr AnnotationInsertedEventDelegate_1(IntPtr cPtr);

  /// <summary>
  /// Callback signature for Drop; it receives the native pointer of the other event.
  /// </summary>
  public delegate bool AnnotationInsertedEventDelegate_2(IntPtr cPtr, IntPtr in_that_event);

  /// <summary>
  /// Callback signature for Freshen; it returns the pointer the managed override produces.
  /// </summary>
  public delegate IntPtr AnnotationInsertedEventDelegate_3(IntPtr cPtr);

  /// <summary>
  /// The delegate fields keep the callbacks reachable for as long as the wrapper lives. A delegate
  /// that has no managed reference can be collected while native code still holds its function
  /// pointer. A field stays null when the subclass does not override the matching method, and null
  /// is what gets registered.
  /// </summary>
  private AnnotationInsertedEventDelegate_0 hpsDelegate0;

  private AnnotationInsertedEventDelegate_1 hpsDelegate1;

  private AnnotationInsertedEventDelegate_2 hpsDelegate2;

  private AnnotationInsertedEventDelegate_3 hpsDelegate3;

  /// <summary>
  /// Assigned only for user-derived instances; otherwise null is passed at registration.
  /// </summary>
  private DtorDelegate hpsDtorDelegate;

  /// <summary>
  /// Each read builds a new SegmentKey wrapper and passes its handle to the native getter to fill
  /// in. Writes pass the given key's handle without transferring ownership.
  /// </summary>
  public SegmentKey text_key {
    get {
      SegmentKey ret = new SegmentKey();
      HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_AnnotationInsertedEvent_text_key_get(cptr, HPS.Object.getCPtr(ret, false));
      return ret;
    }
    set {
      HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_AnnotationInsertedEvent_text_key_set(cptr, HPS.Object.getCPtr(value, false));
    }
  }

  /// <summary>
  /// Follows the same pattern as text_key: a fresh View wrapper on each read, filled in by the
  /// native getter.
  /// </summary>
  public View view {
    get {
      View ret = new View();
      HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_AnnotationInsertedEvent_view_get(cptr, HPS.Object.getCPtr(ret, false));
      return ret;
    }
    set {
      HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_AnnotationInsertedEvent_view_set(cptr, HPS.Object.getCPtr(value, false));
    }
  }

  /// <summary>
  /// Wraps an existing native pointer. cMemoryOwn decides whether Dispose later deletes that
  /// pointer.
  /// </summary>
  internal AnnotationInsertedEvent(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {  }

  /// <summary>
  /// Deletes the native event through cptr. Dispose calls this only while the wrapper still owns
  /// the memory.
  /// </summary>
  protected internal override void deleteCptr() {
    HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_AnnotationInsertedEvent_delete(cptr);
  }

  /// <summary>
  /// The finalizer reuses Dispose, so explicit disposal and collection share one release path.
  /// </summary>
  ~AnnotationInsertedEvent() {
    Dispose();
  }

  /// <summary>
  /// cMemOwn is cleared before deleteCptr runs and the handle is then zeroed, so a second call,
  /// such as a finalizer after an explicit Dispose, deletes nothing. The lock serializes concurrent
  /// callers. SuppressFinalize and base.Dispose run even when the handle was already zero.
  /// </summary>
  override public void Dispose() {
    lock(this) {
      if (cptr.Handle != global::System.IntPtr.Zero) {
        if (cMemOwn) {
          cMemOwn = false;
          deleteCptr();
        }
        cptr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  /// <summary>
  /// Chains to the internal constructor with a zero handle, then creates the native event and
  /// rebinds with ownership. DirectorConnect must come after rebind because registration uses cptr.
  /// A pending native error is raised only after the callbacks are registered.
  /// </summary>
  public AnnotationInsertedEvent() : this(IntPtr.Zero, false) {
    IntPtr ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_AnnotationInsertedEvent_AnnotationInsertedEvent_0();
    rebind(ret, true);
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Creates the native event from the handles of the given key and view, then binds and connects
  /// the callbacks in the same order as the default constructor.
  /// </summary>
  public AnnotationInsertedEvent(HPS.SegmentKey in_text_key, HPS.View in_view) : this(IntPtr.Zero, false) {
    IntPtr ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_AnnotationInsertedEvent_AnnotationInsertedEvent_1(HPS.Object.getCPtr(in_text_key, false), HPS.Object.getCPtr(in_view, false));
    rebind(ret, true);
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// A null argument returns early. That leaves a wrapper with a zero handle that owns nothing and
  /// has no callbacks registered.
  /// </summary>
  public AnnotationInsertedEvent(HPS.Event in_event) : this(IntPtr.Zero, false) {
    if (in_event == null) return;
    IntPtr ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_AnnotationInsertedEvent_AnnotationInsertedEvent_2(HPS.Event.getCPtr(in_event, false));
    rebind(ret, true);
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Copy constructor. It behaves the same way on null, so the result is an empty, unowned wrapper.
  /// </summary>
  public AnnotationInsertedEvent(HPS.AnnotationOperator.AnnotationInsertedEvent in_that) : this(IntPtr.Zero, false) {
    if (in_that == null) return;
    IntPtr ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_AnnotationInsertedEvent_AnnotationInsertedEvent_3(HPS.Event.getCPtr(in_that, false));
    rebind(ret, true);
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// An instance of exactly this type uses the plain native entry point, while any subclass goes
  /// through the Explicit one. The native string is wrapped with ownership and disposed before any
  /// pending error is thrown, so it is freed on both paths.
  /// </summary>
  override public string ClassName() {
    string ret;
    IntPtr ptr_ret;
    if (GetType() == typeof(AnnotationInsertedEvent))
      HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_AnnotationInsertedEvent_ClassName(cptr, out ptr_ret);
    else
      HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_AnnotationInsertedEvent_ExplicitClassName(cptr, out ptr_ret);
    InternalString istr_ret = new InternalString(ptr_ret, true);
    ret = istr_ret.ToString();
    istr_ret.Dispose();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// The native clone is always wrapped as an owned AnnotationInsertedEvent, whichever entry point
  /// produced it. The wrapper type stays the base type even when this instance is a subclass.
  /// </summary>
  override public HPS.Event Clone() {
    HPS.Event ret;
    if (GetType() == typeof(AnnotationInsertedEvent))
      ret = new AnnotationInsertedEvent(HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_AnnotationInsertedEvent_Clone(cptr), true);
    else
      ret = new AnnotationInsertedEvent(HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_AnnotationInsertedEvent_ExplicitClone(cptr), true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// Parameter lists that reflection uses to find each overridable method; their indexes match the
  /// delegates (ClassName, Clone, Drop taking an Event, Freshen).
  /// </summary>
  private static System.Type[] methodTypes0 = new System.Type[] {};
  private static System.Type[] methodTypes1 = new System.Type[] {};
  private static System.Type[] methodTypes2 = new System.Type[] {typeof(HPS.Event)};
  private static System.Type[] methodTypes3 = new System.Type[] {};

  /// <summary>
  /// A delegate is built only for a method that the subclass itself declares, so methods it does
  /// not override stay on the native path. RegisterCallbacks runs for every instance; a plain
  /// instance passes all nulls, including the destructor delegate.
  /// </summary>
  private void DirectorConnect() {
    if (IsUserDerived()) {
      if (DerivedClassHasMethod("ClassName", methodTypes0))
        hpsDelegate0 = new AnnotationInsertedEventDelegate_0(Director0);
      if (DerivedClassHasMethod("Clone", methodTypes1))
        hpsDelegate1 = new AnnotationInsertedEventDelegate_1(Director1);
      if (DerivedClassHasMethod("Drop", methodTypes2))
        hpsDelegate2 = new AnnotationInsertedEventDelegate_2(Director2);
      if (DerivedClassHasMethod("Freshen", methodTypes3))
        hpsDelegate3 = new AnnotationInsertedEventDelegate_3(Director3);
      hpsDtorDelegate = new DtorDelegate(HPS.Event.DtorCallback);
    }
    HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_AnnotationInsertedEvent_RegisterCallbacks(cptr, hpsDtorDelegate, hpsDelegate0, hpsDelegate1, hpsDelegate2, hpsDelegate3);
  }

  /// <summary>
  /// True only for strict subclasses, because IsSubclassOf returns false for the class itself.
  /// </summary>
  protected override bool IsUserDerived() {
    return (this.GetType().IsSubclassOf(typeof(AnnotationInsertedEvent)));
  }

  /// <summary>
  /// Looks up the method by name and exact parameter types across public and non-public instance
  /// members. It then tests where that method was declared. For example, a subclass that overrides
  /// Clone reports its own type, which gives true; one that does not reports
  /// AnnotationInsertedEvent, which gives false.
  /// </summary>
  protected override bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    System.Reflection.MethodInfo method = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, methodTypes, null);
    return (method.DeclaringType.IsSubclassOf(typeof(AnnotationInsertedEvent)));
  }

  /// <summary>
  /// Finds the managed wrapper for the native pointer and calls its virtual ClassName. It copies at
  /// most ret_maxsize bytes and writes no terminator. For example, "Abc" with ret_maxsize 2 copies
  /// 2 bytes and returns 2.
  /// </summary>
  [MonoPInvokeCallback(typeof(AnnotationInsertedEventDelegate_0))]
  private static int Director0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str) {
    AnnotationInsertedEvent cobject = (AnnotationInsertedEvent)HPS.Event.FindCachedObject(cPtr);
    System.String ret;
    ret = cobject.ClassName();
    Byte[] byte_str = System.Text.Encoding.UTF8.GetBytes(ret);
    int num_bytes = Math.Min(byte_str.Length, ret_maxsize);
    Marshal.Copy(byte_str, 0, ret_str, num_bytes);
    return num_bytes;
  }

  /// <summary>
  /// Calls the managed override of Clone, takes the clone's native handle, and stores the clone in
  /// the cache so later callbacks on that pointer resolve to it. Only the raw pointer goes back to
  /// native code.
  /// </summary>
  [MonoPInvokeCallback(typeof(AnnotationInsertedEventDelegate_1))]
  private static IntPtr Director1(IntPtr cPtr) {
    AnnotationInsertedEvent cobject = (AnnotationInsertedEvent)HPS.Event.FindCachedObject(cPtr);
    AnnotationInsertedEvent ret;
    ret = (AnnotationInsertedEvent)cobject.Clone();
    IntPtr ret_ptr = HPS.Event.getCPtr(ret, true).Handle;
    Event.StoreCachedObject(ret);
    return ret_ptr;
  }

  /// <summary>
  /// The other event arrives as a non-owning cached wrapper, so Drop must not expect to own it.
  /// </summary>
  [MonoPInvokeCallback(typeof(AnnotationInsertedEventDelegate_2))]
  private static bool Director2(IntPtr cPtr, IntPtr in_that_event) {
    AnnotationInsertedEvent cobject = (AnnotationInsertedEvent)HPS.Event.FindCachedObject(cPtr);
    bool ret;
    ret = cobject.Drop(HPS.Event.NewCachedObject(in_that_event, false));
    return ret;
  }

  /// <summary>
  /// Whatever pointer Freshen returns is passed back to native code unchanged.
  /// </summary>
  [MonoPInvokeCallback(typeof(AnnotationInsertedEventDelegate_3))]
  private static IntPtr Director3(IntPtr cPtr) {
    AnnotationInsertedEvent cobject = (AnnotationInsertedEvent)HPS.Event.FindCachedObject(cPtr);
    IntPtr ret;
    ret = cobject.Freshen();
    return ret;
  }

  /// <summary>
  /// Overrides the base hook with the identifier that the native layer reports for this class.
  /// </summary>
  protected internal override IntPtr GetNonDirectorClassID() {
    IntPtr ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_AnnotationInsertedEvent_nondirector_classid();
    return ret;
  }
}


  /// <summary>
  /// Creates the native operator with both triggers passed by reference. A pending error is raised
  /// before the returned pointer is used. cptr gets the pointer from rentalPtrGet and sptr keeps
  /// the returned one. Ownership is set before DirectorConnect, which needs cptr.
  /// </summary>
  public AnnotationOperator(HPS.MouseButtons in_mouse_trigger, HPS.ModifierKeys in_modifier_trigger) : this(IntPtr.Zero, false) {
    IntPtr ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_AnnotationOperator_0_0(ref in_mouse_trigger, ref in_modifier_trigger, true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    IntPtr obj = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_rentalPtrGet(ret);
    cptr = new global::System.Runtime.InteropServices.HandleRef(this, obj);
    sptr = new global::System.Runtime.InteropServices.HandleRef(this, ret);
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Same construction sequence as the two-trigger form, with only a mouse trigger.
  /// </summary>
  public AnnotationOperator(HPS.MouseButtons in_mouse_trigger) : this(IntPtr.Zero, false) {
    IntPtr ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_AnnotationOperator_0_1(ref in_mouse_trigger, true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    IntPtr obj = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_rentalPtrGet(ret);
    cptr = new global::System.Runtime.InteropServices.HandleRef(this, obj);
    sptr = new global::System.Runtime.InteropServices.HandleRef(this, ret);
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Same construction sequence with neither trigger supplied.
  /// </summary>
  public AnnotationOperator() : this(IntPtr.Zero, false) {
    IntPtr ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_AnnotationOperator_0_2(true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    IntPtr obj = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_rentalPtrGet(ret);
    cptr = new global::System.Runtime.InteropServices.HandleRef(this, obj);
    sptr = new global::System.Runtime.InteropServices.HandleRef(this, ret);
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// A null source returns early, leaving both handles unset and no callbacks registered.
  /// </summary>
  public AnnotationOperator(HPS.AnnotationOperator in_that) : this(IntPtr.Zero, false) {
    if (in_that == null) return;
    IntPtr ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_AnnotationOperator_1(HPS.Object.getCPtr(in_that, false), true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    IntPtr obj = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_rentalPtrGet(ret);
    cptr = new global::System.Runtime.InteropServices.HandleRef(this, obj);
    sptr = new global::System.Runtime.InteropServices.HandleRef(this, ret);
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Uses the same plain-versus-Explicit dispatch as ClassName. The native name string is released
  /// before a pending error is thrown.
  /// </summary>
  public override string GetName() {
    string ret;
    IntPtr ptr_ret;
    if (GetType() == typeof(AnnotationOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_GetName(cptr, out ptr_ret);
    else
      HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_ExplicitGetName(cptr, out ptr_ret);
    InternalString istr_ret = new InternalString(ptr_ret, true);
    ret = istr_ret.ToString();
    istr_ret.Dispose();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// These indexes 0 through 24 line up with the delegate types, the fields and the Director
  /// methods. Each array must match the parameter list of the method it names exactly, or
  /// reflection will not find the override.
  /// </summary>
  private static System.Type[] methodTypes0 = new System.Type[] {};
  private static System.Type[] methodTypes1 = new System.Type[] {typeof(HPS.View)};
  private static System.Type[] methodTypes2 = new System.Type[] {typeof(HPS.View)};
  private static System.Type[] methodTypes3 = new System.Type[] {typeof(HPS.MouseState)};
  private static System.Type[] methodTypes4 = new System.Type[] {typeof(HPS.MouseState)};
  private static System.Type[] methodTypes5 = new System.Type[] {typeof(HPS.TouchState)};
  private static System.Type[] methodTypes6 = new System.Type[] {typeof(HPS.TouchState)};
  private static System.Type[] methodTypes7 = new System.Type[] {typeof(HPS.TouchState)};
  private static System.Type[] methodTypes8 = new System.Type[] {typeof(HPS.KeyboardState)};
  private static System.Type[] methodTypes9 = new System.Type[] {typeof(string)};
  private static System.Type[] methodTypes10 = new System.Type[] {};
  private static System.Type[] methodTypes11 = new System.Type[] {typeof(HPS.Operator)};
  private static System.Type[] methodTypes12 = new System.Type[] {typeof(HPS.Operator)};
  private static System.Type[] methodTypes13 = new System.Type[] {typeof(HPS.MouseState)};
  private static System.Type[] methodTypes14 = new System.Type[] {typeof(HPS.MouseState)};
  private static System.Type[] methodTypes15 = new System.Type[] {typeof(HPS.MouseState)};
  private static System.Type[] methodTypes16 = new System.Type[] {typeof(HPS.MouseState)};
  private static System.Type[] methodTypes17 = new System.Type[] {typeof(HPS.KeyboardState)};
  private static System.Type[] methodTypes18 = new System.Type[] {typeof(HPS.TimerTickEvent)};
  private static System.Type[] methodTypes19 = new System.Type[] {};
  private static System.Type[] methodTypes20 = new System.Type[] {};
  private static System.Type[] methodTypes21 = new System.Type[] {typeof(HPS.MouseState)};
  private static System.Type[] methodTypes22 = new System.Type[] {};
  private static System.Type[] methodTypes23 = new System.Type[] {};
  private static System.Type[] methodTypes24 = new System.Type[] {};

  /// <summary>
  /// One native callback signature per overridable method, in the order DirectorConnect registers
  /// them. Delegate_9 takes the text as a marshaled managed string rather than a pointer.
  /// </summary>
  public delegate int AnnotationOperatorDelegate_0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str);
  public delegate void AnnotationOperatorDelegate_1(IntPtr cPtr, IntPtr in_attached_view);
  public delegate void AnnotationOperatorDelegate_2(IntPtr cPtr, IntPtr in_detached_view);
  public delegate bool AnnotationOperatorDelegate_3(IntPtr cPtr, IntPtr in_state);
  public delegate bool AnnotationOperatorDelegate_4(IntPtr cPtr, IntPtr in_state);
  public delegate bool AnnotationOperatorDelegate_5(IntPtr cPtr, IntPtr in_state);
  public delegate bool AnnotationOperatorDelegate_6(IntPtr cPtr, IntPtr in_state);
  public delegate bool AnnotationOperatorDelegate_7(IntPtr cPtr, IntPtr in_state);
  public delegate bool AnnotationOperatorDelegate_8(IntPtr cPtr, IntPtr in_state);
  public delegate bool AnnotationOperatorDelegate_9(IntPtr cPtr, string in_text);
  public delegate HPS.Type AnnotationOperatorDelegate_10(IntPtr cPtr);
  public delegate void AnnotationOperatorDelegate_11(IntPtr cPtr, IntPtr in_that);
  public delegate bool AnnotationOperatorDelegate_12(IntPtr cPtr, IntPtr in_that);
  public delegate bool AnnotationOperatorDelegate_13(IntPtr cPtr, IntPtr in_state);
  public delegate bool AnnotationOperatorDelegate_14(IntPtr cPtr, IntPtr in_state);
  public delegate bool AnnotationOperatorDelegate_15(IntPtr cPtr, IntPtr in_state);
  public delegate bool AnnotationOperatorDelegate_16(IntPtr cPtr, IntPtr in_state);
  public delegate bool AnnotationOperatorDelegate_17(IntPtr cPtr, IntPtr in_state);
  public delegate bool AnnotationOperatorDelegate_18(IntPtr cPtr, IntPtr in_event);
  public delegate void AnnotationOperatorDelegate_19(IntPtr cPtr);
  public delegate void AnnotationOperatorDelegate_20(IntPtr cPtr);
  public delegate bool AnnotationOperatorDelegate_21(IntPtr cPtr, IntPtr in_state);
  public delegate HPS.Type AnnotationOperatorDelegate_22(IntPtr cPtr);
  public delegate bool AnnotationOperatorDelegate_23(IntPtr cPtr);
  public delegate void AnnotationOperatorDelegate_24(IntPtr cPtr);

  /// <summary>
  /// Rooted here for the wrapper's lifetime so the native side never calls a collected delegate.
  /// Each field stays null when the method is not overridden.
  /// </summary>
  private AnnotationOperatorDelegate_0 hpsDelegate0;
  private AnnotationOperatorDelegate_1 hpsDelegate1;
  private AnnotationOperatorDelegate_2 hpsDelegate2;
  private AnnotationOperatorDelegate_3 hpsDelegate3;
  private AnnotationOperatorDelegate_4 hpsDelegate4;
  private AnnotationOperatorDelegate_5 hpsDelegate5;
  private AnnotationOperatorDelegate_6 hpsDelegate6;
  private AnnotationOperatorDelegate_7 hpsDelegate7;
  private AnnotationOperatorDelegate_8 hpsDelegate8;
  private AnnotationOperatorDelegate_9 hpsDelegate9;
  private AnnotationOperatorDelegate_10 hpsDelegate10;
  private AnnotationOperatorDelegate_11 hpsDelegate11;
  private AnnotationOperatorDelegate_12 hpsDelegate12;
  private AnnotationOperatorDelegate_13 hpsDelegate13;
  private AnnotationOperatorDelegate_14 hpsDelegate14;
  private AnnotationOperatorDelegate_15 hpsDelegate15;
  private AnnotationOperatorDelegate_16 hpsDelegate16;
  private AnnotationOperatorDelegate_17 hpsDelegate17;
  private AnnotationOperatorDelegate_18 hpsDelegate18;
  private AnnotationOperatorDelegate_19 hpsDelegate19;
  private AnnotationOperatorDelegate_20 hpsDelegate20;
  private AnnotationOperatorDelegate_21 hpsDelegate21;
  private AnnotationOperatorDelegate_22 hpsDelegate22;
  private AnnotationOperatorDelegate_23 hpsDelegate23;
  private AnnotationOperatorDelegate_24 hpsDelegate24;

  /// <summary>
  /// Wraps an existing pointer; cMemoryOwn controls whether Dispose frees it.
  /// </summary>
  internal AnnotationOperator(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {  }

  /// <summary>
  /// Deletes through sptr, the pointer the native constructor returned, not through cptr. Zeroing
  /// sptr afterward makes a repeated call do nothing.
  /// </summary>
  protected internal override void deleteCptr() {
    if (sptr.Handle != global::System.IntPtr.Zero) {
      HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_delete(sptr);
      sptr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
    }
  }

  ~AnnotationOperator() {
    Dispose();
  }

  /// <summary>
  /// Same single-release sequence as the event: ownership is cleared before deletion, then cptr is
  /// zeroed, then finalization is suppressed.
  /// </summary>
  override public void Dispose() {
    lock(this) {
      if (cptr.Handle != global::System.IntPtr.Zero) {
        if (cMemOwn) {
          cMemOwn = false;
          deleteCptr();
        }
        cptr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      System.GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  /// <summary>
  /// Besides the per-method delegates, a user-derived instance registers the shared cache-removal
  /// callback. A plain instance registers 25 null delegates and skips the cache callback.
  /// </summary>
  private void DirectorConnect() {
    if (IsUserDerived()) {
      if (DerivedClassHasMethod("GetName", methodTypes0))
        hpsDelegate0 = new AnnotationOperatorDelegate_0(Director0);
      if (DerivedClassHasMethod("OnViewAttached", methodTypes1))
        hpsDelegate1 = new AnnotationOperatorDelegate_1(Director1);
      if (DerivedClassHasMethod("OnViewDetached", methodTypes2))
        hpsDelegate2 = new AnnotationOperatorDelegate_2(Director2);
      if (DerivedClassHasMethod("OnMouseDown", methodTypes3))
        hpsDelegate3 = new AnnotationOperatorDelegate_3(Director3);
      if (DerivedClassHasMethod("OnMouseMove", methodTypes4))
        hpsDelegate4 = new AnnotationOperatorDelegate_4(Director4);
      if (DerivedClassHasMethod("OnTouchDown", methodTypes5))
        hpsDelegate5 = new AnnotationOperatorDelegate_5(Director5);
      if (DerivedClassHasMethod("OnTouchUp", methodTypes6))
        hpsDelegate6 = new AnnotationOperatorDelegate_6(Director6);
      if (DerivedClassHasMethod("OnTouchMove", methodTypes7))
        hpsDelegate7 = new AnnotationOperatorDelegate_7(Director7);
      if (DerivedClassHasMethod("OnKeyDown", methodTypes8))
        hpsDelegate8 = new AnnotationOperatorDelegate_8(Director8);
      if (DerivedClassHasMethod("OnTextInput", methodTypes9))
        hpsDelegate9 = new AnnotationOperatorDelegate_9(Director9);
      if (DerivedClassHasMethod("ObjectType", methodTypes10))
        hpsDelegate10 = new AnnotationOperatorDelegate_10(Director10);
      if (DerivedClassHasMethod("Assign", methodTypes11))
        hpsDelegate11 = new AnnotationOperatorDelegate_11(Director11);
      if (DerivedClassHasMethod("Equals", methodTypes12))
        hpsDelegate12 = new AnnotationOperatorDelegate_12(Director12);
      if (DerivedClassHasMethod("OnMouseUp", methodTypes13))
        hpsDelegate13 = new AnnotationOperatorDelegate_13(Director13);
      if (DerivedClassHasMethod("OnMouseWheel", methodTypes14))
        hpsDelegate14 = new AnnotationOperatorDelegate_14(Director14);
      if (DerivedClassHasMethod("OnMouseEnter", methodTypes15))
        hpsDelegate15 = new AnnotationOperatorDelegate_15(Director15);
      if (DerivedClassHasMethod("OnMouseLeave", methodTypes16))
        hpsDelegate16 = new AnnotationOperatorDelegate_16(Director16);
      if (DerivedClassHasMethod("OnKeyUp", methodTypes17))
        hpsDelegate17 = new AnnotationOperatorDelegate_17(Director17);
      if (DerivedClassHasMethod("OnTimerTick", methodTypes18))
        hpsDelegate18 = new AnnotationOperatorDelegate_18(Director18);
      if (DerivedClassHasMethod("OnModelAttached", methodTypes19))
        hpsDelegate19 = new AnnotationOperatorDelegate_19(Director19);
      if (DerivedClassHasMethod("OnModelDetached", methodTypes20))
        hpsDelegate20 = new AnnotationOperatorDelegate_20(Director20);
      if (DerivedClassHasMethod("IsMouseTriggered", methodTypes21))
        hpsDelegate21 = new AnnotationOperatorDelegate_21(Director21);
      if (DerivedClassHasMethod("Type", methodTypes22))
        hpsDelegate22 = new AnnotationOperatorDelegate_22(Director22);
      if (DerivedClassHasMethod("Empty", methodTypes23))
        hpsDelegate23 = new AnnotationOperatorDelegate_23(Director23);
      if (DerivedClassHasMethod("Reset", methodTypes24))
        hpsDelegate24 = new AnnotationOperatorDelegate_24(Director24);
      HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_RegisterCacheCallback(removeCacheItemDelegate);
    }
    HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_RegisterCallbacks(cptr, hpsDelegate0, hpsDelegate1, hpsDelegate2, hpsDelegate3, hpsDelegate4, hpsDelegate5, hpsDelegate6, hpsDelegate7, hpsDelegate8, hpsDelegate9, hpsDelegate10, hpsDelegate11, hpsDelegate12, hpsDelegate13, hpsDelegate14, hpsDelegate15, hpsDelegate16, hpsDelegate17, hpsDelegate18, hpsDelegate19, hpsDelegate20, hpsDelegate21, hpsDelegate22, hpsDelegate23, hpsDelegate24);
  }

  /// <summary>
  /// Excludes the class itself, so only subclasses get director delegates.
  /// </summary>
  protected override bool IsUserDerived() {
    return (this.GetType().IsSubclassOf(typeof(AnnotationOperator)));
  }

  /// <summary>
  /// True only when the method with exactly these parameter types is declared below
  /// AnnotationOperator in the hierarchy, meaning a subclass has overridden it.
  /// </summary>
  protected override bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    System.Reflection.MethodInfo method = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, methodTypes, null);
    return (method.DeclaringType.IsSubclassOf(typeof(AnnotationOperator)));
  }

  /// <summary>
  /// Static, so this delegate stays reachable for the whole process once native code holds it.
  /// </summary>
  private static RemoveCacheItemDelegate removeCacheItemDelegate = new RemoveCacheItemDelegate(Operator.RemoveCachedObject);

  /// <summary>
  /// Resolves the wrapper from the operator cache, calls the GetName override, and copies up to
  /// ret_maxsize UTF-8 bytes. A 10-byte name with ret_maxsize 4 returns 4.
  /// </summary>
  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_0))]
  private static int Director0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    System.String ret;
    ret = cobject.GetName();
    Byte[] byte_str = System.Text.Encoding.UTF8.GetBytes(ret);
    int num_bytes = Math.Min(byte_str.Length, ret_maxsize);
    Marshal.Copy(byte_str, 0, ret_str, num_bytes);
    return num_bytes;
  }

  /// <summary>
  /// The view is wrapped without ownership, so disposing that wrapper leaves the native view alone.
  /// </summary>
  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_1))]
  private static void Director1(IntPtr cPtr, IntPtr in_attached_view) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    cobject.OnViewAttached(new HPS.View(in_attached_view, false));
  }

  /// <summary>
  /// Uses the same non-owning view wrapper as Director1.
  /// </summary>
  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_2))]
  private static void Director2(IntPtr cPtr, IntPtr in_detached_view) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    cobject.OnViewDetached(new HPS.View(in_detached_view, false));
  }

  /// <summary>
  /// Each input callback wraps the native state without ownership and returns the override's bool
  /// to native code unchanged.
  /// </summary>
  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_3))]
  private static bool Director3(IntPtr cPtr, IntPtr in_state) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    bool ret;
    ret = cobject.OnMouseDown(new HPS.MouseState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_4))]
  private static bool Director4(IntPtr cPtr, IntPtr in_state) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    bool ret;
    ret = cobject.OnMouseMove(new HPS.MouseState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_5))]
  private static bool Director5(IntPtr cPtr, IntPtr in_state) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    bool ret;
    ret = cobject.OnTouchDown(new HPS.TouchState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_6))]
  private static bool Director6(IntPtr cPtr, IntPtr in_state) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    bool ret;
    ret = cobject.OnTouchUp(new HPS.TouchState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_7))]
  private static bool Director7(IntPtr cPtr, IntPtr in_state) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    bool ret;
    ret = cobject.OnTouchMove(new HPS.TouchState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_8))]
  private static bool Director8(IntPtr cPtr, IntPtr in_state) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    bool ret;
    ret = cobject.OnKeyDown(new HPS.KeyboardState(in_state, false));
    return ret;
  }

  /// <summary>
  /// The text is already marshaled into a managed string, so no wrapper is created.
  /// </summary>
  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_9))]
  private static bool Director9(IntPtr cPtr, string in_text) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    bool ret;
    ret = cobject.OnTextInput(in_text);
    return ret;
  }

  /// <summary>
  /// Type resolves to HPS.Type here, because types in the enclosing namespace take precedence over
  /// those imported by using System.
  /// </summary>
  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_10))]
  private static HPS.Type Director10(IntPtr cPtr) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    Type ret;
    ret = cobject.ObjectType();
    return ret;
  }

  /// <summary>
  /// The source is wrapped as a plain, non-owning Operator, not as an AnnotationOperator.
  /// </summary>
  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_11))]
  private static void Director11(IntPtr cPtr, IntPtr in_that) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    cobject.Assign(new HPS.Operator(in_that, false));
  }

  /// <summary>
  /// Wrapping the argument as HPS.Operator makes this call bind to the Equals(Operator) overload
  /// rather than object.Equals.
  /// </summary>
  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_12))]
  private static bool Director12(IntPtr cPtr, IntPtr in_that) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    bool ret;
    ret = cobject.Equals(new HPS.Operator(in_that, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_13))]
  private static bool Director13(IntPtr cPtr, IntPtr in_state) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    bool ret;
    ret = cobject.OnMouseUp(new HPS.MouseState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_14))]
  private static bool Director14(IntPtr cPtr, IntPtr in_state) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    bool ret;
    ret = cobject.OnMouseWheel(new HPS.MouseState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_15))]
  private static bool Director15(IntPtr cPtr, IntPtr in_state) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    bool ret;
    ret = cobject.OnMouseEnter(new HPS.MouseState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_16))]
  private static bool Director16(IntPtr cPtr, IntPtr in_state) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    bool ret;
    ret = cobject.OnMouseLeave(new HPS.MouseState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_17))]
  private static bool Director17(IntPtr cPtr, IntPtr in_state) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    bool ret;
    ret = cobject.OnKeyUp(new HPS.KeyboardState(in_state, false));
    return ret;
  }

  /// <summary>
  /// The timer event is wrapped without ownership before it is handed to the override.
  /// </summary>
  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_18))]
  private static bool Director18(IntPtr cPtr, IntPtr in_event) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    bool ret;
    ret = cobject.OnTimerTick(new HPS.TimerTickEvent(in_event, false));
    return ret;
  }

  /// <summary>
  /// The model notifications carry no arguments, so only the wrapper lookup is needed.
  /// </summary>
  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_19))]
  private static void Director19(IntPtr cPtr) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    cobject.OnModelAttached();
  }

  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_20))]
  private static void Director20(IntPtr cPtr) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    cobject.OnModelDetached();
  }

  /// <summary>
  /// Returns the override's decision on the given mouse state directly to native code.
  /// </summary>
  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_21))]
  private static bool Director21(IntPtr cPtr, IntPtr in_state) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    bool ret;
    ret = cobject.IsMouseTriggered(new HPS.MouseState(in_state, false));
    return ret;
  }

  /// <summary>
  /// As in Director10, Type is HPS.Type, and the override's value passes straight through.
  /// </summary>
  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_22))]
  private static HPS.Type Director22(IntPtr cPtr) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    Type ret;
    ret = cobject.Type();
    return ret;
  }

  /// <summary>
  /// The bool from the Empty override is passed back as is.
  /// </summary>
  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_23))]
  private static bool Director23(IntPtr cPtr) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    bool ret;
    ret = cobject.Empty();
    return ret;
  }

  /// <summary>
  /// Calls the Reset override; the callback returns nothing to native code.
  /// </summary>
  [MonoPInvokeCallback(typeof(AnnotationOperatorDelegate_24))]
  private static void Director24(IntPtr cPtr) {
    AnnotationOperator cobject = (AnnotationOperator)HPS.Operator.FindCachedObject(cPtr);
    cobject.Reset();
  }

  /// <summary>
  /// Supplies this class's native identifier to the base type.
  /// </summary>
  protected internal override IntPtr GetNonDirectorClassID() {
    IntPtr ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_nondirector_classid();
    return ret;
  }

  /// <summary>
  /// Calls from a plain instance go to the plain entry point, and calls from a subclass, such as a
  /// base call inside an override, go to the Explicit one. A pending error is raised afterward.
  /// </summary>
  public override void OnViewAttached(HPS.View in_attached_view) {
    if (GetType() == typeof(AnnotationOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_OnViewAttached(cptr, HPS.Object.getCPtr(in_attached_view, false));
    else
      HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_ExplicitOnViewAttached(cptr, HPS.Object.getCPtr(in_attached_view, false));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Uses the same dispatch split as OnViewAttached.
  /// </summary>
  public override void OnViewDetached(HPS.View in_detached_view) {
    if (GetType() == typeof(AnnotationOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_OnViewDetached(cptr, HPS.Object.getCPtr(in_detached_view, false));
    else
      HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_ExplicitOnViewDetached(cptr, HPS.Object.getCPtr(in_detached_view, false));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Returns the native handler's result. The exception check runs before the result is returned,
  /// so a native error surfaces instead of a value.
  /// </summary>
  public override bool OnMouseDown(HPS.MouseState in_state) {
    bool ret;
    if (GetType() == typeof(AnnotationOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_OnMouseDown(cptr, HPS.Object.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_ExplicitOnMouseDown(cptr, HPS.Object.getCPtr(in_state, false));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// Uses the same dispatch split and error check as OnMouseDown.
  /// </summary>
  public override bool OnMouseMove(HPS.MouseState in_state) {
    bool ret;
    if (GetType() == typeof(AnnotationOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_OnMouseMove(cptr, HPS.Object.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_ExplicitOnMouseMove(cptr, HPS.Object.getCPtr(in_state, false));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// Uses the same dispatch split, applied to touch input.
  /// </summary>
  public override bool OnTouchDown(HPS.TouchState in_state) {
    bool ret;
    if (GetType() == typeof(AnnotationOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_OnTouchDown(cptr, HPS.Object.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_ExplicitOnTouchDown(cptr, HPS.Object.getCPtr(in_state, false));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// Uses the same dispatch split, applied to touch release.
  /// </summary>
  public override bool OnTouchUp(HPS.TouchState in_state) {
    bool ret;
    if (GetType() == typeof(AnnotationOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_OnTouchUp(cptr, HPS.Object.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_ExplicitOnTouchUp(cptr, HPS.Object.getCPtr(in_state, false));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// Uses the same dispatch split, applied to touch movement.
  /// </summary>
  public override bool OnTouchMove(HPS.TouchState in_state) {
    bool ret;
    if (GetType() == typeof(AnnotationOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_OnTouchMove(cptr, HPS.Object.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_ExplicitOnTouchMove(cptr, HPS.Object.getCPtr(in_state, false));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// Uses the same dispatch split, applied to keyboard input.
  /// </summary>
  public override bool OnKeyDown(HPS.KeyboardState in_state) {
    bool ret;
    if (GetType() == typeof(AnnotationOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_OnKeyDown(cptr, HPS.Object.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_ExplicitOnKeyDown(cptr, HPS.Object.getCPtr(in_state, false));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// The managed string is passed directly. The two paths differ only in the native entry point.
  /// </summary>
  public override bool OnTextInput(string in_text) {
    bool ret;
    if (GetType() == typeof(AnnotationOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_OnTextInput(cptr, in_text);
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_ExplicitOnTextInput(cptr, in_text);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// Not virtual, so there is a single native entry point and no Explicit variant. The shape string
  /// is forwarded as given.
  /// </summary>
  public void SetBackgroundShape(string in_shape) {
    HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_SetBackgroundShape(cptr, in_shape);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Reads the shape through an owned InternalString and disposes it before any pending error is
  /// thrown, so the native string is always released.
  /// </summary>
  public string GetBackgroundShape() {
    string ret;
    IntPtr ptr_ret;
    HPS_pinvoke_hps_sprk_ops.HPS_AnnotationOperator_GetBackgroundShape(cptr, out ptr_ret);
    InternalString istr_ret = new InternalString(ptr_ret, true);
    ret = istr_ret.ToString();
    istr_ret.Dispose();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

}
}
