using HPS;

internal class TargetWrapper : RenderHost
{
    #region Properties (1) 

    public LayerNode Parent { get; }

    #endregion Properties 

    #region Constructors (1) 

    public TargetWrapper(LayerNode layer) : base(TextAlignment.Right)
    {
        Parent = layer;
        Parent.Subviews.Add(this);

        // Subview numbering is stable because subviews cannot be destroyed. Once we add support for destroying subviews going forward, we need a more robust mechanism.
        var subviewCount = layer.Segment.ShowSubsegments();
        // The count is read before the subsegment is created, so with two existing subsegments the
        // new one is named "Subview-2".
        Segment = layer.Segment.Subsegment("Subview-" + subviewCount);
    }
    #endregion Constructors 
}
