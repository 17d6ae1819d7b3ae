/*
 * Wraps a native zoom-fit touch operator so managed code can create, copy, dispose and call it,
 * and lets a managed subclass override its virtual methods. Construction creates the native object
 * and keeps two handles: sptr holds the pointer the native constructor returned and is used for
 * deletion, and cptr holds the pointer from rentalPtrGet and is used for calls. The constructor
 * then runs DirectorConnect, which uses reflection to find the methods a subclass overrides and
 * registers a delegate for each one. Native code reaches those overrides through static Director
 * methods, which look the managed object up by its pointer. The public methods pick the plain or
 * the Explicit native entry by runtime type, and the constructors, GetName and the touch handlers
 * rethrow any pending native exception after their native calls.
 */
namespace HPS {
using System;
using System.Runtime.InteropServices;

public class ZoomFitTouchOperator : Operator 
{
  /// <summary>
  /// Callback delegates, one per overridable method, each sharing its index with DirectorN and
  /// methodTypesN. A field stays null unless a subclass overrides that method. Holding the
  /// delegates in instance fields keeps them reachable by the garbage collector while this object
  /// lives, and native code needs that as long as it holds their function pointers.
  /// </summary>
  private ZoomFitTouchOperatorDelegate_0 hpsDelegate0;
  private ZoomFitTouchOperatorDelegate_1 hpsDelegate1;
  private ZoomFitTouchOperatorDelegate_2 hpsDelegate2;
  private ZoomFitTouchOperatorDelegate_3 hpsDelegate3;
  private ZoomFitTouchOperatorDelegate_4 hpsDelegate4;
  private ZoomFitTouchOperatorDelegate_5 hpsDelegate5;
  private ZoomFitTouchOperatorDelegate_6 hpsDelegate6;
  private ZoomFitTouchOperatorDelegate_7 hpsDelegate7;
  private ZoomFitTouchOperatorDelegate_8 hpsDelegate8;
  private ZoomFitTouchOperatorDelegate_9 hpsDelegate9;
  private ZoomFitTouchOperatorDelegate_10 hpsDelegate10;
  private ZoomFitTouchOperatorDelegate_11 hpsDelegate11;
  private ZoomFitTouchOperatorDelegate_12 hpsDelegate12;
  private ZoomFitTouchOperatorDelegate_13 hpsDelegate13;
  private ZoomFitTouchOperatorDelegate_14 hpsDelegate14;
  private ZoomFitTouchOperatorDelegate_15 hpsDelegate15;
  private ZoomFitTouchOperatorDelegate_16 hpsDelegate16;
  private ZoomFitTouchOperatorDelegate_17 hpsDelegate17;
  private ZoomFitTouchOperatorDelegate_18 hpsDelegate18;
  private ZoomFitTouchOperatorDelegate_19 hpsDelegate19;
  private ZoomFitTouchOperatorDelegate_20 hpsDelegate20;
  private ZoomFitTouchOperatorDelegate_21 hpsDelegate21;
  private ZoomFitTouchOperatorDelegate_22 hpsDelegate22;
  private ZoomFitTouchOperatorDelegate_23 hpsDelegate23;
  private ZoomFitTouchOperatorDelegate_24 hpsDelegate24;

  /// <summary>
  /// Wraps an existing native pointer and does no further setup. The public constructors chain here
  /// with IntPtr.Zero and false, then overwrite cptr, sptr and cMemOwn once the native object
  /// exists.
  /// </summary>
  internal ZoomFitTouchOperator(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {
  }

  /// <summary>
  /// Deletes through sptr, the pointer the native constructor returned, and not through cptr, the
  /// rental pointer used for calls. Resetting sptr to zero makes a second call do nothing.
  /// </summary>
  protected internal override void deleteCptr() {
    if (sptr.Handle != System.IntPtr.Zero) {
      HPS_pinvoke_hps_sprk_ops.HPS_ZoomFitTouchOperator_delete(sptr);
      sptr = new HandleRef(null, System.IntPtr.Zero);
    }
  }

  /// <summary>
  /// Runs the same Dispose path, so an owning instance that was never disposed still frees its
  /// native object when it is collected.
  /// </summary>
  ~ZoomFitTouchOperator() {
    Dispose();
  }

  public override void Dispose() {
    // The lock keeps two concurrent Dispose calls on one instance from both seeing a non-zero cptr
    // and deleting twice.
    lock(this) {
      if (cptr.Handle != System.IntPtr.Zero) {
        // Only an owning wrapper deletes. cMemOwn is cleared before deleteCptr, so a repeated
        // Dispose cannot reach the delete again.
        if (cMemOwn) {
          cMemOwn = false;
          deleteCptr();
        }
        // cptr is cleared even for a wrapper that owns nothing, so this block runs at most once
        // per instance.
        cptr = new HandleRef(null, System.IntPtr.Zero);
      }
      // After an explicit Dispose, this stops the finalizer from passing through Dispose a second
      // time.
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public ZoomFitTouchOperator() : this(System.IntPtr.Zero, false) {
    IntPtr cPtr = HPS_pinvoke_hps_sprk_ops.HPS_ZoomFitTouchOperator_ZoomFitTouchOperator_0(true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    // The rental pointer becomes cptr and is used for every later native call. sptr keeps the
    // original pointer for deleteCptr.
    IntPtr rentalPtr = HPS_pinvoke_hps_sprk_ops.HPS_ZoomFitTouchOperator_rentalPtrGet(cPtr);
    cptr = new HandleRef(this, rentalPtr);
    sptr = new HandleRef(this, cPtr);
    // Ownership is set only after both handles are assigned. If the first pending check throws,
    // cMemOwn is still false from the chained constructor, and Dispose frees nothing.
    cMemOwn = true;
    // cptr must already be set, because DirectorConnect registers the callbacks against it. The
    // call wires a subclass's overrides before the constructor returns.
    DirectorConnect();
    // This second check catches errors raised while the callbacks were being registered.
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  public ZoomFitTouchOperator(ZoomFitTouchOperator in_that) : this(System.IntPtr.Zero, false) {
    // A null source leaves zero handles and cMemOwn false, so the result owns nothing and Dispose
    // does no native work for it.
    if (in_that == null) return;
    // The native copy constructor returns a new pointer. This wrapper owns that pointer, and
    // deleteCptr deletes it independently of the source.
    IntPtr cPtr = HPS_pinvoke_hps_sprk_ops.HPS_ZoomFitTouchOperator_ZoomFitTouchOperator_1(Object.getCPtr(in_that, false), true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    IntPtr rentalPtr = HPS_pinvoke_hps_sprk_ops.HPS_ZoomFitTouchOperator_rentalPtrGet(cPtr);
    cptr = new HandleRef(this, rentalPtr);
    sptr = new HandleRef(this, cPtr);
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  public override string GetName() {
    string ret;
    IntPtr tmp;
    // An exact ZoomFitTouchOperator uses the normal native entry. A subclass uses the Explicit
    // entry, so that a base.GetName() call inside an override reaches the native implementation
    // and is not routed back through Director0 into the same override.
    if (this.GetType() == typeof(ZoomFitTouchOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_ZoomFitTouchOperator_GetName(cptr, out tmp);
    else
      HPS_pinvoke_hps_sprk_ops.HPS_ZoomFitTouchOperator_ExplicitGetName(cptr, out tmp);

    // The text is read into a managed string before the InternalString wrapper is disposed, so ret
    // stays valid after the native buffer's wrapper is gone.
    InternalString internalRet = new InternalString(tmp, true);
    ret = internalRet.ToString();
    internalRet.Dispose();
    // The pending check comes after the temporary wrapper is disposed, so it is released even when
    // an exception is about to be thrown.
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;   
  }

  public override bool OnTouchDown(TouchState in_state) {
    bool ret;
    // Uses the same dispatch rule as GetName: a subclass calling base.OnTouchDown goes through the
    // Explicit entry and avoids recursion through Director1.
    if (this.GetType() == typeof(ZoomFitTouchOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_ZoomFitTouchOperator_OnTouchDown(cptr, Object.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_ZoomFitTouchOperator_ExplicitOnTouchDown(cptr, Object.getCPtr(in_state, false));

    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;   
  }

  public override bool OnTouchUp(TouchState in_state) {
    bool ret;
    // Uses the same dispatch rule as OnTouchDown, with the pending check after the native call and
    // before returning.
    if (this.GetType() == typeof(ZoomFitTouchOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_ZoomFitTouchOperator_OnTouchUp(cptr, Object.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_ZoomFitTouchOperator_ExplicitOnTouchUp(cptr, Object.getCPtr(in_state, false));

    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  private void DirectorConnect() {
    // Only strict subclasses build delegates. For a plain ZoomFitTouchOperator all 25 fields
    // remain null, and RegisterCallbacks below still runs with those nulls.
    if (IsUserDerived()) {
      // Example: a subclass that overrides only OnTouchDown(TouchState) gets hpsDelegate1 set and
      // the other 24 left null, so Director1 is the only callback handed to native code.
      if (DerivedClassHasMethod("GetName", ZoomFitTouchOperator.methodTypes0))
        hpsDelegate0 = new ZoomFitTouchOperatorDelegate_0(Director0);
      if (DerivedClassHasMethod("OnTouchDown", ZoomFitTouchOperator.methodTypes1))
        hpsDelegate1 = new ZoomFitTouchOperatorDelegate_1(Director1);
      if (DerivedClassHasMethod("OnTouchUp", ZoomFitTouchOperator.methodTypes2))
        hpsDelegate2 = new ZoomFitTouchOperatorDelegate_2(Director2);
      if (DerivedClassHasMethod("ObjectType", ZoomFitTouchOperator.methodTypes3))
        hpsDelegate3 = new ZoomFitTouchOperatorDelegate_3(Director3);
      if (DerivedClassHasMethod("Assign", ZoomFitTouchOperator.methodTypes4))
        hpsDelegate4 = new ZoomFitTouchOperatorDelegate_4(Director4);
      if (DerivedClassHasMethod("Equals", ZoomFitTouchOperator.methodTypes5))
        hpsDelegate5 = new ZoomFitTouchOperatorDelegate_5(Director5);
      if (DerivedClassHasMethod("OnMouseDown", ZoomFitTouchOperator.methodTypes6))
        hpsDelegate6 = new ZoomFitTouchOperatorDelegate_6(Director6);
      if (DerivedClassHasMethod("OnMouseUp", ZoomFitTouchOperator.methodTypes7))
        hpsDelegate7 = new ZoomFitTouchOperatorDelegate_7(Director7);
      if (DerivedClassHasMethod("OnMouseMove", ZoomFitTouchOperator.methodTypes8))
        hpsDelegate8 = new ZoomFitTouchOperatorDelegate_8(Director8);
      if (DerivedClassHasMethod("OnMouseWheel", ZoomFitTouchOperator.methodTypes9))
        hpsDelegate9 = new ZoomFitTouchOperatorDelegate_9(Director9);
      if (DerivedClassHasMethod("OnMouseEnter", ZoomFitTouchOperator.methodTypes10))
        hpsDelegate10 = new ZoomFitTouchOperatorDelegate_10(Director10);
      if (DerivedClassHasMethod("OnMouseLeave", ZoomFitTouchOperator.methodTypes11))
        hpsDelegate11 = new ZoomFitTouchOperatorDelegate_11(Director11);
      if (DerivedClassHasMethod("OnTouchMove", ZoomFitTouchOperator.methodTypes12))
        hpsDelegate12 = new ZoomFitTouchOperatorDelegate_12(Director12);
      if (DerivedClassHasMethod("OnKeyDown", ZoomFitTouchOperator.methodTypes13))
        hpsDelegate13 = new ZoomFitTouchOperatorDelegate_13(Director13);
      if (DerivedClassHasMethod("OnKeyUp", ZoomFitTouchOperator.methodTypes14))
        hpsDelegate14 = new ZoomFitTouchOperatorDelegate_14(Director14);
      if (DerivedClassHasMethod("OnTextInput", ZoomFitTouchOperator.methodTypes15))
        hpsDelegate15 = new ZoomFitTouchOperatorDelegate_15(Director15);
      if (DerivedClassHasMethod("OnTimerTick", ZoomFitTouchOperator.methodTypes16))
        hpsDelegate16 = new ZoomFitTouchOperatorDelegate_16(Director16);
      if (DerivedClassHasMethod("OnViewAttached", ZoomFitTouchOperator.methodTypes17))
        hpsDelegate17 = new ZoomFitTouchOperatorDelegate_17(Director17);
      if (DerivedClassHasMethod("OnViewDetached", ZoomFitTouchOperator.methodTypes18))
        hpsDelegate18 = new ZoomFitTouchOperatorDelegate_18(Director18);
      if (DerivedClassHasMethod("OnModelAttached", ZoomFitTouchOperator.methodTypes19))
        hpsDelegate19 = new ZoomFitTouchOperatorDelegate_19(Director19);
      if (DerivedClassHasMethod("OnModelDetached", ZoomFitTouchOperator.methodTypes20))
        hpsDelegate20 = new ZoomFitTouchOperatorDelegate_20(Director20);
      if (DerivedClassHasMethod("IsMouseTriggered", ZoomFitTouchOperator.methodTypes21))
        hpsDelegate21 = new ZoomFitTouchOperatorDelegate_21(Director21);
      if (DerivedClassHasMethod("Type", ZoomFitTouchOperator.methodTypes22))
        hpsDelegate22 = new ZoomFitTouchOperatorDelegate_22(Director22);
      if (DerivedClassHasMethod("Empty", ZoomFitTouchOperator.methodTypes23))
        hpsDelegate23 = new ZoomFitTouchOperatorDelegate_23(Director23);
      if (DerivedClassHasMethod("Reset", ZoomFitTouchOperator.methodTypes24))
        hpsDelegate24 = new ZoomFitTouchOperatorDelegate_24(Director24);

      // Register the callbacks with the unmanaged code.
      HPS_pinvoke_hps_sprk_ops.HPS_ZoomFitTouchOperator_RegisterCacheCallback(removeCacheItemDelegate);
    }
    // The delegates are passed by position, so their order must follow the shared index numbering.
    // Reordering them would bind a callback to the wrong native slot.
    HPS_pinvoke_hps_sprk_ops.HPS_ZoomFitTouchOperator_RegisterCallbacks(cptr, hpsDelegate0, hpsDelegate1, hpsDelegate2, hpsDelegate3, hpsDelegate4, hpsDelegate5, hpsDelegate6, hpsDelegate7, hpsDelegate8, hpsDelegate9, hpsDelegate10, hpsDelegate11, hpsDelegate12, hpsDelegate13, hpsDelegate14, hpsDelegate15, hpsDelegate16, hpsDelegate17, hpsDelegate18, hpsDelegate19, hpsDelegate20, hpsDelegate21, hpsDelegate22, hpsDelegate23, hpsDelegate24);
  }

  protected override bool IsUserDerived() {
    // This is a strict subclass test: IsSubclassOf returns false for ZoomFitTouchOperator itself.
    return this.GetType().IsSubclassOf(typeof(ZoomFitTouchOperator));
  }

  protected override bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    // Finds the most-derived public or non-public instance method with exactly these parameter
    // types. The result is true only if its declaring type is a subclass. Example: an override of
    // GetName() is declared by the subclass and gives true. Without an override, the declaring
    // type is ZoomFitTouchOperator or an ancestor, and the result is false.
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName,
             (System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance),
             null, methodTypes, null);
    return methodInfo.DeclaringType.IsSubclassOf(typeof(ZoomFitTouchOperator));
  }

  /// <summary>
  /// Native code supplies a buffer ret_str of ret_maxsize bytes. The name is UTF-8 encoded,
  /// truncated to that size, copied in, and its copied length is returned. Example: a 10-byte name
  /// with ret_maxsize 8 copies 8 bytes and returns 8, and a 5-byte name copies and returns 5.
  /// </summary>
  public delegate int ZoomFitTouchOperatorDelegate_0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_0))]
  private static int Director0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str) {
    // FindCachedObject maps the native pointer back to the managed instance whose DirectorConnect
    // registered this callback. obj.GetName() is virtual, so it lands in the subclass override.
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
      string retStr = obj.GetName();
      byte[] retBytes = System.Text.Encoding.UTF8.GetBytes(retStr);
      int retSize = System.Math.Min(retBytes.Length, ret_maxsize);
      Marshal.Copy(retBytes, 0, ret_str, retSize);
      return retSize;
  }

  /// <summary>
  /// The native touch state is wrapped in a TouchState with the false flag for the duration of the
  /// call. The virtual call then reaches the subclass's OnTouchDown.
  /// </summary>
  public delegate bool ZoomFitTouchOperatorDelegate_1(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_1))]
  private static bool Director1(IntPtr cPtr, IntPtr in_state) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnTouchDown(new TouchState(in_state, false));
    return ret;
  }

  /// <summary>
  /// The touch-up counterpart of Director1. It is registered only when the subclass overrides
  /// OnTouchUp(TouchState).
  /// </summary>
  public delegate bool ZoomFitTouchOperatorDelegate_2(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_2))]
  private static bool Director2(IntPtr cPtr, IntPtr in_state) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnTouchUp(new TouchState(in_state, false));
    return ret;
  }

  /// <summary>
  /// Passes the override's ObjectType result straight back to native code.
  /// </summary>
  public delegate Type ZoomFitTouchOperatorDelegate_3(IntPtr cPtr);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_3))]
  private static Type Director3(IntPtr cPtr) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    Type ret = obj.ObjectType();
    return ret;
  }

  /// <summary>
  /// The source arrives as a native pointer and is wrapped as a plain Operator, matching the
  /// Operator parameter in methodTypes4.
  /// </summary>
  public delegate void ZoomFitTouchOperatorDelegate_4(IntPtr cPtr, IntPtr in_that);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_4))]
  private static void Director4(IntPtr cPtr, IntPtr in_that) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    obj.Assign(new Operator(in_that, false));
  }

  /// <summary>
  /// The other operator is wrapped as a plain Operator, so the call uses the Equals overload taking
  /// Operator, which methodTypes5 matched.
  /// </summary>
  public delegate bool ZoomFitTouchOperatorDelegate_5(IntPtr cPtr, IntPtr in_that);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_5))]
  private static bool Director5(IntPtr cPtr, IntPtr in_that) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.Equals(new Operator(in_that, false));
    return ret;
  }

  /// <summary>
  /// Directors 6 through 11 share this shape: look up the object, wrap the native mouse state as a
  /// MouseState with false, and return the override's boolean result.
  /// </summary>
  public delegate bool ZoomFitTouchOperatorDelegate_6(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_6))]
  private static bool Director6(IntPtr cPtr, IntPtr in_state) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnMouseDown(new MouseState(in_state, false));
    return ret;
  }

  public delegate bool ZoomFitTouchOperatorDelegate_7(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_7))]
  private static bool Director7(IntPtr cPtr, IntPtr in_state) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnMouseUp(new MouseState(in_state, false));
    return ret;
  }

  public delegate bool ZoomFitTouchOperatorDelegate_8(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_8))]
  private static bool Director8(IntPtr cPtr, IntPtr in_state) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnMouseMove(new MouseState(in_state, false));
    return ret;
  }

  public delegate bool ZoomFitTouchOperatorDelegate_9(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_9))]
  private static bool Director9(IntPtr cPtr, IntPtr in_state) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnMouseWheel(new MouseState(in_state, false));
    return ret;
  }

  public delegate bool ZoomFitTouchOperatorDelegate_10(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_10))]
  private static bool Director10(IntPtr cPtr, IntPtr in_state) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnMouseEnter(new MouseState(in_state, false));
    return ret;
  }

  public delegate bool ZoomFitTouchOperatorDelegate_11(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_11))]
  private static bool Director11(IntPtr cPtr, IntPtr in_state) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnMouseLeave(new MouseState(in_state, false));
    return ret;
  }

  /// <summary>
  /// The touch-move callback. Its TouchState parameter matches methodTypes12.
  /// </summary>
  public delegate bool ZoomFitTouchOperatorDelegate_12(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_12))]
  private static bool Director12(IntPtr cPtr, IntPtr in_state) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnTouchMove(new TouchState(in_state, false));
    return ret;
  }

  /// <summary>
  /// Directors 13 and 14 wrap the native keyboard state as a KeyboardState for the key-down and
  /// key-up overrides.
  /// </summary>
  public delegate bool ZoomFitTouchOperatorDelegate_13(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_13))]
  private static bool Director13(IntPtr cPtr, IntPtr in_state) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnKeyDown(new KeyboardState(in_state, false));
    return ret;
  }

  public delegate bool ZoomFitTouchOperatorDelegate_14(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_14))]
  private static bool Director14(IntPtr cPtr, IntPtr in_state) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnKeyUp(new KeyboardState(in_state, false));
    return ret;
  }

  /// <summary>
  /// in_text arrives already marshalled to a managed string by the delegate signature, so no manual
  /// decoding happens here.
  /// </summary>
  public delegate bool ZoomFitTouchOperatorDelegate_15(IntPtr cPtr, string in_text);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_15))]
  private static bool Director15(IntPtr cPtr, string in_text) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnTextInput(in_text);
    return ret;
  }

  /// <summary>
  /// The native timer event is wrapped as a TimerTickEvent before the override sees it.
  /// </summary>
  public delegate bool ZoomFitTouchOperatorDelegate_16(IntPtr cPtr, IntPtr in_event);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_16))]
  private static bool Director16(IntPtr cPtr, IntPtr in_event) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnTimerTick(new TimerTickEvent(in_event, false));
    return ret;
  }

  /// <summary>
  /// The view callbacks return nothing. A View wrapper is built around the native pointer only for
  /// the call.
  /// </summary>
  public delegate void ZoomFitTouchOperatorDelegate_17(IntPtr cPtr, IntPtr in_attached_view);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_17))]
  private static void Director17(IntPtr cPtr, IntPtr in_attached_view) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    obj.OnViewAttached(new View(in_attached_view, false));
  }

  public delegate void ZoomFitTouchOperatorDelegate_18(IntPtr cPtr, IntPtr in_detached_view);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_18))]
  private static void Director18(IntPtr cPtr, IntPtr in_detached_view) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    obj.OnViewDetached(new View(in_detached_view, false));
  }

  /// <summary>
  /// The model attach and detach callbacks carry nothing beyond the operator pointer, matching the
  /// empty methodTypes19 and methodTypes20.
  /// </summary>
  public delegate void ZoomFitTouchOperatorDelegate_19(IntPtr cPtr);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_19))]
  private static void Director19(IntPtr cPtr) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    obj.OnModelAttached();
  }

  public delegate void ZoomFitTouchOperatorDelegate_20(IntPtr cPtr);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_20))]
  private static void Director20(IntPtr cPtr) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    obj.OnModelDetached();
  }

  /// <summary>
  /// Wraps the native state as a MouseState and returns the override's decision unchanged.
  /// </summary>
  public delegate bool ZoomFitTouchOperatorDelegate_21(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_21))]
  private static bool Director21(IntPtr cPtr, IntPtr in_state) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.IsMouseTriggered(new MouseState(in_state, false));
    return ret;
  }

  public delegate Type ZoomFitTouchOperatorDelegate_22(IntPtr cPtr);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_22))]
  private static Type Director22(IntPtr cPtr) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    Type ret = obj.Type();
    return ret;
  }

  /// <summary>
  /// Directors 23 and 24 take only the operator pointer, matching the empty methodTypes23 and
  /// methodTypes24.
  /// </summary>
  public delegate bool ZoomFitTouchOperatorDelegate_23(IntPtr cPtr);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_23))]
  private static bool Director23(IntPtr cPtr) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.Empty();
    return ret;
  }

  public delegate void ZoomFitTouchOperatorDelegate_24(IntPtr cPtr);
  [MonoPInvokeCallbackAttribute(typeof(ZoomFitTouchOperatorDelegate_24))]
  private static void Director24(IntPtr cPtr) {
    ZoomFitTouchOperator obj = (ZoomFitTouchOperator)Operator.FindCachedObject(cPtr);
    obj.Reset();
  }

  protected internal override IntPtr GetNonDirectorClassID() {
    return HPS_pinvoke_hps_sprk_ops.HPS_ZoomFitTouchOperator_nondirector_classid();
  }

  /// <summary>
  /// Because the field is static, the delegate stays reachable for as long as the class is loaded.
  /// DirectorConnect passes this one delegate to RegisterCacheCallback for every subclass instance.
  /// </summary>
  private static RemoveCacheItemDelegate removeCacheItemDelegate = new RemoveCacheItemDelegate(RemoveCachedObject);
  /// <summary>
  /// These are parameter-type lists for DerivedClassHasMethod, indexed like the delegates. An empty
  /// array selects the parameterless overload, so GetName() is matched exactly. Each list must
  /// equal the override's parameter types, or GetMethod looks for a different overload.
  /// </summary>
  private static System.Type[] methodTypes0 = new System.Type[] {};
  private static System.Type[] methodTypes1 = new System.Type[] {typeof(TouchState)};
  private static System.Type[] methodTypes2 = new System.Type[] {typeof(TouchState)};
  private static System.Type[] methodTypes3 = new System.Type[] {};
  private static System.Type[] methodTypes4 = new System.Type[] {typeof(Operator)};
  private static System.Type[] methodTypes5 = new System.Type[] {typeof(Operator)};
  private static System.Type[] methodTypes6 = new System.Type[] {typeof(MouseState)};
  private static System.Type[] methodTypes7 = new System.Type[] {typeof(MouseState)};
  private static System.Type[] methodTypes8 = new System.Type[] {typeof(MouseState)};
  private static System.Type[] methodTypes9 = new System.Type[] {typeof(MouseState)};
  private static System.Type[] methodTypes10 = new System.Type[] {typeof(MouseState)};
  private static System.Type[] methodTypes11 = new System.Type[] {typeof(MouseState)};
  private static System.Type[] methodTypes12 = new System.Type[] {typeof(TouchState)};
  private static System.Type[] methodTypes13 = new System.Type[] {typeof(KeyboardState)};
  private static System.Type[] methodTypes14 = new System.Type[] {typeof(KeyboardState)};
  private static System.Type[] methodTypes15 = new System.Type[] {typeof(string)};
  private static System.Type[] methodTypes16 = new System.Type[] {typeof(TimerTickEvent)};
  private static System.Type[] methodTypes17 = new System.Type[] {typeof(View)};
  private static System.Type[] methodTypes18 = new System.Type[] {typeof(View)};
  private static System.Type[] methodTypes19 = new System.Type[] {};
  private static System.Type[] methodTypes20 = new System.Type[] {};
  private static System.Type[] methodTypes21 = new System.Type[] {typeof(MouseState)};
  private static System.Type[] methodTypes22 = new System.Type[] {};
  private static System.Type[] methodTypes23 = new System.Type[] {};
  private static System.Type[] methodTypes24 = new System.Type[] {};
}
}
