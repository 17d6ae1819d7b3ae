namespace SpinFire.IO.Data.StandardViews.Layouts
{
    /// <summary>
    /// The built-in standard view layouts, and Custom for those the user makes. Names are written
    /// to XML.
    /// </summary>
    public enum LayoutType
    {
        SingleViewport, HorizontalViewport, VerticalViewport, MixedViewport, FourViewports, Custom
    }
}
