/*
 * Wraps a native fly-navigation operator so managed code can create it, tune its sensitivities and
 * axis inversion, and pass input and timer events to it; each call goes through P/Invoke and then
 * rethrows any exception the native side left pending. Every constructor creates the native
 * object, then keeps two pointers to it: sptr for deletion and cptr for every other call. The
 * constructor then runs DirectorConnect. For a subclass, DirectorConnect uses reflection to find
 * the overridden virtual methods and registers static callbacks for them, so native code can reach
 * those overrides; each callback finds its wrapper from the native pointer through a cache.
 * Disposal frees the native object at most once, and only when this wrapper owns it.
 */
namespace HPS {
using System;
using System.Runtime.InteropServices;

public class FlyOperator : Operator {
  /// <summary>
  /// Frees the native object through sptr, then clears sptr so that a second call finds a zero
  /// handle and does nothing.
  /// </summary>
  protected internal override void deleteCptr () {
    if ( sptr.Handle != IntPtr.Zero ) {
      HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_delete ( sptr );
      sptr = new HandleRef ( null, IntPtr.Zero );
    }
  }

  /// <summary>
  /// Public constructors chain here with a zero pointer and no ownership, then fill in the handles
  /// themselves; wrappers built directly with cMemoryOwn false never delete the native object.
  /// </summary>
  internal FlyOperator ( IntPtr cPtr, bool cMemoryOwn ) : base ( cPtr, cMemoryOwn ) { }

  /// <summary>
  /// Releases owned native memory when the wrapper is collected without an explicit Dispose call.
  /// </summary>
  ~FlyOperator ()
  { 
    Dispose();
  }

  /// <summary>
  /// The lock serializes disposal between user code and the finalizer thread. cMemOwn is cleared
  /// before deleteCptr runs, so a repeated call cannot free twice; cptr is zeroed whether or not
  /// the wrapper owned it, so later calls skip straight to the base.
  /// </summary>
  public override void Dispose ()
  {
    lock ( this )
    {
      if ( cptr.Handle != IntPtr.Zero )
      {
        if ( cMemOwn )
        {
          cMemOwn = false;
          deleteCptr();
        }
        cptr = new HandleRef ( null, IntPtr.Zero );
      }
      // After disposal has run once, the finalizer has nothing left to do, so it is suppressed.
      GC.SuppressFinalize ( this );
      base.Dispose ();
    }
  }
  /// <summary>
  /// Each public constructor follows the same order: create natively, throw at once if creation
  /// failed (ownership is still false, so Dispose frees nothing), fetch the call pointer, store
  /// both handles, take ownership, then connect directors.
  /// </summary>
  public FlyOperator ( MouseButtons in_mouse_trigger , ModifierKeys in_modifier_trigger ) : this ( IntPtr.Zero , false ) {
    IntPtr tmp = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_FlyOperator_0_0 ( ref in_mouse_trigger , ref in_modifier_trigger, true );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    // The pointer derived from tmp goes into cptr and is the one every method call passes; tmp
    // itself goes into sptr, which deleteCptr uses to free the object.
    IntPtr rentalPtr = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_rentalPtrGet(tmp); 
    cptr = new HandleRef ( this , rentalPtr );
    sptr = new HandleRef ( this , tmp );
    cMemOwn = true;
    // Must follow the cptr assignment because callbacks are registered against cptr; the pending
    // check after it catches failures raised during registration.
    DirectorConnect();
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }

  /// <summary>
  /// Same sequence as the two-trigger constructor, passing only the mouse trigger.
  /// </summary>
  public FlyOperator ( MouseButtons in_mouse_trigger ) : this ( IntPtr.Zero , false ) {
    IntPtr tmp = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_FlyOperator_0_1 ( ref in_mouse_trigger, true );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    IntPtr rentalPtr = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_rentalPtrGet(tmp); 
    cptr = new HandleRef ( this , rentalPtr );
    sptr = new HandleRef ( this , tmp );
    cMemOwn = true;
    DirectorConnect();
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }

  /// <summary>
  /// Same sequence with no trigger arguments.
  /// </summary>
  public FlyOperator ( ) : this ( IntPtr.Zero , false ) {
    IntPtr tmp = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_FlyOperator_0_2 (true);
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    IntPtr rentalPtr = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_rentalPtrGet(tmp); 
    cptr = new HandleRef ( this , rentalPtr );
    sptr = new HandleRef ( this , tmp );
    cMemOwn = true;
    DirectorConnect();
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }

  /// <summary>
  /// Copy constructor; a null source returns early and leaves a wrapper with zero handles that owns
  /// nothing and frees nothing on disposal.
  /// </summary>
  public FlyOperator ( FlyOperator in_that ) : this ( IntPtr.Zero , false ) {
    if ( in_that == null ) return;
    // Passes the source's native pointer without transferring ownership, so the source keeps
    // ownership of its own object.
    IntPtr tmp = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_FlyOperator_1 ( Object.getCPtr ( in_that, false ), true );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    IntPtr rentalPtr = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_rentalPtrGet(tmp); 
    cptr = new HandleRef ( this , rentalPtr );
    sptr = new HandleRef ( this , tmp );
    cMemOwn = true;
    DirectorConnect();
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }

    /// <summary>
    /// The native side hands back a string pointer that is wrapped, converted and disposed before
    /// the exception check, so the native string is released even when the call failed.
    /// </summary>
    public override string GetName ( ) {
      string ret;
      IntPtr intPtrCopy;
      // The plain entry is used only for an exact FlyOperator; any subclass goes to the Explicit
      // entry, which is the case where DirectorConnect may have registered a callback for this
      // method.
      if (GetType() == typeof(FlyOperator))
        HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_GetName ( cptr, out intPtrCopy );
      else
        HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_ExplicitGetName ( cptr, out intPtrCopy );
      InternalString copy = new InternalString(intPtrCopy, true);
      ret = copy.ToString();
      copy.Dispose();
      if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
        throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
      }
      return ret;
    }
  /// <summary>
  /// Passes the keyboard state by its native pointer without ownership and returns the native
  /// result; the other event handlers below follow the same plain/Explicit choice and pending
  /// check.
  /// </summary>
  public override bool OnKeyDown ( KeyboardState in_state ) {
    bool ret;
    if (GetType() == typeof(FlyOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_OnKeyDown ( cptr ,Object.getCPtr(in_state, false)  );
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_ExplicitOnKeyDown ( cptr ,Object.getCPtr(in_state, false)  );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }
  public override bool OnKeyUp ( KeyboardState in_state ) {
    bool ret;
    if (GetType() == typeof(FlyOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_OnKeyUp ( cptr ,Object.getCPtr(in_state, false)  );
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_ExplicitOnKeyUp ( cptr ,Object.getCPtr(in_state, false)  );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }
  /// <summary>
  /// Mouse press handler; dispatches like OnKeyDown with a MouseState pointer.
  /// </summary>
  public override bool OnMouseDown ( MouseState in_state ) {
    bool ret;
    if (GetType() == typeof(FlyOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_OnMouseDown ( cptr ,Object.getCPtr(in_state, false)  );
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_ExplicitOnMouseDown ( cptr ,Object.getCPtr(in_state, false)  );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }
  public override bool OnMouseUp ( MouseState in_state ) {
    bool ret;
    if (GetType() == typeof(FlyOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_OnMouseUp ( cptr ,Object.getCPtr(in_state, false)  );
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_ExplicitOnMouseUp ( cptr ,Object.getCPtr(in_state, false)  );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }
  /// <summary>
  /// Called for pointer motion; the same dispatch as the other mouse handlers.
  /// </summary>
  public override bool OnMouseMove ( MouseState in_state ) {
    bool ret;
    if (GetType() == typeof(FlyOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_OnMouseMove ( cptr ,Object.getCPtr(in_state, false)  );
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_ExplicitOnMouseMove ( cptr ,Object.getCPtr(in_state, false)  );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }
  public override bool OnMouseWheel ( MouseState in_state ) {
    bool ret;
    if (GetType() == typeof(FlyOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_OnMouseWheel ( cptr ,Object.getCPtr(in_state, false)  );
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_ExplicitOnMouseWheel ( cptr ,Object.getCPtr(in_state, false)  );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }
  /// <summary>
  /// Touch handlers pass TouchState pointers the same way the mouse handlers pass MouseState.
  /// </summary>
  public override bool OnTouchDown ( TouchState in_state ) {
    bool ret;
    if (GetType() == typeof(FlyOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_OnTouchDown ( cptr ,Object.getCPtr(in_state, false)  );
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_ExplicitOnTouchDown ( cptr ,Object.getCPtr(in_state, false)  );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }
  public override bool OnTouchUp ( TouchState in_state ) {
    bool ret;
    if (GetType() == typeof(FlyOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_OnTouchUp ( cptr ,Object.getCPtr(in_state, false)  );
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_ExplicitOnTouchUp ( cptr ,Object.getCPtr(in_state, false)  );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }
  public override bool OnTouchMove ( TouchState in_state ) {
    bool ret;
    if (GetType() == typeof(FlyOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_OnTouchMove ( cptr ,Object.getCPtr(in_state, false)  );
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_ExplicitOnTouchMove ( cptr ,Object.getCPtr(in_state, false)  );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }
  /// <summary>
  /// The event pointer comes from Event.getCPtr rather than Object.getCPtr, because the timer event
  /// is passed through the Event wrapper.
  /// </summary>
  public override bool OnTimerTick ( TimerTickEvent in_event ) {
    bool ret;
    if (GetType() == typeof(FlyOperator))
      ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_OnTimerTick ( cptr ,Event.getCPtr(in_event, false)  );
    else
      ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_ExplicitOnTimerTick ( cptr ,Event.getCPtr(in_event, false)  );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }
  /// <summary>
  /// No arguments and no result; only the pending exception can report a failure.
  /// </summary>
  public override void OnModelAttached ( ) {
    if (GetType() == typeof(FlyOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_OnModelAttached ( cptr );
    else
      HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_ExplicitOnModelAttached ( cptr );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }
  /// <summary>
  /// The attached view is passed by pointer without ownership; the wrapper keeps ownership of it.
  /// </summary>
  public override void OnViewAttached ( View in_attached_view ) {
    if (GetType() == typeof(FlyOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_OnViewAttached ( cptr , Object.getCPtr ( in_attached_view, false ) );
    else
      HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_ExplicitOnViewAttached ( cptr , Object.getCPtr ( in_attached_view, false ) );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }
  public override void OnViewDetached ( View in_detached_view ) {
    if (GetType() == typeof(FlyOperator))
      HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_OnViewDetached ( cptr , Object.getCPtr ( in_detached_view, false ) );
    else
      HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_ExplicitOnViewDetached ( cptr , Object.getCPtr ( in_detached_view, false ) );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }
  /// <summary>
  /// Forwards to native with no argument; IsXAxisInverted reads the resulting state back.
  /// </summary>
  public void InvertXAxis ( ) {
    HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_InvertXAxis ( cptr );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }
  public void InvertYAxis ( ) {
    HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_InvertYAxis ( cptr );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }
  /// <summary>
  /// Reads the native flag; the value is not cached on the managed side.
  /// </summary>
  public bool IsXAxisInverted ( ) {
    bool ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_IsXAxisInverted ( cptr );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }
  public bool IsYAxisInverted ( ) {
    bool ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_IsYAxisInverted ( cptr );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }
  /// <summary>
  /// The sensitivity and dead-zone accessors forward floats unchanged; the managed side checks no
  /// range, so the native side does any validation, and any error it leaves pending is rethrown
  /// here.
  /// </summary>
  public float GetKeyboardSensitivity ( ) {
    float ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_GetKeyboardSensitivity ( cptr );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }
  /// <summary>
  /// Any float, including zero or negative, is passed through as given.
  /// </summary>
  public void SetKeyboardSensitivity ( float in_keyboard_sensitivity ) {
    HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_SetKeyboardSensitivity ( cptr , in_keyboard_sensitivity );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }
  public float GetMouseSensitivity ( ) {
    float ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_GetMouseSensitivity ( cptr );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }
  public void SetMouseSensitivity ( float in_mouse_sensitivity ) {
    HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_SetMouseSensitivity ( cptr , in_mouse_sensitivity );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }
  public float GetLeftJoystickSensitivity ( ) {
    float ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_GetLeftJoystickSensitivity ( cptr );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }
  public void SetLeftJoystickSensitivity ( float in_left_joystick_sensitivity ) {
    HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_SetLeftJoystickSensitivity ( cptr , in_left_joystick_sensitivity );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }
  public float GetRightJoystickSensitivity ( ) {
    float ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_GetRightJoystickSensitivity ( cptr );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }
  public void SetRightJoystickSensitivity ( float in_right_joystick_sensitivity ) {
    HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_SetRightJoystickSensitivity ( cptr , in_right_joystick_sensitivity );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }
  public float GetJoystickDeadZone ( ) {
    float ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_GetJoystickDeadZone ( cptr );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }
  /// <summary>
  /// The dead zone is passed through as given, the same as the sensitivities.
  /// </summary>
  public void SetJoystickDeadZone ( float in_dead_zone ) {
    HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_SetJoystickDeadZone ( cptr , in_dead_zone );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
  }
  /// <summary>
  /// Read-only value; the class has no matching setter.
  /// </summary>
  public float GetSceneExtents ( ) {
    float ret = HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_GetSceneExtents ( cptr );
    if ( HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending ) {
      throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
    }
    return ret;
  }

#region Director callback

  /// <summary>
  /// Callback signatures the native side uses to call managed overrides. Index N of the delegate
  /// type, the hpsDelegateN field, the methodTypesN array and DirectorN all refer to the same
  /// method. Delegate 0 receives a byte buffer and its capacity and returns the number of bytes
  /// written.
  /// </summary>
  public delegate int FlyOperatorDelegate_0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str);
  public delegate bool FlyOperatorDelegate_1(IntPtr cPtr, IntPtr in_state);
  public delegate bool FlyOperatorDelegate_2(IntPtr cPtr, IntPtr in_state);
  public delegate bool FlyOperatorDelegate_3(IntPtr cPtr, IntPtr in_state);
  public delegate bool FlyOperatorDelegate_4(IntPtr cPtr, IntPtr in_state);
  public delegate bool FlyOperatorDelegate_5(IntPtr cPtr, IntPtr in_state);
  public delegate bool FlyOperatorDelegate_6(IntPtr cPtr, IntPtr in_state);
  public delegate bool FlyOperatorDelegate_7(IntPtr cPtr, IntPtr in_state);
  public delegate bool FlyOperatorDelegate_8(IntPtr cPtr, IntPtr in_state);
  public delegate bool FlyOperatorDelegate_9(IntPtr cPtr, IntPtr in_state);
  public delegate bool FlyOperatorDelegate_10(IntPtr cPtr, IntPtr in_event);
  public delegate void FlyOperatorDelegate_11(IntPtr cPtr);
  public delegate void FlyOperatorDelegate_12(IntPtr cPtr, IntPtr in_attached_view);
  public delegate void FlyOperatorDelegate_13(IntPtr cPtr, IntPtr in_detached_view);
  public delegate Type FlyOperatorDelegate_14(IntPtr cPtr);
  public delegate void FlyOperatorDelegate_15(IntPtr cPtr, IntPtr in_that);
  public delegate bool FlyOperatorDelegate_16(IntPtr cPtr, IntPtr in_that);
  public delegate bool FlyOperatorDelegate_17(IntPtr cPtr, IntPtr in_state);
  public delegate bool FlyOperatorDelegate_18(IntPtr cPtr, IntPtr in_state);
  public delegate bool FlyOperatorDelegate_19(IntPtr cPtr, string in_text);
  public delegate void FlyOperatorDelegate_20(IntPtr cPtr);
  public delegate bool FlyOperatorDelegate_21(IntPtr cPtr, IntPtr in_state);
  public delegate Type FlyOperatorDelegate_22(IntPtr cPtr);
  public delegate bool FlyOperatorDelegate_23(IntPtr cPtr);
  public delegate void FlyOperatorDelegate_24(IntPtr cPtr);


  /// <summary>
  /// Instance fields keep each registered delegate reachable for as long as the wrapper lives, so
  /// the garbage collector cannot reclaim a delegate while native code still holds its function
  /// pointer; a null field means no override and is registered as null.
  /// </summary>
  FlyOperatorDelegate_0 hpsDelegate0 = null;
  FlyOperatorDelegate_1 hpsDelegate1 = null;
  FlyOperatorDelegate_2 hpsDelegate2 = null;
  FlyOperatorDelegate_3 hpsDelegate3 = null;
  FlyOperatorDelegate_4 hpsDelegate4 = null;
  FlyOperatorDelegate_5 hpsDelegate5 = null;
  FlyOperatorDelegate_6 hpsDelegate6 = null;
  FlyOperatorDelegate_7 hpsDelegate7 = null;
  FlyOperatorDelegate_8 hpsDelegate8 = null;
  FlyOperatorDelegate_9 hpsDelegate9 = null;
  FlyOperatorDelegate_10 hpsDelegate10 = null;
  FlyOperatorDelegate_11 hpsDelegate11 = null;
  FlyOperatorDelegate_12 hpsDelegate12 = null;
  FlyOperatorDelegate_13 hpsDelegate13 = null;
  FlyOperatorDelegate_14 hpsDelegate14 = null;
  FlyOperatorDelegate_15 hpsDelegate15 = null;
  FlyOperatorDelegate_16 hpsDelegate16 = null;
  FlyOperatorDelegate_17 hpsDelegate17 = null;
  FlyOperatorDelegate_18 hpsDelegate18 = null;
  FlyOperatorDelegate_19 hpsDelegate19 = null;
  FlyOperatorDelegate_20 hpsDelegate20 = null;
  FlyOperatorDelegate_21 hpsDelegate21 = null;
  FlyOperatorDelegate_22 hpsDelegate22 = null;
  FlyOperatorDelegate_23 hpsDelegate23 = null;
  FlyOperatorDelegate_24 hpsDelegate24 = null;
  
  /// <summary>
  /// Static, so it stays alive for the whole process once registered; native code uses it to remove
  /// entries from the wrapper cache through Operator.RemoveCachedObject.
  /// </summary>
  static Operator.RemoveCacheItemDelegate removeCacheItemDelegate = new Operator.RemoveCacheItemDelegate(Operator.RemoveCachedObject);

  /// <summary>
  /// Exact parameter lists for the reflection lookups in DirectorConnect; an empty array selects
  /// the parameterless overload, and arrays with equal contents are still kept as separate entries
  /// per index.
  /// </summary>
  static readonly System.Type[] methodTypes0 = new System.Type[]{};
  static readonly System.Type[] methodTypes1 = new System.Type[]{typeof(KeyboardState)};
  static readonly System.Type[] methodTypes2 = new System.Type[]{typeof(KeyboardState)};
  static readonly System.Type[] methodTypes3 = new System.Type[]{typeof(MouseState)};
  static readonly System.Type[] methodTypes4 = new System.Type[]{typeof(MouseState)};
  static readonly System.Type[] methodTypes5 = new System.Type[]{typeof(MouseState)};
  static readonly System.Type[] methodTypes6 = new System.Type[]{typeof(MouseState)};
  static readonly System.Type[] methodTypes7 = new System.Type[]{typeof(TouchState)};
  static readonly System.Type[] methodTypes8 = new System.Type[]{typeof(TouchState)};
  static readonly System.Type[] methodTypes9 = new System.Type[]{typeof(TouchState)};
  static readonly System.Type[] methodTypes10 = new System.Type[]{typeof(TimerTickEvent)};
  static readonly System.Type[] methodTypes11 = new System.Type[]{};
  static readonly System.Type[] methodTypes12 = new System.Type[]{typeof(View)};
  static readonly System.Type[] methodTypes13 = new System.Type[]{typeof(View)};
  static readonly System.Type[] methodTypes14 = new System.Type[]{};
  static readonly System.Type[] methodTypes15 = new System.Type[]{typeof(Operator)};
  static readonly System.Type[] methodTypes16 = new System.Type[]{typeof(Operator)};
  static readonly System.Type[] methodTypes17 = new System.Type[]{typeof(MouseState)};
  static readonly System.Type[] methodTypes18 = new System.Type[]{typeof(MouseState)};
  static readonly System.Type[] methodTypes19 = new System.Type[]{typeof(string)};
  static readonly System.Type[] methodTypes20 = new System.Type[]{};
  static readonly System.Type[] methodTypes21 = new System.Type[]{typeof(MouseState)};
  static readonly System.Type[] methodTypes22 = new System.Type[]{};
  static readonly System.Type[] methodTypes23 = new System.Type[]{};
  static readonly System.Type[] methodTypes24 = new System.Type[]{};
  
  /// <summary>
  /// For an exact FlyOperator, IsUserDerived is false, so every delegate stays null and
  /// RegisterCallbacks receives all nulls. For a subclass that overrides only OnMouseDown, only
  /// hpsDelegate3 is set, and native code then calls back for that method alone.
  /// </summary>
  private void DirectorConnect ( ) {
    if ( IsUserDerived () ) {
      if (DerivedClassHasMethod("GetName", methodTypes0))
        hpsDelegate0 = new FlyOperatorDelegate_0 ( Director0 );
      if (DerivedClassHasMethod("OnKeyDown", methodTypes1))
        hpsDelegate1 = new FlyOperatorDelegate_1 ( Director1 );
      if (DerivedClassHasMethod("OnKeyUp", methodTypes2))
        hpsDelegate2 = new FlyOperatorDelegate_2 ( Director2 );
      if (DerivedClassHasMethod("OnMouseDown", methodTypes3))
        hpsDelegate3 = new FlyOperatorDelegate_3 ( Director3 );
      if (DerivedClassHasMethod("OnMouseUp", methodTypes4))
        hpsDelegate4 = new FlyOperatorDelegate_4 ( Director4 );
      if (DerivedClassHasMethod("OnMouseMove", methodTypes5))
        hpsDelegate5 = new FlyOperatorDelegate_5 ( Director5 );
      if (DerivedClassHasMethod("OnMouseWheel", methodTypes6))
        hpsDelegate6 = new FlyOperatorDelegate_6 ( Director6 );
      if (DerivedClassHasMethod("OnTouchDown", methodTypes7))
        hpsDelegate7 = new FlyOperatorDelegate_7 ( Director7 );
      if (DerivedClassHasMethod("OnTouchUp", methodTypes8))
        hpsDelegate8 = new FlyOperatorDelegate_8 ( Director8 );
      if (DerivedClassHasMethod("OnTouchMove", methodTypes9))
        hpsDelegate9 = new FlyOperatorDelegate_9 ( Director9 );
      if (DerivedClassHasMethod("OnTimerTick", methodTypes10))
        hpsDelegate10 = new FlyOperatorDelegate_10 ( Director10 );
      if (DerivedClassHasMethod("OnModelAttached", methodTypes11))
        hpsDelegate11 = new FlyOperatorDelegate_11 ( Director11 );
      if (DerivedClassHasMethod("OnViewAttached", methodTypes12))
        hpsDelegate12 = new FlyOperatorDelegate_12 ( Director12 );
      if (DerivedClassHasMethod("OnViewDetached", methodTypes13))
        hpsDelegate13 = new FlyOperatorDelegate_13 ( Director13 );
      if (DerivedClassHasMethod("ObjectType", methodTypes14))
        hpsDelegate14 = new FlyOperatorDelegate_14 ( Director14 );
      if (DerivedClassHasMethod("Assign", methodTypes15))
        hpsDelegate15 = new FlyOperatorDelegate_15 ( Director15 );
      if (DerivedClassHasMethod("Equals", methodTypes16))
        hpsDelegate16 = new FlyOperatorDelegate_16 ( Director16 );
      if (DerivedClassHasMethod("OnMouseEnter", methodTypes17))
        hpsDelegate17 = new FlyOperatorDelegate_17 ( Director17 );
      if (DerivedClassHasMethod("OnMouseLeave", methodTypes18))
        hpsDelegate18 = new FlyOperatorDelegate_18 ( Director18 );
      if (DerivedClassHasMethod("OnTextInput", methodTypes19))
        hpsDelegate19 = new FlyOperatorDelegate_19 ( Director19 );
      if (DerivedClassHasMethod("OnModelDetached", methodTypes20))
        hpsDelegate20 = new FlyOperatorDelegate_20 ( Director20 );
      if (DerivedClassHasMethod("IsMouseTriggered", methodTypes21))
        hpsDelegate21 = new FlyOperatorDelegate_21 ( Director21 );
      if (DerivedClassHasMethod("Type", methodTypes22))
        hpsDelegate22 = new FlyOperatorDelegate_22 ( Director22 );
      if (DerivedClassHasMethod("Empty", methodTypes23))
        hpsDelegate23 = new FlyOperatorDelegate_23 ( Director23 );
      if (DerivedClassHasMethod("Reset", methodTypes24))
        hpsDelegate24 = new FlyOperatorDelegate_24 ( Director24 );
      // The cache-removal callback is registered only when a subclass exists, since only then can
      // native code call back into a managed wrapper.
      HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_RegisterCacheCallback ( removeCacheItemDelegate );      
    }
    // Always runs, even with no overrides, so that native callbacks for this cptr are set
    // explicitly to the current delegate set.
    HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_RegisterCallbacks ( cptr , hpsDelegate0, hpsDelegate1, hpsDelegate2, hpsDelegate3, hpsDelegate4, hpsDelegate5, hpsDelegate6, hpsDelegate7, hpsDelegate8, hpsDelegate9, hpsDelegate10, hpsDelegate11, hpsDelegate12, hpsDelegate13, hpsDelegate14, hpsDelegate15, hpsDelegate16, hpsDelegate17, hpsDelegate18, hpsDelegate19, hpsDelegate20, hpsDelegate21, hpsDelegate22, hpsDelegate23, hpsDelegate24 );
  }
    /// <summary>
    /// True for any type derived from FlyOperator at any depth; false for FlyOperator itself,
    /// because IsSubclassOf excludes the type itself.
    /// </summary>
    protected override bool IsUserDerived()
    {
      return GetType().IsSubclassOf ( typeof(FlyOperator) );
    }

    /// <summary>
    /// Finds the most derived instance method, public or not, with this name and these exact
    /// parameter types. The method counts as overridden only when it is declared below FlyOperator.
    /// Example: a subclass overriding OnKeyDown yields the subclass as DeclaringType, so the result
    /// is true; without the override, DeclaringType is FlyOperator or an ancestor, so the result is
    /// false.
    /// </summary>
    protected override bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes)
    {
      System.Reflection.MethodInfo baseMethodInfo = GetType().GetMethod ( methodName, System.Reflection.BindingFlags.Public  | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance
      , null, methodTypes, null);
      return baseMethodInfo.DeclaringType.IsSubclassOf ( typeof(FlyOperator) );
    }
  /// <summary>
  /// Writes the name as UTF-8 into the native buffer, truncated to ret_maxsize, and returns the
  /// byte count; no terminator is written. Example: "Fly" with capacity 64 copies 3 bytes and
  /// returns 3; a 100-byte name with capacity 64 copies and returns 64.
  /// </summary>
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_0))]
  static int Director0 ( IntPtr cPtr , int ret_maxsize, IntPtr ret_str) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    string ret = obj.GetName();
    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(ret);
    int ret_str_size = Math.Min(bytes.Length, ret_maxsize);
    Marshal.Copy ( bytes, 0, ret_str, ret_str_size );
    return ret_str_size;
  }
  /// <summary>
  /// Each director looks up the managed wrapper by the native pointer it receives; the cast assumes
  /// the cached object is a FlyOperator. The state is wrapped without ownership, so the temporary
  /// wrapper never frees native memory, and the virtual call reaches the subclass override.
  /// </summary>
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_1))]
  static bool Director1 ( IntPtr cPtr , IntPtr in_state) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    return obj.OnKeyDown( new KeyboardState ( in_state, false )  );
  }
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_2))]
  static bool Director2 ( IntPtr cPtr , IntPtr in_state) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    return obj.OnKeyUp( new KeyboardState ( in_state, false )  );
  }
  /// <summary>
  /// Same lookup and non-owning wrapping as Director1, using a MouseState.
  /// </summary>
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_3))]
  static bool Director3 ( IntPtr cPtr , IntPtr in_state) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    return obj.OnMouseDown( new MouseState ( in_state, false )  );
  }
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_4))]
  static bool Director4 ( IntPtr cPtr , IntPtr in_state) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    return obj.OnMouseUp( new MouseState ( in_state, false )  );
  }
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_5))]
  static bool Director5 ( IntPtr cPtr , IntPtr in_state) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    return obj.OnMouseMove( new MouseState ( in_state, false )  );
  }
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_6))]
  static bool Director6 ( IntPtr cPtr , IntPtr in_state) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    return obj.OnMouseWheel( new MouseState ( in_state, false )  );
  }
  /// <summary>
  /// Touch callbacks wrap TouchState pointers the same way.
  /// </summary>
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_7))]
  static bool Director7 ( IntPtr cPtr , IntPtr in_state) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    return obj.OnTouchDown( new TouchState ( in_state, false )  );
  }
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_8))]
  static bool Director8 ( IntPtr cPtr , IntPtr in_state) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    return obj.OnTouchUp( new TouchState ( in_state, false )  );
  }
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_9))]
  static bool Director9 ( IntPtr cPtr , IntPtr in_state) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    return obj.OnTouchMove( new TouchState ( in_state, false )  );
  }
  /// <summary>
  /// Wraps the timer event without ownership and returns the override's result to native code.
  /// </summary>
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_10))]
  static bool Director10 ( IntPtr cPtr , IntPtr in_event) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    return obj.OnTimerTick( new TimerTickEvent ( in_event, false )  );
  }
  /// <summary>
  /// Void callbacks report nothing back; an exception from the override propagates out of the
  /// callback.
  /// </summary>
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_11))]
  static void Director11 ( IntPtr cPtr ) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    obj.OnModelAttached();
    
  }
  /// <summary>
  /// Wraps the view pointer without ownership, so the view wrapper built for the callback frees
  /// nothing.
  /// </summary>
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_12))]
  static void Director12 ( IntPtr cPtr , IntPtr in_attached_view) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    obj.OnViewAttached ( new View ( in_attached_view, false )  );
    
  }
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_13))]
  static void Director13 ( IntPtr cPtr , IntPtr in_detached_view) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    obj.OnViewDetached ( new View ( in_detached_view, false )  );
  }
  /// <summary>
  /// Returns the managed Type from the override across the callback boundary.
  /// </summary>
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_14))]
  static Type Director14 ( IntPtr cPtr ) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    return obj.ObjectType();
  }
  /// <summary>
  /// The other operator arrives as a plain Operator wrapper without ownership, so the override sees
  /// it only through the base type.
  /// </summary>
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_15))]
  static void Director15 ( IntPtr cPtr , IntPtr in_that) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    obj.Assign( new Operator ( in_that, false )  );
    
  }
  /// <summary>
  /// Equality callback; the argument is wrapped as a plain Operator, as in Director15.
  /// </summary>
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_16))]
  static bool Director16 ( IntPtr cPtr , IntPtr in_that) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    return obj.Equals( new Operator ( in_that, false )  );
  }
  /// <summary>
  /// Entry and leave callbacks wrap the mouse state without ownership, as the other mouse directors
  /// do.
  /// </summary>
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_17))]
  static bool Director17 ( IntPtr cPtr , IntPtr in_state) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    return obj.OnMouseEnter( new MouseState ( in_state, false )  );
  }
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_18))]
  static bool Director18 ( IntPtr cPtr , IntPtr in_state) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    return obj.OnMouseLeave( new MouseState ( in_state, false )  );
  }
  /// <summary>
  /// Receives the text already marshalled as a managed string by the delegate signature and passes
  /// it unchanged.
  /// </summary>
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_19))]
  static bool Director19 ( IntPtr cPtr , string in_text) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    return obj.OnTextInput( in_text );
  }
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_20))]
  static void Director20 ( IntPtr cPtr ) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    obj.OnModelDetached();
  }
  /// <summary>
  /// Returns the override's decision on whether this mouse state triggers the operator.
  /// </summary>
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_21))]
  static bool Director21 ( IntPtr cPtr , IntPtr in_state) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    return obj.IsMouseTriggered( new MouseState ( in_state, false )  );
  }
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_22))]
  static Type Director22 ( IntPtr cPtr ) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    return obj.Type();
  }
  /// <summary>
  /// Reports the override's Empty result to native code.
  /// </summary>
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_23))]
  static bool Director23 ( IntPtr cPtr ) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    return obj.Empty();
  }
  /// <summary>
  /// Forwards the reset request to the override; nothing is returned.
  /// </summary>
  [MonoPInvokeCallback(typeof(FlyOperatorDelegate_24))]
  static void Director24 ( IntPtr cPtr ) {
    FlyOperator obj = (FlyOperator)FlyOperator.FindCachedObject ( cPtr );
    obj.Reset();
  }
#endregion

  /// <summary>
  /// Fetches the native class identifier for the plain FlyOperator class on each call; nothing is
  /// cached on the managed side.
  /// </summary>
  protected override internal IntPtr GetNonDirectorClassID()
  {
    return HPS_pinvoke_hps_sprk_ops.HPS_FlyOperator_nondirector_classid ();
  }
}

}
