// Stand-in for Xceed.Wpf.Toolkit.AutoSelectTextBox, written from the callers in this repository:
// a text box that selects its whole text when it gets the keyboard focus.
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    public class AutoSelectTextBox : TextBox
    {
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            SelectAll();
        }
    }
}
