/*
 * Wraps a native mouse-wheel operator so managed code can create it, forward wheel and attachment
 * events to it, and subclass it. Each constructor asks the native side for an object, derives a
 * second handle from it, records ownership, then calls DirectorConnect. For subclasses only,
 * DirectorConnect builds delegates for the overridden methods and hands them, with a cache-removal
 * callback, to native code. When native code later invokes one of those callbacks, a static
 * Director method finds the managed instance by its native pointer and calls the override. Every
 * native call is followed by a check of a pending-exception flag, which rethrows the stored error
 * as a managed exception, and Dispose or the finalizer releases the native object under an
 * ownership flag.
 */
namespace HPS
{
	using System;
	using System.Runtime.InteropServices;

	public class MouseWheelOperator : Operator {
		/// <summary>
		/// Values pass to the native constructors unchanged; Fast is 0 and Accurate, being
		/// implicit, is 1.
		/// </summary>
		public enum ZoomType {
			Fast = 0,
			Accurate
		}

		/// <summary>
		/// There is one slot per overridable method, matched by index to the DirectorN methods and
		/// methodTypesN arrays. A slot stays null unless a subclass overrides that method. Storing
		/// the delegates in fields keeps them reachable for as long as this object lives, since
		/// native code holds only function pointers to them.
		/// </summary>
		MouseWheelOperatorDelegate_0 hpsDelegate0;
		MouseWheelOperatorDelegate_1 hpsDelegate1;
		MouseWheelOperatorDelegate_2 hpsDelegate2;
		MouseWheelOperatorDelegate_3 hpsDelegate3;
		MouseWheelOperatorDelegate_4 hpsDelegate4;
		MouseWheelOperatorDelegate_5 hpsDelegate5;
		MouseWheelOperatorDelegate_6 hpsDelegate6;
		MouseWheelOperatorDelegate_7 hpsDelegate7;
		MouseWheelOperatorDelegate_8 hpsDelegate8;
		MouseWheelOperatorDelegate_9 hpsDelegate9;
		MouseWheelOperatorDelegate_10 hpsDelegate10;
		MouseWheelOperatorDelegate_11 hpsDelegate11;
		MouseWheelOperatorDelegate_12 hpsDelegate12;
		MouseWheelOperatorDelegate_13 hpsDelegate13;
		MouseWheelOperatorDelegate_14 hpsDelegate14;
		MouseWheelOperatorDelegate_15 hpsDelegate15;
		MouseWheelOperatorDelegate_16 hpsDelegate16;
		MouseWheelOperatorDelegate_17 hpsDelegate17;
		MouseWheelOperatorDelegate_18 hpsDelegate18;
		MouseWheelOperatorDelegate_19 hpsDelegate19;
		MouseWheelOperatorDelegate_20 hpsDelegate20;
		MouseWheelOperatorDelegate_21 hpsDelegate21;
		MouseWheelOperatorDelegate_22 hpsDelegate22;
		MouseWheelOperatorDelegate_23 hpsDelegate23;
		MouseWheelOperatorDelegate_24 hpsDelegate24;

		/// <summary>
		/// Takes a raw pointer and an ownership flag; the public constructors pass zero and false
		/// here, then fill in the handles themselves.
		/// </summary>
		internal MouseWheelOperator(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
		/// <summary>
		/// Frees the object behind sptr, the pointer the native constructor returned, not cptr.
		/// Zeroing sptr afterwards makes a second call do nothing.
		/// </summary>
		protected internal override void deleteCptr()  {
			if (sptr.Handle != IntPtr.Zero) {
				HPS_pinvoke_hps_sprk_ops.HPS_MouseWheelOperator_delete(sptr);
				sptr = new HandleRef(null, IntPtr.Zero);
			}
		}
		/// <summary>
		/// Runs Dispose when the caller never disposed the object; Dispose then suppresses any
		/// further finalization.
		/// </summary>
		~MouseWheelOperator()  { Dispose();  }
		public override void Dispose() {
			// The lock serialises concurrent Dispose calls on the same instance.
			lock(this) {
				if (cptr.Handle != IntPtr.Zero) {
					// cMemOwn is cleared before deletion, so a repeated Dispose finds it false and
					// never deletes twice. Objects built without ownership only drop their
					// handles.
					if (cMemOwn) {
						cMemOwn = false;
						deleteCptr();
					}
					cptr = new HandleRef(null, IntPtr.Zero);
				}
				// This runs on every path, even when nothing was owned, so finalization is always
				// suppressed before base.Dispose is called.
				GC.SuppressFinalize(this);
				base.Dispose();
			}
		}

		/// <summary>
		/// Each public constructor follows the same order. It creates the native object, checks for
		/// a pending error before using the pointer, derives cptr from it through rentalPtrGet, and
		/// stores both handles and ownership. Only then does it call DirectorConnect, because
		/// registration passes cptr to native code. Here the modifiers argument goes to the native
		/// call by ref.
		/// </summary>
		public MouseWheelOperator(MouseWheelOperator.ZoomType in_default_type, ModifierKeys in_alternate_type_modifiers) : this(IntPtr.Zero, false)  {
			IntPtr ptr = HPS_pinvoke_hps_sprk_ops.HPS_MouseWheelOperator_MouseWheelOperator_0_0(in_default_type, ref in_alternate_type_modifiers, true);
			// Throwing here leaves cptr and sptr zero and cMemOwn false, so a later Dispose of the
			// partly built object deletes nothing.
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			IntPtr rtsObj = HPS_pinvoke_hps_sprk_ops.HPS_MouseWheelOperator_rentalPtrGet(ptr);
			cptr = new HandleRef(this, rtsObj);
			sptr = new HandleRef(this, ptr);
			cMemOwn = true;
			DirectorConnect();
			// A second check catches errors raised while the callbacks were registered.
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
		}
		public MouseWheelOperator(MouseWheelOperator.ZoomType in_default_type) : this(IntPtr.Zero, false)  {
			IntPtr ptr = HPS_pinvoke_hps_sprk_ops.HPS_MouseWheelOperator_MouseWheelOperator_0_1(in_default_type, true);
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			IntPtr rtsObj = HPS_pinvoke_hps_sprk_ops.HPS_MouseWheelOperator_rentalPtrGet(ptr);
			cptr = new HandleRef(this, rtsObj);
			sptr = new HandleRef(this, ptr);
			cMemOwn = true;
			DirectorConnect();
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
		}
		public MouseWheelOperator() : this(IntPtr.Zero, false)  {
			IntPtr ptr = HPS_pinvoke_hps_sprk_ops.HPS_MouseWheelOperator_MouseWheelOperator_0_2(true);
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			IntPtr rtsObj = HPS_pinvoke_hps_sprk_ops.HPS_MouseWheelOperator_rentalPtrGet(ptr);
			cptr = new HandleRef(this, rtsObj);
			sptr = new HandleRef(this, ptr);
			cMemOwn = true;
			DirectorConnect();
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
		}
		/// <summary>
		/// A null source returns early, leaving an object with zero handles and no ownership, and
		/// every later native call then receives a zero cptr.
		/// </summary>
		public MouseWheelOperator(MouseWheelOperator in_that) : this(IntPtr.Zero, false)  {
			if (in_that == null) return;
			// getCPtr with false reads the source's handle without taking ownership of it; the
			// pointer returned here is owned by this instance.
			IntPtr ptr = HPS_pinvoke_hps_sprk_ops.HPS_MouseWheelOperator_MouseWheelOperator_1(Object.getCPtr(in_that, false), true);
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			IntPtr rtsObj = HPS_pinvoke_hps_sprk_ops.HPS_MouseWheelOperator_rentalPtrGet(ptr);
			cptr = new HandleRef(this, rtsObj);
			sptr = new HandleRef(this, ptr);
			cMemOwn = true;
			DirectorConnect();
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
		}
		/// <summary>
		/// An exact MouseWheelOperator calls the ordinary entry point, while a subclass calls the
		/// Explicit entry point. The Explicit path is also what a subclass override reaches when it
		/// calls base.GetName(). The same split appears in OnMouseWheel, OnModelAttached and
		/// OnViewAttached.
		/// </summary>
		public override string GetName() {
			string ret;
			IntPtr ret_str;
			if (GetType() == typeof(MouseWheelOperator))
				HPS_pinvoke_hps_sprk_ops.HPS_MouseWheelOperator_GetName(cptr, out ret_str);
			else
				HPS_pinvoke_hps_sprk_ops.HPS_MouseWheelOperator_ExplicitGetName(cptr, out ret_str);
			// The returned native string is wrapped with ownership true, copied into a managed
			// string and disposed before the error check. This releases the wrapper even when the
			// call is about to throw.
			InternalString interal_str = new InternalString(ret_str, true);
			ret = interal_str.ToString();
			interal_str.Dispose();
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			return ret;
		}
		/// <summary>
		/// Unlike the virtual members, this calls one entry point whatever the runtime type, and it
		/// has no callback slot.
		/// </summary>
		public void UpdateZoomLimit() {
			HPS_pinvoke_hps_sprk_ops.HPS_MouseWheelOperator_UpdateZoomLimit(cptr);
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
		}
		/// <summary>
		/// Returns the native result unchanged, and in_state is passed without transferring
		/// ownership.
		/// </summary>
		public override bool OnMouseWheel(MouseState in_state) {
			bool ret;
			if (GetType() == typeof(MouseWheelOperator))
				ret = HPS_pinvoke_hps_sprk_ops.HPS_MouseWheelOperator_OnMouseWheel(cptr, Object.getCPtr(in_state, false));
			else
				ret = HPS_pinvoke_hps_sprk_ops.HPS_MouseWheelOperator_ExplicitOnMouseWheel(cptr, Object.getCPtr(in_state, false));
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
			return ret;
		}
		public override void OnModelAttached() {
			if (GetType() == typeof(MouseWheelOperator))
				HPS_pinvoke_hps_sprk_ops.HPS_MouseWheelOperator_OnModelAttached(cptr);
			else
				HPS_pinvoke_hps_sprk_ops.HPS_MouseWheelOperator_ExplicitOnModelAttached(cptr);
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
		}
		/// <summary>
		/// The view is passed by its handle only, with the same exact-type versus subclass split as
		/// GetName.
		/// </summary>
		public override void OnViewAttached(View in_attached_view) {
			if (GetType() == typeof(MouseWheelOperator))
				HPS_pinvoke_hps_sprk_ops.HPS_MouseWheelOperator_OnViewAttached(cptr, Object.getCPtr(in_attached_view, false));
			else
				HPS_pinvoke_hps_sprk_ops.HPS_MouseWheelOperator_ExplicitOnViewAttached(cptr, Object.getCPtr(in_attached_view, false));
			if (HPS_pinvoke_hps_sprk_ops.HPSPendingException.Pending) throw HPS_pinvoke_hps_sprk_ops.HPSPendingException.Get();
		}
		/// <summary>
		/// Runs once per constructor, after cptr is set. For the exact class the block is skipped
		/// and RegisterCallbacks receives all nulls. For a subclass, only methods the subclass
		/// itself declares get a delegate. For example, a subclass overriding only
		/// OnMouseWheel(MouseState) sets hpsDelegate1, and the other 24 arguments stay null.
		/// </summary>
		void DirectorConnect() {
			if (IsUserDerived()) {
				if (DerivedClassHasMethod("GetName", methodTypes0))
					hpsDelegate0 = new MouseWheelOperatorDelegate_0(Director0);
				if (DerivedClassHasMethod("OnMouseWheel", methodTypes1))
					hpsDelegate1 = new MouseWheelOperatorDelegate_1(Director1);
				if (DerivedClassHasMethod("OnModelAttached", methodTypes2))
					hpsDelegate2 = new MouseWheelOperatorDelegate_2(Director2);
				if (DerivedClassHasMethod("OnViewAttached", methodTypes3))
					hpsDelegate3 = new MouseWheelOperatorDelegate_3(Director3);
				if (DerivedClassHasMethod("ObjectType", methodTypes4))
					hpsDelegate4 = new MouseWheelOperatorDelegate_4(Director4);
				if (DerivedClassHasMethod("Assign", methodTypes5))
					hpsDelegate5 = new MouseWheelOperatorDelegate_5(Director5);
				if (DerivedClassHasMethod("Equals", methodTypes6))
					hpsDelegate6 = new MouseWheelOperatorDelegate_6(Director6);
				if (DerivedClassHasMethod("OnMouseDown", methodTypes7))
					hpsDelegate7 = new MouseWheelOperatorDelegate_7(Director7);
				if (DerivedClassHasMethod("OnMouseUp", methodTypes8))
					hpsDelegate8 = new MouseWheelOperatorDelegate_8(Director8);
				if (DerivedClassHasMethod("OnMouseMove", methodTypes9))
					hpsDelegate9 = new MouseWheelOperatorDelegate_9(Director9);
				if (DerivedClassHasMethod("OnMouseEnter", methodTypes10))
					hpsDelegate10 = new MouseWheelOperatorDelegate_10(Director10);
				if (DerivedClassHasMethod("OnMouseLeave", methodTypes11))
					hpsDelegate11 = new MouseWheelOperatorDelegate_11(Director11);
				if (DerivedClassHasMethod("OnTouchDown", methodTypes12))
					hpsDelegate12 = new MouseWheelOperatorDelegate_12(Director12);
				if (DerivedClassHasMethod("OnTouchUp", methodTypes13))
					hpsDelegate13 = new MouseWheelOperatorDelegate_13(Director13);
				if (DerivedClassHasMethod("OnTouchMove", methodTypes14))
					hpsDelegate14 = new MouseWheelOperatorDelegate_14(Director14);
				if (DerivedClassHasMethod("OnKeyDown", methodTypes15))
					hpsDelegate15 = new MouseWheelOperatorDelegate_15(Director15);
				if (DerivedClassHasMethod("OnKeyUp", methodTypes16))
					hpsDelegate16 = new MouseWheelOperatorDelegate_16(Director16);
				if (DerivedClassHasMethod("OnTextInput", methodTypes17))
					hpsDelegate17 = new MouseWheelOperatorDelegate_17(Director17);
				if (DerivedClassHasMethod("OnTimerTick", methodTypes18))
					hpsDelegate18 = new MouseWheelOperatorDelegate_18(Director18);
				if (DerivedClassHasMethod("OnViewDetached", methodTypes19))
					hpsDelegate19 = new MouseWheelOperatorDelegate_19(Director19);
				if (DerivedClassHasMethod("OnModelDetached", methodTypes20))
					hpsDelegate20 = new MouseWheelOperatorDelegate_20(Director20);
				if (DerivedClassHasMethod("IsMouseTriggered", methodTypes21))
					hpsDelegate21 = new MouseWheelOperatorDelegate_21(Director21);
				if (DerivedClassHasMethod("Type", methodTypes22))
					hpsDelegate22 = new MouseWheelOperatorDelegate_22(Director22);
				if (DerivedClassHasMethod("Empty", methodTypes23))
					hpsDelegate23 = new MouseWheelOperatorDelegate_23(Director23);
				if (DerivedClassHasMethod("Reset", methodTypes24))
					hpsDelegate24 = new MouseWheelOperatorDelegate_24(Director24);
				// Registered only for subclasses. The static delegate lets native code call
				// Operator.RemoveCachedObject to drop an entry from the cache that every Director
				// method reads through FindCachedObject.
				HPS_pinvoke_hps_sprk_ops.HPS_MouseWheelOperator_RegisterCacheCallback(removeCacheItemDelegate);
			}
			HPS_pinvoke_hps_sprk_ops.HPS_MouseWheelOperator_RegisterCallbacks(cptr,
				hpsDelegate0, hpsDelegate1, hpsDelegate2, hpsDelegate3, hpsDelegate4, hpsDelegate5, hpsDelegate6, hpsDelegate7, hpsDelegate8, hpsDelegate9, hpsDelegate10, hpsDelegate11, hpsDelegate12, hpsDelegate13, hpsDelegate14, hpsDelegate15, hpsDelegate16, hpsDelegate17, hpsDelegate18, hpsDelegate19, hpsDelegate20, hpsDelegate21, hpsDelegate22, hpsDelegate23, hpsDelegate24);
		}

		/// <summary>
		/// Returns true only for strict subclasses; IsSubclassOf is false for MouseWheelOperator
		/// itself, so the plain class registers no callbacks.
		/// </summary>
		protected override bool IsUserDerived() {
			System.Type thisType = this.GetType();
			System.Type baseType = typeof(MouseWheelOperator);
			return thisType.IsSubclassOf(baseType);
		}

		/// <summary>
		/// Finds the most derived instance method with this name and exact parameter types, public
		/// or not, and reports true only if its declaring type lies below MouseWheelOperator. A
		/// method declared here or in Operator yields false. For example, a subclass overriding
		/// OnMouseDown(MouseState) is the declaring type, so the result is true.
		/// </summary>
		protected override bool DerivedClassHasMethod(string methodName, System.Type[] methodTypes) {
			System.Reflection.MethodInfo methodInfo = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
			return (methodInfo.DeclaringType.IsSubclassOf(typeof(MouseWheelOperator)));
		}

		/// <summary>
		/// Copies the managed name into the caller's buffer as UTF-8 bytes, at most ret_maxsize of
		/// them, and returns the count copied; nothing is written past that count. For example,
		/// "Wheel" is 5 bytes: with ret_maxsize 3 the first 3 bytes are copied and 3 is returned,
		/// and with ret_maxsize 64 all 5 are copied and 5 is returned.
		/// </summary>
		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_0))]
		static int Director0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str) {
			// The native pointer is mapped back to the managed instance through the object cache,
			// and every Director method starts this way.
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			string ret = self.GetName();
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(ret);
			int str_len = Math.Min(bytes.Length, ret_maxsize);
			Marshal.Copy(bytes, 0, ret_str, str_len);
			return str_len;
		}

		/// <summary>
		/// The incoming state pointer is wrapped with the ownership flag false, the same convention
		/// the constructors use for handles this instance does not own. Every Director that wraps
		/// an argument does the same.
		/// </summary>
		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_1))]
		static bool Director1(IntPtr cPtr, IntPtr in_state) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			return self.OnMouseWheel(new MouseState(in_state, false));
		}

		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_2))]
		static void Director2(IntPtr cPtr) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			self.OnModelAttached();
		}

		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_3))]
		static void Director3(IntPtr cPtr, IntPtr in_attached_view) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			self.OnViewAttached(new View(in_attached_view, false));
		}

		/// <summary>
		/// The override's result goes straight back to native code, and Director22 does the same
		/// for Type().
		/// </summary>
		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_4))]
		static Type Director4(IntPtr cPtr) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			return self.ObjectType();
		}

		/// <summary>
		/// in_that arrives as a plain Operator wrapper, not a MouseWheelOperator. This matches the
		/// Operator parameter recorded in methodTypes5 and methodTypes6, which decides whether an
		/// Assign or Equals override is detected.
		/// </summary>
		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_5))]
		static void Director5(IntPtr cPtr, IntPtr in_that) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			self.Assign(new Operator(in_that, false));
		}

		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_6))]
		static bool Director6(IntPtr cPtr, IntPtr in_that) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			return self.Equals(new Operator(in_that, false));
		}

		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_7))]
		static bool Director7(IntPtr cPtr, IntPtr in_state) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			return self.OnMouseDown(new MouseState(in_state, false));
		}

		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_8))]
		static bool Director8(IntPtr cPtr, IntPtr in_state) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			return self.OnMouseUp(new MouseState(in_state, false));
		}

		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_9))]
		static bool Director9(IntPtr cPtr, IntPtr in_state) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			return self.OnMouseMove(new MouseState(in_state, false));
		}

		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_10))]
		static bool Director10(IntPtr cPtr, IntPtr in_state) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			return self.OnMouseEnter(new MouseState(in_state, false));
		}

		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_11))]
		static bool Director11(IntPtr cPtr, IntPtr in_state) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			return self.OnMouseLeave(new MouseState(in_state, false));
		}

		/// <summary>
		/// Touch callbacks wrap their pointer as TouchState, key callbacks as KeyboardState and
		/// timer callbacks as TimerTickEvent, matching the parameter types listed in methodTypes12
		/// to methodTypes18.
		/// </summary>
		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_12))]
		static bool Director12(IntPtr cPtr, IntPtr in_state) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			return self.OnTouchDown(new TouchState(in_state, false));
		}

		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_13))]
		static bool Director13(IntPtr cPtr, IntPtr in_state) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			return self.OnTouchUp(new TouchState(in_state, false));
		}

		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_14))]
		static bool Director14(IntPtr cPtr, IntPtr in_state) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			return self.OnTouchMove(new TouchState(in_state, false));
		}

		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_15))]
		static bool Director15(IntPtr cPtr, IntPtr in_state) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			return self.OnKeyDown(new KeyboardState(in_state, false));
		}

		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_16))]
		static bool Director16(IntPtr cPtr, IntPtr in_state) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			return self.OnKeyUp(new KeyboardState(in_state, false));
		}

		/// <summary>
		/// The delegate signature already gives the text as a managed string, so no wrapper is
		/// built.
		/// </summary>
		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_17))]
		static bool Director17(IntPtr cPtr, string in_text) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			return self.OnTextInput(in_text);
		}

		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_18))]
		static bool Director18(IntPtr cPtr, IntPtr in_event) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			return self.OnTimerTick(new TimerTickEvent(in_event, false));
		}

		/// <summary>
		/// Detach callbacks mirror the attach ones: the view is wrapped without ownership and the
		/// model variant takes no argument.
		/// </summary>
		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_19))]
		static void Director19(IntPtr cPtr, IntPtr in_detached_view) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			self.OnViewDetached(new View(in_detached_view, false));
		}

		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_20))]
		static void Director20(IntPtr cPtr) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			self.OnModelDetached();
		}

		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_21))]
		static bool Director21(IntPtr cPtr, IntPtr in_state) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			return self.IsMouseTriggered(new MouseState(in_state, false));
		}

		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_22))]
		static Type Director22(IntPtr cPtr) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			return self.Type();
		}

		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_23))]
		static bool Director23(IntPtr cPtr) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			return self.Empty();
		}

		[MonoPInvokeCallback(typeof(MouseWheelOperatorDelegate_24))]
		static void Director24(IntPtr cPtr) {
			MouseWheelOperator self = (MouseWheelOperator)Operator.FindCachedObject(cPtr);
			self.Reset();
		}

		/// <summary>
		/// Returns the class id reported by the native side for the non-director form of this type.
		/// </summary>
		protected internal override IntPtr GetNonDirectorClassID() { return HPS_pinvoke_hps_sprk_ops.HPS_MouseWheelOperator_nondirector_classid();  }

		/// <summary>
		/// This is a static field so the delegate passed to RegisterCacheCallback stays reachable
		/// for as long as the type is loaded.
		/// </summary>
		static RemoveCacheItemDelegate removeCacheItemDelegate = new RemoveCacheItemDelegate(Operator.RemoveCachedObject);
		/// <summary>
		/// These are the parameter signatures for DerivedClassHasMethod, indexed to match the
		/// DirectorN methods and delegate slots. An empty array matches only a parameterless
		/// overload, so methodTypes0 selects GetName() and methodTypes17 selects
		/// OnTextInput(string).
		/// </summary>
		static System.Type[] methodTypes0 = new System.Type[]{};
		static System.Type[] methodTypes1 = new System.Type[]{typeof(MouseState)};
		static System.Type[] methodTypes2 = new System.Type[]{};
		static System.Type[] methodTypes3 = new System.Type[]{typeof(View)};
		static System.Type[] methodTypes4 = new System.Type[]{};
		static System.Type[] methodTypes5 = new System.Type[]{typeof(Operator)};
		static System.Type[] methodTypes6 = new System.Type[]{typeof(Operator)};
		static System.Type[] methodTypes7 = new System.Type[]{typeof(MouseState)};
		static System.Type[] methodTypes8 = new System.Type[]{typeof(MouseState)};
		static System.Type[] methodTypes9 = new System.Type[]{typeof(MouseState)};
		static System.Type[] methodTypes10 = new System.Type[]{typeof(MouseState)};
		static System.Type[] methodTypes11 = new System.Type[]{typeof(MouseState)};
		static System.Type[] methodTypes12 = new System.Type[]{typeof(TouchState)};
		static System.Type[] methodTypes13 = new System.Type[]{typeof(TouchState)};
		static System.Type[] methodTypes14 = new System.Type[]{typeof(TouchState)};
		static System.Type[] methodTypes15 = new System.Type[]{typeof(KeyboardState)};
		static System.Type[] methodTypes16 = new System.Type[]{typeof(KeyboardState)};
		static System.Type[] methodTypes17 = new System.Type[]{typeof(string)};
		static System.Type[] methodTypes18 = new System.Type[]{typeof(TimerTickEvent)};
		static System.Type[] methodTypes19 = new System.Type[]{typeof(View)};
		static System.Type[] methodTypes20 = new System.Type[]{};
		static System.Type[] methodTypes21 = new System.Type[]{typeof(MouseState)};
		static System.Type[] methodTypes22 = new System.Type[]{};
		static System.Type[] methodTypes23 = new System.Type[]{};
		static System.Type[] methodTypes24 = new System.Type[]{};

		/// <summary>
		/// These are the callback shapes handed to native code, and each takes the native object
		/// pointer first so the Director can find the managed instance. Delegate_0 returns a byte
		/// count rather than a string because the name is copied into a buffer native code
		/// supplies.
		/// </summary>
		public delegate int MouseWheelOperatorDelegate_0(IntPtr cPtr, int ret_maxsize, IntPtr ret_str);
		public delegate bool MouseWheelOperatorDelegate_1(IntPtr cPtr, IntPtr in_state);
		public delegate void MouseWheelOperatorDelegate_2(IntPtr cPtr);
		public delegate void MouseWheelOperatorDelegate_3(IntPtr cPtr, IntPtr in_attached_view);
		public delegate Type MouseWheelOperatorDelegate_4(IntPtr cPtr);
		public delegate void MouseWheelOperatorDelegate_5(IntPtr cPtr, IntPtr in_that);
		public delegate bool MouseWheelOperatorDelegate_6(IntPtr cPtr, IntPtr in_that);
		public delegate bool MouseWheelOperatorDelegate_7(IntPtr cPtr, IntPtr in_state);
		public delegate bool MouseWheelOperatorDelegate_8(IntPtr cPtr, IntPtr in_state);
		public delegate bool MouseWheelOperatorDelegate_9(IntPtr cPtr, IntPtr in_state);
		public delegate bool MouseWheelOperatorDelegate_10(IntPtr cPtr, IntPtr in_state);
		public delegate bool MouseWheelOperatorDelegate_11(IntPtr cPtr, IntPtr in_state);
		public delegate bool MouseWheelOperatorDelegate_12(IntPtr cPtr, IntPtr in_state);
		public delegate bool MouseWheelOperatorDelegate_13(IntPtr cPtr, IntPtr in_state);
		public delegate bool MouseWheelOperatorDelegate_14(IntPtr cPtr, IntPtr in_state);
		public delegate bool MouseWheelOperatorDelegate_15(IntPtr cPtr, IntPtr in_state);
		public delegate bool MouseWheelOperatorDelegate_16(IntPtr cPtr, IntPtr in_state);
		public delegate bool MouseWheelOperatorDelegate_17(IntPtr cPtr, string in_text);
		public delegate bool MouseWheelOperatorDelegate_18(IntPtr cPtr, IntPtr in_event);
		public delegate void MouseWheelOperatorDelegate_19(IntPtr cPtr, IntPtr in_detached_view);
		public delegate void MouseWheelOperatorDelegate_20(IntPtr cPtr);
		public delegate bool MouseWheelOperatorDelegate_21(IntPtr cPtr, IntPtr in_state);
		public delegate Type MouseWheelOperatorDelegate_22(IntPtr cPtr);
		public delegate bool MouseWheelOperatorDelegate_23(IntPtr cPtr);
		public delegate void MouseWheelOperatorDelegate_24(IntPtr cPtr);
	}
}
