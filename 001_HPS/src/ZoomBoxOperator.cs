/*
 * Wraps a native zoom-box operator, a kind of ConstructRectangleOperator, in a managed object that
 * holds two native handles and forwards its work through platform-invoke entry points. Each public
 * constructor creates the native object, stores the owning handle in sptr and the handle used for
 * calls in cptr, then runs DirectorConnect. When a subclass overrides any of the 25 virtual
 * members, DirectorConnect gives native code one delegate per override. Native code then calls the
 * static DirectorN methods, which find the managed object by its native pointer and invoke the
 * override. Every native call is followed by a check that rethrows a pending native exception in
 * managed code.
 */
namespace HPS { using System;using HPS;
public class ZoomBoxOperator : ConstructRectangleOperator {
  /// <summary>
  /// Callback delegates handed to native code, one per virtual member, where index N pairs with
  /// DirectorN and methodTypesN. They are held in instance fields so they stay reachable, and are
  /// not collected, for as long as this object lives. Each stays null unless a subclass overrides
  /// the matching member.
  /// </summary>
  ZoomBoxOperator.ZoomBoxOperatorDelegate_0 hpsDelegate0;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_1 hpsDelegate1;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_2 hpsDelegate2;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_3 hpsDelegate3;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_4 hpsDelegate4;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_5 hpsDelegate5;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_6 hpsDelegate6;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_7 hpsDelegate7;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_8 hpsDelegate8;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_9 hpsDelegate9;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_10 hpsDelegate10;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_11 hpsDelegate11;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_12 hpsDelegate12;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_13 hpsDelegate13;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_14 hpsDelegate14;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_15 hpsDelegate15;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_16 hpsDelegate16;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_17 hpsDelegate17;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_18 hpsDelegate18;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_19 hpsDelegate19;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_20 hpsDelegate20;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_21 hpsDelegate21;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_22 hpsDelegate22;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_23 hpsDelegate23;
  ZoomBoxOperator.ZoomBoxOperatorDelegate_24 hpsDelegate24;
  /// <summary>
  /// Takes over an existing native pointer, and cMemoryOwn decides whether Dispose deletes it. The
  /// public constructors pass zero and false here, then fill in both handles and ownership
  /// themselves.
  /// </summary>
  internal ZoomBoxOperator(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {}
  /// <summary>
  /// Releases the native object through the owning handle sptr, not cptr. It then zeroes sptr, so a
  /// second call finds a zero handle and does nothing.
  /// </summary>
  protected internal override void deleteCptr()
  {
    if (sptr.Handle != IntPtr.Zero) {
        HPS_pinvoke_hps_sprk_ops.HPS_ZoomBoxOperator_delete(sptr);
      sptr = new global::System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero);
    }
  }
  /// <summary>
  /// If Dispose was never called, the finalizer runs it, so the native object is still released
  /// when the owner does not dispose.
  /// </summary>
  ~ZoomBoxOperator() {
    Dispose();
  }
  public override void Dispose() {
    // The lock makes overlapping Dispose calls on the same object, such as an explicit call and
    // the finalizer, run one at a time.
    lock(this) {
      if (cptr.Handle != IntPtr.Zero) {
        // The flag is cleared before deleting, so a later or reentrant Dispose sees no ownership
        // and cannot delete the native object twice. A wrapper built with cMemOwn false, a
        // borrowed pointer, only drops its handle.
        if (cMemOwn) {
          cMemOwn = false;
          deleteCptr();
        }
        // cptr is zeroed whether or not the object was owned, so later native calls through this
        // wrapper pass a null handle.
        cptr = new global::System.Runtime.InteropServices.HandleRef(null, IntPtr.Zero);
      }
      // Suppressing finalization after explicit disposal stops the finalizer from running Dispose
      // again. The base class then releases its own state.
      global::System.GC.SuppressFinalize(this);
      base.Dispose();
    }
  }  public ZoomBoxOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger) : this(IntPtr.Zero, false) {
    IntPtr tmp_swigSPtr = HPS_pinvoke_hps_sprk_ops.HPS_ZoomBoxOperator_ZoomBoxOperator_0_0(ref in_mouse_trigger, ref in_modifier_trigger, true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    // cptr is obtained from the returned owning pointer. Method calls go through cptr while
    // deleteCptr releases sptr, so both must be set before the object is used.
    IntPtr tmp = HPS_pinvoke_hps_sprk_ops.HPS_ZoomBoxOperator_rentalPtrGet(tmp_swigSPtr);
    cptr = new global::System.Runtime.InteropServices.HandleRef(this, tmp);
    sptr = new global::System.Runtime.InteropServices.HandleRef(this, tmp_swigSPtr);
    // Ownership is set only once both handles exist; from here on, Dispose deletes the native
    // object.
    cMemOwn = true;
    // This must follow the handle assignments, because registration passes cptr to native code.
    DirectorConnect();
// Registering callbacks can itself leave a native exception pending, so the check is repeated.
if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Same sequence as the two-trigger constructor, passing only the mouse trigger to the native
  /// constructor.
  /// </summary>
  public ZoomBoxOperator(MouseButtons in_mouse_trigger) : this(IntPtr.Zero, false) {
    IntPtr tmp_swigSPtr = HPS_pinvoke_hps_sprk_ops.HPS_ZoomBoxOperator_ZoomBoxOperator_0_1(ref in_mouse_trigger, true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    IntPtr tmp = HPS_pinvoke_hps_sprk_ops.HPS_ZoomBoxOperator_rentalPtrGet(tmp_swigSPtr);
    cptr = new global::System.Runtime.InteropServices.HandleRef(this, tmp);
    sptr = new global::System.Runtime.InteropServices.HandleRef(this, tmp_swigSPtr);
    cMemOwn = true;
    DirectorConnect();
if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Parameterless form of the same create, check, store, own, connect sequence.
  /// </summary>
  public ZoomBoxOperator() : this(IntPtr.Zero, false) {
    IntPtr tmp_swigSPtr = HPS_pinvoke_hps_sprk_ops.HPS_ZoomBoxOperator_ZoomBoxOperator_0_2(true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    IntPtr tmp = HPS_pinvoke_hps_sprk_ops.HPS_ZoomBoxOperator_rentalPtrGet(tmp_swigSPtr);
    cptr = new global::System.Runtime.InteropServices.HandleRef(this, tmp);
    sptr = new global::System.Runtime.InteropServices.HandleRef(this, tmp_swigSPtr);
    cMemOwn = true;
    DirectorConnect();
if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Builds a new native object copied from another operator's native object. A null source returns
  /// early, leaving a wrapper with zero handles, no ownership and no callbacks registered.
  /// </summary>
  public ZoomBoxOperator(ZoomBoxOperator in_that) : this(IntPtr.Zero, false) {
    if (in_that == null) return;
    // The source's pointer is passed with ownership false, so the source keeps owning its own
    // native object.
    IntPtr tmp_swigSPtr = HPS_pinvoke_hps_sprk_ops.HPS_ZoomBoxOperator_ZoomBoxOperator_1(Object.getCPtr(in_that, false), true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    IntPtr tmp = HPS_pinvoke_hps_sprk_ops.HPS_ZoomBoxOperator_rentalPtrGet(tmp_swigSPtr);
    cptr = new global::System.Runtime.InteropServices.HandleRef(this, tmp);
    sptr = new global::System.Runtime.InteropServices.HandleRef(this, tmp_swigSPtr);
    cMemOwn = true;
    DirectorConnect();
if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// A plain ZoomBoxOperator uses the ordinary native entry, and a subclass uses the Explicit
  /// entry. A subclass override that calls base.GetName then reaches the native implementation
  /// directly. It is not routed through the registered Director0 callback back into the same
  /// override.
  /// </summary>
  public override string GetName() {
    string ret;
    IntPtr ret_str;
    if (this.GetType() == typeof(ZoomBoxOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_ZoomBoxOperator_GetName(cptr, out ret_str);
    else
      HPS_pinvoke_hps_sprk_ops.HPS_ZoomBoxOperator_ExplicitGetName(cptr, out ret_str);
    // The native string is converted and its wrapper disposed before the exception check. So the
    // wrapper is released even when an exception is then thrown.
    InternalString ret_cs_str = new InternalString(ret_str, true);
    ret = ret_cs_str.ToString();
    ret_cs_str.Dispose();
if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// Uses the same plain-type versus subclass dispatch as GetName. The MouseState is passed as a
  /// borrowed pointer, so native code reads the caller's state without taking ownership. The bool
  /// returned is whatever the native handler reports.
  /// </summary>
  public override bool OnMouseUp(MouseState in_state) {
    bool ret;
    if (this.GetType() == typeof(ZoomBoxOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_ZoomBoxOperator_OnMouseUp(cptr, Object.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_ZoomBoxOperator_ExplicitOnMouseUp(cptr, Object.getCPtr(in_state, false));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// Touch counterpart of OnMouseUp, with the same dispatch and borrowing rules.
  /// </summary>
  public override bool OnTouchUp(TouchState in_state) {
    bool ret;
    if (this.GetType() == typeof(ZoomBoxOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_ZoomBoxOperator_OnTouchUp(cptr, Object.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_ZoomBoxOperator_ExplicitOnTouchUp(cptr, Object.getCPtr(in_state, false));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// For a subclass, creates a delegate for each virtual member the subclass overrides, found by
  /// name and exact parameter types, and leaves the other fields null. RegisterCallbacks runs for
  /// every instance. For a plain ZoomBoxOperator all 25 arguments are null, so native code gets no
  /// managed callbacks.
  /// </summary>
  private void DirectorConnect() {
    if (IsUserDerived()) {
      if (DerivedClassHasMethod("GetName", methodTypes0))
      hpsDelegate0 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_0(Director0);
      if (DerivedClassHasMethod("OnMouseUp", methodTypes1))
      hpsDelegate1 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_1(Director1);
      if (DerivedClassHasMethod("OnTouchUp", methodTypes2))
      hpsDelegate2 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_2(Director2);
      if (DerivedClassHasMethod("OnViewAttached", methodTypes3))
      hpsDelegate3 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_3(Director3);
      if (DerivedClassHasMethod("OnMouseDown", methodTypes4))
      hpsDelegate4 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_4(Director4);
      if (DerivedClassHasMethod("OnMouseMove", methodTypes5))
      hpsDelegate5 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_5(Director5);
      if (DerivedClassHasMethod("OnTouchDown", methodTypes6))
      hpsDelegate6 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_6(Director6);
      if (DerivedClassHasMethod("OnTouchMove", methodTypes7))
      hpsDelegate7 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_7(Director7);
      if (DerivedClassHasMethod("ObjectType", methodTypes8))
      hpsDelegate8 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_8(Director8);
      if (DerivedClassHasMethod("Assign", methodTypes9))
      hpsDelegate9 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_9(Director9);
      if (DerivedClassHasMethod("Equals", methodTypes10))
      hpsDelegate10 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_10(Director10);
      if (DerivedClassHasMethod("OnMouseWheel", methodTypes11))
      hpsDelegate11 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_11(Director11);
      if (DerivedClassHasMethod("OnMouseEnter", methodTypes12))
      hpsDelegate12 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_12(Director12);
      if (DerivedClassHasMethod("OnMouseLeave", methodTypes13))
      hpsDelegate13 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_13(Director13);
      if (DerivedClassHasMethod("OnKeyDown", methodTypes14))
      hpsDelegate14 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_14(Director14);
      if (DerivedClassHasMethod("OnKeyUp", methodTypes15))
      hpsDelegate15 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_15(Director15);
      if (DerivedClassHasMethod("OnTextInput", methodTypes16))
      hpsDelegate16 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_16(Director16);
      if (DerivedClassHasMethod("OnTimerTick", methodTypes17))
      hpsDelegate17 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_17(Director17);
      if (DerivedClassHasMethod("OnViewDetached", methodTypes18))
      hpsDelegate18 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_18(Director18);
      if (DerivedClassHasMethod("OnModelAttached", methodTypes19))
      hpsDelegate19 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_19(Director19);
      if (DerivedClassHasMethod("OnModelDetached", methodTypes20))
      hpsDelegate20 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_20(Director20);
      if (DerivedClassHasMethod("IsMouseTriggered", methodTypes21))
      hpsDelegate21 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_21(Director21);
      if (DerivedClassHasMethod("Type", methodTypes22))
      hpsDelegate22 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_22(Director22);
      if (DerivedClassHasMethod("Empty", methodTypes23))
      hpsDelegate23 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_23(Director23);
      if (DerivedClassHasMethod("Reset", methodTypes24))
      hpsDelegate24 = new ZoomBoxOperator.ZoomBoxOperatorDelegate_24(Director24);
      // The cache-removal callback is registered only for subclasses. They are the only instances
      // that hand native code delegates, and those delegates find their object through
      // Operator.FindCachedObject.
      HPS_pinvoke_hps_sprk_ops.HPS_ZoomBoxOperator_RegisterCacheCallback(removeCacheItemDelegate);
    }
    // Delegates are passed in fixed order from 0 to 24. Each position must match the native slot
    // for the same member, so reordering would send a callback to the wrong override.
    HPS_pinvoke_hps_sprk_ops.HPS_ZoomBoxOperator_RegisterCallbacks(cptr, hpsDelegate0, hpsDelegate1, hpsDelegate2, hpsDelegate3, hpsDelegate4, hpsDelegate5, hpsDelegate6, hpsDelegate7, hpsDelegate8, hpsDelegate9, hpsDelegate10, hpsDelegate11, hpsDelegate12, hpsDelegate13, hpsDelegate14, hpsDelegate15, hpsDelegate16, hpsDelegate17, hpsDelegate18, hpsDelegate19, hpsDelegate20, hpsDelegate21, hpsDelegate22, hpsDelegate23, hpsDelegate24);
  }

  /// <summary>
  /// Static, so this delegate is shared by every instance and stays reachable as long as the class
  /// is loaded.
  /// </summary>
  static private global::HPS.Operator.RemoveCacheItemDelegate removeCacheItemDelegate = new global::HPS.Operator.RemoveCacheItemDelegate(global::HPS.Operator.RemoveCachedObject);

  /// <summary>
  /// Parameter type lists for the reflection lookup in DerivedClassHasMethod, where index N matches
  /// member N. An empty array selects the overload with no parameters.
  /// </summary>
  static private global::System.Type[] methodTypes0 = new global::System.Type[] {  };

  public delegate int ZoomBoxOperatorDelegate_0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str);
  /// <summary>
  /// Native code calls this to copy a subclass's GetName result into a caller-provided buffer of
  /// ret_maxsize bytes. The name is encoded as UTF-8 and at most ret_maxsize bytes are copied. No
  /// terminating zero is written, so the caller relies on the returned count. For example, a
  /// 12-byte name with ret_maxsize 8 copies 8 bytes and returns 8; with ret_maxsize 64 it copies
  /// and returns 12.
  /// </summary>
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_0))]
  static private int Director0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str) {
    // Maps the native pointer back to the managed object cached for it. The cast requires that
    // object to be a ZoomBoxOperator or a subclass.
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    string rtn = obj.GetName();
    byte[] rtn_marshal_to_cs = global::System.Text.Encoding.UTF8.GetBytes(rtn);
    int copy_count =	global::System.Math.Min(rtn_marshal_to_cs.Length, ret_maxsize);
    global::System.Runtime.InteropServices.Marshal.Copy(rtn_marshal_to_cs, 0, ret_str, copy_count);
    return copy_count;
  }

  static private global::System.Type[] methodTypes1 = new global::System.Type[] { typeof(MouseState) };

  public delegate bool ZoomBoxOperatorDelegate_1(IntPtr cPtr, IntPtr in_state);
  /// <summary>
  /// The native MouseState is wrapped with ownership false, so the temporary wrapper never frees
  /// the caller's state. The override's bool goes straight back to native code.
  /// </summary>
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_1))]
  static private bool Director1(IntPtr cPtr, IntPtr in_state) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    bool rtn = obj.OnMouseUp(new MouseState(in_state, false));
    return rtn;
  }

  static private global::System.Type[] methodTypes2 = new global::System.Type[] { typeof(TouchState) };

  public delegate bool ZoomBoxOperatorDelegate_2(IntPtr cPtr, IntPtr in_state);
  /// <summary>
  /// Touch-up callback, which borrows the native TouchState the same way.
  /// </summary>
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_2))]
  static private bool Director2(IntPtr cPtr, IntPtr in_state) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    bool rtn = obj.OnTouchUp(new TouchState(in_state, false));
    return rtn;
  }

  static private global::System.Type[] methodTypes3 = new global::System.Type[] { typeof(View) };

  public delegate void ZoomBoxOperatorDelegate_3(IntPtr cPtr, IntPtr in_attached_view);
  /// <summary>
  /// Wraps the native view without ownership and only notifies the override; nothing is returned.
  /// </summary>
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_3))]
  static private void Director3(IntPtr cPtr, IntPtr in_attached_view) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    obj.OnViewAttached(new View(in_attached_view, false));
  }

  static private global::System.Type[] methodTypes4 = new global::System.Type[] { typeof(MouseState) };

  public delegate bool ZoomBoxOperatorDelegate_4(IntPtr cPtr, IntPtr in_state);
  /// <summary>
  /// Mouse-down callback, with a borrowed MouseState and the override's bool returned unchanged.
  /// </summary>
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_4))]
  static private bool Director4(IntPtr cPtr, IntPtr in_state) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    bool rtn = obj.OnMouseDown(new MouseState(in_state, false));
    return rtn;
  }

  static private global::System.Type[] methodTypes5 = new global::System.Type[] { typeof(MouseState) };

  public delegate bool ZoomBoxOperatorDelegate_5(IntPtr cPtr, IntPtr in_state);
  /// <summary>
  /// Mouse-move callback, following the same borrowing rule.
  /// </summary>
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_5))]
  static private bool Director5(IntPtr cPtr, IntPtr in_state) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    bool rtn = obj.OnMouseMove(new MouseState(in_state, false));
    return rtn;
  }

  static private global::System.Type[] methodTypes6 = new global::System.Type[] { typeof(TouchState) };

  public delegate bool ZoomBoxOperatorDelegate_6(IntPtr cPtr, IntPtr in_state);
  /// <summary>
  /// Touch-down and touch-move callbacks follow the touch-up pattern.
  /// </summary>
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_6))]
  static private bool Director6(IntPtr cPtr, IntPtr in_state) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    bool rtn = obj.OnTouchDown(new TouchState(in_state, false));
    return rtn;
  }

  static private global::System.Type[] methodTypes7 = new global::System.Type[] { typeof(TouchState) };

  public delegate bool ZoomBoxOperatorDelegate_7(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_7))]
  static private bool Director7(IntPtr cPtr, IntPtr in_state) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    bool rtn = obj.OnTouchMove(new TouchState(in_state, false));
    return rtn;
  }

  static private global::System.Type[] methodTypes8 = new global::System.Type[] {  };

  public delegate Type ZoomBoxOperatorDelegate_8(IntPtr cPtr);
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_8))]
  static private Type Director8(IntPtr cPtr) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    Type rtn = obj.ObjectType();
    return rtn;
  }

  static private global::System.Type[] methodTypes9 = new global::System.Type[] { typeof(Operator) };

  public delegate void ZoomBoxOperatorDelegate_9(IntPtr cPtr, IntPtr in_that);
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_9))]
  static private void Director9(IntPtr cPtr, IntPtr in_that) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    obj.Assign(new Operator(in_that, false));
  }

  static private global::System.Type[] methodTypes10 = new global::System.Type[] { typeof(Operator) };

  public delegate bool ZoomBoxOperatorDelegate_10(IntPtr cPtr, IntPtr in_that);
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_10))]
  static private bool Director10(IntPtr cPtr, IntPtr in_that) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    bool rtn = obj.Equals(new Operator(in_that, false));
    return rtn;
  }

  static private global::System.Type[] methodTypes11 = new global::System.Type[] { typeof(MouseState) };

  public delegate bool ZoomBoxOperatorDelegate_11(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_11))]
  static private bool Director11(IntPtr cPtr, IntPtr in_state) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    bool rtn = obj.OnMouseWheel(new MouseState(in_state, false));
    return rtn;
  }

  static private global::System.Type[] methodTypes12 = new global::System.Type[] { typeof(MouseState) };

  public delegate bool ZoomBoxOperatorDelegate_12(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_12))]
  static private bool Director12(IntPtr cPtr, IntPtr in_state) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    bool rtn = obj.OnMouseEnter(new MouseState(in_state, false));
    return rtn;
  }

  static private global::System.Type[] methodTypes13 = new global::System.Type[] { typeof(MouseState) };

  public delegate bool ZoomBoxOperatorDelegate_13(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_13))]
  static private bool Director13(IntPtr cPtr, IntPtr in_state) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    bool rtn = obj.OnMouseLeave(new MouseState(in_state, false));
    return rtn;
  }

  static private global::System.Type[] methodTypes14 = new global::System.Type[] { typeof(KeyboardState) };

  public delegate bool ZoomBoxOperatorDelegate_14(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_14))]
  static private bool Director14(IntPtr cPtr, IntPtr in_state) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    bool rtn = obj.OnKeyDown(new KeyboardState(in_state, false));
    return rtn;
  }

  static private global::System.Type[] methodTypes15 = new global::System.Type[] { typeof(KeyboardState) };

  public delegate bool ZoomBoxOperatorDelegate_15(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_15))]
  static private bool Director15(IntPtr cPtr, IntPtr in_state) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    bool rtn = obj.OnKeyUp(new KeyboardState(in_state, false));
    return rtn;
  }

  static private global::System.Type[] methodTypes16 = new global::System.Type[] { typeof(string) };

  public delegate bool ZoomBoxOperatorDelegate_16(IntPtr cPtr, string in_text);
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_16))]
  static private bool Director16(IntPtr cPtr, string in_text) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    bool rtn = obj.OnTextInput(in_text);
    return rtn;
  }

  static private global::System.Type[] methodTypes17 = new global::System.Type[] { typeof(TimerTickEvent) };

  public delegate bool ZoomBoxOperatorDelegate_17(IntPtr cPtr, IntPtr in_event);
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_17))]
  static private bool Director17(IntPtr cPtr, IntPtr in_event) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    bool rtn = obj.OnTimerTick(new TimerTickEvent(in_event, false));
    return rtn;
  }

  static private global::System.Type[] methodTypes18 = new global::System.Type[] { typeof(View) };

  public delegate void ZoomBoxOperatorDelegate_18(IntPtr cPtr, IntPtr in_detached_view);
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_18))]
  static private void Director18(IntPtr cPtr, IntPtr in_detached_view) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    obj.OnViewDetached(new View(in_detached_view, false));
  }

  static private global::System.Type[] methodTypes19 = new global::System.Type[] {  };

  public delegate void ZoomBoxOperatorDelegate_19(IntPtr cPtr);
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_19))]
  static private void Director19(IntPtr cPtr) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    obj.OnModelAttached();
  }

  static private global::System.Type[] methodTypes20 = new global::System.Type[] {  };

  public delegate void ZoomBoxOperatorDelegate_20(IntPtr cPtr);
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_20))]
  static private void Director20(IntPtr cPtr) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    obj.OnModelDetached();
  }

  static private global::System.Type[] methodTypes21 = new global::System.Type[] { typeof(MouseState) };

  public delegate bool ZoomBoxOperatorDelegate_21(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_21))]
  static private bool Director21(IntPtr cPtr, IntPtr in_state) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    bool rtn = obj.IsMouseTriggered(new MouseState(in_state, false));
    return rtn;
  }

  static private global::System.Type[] methodTypes22 = new global::System.Type[] {  };

  public delegate Type ZoomBoxOperatorDelegate_22(IntPtr cPtr);
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_22))]
  static private Type Director22(IntPtr cPtr) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    Type rtn = obj.Type();
    return rtn;
  }

  static private global::System.Type[] methodTypes23 = new global::System.Type[] {  };

  public delegate bool ZoomBoxOperatorDelegate_23(IntPtr cPtr);
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_23))]
  static private bool Director23(IntPtr cPtr) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    bool rtn = obj.Empty();
    return rtn;
  }

  static private global::System.Type[] methodTypes24 = new global::System.Type[] {  };

  public delegate void ZoomBoxOperatorDelegate_24(IntPtr cPtr);
  [MonoPInvokeCallback(typeof(ZoomBoxOperatorDelegate_24))]
  static private void Director24(IntPtr cPtr) {
    ZoomBoxOperator obj = (ZoomBoxOperator)Operator.FindCachedObject(cPtr);
    obj.Reset();
  }

  /// <summary>
  /// Returns the identifier that the native library reports for the plain ZoomBoxOperator class.
  /// </summary>
  override protected internal IntPtr GetNonDirectorClassID() { return HPS_pinvoke_hps_sprk_ops.HPS_ZoomBoxOperator_nondirector_classid(); }

  /// <summary>
  /// True only for strict subclasses. A plain ZoomBoxOperator gives false, so DirectorConnect
  /// creates no delegates for it.
  /// </summary>
  override protected bool IsUserDerived() {
    return this.GetType().IsSubclassOf(typeof(ZoomBoxOperator));
  }

  /// <summary>
  /// Looks up an instance method by name and exact parameter types, public or not, on the runtime
  /// type, inherited members included. It reports true only when the method is declared by a strict
  /// subclass. For example, a subclass overriding OnMouseUp gives true. For OnKeyDown, which it
  /// does not override, the method found is declared by ZoomBoxOperator or an ancestor, giving
  /// false.
  /// </summary>
  override protected bool DerivedClassHasMethod(string methodName, global::System.Type[] methodTypes) {
    var method = this.GetType().GetMethod(methodName
	, global::System.Reflection.BindingFlags.Instance
	| global::System.Reflection.BindingFlags.NonPublic
	| global::System.Reflection.BindingFlags.Public, null, methodTypes, null );
    return method.DeclaringType.IsSubclassOf(typeof(ZoomBoxOperator));
  }
}
}
