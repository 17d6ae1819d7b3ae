/*
 * Wraps a native walk-style camera operator in a managed class, handing each public call to a
 * native entry point and turning any native error left pending after the call into a thrown
 * exception. Every public constructor first runs the internal constructor with a zero pointer,
 * then creates the native object, fetches a second pointer from it, records ownership and calls
 * DirectorConnect. DirectorConnect lets a managed subclass override the virtual event handlers:
 * for each handler the subclass declares, it hands native code a delegate that routes the call
 * back to the managed override. Dispose frees the native object through the sptr handle, once, and
 * then clears both handles.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace HPS
{
/// <summary>
/// Two native handles are kept: sptr, the one passed to create and delete, and cptr, obtained from
/// sptr and passed to every other native call.
/// </summary>
public class SimpleWalkOperator : WalkOperator {
  /// <summary>
  /// One delegate per overridable handler, filled in only by DirectorConnect for a subclass that
  /// overrides that handler and left null otherwise. Holding them in instance fields keeps each
  /// delegate reachable for as long as this object lives, so the garbage collector cannot reclaim a
  /// delegate that native code may still call.
  /// </summary>
  private SimpleWalkOperatorDelegate_0 hpsDelegate0 = null;
  private SimpleWalkOperatorDelegate_1 hpsDelegate1 = null;
  private SimpleWalkOperatorDelegate_2 hpsDelegate2 = null;
  private SimpleWalkOperatorDelegate_3 hpsDelegate3 = null;
  private SimpleWalkOperatorDelegate_4 hpsDelegate4 = null;
  private SimpleWalkOperatorDelegate_5 hpsDelegate5 = null;
  private SimpleWalkOperatorDelegate_6 hpsDelegate6 = null;
  private SimpleWalkOperatorDelegate_7 hpsDelegate7 = null;
  private SimpleWalkOperatorDelegate_8 hpsDelegate8 = null;
  private SimpleWalkOperatorDelegate_9 hpsDelegate9 = null;
  private SimpleWalkOperatorDelegate_10 hpsDelegate10 = null;
  private SimpleWalkOperatorDelegate_11 hpsDelegate11 = null;
  private SimpleWalkOperatorDelegate_12 hpsDelegate12 = null;
  private SimpleWalkOperatorDelegate_13 hpsDelegate13 = null;
  private SimpleWalkOperatorDelegate_14 hpsDelegate14 = null;
  private SimpleWalkOperatorDelegate_15 hpsDelegate15 = null;
  private SimpleWalkOperatorDelegate_16 hpsDelegate16 = null;
  private SimpleWalkOperatorDelegate_17 hpsDelegate17 = null;
  private SimpleWalkOperatorDelegate_18 hpsDelegate18 = null;
  private SimpleWalkOperatorDelegate_19 hpsDelegate19 = null;
  private SimpleWalkOperatorDelegate_20 hpsDelegate20 = null;
  private SimpleWalkOperatorDelegate_21 hpsDelegate21 = null;
  private SimpleWalkOperatorDelegate_22 hpsDelegate22 = null;
  private SimpleWalkOperatorDelegate_23 hpsDelegate23 = null;
  private SimpleWalkOperatorDelegate_24 hpsDelegate24 = null;


  /// <summary>
  /// Stores the given pointer and ownership flag through the base class. The public constructors
  /// pass a zero pointer and false here, then fill in the real handles themselves.
  /// </summary>
  internal SimpleWalkOperator(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {
  }

  /// <summary>
  /// Deletes the native object through sptr, not cptr, and zeroes sptr afterwards, so a second call
  /// finds a zero handle and does nothing.
  /// </summary>
  protected internal override void deleteCptr() {
    if (sptr.Handle != IntPtr.Zero) {
      HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_delete(sptr);
      sptr = new HandleRef(null, IntPtr.Zero);
    }
  }

  /// <summary>
  /// The finalizer runs the same path as an explicit Dispose, so a native object this wrapper owns
  /// is still freed when the wrapper is collected without Dispose having been called.
  /// </summary>
  ~SimpleWalkOperator () { Dispose(); }

  /// <summary>
  /// The lock keeps an explicit Dispose and the finalizer from running the release steps at the
  /// same time on one object.
  /// </summary>
  public override void Dispose() {
    lock(this) {
      // A zero cptr means the object was already disposed, or was built by the copy constructor
      // from null, so nothing is deleted.
      if (cptr.Handle != IntPtr.Zero) {
        if (cMemOwn) {
          // The flag is cleared before deleteCptr runs, so no later pass through Dispose can
          // delete the same native object a second time.
          cMemOwn = false;
          deleteCptr();
        }
        // cptr is zeroed even when this wrapper did not own the native object, so a wrapper that
        // only borrows a pointer just forgets it and never deletes it.
        cptr = new HandleRef(null, IntPtr.Zero);
      }
      // Called on every Dispose, whether or not a handle was released, so an object disposed
      // explicitly is not finalized later.
      System.GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  /// <summary>
  /// Builds a native operator that responds to the given mouse buttons together with the given
  /// modifier keys. The final true passed to the native create call is the same in all four
  /// constructors.
  /// </summary>
  public SimpleWalkOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger) : this(IntPtr.Zero, false) {
  IntPtr tmpSptr = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_SimpleWalkOperator_0_0(ref in_mouse_trigger, ref in_modifier_trigger, true);
  // If native creation left an error pending, it is thrown before any handle is stored, so the
  // wrapper keeps zero handles and owns nothing.
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();

  // cptr is taken from the freshly created sptr, and every later method call goes through it.
  IntPtr tmpCptr = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_rentalPtrGet(tmpSptr);

    // Both handle refs name this object as their wrapper, which keeps the managed object alive
    // during any native call that receives them.
    cptr = new HandleRef(this, tmpCptr);
    sptr = new HandleRef(this, tmpSptr);
    cMemOwn = true;
    // Callbacks are registered only after cptr is set, because DirectorConnect passes cptr to the
    // native registration. A pending error from that registration is thrown afterwards.
    DirectorConnect();
    if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }


  /// <summary>
  /// Same steps as the two-trigger constructor, but only the mouse button is given to native
  /// creation.
  /// </summary>
  public SimpleWalkOperator(MouseButtons in_mouse_trigger) : this(IntPtr.Zero, false) {
  IntPtr tmpSptr = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_SimpleWalkOperator_0_1(ref in_mouse_trigger, true);
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();

  IntPtr tmpCptr = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_rentalPtrGet(tmpSptr);

    cptr = new HandleRef(this, tmpCptr);
    sptr = new HandleRef(this, tmpSptr);
    cMemOwn = true;
    DirectorConnect();
    if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }


  /// <summary>
  /// Same steps with no trigger arguments, so the native side chooses the triggers.
  /// </summary>
  public SimpleWalkOperator() : this(IntPtr.Zero, false) {
  IntPtr tmpSptr = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_SimpleWalkOperator_0_2(true);
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();

  IntPtr tmpCptr = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_rentalPtrGet(tmpSptr);

    cptr = new HandleRef(this, tmpCptr);
    sptr = new HandleRef(this, tmpSptr);
    cMemOwn = true;
    DirectorConnect();
    if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }


  /// <summary>
  /// Copy constructor: the native side builds a new operator from in_that's native object, and this
  /// wrapper owns the new one.
  /// </summary>
  public SimpleWalkOperator(SimpleWalkOperator in_that) : this(IntPtr.Zero, false) {
    // A null source returns early and leaves a wrapper with zero handles and no callbacks, which
    // later calls into native code will pass on as a zero pointer.
    if (in_that == null) return;
  // The false means the temporary handle ref for in_that does not take ownership, so in_that keeps
  // its own native object.
  IntPtr tmpSptr = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_SimpleWalkOperator_1(SimpleWalkOperator.getCPtr(in_that, false), true);
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();

  IntPtr tmpCptr = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_rentalPtrGet(tmpSptr);

    cptr = new HandleRef(this, tmpCptr);
    sptr = new HandleRef(this, tmpSptr);
    cMemOwn = true;
    DirectorConnect();
    if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }


  /// <summary>
  /// Reads the name from native code as an owned native string and turns it into a managed string.
  /// </summary>
  public override string GetName() {
    string ret_temp_return;
    IntPtr ret_return;
    // The exact runtime type chooses the entry point. A plain SimpleWalkOperator uses the ordinary
    // one, while any subclass uses the Explicit one. Every overridden handler below follows the
    // same rule.
    if(GetType() == typeof(SimpleWalkOperator)) HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_GetName(cptr, out ret_return); else HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_ExplicitGetName(cptr, out ret_return);
    // The true hands ownership of the returned native string to InternalString, and disposing it
    // on the next lines frees that string.
    InternalString ret_final_return = new InternalString (ret_return , true);
    ret_temp_return = ret_final_return.ToString();
    ret_final_return.Dispose();
  // The pending-error check comes after the string is copied and disposed, so the native string is
  // released even when an exception is then thrown.
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  return ret_temp_return;
  }

  /// <summary>
  /// Passes the model-attached notification to native code.
  /// </summary>
  public override void OnModelAttached() {
    if(GetType() == typeof(SimpleWalkOperator)) HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_OnModelAttached(cptr); else HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_ExplicitOnModelAttached(cptr);
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }
  /// <summary>
  /// The view is passed by its native pointer without handing over ownership.
  /// </summary>
  public override void OnViewAttached(View in_attached_view) {
    if(GetType() == typeof(SimpleWalkOperator)) HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_OnViewAttached(cptr, View.getCPtr(in_attached_view, false)); else HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_ExplicitOnViewAttached(cptr, View.getCPtr(in_attached_view, false));
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }
  /// <summary>
  /// Returns whatever the native handler reports for the key press.
  /// </summary>
  public override bool OnKeyDown(KeyboardState in_state) {
    bool ret_temp_return;
    if(GetType() == typeof(SimpleWalkOperator)) ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_OnKeyDown(cptr, KeyboardState.getCPtr(in_state, false)); else ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_ExplicitOnKeyDown(cptr, KeyboardState.getCPtr(in_state, false));
    
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  return ret_temp_return;
  }
  /// <summary>
  /// Same pattern as OnKeyDown, for key release.
  /// </summary>
  public override bool OnKeyUp(KeyboardState in_state) {
    bool ret_temp_return;
    if(GetType() == typeof(SimpleWalkOperator)) ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_OnKeyUp(cptr, KeyboardState.getCPtr(in_state, false)); else ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_ExplicitOnKeyUp(cptr, KeyboardState.getCPtr(in_state, false));
    
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  return ret_temp_return;
  }
  /// <summary>
  /// Returns whatever the native handler reports for the mouse-wheel event.
  /// </summary>
  public override bool OnMouseWheel(MouseState in_state) {
    bool ret_temp_return;
    if(GetType() == typeof(SimpleWalkOperator)) ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_OnMouseWheel(cptr, MouseState.getCPtr(in_state, false)); else ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_ExplicitOnMouseWheel(cptr, MouseState.getCPtr(in_state, false));
    
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  return ret_temp_return;
  }
  /// <summary>
  /// Mouse-button press, passed on with the same type-based choice of entry point.
  /// </summary>
  public override bool OnMouseDown(MouseState in_state) {
    bool ret_temp_return;
    if(GetType() == typeof(SimpleWalkOperator)) ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_OnMouseDown(cptr, MouseState.getCPtr(in_state, false)); else ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_ExplicitOnMouseDown(cptr, MouseState.getCPtr(in_state, false));
    
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  return ret_temp_return;
  }
  /// <summary>
  /// Mouse motion is handled the same way.
  /// </summary>
  public override bool OnMouseMove(MouseState in_state) {
    bool ret_temp_return;
    if(GetType() == typeof(SimpleWalkOperator)) ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_OnMouseMove(cptr, MouseState.getCPtr(in_state, false)); else ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_ExplicitOnMouseMove(cptr, MouseState.getCPtr(in_state, false));
    
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  return ret_temp_return;
  }
  /// <summary>
  /// Mouse-button release, handled the same way.
  /// </summary>
  public override bool OnMouseUp(MouseState in_state) {
    bool ret_temp_return;
    if(GetType() == typeof(SimpleWalkOperator)) ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_OnMouseUp(cptr, MouseState.getCPtr(in_state, false)); else ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_ExplicitOnMouseUp(cptr, MouseState.getCPtr(in_state, false));
    
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  return ret_temp_return;
  }
  /// <summary>
  /// The pointer entering the window, handled the same way.
  /// </summary>
  public override bool OnMouseEnter(MouseState in_state) {
    bool ret_temp_return;
    if(GetType() == typeof(SimpleWalkOperator)) ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_OnMouseEnter(cptr, MouseState.getCPtr(in_state, false)); else ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_ExplicitOnMouseEnter(cptr, MouseState.getCPtr(in_state, false));
    
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  return ret_temp_return;
  }
  /// <summary>
  /// The pointer leaving the window, handled the same way.
  /// </summary>
  public override bool OnMouseLeave(MouseState in_state) {
    bool ret_temp_return;
    if(GetType() == typeof(SimpleWalkOperator)) ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_OnMouseLeave(cptr, MouseState.getCPtr(in_state, false)); else ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_ExplicitOnMouseLeave(cptr, MouseState.getCPtr(in_state, false));
    
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  return ret_temp_return;
  }
  /// <summary>
  /// The touch handlers, this one and the next two, pass TouchState through the same way the mouse
  /// handlers pass MouseState.
  /// </summary>
  public override bool OnTouchDown(TouchState in_state) {
    bool ret_temp_return;
    if(GetType() == typeof(SimpleWalkOperator)) ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_OnTouchDown(cptr, TouchState.getCPtr(in_state, false)); else ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_ExplicitOnTouchDown(cptr, TouchState.getCPtr(in_state, false));
    
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  return ret_temp_return;
  }
  public override bool OnTouchMove(TouchState in_state) {
    bool ret_temp_return;
    if(GetType() == typeof(SimpleWalkOperator)) ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_OnTouchMove(cptr, TouchState.getCPtr(in_state, false)); else ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_ExplicitOnTouchMove(cptr, TouchState.getCPtr(in_state, false));
    
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  return ret_temp_return;
  }
  public override bool OnTouchUp(TouchState in_state) {
    bool ret_temp_return;
    if(GetType() == typeof(SimpleWalkOperator)) ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_OnTouchUp(cptr, TouchState.getCPtr(in_state, false)); else ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_ExplicitOnTouchUp(cptr, TouchState.getCPtr(in_state, false));
    
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  return ret_temp_return;
  }
  /// <summary>
  /// Timer ticks go to native code, which reports back a bool.
  /// </summary>
  public override bool OnTimerTick(TimerTickEvent in_event) {
    bool ret_temp_return;
    if(GetType() == typeof(SimpleWalkOperator)) ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_OnTimerTick(cptr, TimerTickEvent.getCPtr(in_event, false)); else ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_ExplicitOnTimerTick(cptr, TimerTickEvent.getCPtr(in_event, false));
    
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  return ret_temp_return;
  }
  /// <summary>
  /// Tells the native operator whether Shift should count as held. It is a setter only, so the
  /// managed side keeps no copy of the value.
  /// </summary>
  public void SetKeyboardShiftKey(bool in_state) {
    HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_SetKeyboardShiftKey(cptr, in_state);
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }
  /// <summary>
  /// Same as SetKeyboardShiftKey, for the Control key.
  /// </summary>
  public void SetKeyboardControlKey(bool in_state) {
    HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_SetKeyboardControlKey(cptr, in_state);
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }
  /// <summary>
  /// Turns dollying with the middle mouse button on or off. GetEnableMiddleMouseButtonDolly reads
  /// the same native setting back.
  /// </summary>
  public void SetEnableMiddleMouseButtonDolly(bool in_enable) {
    HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_SetEnableMiddleMouseButtonDolly(cptr, in_enable);
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  }
  /// <summary>
  /// Reads the setting written by SetEnableMiddleMouseButtonDolly directly from native code.
  /// </summary>
  public bool GetEnableMiddleMouseButtonDolly() {
    bool ret_temp_return;
    ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_GetEnableMiddleMouseButtonDolly(cptr);
    
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  return ret_temp_return;
  }

  /// <summary>
  /// Asks whether the given mouse state matches this operator's trigger, using the same type-based
  /// choice of entry point as the handlers.
  /// </summary>
  public override bool IsMouseTriggered(MouseState in_state) {
    bool ret_temp_return;
    if(GetType() == typeof(SimpleWalkOperator)) ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_IsMouseTriggered(cptr, MouseState.getCPtr(in_state, false)); else ret_temp_return = HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_ExplicitIsMouseTriggered(cptr, MouseState.getCPtr(in_state, false));
    
  if(HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending)
    throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
  return ret_temp_return;
  }

  /// <summary>
  /// A static field keeps this delegate reachable for the life of the process, because native code
  /// keeps it after RegisterCacheCallback.
  /// </summary>
  private static Operator.RemoveCacheItemDelegate removeCacheItemDelegate = Operator.RemoveCachedObject;
  /// <summary>
  /// Runs once at the end of each constructor. It builds delegates only for the handlers a subclass
  /// actually declares, then registers the full set of 25 delegates, nulls included, with native
  /// code.
  /// </summary>
  private void DirectorConnect() {
    // A plain SimpleWalkOperator skips delegate creation entirely, so it registers all nulls and
    // native code then has no managed overrides to call back.
    if (IsUserDerived()) {
      // Each check gets the method name plus the exact parameter types from the matching
      // methodTypes array, so the right overload is found. For example, OnViewAttached is looked
      // up with a single View parameter.
      if (DerivedClassHasMethod("GetName", methodTypes0)) hpsDelegate0 = new SimpleWalkOperatorDelegate_0(Director0);
      if (DerivedClassHasMethod("OnModelAttached", methodTypes1)) hpsDelegate1 = new SimpleWalkOperatorDelegate_1(Director1);
      if (DerivedClassHasMethod("OnViewAttached", methodTypes2)) hpsDelegate2 = new SimpleWalkOperatorDelegate_2(Director2);
      if (DerivedClassHasMethod("OnKeyDown", methodTypes3)) hpsDelegate3 = new SimpleWalkOperatorDelegate_3(Director3);
      if (DerivedClassHasMethod("OnKeyUp", methodTypes4)) hpsDelegate4 = new SimpleWalkOperatorDelegate_4(Director4);
      if (DerivedClassHasMethod("OnMouseWheel", methodTypes5)) hpsDelegate5 = new SimpleWalkOperatorDelegate_5(Director5);
      if (DerivedClassHasMethod("OnMouseDown", methodTypes6)) hpsDelegate6 = new SimpleWalkOperatorDelegate_6(Director6);
      if (DerivedClassHasMethod("OnMouseMove", methodTypes7)) hpsDelegate7 = new SimpleWalkOperatorDelegate_7(Director7);
      if (DerivedClassHasMethod("OnMouseUp", methodTypes8)) hpsDelegate8 = new SimpleWalkOperatorDelegate_8(Director8);
      if (DerivedClassHasMethod("OnMouseEnter", methodTypes9)) hpsDelegate9 = new SimpleWalkOperatorDelegate_9(Director9);
      if (DerivedClassHasMethod("OnMouseLeave", methodTypes10)) hpsDelegate10 = new SimpleWalkOperatorDelegate_10(Director10);
      if (DerivedClassHasMethod("OnTouchDown", methodTypes11)) hpsDelegate11 = new SimpleWalkOperatorDelegate_11(Director11);
      if (DerivedClassHasMethod("OnTouchMove", methodTypes12)) hpsDelegate12 = new SimpleWalkOperatorDelegate_12(Director12);
      if (DerivedClassHasMethod("OnTouchUp", methodTypes13)) hpsDelegate13 = new SimpleWalkOperatorDelegate_13(Director13);
      if (DerivedClassHasMethod("OnTimerTick", methodTypes14)) hpsDelegate14 = new SimpleWalkOperatorDelegate_14(Director14);
      if (DerivedClassHasMethod("IsMouseTriggered", methodTypes15)) hpsDelegate15 = new SimpleWalkOperatorDelegate_15(Director15);
      if (DerivedClassHasMethod("OnViewDetached", methodTypes16)) hpsDelegate16 = new SimpleWalkOperatorDelegate_16(Director16);
      if (DerivedClassHasMethod("ObjectType", methodTypes17)) hpsDelegate17 = new SimpleWalkOperatorDelegate_17(Director17);
      if (DerivedClassHasMethod("Assign", methodTypes18)) hpsDelegate18 = new SimpleWalkOperatorDelegate_18(Director18);
      if (DerivedClassHasMethod("Equals", methodTypes19)) hpsDelegate19 = new SimpleWalkOperatorDelegate_19(Director19);
      if (DerivedClassHasMethod("OnTextInput", methodTypes20)) hpsDelegate20 = new SimpleWalkOperatorDelegate_20(Director20);
      if (DerivedClassHasMethod("OnModelDetached", methodTypes21)) hpsDelegate21 = new SimpleWalkOperatorDelegate_21(Director21);
      if (DerivedClassHasMethod("Type", methodTypes22)) hpsDelegate22 = new SimpleWalkOperatorDelegate_22(Director22);
      if (DerivedClassHasMethod("Empty", methodTypes23)) hpsDelegate23 = new SimpleWalkOperatorDelegate_23(Director23);
      if (DerivedClassHasMethod("Reset", methodTypes24)) hpsDelegate24 = new SimpleWalkOperatorDelegate_24(Director24);
      // Registers the static callback that removes an entry from the Operator object cache. It is
      // registered only when a subclass instance is connected.
      HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_RegisterCacheCallback(removeCacheItemDelegate);
    }
    // Native code receives the delegates in a fixed order matching the field numbers 0 to 24, so
    // inserting or reordering a delegate here must match the native signature.
    HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_RegisterCallbacks(cptr, hpsDelegate0, hpsDelegate1, hpsDelegate2, hpsDelegate3, hpsDelegate4, hpsDelegate5, hpsDelegate6, hpsDelegate7, hpsDelegate8, hpsDelegate9, hpsDelegate10, hpsDelegate11, hpsDelegate12, hpsDelegate13, hpsDelegate14, hpsDelegate15, hpsDelegate16, hpsDelegate17, hpsDelegate18, hpsDelegate19, hpsDelegate20, hpsDelegate21, hpsDelegate22, hpsDelegate23, hpsDelegate24);
  }

  /// <summary>
  /// True only for strict subclasses, never for SimpleWalkOperator itself.
  /// </summary>
  protected override bool IsUserDerived() {
    return GetType().IsSubclassOf(typeof(SimpleWalkOperator));
  }

  /// <summary>
  /// Looks the method up on the runtime type, public or not, with exact parameter types.
  /// </summary>
  protected override bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
    MethodInfo methodInfo = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic, null, methodTypes, null);
    // The result is true only when the method is declared on a class below SimpleWalkOperator. An
    // override declared in SimpleWalkOperator itself or higher up gives false, so its handler
    // keeps its null delegate.
    return methodInfo.DeclaringType.IsSubclassOf(typeof(SimpleWalkOperator));
  }

  /// <summary>
  /// Each methodTypes array lists the parameter types of the handler with the same number, and each
  /// delegate type gives the native signature of that callback.
  /// </summary>
  private static System.Type[] methodTypes0 = new System.Type[] { };
  /// <summary>
  /// Native code supplies a buffer pointer and its size in bytes, and the callback returns how many
  /// bytes it wrote.
  /// </summary>
  public delegate int SimpleWalkOperatorDelegate_0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_0))]
  private static int Director0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str) {
    // Every Director looks up the managed wrapper registered for the native pointer and calls the
    // matching virtual method on it, which reaches the subclass override.
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    string resultString = obj.GetName();
    // The name is encoded as UTF-8 and copied as raw bytes. No terminating zero is added, so the
    // returned count is the only length native code gets.
    byte[] strout = System.Text.Encoding.UTF8.GetBytes(resultString);
    // For example, an 11-byte name with ret_maxsize 8 copies 8 bytes and returns 8, while a 5-byte
    // name copies and returns 5. The cut is counted in bytes, not characters.
    var copybytes = Math.Min(strout.Length, ret_maxsize);
    Marshal.Copy(strout, 0, ret_str, copybytes);
    return copybytes;
  }

  /// <summary>
  /// No parameters, so the lookup matches a parameterless OnModelAttached.
  /// </summary>
  private static System.Type[] methodTypes1 = new System.Type[] { };
  public delegate void SimpleWalkOperatorDelegate_1(IntPtr cPtr);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_1))]
  private static void Director1(IntPtr cPtr) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    obj.OnModelAttached();
  }

  /// <summary>
  /// The lookup matches an OnViewAttached that takes one View.
  /// </summary>
  private static System.Type[] methodTypes2 = new System.Type[] { typeof(View) };
  public delegate void SimpleWalkOperatorDelegate_2(IntPtr cPtr, IntPtr in_attached_view);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_2))]
  private static void Director2(IntPtr cPtr, IntPtr in_attached_view) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    // The native view is wrapped with ownership false, so this temporary wrapper never deletes the
    // view native code passed in.
    obj.OnViewAttached(new View(in_attached_view, false));
  }

  /// <summary>
  /// Key, mouse, touch and timer callbacks all wrap their native argument without ownership and
  /// return the override's bool to native code.
  /// </summary>
  private static System.Type[] methodTypes3 = new System.Type[] { typeof(KeyboardState) };
  public delegate bool SimpleWalkOperatorDelegate_3(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_3))]
  private static bool Director3(IntPtr cPtr, IntPtr in_state) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    // The bool from the override goes straight back to native code as the callback's result.
    return obj.OnKeyDown(new KeyboardState(in_state, false));
  }

  private static System.Type[] methodTypes4 = new System.Type[] { typeof(KeyboardState) };
  public delegate bool SimpleWalkOperatorDelegate_4(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_4))]
  private static bool Director4(IntPtr cPtr, IntPtr in_state) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    return obj.OnKeyUp(new KeyboardState(in_state, false));
  }

  private static System.Type[] methodTypes5 = new System.Type[] { typeof(MouseState) };
  public delegate bool SimpleWalkOperatorDelegate_5(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_5))]
  private static bool Director5(IntPtr cPtr, IntPtr in_state) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    return obj.OnMouseWheel(new MouseState(in_state, false));
  }

  private static System.Type[] methodTypes6 = new System.Type[] { typeof(MouseState) };
  public delegate bool SimpleWalkOperatorDelegate_6(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_6))]
  private static bool Director6(IntPtr cPtr, IntPtr in_state) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    return obj.OnMouseDown(new MouseState(in_state, false));
  }

  private static System.Type[] methodTypes7 = new System.Type[] { typeof(MouseState) };
  public delegate bool SimpleWalkOperatorDelegate_7(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_7))]
  private static bool Director7(IntPtr cPtr, IntPtr in_state) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    return obj.OnMouseMove(new MouseState(in_state, false));
  }

  private static System.Type[] methodTypes8 = new System.Type[] { typeof(MouseState) };
  public delegate bool SimpleWalkOperatorDelegate_8(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_8))]
  private static bool Director8(IntPtr cPtr, IntPtr in_state) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    return obj.OnMouseUp(new MouseState(in_state, false));
  }

  private static System.Type[] methodTypes9 = new System.Type[] { typeof(MouseState) };
  public delegate bool SimpleWalkOperatorDelegate_9(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_9))]
  private static bool Director9(IntPtr cPtr, IntPtr in_state) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    return obj.OnMouseEnter(new MouseState(in_state, false));
  }

  private static System.Type[] methodTypes10 = new System.Type[] { typeof(MouseState) };
  public delegate bool SimpleWalkOperatorDelegate_10(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_10))]
  private static bool Director10(IntPtr cPtr, IntPtr in_state) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    return obj.OnMouseLeave(new MouseState(in_state, false));
  }

  private static System.Type[] methodTypes11 = new System.Type[] { typeof(TouchState) };
  public delegate bool SimpleWalkOperatorDelegate_11(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_11))]
  private static bool Director11(IntPtr cPtr, IntPtr in_state) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    return obj.OnTouchDown(new TouchState(in_state, false));
  }

  private static System.Type[] methodTypes12 = new System.Type[] { typeof(TouchState) };
  public delegate bool SimpleWalkOperatorDelegate_12(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_12))]
  private static bool Director12(IntPtr cPtr, IntPtr in_state) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    return obj.OnTouchMove(new TouchState(in_state, false));
  }

  private static System.Type[] methodTypes13 = new System.Type[] { typeof(TouchState) };
  public delegate bool SimpleWalkOperatorDelegate_13(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_13))]
  private static bool Director13(IntPtr cPtr, IntPtr in_state) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    return obj.OnTouchUp(new TouchState(in_state, false));
  }

  /// <summary>
  /// The timer event is wrapped without ownership, like the input states.
  /// </summary>
  private static System.Type[] methodTypes14 = new System.Type[] { typeof(TimerTickEvent) };
  public delegate bool SimpleWalkOperatorDelegate_14(IntPtr cPtr, IntPtr in_event);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_14))]
  private static bool Director14(IntPtr cPtr, IntPtr in_event) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    return obj.OnTimerTick(new TimerTickEvent(in_event, false));
  }

  private static System.Type[] methodTypes15 = new System.Type[] { typeof(MouseState) };
  public delegate bool SimpleWalkOperatorDelegate_15(IntPtr cPtr, IntPtr in_state);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_15))]
  private static bool Director15(IntPtr cPtr, IntPtr in_state) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    return obj.IsMouseTriggered(new MouseState(in_state, false));
  }

  /// <summary>
  /// OnViewDetached has no wrapper method in this class, so the callback runs the inherited or
  /// subclass version.
  /// </summary>
  private static System.Type[] methodTypes16 = new System.Type[] { typeof(View) };
  public delegate void SimpleWalkOperatorDelegate_16(IntPtr cPtr, IntPtr in_detached_view);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_16))]
  private static void Director16(IntPtr cPtr, IntPtr in_detached_view) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    obj.OnViewDetached(new View(in_detached_view, false));
  }

  private static System.Type[] methodTypes17 = new System.Type[] { };
  /// <summary>
  /// Returns the override's ObjectType result straight to native code.
  /// </summary>
  public delegate Type SimpleWalkOperatorDelegate_17(IntPtr cPtr);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_17))]
  private static Type Director17(IntPtr cPtr) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    return obj.ObjectType();
  }

  /// <summary>
  /// The argument is typed as the base Operator, so an Assign override must take an Operator to be
  /// found.
  /// </summary>
  private static System.Type[] methodTypes18 = new System.Type[] { typeof(Operator) };
  public delegate void SimpleWalkOperatorDelegate_18(IntPtr cPtr, IntPtr in_that);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_18))]
  private static void Director18(IntPtr cPtr, IntPtr in_that) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    // The other native operator is wrapped as a plain Operator without ownership, whatever its
    // concrete native type.
    obj.Assign(new Operator(in_that, false));
  }

  /// <summary>
  /// Like Assign, the Equals override is found only if it takes an Operator.
  /// </summary>
  private static System.Type[] methodTypes19 = new System.Type[] { typeof(Operator) };
  public delegate bool SimpleWalkOperatorDelegate_19(IntPtr cPtr, IntPtr in_that);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_19))]
  private static bool Director19(IntPtr cPtr, IntPtr in_that) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    return obj.Equals(new Operator(in_that, false));
  }

  /// <summary>
  /// The one callback with a managed string argument, which the delegate's default marshaling
  /// converts from native text.
  /// </summary>
  private static System.Type[] methodTypes20 = new System.Type[] { typeof(string) };
  public delegate bool SimpleWalkOperatorDelegate_20(IntPtr cPtr, string in_text);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_20))]
  private static bool Director20(IntPtr cPtr, string in_text) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    return obj.OnTextInput(in_text);
  }

  private static System.Type[] methodTypes21 = new System.Type[] { };
  public delegate void SimpleWalkOperatorDelegate_21(IntPtr cPtr);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_21))]
  private static void Director21(IntPtr cPtr) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    obj.OnModelDetached();
  }

  /// <summary>
  /// Like ObjectType, this returns the override's Type result straight to native code.
  /// </summary>
  private static System.Type[] methodTypes22 = new System.Type[] { };
  public delegate Type SimpleWalkOperatorDelegate_22(IntPtr cPtr);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_22))]
  private static Type Director22(IntPtr cPtr) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    return obj.Type();
  }

  /// <summary>
  /// Returns the override's Empty result.
  /// </summary>
  private static System.Type[] methodTypes23 = new System.Type[] { };
  public delegate bool SimpleWalkOperatorDelegate_23(IntPtr cPtr);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_23))]
  private static bool Director23(IntPtr cPtr) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    return obj.Empty();
  }

  /// <summary>
  /// Forwards the native reset request to the override.
  /// </summary>
  private static System.Type[] methodTypes24 = new System.Type[] { };
  public delegate void SimpleWalkOperatorDelegate_24(IntPtr cPtr);
  [MonoPInvokeCallbackAttribute(typeof(SimpleWalkOperatorDelegate_24))]
  private static void Director24(IntPtr cPtr) {
    SimpleWalkOperator obj = (SimpleWalkOperator)Operator.FindCachedObject(cPtr);
    obj.Reset();
  }


  /// <summary>
  /// Returns the native class identifier for the operator without managed callbacks, taken from
  /// native code for the base class to use.
  /// </summary>
  protected internal override IntPtr GetNonDirectorClassID() {
    return HPS_pinvoke_hps_sprk_ops.HPS_SimpleWalkOperator_nondirector_classid();
  }

}

}
