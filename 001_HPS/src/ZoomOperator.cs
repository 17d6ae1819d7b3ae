/*
 * Wraps a native zoom operator behind a managed class and lets a managed subclass override its
 * event handlers so that native code calls back into the overrides. Each public constructor
 * creates the native object, checks the pending-exception flag, stores two handles (sptr for the
 * created object, cptr for the pointer derived from it, which every call uses), takes ownership
 * and then calls DirectorConnect. DirectorConnect uses reflection to find which virtual methods a
 * subclass overrides and registers one static callback for each, with null for the rest. Each
 * callback finds the managed object from the native pointer and makes a virtual call on it.
 * Dispose and the finalizer free the native object at most once, under a lock.
 */
namespace HPS {
using System;
using System.Runtime.InteropServices;
/// <summary>
/// Instances of ZoomOperator itself simply forward to native code; instances of a subclass also
/// receive native calls for the methods they override, through the callbacks set up in
/// DirectorConnect.
/// </summary>
public class ZoomOperator : Operator
	{
		/// <summary>
		/// One delegate slot per overridable method, numbered like the Director methods and the
		/// methodTypes arrays below. A slot stays null unless a subclass overrides that method. A
		/// delegate handed to native code must stay reachable for as long as native code may call
		/// it, and these instance fields keep each one alive for the lifetime of this object.
		/// </summary>
		private ZoomOperator.ZoomOperatorDelegate_0 hpsDelegate0;
		private ZoomOperator.ZoomOperatorDelegate_1 hpsDelegate1;
		private ZoomOperator.ZoomOperatorDelegate_2 hpsDelegate2;
		private ZoomOperator.ZoomOperatorDelegate_3 hpsDelegate3;
		private ZoomOperator.ZoomOperatorDelegate_4 hpsDelegate4;
		private ZoomOperator.ZoomOperatorDelegate_5 hpsDelegate5;
		private ZoomOperator.ZoomOperatorDelegate_6 hpsDelegate6;
		private ZoomOperator.ZoomOperatorDelegate_7 hpsDelegate7;
		private ZoomOperator.ZoomOperatorDelegate_8 hpsDelegate8;
		private ZoomOperator.ZoomOperatorDelegate_9 hpsDelegate9;
		private ZoomOperator.ZoomOperatorDelegate_10 hpsDelegate10;
		private ZoomOperator.ZoomOperatorDelegate_11 hpsDelegate11;
		private ZoomOperator.ZoomOperatorDelegate_12 hpsDelegate12;
		private ZoomOperator.ZoomOperatorDelegate_13 hpsDelegate13;
		private ZoomOperator.ZoomOperatorDelegate_14 hpsDelegate14;
		private ZoomOperator.ZoomOperatorDelegate_15 hpsDelegate15;
		private ZoomOperator.ZoomOperatorDelegate_16 hpsDelegate16;
		private ZoomOperator.ZoomOperatorDelegate_17 hpsDelegate17;
		private ZoomOperator.ZoomOperatorDelegate_18 hpsDelegate18;
		private ZoomOperator.ZoomOperatorDelegate_19 hpsDelegate19;
		private ZoomOperator.ZoomOperatorDelegate_20 hpsDelegate20;
		private ZoomOperator.ZoomOperatorDelegate_21 hpsDelegate21;
		private ZoomOperator.ZoomOperatorDelegate_22 hpsDelegate22;
		private ZoomOperator.ZoomOperatorDelegate_23 hpsDelegate23;
		private ZoomOperator.ZoomOperatorDelegate_24 hpsDelegate24;
		/// <summary>
		/// Passes the raw pointer and the ownership flag to the base class. The public constructors
		/// chain here with IntPtr.Zero and false, so the object starts with no native object and no
		/// ownership, and they fill in cptr, sptr and cMemOwn themselves once the native call has
		/// succeeded.
		/// </summary>
		internal ZoomOperator(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
		{
		}
		/// <summary>
		/// Frees the native object through sptr, which holds the pointer the creating call
		/// returned, not through cptr. Zeroing sptr afterwards turns any second call into a no-op.
		/// </summary>
		protected internal override void deleteCptr()
		{
			if (sptr.Handle != IntPtr.Zero)
			{
				HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_delete(sptr);
				sptr = new HandleRef(null, IntPtr.Zero);
			}
		}
		/// <summary>
		/// A ZoomOperator that is never disposed still frees its owned native object when the
		/// garbage collector finalizes it.
		/// </summary>
		~ZoomOperator()
		{
			Dispose();
		}
		/// <summary>
		/// The lock on this stops two concurrent Dispose calls, for example an explicit call racing
		/// the finalizer, from both deleting the native object.
		/// </summary>
		public override void Dispose()
		{
			lock (this)
			{
				if (cptr.Handle != IntPtr.Zero)
				{
					// Only an owning wrapper deletes the native object. cMemOwn is cleared before
					// deleteCptr runs, so a re-entrant call cannot delete it twice. A non-owning
					// wrapper just drops its reference.
					if (cMemOwn)
					{
						cMemOwn = false;
						deleteCptr();
					}
					cptr = new HandleRef(null, IntPtr.Zero);
				}
				// After the first Dispose the finalizer will not run, and a later call finds cptr
				// already zero and skips straight to base.Dispose.
				GC.SuppressFinalize(this);
				base.Dispose();
			}
		}
		/// <summary>
		/// Builds the operator with both a mouse-button trigger and a modifier-key trigger. Both
		/// values go to native code by reference.
		/// </summary>
		public ZoomOperator(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger) : this(IntPtr.Zero, false)
		{
			
			IntPtr ptr = HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_ZoomOperator_0_0(ref in_mouse_trigger, ref in_modifier_trigger, true);
			// If native creation fails, this throws before any handle is stored, so the half-built
			// object keeps zero handles and no ownership, and Dispose does nothing to it.
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			// Every instance call goes through cptr, which comes from the created pointer. sptr
			// keeps the created pointer itself so that deleteCptr frees the right object.
			IntPtr c = HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_rentalPtrGet(ptr);
			cptr = new HandleRef(this, c);
			sptr = new HandleRef(this, ptr);
						cMemOwn = true;
						// DirectorConnect has to run after cptr is set, because it hands cptr to
						// the native registration call. The check that follows catches any error
						// raised during registration.
						this.DirectorConnect();
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
		}
		/// <summary>
		/// Same sequence as the two-trigger constructor, with only a mouse-button trigger given.
		/// </summary>
		public ZoomOperator(MouseButtons in_mouse_trigger) : this(IntPtr.Zero, false)
		{
			
			IntPtr ptr = HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_ZoomOperator_0_1(ref in_mouse_trigger, true);
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			IntPtr c = HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_rentalPtrGet(ptr);
			cptr = new HandleRef(this, c);
			sptr = new HandleRef(this, ptr);
						cMemOwn = true;
						this.DirectorConnect();
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
		}
		/// <summary>
		/// Same sequence, with no triggers passed from managed code.
		/// </summary>
		public ZoomOperator() : this(IntPtr.Zero, false)
		{
			
			IntPtr ptr = HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_ZoomOperator_0_2(true);
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			IntPtr c = HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_rentalPtrGet(ptr);
			cptr = new HandleRef(this, c);
			sptr = new HandleRef(this, ptr);
						cMemOwn = true;
						this.DirectorConnect();
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
		}
		/// <summary>
		/// Copy constructor: the native side builds a new object from in_that, and this wrapper
		/// owns it.
		/// </summary>
		public ZoomOperator(ZoomOperator in_that) : this(IntPtr.Zero, false)
		{
			// A null source returns early. No native object is created, the handles stay zero, and
			// calls on the result reach native code with a zero pointer.
			if (in_that == null) return;
			
			IntPtr ptr = HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_ZoomOperator_1(HPS.Object.getCPtr(in_that, false), true);
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			IntPtr c = HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_rentalPtrGet(ptr);
			cptr = new HandleRef(this, c);
			sptr = new HandleRef(this, ptr);
						cMemOwn = true;
						this.DirectorConnect();
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
		}
		/// <summary>
		/// The exact-type test chooses between two native entry points. The plain one is used for a
		/// ZoomOperator itself. The Explicit one is used when the object is a subclass instance,
		/// whose overrides native code can reach through the registered callbacks. The same pattern
		/// repeats in every event method below.
		/// </summary>
		public override String GetName()
		{
			String _smarter_ret_val;
			IntPtr _smarter_ret_val_tmp;
			if (this.GetType() == typeof(ZoomOperator))
				HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_GetName(cptr, out _smarter_ret_val_tmp);
			else
				HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_ExplicitGetName(cptr, out _smarter_ret_val_tmp);
			
			// Native code returns a string handle, which is wrapped, copied into a managed String
			// and disposed straight away. The pending-exception check comes after the copy, so the
			// handle is released even when native code flagged an error.
			HPS.InternalString _smarter_ret_val_conv = new HPS.InternalString(_smarter_ret_val_tmp, true); _smarter_ret_val = _smarter_ret_val_conv.ToString(); _smarter_ret_val_conv.Dispose();
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			return _smarter_ret_val;
		}
		/// <summary>
		/// Returns the native handler's answer unchanged. Only the state object's native pointer is
		/// passed, not a copy of the state.
		/// </summary>
		public override bool OnMouseDown(MouseState in_state)
		{
			bool _smarter_ret_val;
			if (this.GetType() == typeof(ZoomOperator))
				_smarter_ret_val = HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_OnMouseDown(cptr, HPS.Object.getCPtr(in_state, false));
			else
				_smarter_ret_val = HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_ExplicitOnMouseDown(cptr, HPS.Object.getCPtr(in_state, false));
			
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			return _smarter_ret_val;
		}
		/// <summary>
		/// Same dispatch as OnMouseDown, for a button release.
		/// </summary>
		public override bool OnMouseUp(MouseState in_state)
		{
			bool _smarter_ret_val;
			if (this.GetType() == typeof(ZoomOperator))
				_smarter_ret_val = HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_OnMouseUp(cptr, HPS.Object.getCPtr(in_state, false));
			else
				_smarter_ret_val = HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_ExplicitOnMouseUp(cptr, HPS.Object.getCPtr(in_state, false));
			
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			return _smarter_ret_val;
		}
		/// <summary>
		/// Same dispatch as OnMouseDown, for pointer movement.
		/// </summary>
		public override bool OnMouseMove(MouseState in_state)
		{
			bool _smarter_ret_val;
			if (this.GetType() == typeof(ZoomOperator))
				_smarter_ret_val = HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_OnMouseMove(cptr, HPS.Object.getCPtr(in_state, false));
			else
				_smarter_ret_val = HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_ExplicitOnMouseMove(cptr, HPS.Object.getCPtr(in_state, false));
			
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			return _smarter_ret_val;
		}
		/// <summary>
		/// Same dispatch as the mouse handlers, but with a TouchState.
		/// </summary>
		public override bool OnTouchDown(TouchState in_state)
		{
			bool _smarter_ret_val;
			if (this.GetType() == typeof(ZoomOperator))
				_smarter_ret_val = HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_OnTouchDown(cptr, HPS.Object.getCPtr(in_state, false));
			else
				_smarter_ret_val = HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_ExplicitOnTouchDown(cptr, HPS.Object.getCPtr(in_state, false));
			
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			return _smarter_ret_val;
		}
		/// <summary>
		/// Same dispatch as OnTouchDown, for touch movement.
		/// </summary>
		public override bool OnTouchMove(TouchState in_state)
		{
			bool _smarter_ret_val;
			if (this.GetType() == typeof(ZoomOperator))
				_smarter_ret_val = HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_OnTouchMove(cptr, HPS.Object.getCPtr(in_state, false));
			else
				_smarter_ret_val = HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_ExplicitOnTouchMove(cptr, HPS.Object.getCPtr(in_state, false));
			
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			return _smarter_ret_val;
		}
		
		/// <summary>
		/// Only subclass instances get any delegates. A plain ZoomOperator still calls
		/// RegisterCallbacks, with all 25 slots null. For example, a subclass that overrides only
		/// OnMouseDown gets hpsDelegate1 set and the other 24 slots null, so native code calls back
		/// only for mouse-down.
		/// </summary>
		private void DirectorConnect()
		{
		  if (IsUserDerived())
		  {
		    // A method counts as overridden only if a class below ZoomOperator declares it.
		    // Methods inherited from ZoomOperator or Operator leave their slot null.
		    if (DerivedClassHasMethod("GetName", methodTypes0))
		      hpsDelegate0 = new ZoomOperatorDelegate_0(Director0);
		    if (DerivedClassHasMethod("OnMouseDown", methodTypes1))
		      hpsDelegate1 = new ZoomOperatorDelegate_1(Director1);
		    if (DerivedClassHasMethod("OnMouseUp", methodTypes2))
		      hpsDelegate2 = new ZoomOperatorDelegate_2(Director2);
		    if (DerivedClassHasMethod("OnMouseMove", methodTypes3))
		      hpsDelegate3 = new ZoomOperatorDelegate_3(Director3);
		    if (DerivedClassHasMethod("OnTouchDown", methodTypes4))
		      hpsDelegate4 = new ZoomOperatorDelegate_4(Director4);
		    if (DerivedClassHasMethod("OnTouchMove", methodTypes5))
		      hpsDelegate5 = new ZoomOperatorDelegate_5(Director5);
		    if (DerivedClassHasMethod("ObjectType", methodTypes6))
		      hpsDelegate6 = new ZoomOperatorDelegate_6(Director6);
		    if (DerivedClassHasMethod("Assign", methodTypes7))
		      hpsDelegate7 = new ZoomOperatorDelegate_7(Director7);
		    if (DerivedClassHasMethod("Equals", methodTypes8))
		      hpsDelegate8 = new ZoomOperatorDelegate_8(Director8);
		    if (DerivedClassHasMethod("OnMouseWheel", methodTypes9))
		      hpsDelegate9 = new ZoomOperatorDelegate_9(Director9);
		    if (DerivedClassHasMethod("OnMouseEnter", methodTypes10))
		      hpsDelegate10 = new ZoomOperatorDelegate_10(Director10);
		    if (DerivedClassHasMethod("OnMouseLeave", methodTypes11))
		      hpsDelegate11 = new ZoomOperatorDelegate_11(Director11);
		    if (DerivedClassHasMethod("OnTouchUp", methodTypes12))
		      hpsDelegate12 = new ZoomOperatorDelegate_12(Director12);
		    if (DerivedClassHasMethod("OnKeyDown", methodTypes13))
		      hpsDelegate13 = new ZoomOperatorDelegate_13(Director13);
		    if (DerivedClassHasMethod("OnKeyUp", methodTypes14))
		      hpsDelegate14 = new ZoomOperatorDelegate_14(Director14);
		    if (DerivedClassHasMethod("OnTextInput", methodTypes15))
		      hpsDelegate15 = new ZoomOperatorDelegate_15(Director15);
		    if (DerivedClassHasMethod("OnTimerTick", methodTypes16))
		      hpsDelegate16 = new ZoomOperatorDelegate_16(Director16);
		    if (DerivedClassHasMethod("OnViewAttached", methodTypes17))
		      hpsDelegate17 = new ZoomOperatorDelegate_17(Director17);
		    if (DerivedClassHasMethod("OnViewDetached", methodTypes18))
		      hpsDelegate18 = new ZoomOperatorDelegate_18(Director18);
		    if (DerivedClassHasMethod("OnModelAttached", methodTypes19))
		      hpsDelegate19 = new ZoomOperatorDelegate_19(Director19);
		    if (DerivedClassHasMethod("OnModelDetached", methodTypes20))
		      hpsDelegate20 = new ZoomOperatorDelegate_20(Director20);
		    if (DerivedClassHasMethod("IsMouseTriggered", methodTypes21))
		      hpsDelegate21 = new ZoomOperatorDelegate_21(Director21);
		    if (DerivedClassHasMethod("Type", methodTypes22))
		      hpsDelegate22 = new ZoomOperatorDelegate_22(Director22);
		    if (DerivedClassHasMethod("Empty", methodTypes23))
		      hpsDelegate23 = new ZoomOperatorDelegate_23(Director23);
		    if (DerivedClassHasMethod("Reset", methodTypes24))
		      hpsDelegate24 = new ZoomOperatorDelegate_24(Director24);
		    // Registers the static cache-removal delegate, and only for subclass instances. The
		    // Director callbacks depend on that cache to turn native pointers back into managed
		    // objects.
		    HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_RegisterCacheCallback(removeCacheItemDelegate);
		  }
		  // All 25 slots are passed in a fixed order, matching the numbering of the delegate
		  // types. Reordering them would send native calls to the wrong managed method.
		  HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_RegisterCallbacks(cptr, hpsDelegate0,hpsDelegate1,hpsDelegate2,hpsDelegate3,hpsDelegate4,hpsDelegate5,hpsDelegate6,hpsDelegate7,hpsDelegate8,hpsDelegate9,hpsDelegate10,hpsDelegate11,hpsDelegate12,hpsDelegate13,hpsDelegate14,hpsDelegate15,hpsDelegate16,hpsDelegate17,hpsDelegate18,hpsDelegate19,hpsDelegate20,hpsDelegate21,hpsDelegate22,hpsDelegate23,hpsDelegate24);
		}
		
		/// <summary>
		/// IsSubclassOf is false for a type compared with itself, so this is true only for types
		/// derived from ZoomOperator, not for ZoomOperator.
		/// </summary>
		protected override bool IsUserDerived()
		{
			System.Type thisType  = this.GetType();
			return thisType.IsSubclassOf(typeof(ZoomOperator));
		}
		
		/// <summary>
		/// Looks up a public or non-public instance method by name and exact parameter types. For
		/// an overridden virtual method, DeclaringType is the most derived class that declares the
		/// override. So the result is true only when that class sits below ZoomOperator.
		/// </summary>
		protected override bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes)
		{
		  System.Type thisType  = this.GetType();
		  System.Reflection.MethodInfo methodInfo = thisType.GetMethod(methodName,
		    System.Reflection.BindingFlags.Public | 
		    System.Reflection.BindingFlags.NonPublic | 
		    System.Reflection.BindingFlags.Instance,
		    null, methodTypes, null);
		
		  System.Type declaringType = methodInfo.DeclaringType;
		  return declaringType.IsSubclassOf(typeof(ZoomOperator));
		}
		
		
		/// <summary>
		/// Native code supplies a buffer of ret_maxsize bytes and receives the number of bytes
		/// written.
		/// </summary>
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate int ZoomOperatorDelegate_0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_0))]
		private static int Director0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str) {
		  // Maps the native pointer back to the managed wrapper so that the virtual call below
		  // reaches the subclass override.
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  String ret = obj.GetName();
		  // The name is copied as UTF-8 bytes with no terminator, cut off at ret_maxsize bytes.
		  // For example, "Zoom" with a 64-byte buffer writes 4 bytes and returns 4, while a
		  // 100-byte name writes and returns 64.
		  byte[] ret_bytes = System.Text.Encoding.UTF8.GetBytes(ret);
		  int ret_size = ret_bytes.Length < ret_maxsize ? ret_bytes.Length : ret_maxsize;
		  System.Runtime.InteropServices.Marshal.Copy(ret_bytes, 0, ret_str, ret_size);
		  return ret_size;
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate bool ZoomOperatorDelegate_1(IntPtr cPtr, IntPtr in_state);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_1))]
		private static bool Director1(IntPtr cPtr, IntPtr in_state) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  // The native mouse state is wrapped in a new MouseState for the duration of the call.
		  // Director2, Director3, Director9 to Director11 and Director21 follow the same pattern.
		  return obj.OnMouseDown(new MouseState(in_state, false));
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate bool ZoomOperatorDelegate_2(IntPtr cPtr, IntPtr in_state);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_2))]
		private static bool Director2(IntPtr cPtr, IntPtr in_state) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  return obj.OnMouseUp(new MouseState(in_state, false));
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate bool ZoomOperatorDelegate_3(IntPtr cPtr, IntPtr in_state);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_3))]
		private static bool Director3(IntPtr cPtr, IntPtr in_state) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  return obj.OnMouseMove(new MouseState(in_state, false));
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate bool ZoomOperatorDelegate_4(IntPtr cPtr, IntPtr in_state);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_4))]
		private static bool Director4(IntPtr cPtr, IntPtr in_state) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  // Touch callbacks wrap the native state in a TouchState instead of a MouseState;
		  // Director5 and Director12 do the same.
		  return obj.OnTouchDown(new TouchState(in_state, false));
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate bool ZoomOperatorDelegate_5(IntPtr cPtr, IntPtr in_state);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_5))]
		private static bool Director5(IntPtr cPtr, IntPtr in_state) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  return obj.OnTouchMove(new TouchState(in_state, false));
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate Type ZoomOperatorDelegate_6(IntPtr cPtr);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_6))]
		private static Type Director6(IntPtr cPtr) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  return obj.ObjectType();
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate void ZoomOperatorDelegate_7(IntPtr cPtr, IntPtr in_that);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_7))]
		private static void Director7(IntPtr cPtr, IntPtr in_that) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  // The other operator arrives wrapped as a base Operator, so the override receives an
		  // Operator even if the native object is a ZoomOperator. Director8 does the same for
		  // Equals.
		  obj.Assign(new Operator(in_that, false));
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate bool ZoomOperatorDelegate_8(IntPtr cPtr, IntPtr in_that);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_8))]
		private static bool Director8(IntPtr cPtr, IntPtr in_that) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  return obj.Equals(new Operator(in_that, false));
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate bool ZoomOperatorDelegate_9(IntPtr cPtr, IntPtr in_state);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_9))]
		private static bool Director9(IntPtr cPtr, IntPtr in_state) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  return obj.OnMouseWheel(new MouseState(in_state, false));
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate bool ZoomOperatorDelegate_10(IntPtr cPtr, IntPtr in_state);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_10))]
		private static bool Director10(IntPtr cPtr, IntPtr in_state) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  return obj.OnMouseEnter(new MouseState(in_state, false));
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate bool ZoomOperatorDelegate_11(IntPtr cPtr, IntPtr in_state);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_11))]
		private static bool Director11(IntPtr cPtr, IntPtr in_state) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  return obj.OnMouseLeave(new MouseState(in_state, false));
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate bool ZoomOperatorDelegate_12(IntPtr cPtr, IntPtr in_state);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_12))]
		private static bool Director12(IntPtr cPtr, IntPtr in_state) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  return obj.OnTouchUp(new TouchState(in_state, false));
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate bool ZoomOperatorDelegate_13(IntPtr cPtr, IntPtr in_state);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_13))]
		private static bool Director13(IntPtr cPtr, IntPtr in_state) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  // Keyboard callbacks wrap the native state in a KeyboardState; Director14 does the same
		  // for key release.
		  return obj.OnKeyDown(new KeyboardState(in_state, false));
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate bool ZoomOperatorDelegate_14(IntPtr cPtr, IntPtr in_state);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_14))]
		private static bool Director14(IntPtr cPtr, IntPtr in_state) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  return obj.OnKeyUp(new KeyboardState(in_state, false));
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate bool ZoomOperatorDelegate_15(IntPtr cPtr, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPUTF8Str)] string in_text);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_15))]
		private static bool Director15(IntPtr cPtr, string in_text) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  return obj.OnTextInput(in_text);
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate bool ZoomOperatorDelegate_16(IntPtr cPtr, IntPtr in_event);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_16))]
		private static bool Director16(IntPtr cPtr, IntPtr in_event) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  // The native timer event is wrapped in a TimerTickEvent before the virtual call.
		  return obj.OnTimerTick(new TimerTickEvent(in_event, false));
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate void ZoomOperatorDelegate_17(IntPtr cPtr, IntPtr in_attached_view);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_17))]
		private static void Director17(IntPtr cPtr, IntPtr in_attached_view) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  // The view arrives wrapped in a new View object; Director18 does the same for detaching.
		  obj.OnViewAttached(new View(in_attached_view, false));
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate void ZoomOperatorDelegate_18(IntPtr cPtr, IntPtr in_detached_view);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_18))]
		private static void Director18(IntPtr cPtr, IntPtr in_detached_view) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  obj.OnViewDetached(new View(in_detached_view, false));
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate void ZoomOperatorDelegate_19(IntPtr cPtr);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_19))]
		private static void Director19(IntPtr cPtr) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  // Model attach and detach callbacks carry no arguments beyond the object pointer.
		  obj.OnModelAttached();
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate void ZoomOperatorDelegate_20(IntPtr cPtr);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_20))]
		private static void Director20(IntPtr cPtr) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  obj.OnModelDetached();
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate bool ZoomOperatorDelegate_21(IntPtr cPtr, IntPtr in_state);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_21))]
		private static bool Director21(IntPtr cPtr, IntPtr in_state) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  return obj.IsMouseTriggered(new MouseState(in_state, false));
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate Type ZoomOperatorDelegate_22(IntPtr cPtr);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_22))]
		private static Type Director22(IntPtr cPtr) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  return obj.Type();
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate bool ZoomOperatorDelegate_23(IntPtr cPtr);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_23))]
		private static bool Director23(IntPtr cPtr) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  return obj.Empty();
		}
		
		[global::System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(global::System.Runtime.InteropServices.CallingConvention.StdCall)]
		public delegate void ZoomOperatorDelegate_24(IntPtr cPtr);
		[MonoPInvokeCallbackAttribute(typeof(ZoomOperatorDelegate_24))]
		private static void Director24(IntPtr cPtr) {
		  ZoomOperator obj = (ZoomOperator)Operator.FindCachedObject(cPtr);
		  obj.Reset();
		}
		
		/// <summary>
		/// Asks native code for the class identifier it uses for the plain ZoomOperator class.
		/// </summary>
		protected internal override IntPtr GetNonDirectorClassID()
		{
		  return HPS_pinvoke_hps_sprk_ops.HPS_ZoomOperator_nondirector_classid();
		}
		
		/// <summary>
		/// A static field keeps the delegate passed to RegisterCacheCallback reachable for the life
		/// of the program, whichever instance registered it.
		/// </summary>
		private static Operator.RemoveCacheItemDelegate removeCacheItemDelegate = new Operator.RemoveCacheItemDelegate(Operator.RemoveCachedObject);
		/// <summary>
		/// Each methodTypes array gives the exact parameter list DerivedClassHasMethod matches
		/// against the name of the same index in DirectorConnect. Empty arrays select the
		/// parameterless overload. If an override's parameter types differ from the array, the
		/// lookup will not match it as an override of that method, so changing a signature means
		/// changing its array too.
		/// </summary>
		private static System.Type[] methodTypes0 = new System.Type[] { 
		};
		private static System.Type[] methodTypes1 = new System.Type[] { 
		typeof(HPS.MouseState)};
		private static System.Type[] methodTypes2 = new System.Type[] { 
		typeof(HPS.MouseState)};
		private static System.Type[] methodTypes3 = new System.Type[] { 
		typeof(HPS.MouseState)};
		private static System.Type[] methodTypes4 = new System.Type[] { 
		typeof(HPS.TouchState)};
		private static System.Type[] methodTypes5 = new System.Type[] { 
		typeof(HPS.TouchState)};
		private static System.Type[] methodTypes6 = new System.Type[] { 
		};
		private static System.Type[] methodTypes7 = new System.Type[] { 
		typeof(HPS.Operator)};
		private static System.Type[] methodTypes8 = new System.Type[] { 
		typeof(HPS.Operator)};
		private static System.Type[] methodTypes9 = new System.Type[] { 
		typeof(HPS.MouseState)};
		private static System.Type[] methodTypes10 = new System.Type[] { 
		typeof(HPS.MouseState)};
		private static System.Type[] methodTypes11 = new System.Type[] { 
		typeof(HPS.MouseState)};
		private static System.Type[] methodTypes12 = new System.Type[] { 
		typeof(HPS.TouchState)};
		private static System.Type[] methodTypes13 = new System.Type[] { 
		typeof(HPS.KeyboardState)};
		private static System.Type[] methodTypes14 = new System.Type[] { 
		typeof(HPS.KeyboardState)};
		/// <summary>
		/// OnTextInput is matched with a single String parameter, in line with the string
		/// Director15 receives.
		/// </summary>
		private static System.Type[] methodTypes15 = new System.Type[] { 
		typeof(String)};
		private static System.Type[] methodTypes16 = new System.Type[] { 
		typeof(HPS.TimerTickEvent)};
		/// <summary>
		/// Both view callbacks take a View, and both model callbacks below take no parameters.
		/// </summary>
		private static System.Type[] methodTypes17 = new System.Type[] { 
		typeof(HPS.View)};
		private static System.Type[] methodTypes18 = new System.Type[] { 
		typeof(HPS.View)};
		private static System.Type[] methodTypes19 = new System.Type[] { 
		};
		private static System.Type[] methodTypes20 = new System.Type[] { 
		};
		private static System.Type[] methodTypes21 = new System.Type[] { 
		typeof(HPS.MouseState)};
		/// <summary>
		/// Type, Empty and Reset are matched as parameterless methods.
		/// </summary>
		private static System.Type[] methodTypes22 = new System.Type[] { 
		};
		private static System.Type[] methodTypes23 = new System.Type[] { 
		};
		private static System.Type[] methodTypes24 = new System.Type[] { 
		};
	}
}
