/*
 * Wraps a native measurement operator, plus its nested measurement event, in managed classes that
 * forward every call through P/Invoke entry points. After each native call the code checks a
 * pending native exception flag and rethrows it as a managed exception. A subclass can override
 * the virtual input and lifecycle handlers. DirectorConnect uses reflection to find which of those
 * the subclass declares, then registers static DirectorN callbacks for them. Native code invokes
 * these callbacks with its own pointer, and each one looks up the managed wrapper and calls the
 * override. Construction must set the native handles before DirectorConnect runs, because
 * registration passes cptr.
 */
namespace HPS {
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Holds two native handles: sptr comes from the native constructor and is used only for deletion,
/// while cptr is derived from sptr and used for every other call. cMemOwn records whether this
/// wrapper must free the native object.
/// </summary>
public class MeasurementOperator : Operator {
  /// <summary>
  /// Wraps an existing pointer without creating anything. The public constructors chain here with
  /// IntPtr.Zero and false, so they start from an empty, non-owning wrapper and fill in the handles
  /// afterwards.
  /// </summary>
  internal MeasurementOperator(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {}
  /// <summary>
  /// Frees through sptr rather than cptr, then zeroes sptr so a second call finds a zero handle and
  /// does nothing.
  /// </summary>
  protected internal override void deleteCptr() {
    if (sptr.Handle != IntPtr.Zero) {
      HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_delete(sptr);
      sptr = new HandleRef(null, IntPtr.Zero);
    }
  }
  /// <summary>
  /// Runs Dispose when the wrapper is collected without being disposed; the native object is freed
  /// only if cMemOwn is still true at that point.
  /// </summary>
  ~MeasurementOperator() {
    Dispose();
  }
  /// <summary>
  /// The lock makes concurrent Dispose calls take turns. cMemOwn is cleared before deleteCptr, so a
  /// second Dispose cannot free the object again. cptr is zeroed whether or not this wrapper owned
  /// the object, so a non-owning wrapper simply forgets the pointer. SuppressFinalize stops the
  /// finalizer from repeating the work, and base.Dispose runs last.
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
  /// <summary>
  /// Creation order matters. The native constructor returns sptr, and its exception is checked
  /// before the pointer is used. rentalPtrGet then turns sptr into cptr. Both HandleRefs name this
  /// wrapper, which keeps it reachable while a P/Invoke call that uses them is running. Ownership
  /// is claimed next, and DirectorConnect runs last because it registers callbacks against cptr.
  /// </summary>
  public MeasurementOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger) : this(IntPtr.Zero, false) {
    IntPtr tmp_sptr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementOperator_0_0(ref in_mouse_trigger, ref in_modifier_trigger, true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    IntPtr tmp_cptr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_rentalPtrGet(tmp_sptr);
    cptr = new HandleRef(this, tmp_cptr);
    sptr = new HandleRef(this, tmp_sptr);
    cMemOwn = true;
    DirectorConnect();
    // A second check catches any exception raised while DirectorConnect registered the callbacks.
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Follows the same creation sequence as the two-trigger constructor, but passes only the mouse
  /// trigger to the native constructor.
  /// </summary>
  public MeasurementOperator(MouseButtons in_mouse_trigger) : this(IntPtr.Zero, false) {
    IntPtr tmp_sptr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementOperator_0_1(ref in_mouse_trigger, true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    IntPtr tmp_cptr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_rentalPtrGet(tmp_sptr);
    cptr = new HandleRef(this, tmp_cptr);
    sptr = new HandleRef(this, tmp_sptr);
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Follows the same creation sequence, passing no trigger arguments to the native constructor.
  /// </summary>
  public MeasurementOperator() : this(IntPtr.Zero, false) {
    IntPtr tmp_sptr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementOperator_0_2(true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    IntPtr tmp_cptr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_rentalPtrGet(tmp_sptr);
    cptr = new HandleRef(this, tmp_cptr);
    sptr = new HandleRef(this, tmp_sptr);
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Copy constructor. A null argument returns early, leaving zero handles, cMemOwn false and no
  /// callbacks registered, so Dispose on that wrapper does nothing.
  /// </summary>
  public MeasurementOperator(MeasurementOperator in_that) : this(IntPtr.Zero, false) {
    if (in_that == null)
      return;
    // getCPtr hands over the source's cptr, so the native copy is made from the source's derived
    // pointer, not from its sptr.
    IntPtr tmp_sptr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementOperator_1(HPS.Operator.getCPtr(in_that), true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    IntPtr tmp_cptr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_rentalPtrGet(tmp_sptr);
    cptr = new HandleRef(this, tmp_cptr);
    sptr = new HandleRef(this, tmp_sptr);
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// The returned SegmentKey is built with ownership true, so disposing it frees the native key. It
  /// is created before the exception check, so if a native exception is pending the wrapper is left
  /// for its finalizer.
  /// </summary>
  public SegmentKey GetHintSegment(SelectionHint in_hint) {
    SegmentKey ret = new SegmentKey(HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_GetHintSegment(cptr, in_hint), true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }
  /// <summary>
  /// The native side writes a string handle into the out parameter. InternalString takes ownership
  /// of it, ToString produces the managed text, and Dispose frees the native string before the
  /// exception check. The native string is therefore released even when an exception is about to be
  /// thrown.
  /// </summary>
  public override string GetName() {
    string ret;
    IntPtr ret_extLocal;
    // When the runtime type is exactly MeasurementOperator, the plain entry point is called. For
    // any subclass the Explicit entry point is called instead, and this is the path that
    // base.GetName() takes from inside an override. Every virtual below uses the same split.
    if (GetType() == typeof(MeasurementOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_GetName(cptr, out ret_extLocal);
    else
      HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitGetName(cptr, out ret_extLocal);
    InternalString ret_extLocal_retStr = new InternalString(ret_extLocal, true);
    ret = ret_extLocal_retStr.ToString();
    ret_extLocal_retStr.Dispose();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }
  /// <summary>
  /// Passes the view's native pointer and returns nothing; only the pending exception can report a
  /// failure.
  /// </summary>
  public override void OnViewAttached(View in_attached_view) {
    if (GetType() == typeof(MeasurementOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnViewAttached(cptr, HPS.View.getCPtr(in_attached_view));
    else
      HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnViewAttached(cptr, HPS.View.getCPtr(in_attached_view));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }
  /// <summary>
  /// Mirrors OnViewAttached for the view being detached, with the same exact-type or Explicit
  /// dispatch.
  /// </summary>
  public override void OnViewDetached(View in_detached_view) {
    if (GetType() == typeof(MeasurementOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnViewDetached(cptr, HPS.View.getCPtr(in_detached_view));
    else
      HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnViewDetached(cptr, HPS.View.getCPtr(in_detached_view));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }
  /// <summary>
  /// Takes no arguments; it only notifies the native operator through the entry point chosen by the
  /// runtime type.
  /// </summary>
  public override void OnModelAttached() {
    if (GetType() == typeof(MeasurementOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnModelAttached(cptr);
    else
      HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnModelAttached(cptr);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }
  /// <summary>
  /// Counterpart of OnModelAttached, dispatched the same way.
  /// </summary>
  public override void OnModelDetached() {
    if (GetType() == typeof(MeasurementOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnModelDetached(cptr);
    else
      HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnModelDetached(cptr);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }
  /// <summary>
  /// Returns the native handler's bool. The value is returned only if no native exception is
  /// pending; otherwise the exception is thrown and the value is dropped.
  /// </summary>
  public override bool OnMouseDown(MouseState in_state) {
    bool ret;
    if (GetType() == typeof(MeasurementOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnMouseDown(cptr, HPS.MouseState.getCPtr(in_state));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnMouseDown(cptr, HPS.MouseState.getCPtr(in_state));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }
  /// <summary>
  /// Same pattern as OnMouseDown, passing the native pointer of the MouseState.
  /// </summary>
  public override bool OnMouseMove(MouseState in_state) {
    bool ret;
    if (GetType() == typeof(MeasurementOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnMouseMove(cptr, HPS.MouseState.getCPtr(in_state));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnMouseMove(cptr, HPS.MouseState.getCPtr(in_state));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }
  /// <summary>
  /// Same pattern as OnMouseDown for button release.
  /// </summary>
  public override bool OnMouseUp(MouseState in_state) {
    bool ret;
    if (GetType() == typeof(MeasurementOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnMouseUp(cptr, HPS.MouseState.getCPtr(in_state));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnMouseUp(cptr, HPS.MouseState.getCPtr(in_state));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }
  /// <summary>
  /// Touch handlers follow the mouse pattern but pass a TouchState pointer.
  /// </summary>
  public override bool OnTouchDown(TouchState in_state) {
    bool ret;
    if (GetType() == typeof(MeasurementOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnTouchDown(cptr, HPS.TouchState.getCPtr(in_state));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnTouchDown(cptr, HPS.TouchState.getCPtr(in_state));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }
  /// <summary>
  /// Same pattern as OnTouchDown for touch movement.
  /// </summary>
  public override bool OnTouchMove(TouchState in_state) {
    bool ret;
    if (GetType() == typeof(MeasurementOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnTouchMove(cptr, HPS.TouchState.getCPtr(in_state));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnTouchMove(cptr, HPS.TouchState.getCPtr(in_state));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }
  /// <summary>
  /// Same pattern as OnTouchDown for touch release.
  /// </summary>
  public override bool OnTouchUp(TouchState in_state) {
    bool ret;
    if (GetType() == typeof(MeasurementOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnTouchUp(cptr, HPS.TouchState.getCPtr(in_state));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnTouchUp(cptr, HPS.TouchState.getCPtr(in_state));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }
  /// <summary>
  /// Passes the KeyboardState pointer and returns the native handler's bool.
  /// </summary>
  public override bool OnKeyDown(KeyboardState in_state) {
    bool ret;
    if (GetType() == typeof(MeasurementOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_OnKeyDown(cptr, HPS.KeyboardState.getCPtr(in_state));
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_ExplicitOnKeyDown(cptr, HPS.KeyboardState.getCPtr(in_state));
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }
  /// <summary>
  /// Forwards the enum value as its underlying int, so the numbering of MeasurementType must stay
  /// in step with the native side.
  /// </summary>
  public void SetMeasurementType(MeasurementType in_measurement_type) {
    HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_SetMeasurementType(cptr, in_measurement_type);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }
  /// <summary>
  /// Reads the current type back from the native operator; the wrapper keeps no copy of it.
  /// </summary>
  public MeasurementType GetMeasurementType() {
    MeasurementType ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_GetMeasurementType(cptr);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }
  /// <summary>
  /// Sends both the on/off flag and the proximity value in one call.
  /// </summary>
  public void SetVertexSnapping(bool in_state, float in_proximity) {
    HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_SetVertexSnapping_0(cptr, in_state, in_proximity);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }
  /// <summary>
  /// Sends only the flag; the proximity value is left to the native side.
  /// </summary>
  public void SetVertexSnapping(bool in_state) {
    HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_SetVertexSnapping_1(cptr, in_state);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// The native call fills both out parameters. If an exception is then thrown, the caller never
  /// sees them.
  /// </summary>
  public void GetVertexSnapping(out bool out_state, out float out_proximity) {
    HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_GetVertexSnapping(cptr, out out_state, out out_proximity);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }
  /// <summary>
  /// Forwards the flag to the native operator. GetHintSegment and the SelectionHint values relate
  /// to this hinting.
  /// </summary>
  public void SetSelectionHinting(bool in_state) {
    HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_SetSelectionHinting(cptr, in_state);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }
  public bool GetSelectionHinting() {
    bool ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_GetSelectionHinting(cptr);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }
  /// <summary>
  /// The ulong is passed unchanged; no range is checked on the managed side.
  /// </summary>
  public void SetPrecision(ulong in_precision) {
    HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_SetPrecision(cptr, in_precision);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }
  public ulong GetPrecision() {
    ulong ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_GetPrecision(cptr);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }
  /// <summary>
  /// Operates on the native operator only; no managed state is touched.
  /// </summary>
  public void DeleteAllMeasurements() {
    HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_DeleteAllMeasurements(cptr);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }
  /// <summary>
  /// Forwarded as an int. LineMeasurementPosition values start at 0 in declaration order.
  /// </summary>
  public void SetLineMeasurementPosition(LineMeasurementPosition in_position) {
    HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_SetLineMeasurementPosition(cptr, in_position);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }
  public LineMeasurementPosition GetLineMeasurementPosition() {
    LineMeasurementPosition ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_GetLineMeasurementPosition(cptr);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }
  /// <summary>
  /// Forwarded as an int, with Entity = 0 and Body = 1.
  /// </summary>
  public void SetDistanceMeasurementReference(DistanceMeasurementReference in_reference) {
    HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_SetDistanceMeasurementReference(cptr, in_reference);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }
  public DistanceMeasurementReference GetDistanceMeasurementReference() {
    DistanceMeasurementReference ret = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_GetDistanceMeasurementReference(cptr);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return ret;
  }

  /// <summary>
  /// Only a subclass gets delegates. For each virtual that the subclass overrides, a delegate bound
  /// to the matching static DirectorN is created; every other delegate stays null. The delegates
  /// are kept in instance fields so the garbage collector cannot reclaim them while native code
  /// holds their function pointers.
  /// </summary>
  private void DirectorConnect() {
    if (IsUserDerived()) {
      if(DerivedClassHasMethod("GetName", methodTypes0))
        hpsDelegate0 = new MeasurementOperatorDelegate_0(Director0);
      if(DerivedClassHasMethod("OnViewAttached", methodTypes1))
        hpsDelegate1 = new MeasurementOperatorDelegate_1(Director1);
      if(DerivedClassHasMethod("OnViewDetached", methodTypes2))
        hpsDelegate2 = new MeasurementOperatorDelegate_2(Director2);
      if(DerivedClassHasMethod("OnModelAttached", methodTypes3))
        hpsDelegate3 = new MeasurementOperatorDelegate_3(Director3);
      if(DerivedClassHasMethod("OnModelDetached", methodTypes4))
        hpsDelegate4 = new MeasurementOperatorDelegate_4(Director4);
      if(DerivedClassHasMethod("OnMouseDown", methodTypes5))
        hpsDelegate5 = new MeasurementOperatorDelegate_5(Director5);
      if(DerivedClassHasMethod("OnMouseMove", methodTypes6))
        hpsDelegate6 = new MeasurementOperatorDelegate_6(Director6);
      if(DerivedClassHasMethod("OnMouseUp", methodTypes7))
        hpsDelegate7 = new MeasurementOperatorDelegate_7(Director7);
      if(DerivedClassHasMethod("OnTouchDown", methodTypes8))
        hpsDelegate8 = new MeasurementOperatorDelegate_8(Director8);
      if(DerivedClassHasMethod("OnTouchMove", methodTypes9))
        hpsDelegate9 = new MeasurementOperatorDelegate_9(Director9);
      if(DerivedClassHasMethod("OnTouchUp", methodTypes10))
        hpsDelegate10 = new MeasurementOperatorDelegate_10(Director10);
      if(DerivedClassHasMethod("OnKeyDown", methodTypes11))
        hpsDelegate11 = new MeasurementOperatorDelegate_11(Director11);
      // Past this point the checks cover virtuals inherited from Operator that this class does not
      // override itself, such as ObjectType, Assign and Equals. Their directors still forward to
      // the subclass.
      if(DerivedClassHasMethod("ObjectType", methodTypes12))
        hpsDelegate12 = new MeasurementOperatorDelegate_12(Director12);
      if(DerivedClassHasMethod("Assign", methodTypes13))
        hpsDelegate13 = new MeasurementOperatorDelegate_13(Director13);
      if(DerivedClassHasMethod("Equals", methodTypes14))
        hpsDelegate14 = new MeasurementOperatorDelegate_14(Director14);
      if(DerivedClassHasMethod("OnMouseWheel", methodTypes15))
        hpsDelegate15 = new MeasurementOperatorDelegate_15(Director15);
      if(DerivedClassHasMethod("OnMouseEnter", methodTypes16))
        hpsDelegate16 = new MeasurementOperatorDelegate_16(Director16);
      if(DerivedClassHasMethod("OnMouseLeave", methodTypes17))
        hpsDelegate17 = new MeasurementOperatorDelegate_17(Director17);
      if(DerivedClassHasMethod("OnKeyUp", methodTypes18))
        hpsDelegate18 = new MeasurementOperatorDelegate_18(Director18);
      if(DerivedClassHasMethod("OnTextInput", methodTypes19))
        hpsDelegate19 = new MeasurementOperatorDelegate_19(Director19);
      if(DerivedClassHasMethod("OnTimerTick", methodTypes20))
        hpsDelegate20 = new MeasurementOperatorDelegate_20(Director20);
      if(DerivedClassHasMethod("IsMouseTriggered", methodTypes21))
        hpsDelegate21 = new MeasurementOperatorDelegate_21(Director21);
      if(DerivedClassHasMethod("Type", methodTypes22))
        hpsDelegate22 = new MeasurementOperatorDelegate_22(Director22);
      if(DerivedClassHasMethod("Empty", methodTypes23))
        hpsDelegate23 = new MeasurementOperatorDelegate_23(Director23);
      if(DerivedClassHasMethod("Reset", methodTypes24))
        hpsDelegate24 = new MeasurementOperatorDelegate_24(Director24);
      // Registers the shared cache-removal callback. Its delegate sits in a static field, so it
      // stays alive for the whole process.
      HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_RegisterCacheCallback(removeCacheItemDelegate);
    }
    // Runs for every instance. For an exact MeasurementOperator all 25 delegates are null, which
    // leaves native behaviour unchanged.
    HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_RegisterCallbacks(cptr, hpsDelegate0, hpsDelegate1, hpsDelegate2, hpsDelegate3, hpsDelegate4, hpsDelegate5, hpsDelegate6, hpsDelegate7, hpsDelegate8, hpsDelegate9, hpsDelegate10, hpsDelegate11, hpsDelegate12, hpsDelegate13, hpsDelegate14, hpsDelegate15, hpsDelegate16, hpsDelegate17, hpsDelegate18, hpsDelegate19, hpsDelegate20, hpsDelegate21, hpsDelegate22, hpsDelegate23, hpsDelegate24);
  }

  /// <summary>
  /// Returns false for an exact MeasurementOperator and true for any type deriving from it.
  /// </summary>
  protected override bool IsUserDerived() {
    return GetType().IsSubclassOf(typeof(MeasurementOperator));
  }

  /// <summary>
  /// GetMethod matches the name and exact parameter types among public and non-public instance
  /// methods, and the result counts only if it is declared below MeasurementOperator. For example,
  /// a subclass that overrides OnMouseDown(MouseState) yields its own type, which gives true. A
  /// GetName that is not overridden resolves to MeasurementOperator, which gives false.
  /// </summary>
  protected override bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    System.Reflection.MethodInfo method = GetType().GetMethod(methodName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
      return method.DeclaringType.IsSubclassOf(typeof(MeasurementOperator));
  }

  /// <summary>
  /// Native code supplies a buffer of ret_maxsize bytes. The name is encoded as UTF-8 and only as
  /// many bytes as fit are copied, with no terminator added, and the copied count is returned. For
  /// example, a 7-byte name with ret_maxsize 4 copies 4 bytes and returns 4, which can cut a
  /// multi-byte character in half.
  /// </summary>
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_0))]
  private static int Director0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    string tmp_retval = obj.GetName();
    byte[] byte_tmp_retval = System.Text.Encoding.UTF8.GetBytes(tmp_retval);
    int copy_size = Math.Min(byte_tmp_retval.Length, ret_maxsize);
      Marshal.Copy(byte_tmp_retval, 0, ret_str, copy_size);
    return copy_size;
  }
  /// <summary>
  /// The view pointer is wrapped with ownership false, so the temporary View never frees the native
  /// view it refers to.
  /// </summary>
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_1))]
  private static void Director1(IntPtr cPtr, IntPtr in_attached_view) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    obj.OnViewAttached(new View(in_attached_view, false));
  }
  /// <summary>
  /// Wraps the detached view without taking ownership and forwards it to the override.
  /// </summary>
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_2))]
  private static void Director2(IntPtr cPtr, IntPtr in_detached_view) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    obj.OnViewDetached(new View(in_detached_view, false));
  }
  /// <summary>
  /// Looks up the wrapper registered for cPtr and calls its override; there is nothing to marshal.
  /// </summary>
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_3))]
  private static void Director3(IntPtr cPtr) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    obj.OnModelAttached();
  }
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_4))]
  private static void Director4(IntPtr cPtr) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    obj.OnModelDetached();
  }
  /// <summary>
  /// Each input director wraps the native state in a non-owning object and returns the override's
  /// bool to native code unchanged.
  /// </summary>
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_5))]
  private static bool Director5(IntPtr cPtr, IntPtr in_state) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    bool tmp_retval = obj.OnMouseDown(new MouseState(in_state, false));
    return tmp_retval;
  }
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_6))]
  private static bool Director6(IntPtr cPtr, IntPtr in_state) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    bool tmp_retval = obj.OnMouseMove(new MouseState(in_state, false));
    return tmp_retval;
  }
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_7))]
  private static bool Director7(IntPtr cPtr, IntPtr in_state) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    bool tmp_retval = obj.OnMouseUp(new MouseState(in_state, false));
    return tmp_retval;
  }
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_8))]
  private static bool Director8(IntPtr cPtr, IntPtr in_state) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    bool tmp_retval = obj.OnTouchDown(new TouchState(in_state, false));
    return tmp_retval;
  }
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_9))]
  private static bool Director9(IntPtr cPtr, IntPtr in_state) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    bool tmp_retval = obj.OnTouchMove(new TouchState(in_state, false));
    return tmp_retval;
  }
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_10))]
  private static bool Director10(IntPtr cPtr, IntPtr in_state) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    bool tmp_retval = obj.OnTouchUp(new TouchState(in_state, false));
    return tmp_retval;
  }
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_11))]
  private static bool Director11(IntPtr cPtr, IntPtr in_state) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    bool tmp_retval = obj.OnKeyDown(new KeyboardState(in_state, false));
    return tmp_retval;
  }
  /// <summary>
  /// Returns whatever the override's ObjectType produces, with no conversion.
  /// </summary>
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_12))]
  private static Type Director12(IntPtr cPtr) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    Type tmp_retval = obj.ObjectType();
    return tmp_retval;
  }
  /// <summary>
  /// Wraps the other operator as a plain non-owning Operator, so the override receives the base
  /// type, never a MeasurementOperator.
  /// </summary>
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_13))]
  private static void Director13(IntPtr cPtr, IntPtr in_that) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    obj.Assign(new Operator(in_that, false));
  }
  /// <summary>
  /// Uses the same non-owning Operator wrapper as Assign and passes back the override's result.
  /// </summary>
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_14))]
  private static bool Director14(IntPtr cPtr, IntPtr in_that) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    bool tmp_retval = obj.Equals(new Operator(in_that, false));
    return tmp_retval;
  }
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_15))]
  private static bool Director15(IntPtr cPtr, IntPtr in_state) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    bool tmp_retval = obj.OnMouseWheel(new MouseState(in_state, false));
    return tmp_retval;
  }
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_16))]
  private static bool Director16(IntPtr cPtr, IntPtr in_state) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    bool tmp_retval = obj.OnMouseEnter(new MouseState(in_state, false));
    return tmp_retval;
  }
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_17))]
  private static bool Director17(IntPtr cPtr, IntPtr in_state) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    bool tmp_retval = obj.OnMouseLeave(new MouseState(in_state, false));
    return tmp_retval;
  }
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_18))]
  private static bool Director18(IntPtr cPtr, IntPtr in_state) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    bool tmp_retval = obj.OnKeyUp(new KeyboardState(in_state, false));
    return tmp_retval;
  }
  /// <summary>
  /// The text argument arrives already marshaled to a managed string by the delegate signature.
  /// </summary>
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_19))]
  private static bool Director19(IntPtr cPtr, string in_text) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    bool tmp_retval = obj.OnTextInput(in_text);
    return tmp_retval;
  }
  /// <summary>
  /// The timer event is wrapped without ownership, matching the other input wrappers.
  /// </summary>
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_20))]
  private static bool Director20(IntPtr cPtr, IntPtr in_event) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    bool tmp_retval = obj.OnTimerTick(new TimerTickEvent(in_event, false));
    return tmp_retval;
  }
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_21))]
  private static bool Director21(IntPtr cPtr, IntPtr in_state) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    bool tmp_retval = obj.IsMouseTriggered(new MouseState(in_state, false));
    return tmp_retval;
  }
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_22))]
  private static Type Director22(IntPtr cPtr) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    Type tmp_retval = obj.Type();
    return tmp_retval;
  }
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_23))]
  private static bool Director23(IntPtr cPtr) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    bool tmp_retval = obj.Empty();
    return tmp_retval;
  }
  /// <summary>
  /// Calls the override and returns nothing to native code.
  /// </summary>
  [MonoPInvokeCallback(typeof(MeasurementOperatorDelegate_24))]
  private static void Director24(IntPtr cPtr) {
    MeasurementOperator obj = (MeasurementOperator)FindCachedObject(cPtr);
    obj.Reset();
  }

  protected internal override IntPtr GetNonDirectorClassID() {
    return HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_nondirector_classid();
  }

  /// <summary>
  /// These enums cross the native boundary as their int values, numbered from 0 in declaration
  /// order, so inserting or reordering members changes what native code receives.
  /// </summary>
  public enum SelectionHint : int {
    Snapped = 0,
    Valid,
    Invalid
  }
  public enum LineMeasurementPosition : int {
    LastPoint = 0,
    FirstPoint,
    MidPoint
  }
  public enum DistanceMeasurementReference : int {
    Entity = 0,
    Body
  }
  /// <summary>
  /// PointToPoint = 0 up to Distance = 4; the trailing comma adds no member.
  /// </summary>
  public enum MeasurementType : int {
    PointToPoint = 0,
    Line,
    Angle,
    Area,
    Distance,
  }
  /// <summary>
  /// Every property reads or writes the native event directly through cptr; the wrapper stores no
  /// field values of its own.
  /// </summary>
  public class MeasurementEvent : Event {
    public SegmentKey segment_key {
      set {
        HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_segment_key_set(cptr, HPS.SegmentKey.getCPtr(value));
      } 
      // Each get creates a new empty SegmentKey and lets the native call fill it, so repeated
      // reads return separate wrapper objects.
      get {
        SegmentKey ret = new SegmentKey();
        HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_segment_key_get(cptr, HPS.SegmentKey.getCPtr(ret));
        return ret;
      } 
    }

    public MeasurementType measurement_type {
      set {
        HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_measurement_type_set(cptr, value);
      } 
      get {
        return HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_measurement_type_get(cptr);
      } 
    }

    public float measurement_value {
      set {
        HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_measurement_value_set(cptr, value);
      } 
      get {
        return HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_measurement_value_get(cptr);
      } 
    }

    public View view {
      set {
        HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_view_set(cptr, HPS.View.getCPtr(value));
      } 
      // Like segment_key, builds a fresh View for each read and has the native side fill it.
      get {
        View ret = new View();
        HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_view_get(cptr, HPS.View.getCPtr(ret));
        return ret;
      } 
    }

    internal MeasurementEvent(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {}
    /// <summary>
    /// Unlike the operator, deletion here goes through cptr, and there is no zero check; Dispose
    /// guards the call by checking cptr first.
    /// </summary>
    protected internal override void deleteCptr() {
      HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_delete(cptr);
    }
    ~MeasurementEvent() {
      Dispose();
    }
    /// <summary>
    /// Same guarded, locked teardown as the operator's Dispose: ownership is cleared before the
    /// delete, and cptr is zeroed whether or not it was owned.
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
    /// <summary>
    /// The new native pointer is handed to the base through rebind with ownership true, after which
    /// DirectorConnect registers callbacks. The only exception check comes after both steps.
    /// </summary>
    public MeasurementEvent() : this(IntPtr.Zero, false) {
      IntPtr tmp_sptr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_MeasurementEvent_0();
      base.rebind(tmp_sptr, true);
      DirectorConnect();
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
        throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }

    /// <summary>
    /// Passes the view, the segment key, and the measurement type and value to the native
    /// constructor in a single call, then follows the same rebind and register sequence.
    /// </summary>
    public MeasurementEvent(View in_view, SegmentKey in_segment_key, MeasurementType in_measurement_type, float in_measurement_value) : this(IntPtr.Zero, false) {
      IntPtr tmp_sptr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_MeasurementEvent_1(HPS.View.getCPtr(in_view), HPS.SegmentKey.getCPtr(in_segment_key), in_measurement_type, in_measurement_value);
      base.rebind(tmp_sptr, true);
      DirectorConnect();
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
        throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }

    /// <summary>
    /// Builds from any Event. A null argument leaves an empty, non-owning wrapper with no callbacks
    /// registered.
    /// </summary>
    public MeasurementEvent(Event in_event) : this(IntPtr.Zero, false) {
      if (in_event == null)
        return;
      IntPtr tmp_sptr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_MeasurementEvent_2(HPS.Event.getCPtr(in_event));
      base.rebind(tmp_sptr, true);
      DirectorConnect();
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
        throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }

    /// <summary>
    /// Copy constructor; it passes the source through Event.getCPtr, the same accessor the Event
    /// overload uses.
    /// </summary>
    public MeasurementEvent(MeasurementEvent in_that) : this(IntPtr.Zero, false) {
      if (in_that == null)
        return;
      IntPtr tmp_sptr = HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_MeasurementEvent_3(HPS.Event.getCPtr(in_that));
      base.rebind(tmp_sptr, true);
      DirectorConnect();
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
        throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }

    /// <summary>
    /// Same string-handling and dispatch pattern as the operator's GetName: the native string is
    /// freed before the exception check.
    /// </summary>
    public override string ClassName() {
      string ret;
      IntPtr ret_extLocal;
      if (GetType() == typeof(MeasurementEvent))
        HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_ClassName(cptr, out ret_extLocal);
      else
        HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_ExplicitClassName(cptr, out ret_extLocal);
      InternalString ret_extLocal_retStr = new InternalString(ret_extLocal, true);
      ret = ret_extLocal_retStr.ToString();
      ret_extLocal_retStr.Dispose();
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
        throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
      return ret;
    }
    /// <summary>
    /// The clone is wrapped with ownership true, so the caller's wrapper frees it. The declared
    /// return type is Event, but the object is always a MeasurementEvent.
    /// </summary>
    public override Event Clone() {
      Event ret;
      if (GetType() == typeof(MeasurementEvent))
        ret = new MeasurementEvent(HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_Clone(cptr), true);
      else
        ret = new MeasurementEvent(HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_ExplicitClone(cptr), true);
      if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
        throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
      return ret;
    }

    /// <summary>
    /// Four virtuals are checked. Only for subclasses is a destructor callback created, bound to
    /// the inherited DtorCallback; for an exact MeasurementEvent all five delegates registered are
    /// null.
    /// </summary>
    private void DirectorConnect() {
      if (IsUserDerived()) {
        if(DerivedClassHasMethod("ClassName", methodTypes0))
          hpsDelegate0 = new MeasurementEventDelegate_0(Director0);
        if(DerivedClassHasMethod("Clone", methodTypes1))
          hpsDelegate1 = new MeasurementEventDelegate_1(Director1);
        if(DerivedClassHasMethod("Drop", methodTypes2))
          hpsDelegate2 = new MeasurementEventDelegate_2(Director2);
        if(DerivedClassHasMethod("Freshen", methodTypes3))
          hpsDelegate3 = new MeasurementEventDelegate_3(Director3);
        hpsDtorDelegate = new DtorDelegate(DtorCallback);
      }
      HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_RegisterCallbacks(cptr, hpsDtorDelegate, hpsDelegate0, hpsDelegate1, hpsDelegate2, hpsDelegate3);
    }

    protected override bool IsUserDerived() {
      return GetType().IsSubclassOf(typeof(MeasurementEvent));
    }

    /// <summary>
    /// Same reflection test as the operator version, with MeasurementEvent as the cut-off type.
    /// </summary>
    protected override bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
      System.Reflection.MethodInfo method = GetType().GetMethod(methodName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
        return method.DeclaringType.IsSubclassOf(typeof(MeasurementEvent));
    }

    /// <summary>
    /// Same buffer rule as the operator's Director0: the result is UTF-8, truncated to ret_maxsize
    /// bytes, and the byte count is returned.
    /// </summary>
    [MonoPInvokeCallback(typeof(MeasurementEventDelegate_0))]
    private static int Director0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str) {
      MeasurementEvent obj = (MeasurementEvent)FindCachedObject(cPtr);
      string tmp_retval = obj.ClassName();
      byte[] byte_tmp_retval = System.Text.Encoding.UTF8.GetBytes(tmp_retval);
      int copy_size = Math.Min(byte_tmp_retval.Length, ret_maxsize);
        Marshal.Copy(byte_tmp_retval, 0, ret_str, copy_size);
      return copy_size;
    }
    /// <summary>
    /// The clone's native pointer is handed back to native code. getCPtr with true is assumed to
    /// release managed ownership of that pointer. The clone is cached so later callbacks on it can
    /// find its wrapper; the entry for cPtr stays, as the source event lives on.
    /// </summary>
    [MonoPInvokeCallback(typeof(MeasurementEventDelegate_1))]
    private static IntPtr Director1(IntPtr cPtr) {
      MeasurementEvent obj = (MeasurementEvent)FindCachedObject(cPtr);
      MeasurementEvent tmp_retval = (MeasurementEvent)obj.Clone();
      IntPtr ptr = Event.getCPtr(tmp_retval, true).Handle;
      StoreCachedObject(tmp_retval);
      return ptr;
    }
    [MonoPInvokeCallback(typeof(MeasurementEventDelegate_2))]
    private static bool Director2(IntPtr cPtr, IntPtr in_that_event) {
      MeasurementEvent obj = (MeasurementEvent)FindCachedObject(cPtr);
      bool tmp_retval = obj.Drop(NewCachedObject(in_that_event, false));
      return tmp_retval;
    }
    [MonoPInvokeCallback(typeof(MeasurementEventDelegate_3))]
    private static IntPtr Director3(IntPtr cPtr) {
      MeasurementEvent obj = (MeasurementEvent)FindCachedObject(cPtr);
      IntPtr tmp_retval = obj.Freshen();
      return tmp_retval;
    }

    protected internal override IntPtr GetNonDirectorClassID() {
      return HPS_pinvoke_hps_sprk_ops.HPS_MeasurementOperator_MeasurementEvent_nondirector_classid();
    }

    /// <summary>
    /// Each methodTypesN array lists the exact parameter types that DerivedClassHasMethod searches
    /// for under index N. An empty array matches only the parameterless overload.
    /// </summary>
    public delegate int MeasurementEventDelegate_0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str);
    private static System.Type[] methodTypes0 = new System.Type[] {
    };

    public delegate IntPtr MeasurementEventDelegate_1(IntPtr cPtr);
    private static System.Type[] methodTypes1 = new System.Type[] {
    };

    public delegate bool MeasurementEventDelegate_2(IntPtr cPtr, IntPtr in_that_event);
    /// <summary>
    /// Drop is looked up with a single HPS.Event parameter; an override with any other parameter
    /// type is not detected.
    /// </summary>
    private static System.Type[] methodTypes2 = new System.Type[] {
      typeof(HPS.Event)
    };

    public delegate IntPtr MeasurementEventDelegate_3(IntPtr cPtr);
    private static System.Type[] methodTypes3 = new System.Type[] {
    };

    /// <summary>
    /// These fields keep the registered delegates reachable for as long as the event wrapper lives.
    /// </summary>
    private MeasurementEventDelegate_0 hpsDelegate0;
    private MeasurementEventDelegate_1 hpsDelegate1;
    private MeasurementEventDelegate_2 hpsDelegate2;
    private MeasurementEventDelegate_3 hpsDelegate3;
    private DtorDelegate hpsDtorDelegate;
  }

  /// <summary>
  /// A single static delegate shared by every instance, registered by DirectorConnect for
  /// subclasses only.
  /// </summary>
  private static RemoveCacheItemDelegate removeCacheItemDelegate = new RemoveCacheItemDelegate(RemoveCachedObject);
  /// <summary>
  /// The delegate signatures must match the static DirectorN methods and the native callback slots
  /// in the same order used in RegisterCallbacks.
  /// </summary>
  public delegate int MeasurementOperatorDelegate_0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str);
  private static System.Type[] methodTypes0 = new System.Type[] {
  };

  public delegate void MeasurementOperatorDelegate_1(IntPtr cPtr, IntPtr in_attached_view);
  private static System.Type[] methodTypes1 = new System.Type[] {
    typeof(HPS.View)
  };

  public delegate void MeasurementOperatorDelegate_2(IntPtr cPtr, IntPtr in_detached_view);
  private static System.Type[] methodTypes2 = new System.Type[] {
    typeof(HPS.View)
  };

  public delegate void MeasurementOperatorDelegate_3(IntPtr cPtr);
  private static System.Type[] methodTypes3 = new System.Type[] {
  };

  public delegate void MeasurementOperatorDelegate_4(IntPtr cPtr);
  private static System.Type[] methodTypes4 = new System.Type[] {
  };

  public delegate bool MeasurementOperatorDelegate_5(IntPtr cPtr, IntPtr in_state);
  private static System.Type[] methodTypes5 = new System.Type[] {
    typeof(HPS.MouseState)
  };

  public delegate bool MeasurementOperatorDelegate_6(IntPtr cPtr, IntPtr in_state);
  private static System.Type[] methodTypes6 = new System.Type[] {
    typeof(HPS.MouseState)
  };

  public delegate bool MeasurementOperatorDelegate_7(IntPtr cPtr, IntPtr in_state);
  private static System.Type[] methodTypes7 = new System.Type[] {
    typeof(HPS.MouseState)
  };

  public delegate bool MeasurementOperatorDelegate_8(IntPtr cPtr, IntPtr in_state);
  private static System.Type[] methodTypes8 = new System.Type[] {
    typeof(HPS.TouchState)
  };

  public delegate bool MeasurementOperatorDelegate_9(IntPtr cPtr, IntPtr in_state);
  private static System.Type[] methodTypes9 = new System.Type[] {
    typeof(HPS.TouchState)
  };

  public delegate bool MeasurementOperatorDelegate_10(IntPtr cPtr, IntPtr in_state);
  private static System.Type[] methodTypes10 = new System.Type[] {
    typeof(HPS.TouchState)
  };

  public delegate bool MeasurementOperatorDelegate_11(IntPtr cPtr, IntPtr in_state);
  private static System.Type[] methodTypes11 = new System.Type[] {
    typeof(HPS.KeyboardState)
  };

  public delegate Type MeasurementOperatorDelegate_12(IntPtr cPtr);
  private static System.Type[] methodTypes12 = new System.Type[] {
  };

  public delegate void MeasurementOperatorDelegate_13(IntPtr cPtr, IntPtr in_that);
  private static System.Type[] methodTypes13 = new System.Type[] {
    typeof(HPS.Operator)
  };

  public delegate bool MeasurementOperatorDelegate_14(IntPtr cPtr, IntPtr in_that);
  private static System.Type[] methodTypes14 = new System.Type[] {
    typeof(HPS.Operator)
  };

  public delegate bool MeasurementOperatorDelegate_15(IntPtr cPtr, IntPtr in_state);
  private static System.Type[] methodTypes15 = new System.Type[] {
    typeof(HPS.MouseState)
  };

  public delegate bool MeasurementOperatorDelegate_16(IntPtr cPtr, IntPtr in_state);
  private static System.Type[] methodTypes16 = new System.Type[] {
    typeof(HPS.MouseState)
  };

  public delegate bool MeasurementOperatorDelegate_17(IntPtr cPtr, IntPtr in_state);
  private static System.Type[] methodTypes17 = new System.Type[] {
    typeof(HPS.MouseState)
  };

  public delegate bool MeasurementOperatorDelegate_18(IntPtr cPtr, IntPtr in_state);
  private static System.Type[] methodTypes18 = new System.Type[] {
    typeof(HPS.KeyboardState)
  };

  /// <summary>
  /// The override is found only if it takes exactly one System.String.
  /// </summary>
  public delegate bool MeasurementOperatorDelegate_19(IntPtr cPtr, string in_text);
  private static System.Type[] methodTypes19 = new System.Type[] {
    typeof(System.String)
  };

  public delegate bool MeasurementOperatorDelegate_20(IntPtr cPtr, IntPtr in_event);
  private static System.Type[] methodTypes20 = new System.Type[] {
    typeof(HPS.TimerTickEvent)
  };

  public delegate bool MeasurementOperatorDelegate_21(IntPtr cPtr, IntPtr in_state);
  private static System.Type[] methodTypes21 = new System.Type[] {
    typeof(HPS.MouseState)
  };

  public delegate Type MeasurementOperatorDelegate_22(IntPtr cPtr);
  private static System.Type[] methodTypes22 = new System.Type[] {
  };

  public delegate bool MeasurementOperatorDelegate_23(IntPtr cPtr);
  private static System.Type[] methodTypes23 = new System.Type[] {
  };

  public delegate void MeasurementOperatorDelegate_24(IntPtr cPtr);
  private static System.Type[] methodTypes24 = new System.Type[] {
  };

  /// <summary>
  /// These instance fields keep each registered director delegate reachable for as long as the
  /// wrapper lives; unused slots stay null.
  /// </summary>
  private MeasurementOperatorDelegate_0 hpsDelegate0;
  private MeasurementOperatorDelegate_1 hpsDelegate1;
  private MeasurementOperatorDelegate_2 hpsDelegate2;
  private MeasurementOperatorDelegate_3 hpsDelegate3;
  private MeasurementOperatorDelegate_4 hpsDelegate4;
  private MeasurementOperatorDelegate_5 hpsDelegate5;
  private MeasurementOperatorDelegate_6 hpsDelegate6;
  private MeasurementOperatorDelegate_7 hpsDelegate7;
  private MeasurementOperatorDelegate_8 hpsDelegate8;
  private MeasurementOperatorDelegate_9 hpsDelegate9;
  private MeasurementOperatorDelegate_10 hpsDelegate10;
  private MeasurementOperatorDelegate_11 hpsDelegate11;
  private MeasurementOperatorDelegate_12 hpsDelegate12;
  private MeasurementOperatorDelegate_13 hpsDelegate13;
  private MeasurementOperatorDelegate_14 hpsDelegate14;
  private MeasurementOperatorDelegate_15 hpsDelegate15;
  private MeasurementOperatorDelegate_16 hpsDelegate16;
  private MeasurementOperatorDelegate_17 hpsDelegate17;
  private MeasurementOperatorDelegate_18 hpsDelegate18;
  private MeasurementOperatorDelegate_19 hpsDelegate19;
  private MeasurementOperatorDelegate_20 hpsDelegate20;
  private MeasurementOperatorDelegate_21 hpsDelegate21;
  private MeasurementOperatorDelegate_22 hpsDelegate22;
  private MeasurementOperatorDelegate_23 hpsDelegate23;
  private MeasurementOperatorDelegate_24 hpsDelegate24;
}

}
