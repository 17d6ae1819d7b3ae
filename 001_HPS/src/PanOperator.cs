/*
 * Wraps a native pan operator for managed code and lets managed subclasses override its event
 * handlers. Calls go out through the overrides below, which pick a native entry point by whether
 * the runtime type is exactly PanOperator and then rethrow any exception the native side left
 * pending. Calls come back in when a subclass overrides a virtual: each public constructor creates
 * the native object, stores two handles, then runs DirectorConnect, which hands native code one
 * delegate per overridden method. Native code invokes the static Director methods, which look up
 * the managed object by pointer and call the override. Dispose and the finalizer free the native
 * object only while this wrapper owns it.
 */
namespace HPS {
  using System;
  using System.Runtime.InteropServices;
  using System.Reflection;

  public class PanOperator : Operator {
    
    /// <summary>
    /// Held in a static field so the delegate stays reachable for as long as native code may call
    /// it; DirectorConnect passes it to native code for each user-derived instance.
    /// </summary>
    private static Operator.RemoveCacheItemDelegate removeCacheItemDelegate = new Operator.RemoveCacheItemDelegate(Operator.RemoveCachedObject);
    /// <summary>
    /// Parameter-type lists for the reflection lookups in DirectorConnect. The number in each name
    /// matches the delegate field, delegate type and Director method with the same number, so slot
    /// 1 pairs OnMouseDown with MouseState. Lists that look alike are still kept one per slot.
    /// </summary>
    private static System.Type[] methodTypes0 = new System.Type[] {};
    private static System.Type[] methodTypes1 = new System.Type[] {typeof(HPS.MouseState)};
    private static System.Type[] methodTypes2 = new System.Type[] {typeof(HPS.MouseState)};
    private static System.Type[] methodTypes3 = new System.Type[] {typeof(HPS.MouseState)};
    private static System.Type[] methodTypes4 = new System.Type[] {typeof(HPS.TouchState)};
    private static System.Type[] methodTypes5 = new System.Type[] {typeof(HPS.TouchState)};
    private static System.Type[] methodTypes6 = new System.Type[] {typeof(HPS.TouchState)};
    private static System.Type[] methodTypes7 = new System.Type[] {};
    private static System.Type[] methodTypes8 = new System.Type[] {typeof(HPS.Operator)};
    private static System.Type[] methodTypes9 = new System.Type[] {typeof(HPS.Operator)};
    private static System.Type[] methodTypes10 = new System.Type[] {typeof(HPS.MouseState)};
    private static System.Type[] methodTypes11 = new System.Type[] {typeof(HPS.MouseState)};
    private static System.Type[] methodTypes12 = new System.Type[] {typeof(HPS.MouseState)};
    private static System.Type[] methodTypes13 = new System.Type[] {typeof(HPS.KeyboardState)};
    private static System.Type[] methodTypes14 = new System.Type[] {typeof(HPS.KeyboardState)};
    private static System.Type[] methodTypes15 = new System.Type[] {typeof(string)};
    private static System.Type[] methodTypes16 = new System.Type[] {typeof(HPS.TimerTickEvent)};
    private static System.Type[] methodTypes17 = new System.Type[] {typeof(HPS.View)};
    private static System.Type[] methodTypes18 = new System.Type[] {typeof(HPS.View)};
    private static System.Type[] methodTypes19 = new System.Type[] {};
    private static System.Type[] methodTypes20 = new System.Type[] {};
    private static System.Type[] methodTypes21 = new System.Type[] {typeof(HPS.MouseState)};
    private static System.Type[] methodTypes22 = new System.Type[] {};
    private static System.Type[] methodTypes23 = new System.Type[] {};
    private static System.Type[] methodTypes24 = new System.Type[] {};

    /// <summary>
    /// One delegate per overridable method. They are instance fields so each delegate stays alive
    /// while native code holds it as a function pointer. A slot stays null unless DirectorConnect
    /// finds an override in a subclass.
    /// </summary>
    private PanOperatorDelegate_0 hpsDelegate0 = null;
    private PanOperatorDelegate_1 hpsDelegate1 = null;
    private PanOperatorDelegate_2 hpsDelegate2 = null;
    private PanOperatorDelegate_3 hpsDelegate3 = null;
    private PanOperatorDelegate_4 hpsDelegate4 = null;
    private PanOperatorDelegate_5 hpsDelegate5 = null;
    private PanOperatorDelegate_6 hpsDelegate6 = null;
    private PanOperatorDelegate_7 hpsDelegate7 = null;
    private PanOperatorDelegate_8 hpsDelegate8 = null;
    private PanOperatorDelegate_9 hpsDelegate9 = null;
    private PanOperatorDelegate_10 hpsDelegate10 = null;
    private PanOperatorDelegate_11 hpsDelegate11 = null;
    private PanOperatorDelegate_12 hpsDelegate12 = null;
    private PanOperatorDelegate_13 hpsDelegate13 = null;
    private PanOperatorDelegate_14 hpsDelegate14 = null;
    private PanOperatorDelegate_15 hpsDelegate15 = null;
    private PanOperatorDelegate_16 hpsDelegate16 = null;
    private PanOperatorDelegate_17 hpsDelegate17 = null;
    private PanOperatorDelegate_18 hpsDelegate18 = null;
    private PanOperatorDelegate_19 hpsDelegate19 = null;
    private PanOperatorDelegate_20 hpsDelegate20 = null;
    private PanOperatorDelegate_21 hpsDelegate21 = null;
    private PanOperatorDelegate_22 hpsDelegate22 = null;
    private PanOperatorDelegate_23 hpsDelegate23 = null;
    private PanOperatorDelegate_24 hpsDelegate24 = null;

    /// <summary>
    /// The string comes back as a native pointer.
    /// </summary>
    public override string GetName() {
      string ret = null;
      IntPtr retStringPtr;
      // The exact-type test sends a plain PanOperator to the ordinary entry point and any
      // subclass, for example one calling base.GetName(), to the Explicit entry point. Every
      // override in this class makes the same choice.
      if (GetType() == typeof(PanOperator))
        HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_GetName(cptr, out retStringPtr);
      else
        HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_ExplicitGetName(cptr, out retStringPtr);
      // The using block disposes the string wrapper before the pending-exception check, so the
      // wrapper is released whether or not an exception is then thrown.
      using (InternalString rtn_InternalString = new InternalString(retStringPtr, true)) ret = rtn_InternalString.ToString();
      // Native failures are not returned directly; they are recorded and rethrown here, after the
      // result has been read.
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
      return ret;
    }

    /// <summary>
    /// Passes the native handle of the state object and returns whatever the chosen native entry
    /// point reports.
    /// </summary>
    public override bool OnMouseDown(MouseState in_state) {
      bool ret;
      if (GetType() == typeof(PanOperator))
        ret = HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_OnMouseDown(cptr, Object.getCPtr(in_state, false));
      else
        ret = HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_ExplicitOnMouseDown(cptr, Object.getCPtr(in_state, false));
      // Checked after every native call, so a native error surfaces as a managed exception before
      // the bool is returned.
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
      return ret;
    }

    /// <summary>
    /// Same dispatch and exception pattern as OnMouseDown, for a button release.
    /// </summary>
    public override bool OnMouseUp(MouseState in_state) {
      bool ret;
      if (GetType() == typeof(PanOperator))
        ret = HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_OnMouseUp(cptr, Object.getCPtr(in_state, false));
      else
        ret = HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_ExplicitOnMouseUp(cptr, Object.getCPtr(in_state, false));
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
      return ret;
    }

    /// <summary>
    /// Same dispatch and exception pattern as OnMouseDown, for pointer motion.
    /// </summary>
    public override bool OnMouseMove(MouseState in_state) {
      bool ret;
      if (GetType() == typeof(PanOperator))
        ret = HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_OnMouseMove(cptr, Object.getCPtr(in_state, false));
      else
        ret = HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_ExplicitOnMouseMove(cptr, Object.getCPtr(in_state, false));
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
      return ret;
    }

    /// <summary>
    /// Touch handlers follow the mouse handlers, but pass a TouchState handle.
    /// </summary>
    public override bool OnTouchDown(TouchState in_state) {
      bool ret;
      if (GetType() == typeof(PanOperator))
        ret = HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_OnTouchDown(cptr, Object.getCPtr(in_state, false));
      else
        ret = HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_ExplicitOnTouchDown(cptr, Object.getCPtr(in_state, false));
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
      return ret;
    }

    /// <summary>
    /// Same pattern as OnTouchDown, for a touch release.
    /// </summary>
    public override bool OnTouchUp(TouchState in_state) {
      bool ret;
      if (GetType() == typeof(PanOperator))
        ret = HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_OnTouchUp(cptr, Object.getCPtr(in_state, false));
      else
        ret = HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_ExplicitOnTouchUp(cptr, Object.getCPtr(in_state, false));
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
      return ret;
    }

    /// <summary>
    /// Same pattern as OnTouchDown, for touch motion.
    /// </summary>
    public override bool OnTouchMove(TouchState in_state) {
      bool ret;
      if (GetType() == typeof(PanOperator))
        ret = HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_OnTouchMove(cptr, Object.getCPtr(in_state, false));
      else
        ret = HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_ExplicitOnTouchMove(cptr, Object.getCPtr(in_state, false));
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
      return ret;
    }

    /// <summary>
    /// Needs cptr to be set already, because the final registration passes it; each public
    /// constructor calls this right after storing the handles.
    /// </summary>
    private void DirectorConnect() {
      // A plain PanOperator skips all reflection, so every delegate stays null and registration
      // still runs with nulls only.
      if (IsUserDerived()) {
        // Each check asks whether the most-derived declaration of the method, with the listed
        // parameter types, lives in a subclass. Only then is a delegate built, so methods the
        // subclass does not override are not routed back through managed code.
        if (DerivedClassHasMethod("GetName", methodTypes0))
          hpsDelegate0 = new PanOperatorDelegate_0(Director0);
        if (DerivedClassHasMethod("OnMouseDown", methodTypes1))
          hpsDelegate1 = new PanOperatorDelegate_1(Director1);
        if (DerivedClassHasMethod("OnMouseUp", methodTypes2))
          hpsDelegate2 = new PanOperatorDelegate_2(Director2);
        if (DerivedClassHasMethod("OnMouseMove", methodTypes3))
          hpsDelegate3 = new PanOperatorDelegate_3(Director3);
        if (DerivedClassHasMethod("OnTouchDown", methodTypes4))
          hpsDelegate4 = new PanOperatorDelegate_4(Director4);
        if (DerivedClassHasMethod("OnTouchUp", methodTypes5))
          hpsDelegate5 = new PanOperatorDelegate_5(Director5);
        if (DerivedClassHasMethod("OnTouchMove", methodTypes6))
          hpsDelegate6 = new PanOperatorDelegate_6(Director6);
        // From here on the checked methods are not overridden in PanOperator itself, so the lookup
        // finds their declaration in a base type unless a subclass overrides them.
        if (DerivedClassHasMethod("ObjectType", methodTypes7))
          hpsDelegate7 = new PanOperatorDelegate_7(Director7);
        if (DerivedClassHasMethod("Assign", methodTypes8))
          hpsDelegate8 = new PanOperatorDelegate_8(Director8);
        if (DerivedClassHasMethod("Equals", methodTypes9))
          hpsDelegate9 = new PanOperatorDelegate_9(Director9);
        if (DerivedClassHasMethod("OnMouseWheel", methodTypes10))
          hpsDelegate10 = new PanOperatorDelegate_10(Director10);
        if (DerivedClassHasMethod("OnMouseEnter", methodTypes11))
          hpsDelegate11 = new PanOperatorDelegate_11(Director11);
        if (DerivedClassHasMethod("OnMouseLeave", methodTypes12))
          hpsDelegate12 = new PanOperatorDelegate_12(Director12);
        if (DerivedClassHasMethod("OnKeyDown", methodTypes13))
          hpsDelegate13 = new PanOperatorDelegate_13(Director13);
        if (DerivedClassHasMethod("OnKeyUp", methodTypes14))
          hpsDelegate14 = new PanOperatorDelegate_14(Director14);
        if (DerivedClassHasMethod("OnTextInput", methodTypes15))
          hpsDelegate15 = new PanOperatorDelegate_15(Director15);
        if (DerivedClassHasMethod("OnTimerTick", methodTypes16))
          hpsDelegate16 = new PanOperatorDelegate_16(Director16);
        if (DerivedClassHasMethod("OnViewAttached", methodTypes17))
          hpsDelegate17 = new PanOperatorDelegate_17(Director17);
        if (DerivedClassHasMethod("OnViewDetached", methodTypes18))
          hpsDelegate18 = new PanOperatorDelegate_18(Director18);
        if (DerivedClassHasMethod("OnModelAttached", methodTypes19))
          hpsDelegate19 = new PanOperatorDelegate_19(Director19);
        if (DerivedClassHasMethod("OnModelDetached", methodTypes20))
          hpsDelegate20 = new PanOperatorDelegate_20(Director20);
        if (DerivedClassHasMethod("IsMouseTriggered", methodTypes21))
          hpsDelegate21 = new PanOperatorDelegate_21(Director21);
        if (DerivedClassHasMethod("Type", methodTypes22))
          hpsDelegate22 = new PanOperatorDelegate_22(Director22);
        if (DerivedClassHasMethod("Empty", methodTypes23))
          hpsDelegate23 = new PanOperatorDelegate_23(Director23);
        if (DerivedClassHasMethod("Reset", methodTypes24))
          hpsDelegate24 = new PanOperatorDelegate_24(Director24);

        // Registered only for user-derived instances, which are the only ones whose Director
        // methods look up a managed object.
        HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_RegisterCacheCallback(removeCacheItemDelegate);
      }
      // Always called, with null for each slot not set above.
      HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_RegisterCallbacks(cptr, hpsDelegate0, hpsDelegate1, hpsDelegate2, hpsDelegate3, hpsDelegate4, hpsDelegate5, hpsDelegate6, hpsDelegate7, hpsDelegate8, hpsDelegate9, hpsDelegate10, hpsDelegate11, hpsDelegate12, hpsDelegate13, hpsDelegate14, hpsDelegate15, hpsDelegate16, hpsDelegate17, hpsDelegate18, hpsDelegate19, hpsDelegate20, hpsDelegate21, hpsDelegate22, hpsDelegate23, hpsDelegate24);
    }

    /// <summary>
    /// IsSubclassOf is false for PanOperator itself, so this is true only for a strict subclass.
    /// </summary>
    protected override bool IsUserDerived() {
      return (GetType().IsSubclassOf(typeof(PanOperator)));
    }

    /// <summary>
    /// Example: for a subclass that overrides only OnMouseDown, the lookup for OnMouseDown returns
    /// the subclass method, whose declaring type is a subclass, giving true. The lookup for
    /// OnMouseUp returns PanOperator.OnMouseUp, and PanOperator is not a subclass of itself, giving
    /// false.
    /// </summary>
    protected override bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
      // Matches instance methods of any visibility by exact parameter types, so an overload with
      // other parameters is not counted.
      MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, methodTypes, null);
      return (method.DeclaringType.IsSubclassOf(typeof(PanOperator)));
    }

    /// <summary>
    /// Callback shape for GetName: native code supplies a buffer and its size, and the callback
    /// returns how many bytes it wrote.
    /// </summary>
    public delegate int PanOperatorDelegate_0(System.IntPtr cPtr, int ret_maxsize, IntPtr ret_str);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_0))]
    private static int Director0(System.IntPtr cPtr, int ret_maxsize, IntPtr ret_str) {
      // Every Director method first finds the managed wrapper registered for the native pointer;
      // the virtual call then reaches the subclass override.
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      string rtnString = obj.GetName();
      // The name goes across as UTF-8 bytes.
      byte[] manaagedBytes = System.Text.Encoding.UTF8.GetBytes(rtnString);
      // Copies at most ret_maxsize bytes and writes no terminator. Example: "Pan" is 3 bytes; with
      // a 64-byte buffer, 3 bytes are copied and 3 returned. With a 2-byte buffer only "Pa" is
      // copied and 2 returned. The cut is made by byte count, not by character.
      int length = System.Math.Min(manaagedBytes.Length, ret_maxsize);
      System.Runtime.InteropServices.Marshal.Copy(manaagedBytes, 0, ret_str, length);
      return length;
    }

    /// <summary>
    /// Input states arrive as native pointers and are wrapped before the managed handler sees them.
    /// </summary>
    public delegate bool PanOperatorDelegate_1(System.IntPtr cPtr, IntPtr in_state);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_1))]
    private static bool Director1(System.IntPtr cPtr, IntPtr in_state) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      // The wrapper is built with false as its second argument, the same (pointer, bool) form that
      // PanOperator's internal constructor uses for memory ownership.
      return obj.OnMouseDown(new HPS.MouseState(in_state, false));
    }

    public delegate bool PanOperatorDelegate_2(System.IntPtr cPtr, IntPtr in_state);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_2))]
    private static bool Director2(System.IntPtr cPtr, IntPtr in_state) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      return obj.OnMouseUp(new HPS.MouseState(in_state, false));
    }

    public delegate bool PanOperatorDelegate_3(System.IntPtr cPtr, IntPtr in_state);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_3))]
    private static bool Director3(System.IntPtr cPtr, IntPtr in_state) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      return obj.OnMouseMove(new HPS.MouseState(in_state, false));
    }

    public delegate bool PanOperatorDelegate_4(System.IntPtr cPtr, IntPtr in_state);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_4))]
    private static bool Director4(System.IntPtr cPtr, IntPtr in_state) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      return obj.OnTouchDown(new HPS.TouchState(in_state, false));
    }

    public delegate bool PanOperatorDelegate_5(System.IntPtr cPtr, IntPtr in_state);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_5))]
    private static bool Director5(System.IntPtr cPtr, IntPtr in_state) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      return obj.OnTouchUp(new HPS.TouchState(in_state, false));
    }

    public delegate bool PanOperatorDelegate_6(System.IntPtr cPtr, IntPtr in_state);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_6))]
    private static bool Director6(System.IntPtr cPtr, IntPtr in_state) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      return obj.OnTouchMove(new HPS.TouchState(in_state, false));
    }

    /// <summary>
    /// Returns the override's ObjectType result to native code.
    /// </summary>
    public delegate Type PanOperatorDelegate_7(System.IntPtr cPtr);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_7))]
    private static Type Director7(System.IntPtr cPtr) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      return obj.ObjectType();
    }

    /// <summary>
    /// The other operator arrives as a native pointer and is wrapped as a base Operator, not a
    /// PanOperator, before Assign is called.
    /// </summary>
    public delegate void PanOperatorDelegate_8(System.IntPtr cPtr, IntPtr in_that);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_8))]
    private static void Director8(System.IntPtr cPtr, IntPtr in_that) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      obj.Assign(new HPS.Operator(in_that, false));
    }

    /// <summary>
    /// Wraps the other operator the same way as for Assign and returns the override's comparison.
    /// </summary>
    public delegate bool PanOperatorDelegate_9(System.IntPtr cPtr, IntPtr in_that);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_9))]
    private static bool Director9(System.IntPtr cPtr, IntPtr in_that) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      return obj.Equals(new HPS.Operator(in_that, false));
    }

    /// <summary>
    /// Slots 10 to 12 carry a MouseState for wheel, enter and leave events.
    /// </summary>
    public delegate bool PanOperatorDelegate_10(System.IntPtr cPtr, IntPtr in_state);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_10))]
    private static bool Director10(System.IntPtr cPtr, IntPtr in_state) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      return obj.OnMouseWheel(new HPS.MouseState(in_state, false));
    }

    public delegate bool PanOperatorDelegate_11(System.IntPtr cPtr, IntPtr in_state);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_11))]
    private static bool Director11(System.IntPtr cPtr, IntPtr in_state) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      return obj.OnMouseEnter(new HPS.MouseState(in_state, false));
    }

    public delegate bool PanOperatorDelegate_12(System.IntPtr cPtr, IntPtr in_state);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_12))]
    private static bool Director12(System.IntPtr cPtr, IntPtr in_state) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      return obj.OnMouseLeave(new HPS.MouseState(in_state, false));
    }

    /// <summary>
    /// Slots 13 and 14 carry a KeyboardState handle.
    /// </summary>
    public delegate bool PanOperatorDelegate_13(System.IntPtr cPtr, IntPtr in_state);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_13))]
    private static bool Director13(System.IntPtr cPtr, IntPtr in_state) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      return obj.OnKeyDown(new HPS.KeyboardState(in_state, false));
    }

    public delegate bool PanOperatorDelegate_14(System.IntPtr cPtr, IntPtr in_state);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_14))]
    private static bool Director14(System.IntPtr cPtr, IntPtr in_state) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      return obj.OnKeyUp(new HPS.KeyboardState(in_state, false));
    }

    /// <summary>
    /// Text arrives as a string through the delegate's default marshalling, so no wrapper is built.
    /// </summary>
    public delegate bool PanOperatorDelegate_15(System.IntPtr cPtr, string in_text);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_15))]
    private static bool Director15(System.IntPtr cPtr, string in_text) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      return obj.OnTextInput(in_text);
    }

    /// <summary>
    /// Timer ticks arrive as a native event pointer wrapped in TimerTickEvent.
    /// </summary>
    public delegate bool PanOperatorDelegate_16(System.IntPtr cPtr, IntPtr in_event);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_16))]
    private static bool Director16(System.IntPtr cPtr, IntPtr in_event) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      return obj.OnTimerTick(new HPS.TimerTickEvent(in_event, false));
    }

    /// <summary>
    /// View attach and detach return nothing to native code; the view pointer is wrapped and handed
    /// to the override.
    /// </summary>
    public delegate void PanOperatorDelegate_17(System.IntPtr cPtr, IntPtr in_attached_view);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_17))]
    private static void Director17(System.IntPtr cPtr, IntPtr in_attached_view) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      obj.OnViewAttached(new HPS.View(in_attached_view, false));
    }

    public delegate void PanOperatorDelegate_18(System.IntPtr cPtr, IntPtr in_detached_view);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_18))]
    private static void Director18(System.IntPtr cPtr, IntPtr in_detached_view) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      obj.OnViewDetached(new HPS.View(in_detached_view, false));
    }

    /// <summary>
    /// Model attach and detach carry only the operator pointer.
    /// </summary>
    public delegate void PanOperatorDelegate_19(System.IntPtr cPtr);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_19))]
    private static void Director19(System.IntPtr cPtr) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      obj.OnModelAttached();
    }

    public delegate void PanOperatorDelegate_20(System.IntPtr cPtr);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_20))]
    private static void Director20(System.IntPtr cPtr) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      obj.OnModelDetached();
    }

    /// <summary>
    /// Returns the override's verdict on whether this mouse state triggers the operator.
    /// </summary>
    public delegate bool PanOperatorDelegate_21(System.IntPtr cPtr, IntPtr in_state);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_21))]
    private static bool Director21(System.IntPtr cPtr, IntPtr in_state) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      return obj.IsMouseTriggered(new HPS.MouseState(in_state, false));
    }

    public delegate Type PanOperatorDelegate_22(System.IntPtr cPtr);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_22))]
    private static Type Director22(System.IntPtr cPtr) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      return obj.Type();
    }

    /// <summary>
    /// Returns the override's Empty result as a bool.
    /// </summary>
    public delegate bool PanOperatorDelegate_23(System.IntPtr cPtr);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_23))]
    private static bool Director23(System.IntPtr cPtr) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      return obj.Empty();
    }

    /// <summary>
    /// Forwards a Reset request to the override, with no result.
    /// </summary>
    public delegate void PanOperatorDelegate_24(System.IntPtr cPtr);
    [MonoPInvokeCallback(typeof(PanOperatorDelegate_24))]
    private static void Director24(System.IntPtr cPtr) {
      PanOperator obj = (PanOperator)Operator.FindCachedObject(cPtr);
      obj.Reset();
    }

    /// <summary>
    /// Used by the public constructors with a zero pointer and no ownership; they then fill in the
    /// handles themselves.
    /// </summary>
    internal PanOperator(System.IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {
    }
    /// <summary>
    /// Frees the native object through sptr, not cptr, then zeroes sptr so a second call does
    /// nothing.
    /// </summary>
    protected override internal void deleteCptr() {
      if (sptr.Handle != System.IntPtr.Zero) {
        HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_delete(sptr);
        sptr = new HandleRef(null, System.IntPtr.Zero);
      }
    }
    /// <summary>
    /// Runs only if Dispose was never called, since Dispose suppresses finalization.
    /// </summary>
    ~PanOperator() {
      Dispose();
    }
    /// <summary>
    /// The lock keeps two threads from freeing the same native object at once.
    /// </summary>
    public override void Dispose() {
      lock(this) {
        // A zero cptr means the object was already disposed or never created, so the native work
        // is skipped.
        if (cptr.Handle != System.IntPtr.Zero) {
          if (cMemOwn) {
            // The flag is cleared before deleting, so a repeated Dispose cannot free the object a
            // second time.
            cMemOwn = false;
            deleteCptr();
          }
          // Cleared even when not owned, so this wrapper makes no more native calls.
          cptr = new HandleRef(null, System.IntPtr.Zero);
        }
        global::System.GC.SuppressFinalize(this);
        // Runs on every Dispose call, including repeated ones.
        base.Dispose();
      }
    }

    /// <summary>
    /// Triggers are passed by reference to the native constructor.
    /// </summary>
    public PanOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger) : this(System.IntPtr.Zero, false) {
      IntPtr ret = HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_PanOperator_0_0(ref in_mouse_trigger, ref in_modifier_trigger, true);
      // Checked before the returned pointer is used, so a failed creation throws before any handle
      // is stored.
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
      // The creation result becomes sptr, which Dispose uses to free the object; the pointer
      // derived from it becomes cptr, which every method call uses. Both must be set before
      // DirectorConnect runs.
      IntPtr __swigRetval = HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_rentalPtrGet(ret);
      cptr = new HandleRef(this, __swigRetval);
      sptr = new HandleRef(this, ret);
      // Objects created here are owned, so Dispose will delete them.
      cMemOwn = true;
      DirectorConnect();
      // Checked again because the native callback registration in DirectorConnect can also leave
      // an exception pending.
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }

    /// <summary>
    /// Same sequence as the two-argument constructor, with only a mouse trigger.
    /// </summary>
    public PanOperator(MouseButtons in_mouse_trigger) : this(System.IntPtr.Zero, false) {
      IntPtr ret = HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_PanOperator_0_1(ref in_mouse_trigger, true);
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
      IntPtr __swigRetval = HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_rentalPtrGet(ret);
      cptr = new HandleRef(this, __swigRetval);
      sptr = new HandleRef(this, ret);
      cMemOwn = true;
      DirectorConnect();
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }

    /// <summary>
    /// Same sequence, with no triggers passed.
    /// </summary>
    public PanOperator() : this(System.IntPtr.Zero, false) {
      IntPtr ret = HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_PanOperator_0_2(true);
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
      IntPtr __swigRetval = HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_rentalPtrGet(ret);
      cptr = new HandleRef(this, __swigRetval);
      sptr = new HandleRef(this, ret);
      cMemOwn = true;
      DirectorConnect();
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }

    /// <summary>
    /// Copies another pan operator's native state into a new native object that this wrapper owns.
    /// </summary>
    public PanOperator(PanOperator in_that) : this(System.IntPtr.Zero, false) {
      // A null source leaves an empty wrapper: cptr is zero and ownership false, so Dispose will
      // free nothing and no callbacks are registered.
      if (in_that == null) return;
      IntPtr ret = HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_PanOperator_1(Object.getCPtr(in_that, false), true);
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
      IntPtr __swigRetval = HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_rentalPtrGet(ret);
      cptr = new HandleRef(this, __swigRetval);
      sptr = new HandleRef(this, ret);
      cMemOwn = true;
      DirectorConnect();
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }

    /// <summary>
    /// Returns an id read from native code.
    /// </summary>
    protected internal override System.IntPtr GetNonDirectorClassID() {
      return HPS_pinvoke_hps_sprk_ops.HPS_PanOperator_nondirector_classid();
    }
  }
}
