/*
 * Adds attached behaviours to WPF text boxes: digits-only input, selecting all text when focus
 * arrives, taking focus on becoming visible, and ending an edit when the user clicks outside the
 * box. Each property-changed callback subscribes or unsubscribes the matching event handlers on
 * the element. Cancel-on-click-outside works across the whole process. Focusing a registered box
 * records it in the shared _editTextBox field and installs one low-level mouse hook. The hook
 * callback sets IsEditing to false on the nearest IEditable data context and then removes the
 * hook. Only one box is tracked at a time, and the hook and that record are cleared together.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;

using SpinFire.Controls.TreeListView;
using SpinFire.Controls.PInvoke.Functions;
using SpinFire.Controls.SafeHandles;

using Xceed.Wpf.Toolkit.Core.Utilities;

using static SpinFire.Controls.PInvoke.NativeMethods;

namespace SpinFire.Controls.Utilities
{
    public static class TextBoxUtilities
    {
        private static TextBox _editTextBox = null;
        /// <summary>
        /// At most one hook exists at a time; null means none is installed, and SetMouseHook
        /// installs a new one only while this is null.
        /// </summary>
        private static HookSafeHandle _hook = null;
        private static WindowHookProc _hookCallback = null;

        #region Setters

            /// <summary>
            /// Turning this on hooks text input, key down and paste on a TextBox; elements of other
            /// types are ignored.
            /// </summary>
            public static readonly DependencyProperty OnlyDigitsProperty =
                DependencyProperty.RegisterAttached(
                "OnlyDigits",
                typeof(bool),
                typeof(TextBoxUtilities),
                new FrameworkPropertyMetadata(false, OnlyDigitsChanged));

            public static void SetOnlyDigits(DependencyObject dependencyObject, bool value)
            {
                dependencyObject?.SetValue(OnlyDigitsProperty, value);
            }

            public static bool GetOnlyDigits(DependencyObject dependencyObject)
            {
                return (bool)dependencyObject.GetValue(OnlyDigitsProperty);
            }

            public static readonly DependencyProperty HighlightTextOnFocusProperty =
                DependencyProperty.RegisterAttached(
                "HighlightTextOnFocus",
                typeof(bool),
                typeof(TextBoxUtilities),
                new PropertyMetadata(false, OnHighlightTextOnFocusChanged));

            [AttachedPropertyBrowsableForChildren(IncludeDescendants = false)]
            [AttachedPropertyBrowsableForType(typeof(TextBox))]
            public static void SetCancelEditingOnClickOutsideControl(DependencyObject obj, bool value) 
            {
                obj.SetValue(CancelEditingOnClickOutsideControlProperty, value);
            }

            [AttachedPropertyBrowsableForChildren(IncludeDescendants = false)]
            [AttachedPropertyBrowsableForType(typeof(TextBox))]
            public static bool GetHighlightTextOnFocus(DependencyObject obj)
            {
                return (bool)obj.GetValue(HighlightTextOnFocusProperty);
            }

            public static void SetHighlightTextOnFocus(DependencyObject obj, bool value)
            {
                obj.SetValue(HighlightTextOnFocusProperty, value);
            }

            [AttachedPropertyBrowsableForChildren(IncludeDescendants = false)]
            [AttachedPropertyBrowsableForType(typeof(TextBox))]
            public static bool GetFocusOnVisible(DependencyObject obj)
            {
                return (bool)obj.GetValue(FocusOnVisibleProperty);
            }

            public static void SetFocusOnVisible(DependencyObject obj, bool value)
            {
                obj.SetValue(FocusOnVisibleProperty, value);
            }

            public static readonly DependencyProperty FocusOnVisibleProperty =
                DependencyProperty.RegisterAttached(
                "FocusOnVisible",
                typeof(bool),
                typeof(TextBoxUtilities),
                new PropertyMetadata(false, FocusOnVisibleChanged));

            public static readonly DependencyProperty CancelEditingOnClickOutsideControlProperty =
                DependencyProperty.RegisterAttached(
                "CancelEditingOnClickOutsideControl",
                typeof(bool),
                typeof(TextBoxUtilities),
                new PropertyMetadata(false, OnCancelEditingOnClickOutsideControlChanged));

        #endregion

        #region Event Handling

            private static void OnHighlightTextOnFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                // Any UIElement is accepted here, but the handlers themselves only act when a
                // TextBox is the source.
                if (d is UIElement tbox)
                {
                    if ((bool)e.NewValue == true)
                    {
                        // The mouse handler stops the first click from placing the caret, so the
                        // selection made when focus arrives survives.
                        tbox.PreviewMouseLeftButtonDown += SelectivelyIgnoreMouseButton;
                        tbox.PreviewGotKeyboardFocus += SelectAllText;
                    }
                    else if ((bool)e.NewValue == false)
                    {
                        tbox.PreviewMouseLeftButtonDown -= SelectivelyIgnoreMouseButton;
                        tbox.PreviewGotKeyboardFocus -= SelectAllText;
                    }
                }
            }
            private static void SelectAllText(object sender, KeyboardFocusChangedEventArgs e)
            {
                // This runs before focus moves, so a box that does not yet have focus gets all of
                // its text selected.
                if (e.OriginalSource is TextBox tb && !tb.IsFocused)
                    tb.SelectAll();
            }
            private static void SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
            { 
                // The search starts at the parent of the clicked element, such as a part inside
                // the box, so the clicked element itself is never returned.
                TextBox tb = FindAncestor<TextBox>((DependencyObject)e.OriginalSource);

                if (tb == null) return;

                // Only the first click into an unfocused box is swallowed. That click gives the
                // box focus, which triggers SelectAllText, and Handled keeps the click from
                // collapsing the selection; later clicks reach the box normally.
                if (!tb.IsKeyboardFocusWithin)
                {
                    tb.Focus();
                    e.Handled = true;
                }
            }
            private static void FocusOnVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                if (d is UIElement tbox)
                {
                    if ((bool)e.NewValue == true)
                    {
                        // Each time the box becomes visible it takes keyboard focus; hiding it
                        // does nothing.
                        tbox.IsVisibleChanged += OnVisibilityChanged;
                    }
                    else if ((bool)e.NewValue == false)
                    {
                        tbox.IsVisibleChanged -= OnVisibilityChanged;
                    }
                }
            }
            private static void OnVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
            {
                if (sender is TextBox tb && (bool)e.NewValue)
                {
                    tb.Focus();
                }
            }
            // Searches and finds the ancestor on the parent chain of a dependency object.
            private static T FindAncestor<T>(DependencyObject current) where T : DependencyObject
            {
                // Walks up the visual tree and returns the nearest match, or null when the root is
                // reached without one.
                current = VisualTreeHelper.GetParent(current);
                while (current != null)
                {
                    if (current is T dependencyObject)
                        return dependencyObject;

                    current = VisualTreeHelper.GetParent(current);
                }

                return null;
            }

        #endregion

        /// <summary>
        /// Runs for each mouse event on the desktop while the hook is installed; code, wParam and
        /// lParam come from the system and are forwarded unchanged.
        /// </summary>
        private static int mouseMessageProc(int code, nint wParam, nint lParam)
            {
            bool handled = false;

            // If we don't have any TextBoxes registered.
            if (_editTextBox == null && _hook != null)
            {
                UnsetMouseHook();
                return (int)CallNextHookEx(_hook.Handle, code, wParam, lParam);
            }

            // In a low-level mouse hook, wParam holds the mouse message and lParam points to the
            // hook structure, which carries the cursor position in screen coordinates.
            if ((int)wParam == WM.WM_LBUTTONDOWN ||
                (int)wParam == WM.WM_RBUTTONDOWN ||
                (int)wParam == WM.WM_MBUTTONDOWN ||
                (int)wParam == WM.WM_XBUTTONDOWN)
            {
                // While the box's context menu is open, clicks on the menu's items are left alone.
                // Only a click directly on the menu element itself, and outside the box's screen
                // rectangle, ends the edit.
                if (_editTextBox?.ContextMenu?.IsOpen == true)
                {
                    MouseHookStruct mhs = PointerMarshaller.PtrToStructure<MouseHookStruct>(lParam);

                    Point diff = _editTextBox.PointToScreen(new Point(0,0));

                    // The rectangle is built from the box's screen origin and its render size.
                    Rect window = new Rect(diff, _editTextBox.RenderSize);

                    if (_editTextBox.ContextMenu.IsMouseOver)
                    {
                        if (_editTextBox.ContextMenu.IsMouseDirectlyOver &&
                            !window.Contains(new Point(mhs.pt.x, mhs.pt.y)))
                        {
                            CancelEditing(_editTextBox);
                            handled = true;
                        }
                    }
                }
                else if (_editTextBox?.IsMouseOver == false)
                {
                    // With no menu open, any button press made while the cursor is not over the
                    // box ends the edit.
                    CancelEditing(_editTextBox);
                    handled = true;
                }
            }
            else if ((int)wParam == WM.WM_MOUSEWHEEL)
            { 
                // A wheel turn ends the edit only when the box has a ContextMenu and that menu is
                // closed; with a null ContextMenu the comparison is false.
                if (_editTextBox?.ContextMenu?.IsOpen == false)
                {
                    CancelEditing(_editTextBox);
                    handled = true;
                }
            }

            // The message is passed on to the next hook whether or not the edit was cancelled, so
            // the click still reaches its target.
            int result = (int)CallNextHookEx(_hook.Handle, code, wParam, lParam);

            // If we clicked out, unset the hook.
            if (handled)
            {
                // Removing the hook after a cancel also forgets the box, so the box is registered
                // again only on its next GotFocus.
                UnsetMouseHook();
            }

            return result;
        }
        private static void OnCancelEditingOnClickOutsideControlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only the value true subscribes; the hook is installed on each GotFocus rather than
            // at the moment the property is set.
            if (d is TextBox tb && (bool)e.NewValue)
                tb.GotFocus += SetMouseHook;
        }
        private static void SetMouseHook()
        {
            // Prepare hook delegate so that it doesn't vanish on us.
            if (_hookCallback == null) _hookCallback = new WindowHookProc(mouseMessageProc);
            // 14 is WH_MOUSE_LL.
            if (_hook == null) _hook = SetWindowsHookEx(14, _hookCallback, System.IntPtr.Zero, 0);
        }
        /// <summary>
        /// Releases the hook handle and forgets the tracked box in a single step.
        /// </summary>
        private static void UnsetMouseHook()
        {
            _hook.Dispose();
            _hook = null;
            _editTextBox = null;
        }
        private static void SetMouseHook(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox tb)
            {
                // A newly focused box replaces any box tracked before; if a hook is already
                // installed it is kept and simply serves the new box.
                _editTextBox = tb;
                SetMouseHook();
            }
        }
        private static void CancelEditing(TextBox editTextBox)
        {
            if (editTextBox != null)
            {
                // Inside a tree list row, the row's data context is the one whose edit ends. If
                // that context is not IEditable, nothing happens and the parent walk below is
                // skipped.
                if (VisualTreeHelperEx.FindAncestorByType<TreeListViewItem>(editTextBox) is TreeListViewItem item)
                {
                    if (item.DataContext is IEditable editable)
                        editable.IsEditing = false;
                }
                else for (DependencyObject parent = VisualTreeHelper.GetParent(editTextBox);
                     parent != null;
                     parent = VisualTreeHelper.GetParent(parent))
                {
                    // Otherwise, the first visual ancestor whose DataContext is IEditable has its
                    // edit ended, and the walk stops there.
                    if (parent is FrameworkElement &&
                        parent is FrameworkElement element &&
                        element.DataContext is IEditable edit)
                    {
                        edit.IsEditing = false;
                        return;
                    }
                }
            }
        }
        private static void OnlyDigitsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBox tbox)
            {
                if ((bool)e.NewValue)
                {
                    // Three input paths are covered: typed characters, the space key and pasted
                    // text.
                    tbox.PreviewTextInput += new TextCompositionEventHandler(OnTextInput);
                    tbox.PreviewKeyDown += new KeyEventHandler(OnKeyDown);
                    DataObject.AddPastingHandler(tbox, OnPaste);
                }
                else if (!(bool)e.NewValue)
                {
                    tbox.PreviewTextInput -= new TextCompositionEventHandler(OnTextInput);
                    tbox.PreviewKeyDown -= new KeyEventHandler(OnKeyDown);
                    DataObject.RemovePastingHandler(tbox, OnPaste);
                }
            }
        }
        private static void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            var text = e.DataObject.GetData(typeof(string)) as string;
            // A paste is cancelled only for string data that int.TryParse rejects. For example,
            // 123 and -12 pass, while 12a and 99999999999 (beyond the int range) are cancelled;
            // data that is not text is let through.
            if (text != null && !int.TryParse(text, out int val))
            {
                e.CancelCommand();
            }
        }
        private static void OnKeyDown(object sender, KeyEventArgs e)
        {
            // The space key is blocked at key down, separately from the text-input filter.
            if (e.Key == Key.Space)
                e.Handled = true;
        }
        private static void OnTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only the first character of each input chunk is tested, and empty input passes.
            if ((e.Text.Length > 0) && !char.IsDigit(e.Text, 0))
                e.Handled = true;
        }
        public static void UnsetMouseHook(TextBox editTextBox)
        {
            // Removes the hook only when the given box is the one being tracked; passing any other
            // box leaves the hook in place.
            if (_editTextBox?.Equals(editTextBox) == true)
            {
                UnsetMouseHook();
            }
        }
        public static TextBox GetFocusedTextBox()
        {
            // Returns null when keyboard focus is on anything other than a TextBox.
            return Keyboard.FocusedElement as TextBox;
        }
        public static void ClearTextBoxFocus()
        {
            TextBox focusedTextBox = GetFocusedTextBox();

            if (focusedTextBox == null)
                return;

            // Climbs the logical parents to the first focusable FrameworkElement. If none is
            // found, elem is null and the focus scope's focused element is cleared.
            FrameworkElement elem = focusedTextBox.Parent as FrameworkElement;
            while (elem != null && !elem.Focusable)
            {
                elem = elem.Parent as FrameworkElement;
            }

            FocusManager.SetFocusedElement(
                FocusManager.GetFocusScope(focusedTextBox), elem);
        }
    }
}
