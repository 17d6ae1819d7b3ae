/*
 * Builds a world-space note markup whose text sits at an insert point, with a leader line drawn
 * from there to a 3D anchor point. Create packs both points into an Anchor3DNoteData, hands it to
 * the public constructor and then calls Initialize. The graphics for each view are built in
 * CreateMarkupGraphicsModel, which reads the anchor from the kept data object.
 */
using HPS;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.IO.Data.Markups.Notes;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

#nullable enable
namespace SpinFire.Graphics.Models.Markups;

public class Anchor3DNoteModel : NoteModel
{
    /// <summary>
    /// The same data object passed to the base class, kept with its concrete type so the anchor
    /// point can be read.
    /// </summary>
    private readonly Anchor3DNoteData _anchor3DNoteData;

    protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
    {
        var markupGraphicsModel = new MarkupGraphicsModel(MarkupIndex, graphicsView);
        CreateMarkupNoteText(markupGraphicsModel, graphicsView);

        var leaderLine = new LeaderLineModel(
            graphicsView.GraphicsModel, markupGraphicsModel.MarkupSegment,
            LineColor, false, true, ArrowColor, false, true, false);

        // The leader runs from the note's InsertPoint to the stored anchor, and both points are
        // turned into HPS points first.
        leaderLine.DrawLeader(InsertPoint.ToHpsPoint(), _anchor3DNoteData.AnchorPoint.ToHpsPoint());

        markupGraphicsModel.Items.Add(leaderLine);

        return markupGraphicsModel;
    }

    public static Anchor3DNoteModel Create(GraphicsModel graphicsModel,
        in Point3D insertPoint, in Point3D anchorPoint)
    {
        var data = new Anchor3DNoteData
        {
            AnchorPoint = anchorPoint,
            InsertPoint = insertPoint,
        };

        var model = new Anchor3DNoteModel(graphicsModel, data);
        // Initialize runs only after the data is on the model, and code using the public
        // constructor directly has to call it itself.
        model.Initialize();
        return model;
    }

    /// <summary>
    /// Lets a derived type supply its own MarkupType while keeping the same data handling and world
    /// coordinate space.
    /// </summary>
    protected Anchor3DNoteModel(MarkupType markupType, GraphicsModel graphicsModel, Anchor3DNoteData anchor3DNoteData)
        : base(markupType, graphicsModel.MarkupsModel.NotesModel, anchor3DNoteData, Coordinate.Space.World)
    {
        _anchor3DNoteData = anchor3DNoteData;
    }

    public Anchor3DNoteModel(GraphicsModel graphicsModel, Anchor3DNoteData anchor3DNoteData)
        : base(MarkupType.Anchor3DNote, graphicsModel.MarkupsModel.NotesModel,
              anchor3DNoteData, Coordinate.Space.World)
    {
        _anchor3DNoteData = anchor3DNoteData;
    }
}
