/*
 * Wraps a native area-selection operator in a managed class and, when a managed subclass overrides
 * its virtual methods, sends native calls back into those overrides. Each public constructor
 * creates the native object, gets a second pointer from it through rentalPtrGet, stores both
 * handles, takes ownership and then calls DirectorConnect. DirectorConnect uses reflection to find
 * which of 25 virtual methods a subclass declares. It wraps the matching static Director methods
 * in delegates and hands all 25 slots to native code, with null for each method that is not
 * overridden. Native code calls a Director method with a pointer, and FindCachedObject maps that
 * pointer back to the managed instance. After each native call the pending-exception flag is
 * checked, and a native error is rethrown as a managed exception.
 */
namespace HPS {

using System;
using System.Runtime.InteropServices;

public class SelectAreaOperator : ConstructRectangleOperator {
  /// <summary>
  /// These fields hold the callbacks handed to native code. Native code keeps only function
  /// pointers, so the delegates must stay reachable from this instance for as long as they may be
  /// called. Each field stays null unless the runtime type is a subclass that declares the matching
  /// method.
  /// </summary>
  private SelectAreaOperatorDelegate_0          hpsDelegate0 = null;
  private SelectAreaOperatorDelegate_1          hpsDelegate1 = null;
  private SelectAreaOperatorDelegate_2          hpsDelegate2 = null;
  private SelectAreaOperatorDelegate_3          hpsDelegate3 = null;
  private SelectAreaOperatorDelegate_4          hpsDelegate4 = null;
  private SelectAreaOperatorDelegate_5          hpsDelegate5 = null;
  private SelectAreaOperatorDelegate_6          hpsDelegate6 = null;
  private SelectAreaOperatorDelegate_7          hpsDelegate7 = null;
  private SelectAreaOperatorDelegate_8          hpsDelegate8 = null;
  private SelectAreaOperatorDelegate_9          hpsDelegate9 = null;
  private SelectAreaOperatorDelegate_10         hpsDelegate10 = null;
  private SelectAreaOperatorDelegate_11         hpsDelegate11 = null;
  private SelectAreaOperatorDelegate_12         hpsDelegate12 = null;
  private SelectAreaOperatorDelegate_13         hpsDelegate13 = null;
  private SelectAreaOperatorDelegate_14         hpsDelegate14 = null;
  private SelectAreaOperatorDelegate_15         hpsDelegate15 = null;
  private SelectAreaOperatorDelegate_16         hpsDelegate16 = null;
  private SelectAreaOperatorDelegate_17         hpsDelegate17 = null;
  private SelectAreaOperatorDelegate_18         hpsDelegate18 = null;
  private SelectAreaOperatorDelegate_19         hpsDelegate19 = null;
  private SelectAreaOperatorDelegate_20         hpsDelegate20 = null;
  private SelectAreaOperatorDelegate_21         hpsDelegate21 = null;
  private SelectAreaOperatorDelegate_22         hpsDelegate22 = null;
  private SelectAreaOperatorDelegate_23         hpsDelegate23 = null;
  private SelectAreaOperatorDelegate_24         hpsDelegate24 = null;

  /// <summary>
  /// Only passes the pointer and ownership flag to the base. The public constructors chain here
  /// with IntPtr.Zero and false, so nothing is owned until they set cptr, sptr and cMemOwn
  /// themselves.
  /// </summary>
  internal SelectAreaOperator(IntPtr cPtr, bool cMemoryOwn) : base (cPtr, cMemoryOwn) {
  }

  /// <summary>
  /// Frees the native object through sptr, not cptr. Resetting sptr to Zero afterwards makes a
  /// second call do nothing.
  /// </summary>
  protected internal override void deleteCptr() {
    if (sptr.Handle != System.IntPtr.Zero) {
      HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_delete(sptr);
      sptr = new HandleRef(null, System.IntPtr.Zero);
    }
  }

  /// <summary>
  /// Lets an owned instance that was never disposed still free its native object when it is
  /// collected.
  /// </summary>
  ~SelectAreaOperator() {
    Dispose();
  }

  /// <summary>
  /// cMemOwn is cleared before deleteCptr runs, so a repeated Dispose cannot delete twice. cptr is
  /// reset to Zero whether or not the object was owned, so a borrowed wrapper just forgets its
  /// pointer.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if (cptr.Handle != System.IntPtr.Zero) {
        if (cMemOwn) {
          cMemOwn = false;
          deleteCptr();
        }
        cptr = new HandleRef(null, System.IntPtr.Zero);
      }
      // Once disposed, the finalizer has nothing left to do, so it is turned off before
      // base.Dispose runs.
      System.GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  /// <summary>
  /// Both triggers are passed by reference to native creation. The exception check comes before
  /// rentalPtrGet, so a failed creation never has its pointer queried. Afterwards cptr is the
  /// pointer every instance method passes to native code, and sptr is the one deleteCptr frees.
  /// </summary>
  public SelectAreaOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger) : this (System.IntPtr.Zero, false) {
    var swigReturnSPointer = HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_SelectAreaOperator_0_0(ref in_mouse_trigger, ref in_modifier_trigger, true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    var swigReturnCPointer = HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_rentalPtrGet(swigReturnSPointer);
    cptr = new HandleRef(this, swigReturnCPointer);
    sptr = new HandleRef(this, swigReturnSPointer);
    cMemOwn = true;
    // Must run after cptr is set, because RegisterCallbacks passes cptr to native code. A second
    // exception check follows because registration can also leave an error pending.
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Same sequence as the two-trigger constructor, but with the modifier argument left out of the
  /// native call.
  /// </summary>
  public SelectAreaOperator(MouseButtons in_mouse_trigger) : this (System.IntPtr.Zero, false) {
    var swigReturnSPointer = HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_SelectAreaOperator_0_1(ref in_mouse_trigger, true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    var swigReturnCPointer = HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_rentalPtrGet(swigReturnSPointer);
    cptr = new HandleRef(this, swigReturnCPointer);
    sptr = new HandleRef(this, swigReturnSPointer);
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Same sequence with no trigger arguments at all.
  /// </summary>
  public SelectAreaOperator() : this (System.IntPtr.Zero, false) {
    var swigReturnSPointer = HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_SelectAreaOperator_0_2(true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    var swigReturnCPointer = HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_rentalPtrGet(swigReturnSPointer);
    cptr = new HandleRef(this, swigReturnCPointer);
    sptr = new HandleRef(this, swigReturnSPointer);
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// A null source returns at once. Both handles then stay Zero, cMemOwn stays false and
  /// DirectorConnect is skipped, so the object wraps nothing, registers no callbacks and Dispose
  /// frees nothing. The source pointer is only borrowed: getCPtr is called with false.
  /// </summary>
  public SelectAreaOperator(SelectAreaOperator in_that) : this (System.IntPtr.Zero, false) {
    if (in_that == null) return;
    var swigReturnSPointer = HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_SelectAreaOperator_1(Object.getCPtr(in_that, false), true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    var swigReturnCPointer = HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_rentalPtrGet(swigReturnSPointer);
    cptr = new HandleRef(this, swigReturnCPointer);
    sptr = new HandleRef(this, swigReturnSPointer);
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  override public string GetName() {
    string swigReturnValue;
    var swigReturnString = IntPtr.Zero;
    // The runtime type decides the native entry point. An exact SelectAreaOperator uses the plain
    // call. A subclass, including one whose override calls base.GetName(), goes through the
    // Explicit variant instead.
    if (GetType() == typeof(SelectAreaOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_GetName(cptr, out swigReturnString);
    else
      HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_ExplicitGetName(cptr, out swigReturnString);
    // Passing true hands the returned native string to InternalString. It is converted and
    // disposed before the exception check, so the buffer is released even when an error is
    // pending.
    InternalString swigInternalString_swigReturnValue = new InternalString(swigReturnString, true);
    swigReturnValue = swigInternalString_swigReturnValue.ToString();
    swigInternalString_swigReturnValue.Dispose();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return swigReturnValue;
  }

  override public void OnViewAttached(View in_attached_view) {
    // Uses the same exact-type test as GetName to pick the plain or Explicit native call. The view
    // is only borrowed.
    if (GetType() == typeof(SelectAreaOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_OnViewAttached(cptr, Object.getCPtr(in_attached_view, false));
    else
      HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_ExplicitOnViewAttached(cptr, Object.getCPtr(in_attached_view, false));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  override public bool OnMouseUp(MouseState in_state) {
    bool swigReturnValue;
    // Same dispatch rule. The bool comes straight from native code and is returned only if no
    // exception is pending.
    if (GetType() == typeof(SelectAreaOperator))
      swigReturnValue = HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_OnMouseUp(cptr, Object.getCPtr(in_state, false));
    else
      swigReturnValue = HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_ExplicitOnMouseUp(cptr, Object.getCPtr(in_state, false));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return swigReturnValue;
  }

  override public bool OnTouchUp(TouchState in_state) {
    bool swigReturnValue;
    // Touch version of the mouse-up dispatch above, with the same plain/Explicit choice.
    if (GetType() == typeof(SelectAreaOperator))
      swigReturnValue = HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_OnTouchUp(cptr, Object.getCPtr(in_state, false));
    else
      swigReturnValue = HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_ExplicitOnTouchUp(cptr, Object.getCPtr(in_state, false));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return swigReturnValue;
  }

  public SelectionResults GetActiveSelection() {
    // The returned pointer is wrapped with ownership true, so the SelectionResults object the
    // caller gets is responsible for freeing it.
    SelectionResults swigReturnValue = new SelectionResults(HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_GetActiveSelection(cptr), true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return swigReturnValue;
  }

  public void SetSelectionOptions(SelectionOptionsKit in_options) {
    // The options kit is only borrowed for the call; the caller keeps ownership of in_options.
    HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_SetSelectionOptions(cptr, Object.getCPtr(in_options, false));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  public SelectionOptionsKit GetSelectionOptions() {
    // Like GetActiveSelection, the result is wrapped with ownership true.
    SelectionOptionsKit swigReturnValue = new SelectionOptionsKit(HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_GetSelectionOptions(cptr), true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return swigReturnValue;
  }

  private void DirectorConnect() {
    // For an exact SelectAreaOperator this block is skipped. All 25 delegates then stay null, and
    // RegisterCallbacks below receives only nulls.
    if (IsUserDerived()) {
      // Each test pairs a method name with the parameter list in the methodTypes array of the same
      // index. Only methods that a subclass declares get a delegate, so native code calls back
      // just for those.
      if (DerivedClassHasMethod("GetName", methodTypes0))
        hpsDelegate0 = new SelectAreaOperatorDelegate_0(Director0);
      if (DerivedClassHasMethod("OnViewAttached", methodTypes1))
        hpsDelegate1 = new SelectAreaOperatorDelegate_1(Director1);
      if (DerivedClassHasMethod("OnMouseUp", methodTypes2))
        hpsDelegate2 = new SelectAreaOperatorDelegate_2(Director2);
      if (DerivedClassHasMethod("OnTouchUp", methodTypes3))
        hpsDelegate3 = new SelectAreaOperatorDelegate_3(Director3);
      if (DerivedClassHasMethod("OnMouseDown", methodTypes4))
        hpsDelegate4 = new SelectAreaOperatorDelegate_4(Director4);
      if (DerivedClassHasMethod("OnMouseMove", methodTypes5))
        hpsDelegate5 = new SelectAreaOperatorDelegate_5(Director5);
      if (DerivedClassHasMethod("OnTouchDown", methodTypes6))
        hpsDelegate6 = new SelectAreaOperatorDelegate_6(Director6);
      if (DerivedClassHasMethod("OnTouchMove", methodTypes7))
        hpsDelegate7 = new SelectAreaOperatorDelegate_7(Director7);
      if (DerivedClassHasMethod("ObjectType", methodTypes8))
        hpsDelegate8 = new SelectAreaOperatorDelegate_8(Director8);
      if (DerivedClassHasMethod("Assign", methodTypes9))
        hpsDelegate9 = new SelectAreaOperatorDelegate_9(Director9);
      if (DerivedClassHasMethod("Equals", methodTypes10))
        hpsDelegate10 = new SelectAreaOperatorDelegate_10(Director10);
      if (DerivedClassHasMethod("OnMouseWheel", methodTypes11))
        hpsDelegate11 = new SelectAreaOperatorDelegate_11(Director11);
      if (DerivedClassHasMethod("OnMouseEnter", methodTypes12))
        hpsDelegate12 = new SelectAreaOperatorDelegate_12(Director12);
      if (DerivedClassHasMethod("OnMouseLeave", methodTypes13))
        hpsDelegate13 = new SelectAreaOperatorDelegate_13(Director13);
      if (DerivedClassHasMethod("OnKeyDown", methodTypes14))
        hpsDelegate14 = new SelectAreaOperatorDelegate_14(Director14);
      if (DerivedClassHasMethod("OnKeyUp", methodTypes15))
        hpsDelegate15 = new SelectAreaOperatorDelegate_15(Director15);
      if (DerivedClassHasMethod("OnTextInput", methodTypes16))
        hpsDelegate16 = new SelectAreaOperatorDelegate_16(Director16);
      if (DerivedClassHasMethod("OnTimerTick", methodTypes17))
        hpsDelegate17 = new SelectAreaOperatorDelegate_17(Director17);
      if (DerivedClassHasMethod("OnViewDetached", methodTypes18))
        hpsDelegate18 = new SelectAreaOperatorDelegate_18(Director18);
      if (DerivedClassHasMethod("OnModelAttached", methodTypes19))
        hpsDelegate19 = new SelectAreaOperatorDelegate_19(Director19);
      if (DerivedClassHasMethod("OnModelDetached", methodTypes20))
        hpsDelegate20 = new SelectAreaOperatorDelegate_20(Director20);
      if (DerivedClassHasMethod("IsMouseTriggered", methodTypes21))
        hpsDelegate21 = new SelectAreaOperatorDelegate_21(Director21);
      if (DerivedClassHasMethod("Type", methodTypes22))
        hpsDelegate22 = new SelectAreaOperatorDelegate_22(Director22);
      if (DerivedClassHasMethod("Empty", methodTypes23))
        hpsDelegate23 = new SelectAreaOperatorDelegate_23(Director23);
      if (DerivedClassHasMethod("Reset", methodTypes24))
        hpsDelegate24 = new SelectAreaOperatorDelegate_24(Director24);
      // Registers the static removeCacheItemDelegate, which wraps Operator.RemoveCachedObject. It
      // is registered only when a subclass is present, because only then are instances looked up
      // through the cache.
      HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_RegisterCacheCallback(removeCacheItemDelegate);
    }
    // Runs for every instance, derived or not. Argument order must match delegate numbering 0 to
    // 24, because native code treats each position as one specific method.
    HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_RegisterCallbacks(cptr, hpsDelegate0, hpsDelegate1, hpsDelegate2, hpsDelegate3, hpsDelegate4, hpsDelegate5, hpsDelegate6, hpsDelegate7, hpsDelegate8, hpsDelegate9, hpsDelegate10, hpsDelegate11, hpsDelegate12, hpsDelegate13, hpsDelegate14, hpsDelegate15, hpsDelegate16, hpsDelegate17, hpsDelegate18, hpsDelegate19, hpsDelegate20, hpsDelegate21, hpsDelegate22, hpsDelegate23, hpsDelegate24);
  }

  override protected bool IsUserDerived() {
    // True only for strict subclasses: IsSubclassOf returns false when GetType() is
    // SelectAreaOperator itself.
    return (GetType().IsSubclassOf(typeof(SelectAreaOperator)));
  }

  override protected bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    // The lookup searches public and non-public instance methods by name and exact parameter
    // types, which is why methods with no parameters pass an empty array.
    var methodInfo = GetType().GetMethod(methodName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, methodTypes, null);
    // Checks where the most-derived declaration lives. Example: a subclass overriding
    // OnMouseUp(MouseState) gives that subclass as DeclaringType, which yields true. Without such
    // an override DeclaringType is SelectAreaOperator or a base class, which yields false.
    return methodInfo.DeclaringType.IsSubclassOf(typeof(SelectAreaOperator));
  }

  /// <summary>
  /// Native code supplies a buffer at ret_str that holds at most ret_maxsize bytes. The return
  /// value is how many bytes were written.
  /// </summary>
  public delegate int SelectAreaOperatorDelegate_0(IntPtr cPtr, int ret_maxsize, System.IntPtr ret_str);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_0))]
  private static int Director0(IntPtr cPtr, int ret_maxsize, System.IntPtr ret_str) {
    // Maps the native pointer back to the managed instance, so the virtual call reaches the
    // subclass override.
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    string tmp = obj.GetName();
    // The name is encoded as UTF-8 and cut to the buffer size. Example: a 12-byte name with
    // ret_maxsize 8 copies 8 bytes and returns 8. No terminator is written; only the returned
    // count marks the length.
    byte[] stringBytes = System.Text.Encoding.UTF8.GetBytes(tmp);
    int toCopy = System.Math.Min(stringBytes.Length, ret_maxsize);
    Marshal.Copy(stringBytes, 0, ret_str, toCopy);
    return toCopy;
  }
  public delegate void SelectAreaOperatorDelegate_1(IntPtr cPtr, System.IntPtr in_attached_view);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_1))]
  private static void Director1(IntPtr cPtr, System.IntPtr in_attached_view) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    // The View wrapper is built with ownership false, so it does not free the native view, which
    // stays with the caller.
    obj.OnViewAttached(new View(in_attached_view, false));
  }
  public delegate bool SelectAreaOperatorDelegate_2(IntPtr cPtr, System.IntPtr in_state);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_2))]
  private static bool Director2(IntPtr cPtr, System.IntPtr in_state) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    // Non-owning MouseState wrapper. The override's bool goes straight back to native code.
    return obj.OnMouseUp(new MouseState(in_state, false));
  }
  public delegate bool SelectAreaOperatorDelegate_3(IntPtr cPtr, System.IntPtr in_state);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_3))]
  private static bool Director3(IntPtr cPtr, System.IntPtr in_state) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    // Same pattern for touch release, with a non-owning TouchState.
    return obj.OnTouchUp(new TouchState(in_state, false));
  }
  public delegate bool SelectAreaOperatorDelegate_4(IntPtr cPtr, System.IntPtr in_state);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_4))]
  private static bool Director4(IntPtr cPtr, System.IntPtr in_state) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    // Mouse-down reaches the subclass through the same non-owning wrapper pattern.
    return obj.OnMouseDown(new MouseState(in_state, false));
  }
  public delegate bool SelectAreaOperatorDelegate_5(IntPtr cPtr, System.IntPtr in_state);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_5))]
  private static bool Director5(IntPtr cPtr, System.IntPtr in_state) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    return obj.OnMouseMove(new MouseState(in_state, false));
  }
  public delegate bool SelectAreaOperatorDelegate_6(IntPtr cPtr, System.IntPtr in_state);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_6))]
  private static bool Director6(IntPtr cPtr, System.IntPtr in_state) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    // Touch-down uses a non-owning TouchState, like the other touch callbacks.
    return obj.OnTouchDown(new TouchState(in_state, false));
  }
  public delegate bool SelectAreaOperatorDelegate_7(IntPtr cPtr, System.IntPtr in_state);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_7))]
  private static bool Director7(IntPtr cPtr, System.IntPtr in_state) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    return obj.OnTouchMove(new TouchState(in_state, false));
  }
  public delegate Type SelectAreaOperatorDelegate_8(IntPtr cPtr);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_8))]
  private static Type Director8(IntPtr cPtr) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    // Takes no arguments and returns whatever the subclass's ObjectType override reports.
    return obj.ObjectType();
  }
  public delegate void SelectAreaOperatorDelegate_9(IntPtr cPtr, System.IntPtr in_that);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_9))]
  private static void Director9(IntPtr cPtr, System.IntPtr in_that) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    // The argument is wrapped as a plain Operator, not a SelectAreaOperator, so overrides of
    // Assign receive the base type. The wrapper does not own the native object.
    obj.Assign(new Operator(in_that, false));
  }
  public delegate bool SelectAreaOperatorDelegate_10(IntPtr cPtr, System.IntPtr in_that);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_10))]
  private static bool Director10(IntPtr cPtr, System.IntPtr in_that) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    // Same base-type, non-owning wrapping as Assign. The comparison result returns to native code.
    return obj.Equals(new Operator(in_that, false));
  }
  public delegate bool SelectAreaOperatorDelegate_11(IntPtr cPtr, System.IntPtr in_state);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_11))]
  private static bool Director11(IntPtr cPtr, System.IntPtr in_state) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    return obj.OnMouseWheel(new MouseState(in_state, false));
  }
  public delegate bool SelectAreaOperatorDelegate_12(IntPtr cPtr, System.IntPtr in_state);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_12))]
  private static bool Director12(IntPtr cPtr, System.IntPtr in_state) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    return obj.OnMouseEnter(new MouseState(in_state, false));
  }
  public delegate bool SelectAreaOperatorDelegate_13(IntPtr cPtr, System.IntPtr in_state);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_13))]
  private static bool Director13(IntPtr cPtr, System.IntPtr in_state) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    return obj.OnMouseLeave(new MouseState(in_state, false));
  }
  public delegate bool SelectAreaOperatorDelegate_14(IntPtr cPtr, System.IntPtr in_state);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_14))]
  private static bool Director14(IntPtr cPtr, System.IntPtr in_state) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    // Keyboard events get a non-owning KeyboardState wrapper, as do key-up events below.
    return obj.OnKeyDown(new KeyboardState(in_state, false));
  }
  public delegate bool SelectAreaOperatorDelegate_15(IntPtr cPtr, System.IntPtr in_state);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_15))]
  private static bool Director15(IntPtr cPtr, System.IntPtr in_state) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    return obj.OnKeyUp(new KeyboardState(in_state, false));
  }
  public delegate bool SelectAreaOperatorDelegate_16(IntPtr cPtr, string in_text);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_16))]
  private static bool Director16(IntPtr cPtr, string in_text) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    // The text comes in as a managed string already converted by the runtime's marshaling, so it
    // is passed to the override without further work.
    return obj.OnTextInput(in_text);
  }
  public delegate bool SelectAreaOperatorDelegate_17(IntPtr cPtr, System.IntPtr in_event);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_17))]
  private static bool Director17(IntPtr cPtr, System.IntPtr in_event) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    // The timer event is wrapped without ownership, like the state objects above.
    return obj.OnTimerTick(new TimerTickEvent(in_event, false));
  }
  public delegate void SelectAreaOperatorDelegate_18(IntPtr cPtr, System.IntPtr in_detached_view);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_18))]
  private static void Director18(IntPtr cPtr, System.IntPtr in_detached_view) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    // Mirror of the view-attached callback, again with a non-owning View.
    obj.OnViewDetached(new View(in_detached_view, false));
  }
  public delegate void SelectAreaOperatorDelegate_19(IntPtr cPtr);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_19))]
  private static void Director19(IntPtr cPtr) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    // Model attach and detach carry no arguments, so only the instance lookup is needed.
    obj.OnModelAttached();
  }
  public delegate void SelectAreaOperatorDelegate_20(IntPtr cPtr);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_20))]
  private static void Director20(IntPtr cPtr) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    obj.OnModelDetached();
  }
  public delegate bool SelectAreaOperatorDelegate_21(IntPtr cPtr, System.IntPtr in_state);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_21))]
  private static bool Director21(IntPtr cPtr, System.IntPtr in_state) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    // Lets a subclass's IsMouseTriggered decide whether a mouse state should start the operator,
    // given the non-owning MouseState.
    return obj.IsMouseTriggered(new MouseState(in_state, false));
  }
  public delegate Type SelectAreaOperatorDelegate_22(IntPtr cPtr);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_22))]
  private static Type Director22(IntPtr cPtr) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    return obj.Type();
  }
  public delegate bool SelectAreaOperatorDelegate_23(IntPtr cPtr);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_23))]
  private static bool Director23(IntPtr cPtr) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    // Both Empty and Reset take only the instance pointer and forward directly to the override.
    return obj.Empty();
  }
  public delegate void SelectAreaOperatorDelegate_24(IntPtr cPtr);

  [MonoPInvokeCallbackAttribute (typeof(SelectAreaOperatorDelegate_24))]
  private static void Director24(IntPtr cPtr) {
    SelectAreaOperator obj = (SelectAreaOperator)HPS.Operator.FindCachedObject(cPtr);
    obj.Reset();
  }

  protected internal override System.IntPtr GetNonDirectorClassID() {
    // Returns a class identifier straight from native code, with no exception check afterwards.
    return HPS_pinvoke_hps_sprk_ops.HPS_SelectAreaOperator_nondirector_classid();
  }

  /// <summary>
  /// Kept static so this delegate stays reachable for the program's lifetime after it is handed to
  /// native code in DirectorConnect.
  /// </summary>
  private static Operator.RemoveCacheItemDelegate removeCacheItemDelegate = new Operator.RemoveCacheItemDelegate(Operator.RemoveCachedObject);
  /// <summary>
  /// Parameter lists for DerivedClassHasMethod, indexed like the delegates. For example,
  /// methodTypes2 holds MouseState for OnMouseUp and methodTypes16 holds string for OnTextInput. An
  /// empty array matches a method with no parameters.
  /// </summary>
  private static System.Type[] methodTypes0 = new System.Type[]{};
  private static System.Type[] methodTypes1 = new System.Type[]{typeof(View)};
  private static System.Type[] methodTypes2 = new System.Type[]{typeof(MouseState)};
  private static System.Type[] methodTypes3 = new System.Type[]{typeof(TouchState)};
  private static System.Type[] methodTypes4 = new System.Type[]{typeof(MouseState)};
  private static System.Type[] methodTypes5 = new System.Type[]{typeof(MouseState)};
  private static System.Type[] methodTypes6 = new System.Type[]{typeof(TouchState)};
  private static System.Type[] methodTypes7 = new System.Type[]{typeof(TouchState)};
  private static System.Type[] methodTypes8 = new System.Type[]{};
  private static System.Type[] methodTypes9 = new System.Type[]{typeof(Operator)};
  private static System.Type[] methodTypes10 = new System.Type[]{typeof(Operator)};
  private static System.Type[] methodTypes11 = new System.Type[]{typeof(MouseState)};
  private static System.Type[] methodTypes12 = new System.Type[]{typeof(MouseState)};
  private static System.Type[] methodTypes13 = new System.Type[]{typeof(MouseState)};
  private static System.Type[] methodTypes14 = new System.Type[]{typeof(KeyboardState)};
  private static System.Type[] methodTypes15 = new System.Type[]{typeof(KeyboardState)};
  private static System.Type[] methodTypes16 = new System.Type[]{typeof(string)};
  private static System.Type[] methodTypes17 = new System.Type[]{typeof(TimerTickEvent)};
  private static System.Type[] methodTypes18 = new System.Type[]{typeof(View)};
  private static System.Type[] methodTypes19 = new System.Type[]{};
  private static System.Type[] methodTypes20 = new System.Type[]{};
  private static System.Type[] methodTypes21 = new System.Type[]{typeof(MouseState)};
  private static System.Type[] methodTypes22 = new System.Type[]{};
  private static System.Type[] methodTypes23 = new System.Type[]{};
  private static System.Type[] methodTypes24 = new System.Type[]{};
}

}
