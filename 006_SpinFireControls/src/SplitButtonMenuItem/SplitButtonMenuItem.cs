using System.Windows.Controls;

namespace SpinFire.Controls.SplitButtonMenuItem
{
    /// <summary>A menu item of a <see cref="SplitButton.SplitButton"/> that becomes the button's main action once chosen.</summary>
    public class SplitButtonMenuItem : MenuItem
    {
        /// <summary>The split button holding this item.</summary>
        public SplitButton.SplitButton OwnerSplitButton { get; internal set; }

        protected override void OnClick()
        {
            if (OwnerSplitButton != null)
                OwnerSplitButton.SelectedItem = this;
            base.OnClick();
        }
    }
}
