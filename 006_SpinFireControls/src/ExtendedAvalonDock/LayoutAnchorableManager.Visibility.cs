namespace SpinFire.Controls.ExtendedAvalonDock
{
    public partial class LayoutAnchorableManager
    {
        /// <summary>Shows the anchorable where it was, or moves it to the hidden list.</summary>
        public void SetAnchorableVisible(bool isVisible)
        {
            if (isVisible)
                LayoutAnchorable.Show();
            else
                LayoutAnchorable.Hide();
        }
    }
}
