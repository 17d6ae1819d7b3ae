/*
 * Wraps a native walk navigation operator so managed code can create, configure and extend it.
 * Each public constructor builds the native object and gets two handles. sptr is the one
 * deleteCptr frees, and cptr is derived from it and used by every other native call. After each
 * native call, a pending native error is rethrown as a managed exception. When a subclass
 * overrides any of the 25 virtual members listed in DirectorConnect, a delegate is registered with
 * the native side, and the static Director methods route each native call back to the managed
 * object found by its pointer. Dispose, which the finalizer also runs, frees the native object
 * only when this wrapper owns it.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;

namespace HPS {
public class WalkOperator : FlyOperator {
  /// <summary>
  /// Returned by the axis queries below; each axis appears with a positive and a negative
  /// direction, six values in all.
  /// </summary>
  public enum Axis  {
    X,
    Y,
    Z,
    Negative_X,
    Negative_Y,
    Negative_Z,
  }

  /// <summary>
  /// Adopts an existing native pointer without creating anything; the public constructors chain
  /// here with IntPtr.Zero and false so the base starts empty and unowned before they fill in the
  /// handles themselves.
  /// </summary>
  internal WalkOperator(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {
  }

  /// <summary>
  /// Frees through sptr rather than cptr, because cptr was derived from sptr by rentalPtrGet;
  /// zeroing sptr afterward makes a second call do nothing.
  /// </summary>
  protected internal override void deleteCptr() {
    if(sptr.Handle != IntPtr.Zero) {
      HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_delete(sptr);
      sptr = new HandleRef(null, IntPtr.Zero);
    }
  }

  /// <summary>
  /// Runs only when Dispose was never called, since Dispose suppresses finalization; it goes
  /// through the same release path.
  /// </summary>
  ~WalkOperator() {
    Dispose();
  }

  public override void Dispose() {
    // Locking on the instance keeps two concurrent Dispose calls from both passing the handle
    // check.
    lock(this) {
      if(cptr.Handle != IntPtr.Zero) {
        if(cMemOwn) {
          // Ownership is cleared before deleting, so a repeated or re-entrant Dispose cannot free
          // the native object a second time.
          cMemOwn = false;
          deleteCptr();
        }
        // cptr is zeroed even when the wrapper did not own the memory, so a borrowed wrapper
        // simply drops the pointer without freeing it.
        cptr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      // Base cleanup runs after this class has released its own handles.
      base.Dispose();
    }
  }

  /// <summary>
  /// Creation order matters: the native object is built and checked for errors first, then cptr is
  /// derived from the returned sptr and ownership is taken, and only then does DirectorConnect run,
  /// because it registers callbacks against cptr. The second error check catches a failure raised
  /// during callback registration.
  /// </summary>
  public WalkOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger) : this(IntPtr.Zero, false) {
    IntPtr sptr = HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_WalkOperator_0_0(ref in_mouse_trigger, ref in_modifier_trigger, true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    // The object pointer comes from sptr rather than straight from construction; every later
    // native call on this wrapper uses this cptr.
    IntPtr new_cptr = HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_rentalPtrGet(sptr);
    cptr = new HandleRef(this, new_cptr);
    this.sptr = new HandleRef(this, sptr);
    // A throw at the first error check happens before ownership is taken here, so the wrapper
    // never claims an object it failed to create.
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }

  /// <summary>
  /// Same sequence as the two-argument constructor, with only the mouse trigger handed to the
  /// native side.
  /// </summary>
  public WalkOperator(MouseButtons in_mouse_trigger) : this(IntPtr.Zero, false) {
    IntPtr sptr = HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_WalkOperator_0_1(ref in_mouse_trigger, true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    IntPtr new_cptr = HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_rentalPtrGet(sptr);
    cptr = new HandleRef(this, new_cptr);
    this.sptr = new HandleRef(this, sptr);
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }

  /// <summary>
  /// Same sequence again, with no trigger arguments passed.
  /// </summary>
  public WalkOperator() : this(IntPtr.Zero, false) {
    IntPtr sptr = HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_WalkOperator_0_2(true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    IntPtr new_cptr = HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_rentalPtrGet(sptr);
    cptr = new HandleRef(this, new_cptr);
    this.sptr = new HandleRef(this, sptr);
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }

  /// <summary>
  /// Copies through the native copy constructor using the source's cptr. A null source returns
  /// before any native object is made, so the new wrapper has zero handles, owns nothing and has no
  /// callbacks registered.
  /// </summary>
  public WalkOperator(WalkOperator in_that) : this(IntPtr.Zero, false) {
    if (in_that == null)
      return;
    IntPtr sptr = HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_WalkOperator_1(WalkOperator.getCPtr(in_that), true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    IntPtr new_cptr = HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_rentalPtrGet(sptr);
    cptr = new HandleRef(this, new_cptr);
    this.sptr = new HandleRef(this, sptr);
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }

  /// <summary>
  /// Exact WalkOperator instances call the plain native entry point; subclass instances call the
  /// Explicit one, which is the path a derived override reaches when it calls base.GetName().
  /// </summary>
  public override string GetName() {
    string ret;
    IntPtr str_ptr;
    if (this.GetType() == typeof(WalkOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_GetName(cptr, out str_ptr);
    else
      HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_ExplicitGetName(cptr, out str_ptr);
    // The native string is wrapped, converted and disposed before the error check, so it is
    // released whether or not an exception follows.
    var str = new InternalString(str_ptr, true);
    ret = str.ToString();
    str.Dispose();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }

  /// <summary>
  /// Uses the same exact-type test as GetName to choose between the plain and the Explicit native
  /// entry point.
  /// </summary>
  public override void OnModelAttached() {
    if (this.GetType() == typeof(WalkOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_OnModelAttached(cptr);
    else
      HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_ExplicitOnModelAttached(cptr);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }

  /// <summary>
  /// The view is passed by its native pointer; the exact-type dispatch is the same as in GetName.
  /// </summary>
  public override void OnViewAttached(View in_attached_view) {
    if (this.GetType() == typeof(WalkOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_OnViewAttached(cptr, View.getCPtr(in_attached_view));
    else
      HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_ExplicitOnViewAttached(cptr, View.getCPtr(in_attached_view));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }

  /// <summary>
  /// The bool comes straight from whichever native handler the exact-type test selects.
  /// </summary>
  public override bool OnTimerTick(TimerTickEvent in_event) {
    bool ret;
    if (this.GetType() == typeof(WalkOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_OnTimerTick(cptr, TimerTickEvent.getCPtr(in_event));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_ExplicitOnTimerTick(cptr, TimerTickEvent.getCPtr(in_event));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }

  /// <summary>
  /// No check is made on the managed side, so any rejection of the plane surfaces only through the
  /// pending-error check.
  /// </summary>
  public void SetGroundPlane(Plane in_plane) {
    HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_SetGroundPlane(cptr, ref in_plane);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }

  /// <summary>
  /// The native side fills ret through the out parameter, and it is returned only after the error
  /// check passes.
  /// </summary>
  public Plane GetGroundPlane() {
    Plane ret;
    HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_GetGroundPlane(cptr, out ret);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }

  /// <summary>
  /// Any float, including zero, negative or NaN, is passed through unchanged; a range rule, if the
  /// native side has one, arrives as a pending error.
  /// </summary>
  public void SetWalkerHeight(float height) {
    HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_SetWalkerHeight(cptr, height);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }

  public float GetWalkerHeight() {
    float ret = HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_GetWalkerHeight(cptr);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }

  /// <summary>
  /// Static, so it needs no native instance: only the vector goes to native code, which maps it to
  /// one of the six Axis values.
  /// </summary>
  public static Axis GetPrimaryAxis(Vector v) {
    Axis ret = HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_GetPrimaryAxis(ref v);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }

  /// <summary>
  /// Reads the up axis held by the native operator without supplying a vector.
  /// </summary>
  public Axis GetPrimaryUpAxis() {
    Axis ret = HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_GetPrimaryUpAxis(cptr);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }

  /// <summary>
  /// Unlike GetPrimaryUpAxis, this hands a vector to the native operator and returns the axis it
  /// reports.
  /// </summary>
  public Axis UpdatePrimaryUpAxis(Vector v) {
    Axis ret = HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_UpdatePrimaryUpAxis(cptr, ref v);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }

  /// <summary>
  /// Held in a static field so the delegate stays reachable for as long as native code may call it;
  /// a collected delegate would leave native code holding a dangling function pointer.
  /// </summary>
  private static RemoveCacheItemDelegate removeCacheItemDelegate = new RemoveCacheItemDelegate(RemoveCachedObject);
  /// <summary>
  /// Field N holds the callback for virtual member N. As instance fields, they keep each delegate
  /// alive as long as the wrapper, which matters because native code keeps only the function
  /// pointer. Each stays null unless a subclass overrides the matching member.
  /// </summary>
  private WalkOperatorDelegate_0 hpsDelegate0 = null;
  private WalkOperatorDelegate_1 hpsDelegate1 = null;
  private WalkOperatorDelegate_2 hpsDelegate2 = null;
  private WalkOperatorDelegate_3 hpsDelegate3 = null;
  private WalkOperatorDelegate_4 hpsDelegate4 = null;
  private WalkOperatorDelegate_5 hpsDelegate5 = null;
  private WalkOperatorDelegate_6 hpsDelegate6 = null;
  private WalkOperatorDelegate_7 hpsDelegate7 = null;
  private WalkOperatorDelegate_8 hpsDelegate8 = null;
  private WalkOperatorDelegate_9 hpsDelegate9 = null;
  private WalkOperatorDelegate_10 hpsDelegate10 = null;
  private WalkOperatorDelegate_11 hpsDelegate11 = null;
  private WalkOperatorDelegate_12 hpsDelegate12 = null;
  private WalkOperatorDelegate_13 hpsDelegate13 = null;
  private WalkOperatorDelegate_14 hpsDelegate14 = null;
  private WalkOperatorDelegate_15 hpsDelegate15 = null;
  private WalkOperatorDelegate_16 hpsDelegate16 = null;
  private WalkOperatorDelegate_17 hpsDelegate17 = null;
  private WalkOperatorDelegate_18 hpsDelegate18 = null;
  private WalkOperatorDelegate_19 hpsDelegate19 = null;
  private WalkOperatorDelegate_20 hpsDelegate20 = null;
  private WalkOperatorDelegate_21 hpsDelegate21 = null;
  private WalkOperatorDelegate_22 hpsDelegate22 = null;
  private WalkOperatorDelegate_23 hpsDelegate23 = null;
  private WalkOperatorDelegate_24 hpsDelegate24 = null;

  /// <summary>
  /// methodTypesN is the parameter list used to find override N by reflection. Index N must match
  /// the name tested in DirectorConnect, delegate field N, DirectorN and argument position N of
  /// RegisterCallbacks, or a callback would be wired to the wrong member; for example, index 4 is
  /// OnKeyDown(KeyboardState).
  /// </summary>
  private static System.Type[] methodTypes0 = new System.Type[] {  };
  private static System.Type[] methodTypes1 = new System.Type[] {  };
  private static System.Type[] methodTypes2 = new System.Type[] { typeof(View) };
  private static System.Type[] methodTypes3 = new System.Type[] { typeof(TimerTickEvent) };
  private static System.Type[] methodTypes4 = new System.Type[] { typeof(KeyboardState) };
  private static System.Type[] methodTypes5 = new System.Type[] { typeof(KeyboardState) };
  private static System.Type[] methodTypes6 = new System.Type[] { typeof(MouseState) };
  private static System.Type[] methodTypes7 = new System.Type[] { typeof(MouseState) };
  private static System.Type[] methodTypes8 = new System.Type[] { typeof(MouseState) };
  private static System.Type[] methodTypes9 = new System.Type[] { typeof(MouseState) };
  private static System.Type[] methodTypes10 = new System.Type[] { typeof(TouchState) };
  private static System.Type[] methodTypes11 = new System.Type[] { typeof(TouchState) };
  private static System.Type[] methodTypes12 = new System.Type[] { typeof(TouchState) };
  private static System.Type[] methodTypes13 = new System.Type[] { typeof(View) };
  private static System.Type[] methodTypes14 = new System.Type[] {  };
  /// <summary>
  /// Assign and Equals are looked up with exactly one Operator parameter, so an overload taking
  /// object or WalkOperator is not treated as an override.
  /// </summary>
  private static System.Type[] methodTypes15 = new System.Type[] { typeof(Operator) };
  private static System.Type[] methodTypes16 = new System.Type[] { typeof(Operator) };
  private static System.Type[] methodTypes17 = new System.Type[] { typeof(MouseState) };
  private static System.Type[] methodTypes18 = new System.Type[] { typeof(MouseState) };
  /// <summary>
  /// OnTextInput is the only callback whose argument is a managed string rather than a native
  /// pointer.
  /// </summary>
  private static System.Type[] methodTypes19 = new System.Type[] { typeof(string) };
  private static System.Type[] methodTypes20 = new System.Type[] {  };
  private static System.Type[] methodTypes21 = new System.Type[] { typeof(MouseState) };
  private static System.Type[] methodTypes22 = new System.Type[] {  };
  private static System.Type[] methodTypes23 = new System.Type[] {  };
  private static System.Type[] methodTypes24 = new System.Type[] {  };

  /// <summary>
  /// Must run after cptr is set, because RegisterCallbacks binds the delegates to that pointer. For
  /// a plain WalkOperator the reflection block is skipped and all 25 delegates passed are null. For
  /// a subclass, only overridden members get a delegate; a subclass overriding only OnMouseMove
  /// gets hpsDelegate8 and 24 nulls.
  /// </summary>
  private void DirectorConnect() {
    if (IsUserDerived())
    {
      if (DerivedClassHasMethod("GetName", methodTypes0))
        hpsDelegate0 = new WalkOperatorDelegate_0(Director0);
      if (DerivedClassHasMethod("OnModelAttached", methodTypes1))
        hpsDelegate1 = new WalkOperatorDelegate_1(Director1);
      if (DerivedClassHasMethod("OnViewAttached", methodTypes2))
        hpsDelegate2 = new WalkOperatorDelegate_2(Director2);
      if (DerivedClassHasMethod("OnTimerTick", methodTypes3))
        hpsDelegate3 = new WalkOperatorDelegate_3(Director3);
      if (DerivedClassHasMethod("OnKeyDown", methodTypes4))
        hpsDelegate4 = new WalkOperatorDelegate_4(Director4);
      if (DerivedClassHasMethod("OnKeyUp", methodTypes5))
        hpsDelegate5 = new WalkOperatorDelegate_5(Director5);
      if (DerivedClassHasMethod("OnMouseDown", methodTypes6))
        hpsDelegate6 = new WalkOperatorDelegate_6(Director6);
      if (DerivedClassHasMethod("OnMouseUp", methodTypes7))
        hpsDelegate7 = new WalkOperatorDelegate_7(Director7);
      if (DerivedClassHasMethod("OnMouseMove", methodTypes8))
        hpsDelegate8 = new WalkOperatorDelegate_8(Director8);
      if (DerivedClassHasMethod("OnMouseWheel", methodTypes9))
        hpsDelegate9 = new WalkOperatorDelegate_9(Director9);
      if (DerivedClassHasMethod("OnTouchDown", methodTypes10))
        hpsDelegate10 = new WalkOperatorDelegate_10(Director10);
      if (DerivedClassHasMethod("OnTouchUp", methodTypes11))
        hpsDelegate11 = new WalkOperatorDelegate_11(Director11);
      if (DerivedClassHasMethod("OnTouchMove", methodTypes12))
        hpsDelegate12 = new WalkOperatorDelegate_12(Director12);
      if (DerivedClassHasMethod("OnViewDetached", methodTypes13))
        hpsDelegate13 = new WalkOperatorDelegate_13(Director13);
      if (DerivedClassHasMethod("ObjectType", methodTypes14))
        hpsDelegate14 = new WalkOperatorDelegate_14(Director14);
      if (DerivedClassHasMethod("Assign", methodTypes15))
        hpsDelegate15 = new WalkOperatorDelegate_15(Director15);
      if (DerivedClassHasMethod("Equals", methodTypes16))
        hpsDelegate16 = new WalkOperatorDelegate_16(Director16);
      if (DerivedClassHasMethod("OnMouseEnter", methodTypes17))
        hpsDelegate17 = new WalkOperatorDelegate_17(Director17);
      if (DerivedClassHasMethod("OnMouseLeave", methodTypes18))
        hpsDelegate18 = new WalkOperatorDelegate_18(Director18);
      if (DerivedClassHasMethod("OnTextInput", methodTypes19))
        hpsDelegate19 = new WalkOperatorDelegate_19(Director19);
      if (DerivedClassHasMethod("OnModelDetached", methodTypes20))
        hpsDelegate20 = new WalkOperatorDelegate_20(Director20);
      if (DerivedClassHasMethod("IsMouseTriggered", methodTypes21))
        hpsDelegate21 = new WalkOperatorDelegate_21(Director21);
      if (DerivedClassHasMethod("Type", methodTypes22))
        hpsDelegate22 = new WalkOperatorDelegate_22(Director22);
      if (DerivedClassHasMethod("Empty", methodTypes23))
        hpsDelegate23 = new WalkOperatorDelegate_23(Director23);
      if (DerivedClassHasMethod("Reset", methodTypes24))
        hpsDelegate24 = new WalkOperatorDelegate_24(Director24);
      // Registered only for subclasses, since only their instances have Director callbacks that
      // look objects up in the cache.
      HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_RegisterCacheCallback(WalkOperator.removeCacheItemDelegate);
    }
    // Called for every instance, so the native side always receives all 25 slots, null wherever no
    // override exists.
    HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_RegisterCallbacks(
        cptr,
        hpsDelegate0,
        hpsDelegate1,
        hpsDelegate2,
        hpsDelegate3,
        hpsDelegate4,
        hpsDelegate5,
        hpsDelegate6,
        hpsDelegate7,
        hpsDelegate8,
        hpsDelegate9,
        hpsDelegate10,
        hpsDelegate11,
        hpsDelegate12,
        hpsDelegate13,
        hpsDelegate14,
        hpsDelegate15,
        hpsDelegate16,
        hpsDelegate17,
        hpsDelegate18,
        hpsDelegate19,
        hpsDelegate20,
        hpsDelegate21,
        hpsDelegate22,
        hpsDelegate23,
        hpsDelegate24);
  }

  /// <summary>
  /// IsSubclassOf is false for WalkOperator itself, so only strictly derived types count; a type
  /// deriving from a WalkOperator subclass counts as well.
  /// </summary>
  protected override bool IsUserDerived() {
    System.Type type = this.GetType();
    System.Type base_class_type = typeof(WalkOperator);
    return (type.IsSubclassOf(base_class_type));
  }

  /// <summary>
  /// Finds the most derived instance method, public or not, with exactly the given parameter types,
  /// and reports whether its declaring type lies below WalkOperator. If the nearest declaration is
  /// in WalkOperator or an ancestor, the result is false, so members inherited unchanged get no
  /// callback.
  /// </summary>
  protected override bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    System.Type derived_type = this.GetType();
    System.Reflection.MethodInfo method_info = derived_type.GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, methodTypes, null);
    System.Type base_class_type = typeof(WalkOperator);
    System.Type method_type = method_info.DeclaringType;
    return method_type.IsSubclassOf(base_class_type);
  }

  /// <summary>
  /// Static and marked MonoPInvokeCallback so native code can call it under ahead-of-time
  /// compilation; every Director method first maps the native pointer back to its managed wrapper
  /// through FindCachedObject.
  /// </summary>
  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_0))]
  private static int Director0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    string ret = obj.GetName();
    byte[] arr = System.Text.Encoding.UTF8.GetBytes(ret);
    // Truncates to the native buffer by bytes, not characters, and writes no terminator, so the
    // returned count tells the caller the length. A 10-byte name with ret_maxsize 64 copies 10 and
    // returns 10; a 100-byte name copies 64 and returns 64.
    int num = System.Math.Min(arr.Length, ret_maxsize);
    Marshal.Copy(arr, 0, ret_str, num);
    return num;
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_1))]
  private static void Director1(IntPtr cPtr) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    obj.OnModelAttached();
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_2))]
  private static void Director2(IntPtr cPtr, IntPtr in_attached_view) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    // The native view is wrapped with false as the ownership flag, the flag this class's own
    // constructors set to true only for objects they create.
    obj.OnViewAttached(new View(in_attached_view, false));
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_3))]
  private static bool Director3(IntPtr cPtr, IntPtr in_event) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    // The managed handler's bool is handed back to native code unchanged.
    bool ret = obj.OnTimerTick(new TimerTickEvent(in_event, false));
    return ret;
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_4))]
  private static bool Director4(IntPtr cPtr, IntPtr in_state) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    // Keyboard, mouse and touch callbacks share one shape: wrap the state pointer with ownership
    // false, call the managed handler and return its bool.
    bool ret = obj.OnKeyDown(new KeyboardState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_5))]
  private static bool Director5(IntPtr cPtr, IntPtr in_state) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnKeyUp(new KeyboardState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_6))]
  private static bool Director6(IntPtr cPtr, IntPtr in_state) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnMouseDown(new MouseState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_7))]
  private static bool Director7(IntPtr cPtr, IntPtr in_state) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnMouseUp(new MouseState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_8))]
  private static bool Director8(IntPtr cPtr, IntPtr in_state) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnMouseMove(new MouseState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_9))]
  private static bool Director9(IntPtr cPtr, IntPtr in_state) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnMouseWheel(new MouseState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_10))]
  private static bool Director10(IntPtr cPtr, IntPtr in_state) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnTouchDown(new TouchState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_11))]
  private static bool Director11(IntPtr cPtr, IntPtr in_state) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnTouchUp(new TouchState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_12))]
  private static bool Director12(IntPtr cPtr, IntPtr in_state) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnTouchMove(new TouchState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_13))]
  private static void Director13(IntPtr cPtr, IntPtr in_detached_view) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    // Mirrors Director2, but for the detach notification.
    obj.OnViewDetached(new View(in_detached_view, false));
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_14))]
  private static HPS.Type Director14(IntPtr cPtr) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    // Only the enum return value crosses back to native code; no argument is wrapped.
    HPS.Type ret = obj.ObjectType();
    return ret;
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_15))]
  private static void Director15(IntPtr cPtr, IntPtr in_that) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    // The other operator is wrapped as a plain Operator with ownership false, matching the single
    // Operator parameter that methodTypes15 looked up.
    obj.Assign(new Operator(in_that, false));
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_16))]
  private static bool Director16(IntPtr cPtr, IntPtr in_that) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.Equals(new Operator(in_that, false));
    return ret;
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_17))]
  private static bool Director17(IntPtr cPtr, IntPtr in_state) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnMouseEnter(new MouseState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_18))]
  private static bool Director18(IntPtr cPtr, IntPtr in_state) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    bool ret = obj.OnMouseLeave(new MouseState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_19))]
  private static bool Director19(IntPtr cPtr, string in_text) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    // The delegate signature has already marshaled the text to a managed string, so it is passed
    // on as is.
    bool ret = obj.OnTextInput(in_text);
    return ret;
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_20))]
  private static void Director20(IntPtr cPtr) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    // The detach notification carries no argument; only the wrapper is looked up.
    obj.OnModelDetached();
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_21))]
  private static bool Director21(IntPtr cPtr, IntPtr in_state) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    // The subclass's answer for this mouse state goes back to native code as a bool.
    bool ret = obj.IsMouseTriggered(new MouseState(in_state, false));
    return ret;
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_22))]
  private static HPS.Type Director22(IntPtr cPtr) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    // Like Director14, this returns an enum value and wraps no argument.
    HPS.Type ret = obj.Type();
    return ret;
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_23))]
  private static bool Director23(IntPtr cPtr) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    // Returns the managed Empty result unchanged.
    bool ret = obj.Empty();
    return ret;
  }

  [MonoPInvokeCallback (typeof (WalkOperatorDelegate_24))]
  private static void Director24(IntPtr cPtr) {
    var obj = (WalkOperator)Operator.FindCachedObject(cPtr);
    // Runs the managed Reset; nothing is returned to native code.
    obj.Reset();
  }

  /// <summary>
  /// These signatures define how native code calls back. Each must match its native callback slot
  /// in parameter order and type, and delegate N pairs with DirectorN and hpsDelegateN.
  /// </summary>
  public delegate int WalkOperatorDelegate_0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str);
  public delegate void WalkOperatorDelegate_1(IntPtr cPtr);
  public delegate void WalkOperatorDelegate_2(IntPtr cPtr, IntPtr in_attached_view);
  public delegate bool WalkOperatorDelegate_3(IntPtr cPtr, IntPtr in_event);
  public delegate bool WalkOperatorDelegate_4(IntPtr cPtr, IntPtr in_state);
  public delegate bool WalkOperatorDelegate_5(IntPtr cPtr, IntPtr in_state);
  public delegate bool WalkOperatorDelegate_6(IntPtr cPtr, IntPtr in_state);
  public delegate bool WalkOperatorDelegate_7(IntPtr cPtr, IntPtr in_state);
  public delegate bool WalkOperatorDelegate_8(IntPtr cPtr, IntPtr in_state);
  public delegate bool WalkOperatorDelegate_9(IntPtr cPtr, IntPtr in_state);
  public delegate bool WalkOperatorDelegate_10(IntPtr cPtr, IntPtr in_state);
  public delegate bool WalkOperatorDelegate_11(IntPtr cPtr, IntPtr in_state);
  public delegate bool WalkOperatorDelegate_12(IntPtr cPtr, IntPtr in_state);
  public delegate void WalkOperatorDelegate_13(IntPtr cPtr, IntPtr in_detached_view);
  public delegate HPS.Type WalkOperatorDelegate_14(IntPtr cPtr);
  public delegate void WalkOperatorDelegate_15(IntPtr cPtr, IntPtr in_that);
  public delegate bool WalkOperatorDelegate_16(IntPtr cPtr, IntPtr in_that);
  public delegate bool WalkOperatorDelegate_17(IntPtr cPtr, IntPtr in_state);
  public delegate bool WalkOperatorDelegate_18(IntPtr cPtr, IntPtr in_state);
  public delegate bool WalkOperatorDelegate_19(IntPtr cPtr, string in_text);
  public delegate void WalkOperatorDelegate_20(IntPtr cPtr);
  public delegate bool WalkOperatorDelegate_21(IntPtr cPtr, IntPtr in_state);
  public delegate HPS.Type WalkOperatorDelegate_22(IntPtr cPtr);
  public delegate bool WalkOperatorDelegate_23(IntPtr cPtr);
  public delegate void WalkOperatorDelegate_24(IntPtr cPtr);

  /// <summary>
  /// The id is fetched from native code on each call; nothing is stored on the managed side.
  /// </summary>
  protected internal override IntPtr GetNonDirectorClassID() {
    return HPS_pinvoke_hps_sprk_ops.HPS_WalkOperator_nondirector_classid();
  }
}
}
