// Stand-in for the HOOPS Visualize renderer (HPS): the native operator module's entry points that the wrappers in
// 001_HPS call. This is a plain C# class, not a native library; HPS.Operators compiles it (its enums live there). Each operator/event is a NativeObject in the handle
// table; what is set on it is kept so that it reads back. Input handlers report "not handled" (nothing is drawn).
using System;
using System.Runtime.InteropServices;

namespace HPS
{
    public static class HPS_pinvoke_hps_sprk_ops
    {
        /// <summary>Errors raised "natively" are kept pending until the wrapper asks for them.</summary>
        public static class HPSPendingException
        {
            [ThreadStatic] private static Exception pending;
            public static bool Pending => pending != null;
            public static Exception Get()
            {
                var e = pending;
                pending = null;
                return e;
            }
        }

        private static IntPtr New(string name) => Native.New(new NativeObject(name));
        private static NativeObject Obj(HandleRef h) => Native.Get(h.Handle) as NativeObject ?? new NativeObject(string.Empty);
        private static IntPtr ClassId(string name) => new IntPtr(name.GetHashCode() & 0x7fffffff);

        private static IntPtr CloneOf(HandleRef h)
        {
            var src = Obj(h);
            var copy = new NativeObject(src.Name);
            foreach (var kv in src.Values) copy.Values[kv.Key] = kv.Value;
            return Native.New(copy);
        }

        /// <summary>Stores a value; a wrapped object is kept as a copy when it is a kit (kits are values).</summary>
        private static void Put(HandleRef h, string key, object value)
        {
            if (value is HandleRef r) value = r.Wrapper is Kit kit ? kit.Copy() : r.Wrapper;
            Obj(h).Values[key] = value;
        }

        private static T Read<T>(HandleRef h, string key) => Obj(h).Read<T>(key);

        /// <summary>Fills the wrapper in target from the stored object.</summary>
        private static void Take(HandleRef h, string key, HandleRef target)
        {
            if (target.Wrapper is Object o && Obj(h).Values.TryGetValue(key, out var v) && v is Object src) o.CopyFrom(src);
        }

        // AnnotationOperator.AnnotationInsertedEvent
        public static void HPS_AnnotationOperator_AnnotationInsertedEvent_text_key_get(HandleRef h, HandleRef a1) => Take(h, "text_key", a1);
        public static void HPS_AnnotationOperator_AnnotationInsertedEvent_text_key_set(HandleRef h, HandleRef a1) => Put(h, "text_key", a1);
        public static void HPS_AnnotationOperator_AnnotationInsertedEvent_view_get(HandleRef h, HandleRef a1) => Take(h, "view", a1);
        public static void HPS_AnnotationOperator_AnnotationInsertedEvent_view_set(HandleRef h, HandleRef a1) => Put(h, "view", a1);
        public static void HPS_AnnotationOperator_AnnotationInsertedEvent_delete(HandleRef h) => Native.Free(h.Handle);
        public static IntPtr HPS_AnnotationOperator_AnnotationInsertedEvent_AnnotationInsertedEvent_0() => New("AnnotationInsertedEvent");
        public static IntPtr HPS_AnnotationOperator_AnnotationInsertedEvent_AnnotationInsertedEvent_1(HandleRef h, HandleRef a1) => New("AnnotationInsertedEvent");
        public static IntPtr HPS_AnnotationOperator_AnnotationInsertedEvent_AnnotationInsertedEvent_2(HandleRef h) => New("AnnotationInsertedEvent");
        public static IntPtr HPS_AnnotationOperator_AnnotationInsertedEvent_AnnotationInsertedEvent_3(HandleRef h) => New("AnnotationInsertedEvent");
        public static void HPS_AnnotationOperator_AnnotationInsertedEvent_ClassName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_AnnotationOperator_AnnotationInsertedEvent_ExplicitClassName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static IntPtr HPS_AnnotationOperator_AnnotationInsertedEvent_Clone(HandleRef h) => CloneOf(h);
        public static IntPtr HPS_AnnotationOperator_AnnotationInsertedEvent_ExplicitClone(HandleRef h) => CloneOf(h);
        public static void HPS_AnnotationOperator_AnnotationInsertedEvent_RegisterCallbacks(HandleRef h, params Delegate[] a1) { }
        public static IntPtr HPS_AnnotationOperator_AnnotationInsertedEvent_nondirector_classid() => ClassId("AnnotationOperator.AnnotationInsertedEvent");

        // AnnotationOperator
        public static IntPtr HPS_AnnotationOperator_AnnotationOperator_0_0(ref HPS.MouseButtons a0, ref HPS.ModifierKeys a1, bool a2) => New("AnnotationOperator");
        public static IntPtr HPS_AnnotationOperator_rentalPtrGet(IntPtr a0) => a0;
        public static IntPtr HPS_AnnotationOperator_AnnotationOperator_0_1(ref HPS.MouseButtons a0, bool a1) => New("AnnotationOperator");
        public static IntPtr HPS_AnnotationOperator_AnnotationOperator_0_2(bool a0) => New("AnnotationOperator");
        public static IntPtr HPS_AnnotationOperator_AnnotationOperator_1(HandleRef h, bool a1) => New("AnnotationOperator");
        public static void HPS_AnnotationOperator_GetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_AnnotationOperator_ExplicitGetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_AnnotationOperator_delete(HandleRef h) => Native.Free(h.Handle);
        public static void HPS_AnnotationOperator_RegisterCacheCallback(Operator.RemoveCacheItemDelegate a0) { }
        public static void HPS_AnnotationOperator_RegisterCallbacks(HandleRef h, params Delegate[] a1) { }
        public static IntPtr HPS_AnnotationOperator_nondirector_classid() => ClassId("AnnotationOperator");
        public static void HPS_AnnotationOperator_OnViewAttached(HandleRef h, HandleRef a1) { }
        public static void HPS_AnnotationOperator_ExplicitOnViewAttached(HandleRef h, HandleRef a1) { }
        public static void HPS_AnnotationOperator_OnViewDetached(HandleRef h, HandleRef a1) { }
        public static void HPS_AnnotationOperator_ExplicitOnViewDetached(HandleRef h, HandleRef a1) { }
        public static bool HPS_AnnotationOperator_OnMouseDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_AnnotationOperator_ExplicitOnMouseDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_AnnotationOperator_OnMouseMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_AnnotationOperator_ExplicitOnMouseMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_AnnotationOperator_OnTouchDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_AnnotationOperator_ExplicitOnTouchDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_AnnotationOperator_OnTouchUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_AnnotationOperator_ExplicitOnTouchUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_AnnotationOperator_OnTouchMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_AnnotationOperator_ExplicitOnTouchMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_AnnotationOperator_OnKeyDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_AnnotationOperator_ExplicitOnKeyDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_AnnotationOperator_OnTextInput(HandleRef h, string a1) => false;
        public static bool HPS_AnnotationOperator_ExplicitOnTextInput(HandleRef h, string a1) => false;
        public static void HPS_AnnotationOperator_SetBackgroundShape(HandleRef h, string a1) { Put(h, "BackgroundShape0", a1); }
        public static void HPS_AnnotationOperator_GetBackgroundShape(HandleRef h, out IntPtr a1) { a1 = Native.New(Read<string>(h, "BackgroundShape0") ?? "box"); }

        // FlyOperator
        public static void HPS_FlyOperator_delete(HandleRef h) => Native.Free(h.Handle);
        public static IntPtr HPS_FlyOperator_FlyOperator_0_0(ref MouseButtons a0, ref ModifierKeys a1, bool a2) => New("FlyOperator");
        public static IntPtr HPS_FlyOperator_rentalPtrGet(IntPtr a0) => a0;
        public static IntPtr HPS_FlyOperator_FlyOperator_0_1(ref MouseButtons a0, bool a1) => New("FlyOperator");
        public static IntPtr HPS_FlyOperator_FlyOperator_0_2(bool a0) => New("FlyOperator");
        public static IntPtr HPS_FlyOperator_FlyOperator_1(HandleRef h, bool a1) => New("FlyOperator");
        public static void HPS_FlyOperator_GetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_FlyOperator_ExplicitGetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static bool HPS_FlyOperator_OnKeyDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_FlyOperator_ExplicitOnKeyDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_FlyOperator_OnKeyUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_FlyOperator_ExplicitOnKeyUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_FlyOperator_OnMouseDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_FlyOperator_ExplicitOnMouseDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_FlyOperator_OnMouseUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_FlyOperator_ExplicitOnMouseUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_FlyOperator_OnMouseMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_FlyOperator_ExplicitOnMouseMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_FlyOperator_OnMouseWheel(HandleRef h, HandleRef a1) => false;
        public static bool HPS_FlyOperator_ExplicitOnMouseWheel(HandleRef h, HandleRef a1) => false;
        public static bool HPS_FlyOperator_OnTouchDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_FlyOperator_ExplicitOnTouchDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_FlyOperator_OnTouchUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_FlyOperator_ExplicitOnTouchUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_FlyOperator_OnTouchMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_FlyOperator_ExplicitOnTouchMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_FlyOperator_OnTimerTick(HandleRef h, HandleRef a1) => false;
        public static bool HPS_FlyOperator_ExplicitOnTimerTick(HandleRef h, HandleRef a1) => false;
        public static void HPS_FlyOperator_OnModelAttached(HandleRef h) { }
        public static void HPS_FlyOperator_ExplicitOnModelAttached(HandleRef h) { }
        public static void HPS_FlyOperator_OnViewAttached(HandleRef h, HandleRef a1) { }
        public static void HPS_FlyOperator_ExplicitOnViewAttached(HandleRef h, HandleRef a1) { }
        public static void HPS_FlyOperator_OnViewDetached(HandleRef h, HandleRef a1) { }
        public static void HPS_FlyOperator_ExplicitOnViewDetached(HandleRef h, HandleRef a1) { }
        public static void HPS_FlyOperator_InvertXAxis(HandleRef h) { }
        public static void HPS_FlyOperator_InvertYAxis(HandleRef h) { }
        public static bool HPS_FlyOperator_IsXAxisInverted(HandleRef h) => false;
        public static bool HPS_FlyOperator_IsYAxisInverted(HandleRef h) => false;
        public static float HPS_FlyOperator_GetKeyboardSensitivity(HandleRef h) => Read<float>(h, "KeyboardSensitivity0");
        public static void HPS_FlyOperator_SetKeyboardSensitivity(HandleRef h, float a1) { Put(h, "KeyboardSensitivity0", a1); }
        public static float HPS_FlyOperator_GetMouseSensitivity(HandleRef h) => Read<float>(h, "MouseSensitivity0");
        public static void HPS_FlyOperator_SetMouseSensitivity(HandleRef h, float a1) { Put(h, "MouseSensitivity0", a1); }
        public static float HPS_FlyOperator_GetLeftJoystickSensitivity(HandleRef h) => Read<float>(h, "LeftJoystickSensitivity0");
        public static void HPS_FlyOperator_SetLeftJoystickSensitivity(HandleRef h, float a1) { Put(h, "LeftJoystickSensitivity0", a1); }
        public static float HPS_FlyOperator_GetRightJoystickSensitivity(HandleRef h) => Read<float>(h, "RightJoystickSensitivity0");
        public static void HPS_FlyOperator_SetRightJoystickSensitivity(HandleRef h, float a1) { Put(h, "RightJoystickSensitivity0", a1); }
        public static float HPS_FlyOperator_GetJoystickDeadZone(HandleRef h) => Read<float>(h, "JoystickDeadZone0");
        public static void HPS_FlyOperator_SetJoystickDeadZone(HandleRef h, float a1) { Put(h, "JoystickDeadZone0", a1); }
        public static float HPS_FlyOperator_GetSceneExtents(HandleRef h) => Read<float>(h, "SceneExtents0");
        public static void HPS_FlyOperator_RegisterCacheCallback(Operator.RemoveCacheItemDelegate a0) { }
        public static void HPS_FlyOperator_RegisterCallbacks(HandleRef h, params Delegate[] a1) { }
        public static IntPtr HPS_FlyOperator_nondirector_classid() => ClassId("FlyOperator");

        // HandlesOperator
        public static void HPS_HandlesOperator_delete(HandleRef h) => Native.Free(h.Handle);
        public static IntPtr HPS_HandlesOperator_HandlesOperator_0_0(ref MouseButtons a0, ref ModifierKeys a1, bool a2) => New("HandlesOperator");
        public static IntPtr HPS_HandlesOperator_rentalPtrGet(IntPtr a0) => a0;
        public static IntPtr HPS_HandlesOperator_HandlesOperator_0_1(ref MouseButtons a0, bool a1) => New("HandlesOperator");
        public static IntPtr HPS_HandlesOperator_HandlesOperator_0_2(bool a0) => New("HandlesOperator");
        public static IntPtr HPS_HandlesOperator_HandlesOperator_1(HandleRef h, bool a1) => New("HandlesOperator");
        public static void HPS_HandlesOperator_GetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_HandlesOperator_ExplicitGetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_HandlesOperator_OnViewAttached(HandleRef h, HandleRef a1) { }
        public static void HPS_HandlesOperator_ExplicitOnViewAttached(HandleRef h, HandleRef a1) { }
        public static void HPS_HandlesOperator_OnViewDetached(HandleRef h, HandleRef a1) { }
        public static void HPS_HandlesOperator_ExplicitOnViewDetached(HandleRef h, HandleRef a1) { }
        public static bool HPS_HandlesOperator_OnMouseDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_HandlesOperator_ExplicitOnMouseDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_HandlesOperator_OnMouseMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_HandlesOperator_ExplicitOnMouseMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_HandlesOperator_OnMouseUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_HandlesOperator_ExplicitOnMouseUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_HandlesOperator_OnTouchDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_HandlesOperator_ExplicitOnTouchDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_HandlesOperator_OnTouchMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_HandlesOperator_ExplicitOnTouchMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_HandlesOperator_OnTouchUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_HandlesOperator_ExplicitOnTouchUp(HandleRef h, HandleRef a1) => false;
        public static void HPS_HandlesOperator_SetHandlesColors(HandleRef h, IntPtr[] a1, int a2) { Put(h, "HandlesColors0", Array.ConvertAll(a1, p => ((Kit)Native.Get(p)).Copy())); }
        public static void HPS_HandlesOperator_GetHandlesColors(HandleRef h, out IntPtr a1) { a1 = Native.New(Read<Kit[]>(h, "HandlesColors0") ?? new Kit[0]); }
        public static void HPS_HandlesOperator_SetHighlightColor(HandleRef h, ref RGBAColor a1) { Put(h, "HighlightColor0", a1); }
        public static void HPS_HandlesOperator_GetHighlightColor(HandleRef h, out RGBAColor a1) { a1 = Read<RGBAColor>(h, "HighlightColor0"); }
        public static void HPS_HandlesOperator_SetHandlesAppearance_0(HandleRef h, float a1, float a2, ulong a3) { Put(h, "HandlesAppearance0", a1); Put(h, "HandlesAppearance1", a2); Put(h, "HandlesAppearance2", a3); }
        public static void HPS_HandlesOperator_SetHandlesAppearance_1(HandleRef h, float a1, float a2) { Put(h, "HandlesAppearance0", a1); Put(h, "HandlesAppearance1", a2); }
        public static void HPS_HandlesOperator_SetHandlesAppearance_2(HandleRef h, float a1) { Put(h, "HandlesAppearance0", a1); }
        public static void HPS_HandlesOperator_SetHandlesAppearance_3(HandleRef h) {  }
        public static void HPS_HandlesOperator_SetRotationHandleAppearance_0(HandleRef h, float a1, float a2, float a3) { Put(h, "RotationHandleAppearance0", a1); Put(h, "RotationHandleAppearance1", a2); Put(h, "RotationHandleAppearance2", a3); }
        public static void HPS_HandlesOperator_SetRotationHandleAppearance_1(HandleRef h, float a1, float a2) { Put(h, "RotationHandleAppearance0", a1); Put(h, "RotationHandleAppearance1", a2); }
        public static void HPS_HandlesOperator_SetRotationHandleAppearance_2(HandleRef h, float a1) { Put(h, "RotationHandleAppearance0", a1); }
        public static void HPS_HandlesOperator_SetRotationHandleAppearance_3(HandleRef h) {  }
        public static void HPS_HandlesOperator_SetPlaneTranslationAppearance_0(HandleRef h, float a1, float a2, float a3) { Put(h, "PlaneTranslationAppearance0", a1); Put(h, "PlaneTranslationAppearance1", a2); Put(h, "PlaneTranslationAppearance2", a3); }
        public static void HPS_HandlesOperator_SetPlaneTranslationAppearance_1(HandleRef h, float a1, float a2) { Put(h, "PlaneTranslationAppearance0", a1); Put(h, "PlaneTranslationAppearance1", a2); }
        public static void HPS_HandlesOperator_SetPlaneTranslationAppearance_2(HandleRef h, float a1) { Put(h, "PlaneTranslationAppearance0", a1); }
        public static void HPS_HandlesOperator_SetPlaneTranslationAppearance_3(HandleRef h) {  }
        public static void HPS_HandlesOperator_SetCADModel(HandleRef h, HandleRef a1) { Put(h, "CADModel0", a1); }
        public static void HPS_HandlesOperator_GetHandlesAppearance(HandleRef h, out float a1, out float a2, out ulong a3) { a1 = Read<float>(h, "HandlesAppearance0"); a2 = Read<float>(h, "HandlesAppearance1"); a3 = Read<ulong>(h, "HandlesAppearance2"); }
        public static void HPS_HandlesOperator_GetRotationHandleAppearance(HandleRef h, out float a1, out float a2, out float a3) { a1 = Read<float>(h, "RotationHandleAppearance0"); a2 = Read<float>(h, "RotationHandleAppearance1"); a3 = Read<float>(h, "RotationHandleAppearance2"); }
        public static void HPS_HandlesOperator_GetPlaneTranslationAppearance(HandleRef h, out float a1, out float a2, out float a3) { a1 = Read<float>(h, "PlaneTranslationAppearance0"); a2 = Read<float>(h, "PlaneTranslationAppearance1"); a3 = Read<float>(h, "PlaneTranslationAppearance2"); }
        public static void HPS_HandlesOperator_SetTrailingGeometry(HandleRef h, bool a1) { Put(h, "TrailingGeometry0", a1); }
        public static bool HPS_HandlesOperator_GetTrailingGeometry(HandleRef h) => Read<bool>(h, "TrailingGeometry0");
        public static IntPtr HPS_HandlesOperator_GetCADModel(HandleRef h) => Native.New(Read<object>(h, "CADModel0"));
        public static void HPS_HandlesOperator_AddHandles(HandleRef h, HandlesOperator.HandleType a1) { }
        public static void HPS_HandlesOperator_RemoveHandles(HandleRef h, HandlesOperator.HandleType a1) { }
        public static void HPS_HandlesOperator_DismissHandles(HandleRef h) { }
        public static void HPS_HandlesOperator_RegisterCacheCallback(Operator.RemoveCacheItemDelegate a0) { }
        public static void HPS_HandlesOperator_RegisterCallbacks(HandleRef h, params Delegate[] a1) { }
        public static IntPtr HPS_HandlesOperator_nondirector_classid() => ClassId("HandlesOperator");

        // HandlesOperator.GeometryTransformedEvent
        public static void HPS_HandlesOperator_GeometryTransformedEvent_segment_key_get(HandleRef h, HandleRef a1) => Take(h, "segment_key", a1);
        public static void HPS_HandlesOperator_GeometryTransformedEvent_segment_key_set(HandleRef h, HandleRef a1) => Put(h, "segment_key", a1);
        public static void HPS_HandlesOperator_GeometryTransformedEvent_transform_get(HandleRef h, HandleRef a1) => Take(h, "transform", a1);
        public static void HPS_HandlesOperator_GeometryTransformedEvent_transform_set(HandleRef h, HandleRef a1) => Put(h, "transform", a1);
        public static void HPS_HandlesOperator_GeometryTransformedEvent_view_get(HandleRef h, HandleRef a1) => Take(h, "view", a1);
        public static void HPS_HandlesOperator_GeometryTransformedEvent_view_set(HandleRef h, HandleRef a1) => Put(h, "view", a1);
        public static void HPS_HandlesOperator_GeometryTransformedEvent_delete(HandleRef h) => Native.Free(h.Handle);
        public static IntPtr HPS_HandlesOperator_GeometryTransformedEvent_GeometryTransformedEvent_0() => New("GeometryTransformedEvent");
        public static IntPtr HPS_HandlesOperator_GeometryTransformedEvent_GeometryTransformedEvent_1(HandleRef h, HandleRef a1, HandleRef a2) => New("GeometryTransformedEvent");
        public static IntPtr HPS_HandlesOperator_GeometryTransformedEvent_GeometryTransformedEvent_2(HandleRef h) => New("GeometryTransformedEvent");
        public static IntPtr HPS_HandlesOperator_GeometryTransformedEvent_GeometryTransformedEvent_3(HandleRef h) => New("GeometryTransformedEvent");
        public static void HPS_HandlesOperator_GeometryTransformedEvent_ClassName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_HandlesOperator_GeometryTransformedEvent_ExplicitClassName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static IntPtr HPS_HandlesOperator_GeometryTransformedEvent_Clone(HandleRef h) => CloneOf(h);
        public static IntPtr HPS_HandlesOperator_GeometryTransformedEvent_ExplicitClone(HandleRef h) => CloneOf(h);
        public static void HPS_HandlesOperator_GeometryTransformedEvent_RegisterCallbacks(HandleRef h, params Delegate[] a1) { }
        public static IntPtr HPS_HandlesOperator_GeometryTransformedEvent_nondirector_classid() => ClassId("HandlesOperator.GeometryTransformedEvent");

        // HighlightAreaOperator
        public static void HPS_HighlightAreaOperator_delete(HandleRef h) => Native.Free(h.Handle);
        public static IntPtr HPS_HighlightAreaOperator_HighlightAreaOperator_0_0(ref MouseButtons a0, ref ModifierKeys a1, bool a2) => New("HighlightAreaOperator");
        public static IntPtr HPS_HighlightAreaOperator_rentalPtrGet(IntPtr a0) => a0;
        public static IntPtr HPS_HighlightAreaOperator_HighlightAreaOperator_0_1(ref MouseButtons a0, bool a1) => New("HighlightAreaOperator");
        public static IntPtr HPS_HighlightAreaOperator_HighlightAreaOperator_0_2(bool a0) => New("HighlightAreaOperator");
        public static IntPtr HPS_HighlightAreaOperator_HighlightAreaOperator_1(HandleRef h, bool a1) => New("HighlightAreaOperator");
        public static void HPS_HighlightAreaOperator_GetName(HandleRef h, out System.IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_HighlightAreaOperator_ExplicitGetName(HandleRef h, out System.IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_HighlightAreaOperator_OnViewAttached(HandleRef h, HandleRef a1) { }
        public static void HPS_HighlightAreaOperator_ExplicitOnViewAttached(HandleRef h, HandleRef a1) { }
        public static bool HPS_HighlightAreaOperator_OnMouseUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_HighlightAreaOperator_ExplicitOnMouseUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_HighlightAreaOperator_OnTouchUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_HighlightAreaOperator_ExplicitOnTouchUp(HandleRef h, HandleRef a1) => false;
        public static void HPS_HighlightAreaOperator_SetHighlightOptions(HandleRef h, HandleRef a1) { Put(h, "HighlightOptions0", a1); }
        public static IntPtr HPS_HighlightAreaOperator_GetHighlightOptions(HandleRef h) => Native.New(Read<object>(h, "HighlightOptions0"));
        public static void HPS_HighlightAreaOperator_RegisterCacheCallback(Operator.RemoveCacheItemDelegate a0) { }
        public static void HPS_HighlightAreaOperator_RegisterCallbacks(HandleRef h, params Delegate[] a1) { }
        public static IntPtr HPS_HighlightAreaOperator_nondirector_classid() => ClassId("HighlightAreaOperator");

        // HighlightOperator
        public static void HPS_HighlightOperator_delete(HandleRef h) => Native.Free(h.Handle);
        public static IntPtr HPS_HighlightOperator_HighlightOperator_0_0(ref MouseButtons a0, ref ModifierKeys a1, bool a2) => New("HighlightOperator");
        public static IntPtr HPS_HighlightOperator_rentalPtrGet(IntPtr a0) => a0;
        public static IntPtr HPS_HighlightOperator_HighlightOperator_0_1(ref MouseButtons a0, bool a1) => New("HighlightOperator");
        public static IntPtr HPS_HighlightOperator_HighlightOperator_0_2(bool a0) => New("HighlightOperator");
        public static IntPtr HPS_HighlightOperator_HighlightOperator_1(HandleRef h, bool a1) => New("HighlightOperator");
        public static void HPS_HighlightOperator_GetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_HighlightOperator_ExplicitGetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static bool HPS_HighlightOperator_OnMouseDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_HighlightOperator_ExplicitOnMouseDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_HighlightOperator_OnTouchDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_HighlightOperator_ExplicitOnTouchDown(HandleRef h, HandleRef a1) => false;
        public static void HPS_HighlightOperator_SetHighlightOptions(HandleRef h, HandleRef a1) { Put(h, "HighlightOptions0", a1); }
        public static IntPtr HPS_HighlightOperator_GetHighlightOptions(HandleRef h) => Native.New(Read<object>(h, "HighlightOptions0"));
        public static void HPS_HighlightOperator_RegisterCacheCallback(Operator.RemoveCacheItemDelegate a0) { }
        public static void HPS_HighlightOperator_RegisterCallbacks(HandleRef h, params Delegate[] a1) { }
        public static IntPtr HPS_HighlightOperator_nondirector_classid() => ClassId("HighlightOperator");

        // MarkupOperator.MarkupInsertedEvent
        public static void HPS_MarkupOperator_MarkupInsertedEvent_markup_key_get(HandleRef h, HandleRef a1) => Take(h, "markup_key", a1);
        public static void HPS_MarkupOperator_MarkupInsertedEvent_markup_key_set(HandleRef h, HandleRef a1) => Put(h, "markup_key", a1);
        public static void HPS_MarkupOperator_MarkupInsertedEvent_view_get(HandleRef h, HandleRef a1) => Take(h, "view", a1);
        public static void HPS_MarkupOperator_MarkupInsertedEvent_view_set(HandleRef h, HandleRef a1) => Put(h, "view", a1);
        public static void HPS_MarkupOperator_MarkupInsertedEvent_delete(HandleRef h) => Native.Free(h.Handle);
        public static IntPtr HPS_MarkupOperator_MarkupInsertedEvent_MarkupInsertedEvent_0() => New("MarkupInsertedEvent");
        public static IntPtr HPS_MarkupOperator_MarkupInsertedEvent_MarkupInsertedEvent_1(HandleRef h, HandleRef a1) => New("MarkupInsertedEvent");
        public static IntPtr HPS_MarkupOperator_MarkupInsertedEvent_MarkupInsertedEvent_2(HandleRef h) => New("MarkupInsertedEvent");
        public static IntPtr HPS_MarkupOperator_MarkupInsertedEvent_MarkupInsertedEvent_3(HandleRef h) => New("MarkupInsertedEvent");
        public static void HPS_MarkupOperator_MarkupInsertedEvent_ClassName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_MarkupOperator_MarkupInsertedEvent_ExplicitClassName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static IntPtr HPS_MarkupOperator_MarkupInsertedEvent_Clone(HandleRef h) => CloneOf(h);
        public static IntPtr HPS_MarkupOperator_MarkupInsertedEvent_ExplicitClone(HandleRef h) => CloneOf(h);
        public static void HPS_MarkupOperator_MarkupInsertedEvent_RegisterCallbacks(HandleRef h, params Delegate[] a1) { }
        public static IntPtr HPS_MarkupOperator_MarkupInsertedEvent_nondirector_classid() => ClassId("MarkupOperator.MarkupInsertedEvent");

        // MarkupOperator
        public static void HPS_MarkupOperator_delete(HandleRef h) => Native.Free(h.Handle);
        public static IntPtr HPS_MarkupOperator_MarkupOperator_0_0(ref MouseButtons a0, ref ModifierKeys a1, bool a2) => New("MarkupOperator");
        public static IntPtr HPS_MarkupOperator_rentalPtrGet(IntPtr a0) => a0;
        public static IntPtr HPS_MarkupOperator_MarkupOperator_0_1(ref MouseButtons a0, bool a1) => New("MarkupOperator");
        public static IntPtr HPS_MarkupOperator_MarkupOperator_0_2(bool a0) => New("MarkupOperator");
        public static IntPtr HPS_MarkupOperator_MarkupOperator_1(HandleRef h, bool a1) => New("MarkupOperator");
        public static void HPS_MarkupOperator_GetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_MarkupOperator_ExplicitGetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_MarkupOperator_OnViewAttached(HandleRef h, HandleRef a1) { }
        public static void HPS_MarkupOperator_ExplicitOnViewAttached(HandleRef h, HandleRef a1) { }
        public static void HPS_MarkupOperator_OnViewDetached(HandleRef h, HandleRef a1) { }
        public static void HPS_MarkupOperator_ExplicitOnViewDetached(HandleRef h, HandleRef a1) { }
        public static bool HPS_MarkupOperator_OnMouseDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MarkupOperator_ExplicitOnMouseDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MarkupOperator_OnMouseUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MarkupOperator_ExplicitOnMouseUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MarkupOperator_OnMouseMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MarkupOperator_ExplicitOnMouseMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MarkupOperator_OnTouchDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MarkupOperator_ExplicitOnTouchDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MarkupOperator_OnTouchUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MarkupOperator_ExplicitOnTouchUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MarkupOperator_OnTouchMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MarkupOperator_ExplicitOnTouchMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MarkupOperator_OnKeyDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MarkupOperator_ExplicitOnKeyDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MarkupOperator_OnTextInput(HandleRef h, string a1) => false;
        public static bool HPS_MarkupOperator_ExplicitOnTextInput(HandleRef h, string a1) => false;
        public static MarkupOperator.MarkupType HPS_MarkupOperator_GetMarkupType(HandleRef h) => Read<MarkupOperator.MarkupType>(h, "MarkupType0");
        public static void HPS_MarkupOperator_SetMarkupType(HandleRef h, MarkupOperator.MarkupType a1) { Put(h, "MarkupType0", a1); }
        public static void HPS_MarkupOperator_GetColor(HandleRef h, out RGBColor a1) { a1 = Read<RGBColor>(h, "Color0"); }
        public static void HPS_MarkupOperator_SetColor(HandleRef h, ref RGBColor a1) { Put(h, "Color0", a1); }
        public static IntPtr HPS_MarkupOperator_GetTextAttributes(HandleRef h) => Native.New(Read<object>(h, "TextAttribute0"));
        public static void HPS_MarkupOperator_SetTextAttribute(HandleRef h, HandleRef a1) { Put(h, "TextAttribute0", a1); }
        public static IntPtr HPS_MarkupOperator_GetLineAttributes(HandleRef h) => Native.New(Read<object>(h, "LineAttribute0"));
        public static void HPS_MarkupOperator_SetLineAttribute(HandleRef h, HandleRef a1) { Put(h, "LineAttribute0", a1); }
        public static IntPtr HPS_MarkupOperator_GetSegmentKey(HandleRef h) => Native.New(Read<object>(h, "SegmentKey0"));
        public static void HPS_MarkupOperator_DeleteMarkups(HandleRef h) { }
        public static bool HPS_MarkupOperator_IsMarkupActive(HandleRef h) => false;
        public static void HPS_MarkupOperator_RegisterCacheCallback(Operator.RemoveCacheItemDelegate a0) { }
        public static void HPS_MarkupOperator_RegisterCallbacks(HandleRef h, params Delegate[] a1) { }
        public static IntPtr HPS_MarkupOperator_nondirector_classid() => ClassId("MarkupOperator");

        // MeasurementOperator
        public static void HPS_MeasurementOperator_delete(HandleRef h) => Native.Free(h.Handle);
        public static IntPtr HPS_MeasurementOperator_MeasurementOperator_0_0(ref MouseButtons a0, ref ModifierKeys a1, bool a2) => New("MeasurementOperator");
        public static IntPtr HPS_MeasurementOperator_rentalPtrGet(IntPtr a0) => a0;
        public static IntPtr HPS_MeasurementOperator_MeasurementOperator_0_1(ref MouseButtons a0, bool a1) => New("MeasurementOperator");
        public static IntPtr HPS_MeasurementOperator_MeasurementOperator_0_2(bool a0) => New("MeasurementOperator");
        public static IntPtr HPS_MeasurementOperator_MeasurementOperator_1(HandleRef h, bool a1) => New("MeasurementOperator");
        public static IntPtr HPS_MeasurementOperator_GetHintSegment(HandleRef h, MeasurementOperator.SelectionHint a1) => Native.New(Read<object>(h, "HintSegment0"));
        public static void HPS_MeasurementOperator_GetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_MeasurementOperator_ExplicitGetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_MeasurementOperator_OnViewAttached(HandleRef h, HandleRef a1) { }
        public static void HPS_MeasurementOperator_ExplicitOnViewAttached(HandleRef h, HandleRef a1) { }
        public static void HPS_MeasurementOperator_OnViewDetached(HandleRef h, HandleRef a1) { }
        public static void HPS_MeasurementOperator_ExplicitOnViewDetached(HandleRef h, HandleRef a1) { }
        public static void HPS_MeasurementOperator_OnModelAttached(HandleRef h) { }
        public static void HPS_MeasurementOperator_ExplicitOnModelAttached(HandleRef h) { }
        public static void HPS_MeasurementOperator_OnModelDetached(HandleRef h) { }
        public static void HPS_MeasurementOperator_ExplicitOnModelDetached(HandleRef h) { }
        public static bool HPS_MeasurementOperator_OnMouseDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MeasurementOperator_ExplicitOnMouseDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MeasurementOperator_OnMouseMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MeasurementOperator_ExplicitOnMouseMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MeasurementOperator_OnMouseUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MeasurementOperator_ExplicitOnMouseUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MeasurementOperator_OnTouchDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MeasurementOperator_ExplicitOnTouchDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MeasurementOperator_OnTouchMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MeasurementOperator_ExplicitOnTouchMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MeasurementOperator_OnTouchUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MeasurementOperator_ExplicitOnTouchUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MeasurementOperator_OnKeyDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MeasurementOperator_ExplicitOnKeyDown(HandleRef h, HandleRef a1) => false;
        public static void HPS_MeasurementOperator_SetMeasurementType(HandleRef h, MeasurementOperator.MeasurementType a1) { Put(h, "MeasurementType0", a1); }
        public static MeasurementOperator.MeasurementType HPS_MeasurementOperator_GetMeasurementType(HandleRef h) => Read<MeasurementOperator.MeasurementType>(h, "MeasurementType0");
        public static void HPS_MeasurementOperator_SetVertexSnapping_0(HandleRef h, bool a1, float a2) { Put(h, "VertexSnapping0", a1); Put(h, "VertexSnapping1", a2); }
        public static void HPS_MeasurementOperator_SetVertexSnapping_1(HandleRef h, bool a1) { Put(h, "VertexSnapping0", a1); }
        public static void HPS_MeasurementOperator_GetVertexSnapping(HandleRef h, out bool a1, out float a2) { a1 = Read<bool>(h, "VertexSnapping0"); a2 = Read<float>(h, "VertexSnapping1"); }
        public static void HPS_MeasurementOperator_SetSelectionHinting(HandleRef h, bool a1) { Put(h, "SelectionHinting0", a1); }
        public static bool HPS_MeasurementOperator_GetSelectionHinting(HandleRef h) => Read<bool>(h, "SelectionHinting0");
        public static void HPS_MeasurementOperator_SetPrecision(HandleRef h, ulong a1) { Put(h, "Precision0", a1); }
        public static ulong HPS_MeasurementOperator_GetPrecision(HandleRef h) => Read<ulong>(h, "Precision0");
        public static void HPS_MeasurementOperator_DeleteAllMeasurements(HandleRef h) { }
        public static void HPS_MeasurementOperator_SetLineMeasurementPosition(HandleRef h, MeasurementOperator.LineMeasurementPosition a1) { Put(h, "LineMeasurementPosition0", a1); }
        public static MeasurementOperator.LineMeasurementPosition HPS_MeasurementOperator_GetLineMeasurementPosition(HandleRef h) => Read<MeasurementOperator.LineMeasurementPosition>(h, "LineMeasurementPosition0");
        public static void HPS_MeasurementOperator_SetDistanceMeasurementReference(HandleRef h, MeasurementOperator.DistanceMeasurementReference a1) { Put(h, "DistanceMeasurementReference0", a1); }
        public static MeasurementOperator.DistanceMeasurementReference HPS_MeasurementOperator_GetDistanceMeasurementReference(HandleRef h) => Read<MeasurementOperator.DistanceMeasurementReference>(h, "DistanceMeasurementReference0");
        public static void HPS_MeasurementOperator_RegisterCacheCallback(Operator.RemoveCacheItemDelegate a0) { }
        public static void HPS_MeasurementOperator_RegisterCallbacks(HandleRef h, params Delegate[] a1) { }
        public static IntPtr HPS_MeasurementOperator_nondirector_classid() => ClassId("MeasurementOperator");

        // MeasurementOperator.MeasurementEvent
        public static void HPS_MeasurementOperator_MeasurementEvent_segment_key_set(HandleRef h, HandleRef a1) => Put(h, "segment_key", a1);
        public static void HPS_MeasurementOperator_MeasurementEvent_segment_key_get(HandleRef h, HandleRef a1) => Take(h, "segment_key", a1);
        public static void HPS_MeasurementOperator_MeasurementEvent_measurement_type_set(HandleRef h, MeasurementOperator.MeasurementType a1) => Put(h, "measurement_type", a1);
        public static MeasurementOperator.MeasurementType HPS_MeasurementOperator_MeasurementEvent_measurement_type_get(HandleRef h) => Read<MeasurementOperator.MeasurementType>(h, "measurement_type");
        public static void HPS_MeasurementOperator_MeasurementEvent_measurement_value_set(HandleRef h, float a1) => Put(h, "measurement_value", a1);
        public static float HPS_MeasurementOperator_MeasurementEvent_measurement_value_get(HandleRef h) => Read<float>(h, "measurement_value");
        public static void HPS_MeasurementOperator_MeasurementEvent_view_set(HandleRef h, HandleRef a1) => Put(h, "view", a1);
        public static void HPS_MeasurementOperator_MeasurementEvent_view_get(HandleRef h, HandleRef a1) => Take(h, "view", a1);
        public static void HPS_MeasurementOperator_MeasurementEvent_delete(HandleRef h) => Native.Free(h.Handle);
        public static IntPtr HPS_MeasurementOperator_MeasurementEvent_MeasurementEvent_0() => New("MeasurementEvent");
        public static IntPtr HPS_MeasurementOperator_MeasurementEvent_MeasurementEvent_1(HandleRef h, HandleRef a1, MeasurementOperator.MeasurementType a2, float a3) => New("MeasurementEvent");
        public static IntPtr HPS_MeasurementOperator_MeasurementEvent_MeasurementEvent_2(HandleRef h) => New("MeasurementEvent");
        public static IntPtr HPS_MeasurementOperator_MeasurementEvent_MeasurementEvent_3(HandleRef h) => New("MeasurementEvent");
        public static void HPS_MeasurementOperator_MeasurementEvent_ClassName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_MeasurementOperator_MeasurementEvent_ExplicitClassName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static IntPtr HPS_MeasurementOperator_MeasurementEvent_Clone(HandleRef h) => CloneOf(h);
        public static IntPtr HPS_MeasurementOperator_MeasurementEvent_ExplicitClone(HandleRef h) => CloneOf(h);
        public static void HPS_MeasurementOperator_MeasurementEvent_RegisterCallbacks(HandleRef h, params Delegate[] a1) { }
        public static IntPtr HPS_MeasurementOperator_MeasurementEvent_nondirector_classid() => ClassId("MeasurementOperator.MeasurementEvent");

        // MouseWheelOperator
        public static void HPS_MouseWheelOperator_delete(HandleRef h) => Native.Free(h.Handle);
        public static IntPtr HPS_MouseWheelOperator_MouseWheelOperator_0_0(MouseWheelOperator.ZoomType a0, ref ModifierKeys a1, bool a2) => New("MouseWheelOperator");
        public static IntPtr HPS_MouseWheelOperator_rentalPtrGet(IntPtr a0) => a0;
        public static IntPtr HPS_MouseWheelOperator_MouseWheelOperator_0_1(MouseWheelOperator.ZoomType a0, bool a1) => New("MouseWheelOperator");
        public static IntPtr HPS_MouseWheelOperator_MouseWheelOperator_0_2(bool a0) => New("MouseWheelOperator");
        public static IntPtr HPS_MouseWheelOperator_MouseWheelOperator_1(HandleRef h, bool a1) => New("MouseWheelOperator");
        public static void HPS_MouseWheelOperator_GetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_MouseWheelOperator_ExplicitGetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_MouseWheelOperator_UpdateZoomLimit(HandleRef h) { }
        public static bool HPS_MouseWheelOperator_OnMouseWheel(HandleRef h, HandleRef a1) => false;
        public static bool HPS_MouseWheelOperator_ExplicitOnMouseWheel(HandleRef h, HandleRef a1) => false;
        public static void HPS_MouseWheelOperator_OnModelAttached(HandleRef h) { }
        public static void HPS_MouseWheelOperator_ExplicitOnModelAttached(HandleRef h) { }
        public static void HPS_MouseWheelOperator_OnViewAttached(HandleRef h, HandleRef a1) { }
        public static void HPS_MouseWheelOperator_ExplicitOnViewAttached(HandleRef h, HandleRef a1) { }
        public static void HPS_MouseWheelOperator_RegisterCacheCallback(Operator.RemoveCacheItemDelegate a0) { }
        public static void HPS_MouseWheelOperator_RegisterCallbacks(HandleRef h, params Delegate[] a1) { }
        public static IntPtr HPS_MouseWheelOperator_nondirector_classid() => ClassId("MouseWheelOperator");

        // PanOperator
        public static void HPS_PanOperator_GetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_PanOperator_ExplicitGetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static bool HPS_PanOperator_OnMouseDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_PanOperator_ExplicitOnMouseDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_PanOperator_OnMouseUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_PanOperator_ExplicitOnMouseUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_PanOperator_OnMouseMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_PanOperator_ExplicitOnMouseMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_PanOperator_OnTouchDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_PanOperator_ExplicitOnTouchDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_PanOperator_OnTouchUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_PanOperator_ExplicitOnTouchUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_PanOperator_OnTouchMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_PanOperator_ExplicitOnTouchMove(HandleRef h, HandleRef a1) => false;
        public static void HPS_PanOperator_RegisterCacheCallback(Operator.RemoveCacheItemDelegate a0) { }
        public static void HPS_PanOperator_RegisterCallbacks(HandleRef h, params Delegate[] a1) { }
        public static void HPS_PanOperator_delete(HandleRef h) => Native.Free(h.Handle);
        public static IntPtr HPS_PanOperator_PanOperator_0_0(ref MouseButtons a0, ref ModifierKeys a1, bool a2) => New("PanOperator");
        public static IntPtr HPS_PanOperator_rentalPtrGet(IntPtr a0) => a0;
        public static IntPtr HPS_PanOperator_PanOperator_0_1(ref MouseButtons a0, bool a1) => New("PanOperator");
        public static IntPtr HPS_PanOperator_PanOperator_0_2(bool a0) => New("PanOperator");
        public static IntPtr HPS_PanOperator_PanOperator_1(HandleRef h, bool a1) => New("PanOperator");
        public static IntPtr HPS_PanOperator_nondirector_classid() => ClassId("PanOperator");

        // ZoomOperator
        public static void HPS_ZoomOperator_delete(HandleRef h) => Native.Free(h.Handle);
        public static IntPtr HPS_ZoomOperator_ZoomOperator_0_0(ref MouseButtons a0, ref ModifierKeys a1, bool a2) => New("ZoomOperator");
        public static IntPtr HPS_ZoomOperator_rentalPtrGet(IntPtr a0) => a0;
        public static IntPtr HPS_ZoomOperator_ZoomOperator_0_1(ref MouseButtons a0, bool a1) => New("ZoomOperator");
        public static IntPtr HPS_ZoomOperator_ZoomOperator_0_2(bool a0) => New("ZoomOperator");
        public static IntPtr HPS_ZoomOperator_ZoomOperator_1(HandleRef h, bool a1) => New("ZoomOperator");
        public static void HPS_ZoomOperator_GetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_ZoomOperator_ExplicitGetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static bool HPS_ZoomOperator_OnMouseDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_ZoomOperator_ExplicitOnMouseDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_ZoomOperator_OnMouseUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_ZoomOperator_ExplicitOnMouseUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_ZoomOperator_OnMouseMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_ZoomOperator_ExplicitOnMouseMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_ZoomOperator_OnTouchDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_ZoomOperator_ExplicitOnTouchDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_ZoomOperator_OnTouchMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_ZoomOperator_ExplicitOnTouchMove(HandleRef h, HandleRef a1) => false;
        public static void HPS_ZoomOperator_RegisterCacheCallback(Operator.RemoveCacheItemDelegate a0) { }
        public static void HPS_ZoomOperator_RegisterCallbacks(HandleRef h, params Delegate[] a1) { }
        public static IntPtr HPS_ZoomOperator_nondirector_classid() => ClassId("ZoomOperator");

        // SelectAreaOperator
        public static void HPS_SelectAreaOperator_delete(HandleRef h) => Native.Free(h.Handle);
        public static IntPtr HPS_SelectAreaOperator_SelectAreaOperator_0_0(ref MouseButtons a0, ref ModifierKeys a1, bool a2) => New("SelectAreaOperator");
        public static IntPtr HPS_SelectAreaOperator_rentalPtrGet(IntPtr a0) => a0;
        public static IntPtr HPS_SelectAreaOperator_SelectAreaOperator_0_1(ref MouseButtons a0, bool a1) => New("SelectAreaOperator");
        public static IntPtr HPS_SelectAreaOperator_SelectAreaOperator_0_2(bool a0) => New("SelectAreaOperator");
        public static IntPtr HPS_SelectAreaOperator_SelectAreaOperator_1(HandleRef h, bool a1) => New("SelectAreaOperator");
        public static void HPS_SelectAreaOperator_GetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_SelectAreaOperator_ExplicitGetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_SelectAreaOperator_OnViewAttached(HandleRef h, HandleRef a1) { }
        public static void HPS_SelectAreaOperator_ExplicitOnViewAttached(HandleRef h, HandleRef a1) { }
        public static bool HPS_SelectAreaOperator_OnMouseUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SelectAreaOperator_ExplicitOnMouseUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SelectAreaOperator_OnTouchUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SelectAreaOperator_ExplicitOnTouchUp(HandleRef h, HandleRef a1) => false;
        public static IntPtr HPS_SelectAreaOperator_GetActiveSelection(HandleRef h) => Native.New(Read<object>(h, "ActiveSelection0"));
        public static void HPS_SelectAreaOperator_SetSelectionOptions(HandleRef h, HandleRef a1) { Put(h, "SelectionOptions0", a1); }
        public static IntPtr HPS_SelectAreaOperator_GetSelectionOptions(HandleRef h) => Native.New(Read<object>(h, "SelectionOptions0"));
        public static void HPS_SelectAreaOperator_RegisterCacheCallback(Operator.RemoveCacheItemDelegate a0) { }
        public static void HPS_SelectAreaOperator_RegisterCallbacks(HandleRef h, params Delegate[] a1) { }
        public static IntPtr HPS_SelectAreaOperator_nondirector_classid() => ClassId("SelectAreaOperator");

        // SelectOperator
        public static void HPS_SelectOperator_delete(HandleRef h) => Native.Free(h.Handle);
        public static IntPtr HPS_SelectOperator_SelectOperator_0_0(ref MouseButtons a0, ref ModifierKeys a1, bool a2) => New("SelectOperator");
        public static IntPtr HPS_SelectOperator_rentalPtrGet(IntPtr a0) => a0;
        public static IntPtr HPS_SelectOperator_SelectOperator_0_1(ref MouseButtons a0, bool a1) => New("SelectOperator");
        public static IntPtr HPS_SelectOperator_SelectOperator_0_2(bool a0) => New("SelectOperator");
        public static IntPtr HPS_SelectOperator_SelectOperator_1(HandleRef h, bool a1) => New("SelectOperator");
        public static void HPS_SelectOperator_GetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_SelectOperator_ExplicitGetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static bool HPS_SelectOperator_OnMouseDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SelectOperator_ExplicitOnMouseDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SelectOperator_OnTouchDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SelectOperator_ExplicitOnTouchDown(HandleRef h, HandleRef a1) => false;
        public static IntPtr HPS_SelectOperator_GetActiveSelection(HandleRef h) => Native.New(Read<object>(h, "ActiveSelection0"));
        public static void HPS_SelectOperator_SetSelectionOptions(HandleRef h, HandleRef a1) { Put(h, "SelectionOptions0", a1); }
        public static IntPtr HPS_SelectOperator_GetSelectionOptions(HandleRef h) => Native.New(Read<object>(h, "SelectionOptions0"));
        public static void HPS_SelectOperator_RegisterCacheCallback(Operator.RemoveCacheItemDelegate a0) { }
        public static void HPS_SelectOperator_RegisterCallbacks(HandleRef h, params Delegate[] a1) { }
        public static IntPtr HPS_SelectOperator_nondirector_classid() => ClassId("SelectOperator");

        // SimpleWalkOperator
        public static void HPS_SimpleWalkOperator_delete(HandleRef h) => Native.Free(h.Handle);
        public static IntPtr HPS_SimpleWalkOperator_SimpleWalkOperator_0_0(ref MouseButtons a0, ref ModifierKeys a1, bool a2) => New("SimpleWalkOperator");
        public static IntPtr HPS_SimpleWalkOperator_rentalPtrGet(IntPtr a0) => a0;
        public static IntPtr HPS_SimpleWalkOperator_SimpleWalkOperator_0_1(ref MouseButtons a0, bool a1) => New("SimpleWalkOperator");
        public static IntPtr HPS_SimpleWalkOperator_SimpleWalkOperator_0_2(bool a0) => New("SimpleWalkOperator");
        public static IntPtr HPS_SimpleWalkOperator_SimpleWalkOperator_1(HandleRef h, bool a1) => New("SimpleWalkOperator");
        public static void HPS_SimpleWalkOperator_GetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_SimpleWalkOperator_ExplicitGetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_SimpleWalkOperator_OnModelAttached(HandleRef h) { }
        public static void HPS_SimpleWalkOperator_ExplicitOnModelAttached(HandleRef h) { }
        public static void HPS_SimpleWalkOperator_OnViewAttached(HandleRef h, HandleRef a1) { }
        public static void HPS_SimpleWalkOperator_ExplicitOnViewAttached(HandleRef h, HandleRef a1) { }
        public static bool HPS_SimpleWalkOperator_OnKeyDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_ExplicitOnKeyDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_OnKeyUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_ExplicitOnKeyUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_OnMouseWheel(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_ExplicitOnMouseWheel(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_OnMouseDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_ExplicitOnMouseDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_OnMouseMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_ExplicitOnMouseMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_OnMouseUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_ExplicitOnMouseUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_OnMouseEnter(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_ExplicitOnMouseEnter(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_OnMouseLeave(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_ExplicitOnMouseLeave(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_OnTouchDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_ExplicitOnTouchDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_OnTouchMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_ExplicitOnTouchMove(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_OnTouchUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_ExplicitOnTouchUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_OnTimerTick(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_ExplicitOnTimerTick(HandleRef h, HandleRef a1) => false;
        public static void HPS_SimpleWalkOperator_SetKeyboardShiftKey(HandleRef h, bool a1) { Put(h, "KeyboardShiftKey0", a1); }
        public static void HPS_SimpleWalkOperator_SetKeyboardControlKey(HandleRef h, bool a1) { Put(h, "KeyboardControlKey0", a1); }
        public static void HPS_SimpleWalkOperator_SetEnableMiddleMouseButtonDolly(HandleRef h, bool a1) { Put(h, "EnableMiddleMouseButtonDolly0", a1); }
        public static bool HPS_SimpleWalkOperator_GetEnableMiddleMouseButtonDolly(HandleRef h) => Read<bool>(h, "EnableMiddleMouseButtonDolly0");
        public static bool HPS_SimpleWalkOperator_IsMouseTriggered(HandleRef h, HandleRef a1) => false;
        public static bool HPS_SimpleWalkOperator_ExplicitIsMouseTriggered(HandleRef h, HandleRef a1) => false;
        public static void HPS_SimpleWalkOperator_RegisterCacheCallback(Operator.RemoveCacheItemDelegate a0) { }
        public static void HPS_SimpleWalkOperator_RegisterCallbacks(HandleRef h, params Delegate[] a1) { }
        public static IntPtr HPS_SimpleWalkOperator_nondirector_classid() => ClassId("SimpleWalkOperator");

        // WalkOperator
        public static void HPS_WalkOperator_delete(HandleRef h) => Native.Free(h.Handle);
        public static IntPtr HPS_WalkOperator_WalkOperator_0_0(ref MouseButtons a0, ref ModifierKeys a1, bool a2) => New("WalkOperator");
        public static IntPtr HPS_WalkOperator_rentalPtrGet(IntPtr a0) => a0;
        public static IntPtr HPS_WalkOperator_WalkOperator_0_1(ref MouseButtons a0, bool a1) => New("WalkOperator");
        public static IntPtr HPS_WalkOperator_WalkOperator_0_2(bool a0) => New("WalkOperator");
        public static IntPtr HPS_WalkOperator_WalkOperator_1(HandleRef h, bool a1) => New("WalkOperator");
        public static void HPS_WalkOperator_GetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_WalkOperator_ExplicitGetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_WalkOperator_OnModelAttached(HandleRef h) { }
        public static void HPS_WalkOperator_ExplicitOnModelAttached(HandleRef h) { }
        public static void HPS_WalkOperator_OnViewAttached(HandleRef h, HandleRef a1) { }
        public static void HPS_WalkOperator_ExplicitOnViewAttached(HandleRef h, HandleRef a1) { }
        public static bool HPS_WalkOperator_OnTimerTick(HandleRef h, HandleRef a1) => false;
        public static bool HPS_WalkOperator_ExplicitOnTimerTick(HandleRef h, HandleRef a1) => false;
        public static void HPS_WalkOperator_SetGroundPlane(HandleRef h, ref Plane a1) { Put(h, "GroundPlane0", a1); }
        public static void HPS_WalkOperator_GetGroundPlane(HandleRef h, out Plane a1) { a1 = Read<Plane>(h, "GroundPlane0"); }
        public static void HPS_WalkOperator_SetWalkerHeight(HandleRef h, float a1) { Put(h, "WalkerHeight0", a1); }
        public static float HPS_WalkOperator_GetWalkerHeight(HandleRef h) => Read<float>(h, "WalkerHeight0");
        public static WalkOperator.Axis HPS_WalkOperator_GetPrimaryAxis(ref Vector a0)
        {
            float ax = Math.Abs(a0.x), ay = Math.Abs(a0.y), az = Math.Abs(a0.z);
            if (ax >= ay && ax >= az) return a0.x >= 0 ? WalkOperator.Axis.X : WalkOperator.Axis.Negative_X;
            if (ay >= az) return a0.y >= 0 ? WalkOperator.Axis.Y : WalkOperator.Axis.Negative_Y;
            return a0.z >= 0 ? WalkOperator.Axis.Z : WalkOperator.Axis.Negative_Z;
        }
        public static WalkOperator.Axis HPS_WalkOperator_GetPrimaryUpAxis(HandleRef h) => Obj(h).Values.TryGetValue("PrimaryUpAxis0", out var v) ? (WalkOperator.Axis)v : WalkOperator.Axis.Y;
        public static WalkOperator.Axis HPS_WalkOperator_UpdatePrimaryUpAxis(HandleRef h, ref Vector a1) { var axis = HPS_WalkOperator_GetPrimaryAxis(ref a1); Put(h, "PrimaryUpAxis0", axis); return axis; }
        public static void HPS_WalkOperator_RegisterCacheCallback(Operator.RemoveCacheItemDelegate a0) { }
        public static void HPS_WalkOperator_RegisterCallbacks(HandleRef h, params Delegate[] a1) { }
        public static IntPtr HPS_WalkOperator_nondirector_classid() => ClassId("WalkOperator");

        // ZoomBoxOperator
        public static void HPS_ZoomBoxOperator_delete(HandleRef h) => Native.Free(h.Handle);
        public static IntPtr HPS_ZoomBoxOperator_ZoomBoxOperator_0_0(ref MouseButtons a0, ref ModifierKeys a1, bool a2) => New("ZoomBoxOperator");
        public static IntPtr HPS_ZoomBoxOperator_rentalPtrGet(IntPtr a0) => a0;
        public static IntPtr HPS_ZoomBoxOperator_ZoomBoxOperator_0_1(ref MouseButtons a0, bool a1) => New("ZoomBoxOperator");
        public static IntPtr HPS_ZoomBoxOperator_ZoomBoxOperator_0_2(bool a0) => New("ZoomBoxOperator");
        public static IntPtr HPS_ZoomBoxOperator_ZoomBoxOperator_1(HandleRef h, bool a1) => New("ZoomBoxOperator");
        public static void HPS_ZoomBoxOperator_GetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_ZoomBoxOperator_ExplicitGetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static bool HPS_ZoomBoxOperator_OnMouseUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_ZoomBoxOperator_ExplicitOnMouseUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_ZoomBoxOperator_OnTouchUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_ZoomBoxOperator_ExplicitOnTouchUp(HandleRef h, HandleRef a1) => false;
        public static void HPS_ZoomBoxOperator_RegisterCacheCallback(Operator.RemoveCacheItemDelegate a0) { }
        public static void HPS_ZoomBoxOperator_RegisterCallbacks(HandleRef h, params Delegate[] a1) { }
        public static IntPtr HPS_ZoomBoxOperator_nondirector_classid() => ClassId("ZoomBoxOperator");

        // ZoomFitTouchOperator
        public static void HPS_ZoomFitTouchOperator_delete(HandleRef h) => Native.Free(h.Handle);
        public static IntPtr HPS_ZoomFitTouchOperator_ZoomFitTouchOperator_0(bool a0) => New("ZoomFitTouchOperator");
        public static IntPtr HPS_ZoomFitTouchOperator_rentalPtrGet(IntPtr a0) => a0;
        public static IntPtr HPS_ZoomFitTouchOperator_ZoomFitTouchOperator_1(HandleRef h, bool a1) => New("ZoomFitTouchOperator");
        public static void HPS_ZoomFitTouchOperator_GetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static void HPS_ZoomFitTouchOperator_ExplicitGetName(HandleRef h, out IntPtr a1) => a1 = Native.New(Obj(h).Name);
        public static bool HPS_ZoomFitTouchOperator_OnTouchDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_ZoomFitTouchOperator_ExplicitOnTouchDown(HandleRef h, HandleRef a1) => false;
        public static bool HPS_ZoomFitTouchOperator_OnTouchUp(HandleRef h, HandleRef a1) => false;
        public static bool HPS_ZoomFitTouchOperator_ExplicitOnTouchUp(HandleRef h, HandleRef a1) => false;
        public static void HPS_ZoomFitTouchOperator_RegisterCacheCallback(Operator.RemoveCacheItemDelegate a0) { }
        public static void HPS_ZoomFitTouchOperator_RegisterCallbacks(HandleRef h, params Delegate[] a1) { }
        public static IntPtr HPS_ZoomFitTouchOperator_nondirector_classid() => ClassId("ZoomFitTouchOperator");
    }
}
