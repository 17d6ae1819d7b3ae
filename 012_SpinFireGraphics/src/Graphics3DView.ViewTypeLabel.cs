namespace SpinFire.Graphics
{
    public partial class Graphics3DView
    {
        /// <summary>Shows or removes the view's label (see UpdateViewTypeLabel), e.g. around an image capture.</summary>
        public bool ShowViewTypeLabel
        {
            get => IsViewTypeLabelVisible;
            set
            {
                if (value)
                {
                    UpdateViewTypeLabel();
                    return;
                }
                _viewTypeLabelKey?.Delete();
                _viewTypeLabelKey = null;
            }
        }
    }
}
