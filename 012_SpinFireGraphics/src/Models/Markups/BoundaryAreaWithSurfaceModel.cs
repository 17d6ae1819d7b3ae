/*
 * Shows a boundary area markup and, when the data carries a surface shell, draws that shell
 * highlighted beside the edge-based graphics. The constructor rescales the stored area to the
 * imported units, and the name shows that area scaled by the markup geometry scale. The shell's
 * visibility flag is kept in the data and pushed to every highlighted shell item. Each shell also
 * checks that flag through its visibility callback, so the shell is shown only while both the
 * markup and the flag allow it.
 */
namespace SpinFire.Graphics.Models.Markups;

using System.Linq;

using SpinFire.Visualize.Utilities;

using HPS;

using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;

using IO.Data.Markups.Linear;

using Visualize.Utilities;

/// <summary>
/// A markup boundary area calculated by the edges of a surface with shell model
/// </summary>
public class BoundaryAreaWithSurfaceModel : BoundaryCenterByEdgesModel
{
    #region - Private attributes

    private readonly BoundaryAreaWithSurfaceData _boundaryAreaWithSurfaceData;

    /// <summary>
    /// A shell needs both a point list and a face list; if either is null, no shell is drawn.
    /// </summary>
    public bool HasShell =>
        _boundaryAreaWithSurfaceData.SurfaceShellFaceList != null &&
        _boundaryAreaWithSurfaceData.SurfaceShellPointList != null;

    public bool IsShellVisible
    {
        get => _boundaryAreaWithSurfaceData.IsSurfaceVisible;
        set
        {
            _boundaryAreaWithSurfaceData.IsSurfaceVisible = value;

            // Any of the markup's graphics models may hold a shell, so every highlighted shell
            // item in each one is updated. Before any graphics exist, only the stored flag
            // changes.
            foreach (var markupGraphicsModel in MarkupGraphicsModels)
            {
                foreach (var highlightedShellModel in markupGraphicsModel.Items.OfType<HighlightedShellModel>())
                {
                    highlightedShellModel.IsVisible = value;
                }
            }
        }
    }
    #endregion

    #region - Markup overrides

    protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
    {
        MarkupGraphicsModel markupGraphicsModel = base.CreateMarkupGraphicsModel(graphicsView);

        if (HasShell)
        {
            ShellKit shellKit = new ShellKit();
            shellKit.SetPoints(_boundaryAreaWithSurfaceData.SurfaceShellPointList.ToHpsPoints());
            shellKit.SetFacelist(_boundaryAreaWithSurfaceData.SurfaceShellFaceList);

            HighlightedShellModel highlightedShellModel =
                new HighlightedShellModel(MarkupGroupModel.GraphicsModel, markupGraphicsModel.MarkupSegment);
            highlightedShellModel.CreateHighlightedShellModel(shellKit, new MatrixKit(), InsertPoint.ToHpsPoint());
            // The callback ANDs the incoming visibility with IsShellVisible, so a hidden shell
            // stays hidden even while the markup is shown.
            highlightedShellModel.CalculateVisibility = CalculateVisibilityWithConsiderationOfShell;
            markupGraphicsModel.Items.Add(highlightedShellModel);
            // Assigning the stored flag back to itself pushes it to the shell item just added.
            IsShellVisible = _boundaryAreaWithSurfaceData.IsSurfaceVisible;
        }

        return markupGraphicsModel;
    }

    #endregion

    #region - MarkupModel overrides

    protected override void UpdateName()
    {
        // Area is in squared units, so it is scaled by the square of the geometry scale: an area
        // of 4 at scale 2 is formatted as 16.
        Name = MarkupUtilities.FormatArea(MarkupGroupModel.GraphicsModel, LengthUnit, DisplayUnits,
            _boundaryAreaWithSurfaceData.Area * (MarkupData.MarkupGeometryScale *
            MarkupData.MarkupGeometryScale), DecimalPlaces);
    }

    #endregion
    #region - Constructors

    /// <summary>
    /// The factory constructor of <see cref="BoundaryAreaWithSurfaceModel"/>
    /// </summary>
    /// <param name="markupType">The markup type</param>
    /// <param name="graphicsModel">Graphics model for data</param>
    /// <param name="boundaryAreaWithSurfaceData">The center by edges data</param>
    public BoundaryAreaWithSurfaceModel(MarkupType markupType, GraphicsModel graphicsModel,
        BoundaryAreaWithSurfaceData boundaryAreaWithSurfaceData)
        : base(markupType, graphicsModel, boundaryAreaWithSurfaceData)
    {
        _boundaryAreaWithSurfaceData = boundaryAreaWithSurfaceData;

        // When a ratio is reported, the area is multiplied by its square: a ratio of 10 turns an
        // area of 3 into 300.
        if (graphicsModel.GetImportedUnitsRatio(out var ratio))
        {
            _boundaryAreaWithSurfaceData.Area *= ratio * ratio;
        }
    }

    #endregion

    #region - Private methods

    /// <summary>
    /// Calculate the visibility of the shell based on the visibility of this highlight editor
    /// </summary>
    private bool CalculateVisibilityWithConsiderationOfShell(bool visible)
    {
        return visible && IsShellVisible;
    }

    #endregion
}
