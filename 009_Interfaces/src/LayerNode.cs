using System.Collections.Generic;
using HPS;

/// <summary>
/// A layer of a model view
/// </summary>
internal class LayerNode : RenderHost
{
    #region Properties (4) 

    public ModelView Owner { get; }

    public List<TargetWrapper> Subviews { get; }

    public double Scale2 { get; }

    /// <summary>
    /// Hides RenderHost.Role; code holding a LayerNode as RenderHost reads TextAlignment.Center
    /// instead of this number.
    /// </summary>
    public new double Role { get; }

    /// <summary>Names the view this layer draws for (the owner's label) in segment signatures.</summary>
    public string ViewIdentifier => Owner.UserLabel;

    /// <summary>Changes when a subview is added, so segments are not shared across revisions.</summary>
    public int ViewRevision => Subviews.Count;

    #endregion Properties 

    #region Constructors (1) 

    /// <summary>
    /// Adds itself to the owner's layers and takes an unnamed subsegment of the owner's segment,
    /// which must exist before UserLabel writes to it.
    /// </summary>
    public LayerNode(ModelView owner, string layerName, int role = 1, double scale = 1d) : base(TextAlignment.Center)
    {
        Owner = owner;
        Owner.Layers.Add(this);
        Segment = owner.Segment.Subsegment();
        UserLabel = layerName;
        Subviews = new List<TargetWrapper>();
        Scale2 = scale;
        Role = role;
    }

    #endregion Constructors 
}
