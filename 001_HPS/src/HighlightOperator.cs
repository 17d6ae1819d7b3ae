/*
 * Wraps a native highlight operator in a managed SelectOperator subclass: calls go to native code
 * through P/Invoke, and managed subclasses can override its virtual methods. Each public
 * constructor creates the native object and takes cptr from the returned sptr through
 * rentalPtrGet. It then takes ownership and calls DirectorConnect. DirectorConnect uses reflection
 * to find which virtual methods a subclass overrides and registers a delegate for each one. Native
 * code can then call static Director methods, which find the managed object in the Operator cache
 * and invoke the override. After each native call the pending-exception flag is checked and
 * rethrown in managed code.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Reflection;

namespace HPS {
public class HighlightOperator : SelectOperator {
  /// <summary>
  /// Each field holds the delegate registered for one virtual method, numbered as in
  /// DirectorConnect and the Director methods, and stays null when no subclass override exists. As
  /// instance fields they stay reachable while this object lives. Native code holds only function
  /// pointers to them, and the garbage collector cannot see those.
  /// </summary>
  private HighlightOperatorDelegate_0 hpsDelegate0;
  private HighlightOperatorDelegate_1 hpsDelegate1;
  private HighlightOperatorDelegate_2 hpsDelegate2;
  private HighlightOperatorDelegate_3 hpsDelegate3;
  private HighlightOperatorDelegate_4 hpsDelegate4;
  private HighlightOperatorDelegate_5 hpsDelegate5;
  private HighlightOperatorDelegate_6 hpsDelegate6;
  private HighlightOperatorDelegate_7 hpsDelegate7;
  private HighlightOperatorDelegate_8 hpsDelegate8;
  private HighlightOperatorDelegate_9 hpsDelegate9;
  private HighlightOperatorDelegate_10 hpsDelegate10;
  private HighlightOperatorDelegate_11 hpsDelegate11;
  private HighlightOperatorDelegate_12 hpsDelegate12;
  private HighlightOperatorDelegate_13 hpsDelegate13;
  private HighlightOperatorDelegate_14 hpsDelegate14;
  private HighlightOperatorDelegate_15 hpsDelegate15;
  private HighlightOperatorDelegate_16 hpsDelegate16;
  private HighlightOperatorDelegate_17 hpsDelegate17;
  private HighlightOperatorDelegate_18 hpsDelegate18;
  private HighlightOperatorDelegate_19 hpsDelegate19;
  private HighlightOperatorDelegate_20 hpsDelegate20;
  private HighlightOperatorDelegate_21 hpsDelegate21;
  private HighlightOperatorDelegate_22 hpsDelegate22;
  private HighlightOperatorDelegate_23 hpsDelegate23;
  private HighlightOperatorDelegate_24 hpsDelegate24;

  /// <summary>
  /// Wraps an existing native pointer without creating anything, and cMemoryOwn tells Dispose
  /// whether to delete it. The public constructors chain here with IntPtr.Zero and false, then set
  /// the handles and ownership themselves.
  /// </summary>
  internal HighlightOperator(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {
  }
  /// <summary>
  /// Deletes the native object through sptr rather than cptr, then zeroes sptr so a second call
  /// does nothing.
  /// </summary>
  protected internal override void deleteCptr() {
      if (this.sptr.Handle != IntPtr.Zero) {
          HPS_pinvoke_hps_sprk_ops.HPS_HighlightOperator_delete(this.sptr);
          this.sptr = new HandleRef(null, IntPtr.Zero);
      }
  }
  /// <summary>
  /// Runs Dispose so that a wrapper never disposed explicitly still releases a native object it
  /// owns.
  /// </summary>
  ~HighlightOperator() {
      this.Dispose();
  }
  public override void Dispose() {
    // The lock serializes concurrent Dispose calls on the same instance.
    lock(this) {
      if(this.cptr.Handle != IntPtr.Zero) {
        if (this.cMemOwn) {
            // Ownership is cleared before deleting, so a repeated or re-entrant Dispose sees
            // cMemOwn false and never deletes the same native object twice.
            this.cMemOwn = false;
          this.deleteCptr();
        }
        // cptr is zeroed even when this wrapper did not own it, so a borrowed pointer is dropped
        // without being deleted.
        this.cptr = new HandleRef(null, IntPtr.Zero);
      }
      // Finalization is suppressed once the handles are zero, and base.Dispose runs inside the
      // same lock.
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  /// <summary>
  /// Builds a native operator triggered by the given mouse button and modifier keys, which are
  /// passed by reference to the native constructor.
  /// </summary>
  public HighlightOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger) : this(IntPtr.Zero, false) {

    // The pending check runs before sptr_nowned is used, so a failed native construction throws
    // before any handle is stored or ownership taken.
    IntPtr sptr_nowned = HPS_pinvoke_hps_sprk_ops.HPS_HighlightOperator_HighlightOperator_0_0(ref in_mouse_trigger, ref in_modifier_trigger, true);
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    // Every instance call below uses cptr, which is derived from sptr_nowned. sptr keeps the
    // original pointer, which deleteCptr later hands to the native delete.
    IntPtr cPtr = HPS_pinvoke_hps_sprk_ops.HPS_HighlightOperator_rentalPtrGet(sptr_nowned);
      cptr = new HandleRef(this, cPtr);
      sptr = new HandleRef(this, sptr_nowned);
    // Ownership is set only after both handles are assigned, so Dispose never tries to delete
    // through a half-initialized wrapper.
    this.cMemOwn = true;
    // Callback registration passes cptr, so it must follow the handle assignment. The second
    // pending check surfaces errors raised during registration.
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Same sequence as the constructor above, with only the mouse trigger passed to the native
  /// constructor.
  /// </summary>
  public HighlightOperator(MouseButtons in_mouse_trigger) : this(IntPtr.Zero, false) {

    IntPtr sptr_nowned = HPS_pinvoke_hps_sprk_ops.HPS_HighlightOperator_HighlightOperator_0_1(ref in_mouse_trigger, true);
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    IntPtr cPtr = HPS_pinvoke_hps_sprk_ops.HPS_HighlightOperator_rentalPtrGet(sptr_nowned);
      cptr = new HandleRef(this, cPtr);
      sptr = new HandleRef(this, sptr_nowned);
    this.cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Same sequence, using the native constructor that takes no trigger arguments.
  /// </summary>
  public HighlightOperator() : this(IntPtr.Zero, false) {

    IntPtr sptr_nowned = HPS_pinvoke_hps_sprk_ops.HPS_HighlightOperator_HighlightOperator_0_2(true);
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    IntPtr cPtr = HPS_pinvoke_hps_sprk_ops.HPS_HighlightOperator_rentalPtrGet(sptr_nowned);
      cptr = new HandleRef(this, cPtr);
      sptr = new HandleRef(this, sptr_nowned);
    this.cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Copies in_that into a new native object. A null argument returns early, leaving both handles
  /// zero and cMemOwn false, so the wrapper owns nothing and Dispose deletes nothing.
  /// </summary>
  public HighlightOperator(HighlightOperator in_that) : this(IntPtr.Zero, false) {
    if (in_that == null)
      return;

    IntPtr sptr_nowned = HPS_pinvoke_hps_sprk_ops.HPS_HighlightOperator_HighlightOperator_1(Object.getCPtr(in_that, false), true);
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    IntPtr cPtr = HPS_pinvoke_hps_sprk_ops.HPS_HighlightOperator_rentalPtrGet(sptr_nowned);
      cptr = new HandleRef(this, cPtr);
      sptr = new HandleRef(this, sptr_nowned);
    this.cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Plain HighlightOperator instances call the ordinary native entry point, and subclass instances
  /// call the Explicit one. A subclass's overrides are reachable from native code through the
  /// Director callbacks, so this split is how a subclass calling base.GetName() reaches the native
  /// implementation.
  /// </summary>
  public override string GetName() {
    string ret;
    IntPtr unmanagedString;
    if (this.GetType() == typeof(HighlightOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_HighlightOperator_GetName(cptr, out unmanagedString);
    else
      HPS_pinvoke_hps_sprk_ops.HPS_HighlightOperator_ExplicitGetName(cptr, out unmanagedString);
    // The native string is wrapped, copied into a managed string and disposed before the pending
    // check, so the wrapper is released even when an exception is then thrown.
    InternalString is1 = new InternalString(unmanagedString, true);
    ret = is1.ToString();
    is1.Dispose();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// Uses the same exact-type split as GetName. in_state's native pointer is passed, and the native
  /// result is returned after the pending check.
  /// </summary>
  public override bool OnMouseDown(MouseState in_state) {
    bool ret;
    if (this.GetType() == typeof(HighlightOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_HighlightOperator_OnMouseDown(cptr, Object.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_HighlightOperator_ExplicitOnMouseDown(cptr, Object.getCPtr(in_state, false));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// Touch counterpart of OnMouseDown, with the same exact-type split between the plain and
  /// Explicit entry points.
  /// </summary>
  public override bool OnTouchDown(TouchState in_state) {
    bool ret;
    if (this.GetType() == typeof(HighlightOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_HighlightOperator_OnTouchDown(cptr, Object.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_HighlightOperator_ExplicitOnTouchDown(cptr, Object.getCPtr(in_state, false));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// Sends the kit's native pointer to the native operator. No managed reference to in_options is
  /// kept here.
  /// </summary>
  public void SetHighlightOptions(HighlightOptionsKit in_options) {
    HPS_pinvoke_hps_sprk_ops.HPS_HighlightOperator_SetHighlightOptions(cptr, Object.getCPtr(in_options, false));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// The returned kit is built with true, the same ownership flag this class's internal constructor
  /// takes, so the caller's kit owns the native object the call returned.
  /// </summary>
  public HighlightOptionsKit GetHighlightOptions() {
    HighlightOptionsKit ret = new HighlightOptionsKit(HPS_pinvoke_hps_sprk_ops.HPS_HighlightOperator_GetHighlightOptions(cptr), true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// For a user subclass, each of the 25 checks below pairs a method name with the parameter array
  /// of the same index. A delegate is created only when the subclass itself declares that method,
  /// so native code calls back into managed code only for methods actually overridden.
  /// </summary>
  private void DirectorConnect() {
    if (this.IsUserDerived()) {
      if (this.DerivedClassHasMethod("GetName", methodTypes0))
        hpsDelegate0 = new HighlightOperatorDelegate_0(Director0);
      if (this.DerivedClassHasMethod("OnMouseDown", methodTypes1))
        hpsDelegate1 = new HighlightOperatorDelegate_1(Director1);
      if (this.DerivedClassHasMethod("OnTouchDown", methodTypes2))
        hpsDelegate2 = new HighlightOperatorDelegate_2(Director2);
      if (this.DerivedClassHasMethod("ObjectType", methodTypes3))
        hpsDelegate3 = new HighlightOperatorDelegate_3(Director3);
      if (this.DerivedClassHasMethod("Assign", methodTypes4))
        hpsDelegate4 = new HighlightOperatorDelegate_4(Director4);
      if (this.DerivedClassHasMethod("Equals", methodTypes5))
        hpsDelegate5 = new HighlightOperatorDelegate_5(Director5);
      if (this.DerivedClassHasMethod("OnMouseUp", methodTypes6))
        hpsDelegate6 = new HighlightOperatorDelegate_6(Director6);
      if (this.DerivedClassHasMethod("OnMouseMove", methodTypes7))
        hpsDelegate7 = new HighlightOperatorDelegate_7(Director7);
      if (this.DerivedClassHasMethod("OnMouseWheel", methodTypes8))
        hpsDelegate8 = new HighlightOperatorDelegate_8(Director8);
      if (this.DerivedClassHasMethod("OnMouseEnter", methodTypes9))
        hpsDelegate9 = new HighlightOperatorDelegate_9(Director9);
      if (this.DerivedClassHasMethod("OnMouseLeave", methodTypes10))
        hpsDelegate10 = new HighlightOperatorDelegate_10(Director10);
      if (this.DerivedClassHasMethod("OnTouchUp", methodTypes11))
        hpsDelegate11 = new HighlightOperatorDelegate_11(Director11);
      if (this.DerivedClassHasMethod("OnTouchMove", methodTypes12))
        hpsDelegate12 = new HighlightOperatorDelegate_12(Director12);
      if (this.DerivedClassHasMethod("OnKeyDown", methodTypes13))
        hpsDelegate13 = new HighlightOperatorDelegate_13(Director13);
      if (this.DerivedClassHasMethod("OnKeyUp", methodTypes14))
        hpsDelegate14 = new HighlightOperatorDelegate_14(Director14);
      if (this.DerivedClassHasMethod("OnTextInput", methodTypes15))
        hpsDelegate15 = new HighlightOperatorDelegate_15(Director15);
      if (this.DerivedClassHasMethod("OnTimerTick", methodTypes16))
        hpsDelegate16 = new HighlightOperatorDelegate_16(Director16);
      if (this.DerivedClassHasMethod("OnViewAttached", methodTypes17))
        hpsDelegate17 = new HighlightOperatorDelegate_17(Director17);
      if (this.DerivedClassHasMethod("OnViewDetached", methodTypes18))
        hpsDelegate18 = new HighlightOperatorDelegate_18(Director18);
      if (this.DerivedClassHasMethod("OnModelAttached", methodTypes19))
        hpsDelegate19 = new HighlightOperatorDelegate_19(Director19);
      if (this.DerivedClassHasMethod("OnModelDetached", methodTypes20))
        hpsDelegate20 = new HighlightOperatorDelegate_20(Director20);
      if (this.DerivedClassHasMethod("IsMouseTriggered", methodTypes21))
        hpsDelegate21 = new HighlightOperatorDelegate_21(Director21);
      if (this.DerivedClassHasMethod("Type", methodTypes22))
        hpsDelegate22 = new HighlightOperatorDelegate_22(Director22);
      if (this.DerivedClassHasMethod("Empty", methodTypes23))
        hpsDelegate23 = new HighlightOperatorDelegate_23(Director23);
      if (this.DerivedClassHasMethod("Reset", methodTypes24))
        hpsDelegate24 = new HighlightOperatorDelegate_24(Director24);
      // Hands native code removeCacheItemDelegate, which calls Operator.RemoveCachedObject. This
      // happens only for user subclasses, the only instances that create Director delegates.
      HPS_pinvoke_hps_sprk_ops.HPS_HighlightOperator_RegisterCacheCallback(removeCacheItemDelegate);
    }
    // Runs for every instance. When the object is not a user subclass, every delegate is still
    // null, so no Director is registered.
    HPS_pinvoke_hps_sprk_ops.HPS_HighlightOperator_RegisterCallbacks(cptr, hpsDelegate0, hpsDelegate1, hpsDelegate2, hpsDelegate3, hpsDelegate4, hpsDelegate5, hpsDelegate6, hpsDelegate7, hpsDelegate8, hpsDelegate9, hpsDelegate10, hpsDelegate11, hpsDelegate12, hpsDelegate13, hpsDelegate14, hpsDelegate15, hpsDelegate16, hpsDelegate17, hpsDelegate18, hpsDelegate19, hpsDelegate20, hpsDelegate21, hpsDelegate22, hpsDelegate23, hpsDelegate24);
  }
  /// <summary>
  /// True only for strict subclasses: IsSubclassOf is false for HighlightOperator itself, so a
  /// plain instance registers no callbacks.
  /// </summary>
  protected override bool IsUserDerived() {
    return this.GetType().IsSubclassOf(typeof(HighlightOperator));
  }
  /// <summary>
  /// Looks up the public or non-public instance method with exactly these parameter types on the
  /// runtime type. It returns true only when the declaring type lies below HighlightOperator. For
  /// example, if a subclass overrides OnMouseMove(MouseState), DeclaringType is the subclass, so
  /// the result is true. Without an override, DeclaringType is HighlightOperator or an ancestor, so
  /// the result is false.
  /// </summary>
  protected override bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    MethodInfo mi = this.GetType().GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, methodTypes, null);
    return mi.DeclaringType.IsSubclassOf(typeof(HighlightOperator));
  }

  /// <summary>
  /// Native code passes a buffer ret_str of ret_maxsize bytes. The managed name is encoded as
  /// UTF-8, at most ret_maxsize bytes are copied with no terminator added, and the copied count is
  /// returned. For example, a 9-character ASCII name with ret_maxsize 64 copies and returns 9, and
  /// with ret_maxsize 4 copies and returns 4.
  /// </summary>
  public delegate int HighlightOperatorDelegate_0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str);
  /// <summary>
  /// MonoPInvokeCallback marks a static method as a native callback target for ahead-of-time
  /// runtimes. Each Director is therefore static and recovers its object from cPtr through
  /// Operator.FindCachedObject.
  /// </summary>
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_0))]
  private static int Director0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    string ret = obj.GetName();
    byte[] s = System.Text.Encoding.UTF8.GetBytes(ret);
    int length = Math.Min(s.Length,ret_maxsize);
    Marshal.Copy(s, 0, ret_str, length);
    return length;
  }

  public delegate bool HighlightOperatorDelegate_1(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_1))]
  private static bool Director1(IntPtr cPtr, IntPtr in_state) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    // Argument wrappers are created with false, so they do not own the native state they point at,
    // and disposing them never deletes the caller's state.
    bool ret = obj.OnMouseDown(new MouseState(in_state, false));
    return ret;
  }

  public delegate bool HighlightOperatorDelegate_2(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_2))]
  private static bool Director2(IntPtr cPtr, IntPtr in_state) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    // Touch state is wrapped the same non-owning way as mouse state before reaching the override.
    bool ret = obj.OnTouchDown(new TouchState(in_state, false));
    return ret;
  }

  public delegate Type HighlightOperatorDelegate_3(IntPtr cPtr);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_3))]
  private static Type Director3(IntPtr cPtr) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    // Passes the override's result straight back to native code.
    Type ret = obj.ObjectType();
    return ret;
  }

  public delegate void HighlightOperatorDelegate_4(IntPtr cPtr, IntPtr in_that);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_4))]
  private static void Director4(IntPtr cPtr, IntPtr in_that) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    // in_that is wrapped as a non-owning Operator, the parameter type listed in methodTypes4 for
    // the Assign lookup.
    obj.Assign(new Operator(in_that, false));
  }

  public delegate bool HighlightOperatorDelegate_5(IntPtr cPtr, IntPtr in_that);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_5))]
  private static bool Director5(IntPtr cPtr, IntPtr in_that) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    // The other operator is wrapped as a non-owning Operator before the comparison.
    bool ret = obj.Equals(new Operator(in_that, false));
    return ret;
  }

  public delegate bool HighlightOperatorDelegate_6(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_6))]
  private static bool Director6(IntPtr cPtr, IntPtr in_state) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    // Mouse Directors 6 through 10 differ only in which override receives the non-owning
    // MouseState.
    bool ret = obj.OnMouseUp(new MouseState(in_state, false));
    return ret;
  }

  public delegate bool HighlightOperatorDelegate_7(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_7))]
  private static bool Director7(IntPtr cPtr, IntPtr in_state) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnMouseMove(new MouseState(in_state, false));
    return ret;
  }

  public delegate bool HighlightOperatorDelegate_8(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_8))]
  private static bool Director8(IntPtr cPtr, IntPtr in_state) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnMouseWheel(new MouseState(in_state, false));
    return ret;
  }

  public delegate bool HighlightOperatorDelegate_9(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_9))]
  private static bool Director9(IntPtr cPtr, IntPtr in_state) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnMouseEnter(new MouseState(in_state, false));
    return ret;
  }

  public delegate bool HighlightOperatorDelegate_10(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_10))]
  private static bool Director10(IntPtr cPtr, IntPtr in_state) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnMouseLeave(new MouseState(in_state, false));
    return ret;
  }

  public delegate bool HighlightOperatorDelegate_11(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_11))]
  private static bool Director11(IntPtr cPtr, IntPtr in_state) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnTouchUp(new TouchState(in_state, false));
    return ret;
  }

  public delegate bool HighlightOperatorDelegate_12(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_12))]
  private static bool Director12(IntPtr cPtr, IntPtr in_state) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    // Touch Directors 11 and 12 follow the same pattern with TouchState.
    bool ret = obj.OnTouchMove(new TouchState(in_state, false));
    return ret;
  }

  public delegate bool HighlightOperatorDelegate_13(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_13))]
  private static bool Director13(IntPtr cPtr, IntPtr in_state) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    // Keyboard Directors 13 and 14 pass a non-owning KeyboardState.
    bool ret = obj.OnKeyDown(new KeyboardState(in_state, false));
    return ret;
  }

  public delegate bool HighlightOperatorDelegate_14(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_14))]
  private static bool Director14(IntPtr cPtr, IntPtr in_state) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnKeyUp(new KeyboardState(in_state, false));
    return ret;
  }

  /// <summary>
  /// in_text arrives as a managed string through the delegate's string marshalling, so no wrapper
  /// is built.
  /// </summary>
  public delegate bool HighlightOperatorDelegate_15(IntPtr cPtr, string in_text);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_15))]
  private static bool Director15(IntPtr cPtr, string in_text) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnTextInput(in_text);
    return ret;
  }

  public delegate bool HighlightOperatorDelegate_16(IntPtr cPtr, IntPtr in_event);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_16))]
  private static bool Director16(IntPtr cPtr, IntPtr in_event) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    // The timer event is wrapped without ownership, like the other argument wrappers.
    bool ret = obj.OnTimerTick(new TimerTickEvent(in_event, false));
    return ret;
  }

  public delegate void HighlightOperatorDelegate_17(IntPtr cPtr, IntPtr in_attached_view);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_17))]
  private static void Director17(IntPtr cPtr, IntPtr in_attached_view) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    // The override receives a non-owning View over the native view being attached.
    obj.OnViewAttached(new View(in_attached_view, false));
  }

  public delegate void HighlightOperatorDelegate_18(IntPtr cPtr, IntPtr in_detached_view);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_18))]
  private static void Director18(IntPtr cPtr, IntPtr in_detached_view) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    // Same wrapping for the view being detached.
    obj.OnViewDetached(new View(in_detached_view, false));
  }

  public delegate void HighlightOperatorDelegate_19(IntPtr cPtr);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_19))]
  private static void Director19(IntPtr cPtr) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    // Takes no argument besides cPtr, matching the empty methodTypes19.
    obj.OnModelAttached();
  }

  public delegate void HighlightOperatorDelegate_20(IntPtr cPtr);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_20))]
  private static void Director20(IntPtr cPtr) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    obj.OnModelDetached();
  }

  public delegate bool HighlightOperatorDelegate_21(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_21))]
  private static bool Director21(IntPtr cPtr, IntPtr in_state) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    // Native code asks the override whether this mouse state triggers the operator, passing a
    // non-owning MouseState.
    bool ret = obj.IsMouseTriggered(new MouseState(in_state, false));
    return ret;
  }

  public delegate Type HighlightOperatorDelegate_22(IntPtr cPtr);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_22))]
  private static Type Director22(IntPtr cPtr) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    // Returns the override's result to native code unchanged.
    Type ret = obj.Type();
    return ret;
  }

  public delegate bool HighlightOperatorDelegate_23(IntPtr cPtr);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_23))]
  private static bool Director23(IntPtr cPtr) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    // Forwards the override's answer directly.
    bool ret = obj.Empty();
    return ret;
  }

  public delegate void HighlightOperatorDelegate_24(IntPtr cPtr);
  [MonoPInvokeCallback(typeof(HighlightOperatorDelegate_24))]
  private static void Director24(IntPtr cPtr) {
    HighlightOperator obj = (HighlightOperator)Operator.FindCachedObject(cPtr);
    // Calls the override with no arguments, matching the empty methodTypes24.
    obj.Reset();
  }

  /// <summary>
  /// Asks native code for the class identifier of the non-director class, overriding the base-class
  /// hook.
  /// </summary>
  protected internal override IntPtr GetNonDirectorClassID() {
    return HPS_pinvoke_hps_sprk_ops.HPS_HighlightOperator_nondirector_classid();
  }

  /// <summary>
  /// Held in a static field so the delegate given to RegisterCacheCallback stays reachable for the
  /// life of the type, and every instance registers the same one.
  /// </summary>
  private static Operator.RemoveCacheItemDelegate removeCacheItemDelegate = new Operator.RemoveCacheItemDelegate(Operator.RemoveCachedObject);
  /// <summary>
  /// Parameter-type arrays for DerivedClassHasMethod, indexed like the delegates, so methodTypesN
  /// is the exact signature of the method wired to hpsDelegateN. An empty array matches only the
  /// parameterless overload. Adding a virtual method needs a matching array, name check, delegate
  /// and Director at the same index.
  /// </summary>
  private static System.Type[] methodTypes0 = new System.Type[] {  };
  private static System.Type[] methodTypes1 = new System.Type[] { typeof(MouseState) };
  private static System.Type[] methodTypes2 = new System.Type[] { typeof(TouchState) };
  private static System.Type[] methodTypes3 = new System.Type[] {  };
  private static System.Type[] methodTypes4 = new System.Type[] { typeof(Operator) };
  private static System.Type[] methodTypes5 = new System.Type[] { typeof(Operator) };
  private static System.Type[] methodTypes6 = new System.Type[] { typeof(MouseState) };
  private static System.Type[] methodTypes7 = new System.Type[] { typeof(MouseState) };
  private static System.Type[] methodTypes8 = new System.Type[] { typeof(MouseState) };
  private static System.Type[] methodTypes9 = new System.Type[] { typeof(MouseState) };
  private static System.Type[] methodTypes10 = new System.Type[] { typeof(MouseState) };
  private static System.Type[] methodTypes11 = new System.Type[] { typeof(TouchState) };
  private static System.Type[] methodTypes12 = new System.Type[] { typeof(TouchState) };
  private static System.Type[] methodTypes13 = new System.Type[] { typeof(KeyboardState) };
  private static System.Type[] methodTypes14 = new System.Type[] { typeof(KeyboardState) };
  private static System.Type[] methodTypes15 = new System.Type[] { typeof(string) };
  private static System.Type[] methodTypes16 = new System.Type[] { typeof(TimerTickEvent) };
  private static System.Type[] methodTypes17 = new System.Type[] { typeof(View) };
  private static System.Type[] methodTypes18 = new System.Type[] { typeof(View) };
  private static System.Type[] methodTypes19 = new System.Type[] {  };
  private static System.Type[] methodTypes20 = new System.Type[] {  };
  private static System.Type[] methodTypes21 = new System.Type[] { typeof(MouseState) };
  private static System.Type[] methodTypes22 = new System.Type[] {  };
  private static System.Type[] methodTypes23 = new System.Type[] {  };
  private static System.Type[] methodTypes24 = new System.Type[] {  };
}

}
