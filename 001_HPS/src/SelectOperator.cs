/*
 * Wraps a native select operator so managed code can use it and managed subclasses can override
 * its event handlers. Each public constructor creates the native object, keeps both its smart
 * pointer (sptr) and raw pointer (cptr), takes ownership and then calls DirectorConnect; the copy
 * constructor skips all of this when given null. DirectorConnect registers delegates for the
 * virtual methods a subclass overrides, and native code calls back through the static Director
 * methods, which find the managed instance from the raw pointer. In the other direction, each
 * wrapper method calls a native entry point with cptr and then throws any exception the native
 * side left pending. Dispose frees the native object once, through the smart pointer, and only
 * when this instance owns it.
 */
namespace HPS {
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The fields cptr (raw object pointer), sptr (smart pointer) and cMemOwn (ownership flag) are
/// inherited and shared by every constructor, Dispose and the wrapper methods below.
/// </summary>
public class SelectOperator : Operator {
  /// <summary>
  /// There is one delegate field per overridable native virtual, and its number matches
  /// methodTypesN and DirectorN. A field stays null unless a subclass overrides that method.
  /// Keeping the delegate in an instance field stops the garbage collector from reclaiming it while
  /// native code still holds its function pointer.
  /// </summary>
  private SelectOperatorDelegate_0 hpsDelegate0;
  private SelectOperatorDelegate_1 hpsDelegate1;
  private SelectOperatorDelegate_2 hpsDelegate2;
  private SelectOperatorDelegate_3 hpsDelegate3;
  private SelectOperatorDelegate_4 hpsDelegate4;
  private SelectOperatorDelegate_5 hpsDelegate5;
  private SelectOperatorDelegate_6 hpsDelegate6;
  private SelectOperatorDelegate_7 hpsDelegate7;
  private SelectOperatorDelegate_8 hpsDelegate8;
  private SelectOperatorDelegate_9 hpsDelegate9;
  private SelectOperatorDelegate_10 hpsDelegate10;
  private SelectOperatorDelegate_11 hpsDelegate11;
  private SelectOperatorDelegate_12 hpsDelegate12;
  private SelectOperatorDelegate_13 hpsDelegate13;
  private SelectOperatorDelegate_14 hpsDelegate14;
  private SelectOperatorDelegate_15 hpsDelegate15;
  private SelectOperatorDelegate_16 hpsDelegate16;
  private SelectOperatorDelegate_17 hpsDelegate17;
  private SelectOperatorDelegate_18 hpsDelegate18;
  private SelectOperatorDelegate_19 hpsDelegate19;
  private SelectOperatorDelegate_20 hpsDelegate20;
  private SelectOperatorDelegate_21 hpsDelegate21;
  private SelectOperatorDelegate_22 hpsDelegate22;
  private SelectOperatorDelegate_23 hpsDelegate23;
  private SelectOperatorDelegate_24 hpsDelegate24;

  /// <summary>
  /// Leaves the handles as given; the public constructors pass IntPtr.Zero and false, then fill in
  /// cptr, sptr and cMemOwn themselves.
  /// </summary>
  internal SelectOperator(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {
  }

  /// <summary>
  /// Frees the native object through the smart pointer, not the raw cptr, because the smart pointer
  /// is the handle the constructors obtained from native creation.
  /// </summary>
  protected internal override void deleteCptr() {
    if (sptr.Handle != IntPtr.Zero) {
      HPS_pinvoke_hps_sprk_ops.HPS_SelectOperator_delete(sptr);
      // Clearing sptr makes a second call a no-op instead of a second delete.
      sptr = new HandleRef(null, IntPtr.Zero);
    }
  }

  /// <summary>
  /// The finalizer only runs when Dispose was never called, because Dispose suppresses
  /// finalization.
  /// </summary>
  ~SelectOperator() {
    Dispose();
  }

  public override void Dispose() {
    // The lock keeps the check, clear and delete sequence together if Dispose runs on two threads
    // at once.
    lock(this) {
      if (cptr.Handle != IntPtr.Zero) {
        if (cMemOwn) {
          // The flag is cleared before deleteCptr so that a repeated Dispose cannot reach the
          // native delete again.
          cMemOwn = false;
          deleteCptr();
        }
        // cptr is reset even when this instance did not own the object, so later wrapper calls
        // pass a zero handle instead of a stale one.
        cptr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      // The base Dispose runs last, after this class has released its own handles.
      base.Dispose();
    }
  }

  /// <summary>
  /// The order matters: create natively, check for a pending exception, derive the raw pointer,
  /// store both handles, take ownership, then connect directors. DirectorConnect needs cptr already
  /// set, because it passes cptr to RegisterCallbacks.
  /// </summary>
  public SelectOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger) : this(IntPtr.Zero, false) {
    // Enum arguments are passed by ref only to match the native signature; the constructor does
    // not read them afterward.
    IntPtr smartPtr = HPS_pinvoke_hps_sprk_ops.HPS_SelectOperator_SelectOperator_0_0(ref in_mouse_trigger, ref in_modifier_trigger, true);
    // The check runs before smartPtr is used, so a failed creation never gets wrapped or owned.
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    // The raw object pointer comes from the smart pointer; the Director callbacks later receive
    // this same pointer as cPtr.
    IntPtr ptr = HPS_pinvoke_hps_sprk_ops.HPS_SelectOperator_rentalPtrGet(smartPtr);
    cptr = new HandleRef(this, ptr);
    sptr = new HandleRef(this, smartPtr);
    // Owning the object means Dispose, or the finalizer, will delete it through sptr.
    cMemOwn = true;
    DirectorConnect();
    // A second check catches native errors raised while callbacks were being registered.
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Follows the same sequence as the two-argument constructor, but only a mouse trigger is given.
  /// </summary>
  public SelectOperator(MouseButtons in_mouse_trigger) : this(IntPtr.Zero, false) {
    IntPtr smartPtr = HPS_pinvoke_hps_sprk_ops.HPS_SelectOperator_SelectOperator_0_1(ref in_mouse_trigger, true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    IntPtr ptr = HPS_pinvoke_hps_sprk_ops.HPS_SelectOperator_rentalPtrGet(smartPtr);
    cptr = new HandleRef(this, ptr);
    sptr = new HandleRef(this, smartPtr);
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Follows the same sequence, with no trigger arguments.
  /// </summary>
  public SelectOperator() : this(IntPtr.Zero, false) {
    IntPtr smartPtr = HPS_pinvoke_hps_sprk_ops.HPS_SelectOperator_SelectOperator_0_2(true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    IntPtr ptr = HPS_pinvoke_hps_sprk_ops.HPS_SelectOperator_rentalPtrGet(smartPtr);
    cptr = new HandleRef(this, ptr);
    sptr = new HandleRef(this, smartPtr);
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  public SelectOperator(SelectOperator in_that) : this(IntPtr.Zero, false) {
    // With a null source the instance keeps zero handles and no ownership, DirectorConnect is
    // never called, and Dispose has nothing to free.
    if (in_that == null) return;
    // The source's pointer is read without taking ownership, so in_that keeps its own native
    // object.
    IntPtr smartPtr = HPS_pinvoke_hps_sprk_ops.HPS_SelectOperator_SelectOperator_1(Object.getCPtr(in_that, false), true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    IntPtr ptr = HPS_pinvoke_hps_sprk_ops.HPS_SelectOperator_rentalPtrGet(smartPtr);
    cptr = new HandleRef(this, ptr);
    sptr = new HandleRef(this, smartPtr);
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// The native side writes a string handle, which is wrapped, converted and disposed before the
  /// pending-exception check. That order releases the native string even when an exception is then
  /// thrown.
  /// </summary>
  public override string GetName() {
    string ret = null;
    IntPtr ret_str;
    // An exact SelectOperator uses the plain entry point. Any subclass, including a subclass
    // override that calls base.GetName(), takes the Explicit entry point.
    if (this.GetType() == typeof(SelectOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_SelectOperator_GetName(cptr, out ret_str);
    else
      HPS_pinvoke_hps_sprk_ops.HPS_SelectOperator_ExplicitGetName(cptr, out ret_str);
    InternalString ret_wrap = new InternalString(ret_str, true) ; 
    ret = ret_wrap.ToString();
    ret_wrap.Dispose();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }
  public override bool OnMouseDown(MouseState in_state) {
    bool ret;
    // The plain and Explicit entry points are split by runtime type, as in GetName. in_state is
    // passed by pointer without transferring ownership.
    if (this.GetType() == typeof(SelectOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_SelectOperator_OnMouseDown(cptr, Object.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_SelectOperator_ExplicitOnMouseDown(cptr, Object.getCPtr(in_state, false));
    // The result is stored first and returned only when no native exception is pending.
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// Uses the same plain/Explicit split by runtime type as OnMouseDown, for touch input.
  /// </summary>
  public override bool OnTouchDown(TouchState in_state) {
    bool ret;
    if (this.GetType() == typeof(SelectOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_SelectOperator_OnTouchDown(cptr, Object.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_SelectOperator_ExplicitOnTouchDown(cptr, Object.getCPtr(in_state, false));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  public SelectionResults GetActiveSelection() {
    // The returned native pointer is wrapped with the ownership flag set, so the caller gets a
    // SelectionResults that should be disposed when no longer needed.
    SelectionResults ret = new SelectionResults(HPS_pinvoke_hps_sprk_ops.HPS_SelectOperator_GetActiveSelection(cptr), true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// The options kit is passed by pointer; this wrapper does not take or release ownership of
  /// in_options.
  /// </summary>
  public void SetSelectionOptions(SelectionOptionsKit in_options) {
    HPS_pinvoke_hps_sprk_ops.HPS_SelectOperator_SetSelectionOptions(cptr, Object.getCPtr(in_options, false));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  public SelectionOptionsKit GetSelectionOptions() {
    // Like GetActiveSelection, the returned kit is wrapped with ownership set.
    SelectionOptionsKit ret = new SelectionOptionsKit(HPS_pinvoke_hps_sprk_ops.HPS_SelectOperator_GetSelectionOptions(cptr), true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// Runs once per constructed instance. An unset delegate is passed as null, so the native side
  /// gets a callback only for methods a subclass actually overrides.
  /// </summary>
  private void DirectorConnect() {
    // A plain SelectOperator skips all reflection, leaves all 25 delegates null, and registers
    // nothing but nulls below.
    if (IsUserDerived()) {
      if (DerivedClassHasMethod("GetName", methodTypes0))
        hpsDelegate0 = new SelectOperatorDelegate_0(Director0);
      if (DerivedClassHasMethod("OnMouseDown", methodTypes1))
        hpsDelegate1 = new SelectOperatorDelegate_1(Director1);
      if (DerivedClassHasMethod("OnTouchDown", methodTypes2))
        hpsDelegate2 = new SelectOperatorDelegate_2(Director2);
      if (DerivedClassHasMethod("ObjectType", methodTypes3))
        hpsDelegate3 = new SelectOperatorDelegate_3(Director3);
      if (DerivedClassHasMethod("Assign", methodTypes4))
        hpsDelegate4 = new SelectOperatorDelegate_4(Director4);
      if (DerivedClassHasMethod("Equals", methodTypes5))
        hpsDelegate5 = new SelectOperatorDelegate_5(Director5);
      if (DerivedClassHasMethod("OnMouseUp", methodTypes6))
        hpsDelegate6 = new SelectOperatorDelegate_6(Director6);
      if (DerivedClassHasMethod("OnMouseMove", methodTypes7))
        hpsDelegate7 = new SelectOperatorDelegate_7(Director7);
      if (DerivedClassHasMethod("OnMouseWheel", methodTypes8))
        hpsDelegate8 = new SelectOperatorDelegate_8(Director8);
      if (DerivedClassHasMethod("OnMouseEnter", methodTypes9))
        hpsDelegate9 = new SelectOperatorDelegate_9(Director9);
      if (DerivedClassHasMethod("OnMouseLeave", methodTypes10))
        hpsDelegate10 = new SelectOperatorDelegate_10(Director10);
      if (DerivedClassHasMethod("OnTouchUp", methodTypes11))
        hpsDelegate11 = new SelectOperatorDelegate_11(Director11);
      if (DerivedClassHasMethod("OnTouchMove", methodTypes12))
        hpsDelegate12 = new SelectOperatorDelegate_12(Director12);
      if (DerivedClassHasMethod("OnKeyDown", methodTypes13))
        hpsDelegate13 = new SelectOperatorDelegate_13(Director13);
      if (DerivedClassHasMethod("OnKeyUp", methodTypes14))
        hpsDelegate14 = new SelectOperatorDelegate_14(Director14);
      if (DerivedClassHasMethod("OnTextInput", methodTypes15))
        hpsDelegate15 = new SelectOperatorDelegate_15(Director15);
      if (DerivedClassHasMethod("OnTimerTick", methodTypes16))
        hpsDelegate16 = new SelectOperatorDelegate_16(Director16);
      if (DerivedClassHasMethod("OnViewAttached", methodTypes17))
        hpsDelegate17 = new SelectOperatorDelegate_17(Director17);
      if (DerivedClassHasMethod("OnViewDetached", methodTypes18))
        hpsDelegate18 = new SelectOperatorDelegate_18(Director18);
      if (DerivedClassHasMethod("OnModelAttached", methodTypes19))
        hpsDelegate19 = new SelectOperatorDelegate_19(Director19);
      if (DerivedClassHasMethod("OnModelDetached", methodTypes20))
        hpsDelegate20 = new SelectOperatorDelegate_20(Director20);
      if (DerivedClassHasMethod("IsMouseTriggered", methodTypes21))
        hpsDelegate21 = new SelectOperatorDelegate_21(Director21);
      if (DerivedClassHasMethod("Type", methodTypes22))
        hpsDelegate22 = new SelectOperatorDelegate_22(Director22);
      if (DerivedClassHasMethod("Empty", methodTypes23))
        hpsDelegate23 = new SelectOperatorDelegate_23(Director23);
      if (DerivedClassHasMethod("Reset", methodTypes24))
        hpsDelegate24 = new SelectOperatorDelegate_24(Director24);
      // This shares the single static removeCacheItemDelegate and is repeated for every subclass
      // instance constructed.
      HPS_pinvoke_hps_sprk_ops.HPS_SelectOperator_RegisterCacheCallback(removeCacheItemDelegate);
  }
    // Runs for every instance, derived or not, and binds the delegates to this object's cptr.
    HPS_pinvoke_hps_sprk_ops.HPS_SelectOperator_RegisterCallbacks(cptr, hpsDelegate0, hpsDelegate1, hpsDelegate2, hpsDelegate3, hpsDelegate4, hpsDelegate5, hpsDelegate6, hpsDelegate7, hpsDelegate8, hpsDelegate9, hpsDelegate10, hpsDelegate11, hpsDelegate12, hpsDelegate13, hpsDelegate14, hpsDelegate15, hpsDelegate16, hpsDelegate17, hpsDelegate18, hpsDelegate19, hpsDelegate20, hpsDelegate21, hpsDelegate22, hpsDelegate23, hpsDelegate24);
  }

  /// <summary>
  /// Returns false for SelectOperator itself, because IsSubclassOf excludes the type itself.
  /// </summary>
  protected override bool IsUserDerived() {
    return (this.GetType().IsSubclassOf(typeof(SelectOperator)));
  }

  /// <summary>
  /// Looks up the instance method with exactly the given parameter types, public or not. It reports
  /// true only when the found method is declared below SelectOperator. For example, MySel :
  /// SelectOperator overriding OnMouseDown(MouseState) gives DeclaringType MySel, so true. If
  /// OnMouseUp is not overridden, DeclaringType is SelectOperator or an ancestor, so false.
  /// </summary>
  protected override bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName,System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, methodTypes, null);
    return (methodInfo.DeclaringType.IsSubclassOf(typeof(SelectOperator)));
  }
  /// <summary>
  /// The delegate is static so one instance lives as long as the type and stays valid for native
  /// code across all registrations.
  /// </summary>
  private static RemoveCacheItemDelegate removeCacheItemDelegate = new RemoveCacheItemDelegate(RemoveCachedObject);

  /// <summary>
  /// These are the native callback signatures, indexed like the directors. Delegate 0 returns the
  /// name by writing into a caller-supplied buffer of ret_maxsize bytes and returning the byte
  /// count.
  /// </summary>
  public delegate int SelectOperatorDelegate_0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str);
  public delegate bool SelectOperatorDelegate_1(IntPtr cPtr, IntPtr in_state);
  public delegate bool SelectOperatorDelegate_2(IntPtr cPtr, IntPtr in_state);
  public delegate Type SelectOperatorDelegate_3(IntPtr cPtr);
  public delegate void SelectOperatorDelegate_4(IntPtr cPtr, IntPtr in_that);
  public delegate bool SelectOperatorDelegate_5(IntPtr cPtr, IntPtr in_that);
  public delegate bool SelectOperatorDelegate_6(IntPtr cPtr, IntPtr in_state);
  public delegate bool SelectOperatorDelegate_7(IntPtr cPtr, IntPtr in_state);
  public delegate bool SelectOperatorDelegate_8(IntPtr cPtr, IntPtr in_state);
  public delegate bool SelectOperatorDelegate_9(IntPtr cPtr, IntPtr in_state);
  public delegate bool SelectOperatorDelegate_10(IntPtr cPtr, IntPtr in_state);
  public delegate bool SelectOperatorDelegate_11(IntPtr cPtr, IntPtr in_state);
  public delegate bool SelectOperatorDelegate_12(IntPtr cPtr, IntPtr in_state);
  public delegate bool SelectOperatorDelegate_13(IntPtr cPtr, IntPtr in_state);
  public delegate bool SelectOperatorDelegate_14(IntPtr cPtr, IntPtr in_state);
  /// <summary>
  /// This is the only callback whose argument arrives as a managed string rather than a pointer to
  /// wrap.
  /// </summary>
  public delegate bool SelectOperatorDelegate_15(IntPtr cPtr, string in_text);
  public delegate bool SelectOperatorDelegate_16(IntPtr cPtr, IntPtr in_event);
  public delegate void SelectOperatorDelegate_17(IntPtr cPtr, IntPtr in_attached_view);
  public delegate void SelectOperatorDelegate_18(IntPtr cPtr, IntPtr in_detached_view);
  public delegate void SelectOperatorDelegate_19(IntPtr cPtr);
  public delegate void SelectOperatorDelegate_20(IntPtr cPtr);
  public delegate bool SelectOperatorDelegate_21(IntPtr cPtr, IntPtr in_state);
  public delegate Type SelectOperatorDelegate_22(IntPtr cPtr);
  public delegate bool SelectOperatorDelegate_23(IntPtr cPtr);
  public delegate void SelectOperatorDelegate_24(IntPtr cPtr);
  /// <summary>
  /// The parameter lists passed to DerivedClassHasMethod use the same indices as the delegates. An
  /// empty array matches the parameterless overload.
  /// </summary>
  private static System.Type[] methodTypes0 = new System.Type[] {};
  private static System.Type[] methodTypes1 = new System.Type[] {typeof(MouseState)};
  private static System.Type[] methodTypes2 = new System.Type[] {typeof(TouchState)};
  private static System.Type[] methodTypes3 = new System.Type[] {};
  private static System.Type[] methodTypes4 = new System.Type[] {typeof(Operator)};
  private static System.Type[] methodTypes5 = new System.Type[] {typeof(Operator)};
  private static System.Type[] methodTypes6 = new System.Type[] {typeof(MouseState)};
  private static System.Type[] methodTypes7 = new System.Type[] {typeof(MouseState)};
  private static System.Type[] methodTypes8 = new System.Type[] {typeof(MouseState)};
  private static System.Type[] methodTypes9 = new System.Type[] {typeof(MouseState)};
  private static System.Type[] methodTypes10 = new System.Type[] {typeof(MouseState)};
  private static System.Type[] methodTypes11 = new System.Type[] {typeof(TouchState)};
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

  /// <summary>
  /// Each director is static and carries MonoPInvokeCallback so that native code can call it on
  /// ahead-of-time compiled runtimes. Instance state is reached through cPtr.
  /// </summary>
  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_0))]
  private static int Director0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str)
  {
    // FindCachedObject maps the raw native pointer back to the managed wrapper, and the cast
    // assumes that wrapper is a SelectOperator.
    string ret = ((SelectOperator)Operator.FindCachedObject(cPtr)).GetName();
    // The name is encoded as UTF-8 bytes because the native side gets raw bytes, not a managed
    // string.
    byte[] ret_bytes = System.Text.Encoding.UTF8.GetBytes(ret);
    // The copy is capped at the buffer size. For example, a 6-byte name with ret_maxsize 64 copies
    // 6 bytes, while a 100-byte name with ret_maxsize 64 copies only the first 64.
    int copy_size = Math.Min(ret_bytes.Length, ret_maxsize);
    Marshal.Copy(ret_bytes, 0, ret_str, copy_size);
    // The returned count tells the native side how many bytes were written, since no terminator is
    // appended.
    return copy_size;
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_1))]
  private static bool Director1(IntPtr cPtr, IntPtr in_state)
  {
    // The state is wrapped without ownership, so the wrapper never frees the native event object
    // it borrows.
    bool ret = ((SelectOperator)Operator.FindCachedObject(cPtr)).OnMouseDown(new MouseState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_2))]
  private static bool Director2(IntPtr cPtr, IntPtr in_state)
  {
    bool ret = ((SelectOperator)Operator.FindCachedObject(cPtr)).OnTouchDown(new TouchState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_3))]
  private static Type Director3(IntPtr cPtr)
  {
    Type ret = ((SelectOperator)Operator.FindCachedObject(cPtr)).ObjectType();
    return ret;
  }

  /// <summary>
  /// in_that is wrapped as a non-owning base Operator, so an Assign override receives the base
  /// type, matching methodTypes4.
  /// </summary>
  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_4))]
  private static void Director4(IntPtr cPtr, IntPtr in_that)
  {
    ((SelectOperator)Operator.FindCachedObject(cPtr)).Assign(new Operator(in_that, false));
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_5))]
  private static bool Director5(IntPtr cPtr, IntPtr in_that)
  {
    // This calls the Equals(Operator) overload, not object.Equals, because the argument is
    // statically an Operator.
    bool ret = ((SelectOperator)Operator.FindCachedObject(cPtr)).Equals(new Operator(in_that, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_6))]
  private static bool Director6(IntPtr cPtr, IntPtr in_state)
  {
    bool ret = ((SelectOperator)Operator.FindCachedObject(cPtr)).OnMouseUp(new MouseState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_7))]
  private static bool Director7(IntPtr cPtr, IntPtr in_state)
  {
    bool ret = ((SelectOperator)Operator.FindCachedObject(cPtr)).OnMouseMove(new MouseState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_8))]
  private static bool Director8(IntPtr cPtr, IntPtr in_state)
  {
    bool ret = ((SelectOperator)Operator.FindCachedObject(cPtr)).OnMouseWheel(new MouseState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_9))]
  private static bool Director9(IntPtr cPtr, IntPtr in_state)
  {
    bool ret = ((SelectOperator)Operator.FindCachedObject(cPtr)).OnMouseEnter(new MouseState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_10))]
  private static bool Director10(IntPtr cPtr, IntPtr in_state)
  {
    bool ret = ((SelectOperator)Operator.FindCachedObject(cPtr)).OnMouseLeave(new MouseState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_11))]
  private static bool Director11(IntPtr cPtr, IntPtr in_state)
  {
    bool ret = ((SelectOperator)Operator.FindCachedObject(cPtr)).OnTouchUp(new TouchState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_12))]
  private static bool Director12(IntPtr cPtr, IntPtr in_state)
  {
    bool ret = ((SelectOperator)Operator.FindCachedObject(cPtr)).OnTouchMove(new TouchState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_13))]
  private static bool Director13(IntPtr cPtr, IntPtr in_state)
  {
    bool ret = ((SelectOperator)Operator.FindCachedObject(cPtr)).OnKeyDown(new KeyboardState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_14))]
  private static bool Director14(IntPtr cPtr, IntPtr in_state)
  {
    bool ret = ((SelectOperator)Operator.FindCachedObject(cPtr)).OnKeyUp(new KeyboardState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_15))]
  private static bool Director15(IntPtr cPtr, string in_text)
  {
    // The runtime has already marshaled the text into a managed string before the override runs.
    bool ret = ((SelectOperator)Operator.FindCachedObject(cPtr)).OnTextInput(in_text);
    return ret;
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_16))]
  private static bool Director16(IntPtr cPtr, IntPtr in_event)
  {
    // The timer event wrapper does not own its pointer, like the other argument wrappers.
    bool ret = ((SelectOperator)Operator.FindCachedObject(cPtr)).OnTimerTick(new TimerTickEvent(in_event, false));
    return ret;
  }

  /// <summary>
  /// The view passed to the override is a non-owning wrapper; disposing it leaves the attached
  /// native view alone.
  /// </summary>
  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_17))]
  private static void Director17(IntPtr cPtr, IntPtr in_attached_view)
  {
    ((SelectOperator)Operator.FindCachedObject(cPtr)).OnViewAttached(new View(in_attached_view, false));
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_18))]
  private static void Director18(IntPtr cPtr, IntPtr in_detached_view)
  {
    ((SelectOperator)Operator.FindCachedObject(cPtr)).OnViewDetached(new View(in_detached_view, false));
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_19))]
  private static void Director19(IntPtr cPtr)
  {
    ((SelectOperator)Operator.FindCachedObject(cPtr)).OnModelAttached();
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_20))]
  private static void Director20(IntPtr cPtr)
  {
    ((SelectOperator)Operator.FindCachedObject(cPtr)).OnModelDetached();
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_21))]
  private static bool Director21(IntPtr cPtr, IntPtr in_state)
  {
    bool ret = ((SelectOperator)Operator.FindCachedObject(cPtr)).IsMouseTriggered(new MouseState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_22))]
  private static Type Director22(IntPtr cPtr)
  {
    // The result of the managed Type() override is returned to native code as a value.
    Type ret = ((SelectOperator)Operator.FindCachedObject(cPtr)).Type();
    return ret;
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_23))]
  private static bool Director23(IntPtr cPtr)
  {
    bool ret = ((SelectOperator)Operator.FindCachedObject(cPtr)).Empty();
    return ret;
  }

  [MonoPInvokeCallback(typeof(SelectOperatorDelegate_24))]
  private static void Director24(IntPtr cPtr)
  {
    ((SelectOperator)Operator.FindCachedObject(cPtr)).Reset();
  }


  /// <summary>
  /// Overrides the base hook with the identifier the native side reports for the SelectOperator
  /// class.
  /// </summary>
  protected internal override IntPtr GetNonDirectorClassID()
  {
    {
      return HPS_pinvoke_hps_sprk_ops.HPS_SelectOperator_nondirector_classid();
    }
  }

}

}
