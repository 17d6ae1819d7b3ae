namespace SpinFire.Graphics.Models.Markups;

using System.Windows;

/// <summary>
/// The collection of all the stamp models in the graph data
/// </summary>
public class StampsModel : MarkupGroupModel
{
    #region - MarkupGroupModel

    /// <summary>
    /// <see cref="MarkupGroupModel.Name"/>
    /// </summary>
    public override string Name
    {
        // The resource lookup is repeated on every read. A missing "Stamps" resource would throw
        // here.
        get => Application.Current.TryFindResource("Stamps").ToString();
    }

    #endregion

    #region - Constructors

    /// <summary>
    /// The constructor of <see cref="StampsModel"/>
    /// </summary>
    /// <param name="graphicsModel">The graphics model</param>
    public StampsModel(GraphicsModel graphicsModel)
        : base(GroupType.Stamps, graphicsModel)
    { }

    #endregion
}
