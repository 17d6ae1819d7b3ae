// Stand-in for the HOOPS Visualize renderer (HPS): input events and states (mouse, keyboard, touch, timer).
// They hold what they are built with; a window's event dispatcher hands mouse and keyboard events to the
// operators of its canvas's views (Canvas.HandOn in App.cs).
using System;
using System.Collections.Generic;
using System.Linq;

namespace HPS
{
    public partial class MouseButtons : Object
    {
        private const int L = 1, R = 2, M = 4, XB1 = 8, XB2 = 16;
        internal int bits;
        public MouseButtons() : base(IntPtr.Zero, false) { }
        private MouseButtons(int b) : this() { bits = b; }
        public static MouseButtons ButtonLeft() => new MouseButtons(L);
        public static MouseButtons ButtonRight() => new MouseButtons(R);
        public static MouseButtons ButtonMiddle() => new MouseButtons(M);
        public bool None() => bits == 0;
        public bool Left() => (bits & L) != 0;
        public bool Right() => (bits & R) != 0;
        public bool Middle() => (bits & M) != 0;
        public MouseButtons Left(bool s) { bits = s ? bits | L : bits & ~L; return this; }
        public MouseButtons Right(bool s) { bits = s ? bits | R : bits & ~R; return this; }
        public MouseButtons Middle(bool s) { bits = s ? bits | M : bits & ~M; return this; }
        public MouseButtons X1(bool s) { bits = s ? bits | XB1 : bits & ~XB1; return this; }
        public MouseButtons X2(bool s) { bits = s ? bits | XB2 : bits & ~XB2; return this; }
        internal bool Contains(MouseButtons b) => b == null || (bits & b.bits) == b.bits;
        public bool Equals(MouseButtons b) => b is object && b.bits == bits;
        public override bool Equals(object o) => o is MouseButtons b && b.bits == bits;
        public override int GetHashCode() => bits;
        public static bool operator ==(MouseButtons a, MouseButtons b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(MouseButtons a, MouseButtons b) => !(a == b);
        internal override void CopyFrom(Object other) { if (other is MouseButtons b) bits = b.bits; }
    }

    public partial class ModifierKeys : Object
    {
        private const int S = 1, C = 2, A = 4, Caps = 16;
        internal int bits;
        public ModifierKeys() : base(IntPtr.Zero, false) { }
        private ModifierKeys(int b) : this() { bits = b; }
        public static ModifierKeys KeyShift() => new ModifierKeys(S);
        public bool Shift() => (bits & S) != 0;
        public bool Control() => (bits & C) != 0;
        public bool Alt() => (bits & A) != 0;
        public bool CapsLock() => (bits & Caps) != 0;
        public ModifierKeys Shift(bool s) { bits = s ? bits | S : bits & ~S; return this; }
        public ModifierKeys Control(bool s) { bits = s ? bits | C : bits & ~C; return this; }
        public ModifierKeys Alt(bool s) { bits = s ? bits | A : bits & ~A; return this; }
        public ModifierKeys CapsLock(bool s) { bits = s ? bits | Caps : bits & ~Caps; return this; }
        public bool Equals(ModifierKeys b) => b is object && b.bits == bits;
        public override bool Equals(object o) => o is ModifierKeys b && b.bits == bits;
        public override int GetHashCode() => bits;
        public static bool operator ==(ModifierKeys a, ModifierKeys b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ModifierKeys a, ModifierKeys b) => !(a == b);
        internal override void CopyFrom(Object other) { if (other is ModifierKeys b) bits = b.bits; }
    }

    public enum KeyboardCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Shift = 16, Control = 17, Alt = 18, Pause = 19,
        CapsLock = 20, Escape = 27, Space = 32, PageUp = 33, PageDown = 34, End = 35, Home = 36, Left = 37, Up = 38,
        Right = 39, Down = 40, Insert = 45, Delete = 46,
        Zero = 48, One, Two, Three, Four, Five, Six, Seven, Eight, Nine,
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Numpad0 = 96, Numpad1, Numpad2, Numpad3, Numpad4, Numpad5, Numpad6, Numpad7, Numpad8, Numpad9,
        F1 = 112, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        KeyV = V, KeyVL = 118
    }

    /// <summary>Base of input events (mouse, keyboard, touch) carrying their modifier keys and time stamp.</summary>
    public partial class InputEvent : Event
    {
        public ModifierKeys ModifierKeyState = new ModifierKeys();
        public InputEvent() : base(IntPtr.Zero, false) { }
        public ulong TimeStamp = (ulong)Environment.TickCount;
        public ulong GetTimeStamp() => TimeStamp;
    }

    public partial class MouseEvent : InputEvent
    {
        public enum Action { None, ButtonUp, ButtonDown, Move, Scroll, Enter, Leave }
        public Action CurrentAction;
        public MouseButtons CurrentButton = new MouseButtons();
        public WindowPoint Location;
        public float WheelDelta;
        public ulong ClickCount;
        public MouseEvent() { }
        public MouseEvent(Action in_action, WindowPoint in_location, MouseButtons in_button, ModifierKeys in_modifier, ulong in_click_count)
        { CurrentAction = in_action; Location = in_location; CurrentButton = in_button ?? new MouseButtons(); ModifierKeyState = in_modifier ?? new ModifierKeys(); ClickCount = in_click_count; }
        public MouseEvent(Action in_action, WindowPoint in_location, MouseButtons in_button, ModifierKeys in_modifier) : this(in_action, in_location, in_button, in_modifier, 1) { }
        public MouseEvent(Action in_action, float in_wheel_delta, WindowPoint in_location, ModifierKeys in_modifier, ulong in_click_count)
            : this(in_action, in_location, new MouseButtons(), in_modifier, in_click_count) { WheelDelta = in_wheel_delta; }
        public MouseEvent(Action in_action, float in_wheel_delta, WindowPoint in_location, ModifierKeys in_modifier) : this(in_action, in_wheel_delta, in_location, in_modifier, 0) { }
        public override Event Clone() => (MouseEvent)MemberwiseClone();
    }

    public partial class KeyboardEvent : InputEvent
    {
        public enum Action { None, KeyDown, KeyUp }
        public Action CurrentAction;
        public KeyboardCode[] KeyboardCodes = new KeyboardCode[0];
        public KeyboardEvent() { }
        public KeyboardEvent(Action in_action, KeyboardCode[] in_keyboardcodes, ModifierKeys in_modifiers)
        { CurrentAction = in_action; KeyboardCodes = in_keyboardcodes ?? new KeyboardCode[0]; ModifierKeyState = in_modifiers ?? new ModifierKeys(); }
        public override Event Clone() => (KeyboardEvent)MemberwiseClone();
    }

    public partial class TouchEvent : InputEvent
    {
        public TouchEvent() { }
        public override Event Clone() => (TouchEvent)MemberwiseClone();
    }

    public partial class TimerTickEvent : Event
    {
        public TimerTickEvent() : base(IntPtr.Zero, false) { }
        public TimerTickEvent(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }

    /// <summary>Base of the input states an operator receives: the active event and the window it came from.</summary>
    public partial class InputState : Object
    {
        internal ModifierKeys modifiers = new ModifierKeys();
        internal WindowKey source;
        internal ulong timeStamp;
        public InputState() : base(IntPtr.Zero, false) { }
        public InputState(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public ModifierKeys GetModifierKeys() => modifiers;
        public void SetEventSource(WindowKey in_which) { source = in_which; }
    }

    public partial class MouseState : InputState
    {
        private MouseEvent active = new MouseEvent();
        private MouseButtons buttons = new MouseButtons();
        private WindowPoint location;
        public MouseState() { }
        public MouseState(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public MouseEvent GetActiveEvent() => active;
        public void SetActiveEvent(MouseEvent in_event) { active = in_event ?? new MouseEvent(); location = active.Location; modifiers = active.ModifierKeyState; timeStamp = active.TimeStamp; }
        public MouseButtons GetButtons() => buttons;
        public void SetButtons(MouseButtons in_buttons) { buttons = in_buttons ?? new MouseButtons(); }
        public WindowPoint GetLocation() => location;
        public bool HasAll(MouseButtons in_mouse_trigger, ModifierKeys in_modifier_trigger) => buttons.Contains(in_mouse_trigger) && (in_modifier_trigger == null || (modifiers.bits & in_modifier_trigger.bits) == in_modifier_trigger.bits);
        public void Set(MouseState in_that) { active = in_that.active; buttons = in_that.buttons; location = in_that.location; modifiers = in_that.modifiers; source = in_that.source; timeStamp = in_that.timeStamp; }
        internal override void CopyFrom(Object other) { if (other is MouseState m) Set(m); }
    }

    public partial class KeyboardState : InputState
    {
        private KeyboardEvent active = new KeyboardEvent();
        private readonly HashSet<KeyboardCode> down = new HashSet<KeyboardCode>();
        public KeyboardState() { }
        public KeyboardState(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
        public KeyboardEvent GetActiveEvent() => active;
        public void SetActiveEvent(KeyboardEvent in_event)
        {
            active = in_event ?? new KeyboardEvent();
            modifiers = active.ModifierKeyState;
            timeStamp = active.TimeStamp;
            foreach (var c in active.KeyboardCodes) { if (active.CurrentAction == KeyboardEvent.Action.KeyUp) down.Remove(c); else down.Add(c); }
        }
        public bool GetKeyState(KeyboardCode in_key_code) => down.Contains(in_key_code);
        public KeyboardCode[] GetKeyboardCodes() => down.ToArray();
        public ulong GetKeyboardCodeCount() => (ulong)down.Count;
    }

    public partial class TouchState : InputState
    {
        public TouchState() { }
        public TouchState(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }
}
