/*
 * Managed wrapper around a native handles operator and its geometry-transformed event, with every
 * call going through P/Invoke entry points in HPS_pinvoke_hps_sprk_ops. Each HandlesOperator
 * constructor asks native code for a new object and keeps two handles to it: sptr for deletion and
 * cptr for every member call. It then registers callbacks so native code can reach methods that a
 * C# subclass overrides. Every wrapper method forwards to a native entry point and afterwards
 * checks HPSPendingException, rethrowing any error recorded during the call. The static Director
 * methods run the other way: native code passes a pointer, the cached managed object for it is
 * looked up and its managed method is invoked.
 */
namespace HPS {
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Holds the native object through base-class fields. sptr is the pointer returned by the native
/// constructor and is what deleteCptr frees. cptr is derived from it by rentalPtrGet and is passed
/// to every other native call. cMemOwn records whether this wrapper must free the object; wrappers
/// built through the internal constructor with cMemoryOwn false never free it.
/// </summary>
public class HandlesOperator : Operator {
  /// <summary>
  /// Serves both for wrapping an existing native pointer and as the first step of every public
  /// constructor, which pass IntPtr.Zero and false and then fill in the handles themselves.
  /// </summary>
  internal HandlesOperator(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {}

  /// <summary>
  /// Frees through sptr rather than cptr because sptr holds the pointer the native constructor
  /// returned. The zero check together with the reset to IntPtr.Zero makes a second call do
  /// nothing.
  /// </summary>
  protected internal override void deleteCptr()
  {
    if (sptr.Handle != IntPtr.Zero) {
      HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_delete(sptr);
      sptr = new HandleRef(null, IntPtr.Zero);
    }
  }

  /// <summary>
  /// Finalizer path: runs Dispose so that a wrapper which was never disposed still releases what it
  /// owns when it is collected.
  /// </summary>
  ~HandlesOperator() {
    Dispose();
  }

  /// <summary>
  /// Under a lock on this instance, frees the native object only when cptr is set and this wrapper
  /// owns it. It then clears cptr so that later calls and a later finalizer see IntPtr.Zero and
  /// skip deletion. A wrapper that does not own its object just drops the handle.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      if (cptr.Handle != IntPtr.Zero) {
        if (cMemOwn) {
          // Ownership is cleared before deleteCptr runs, so a re-entrant Dispose during deletion
          // finds cMemOwn false and cannot free the same object twice.
          cMemOwn = false;
          deleteCptr();
        }
        cptr = new HandleRef(null, IntPtr.Zero);
      }
      // Suppressed whether or not anything was freed, since after this point the finalizer would
      // find nothing left to release.
      GC.SuppressFinalize(this);
      base.Dispose(); } }

  /// <summary>
  /// These integer values are passed unchanged to AddHandles and RemoveHandles, so they must stay
  /// in step with the native side. Renumbering or reordering them changes which handles a given
  /// name selects.
  /// </summary>
  public enum HandleType : int
  {
    Rotation = 0,
    RotationX = 1,
    RotationY = 2,
    RotationZ = 3,
    AxisTranslation = 4,
    AxisTranslationX = 5,
    AxisTranslationY = 6,
    AxisTranslationZ = 7,
    PlaneTranslation = 8,
    PlaneTranslationXY = 9,
    PlaneTranslationYZ = 10,
    PlaneTranslationZX = 11,
    CenterPoint = 12
  }

  /// <summary>
  /// Construction order matters. The native object is created first, with the trailing true passed
  /// by every constructor. A pending native error aborts before any handle is stored. Then cptr and
  /// sptr are set and ownership is taken, and only after that does DirectorConnect run, because it
  /// hands cptr to native code. The second pending check reports errors raised during callback
  /// registration.
  /// </summary>
  public HandlesOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger) : this(IntPtr.Zero, false) { 
    IntPtr cPtr = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_HandlesOperator_0_0(ref in_mouse_trigger, ref in_modifier_trigger, true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    // rentalPtrGet derives the member-call pointer from the constructed object; keeping both
    // pointers lets deletion use the one the constructor returned.
    var objectPtr = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_rentalPtrGet(cPtr);
    cptr = new HandleRef(this, objectPtr);
    sptr = new HandleRef(this, cPtr);
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Same sequence as the two-argument constructor; the modifier trigger is not passed and is left
  /// to the native overload.
  /// </summary>
  public HandlesOperator(MouseButtons in_mouse_trigger) : this(IntPtr.Zero, false) { 
    IntPtr cPtr = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_HandlesOperator_0_1(ref in_mouse_trigger, true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    var objectPtr = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_rentalPtrGet(cPtr);
    cptr = new HandleRef(this, objectPtr);
    sptr = new HandleRef(this, cPtr);
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Same sequence with neither trigger passed; both are left to the native overload.
  /// </summary>
  public HandlesOperator() : this(IntPtr.Zero, false) { 
    IntPtr cPtr = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_HandlesOperator_0_2(true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    var objectPtr = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_rentalPtrGet(cPtr);
    cptr = new HandleRef(this, objectPtr);
    sptr = new HandleRef(this, cPtr);
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  /// <summary>
  /// Copy constructor: the native object behind in_that is copied into a new native object that
  /// this wrapper owns. A null in_that returns early, leaving cptr and sptr at IntPtr.Zero and
  /// cMemOwn false. No callbacks are registered then, and Dispose has nothing to free.
  /// </summary>
  public HandlesOperator(HandlesOperator in_that) : this(IntPtr.Zero, false) { 
    if (in_that == null) return ;
    IntPtr cPtr = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_HandlesOperator_1(HandlesOperator.getCPtr(in_that), true);
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    var objectPtr = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_rentalPtrGet(cPtr);
    cptr = new HandleRef(this, objectPtr);
    sptr = new HandleRef(this, cPtr);
    cMemOwn = true;
    DirectorConnect();
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }

  public override System.String GetName() { System.String rt; IntPtr strptr;
    // Only an instance whose runtime type is exactly HandlesOperator calls the plain native entry
    // point; any subclass instance goes through the Explicit variant. The name comes back as a
    // native string pointer owned by InternalString. It is converted and disposed before the
    // pending-exception check, so the string is released even when an error is then thrown.
    if (GetType() == typeof(HandlesOperator)) HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GetName(cptr, out strptr); else HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_ExplicitGetName(cptr, out strptr); InternalString str = new InternalString(strptr, true); rt = str.ToString(); str.Dispose(); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); return rt; }

  /// <summary>
  /// Same exact-type dispatch as GetName: subclass instances always reach the Explicit native call.
  /// </summary>
  public override void OnViewAttached(View in_attached_view) { if (GetType() == typeof(HandlesOperator)) HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_OnViewAttached(cptr, View.getCPtr(in_attached_view)); else HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_ExplicitOnViewAttached(cptr, View.getCPtr(in_attached_view)); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  /// <summary>
  /// Counterpart of OnViewAttached, with the same choice between the plain and Explicit entry
  /// points.
  /// </summary>
  public override void OnViewDetached(View in_detached_view) { if (GetType() == typeof(HandlesOperator)) HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_OnViewDetached(cptr, View.getCPtr(in_detached_view)); else HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_ExplicitOnViewDetached(cptr, View.getCPtr(in_detached_view)); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  /// <summary>
  /// Returns whatever the chosen native handler reports. The value is returned only after the
  /// pending-exception check, so a native error replaces it with a thrown exception.
  /// </summary>
  public override bool OnMouseDown(MouseState in_state) { bool rt; if (GetType() == typeof(HandlesOperator)) rt = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_OnMouseDown(cptr, MouseState.getCPtr(in_state)); else rt = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_ExplicitOnMouseDown(cptr, MouseState.getCPtr(in_state)); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); return rt; }

  /// <summary>
  /// Same dispatch and return rule as OnMouseDown.
  /// </summary>
  public override bool OnMouseMove(MouseState in_state) { bool rt; if (GetType() == typeof(HandlesOperator)) rt = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_OnMouseMove(cptr, MouseState.getCPtr(in_state)); else rt = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_ExplicitOnMouseMove(cptr, MouseState.getCPtr(in_state)); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); return rt; }

  /// <summary>
  /// Same dispatch and return rule as OnMouseDown.
  /// </summary>
  public override bool OnMouseUp(MouseState in_state) { bool rt; if (GetType() == typeof(HandlesOperator)) rt = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_OnMouseUp(cptr, MouseState.getCPtr(in_state)); else rt = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_ExplicitOnMouseUp(cptr, MouseState.getCPtr(in_state)); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); return rt; }

  /// <summary>
  /// Touch counterpart of OnMouseDown, choosing the native entry point by exact runtime type in the
  /// same way.
  /// </summary>
  public override bool OnTouchDown(TouchState in_state) { bool rt; if (GetType() == typeof(HandlesOperator)) rt = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_OnTouchDown(cptr, TouchState.getCPtr(in_state)); else rt = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_ExplicitOnTouchDown(cptr, TouchState.getCPtr(in_state)); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); return rt; }

  /// <summary>
  /// Same dispatch and return rule as OnTouchDown.
  /// </summary>
  public override bool OnTouchMove(TouchState in_state) { bool rt; if (GetType() == typeof(HandlesOperator)) rt = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_OnTouchMove(cptr, TouchState.getCPtr(in_state)); else rt = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_ExplicitOnTouchMove(cptr, TouchState.getCPtr(in_state)); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); return rt; }

  /// <summary>
  /// Same dispatch and return rule as OnTouchDown.
  /// </summary>
  public override bool OnTouchUp(TouchState in_state) { bool rt; if (GetType() == typeof(HandlesOperator)) rt = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_OnTouchUp(cptr, TouchState.getCPtr(in_state)); else rt = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_ExplicitOnTouchUp(cptr, TouchState.getCPtr(in_state)); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); return rt; }

  /// <summary>
  /// MaterialKitArray.ToCptrArray turns the managed kits into an array of native pointers. The
  /// count passed alongside it is taken from in_colors, so the pointer array and the count describe
  /// the same list.
  /// </summary>
  public void SetHandlesColors(MaterialKit[] in_colors) { IntPtr[] _in_colors_cptr_array; MaterialKitArray.ToCptrArray(in_colors, out _in_colors_cptr_array);
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_SetHandlesColors(cptr, _in_colors_cptr_array, in_colors.Length); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  /// <summary>
  /// The native call hands back a pointer to an array object, which the MaterialKitArray wrapper
  /// takes ownership of (true). ShowArray copies it out as a managed MaterialKit[], and the wrapper
  /// is disposed before returning. A pending native error is thrown before that wrapper is built.
  /// </summary>
  public MaterialKit[] GetHandlesColors() {     IntPtr rt;
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GetHandlesColors(cptr, out rt); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); MaterialKitArray _rt = new MaterialKitArray(rt, true ); _rt.ShowArray(out MaterialKit[] ret ); _rt.Dispose(); return ret; }

  public void SetHighlightColor(RGBAColor in_highlight_color) { 
    // The color struct is passed by ref to the parameter, so native code reads this call's copy
    // directly.
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_SetHighlightColor(cptr, ref in_highlight_color); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  /// <summary>
  /// Native code writes the color straight into rt through the out parameter; no wrapper object is
  /// created.
  /// </summary>
  public RGBAColor GetHighlightColor() { RGBAColor rt;
        HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GetHighlightColor(cptr, out rt); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return rt; }

  /// <summary>
  /// The four overloads call four separate native entry points (_0 to _3) rather than forwarding to
  /// one another. Any values for omitted trailing arguments are therefore supplied on the native
  /// side, not here.
  /// </summary>
  public void SetHandlesAppearance(float in_length, float in_radius, ulong in_handles_points)  
        { 
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_SetHandlesAppearance_0(cptr, in_length, in_radius, in_handles_points); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  public void SetHandlesAppearance(float in_length, float in_radius) { 
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_SetHandlesAppearance_1(cptr, in_length, in_radius); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  public void SetHandlesAppearance(float in_length) { 
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_SetHandlesAppearance_2(cptr, in_length); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  public void SetHandlesAppearance() { 
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_SetHandlesAppearance_3(cptr); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  /// <summary>
  /// As with SetHandlesAppearance, each overload has its own native entry point, so values for
  /// omitted arguments come from native code.
  /// </summary>
  public void SetRotationHandleAppearance(float in_offset, float in_angle, float in_tip_size)  
        { 
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_SetRotationHandleAppearance_0(cptr, in_offset, in_angle, in_tip_size); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  public void SetRotationHandleAppearance(float in_offset, float in_angle) { 
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_SetRotationHandleAppearance_1(cptr, in_offset, in_angle); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  public void SetRotationHandleAppearance(float in_offset) { 
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_SetRotationHandleAppearance_2(cptr, in_offset); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  public void SetRotationHandleAppearance() { 
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_SetRotationHandleAppearance_3(cptr); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  /// <summary>
  /// Same per-overload native entry points as the other appearance setters; nothing is defaulted in
  /// C#.
  /// </summary>
  public void SetPlaneTranslationAppearance(float in_plane_offset, float in_plane_length, float in_center_radius)  
        { 
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_SetPlaneTranslationAppearance_0(cptr, in_plane_offset, in_plane_length, in_center_radius); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  public void SetPlaneTranslationAppearance(float in_plane_offset, float in_plane_length) { 
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_SetPlaneTranslationAppearance_1(cptr, in_plane_offset, in_plane_length); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  public void SetPlaneTranslationAppearance(float in_plane_offset) { 
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_SetPlaneTranslationAppearance_2(cptr, in_plane_offset); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  public void SetPlaneTranslationAppearance() { 
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_SetPlaneTranslationAppearance_3(cptr); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  /// <summary>
  /// Hands the model's native pointer to the operator; GetCADModel later returns a wrapper around
  /// the model the native side holds.
  /// </summary>
  public void SetCADModel(CADModel in_cad_model) { 
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_SetCADModel(cptr, CADModel.getCPtr(in_cad_model)); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  /// <summary>
  /// Reads all three appearance settings back in a single native call. If a native error is
  /// pending, it is thrown after the out values were written, so the caller sees the exception
  /// instead.
  /// </summary>
  public void GetHandlesAppearance(out float out_length, out float out_radius, out ulong out_handles_points)  
        { 
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GetHandlesAppearance(cptr, out out_length, out out_radius, out out_handles_points); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  /// <summary>
  /// Reads the three rotation-handle settings in a single native call, with the same error rule as
  /// GetHandlesAppearance.
  /// </summary>
  public void GetRotationHandleAppearance(out float out_offset, out float out_angle, out float out_tip_size)  
        { 
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GetRotationHandleAppearance(cptr, out out_offset, out out_angle, out out_tip_size); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  /// <summary>
  /// Reads the three plane-translation settings in a single native call, with the same error rule
  /// as GetHandlesAppearance.
  /// </summary>
  public void GetPlaneTranslationAppearance(out float out_plane_offset, out float out_plane_length, out float out_center_radius)  
        { 
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GetPlaneTranslationAppearance(cptr, out out_plane_offset, out out_plane_length, out out_center_radius); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  /// <summary>
  /// Stores a flag on the native operator; GetTrailingGeometry reads the same flag back.
  /// </summary>
  public void SetTrailingGeometry(bool in_state) { 
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_SetTrailingGeometry(cptr, in_state); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  public bool GetTrailingGeometry() {     bool rt;
    rt = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GetTrailingGeometry(cptr); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return rt; }

  /// <summary>
  /// Wraps the returned pointer in a CADModel marked as owning it (true). The wrapper is created
  /// before the pending-exception check runs.
  /// </summary>
  public CADModel GetCADModel() {     CADModel rt = new CADModel(HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GetCADModel(cptr), true );
    if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    return rt; }

  /// <summary>
  /// Passes handle_type to native code as its integer value from HandleType.
  /// </summary>
  public void AddHandles(HandlesOperator.HandleType handle_type) { 
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_AddHandles(cptr, handle_type); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  /// <summary>
  /// Counterpart of AddHandles, naming one HandleType value in the same way.
  /// </summary>
  public void RemoveHandles(HandlesOperator.HandleType handle_type) { 
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_RemoveHandles(cptr, handle_type); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  public void DismissHandles() { 
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_DismissHandles(cptr); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); }

  /// <summary>
  /// Event object carrying a view, a segment key and a transform, all stored on the native side.
  /// Unlike the operator, it keeps a single handle, cptr, which rebind sets.
  /// </summary>
  public class GeometryTransformedEvent : Event {
    /// <summary>
    /// Signatures of the four callbacks native code can make into a subclass. Their order
    /// (ClassName, Clone, Drop, Freshen) matches the delegate fields and DirectorConnect.
    /// </summary>
    public delegate int GeometryTransformedEventDelegate_0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str);
    public delegate IntPtr GeometryTransformedEventDelegate_1(IntPtr cPtr);
    public delegate bool GeometryTransformedEventDelegate_2(IntPtr cPtr, IntPtr in_that_event);
    public delegate IntPtr GeometryTransformedEventDelegate_3(IntPtr cPtr);
    /// <summary>
    /// Held in fields so each registered delegate stays reachable as long as this event does. A
    /// delegate handed to native code and then collected would leave native code holding a dead
    /// callback.
    /// </summary>
    private GeometryTransformedEventDelegate_0 hpsDelegate0;
    private GeometryTransformedEventDelegate_1 hpsDelegate1;
    private GeometryTransformedEventDelegate_2 hpsDelegate2;
    private GeometryTransformedEventDelegate_3 hpsDelegate3;
    private DtorDelegate hpsDtorDelegate;

    /// <summary>
    /// Each get builds a fresh SegmentKey and has native code fill it from the event, so repeated
    /// reads return distinct objects. Each set hands the value's native pointer to native code.
    /// Neither accessor checks for a pending native exception.
    /// </summary>
    public SegmentKey segment_key { get { SegmentKey rt = new SegmentKey(); HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GeometryTransformedEvent_segment_key_get(cptr, SegmentKey.getCPtr(rt)); return rt; } set { HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GeometryTransformedEvent_segment_key_set(cptr, SegmentKey.getCPtr(value)); } }
    /// <summary>
    /// Same get and set pattern as segment_key, applied to the transform matrix.
    /// </summary>
    public MatrixKit transform { get { MatrixKit rt = new MatrixKit(); HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GeometryTransformedEvent_transform_get(cptr, MatrixKit.getCPtr(rt)); return rt; } set { HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GeometryTransformedEvent_transform_set(cptr, MatrixKit.getCPtr(value)); } }
    /// <summary>
    /// Same get and set pattern as segment_key; each read creates a new View filled by native code.
    /// </summary>
    public View view { get { View rt = new View(); HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GeometryTransformedEvent_view_get(cptr, View.getCPtr(rt)); return rt; } set { HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GeometryTransformedEvent_view_set(cptr, View.getCPtr(value)); } }

    /// <summary>
    /// Wraps an existing native event pointer; cMemoryOwn decides whether Dispose frees it.
    /// </summary>
    internal GeometryTransformedEvent(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {}

    /// <summary>
    /// There is no zero check here because Dispose only calls this when cptr is non-zero and owned.
    /// </summary>
    protected internal override void deleteCptr()
    {
        HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GeometryTransformedEvent_delete(cptr);
    }

    /// <summary>
    /// Finalizer path: releases an owned native event that was never disposed.
    /// </summary>
    ~GeometryTransformedEvent() {
      Dispose();
    }

    /// <summary>
    /// Same ownership rule as HandlesOperator.Dispose, but deletion goes through cptr because the
    /// event keeps only one handle.
    /// </summary>
    public override void Dispose() {
      lock (this) {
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
    /// Each event constructor creates the native event, binds it with rebind and then registers
    /// callbacks. The pending-exception check comes only after DirectorConnect, so a failed native
    /// construction is reported after registration was attempted.
    /// </summary>
    public GeometryTransformedEvent() : this(IntPtr.Zero, false)
        {
            IntPtr tmpCptr = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GeometryTransformedEvent_GeometryTransformedEvent_0();
            rebind(tmpCptr);
            DirectorConnect();
            if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
        }

    /// <summary>
    /// Passes the native pointers of the view, segment key and transform to the native constructor
    /// in that order.
    /// </summary>
    public GeometryTransformedEvent(View in_view, SegmentKey in_segment_key, MatrixKit in_transform) : this(IntPtr.Zero, false)
        {
            IntPtr tmpCptr = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GeometryTransformedEvent_GeometryTransformedEvent_1(View.getCPtr(in_view), SegmentKey.getCPtr(in_segment_key), MatrixKit.getCPtr(in_transform));
            rebind(tmpCptr);
            DirectorConnect();
            if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
        }

    /// <summary>
    /// Builds from a generic Event. A null in_event returns with no native object bound and no
    /// callbacks registered.
    /// </summary>
    public GeometryTransformedEvent(Event in_event) : this(IntPtr.Zero, false)
        {
            if (in_event == null) return ;
            IntPtr tmpCptr = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GeometryTransformedEvent_GeometryTransformedEvent_2(Event.getCPtr(in_event));
            rebind(tmpCptr);
            DirectorConnect();
            if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
        }

    /// <summary>
    /// Copy constructor. in_that is passed through Event.getCPtr, the same accessor the Event
    /// overload uses, and a null in_that leaves the wrapper empty.
    /// </summary>
    public GeometryTransformedEvent(GeometryTransformedEvent in_that) : this(IntPtr.Zero, false)
        {
            if (in_that == null) return ;
            IntPtr tmpCptr = HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GeometryTransformedEvent_GeometryTransformedEvent_3(Event.getCPtr(in_that));
            rebind(tmpCptr);
            DirectorConnect();
            if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
        }
        /// <summary>
        /// Uses the same exact-type dispatch as the operator methods: a subclass instance calls the
        /// Explicit native entry point. The native string is owned by InternalString and released
        /// before the pending check.
        /// </summary>
        public override string ClassName() { string rt; IntPtr strptr;
    if (GetType() == typeof(HandlesOperator.GeometryTransformedEvent)) HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GeometryTransformedEvent_ClassName(cptr, out strptr); else HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GeometryTransformedEvent_ExplicitClassName(cptr, out strptr); InternalString str = new InternalString(strptr, true); rt = str.ToString(); str.Dispose(); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); return rt; }
        /// <summary>
        /// Both branches wrap the native clone in a new owning GeometryTransformedEvent. This
        /// implementation therefore returns that type even when called on a subclass instance,
        /// which Director1's cast accepts.
        /// </summary>
        public override Event Clone() { Event rt; if (GetType() == typeof(HandlesOperator.GeometryTransformedEvent)) rt = new HandlesOperator.GeometryTransformedEvent(HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GeometryTransformedEvent_Clone(cptr), true ); else rt = new HandlesOperator.GeometryTransformedEvent(HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GeometryTransformedEvent_ExplicitClone(cptr), true ); if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get(); return rt; }

    /// <summary>
    /// Only a subclass gets callbacks: a delegate is created for each of ClassName, Clone, Drop and
    /// Freshen that is declared below this class, and the rest stay null. RegisterCallbacks runs in
    /// every case, so for an exact GeometryTransformedEvent every delegate, including the
    /// destructor one, is passed as null.
    /// </summary>
    private void DirectorConnect() {
      if (IsUserDerived()) {
        if (DerivedClassHasMethod("ClassName", methodTypes0))
          hpsDelegate0 = new GeometryTransformedEventDelegate_0(Director0);
        if (DerivedClassHasMethod("Clone", methodTypes1))
          hpsDelegate1 = new GeometryTransformedEventDelegate_1(Director1);
        if (DerivedClassHasMethod("Drop", methodTypes2))
          hpsDelegate2 = new GeometryTransformedEventDelegate_2(Director2);
        if (DerivedClassHasMethod("Freshen", methodTypes3))
          hpsDelegate3 = new GeometryTransformedEventDelegate_3(Director3);
        // The destructor callback is set up only for subclasses, alongside the overridden methods.
        hpsDtorDelegate = new Event.DtorDelegate(Event.DtorCallback);
      }
      HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GeometryTransformedEvent_RegisterCallbacks(cptr, hpsDtorDelegate, hpsDelegate0, hpsDelegate1, hpsDelegate2, hpsDelegate3);
    }
    /// <summary>
    /// True only for proper subclasses; an exact GeometryTransformedEvent returns false.
    /// </summary>
    protected override bool IsUserDerived() {
      return (this.GetType().IsSubclassOf(typeof(HandlesOperator.GeometryTransformedEvent)));
    }
    /// <summary>
    /// Looks the method up by name and exact parameter types, including non-public instance
    /// methods. It reports whether the most-derived declaration lives in a subclass, so a method
    /// declared only on GeometryTransformedEvent or its bases yields false and gets no callback.
    /// </summary>
    protected override bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
      var method = this.GetType().GetMethod(methodName,
                                    System.Reflection.BindingFlags.NonPublic |
                                    System.Reflection.BindingFlags.Public |
                                    System.Reflection.BindingFlags.Instance,
                                    System.Type.DefaultBinder,
                                    methodTypes,
                                    null);
      return (method.DeclaringType.IsSubclassOf(typeof(HandlesOperator.GeometryTransformedEvent)));
    }
    /// <summary>
    /// Native code asks for the class name in a buffer of ret_maxsize bytes. The managed name is
    /// UTF-8 encoded and copied up to that limit, no terminator is written, and the number of bytes
    /// copied is returned. For a 12-byte name and ret_maxsize 8, eight bytes are copied and 8 is
    /// returned; the limit counts bytes, not characters.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(GeometryTransformedEventDelegate_0))]
		private static int Director0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str) {
			String rt;
			GeometryTransformedEvent This = (GeometryTransformedEvent)Event.FindCachedObject(cPtr);
			rt = This.ClassName();
			var ret_bytes = System.Text.Encoding.UTF8.GetBytes(rt);
			var ret_size = Math.Min(ret_bytes.Length, ret_maxsize);
			System.Runtime.InteropServices.Marshal.Copy(ret_bytes, 0, ret_str, ret_size);
			return ret_size;
		}
    /// <summary>
    /// Clone callback. The managed clone is registered in the cache under its own native pointer,
    /// and the entry for the source pointer stays. The new pointer is taken with getCPtr(rt,
    /// true) before the cache is updated, so native code receives the clone's handle.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(GeometryTransformedEventDelegate_1))]
		private static IntPtr Director1(IntPtr cPtr) {
			GeometryTransformedEvent rt;
			GeometryTransformedEvent This = (GeometryTransformedEvent)Event.FindCachedObject(cPtr);
			rt = (GeometryTransformedEvent)This.Clone();
			var retCptr = Event.getCPtr(rt, true).Handle;
			Event.StoreCachedObject(rt);
			return retCptr;
		}
    /// <summary>
    /// Drop callback: wraps the other native event through Event.NewCachedObject and returns the
    /// subclass's answer unchanged.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(GeometryTransformedEventDelegate_2))]
		private static bool Director2(IntPtr cPtr, IntPtr in_that_event) {
			bool rt;
			GeometryTransformedEvent This = (GeometryTransformedEvent)Event.FindCachedObject(cPtr);
			rt = This.Drop(Event.NewCachedObject(in_that_event));
			return rt;
		}
    /// <summary>
    /// Freshen callback: the pointer that the managed Freshen produces goes back to native code as
    /// is.
    /// </summary>
    [MonoPInvokeCallbackAttribute(typeof(GeometryTransformedEventDelegate_3))]
		private static IntPtr Director3(IntPtr cPtr) {
			IntPtr rt;
			GeometryTransformedEvent This = (GeometryTransformedEvent)Event.FindCachedObject(cPtr);
			rt = This.Freshen();
			return rt;
		}
    protected internal override IntPtr GetNonDirectorClassID() { return HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_GeometryTransformedEvent_nondirector_classid(); }
    /// <summary>
    /// Parameter-type lists used by DerivedClassHasMethod, where index n matches delegate n. Only
    /// Drop takes a parameter, so methodTypes2 is the one non-empty list.
    /// </summary>
    private static readonly System.Type[] methodTypes0 = new System.Type[0];
    private static readonly System.Type[] methodTypes1 = new System.Type[0];
    private static readonly System.Type[] methodTypes2 = new System.Type[] { typeof(Event) };
    private static readonly System.Type[] methodTypes3 = new System.Type[0];
}


	/// <summary>
	/// One field per callback slot, 0 to 24. Each stays null unless a subclass overrides the
	/// matching method, and holding the delegates here keeps them alive as long as the operator.
	/// </summary>
	private HandlesOperatorDelegate_0 hpsDelegate0;
	private HandlesOperatorDelegate_1 hpsDelegate1;
	private HandlesOperatorDelegate_2 hpsDelegate2;
	private HandlesOperatorDelegate_3 hpsDelegate3;
	private HandlesOperatorDelegate_4 hpsDelegate4;
	private HandlesOperatorDelegate_5 hpsDelegate5;
	private HandlesOperatorDelegate_6 hpsDelegate6;
	private HandlesOperatorDelegate_7 hpsDelegate7;
	private HandlesOperatorDelegate_8 hpsDelegate8;
	private HandlesOperatorDelegate_9 hpsDelegate9;
	private HandlesOperatorDelegate_10 hpsDelegate10;
	private HandlesOperatorDelegate_11 hpsDelegate11;
	private HandlesOperatorDelegate_12 hpsDelegate12;
	private HandlesOperatorDelegate_13 hpsDelegate13;
	private HandlesOperatorDelegate_14 hpsDelegate14;
	private HandlesOperatorDelegate_15 hpsDelegate15;
	private HandlesOperatorDelegate_16 hpsDelegate16;
	private HandlesOperatorDelegate_17 hpsDelegate17;
	private HandlesOperatorDelegate_18 hpsDelegate18;
	private HandlesOperatorDelegate_19 hpsDelegate19;
	private HandlesOperatorDelegate_20 hpsDelegate20;
	private HandlesOperatorDelegate_21 hpsDelegate21;
	private HandlesOperatorDelegate_22 hpsDelegate22;
	private HandlesOperatorDelegate_23 hpsDelegate23;
	private HandlesOperatorDelegate_24 hpsDelegate24;

  /// <summary>
  /// Maps each slot to a method name; only overrides declared in a subclass get a delegate. All 25
  /// fields are passed to RegisterCallbacks, nulls included, so an exact HandlesOperator registers
  /// none. It needs cptr already set, which is why every constructor calls it last.
  /// </summary>
  private void DirectorConnect() {
    if (IsUserDerived()) {
      if (DerivedClassHasMethod("GetName", methodTypes0))
        hpsDelegate0 = new HandlesOperatorDelegate_0(Director0);
      if (DerivedClassHasMethod("OnViewAttached", methodTypes1))
        hpsDelegate1 = new HandlesOperatorDelegate_1(Director1);
      if (DerivedClassHasMethod("OnViewDetached", methodTypes2))
        hpsDelegate2 = new HandlesOperatorDelegate_2(Director2);
      if (DerivedClassHasMethod("OnMouseDown", methodTypes3))
        hpsDelegate3 = new HandlesOperatorDelegate_3(Director3);
      if (DerivedClassHasMethod("OnMouseMove", methodTypes4))
        hpsDelegate4 = new HandlesOperatorDelegate_4(Director4);
      if (DerivedClassHasMethod("OnMouseUp", methodTypes5))
        hpsDelegate5 = new HandlesOperatorDelegate_5(Director5);
      if (DerivedClassHasMethod("OnTouchDown", methodTypes6))
        hpsDelegate6 = new HandlesOperatorDelegate_6(Director6);
      if (DerivedClassHasMethod("OnTouchMove", methodTypes7))
        hpsDelegate7 = new HandlesOperatorDelegate_7(Director7);
      if (DerivedClassHasMethod("OnTouchUp", methodTypes8))
        hpsDelegate8 = new HandlesOperatorDelegate_8(Director8);
      if (DerivedClassHasMethod("ObjectType", methodTypes9))
        hpsDelegate9 = new HandlesOperatorDelegate_9(Director9);
      if (DerivedClassHasMethod("Assign", methodTypes10))
        hpsDelegate10 = new HandlesOperatorDelegate_10(Director10);
      // Equals is looked up with an Operator parameter (methodTypes11), so only an
      // Equals(Operator) override counts, not object.Equals(object).
      if (DerivedClassHasMethod("Equals", methodTypes11))
        hpsDelegate11 = new HandlesOperatorDelegate_11(Director11);
      if (DerivedClassHasMethod("OnMouseWheel", methodTypes12))
        hpsDelegate12 = new HandlesOperatorDelegate_12(Director12);
      if (DerivedClassHasMethod("OnMouseEnter", methodTypes13))
        hpsDelegate13 = new HandlesOperatorDelegate_13(Director13);
      if (DerivedClassHasMethod("OnMouseLeave", methodTypes14))
        hpsDelegate14 = new HandlesOperatorDelegate_14(Director14);
      if (DerivedClassHasMethod("OnKeyDown", methodTypes15))
        hpsDelegate15 = new HandlesOperatorDelegate_15(Director15);
      if (DerivedClassHasMethod("OnKeyUp", methodTypes16))
        hpsDelegate16 = new HandlesOperatorDelegate_16(Director16);
      if (DerivedClassHasMethod("OnTextInput", methodTypes17))
        hpsDelegate17 = new HandlesOperatorDelegate_17(Director17);
      if (DerivedClassHasMethod("OnTimerTick", methodTypes18))
        hpsDelegate18 = new HandlesOperatorDelegate_18(Director18);
      if (DerivedClassHasMethod("OnModelAttached", methodTypes19))
        hpsDelegate19 = new HandlesOperatorDelegate_19(Director19);
      if (DerivedClassHasMethod("OnModelDetached", methodTypes20))
        hpsDelegate20 = new HandlesOperatorDelegate_20(Director20);
      if (DerivedClassHasMethod("IsMouseTriggered", methodTypes21))
        hpsDelegate21 = new HandlesOperatorDelegate_21(Director21);
      if (DerivedClassHasMethod("Type", methodTypes22))
        hpsDelegate22 = new HandlesOperatorDelegate_22(Director22);
      if (DerivedClassHasMethod("Empty", methodTypes23))
        hpsDelegate23 = new HandlesOperatorDelegate_23(Director23);
      if (DerivedClassHasMethod("Reset", methodTypes24))
        hpsDelegate24 = new HandlesOperatorDelegate_24(Director24);
      // Registered only for subclass instances, and again on each such construction; the delegate
      // is static, so every registration passes the same instance.
      HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_RegisterCacheCallback(removeCacheItemDelegate);
    }
    HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_RegisterCallbacks(cptr, hpsDelegate0, hpsDelegate1, hpsDelegate2, hpsDelegate3, hpsDelegate4, hpsDelegate5, hpsDelegate6, hpsDelegate7, hpsDelegate8, hpsDelegate9, hpsDelegate10, hpsDelegate11, hpsDelegate12, hpsDelegate13, hpsDelegate14, hpsDelegate15, hpsDelegate16, hpsDelegate17, hpsDelegate18, hpsDelegate19, hpsDelegate20, hpsDelegate21, hpsDelegate22, hpsDelegate23, hpsDelegate24);
  }
  /// <summary>
  /// True only when the runtime type is a proper subclass of HandlesOperator.
  /// </summary>
  protected override bool IsUserDerived() {
    return (this.GetType().IsSubclassOf(typeof(HandlesOperator)));
  }
  /// <summary>
  /// Same lookup as the event's version. A subclass overriding OnMouseDown(MouseState) yields a
  /// method whose DeclaringType is that subclass, so the check is true. For GetName left alone,
  /// DeclaringType is HandlesOperator and the check is false.
  /// </summary>
  protected override bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    var method = this.GetType().GetMethod(methodName,
                                  System.Reflection.BindingFlags.NonPublic |
                                  System.Reflection.BindingFlags.Public |
                                  System.Reflection.BindingFlags.Instance,
                                  System.Type.DefaultBinder,
                                  methodTypes,
                                  null);
    return (method.DeclaringType.IsSubclassOf(typeof(HandlesOperator)));
  }

  /// <summary>
  /// Declared in string order of the suffix rather than numeric order; the suffix is the slot
  /// number used by DirectorConnect and the Director methods.
  /// </summary>
  public delegate int HandlesOperatorDelegate_0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str);
  public delegate void HandlesOperatorDelegate_1(IntPtr cPtr, IntPtr in_attached_view);
  public delegate void HandlesOperatorDelegate_10(IntPtr cPtr, IntPtr in_that);
  public delegate bool HandlesOperatorDelegate_11(IntPtr cPtr, IntPtr in_that);
  public delegate bool HandlesOperatorDelegate_12(IntPtr cPtr, IntPtr in_state);
  public delegate bool HandlesOperatorDelegate_13(IntPtr cPtr, IntPtr in_state);
  public delegate bool HandlesOperatorDelegate_14(IntPtr cPtr, IntPtr in_state);
  public delegate bool HandlesOperatorDelegate_15(IntPtr cPtr, IntPtr in_state);
  public delegate bool HandlesOperatorDelegate_16(IntPtr cPtr, IntPtr in_state);
  /// <summary>
  /// The text argument is marshalled as LPStr, a narrow C string, matching the Director17
  /// parameter.
  /// </summary>
  public delegate bool HandlesOperatorDelegate_17(IntPtr cPtr,
    [MarshalAs(UnmanagedType.LPStr)] string in_text);
  public delegate bool HandlesOperatorDelegate_18(IntPtr cPtr, IntPtr in_event);
  public delegate void HandlesOperatorDelegate_19(IntPtr cPtr);
  public delegate void HandlesOperatorDelegate_2(IntPtr cPtr, IntPtr in_detached_view);
  public delegate void HandlesOperatorDelegate_20(IntPtr cPtr);
  public delegate bool HandlesOperatorDelegate_21(IntPtr cPtr, IntPtr in_state);
  public delegate Type HandlesOperatorDelegate_22(IntPtr cPtr);
  public delegate bool HandlesOperatorDelegate_23(IntPtr cPtr);
  public delegate void HandlesOperatorDelegate_24(IntPtr cPtr);
  public delegate bool HandlesOperatorDelegate_3(IntPtr cPtr, IntPtr in_state);
  public delegate bool HandlesOperatorDelegate_4(IntPtr cPtr, IntPtr in_state);
  public delegate bool HandlesOperatorDelegate_5(IntPtr cPtr, IntPtr in_state);
  public delegate bool HandlesOperatorDelegate_6(IntPtr cPtr, IntPtr in_state);
  public delegate bool HandlesOperatorDelegate_7(IntPtr cPtr, IntPtr in_state);
  public delegate bool HandlesOperatorDelegate_8(IntPtr cPtr, IntPtr in_state);
  public delegate Type HandlesOperatorDelegate_9(IntPtr cPtr);
  /// <summary>
  /// Static and readonly, so this single delegate lives as long as the type and stays valid
  /// wherever it has been registered.
  /// </summary>
  private static readonly RemoveCacheItemDelegate
    removeCacheItemDelegate = new RemoveCacheItemDelegate(Operator.RemoveCachedObject);

  private static readonly System.Type[] methodTypes0 = new System.Type[0];
  /// <summary>
  /// Same buffer protocol as the event's name callback: the UTF-8 bytes of GetName are copied up to
  /// ret_maxsize, and the count copied is returned. The operator is found through
  /// Operator.FindCachedObject, so it has to be cached under cPtr for the cast to yield an object.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_0))]
  private static int Director0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str) {
    String rt;
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    rt = This.GetName();
    var ret_bytes = System.Text.Encoding.UTF8.GetBytes(rt);
    var ret_size = Math.Min(ret_bytes.Length, ret_maxsize);
    System.Runtime.InteropServices.Marshal.Copy(ret_bytes, 0, ret_str, ret_size);
    return ret_size;
  }
  private static readonly System.Type[] methodTypes1 = new System.Type[] { typeof(View)};
  /// <summary>
  /// The view pointer from native code is wrapped without ownership (false) for the duration of the
  /// call.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_1))]
  private static void Director1(IntPtr cPtr, IntPtr in_attached_view) {
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    This.OnViewAttached(new View(in_attached_view, false));
  }
  private static readonly System.Type[] methodTypes2 = new System.Type[] { typeof(View)};
  /// <summary>
  /// Same non-owning View wrapping as Director1, passed to OnViewDetached.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_2))]
  private static void Director2(IntPtr cPtr, IntPtr in_detached_view) {
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    This.OnViewDetached(new View(in_detached_view, false));
  }
  private static readonly System.Type[] methodTypes3 = new System.Type[] { typeof(MouseState)};
  /// <summary>
  /// The native mouse state is wrapped without ownership, and the subclass's boolean goes straight
  /// back to native code.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_3))]
  private static bool Director3(IntPtr cPtr, IntPtr in_state) {
    bool rt;
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    rt = This.OnMouseDown(new MouseState(in_state, false));
    return rt;
  }
  private static readonly System.Type[] methodTypes4 = new System.Type[] { typeof(MouseState)};
  /// <summary>
  /// Same non-owning MouseState wrapping as Director3, for OnMouseMove.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_4))]
  private static bool Director4(IntPtr cPtr, IntPtr in_state) {
    bool rt;
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    rt = This.OnMouseMove(new MouseState(in_state, false));
    return rt;
  }
  private static readonly System.Type[] methodTypes5 = new System.Type[] { typeof(MouseState)};
  /// <summary>
  /// Same non-owning MouseState wrapping as Director3, for OnMouseUp.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_5))]
  private static bool Director5(IntPtr cPtr, IntPtr in_state) {
    bool rt;
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    rt = This.OnMouseUp(new MouseState(in_state, false));
    return rt;
  }
  private static readonly System.Type[] methodTypes6 = new System.Type[] { typeof(TouchState)};
  /// <summary>
  /// The native touch state is wrapped without ownership before OnTouchDown sees it.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_6))]
  private static bool Director6(IntPtr cPtr, IntPtr in_state) {
    bool rt;
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    rt = This.OnTouchDown(new TouchState(in_state, false));
    return rt;
  }
  private static readonly System.Type[] methodTypes7 = new System.Type[] { typeof(TouchState)};
  /// <summary>
  /// Same non-owning TouchState wrapping as Director6, for OnTouchMove.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_7))]
  private static bool Director7(IntPtr cPtr, IntPtr in_state) {
    bool rt;
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    rt = This.OnTouchMove(new TouchState(in_state, false));
    return rt;
  }
  private static readonly System.Type[] methodTypes8 = new System.Type[] { typeof(TouchState)};
  /// <summary>
  /// Same non-owning TouchState wrapping as Director6, for OnTouchUp.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_8))]
  private static bool Director8(IntPtr cPtr, IntPtr in_state) {
    bool rt;
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    rt = This.OnTouchUp(new TouchState(in_state, false));
    return rt;
  }
  private static readonly System.Type[] methodTypes9 = new System.Type[0];
  /// <summary>
  /// Returns the subclass's ObjectType result directly to native code.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_9))]
  private static Type Director9(IntPtr cPtr) {
    Type rt;
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    rt = This.ObjectType();
    return rt;
  }
  private static readonly System.Type[] methodTypes10 = new System.Type[] { typeof(Operator)};
  /// <summary>
  /// in_that is wrapped as a non-owning Operator, so Assign receives a base-type view of the other
  /// native operator.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_10))]
  private static void Director10(IntPtr cPtr, IntPtr in_that) {
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    This.Assign(new Operator(in_that, false));
  }
  private static readonly System.Type[] methodTypes11 = new System.Type[] { typeof(Operator)};
  /// <summary>
  /// Calls the Equals(Operator) overload selected by methodTypes11, with a non-owning wrapper for
  /// in_that.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_11))]
  private static bool Director11(IntPtr cPtr, IntPtr in_that) {
    bool rt;
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    rt = This.Equals(new Operator(in_that, false));
    return rt;
  }
  private static readonly System.Type[] methodTypes12 = new System.Type[] { typeof(MouseState)};
  /// <summary>
  /// Same non-owning MouseState wrapping as the other mouse callbacks, for OnMouseWheel.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_12))]
  private static bool Director12(IntPtr cPtr, IntPtr in_state) {
    bool rt;
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    rt = This.OnMouseWheel(new MouseState(in_state, false));
    return rt;
  }
  private static readonly System.Type[] methodTypes13 = new System.Type[] { typeof(MouseState)};
  /// <summary>
  /// Same non-owning MouseState wrapping, for OnMouseEnter.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_13))]
  private static bool Director13(IntPtr cPtr, IntPtr in_state) {
    bool rt;
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    rt = This.OnMouseEnter(new MouseState(in_state, false));
    return rt;
  }
  private static readonly System.Type[] methodTypes14 = new System.Type[] { typeof(MouseState)};
  /// <summary>
  /// Same non-owning MouseState wrapping, for OnMouseLeave.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_14))]
  private static bool Director14(IntPtr cPtr, IntPtr in_state) {
    bool rt;
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    rt = This.OnMouseLeave(new MouseState(in_state, false));
    return rt;
  }
  private static readonly System.Type[] methodTypes15 = new System.Type[] { typeof(KeyboardState)};
  /// <summary>
  /// The native keyboard state is wrapped without ownership before OnKeyDown sees it.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_15))]
  private static bool Director15(IntPtr cPtr, IntPtr in_state) {
    bool rt;
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    rt = This.OnKeyDown(new KeyboardState(in_state, false));
    return rt;
  }
  private static readonly System.Type[] methodTypes16 = new System.Type[] { typeof(KeyboardState)};
  /// <summary>
  /// Same non-owning KeyboardState wrapping, for OnKeyUp.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_16))]
  private static bool Director16(IntPtr cPtr, IntPtr in_state) {
    bool rt;
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    rt = This.OnKeyUp(new KeyboardState(in_state, false));
    return rt;
  }
  private static readonly System.Type[] methodTypes17 = new System.Type[] { typeof(string)};
  /// <summary>
  /// in_text arrives already converted to a managed string by the LPStr marshalling; no pointer
  /// wrapping is needed.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_17))]
  private static bool Director17(IntPtr cPtr,
    [MarshalAs(UnmanagedType.LPStr)] string in_text) {
    bool rt;
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    rt = This.OnTextInput(in_text);
    return rt;
  }
  private static readonly System.Type[] methodTypes18 = new System.Type[] { typeof(TimerTickEvent)};
  /// <summary>
  /// The timer event is wrapped as a non-owning TimerTickEvent for the duration of the call.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_18))]
  private static bool Director18(IntPtr cPtr, IntPtr in_event) {
    bool rt;
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    rt = This.OnTimerTick(new TimerTickEvent(in_event, false));
    return rt;
  }
  private static readonly System.Type[] methodTypes19 = new System.Type[0];
  /// <summary>
  /// Takes no arguments; only the cached operator is needed to call OnModelAttached.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_19))]
  private static void Director19(IntPtr cPtr) {
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    This.OnModelAttached();
  }
  private static readonly System.Type[] methodTypes20 = new System.Type[0];
  /// <summary>
  /// Takes no arguments, like Director19, and calls OnModelDetached.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_20))]
  private static void Director20(IntPtr cPtr) {
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    This.OnModelDetached();
  }
  private static readonly System.Type[] methodTypes21 = new System.Type[] { typeof(MouseState)};
  /// <summary>
  /// Wraps the state without ownership and returns the subclass's IsMouseTriggered decision
  /// directly.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_21))]
  private static bool Director21(IntPtr cPtr, IntPtr in_state) {
    bool rt;
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    rt = This.IsMouseTriggered(new MouseState(in_state, false));
    return rt;
  }
  private static readonly System.Type[] methodTypes22 = new System.Type[0];
  /// <summary>
  /// Returns the subclass's Type result directly to native code.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_22))]
  private static Type Director22(IntPtr cPtr) {
    Type rt;
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    rt = This.Type();
    return rt;
  }
  private static readonly System.Type[] methodTypes23 = new System.Type[0];
  /// <summary>
  /// Returns the subclass's Empty result directly to native code.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_23))]
  private static bool Director23(IntPtr cPtr) {
    bool rt;
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    rt = This.Empty();
    return rt;
  }
  private static readonly System.Type[] methodTypes24 = new System.Type[0];
  /// <summary>
  /// Forwards Reset to the cached operator; nothing is returned.
  /// </summary>
  [MonoPInvokeCallbackAttribute(typeof(HandlesOperatorDelegate_24))]
  private static void Director24(IntPtr cPtr) {
    HandlesOperator This = (HandlesOperator)Operator.FindCachedObject(cPtr);
    This.Reset();
  }
  /// <summary>
  /// Supplies the native class id for HandlesOperator from its nondirector_classid entry point.
  /// </summary>
  protected internal override IntPtr GetNonDirectorClassID() { return HPS_pinvoke_hps_sprk_ops.HPS_HandlesOperator_nondirector_classid(); }
}
}
