/*
 * Wraps a native highlight-area operator so managed code can create it, set its highlight options
 * and override its event handlers. Each public constructor creates the native object, keeps the
 * creation result in sptr and the pointer derived from it in cptr, takes ownership and then calls
 * DirectorConnect. DirectorConnect hands native code one delegate slot per overridable method.
 * When a subclass overrides one of those methods, native calls come back through a static Director
 * method, which looks up the managed wrapper by pointer and calls the override. The constructors
 * and operator methods check HPSPendingException after their native call, so native failures
 * surface as managed exceptions, and Dispose or the finalizer releases an owned native object
 * through deleteCptr.
 */
namespace HPS {

public class HighlightAreaOperator : SelectAreaOperator {
  /// <summary>
  /// One delegate slot per overridable method, indexed to match Director0 to Director24 and
  /// methodTypes0 to methodTypes24. Each slot stays null unless DirectorConnect finds a subclass
  /// override. Keeping the delegates in instance fields keeps them reachable for as long as this
  /// wrapper lives, because a delegate that only native code refers to can be collected by the
  /// garbage collector.
  /// </summary>
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_0 hpsDelegate0;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_1 hpsDelegate1;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_2 hpsDelegate2;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_3 hpsDelegate3;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_4 hpsDelegate4;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_5 hpsDelegate5;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_6 hpsDelegate6;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_7 hpsDelegate7;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_8 hpsDelegate8;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_9 hpsDelegate9;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_10 hpsDelegate10;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_11 hpsDelegate11;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_12 hpsDelegate12;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_13 hpsDelegate13;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_14 hpsDelegate14;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_15 hpsDelegate15;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_16 hpsDelegate16;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_17 hpsDelegate17;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_18 hpsDelegate18;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_19 hpsDelegate19;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_20 hpsDelegate20;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_21 hpsDelegate21;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_22 hpsDelegate22;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_23 hpsDelegate23;
  private HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_24 hpsDelegate24;

  /// <summary>
  /// Only passes a given pointer and ownership flag to the base class. The public constructors
  /// chain here with IntPtr.Zero and false, then create the native object and set both handles
  /// themselves.
  /// </summary>
  internal HighlightAreaOperator(global::System.IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {}

  /// <summary>
  /// Deletes the native object through sptr, the handle returned at creation, not through cptr.
  /// Zeroing sptr afterwards makes a repeat call do nothing, because the guard skips a zero handle.
  /// </summary>
  protected internal override void deleteCptr() {
    if(sptr.Handle != global::System.IntPtr.Zero) {
      HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_delete(sptr);
      sptr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
    }
  }

  /// <summary>
  /// Runs only when Dispose was never called, since Dispose suppresses finalization. In that case
  /// it performs the same release on the finalizer thread.
  /// </summary>
  ~HighlightAreaOperator() {
    Dispose();
  }

  /// <summary>
  /// Locks on the instance so that an explicit Dispose and the finalizer cannot release the object
  /// at the same time.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if(cptr.Handle != global::System.IntPtr.Zero) {
        // cMemOwn is cleared before deleteCptr, so a second Dispose never deletes the native
        // object again. When cMemOwn is already false, the handle is only dropped and nothing is
        // deleted.
        if(cMemOwn) {
          cMemOwn = false;
          deleteCptr();
        }
        // cptr is zeroed whether or not this wrapper owned the object, so later method calls pass
        // a zero pointer instead of the old address.
        cptr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
      }
      // Called inside the lock and before base.Dispose, so after an explicit Dispose the finalizer
      // does not run.
      global::System.GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  /// <summary>
  /// Creates the native operator from the mouse button and modifier key triggers, which are passed
  /// by reference along with a trailing true. cptr must be set before DirectorConnect runs, because
  /// the callbacks are registered against cptr.
  /// </summary>
  public HighlightAreaOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger) : this(global::System.IntPtr.Zero, false)
 {
    global::System.IntPtr intPtr = HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_HighlightAreaOperator_0_0(ref in_mouse_trigger, ref in_modifier_trigger, true);
    // Checked before either handle is stored, so a failed creation throws before this wrapper
    // holds a pointer or takes ownership.
    if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
// The creation result goes into sptr and is used only for deletion. cptr holds the pointer
// obtained from it, and the operator methods pass cptr to native code.
global::System.IntPtr cPtr0 = HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_rentalPtrGet(intPtr);
    cptr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr0);
    sptr = new global::System.Runtime.InteropServices.HandleRef(this, intPtr);
    // Ownership is taken only after both handles are set, so Dispose can delete the native object
    // through deleteCptr.
    cMemOwn = true;
    DirectorConnect();
// A second check catches failures raised while DirectorConnect registered the callbacks.
if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
}

  /// <summary>
  /// Same sequence as the two-trigger constructor, except that only the mouse trigger is passed to
  /// native code.
  /// </summary>
  public HighlightAreaOperator(MouseButtons in_mouse_trigger) : this(global::System.IntPtr.Zero, false)
 {
    global::System.IntPtr intPtr = HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_HighlightAreaOperator_0_1(ref in_mouse_trigger, true);
    if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
global::System.IntPtr cPtr0 = HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_rentalPtrGet(intPtr);
    cptr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr0);
    sptr = new global::System.Runtime.InteropServices.HandleRef(this, intPtr);
    cMemOwn = true;
    DirectorConnect();
if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
}

  /// <summary>
  /// Same sequence with no trigger arguments, only the trailing true.
  /// </summary>
  public HighlightAreaOperator() : this(global::System.IntPtr.Zero, false)
 {
    global::System.IntPtr intPtr = HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_HighlightAreaOperator_0_2(true);
    if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
global::System.IntPtr cPtr0 = HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_rentalPtrGet(intPtr);
    cptr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr0);
    sptr = new global::System.Runtime.InteropServices.HandleRef(this, intPtr);
    cMemOwn = true;
    DirectorConnect();
if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
}

  /// <summary>
  /// Copies another operator through native code, reading the source's pointer with getCPtr.
  /// </summary>
  public HighlightAreaOperator(HighlightAreaOperator in_that) : this(global::System.IntPtr.Zero, false)
 {
// With a null source, the constructor returns before any native object is created. The wrapper
// keeps what the chained constructor set up from IntPtr.Zero and false, and it has no native
// object of its own.
if(in_that == null) return;
    global::System.IntPtr intPtr = HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_HighlightAreaOperator_1(HPS.Object.getCPtr(in_that, false), true);
    if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
global::System.IntPtr cPtr0 = HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_rentalPtrGet(intPtr);
    cptr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr0);
    sptr = new global::System.Runtime.InteropServices.HandleRef(this, intPtr);
    cMemOwn = true;
    DirectorConnect();
if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
}

  public override string GetName() {
    string ret;
global::System.IntPtr swigStrAllocated0;
    // A plain HighlightAreaOperator uses the direct entry, and any subclass instance uses the
    // Explicit entry. Native calls to an override arrive through Director0 instead, so for a
    // subclass this body runs from managed calls or from base.GetName().
    if(GetType() == typeof(HighlightAreaOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_GetName(cptr, out swigStrAllocated0);
    else
      HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_ExplicitGetName(cptr, out swigStrAllocated0);
    // The native side hands back an allocated string pointer. It is wrapped in an InternalString
    // with ownership true, copied into a managed string and disposed before the exception check,
    // so it is disposed even when the call then throws.
    HPS.InternalString swigRet0 = new HPS.InternalString(swigStrAllocated0, true);
    ret = swigRet0.ToString();
    swigRet0.Dispose();
if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
return ret;
}

  public override void OnViewAttached(HPS.View in_attached_view) {
    // Same direct-or-Explicit choice as in GetName, with the view passed as a pointer read through
    // getCPtr.
    if(GetType() == typeof(HighlightAreaOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_OnViewAttached(cptr, HPS.Object.getCPtr(in_attached_view, false));
    else
      HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_ExplicitOnViewAttached(cptr, HPS.Object.getCPtr(in_attached_view, false));
if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
}

  public override bool OnMouseUp(HPS.MouseState in_state) {
    bool ret;
    // Returns the native handler's bool and uses the same direct-or-Explicit choice as GetName. A
    // subclass override is reached from native code through Director2, not through this body.
    if(GetType() == typeof(HighlightAreaOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_OnMouseUp(cptr, HPS.Object.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_ExplicitOnMouseUp(cptr, HPS.Object.getCPtr(in_state, false));
    if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
return ret;
}

  public override bool OnTouchUp(HPS.TouchState in_state) {
    bool ret;
    // Same pattern as OnMouseUp, for touch release, with native calls to an override going through
    // Director3.
    if(GetType() == typeof(HighlightAreaOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_OnTouchUp(cptr, HPS.Object.getCPtr(in_state, false));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_ExplicitOnTouchUp(cptr, HPS.Object.getCPtr(in_state, false));
    if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
return ret;
}

  public void SetHighlightOptions(HighlightOptionsKit in_options) {
    // Passes the kit's pointer to native code, reading it through getCPtr just as the other
    // arguments are read.
    HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_SetHighlightOptions(cptr, HPS.Object.getCPtr(in_options, false));
    if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  public HPS.HighlightOptionsKit GetHighlightOptions() {
    // Wraps the returned pointer in a new kit with its ownership flag set to true, unlike the
    // false flag used for callback arguments in the Director methods.
    HPS.HighlightOptionsKit ret = new HPS.HighlightOptionsKit(HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_GetHighlightOptions(cptr), true);
    if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
return ret;
}

/*
  Director bindings implementation
 */

private void DirectorConnect() {
  // Only subclass instances get delegates. For a plain HighlightAreaOperator every slot stays
  // null, and the registration below passes 25 nulls.
  if (IsUserDerived())
  {
    // Each check pairs a method name with the type list at the same index. For example,
    // methodTypes2 holds MouseState, so only OnMouseUp(MouseState) is tested. A delegate is
    // created only where a subclass declares that method.
    if(DerivedClassHasMethod("GetName", methodTypes0)) hpsDelegate0 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_0(Director0);
    if(DerivedClassHasMethod("OnViewAttached", methodTypes1)) hpsDelegate1 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_1(Director1);
    if(DerivedClassHasMethod("OnMouseUp", methodTypes2)) hpsDelegate2 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_2(Director2);
    if(DerivedClassHasMethod("OnTouchUp", methodTypes3)) hpsDelegate3 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_3(Director3);
    if(DerivedClassHasMethod("OnMouseDown", methodTypes4)) hpsDelegate4 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_4(Director4);
    if(DerivedClassHasMethod("OnMouseMove", methodTypes5)) hpsDelegate5 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_5(Director5);
    if(DerivedClassHasMethod("OnTouchDown", methodTypes6)) hpsDelegate6 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_6(Director6);
    if(DerivedClassHasMethod("OnTouchMove", methodTypes7)) hpsDelegate7 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_7(Director7);
    if(DerivedClassHasMethod("ObjectType", methodTypes8)) hpsDelegate8 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_8(Director8);
    if(DerivedClassHasMethod("Assign", methodTypes9)) hpsDelegate9 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_9(Director9);
    if(DerivedClassHasMethod("Equals", methodTypes10)) hpsDelegate10 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_10(Director10);
    if(DerivedClassHasMethod("OnMouseWheel", methodTypes11)) hpsDelegate11 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_11(Director11);
    if(DerivedClassHasMethod("OnMouseEnter", methodTypes12)) hpsDelegate12 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_12(Director12);
    if(DerivedClassHasMethod("OnMouseLeave", methodTypes13)) hpsDelegate13 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_13(Director13);
    if(DerivedClassHasMethod("OnKeyDown", methodTypes14)) hpsDelegate14 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_14(Director14);
    if(DerivedClassHasMethod("OnKeyUp", methodTypes15)) hpsDelegate15 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_15(Director15);
    if(DerivedClassHasMethod("OnTextInput", methodTypes16)) hpsDelegate16 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_16(Director16);
    if(DerivedClassHasMethod("OnTimerTick", methodTypes17)) hpsDelegate17 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_17(Director17);
    if(DerivedClassHasMethod("OnViewDetached", methodTypes18)) hpsDelegate18 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_18(Director18);
    if(DerivedClassHasMethod("OnModelAttached", methodTypes19)) hpsDelegate19 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_19(Director19);
    if(DerivedClassHasMethod("OnModelDetached", methodTypes20)) hpsDelegate20 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_20(Director20);
    if(DerivedClassHasMethod("IsMouseTriggered", methodTypes21)) hpsDelegate21 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_21(Director21);
    if(DerivedClassHasMethod("Type", methodTypes22)) hpsDelegate22 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_22(Director22);
    if(DerivedClassHasMethod("Empty", methodTypes23)) hpsDelegate23 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_23(Director23);
    if(DerivedClassHasMethod("Reset", methodTypes24)) hpsDelegate24 = new HPS.HighlightAreaOperator.HighlightAreaOperatorDelegate_24(Director24);
    // Registers the static removeCacheItemDelegate, which points at Operator.RemoveCachedObject,
    // for the object cache that the Director methods search. It runs each time a subclass instance
    // is constructed, not once per type.
    HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_RegisterCacheCallback(removeCacheItemDelegate);
  }
  // Runs for plain and derived instances alike and registers against cptr, which every constructor
  // sets before calling here. A null slot marks a method with no managed override.
  HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_RegisterCallbacks(cptr, hpsDelegate0, hpsDelegate1, hpsDelegate2, hpsDelegate3, hpsDelegate4, hpsDelegate5, hpsDelegate6, hpsDelegate7, hpsDelegate8, hpsDelegate9, hpsDelegate10, hpsDelegate11, hpsDelegate12, hpsDelegate13, hpsDelegate14, hpsDelegate15, hpsDelegate16, hpsDelegate17, hpsDelegate18, hpsDelegate19, hpsDelegate20, hpsDelegate21, hpsDelegate22, hpsDelegate23, hpsDelegate24);
}

protected override bool IsUserDerived() {
  // IsSubclassOf returns false for the type itself, so a plain instance returns false and only
  // instances of derived types return true.
  return GetType().IsSubclassOf(typeof(HighlightAreaOperator));
}

protected override bool DerivedClassHasMethod(string methodName, global::System.Type[] methodTypes) {
  // Looks up the method on the runtime type by exact parameter types, including non-public
  // instance methods. For example, Equals with methodTypes10 finds Equals(HPS.Operator), not
  // Equals(object). Each name and type list must match a method on the type, because a failed
  // lookup returns null.
  global::System.Reflection.MethodInfo methodInfo = GetType().GetMethod(methodName, global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, null, methodTypes, null);

  // DeclaringType is the class of the most derived declaration found. The result is therefore true
  // only when a subclass overrides or redeclares the method, and false when the method is
  // inherited from HighlightAreaOperator or its ancestors.
  return methodInfo.DeclaringType.IsSubclassOf(typeof(HighlightAreaOperator));
}

/// <summary>
/// Each delegate type mirrors one native callback: the object's native pointer comes first,
/// followed by pointer arguments or a marshalled value.
/// </summary>
public delegate int HighlightAreaOperatorDelegate_0(global::System.IntPtr cPtr, int ret_maxsize, global::System.IntPtr ret_str);

/// <summary>
/// Fills a native buffer of ret_maxsize bytes with the UTF-8 bytes of the name and returns how many
/// bytes it wrote, without adding a terminator.
/// </summary>
[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_0))]
private static int Director0(global::System.IntPtr cPtr, int ret_maxsize, global::System.IntPtr ret_str) {
  // Maps the native pointer back to its managed wrapper through the Operator object cache. The
  // cast relies on these Director methods being registered only by this class's private
  // DirectorConnect.
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  string ret = obj.GetName();
  byte[] ret_bytes = System.Text.Encoding.UTF8.GetBytes(ret);
  // A longer name is cut at the limit. For example, a 12-byte name with ret_maxsize 8 copies and
  // returns 8, while a 5-byte name copies and returns 5.
  int numBytes = System.Math.Min(ret_bytes.Length, ret_maxsize);
  System.Runtime.InteropServices.Marshal.Copy(ret_bytes, 0, ret_str, numBytes);
  return numBytes;
}

public delegate void HighlightAreaOperatorDelegate_1(global::System.IntPtr cPtr, global::System.IntPtr in_attached_view);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_1))]
private static void Director1(global::System.IntPtr cPtr, global::System.IntPtr in_attached_view) {
  // The view pointer is wrapped in a new View with the ownership flag false. The state, event and
  // operator wrappers in the Director methods below are built the same way.
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  obj.OnViewAttached(new HPS.View(in_attached_view, false));
}

public delegate bool HighlightAreaOperatorDelegate_2(global::System.IntPtr cPtr, global::System.IntPtr in_state);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_2))]
private static bool Director2(global::System.IntPtr cPtr, global::System.IntPtr in_state) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  // Calls through the virtual method, so the subclass override handles the native mouse-up event.
  return obj.OnMouseUp(new HPS.MouseState(in_state, false));
}

public delegate bool HighlightAreaOperatorDelegate_3(global::System.IntPtr cPtr, global::System.IntPtr in_state);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_3))]
private static bool Director3(global::System.IntPtr cPtr, global::System.IntPtr in_state) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  return obj.OnTouchUp(new HPS.TouchState(in_state, false));
}

public delegate bool HighlightAreaOperatorDelegate_4(global::System.IntPtr cPtr, global::System.IntPtr in_state);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_4))]
private static bool Director4(global::System.IntPtr cPtr, global::System.IntPtr in_state) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  return obj.OnMouseDown(new HPS.MouseState(in_state, false));
}

public delegate bool HighlightAreaOperatorDelegate_5(global::System.IntPtr cPtr, global::System.IntPtr in_state);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_5))]
private static bool Director5(global::System.IntPtr cPtr, global::System.IntPtr in_state) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  return obj.OnMouseMove(new HPS.MouseState(in_state, false));
}

public delegate bool HighlightAreaOperatorDelegate_6(global::System.IntPtr cPtr, global::System.IntPtr in_state);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_6))]
private static bool Director6(global::System.IntPtr cPtr, global::System.IntPtr in_state) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  // Touch callbacks wrap their pointer as TouchState, matching methodTypes3, methodTypes6 and
  // methodTypes7, and mouse callbacks wrap theirs as MouseState.
  return obj.OnTouchDown(new HPS.TouchState(in_state, false));
}

public delegate bool HighlightAreaOperatorDelegate_7(global::System.IntPtr cPtr, global::System.IntPtr in_state);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_7))]
private static bool Director7(global::System.IntPtr cPtr, global::System.IntPtr in_state) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  return obj.OnTouchMove(new HPS.TouchState(in_state, false));
}

public delegate HPS.Type HighlightAreaOperatorDelegate_8(global::System.IntPtr cPtr);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_8))]
private static HPS.Type Director8(global::System.IntPtr cPtr) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  // ObjectType and Type are separate slots, 8 and 22. Each returns its HPS.Type value straight to
  // native code.
  return obj.ObjectType();
}

public delegate void HighlightAreaOperatorDelegate_9(global::System.IntPtr cPtr, global::System.IntPtr in_that);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_9))]
private static void Director9(global::System.IntPtr cPtr, global::System.IntPtr in_that) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  // The source always arrives as a plain HPS.Operator wrapper, matching the Operator parameter in
  // methodTypes9, whatever the source's actual type.
  obj.Assign(new HPS.Operator(in_that, false));
}

public delegate bool HighlightAreaOperatorDelegate_10(global::System.IntPtr cPtr, global::System.IntPtr in_that);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_10))]
private static bool Director10(global::System.IntPtr cPtr, global::System.IntPtr in_that) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  // Calls the Equals(HPS.Operator) overload that methodTypes10 selected, not object.Equals.
  return obj.Equals(new HPS.Operator(in_that, false));
}

public delegate bool HighlightAreaOperatorDelegate_11(global::System.IntPtr cPtr, global::System.IntPtr in_state);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_11))]
private static bool Director11(global::System.IntPtr cPtr, global::System.IntPtr in_state) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  return obj.OnMouseWheel(new HPS.MouseState(in_state, false));
}

public delegate bool HighlightAreaOperatorDelegate_12(global::System.IntPtr cPtr, global::System.IntPtr in_state);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_12))]
private static bool Director12(global::System.IntPtr cPtr, global::System.IntPtr in_state) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  return obj.OnMouseEnter(new HPS.MouseState(in_state, false));
}

public delegate bool HighlightAreaOperatorDelegate_13(global::System.IntPtr cPtr, global::System.IntPtr in_state);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_13))]
private static bool Director13(global::System.IntPtr cPtr, global::System.IntPtr in_state) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  return obj.OnMouseLeave(new HPS.MouseState(in_state, false));
}

public delegate bool HighlightAreaOperatorDelegate_14(global::System.IntPtr cPtr, global::System.IntPtr in_state);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_14))]
private static bool Director14(global::System.IntPtr cPtr, global::System.IntPtr in_state) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  // Key callbacks 14 and 15 wrap their pointer as KeyboardState, matching methodTypes14 and
  // methodTypes15.
  return obj.OnKeyDown(new HPS.KeyboardState(in_state, false));
}

public delegate bool HighlightAreaOperatorDelegate_15(global::System.IntPtr cPtr, global::System.IntPtr in_state);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_15))]
private static bool Director15(global::System.IntPtr cPtr, global::System.IntPtr in_state) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  return obj.OnKeyUp(new HPS.KeyboardState(in_state, false));
}

public delegate bool HighlightAreaOperatorDelegate_16(global::System.IntPtr cPtr, string in_text);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_16))]
private static bool Director16(global::System.IntPtr cPtr, string in_text) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  // The text already arrives as a managed string through the delegate signature, so no wrapper is
  // built.
  return obj.OnTextInput(in_text);
}

public delegate bool HighlightAreaOperatorDelegate_17(global::System.IntPtr cPtr, global::System.IntPtr in_event);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_17))]
private static bool Director17(global::System.IntPtr cPtr, global::System.IntPtr in_event) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  // The timer event pointer is wrapped in a TimerTickEvent with the ownership flag false before
  // the override sees it.
  return obj.OnTimerTick(new HPS.TimerTickEvent(in_event, false));
}

public delegate void HighlightAreaOperatorDelegate_18(global::System.IntPtr cPtr, global::System.IntPtr in_detached_view);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_18))]
private static void Director18(global::System.IntPtr cPtr, global::System.IntPtr in_detached_view) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  obj.OnViewDetached(new HPS.View(in_detached_view, false));
}

/// <summary>
/// Callbacks 19, 20, 23 and 24 carry only the object pointer, matching the empty type lists at the
/// same indexes.
/// </summary>
public delegate void HighlightAreaOperatorDelegate_19(global::System.IntPtr cPtr);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_19))]
private static void Director19(global::System.IntPtr cPtr) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  obj.OnModelAttached();
}

public delegate void HighlightAreaOperatorDelegate_20(global::System.IntPtr cPtr);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_20))]
private static void Director20(global::System.IntPtr cPtr) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  obj.OnModelDetached();
}

public delegate bool HighlightAreaOperatorDelegate_21(global::System.IntPtr cPtr, global::System.IntPtr in_state);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_21))]
private static bool Director21(global::System.IntPtr cPtr, global::System.IntPtr in_state) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  // IsMouseTriggered gets its own slot, so a subclass can decide from the MouseState whether a
  // press should start the operator.
  return obj.IsMouseTriggered(new HPS.MouseState(in_state, false));
}

public delegate HPS.Type HighlightAreaOperatorDelegate_22(global::System.IntPtr cPtr);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_22))]
private static HPS.Type Director22(global::System.IntPtr cPtr) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  return obj.Type();
}

public delegate bool HighlightAreaOperatorDelegate_23(global::System.IntPtr cPtr);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_23))]
private static bool Director23(global::System.IntPtr cPtr) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  return obj.Empty();
}

public delegate void HighlightAreaOperatorDelegate_24(global::System.IntPtr cPtr);

[MonoPInvokeCallbackAttribute(typeof(HighlightAreaOperatorDelegate_24))]
private static void Director24(global::System.IntPtr cPtr) {
  HPS.HighlightAreaOperator obj = (HPS.HighlightAreaOperator)HPS.Operator.FindCachedObject(cPtr);
  obj.Reset();
}

/// <summary>
/// Returns this class's own native class id, taken from its own entry rather than from the base
/// class.
/// </summary>
protected internal override global::System.IntPtr GetNonDirectorClassID() {
  return HPS_pinvoke_hps_sprk_ops.HPS_HighlightAreaOperator_nondirector_classid();
}

/// <summary>
/// Static, so a single delegate instance serves every registration in DirectorConnect and stays
/// reachable for the life of the type.
/// </summary>
private static HPS.Operator.RemoveCacheItemDelegate removeCacheItemDelegate = new HPS.Operator.RemoveCacheItemDelegate(HPS.Operator.RemoveCachedObject);
/// <summary>
/// These type lists are used by DerivedClassHasMethod, each with the name at the same index in
/// DirectorConnect. Empty arrays select parameterless overloads such as GetName() and Reset().
/// Lists with the same contents, such as indexes 2, 4 and 5, are still kept one per index.
/// </summary>
private static global::System.Type[] methodTypes0 = new global::System.Type[]{};
private static global::System.Type[] methodTypes1 = new global::System.Type[]{typeof(HPS.View)};
private static global::System.Type[] methodTypes2 = new global::System.Type[]{typeof(HPS.MouseState)};
private static global::System.Type[] methodTypes3 = new global::System.Type[]{typeof(HPS.TouchState)};
private static global::System.Type[] methodTypes4 = new global::System.Type[]{typeof(HPS.MouseState)};
private static global::System.Type[] methodTypes5 = new global::System.Type[]{typeof(HPS.MouseState)};
private static global::System.Type[] methodTypes6 = new global::System.Type[]{typeof(HPS.TouchState)};
private static global::System.Type[] methodTypes7 = new global::System.Type[]{typeof(HPS.TouchState)};
private static global::System.Type[] methodTypes8 = new global::System.Type[]{};
private static global::System.Type[] methodTypes9 = new global::System.Type[]{typeof(HPS.Operator)};
private static global::System.Type[] methodTypes10 = new global::System.Type[]{typeof(HPS.Operator)};
private static global::System.Type[] methodTypes11 = new global::System.Type[]{typeof(HPS.MouseState)};
private static global::System.Type[] methodTypes12 = new global::System.Type[]{typeof(HPS.MouseState)};
private static global::System.Type[] methodTypes13 = new global::System.Type[]{typeof(HPS.MouseState)};
private static global::System.Type[] methodTypes14 = new global::System.Type[]{typeof(HPS.KeyboardState)};
private static global::System.Type[] methodTypes15 = new global::System.Type[]{typeof(HPS.KeyboardState)};
/// <summary>
/// typeof(string) matches OnTextInput(string), the only callback whose argument is not a native
/// pointer.
/// </summary>
private static global::System.Type[] methodTypes16 = new global::System.Type[]{typeof(string)};
private static global::System.Type[] methodTypes17 = new global::System.Type[]{typeof(HPS.TimerTickEvent)};
private static global::System.Type[] methodTypes18 = new global::System.Type[]{typeof(HPS.View)};
private static global::System.Type[] methodTypes19 = new global::System.Type[]{};
private static global::System.Type[] methodTypes20 = new global::System.Type[]{};
/// <summary>
/// OnMouseUp, OnMouseDown, OnMouseMove, OnMouseWheel, OnMouseEnter, OnMouseLeave and
/// IsMouseTriggered are all detected only with this exact MouseState parameter.
/// </summary>
private static global::System.Type[] methodTypes21 = new global::System.Type[]{typeof(HPS.MouseState)};
private static global::System.Type[] methodTypes22 = new global::System.Type[]{};
private static global::System.Type[] methodTypes23 = new global::System.Type[]{};
private static global::System.Type[] methodTypes24 = new global::System.Type[]{};
}

}
