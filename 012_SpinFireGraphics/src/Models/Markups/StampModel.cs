/*
 * Places a stamp markup. A StampGraphicModel draws it from a StampViewModel, and the markup's name
 * is taken from that view model. The factory builds StampData from a view model and initializes
 * the new markup. The public constructor instead rebuilds a view model from loaded StampData.
 * Stamps go into the graphics model's stamps group, and default stamp font data is applied before
 * the base defaults.
 */
namespace SpinFire.Graphics.Models.Markups;


using Common.Models;
using Common.Utilities;
using Common.ViewModels;

using SpinFire.Graphics.Models.Markups.Graphics;

using IO.Data.Markups;
using IO.Data.Markups.Shapes;

using LinearAlgebra.Primitives;

/// <summary>
/// A stamp model
/// </summary>
public class StampModel : Transformable2DModel
{
    #region - Public api

    #region - Properties

    /// <summary>
    /// Initialize the default shape graphics
    /// </summary>
    public static void InitializeDefaultFontData(MarkupData markupData)
    {
        (markupData as StampData).InitializeDefaultFontData(ApplicationProperties.DefaultStampFont.FontData);
    }

    #endregion

    #endregion

    #region - Overridden methods

    /// <summary>
    /// <see cref="Transformable2DModel.CreateMarkupGraphicsModel"/>
    /// </summary>
    protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
    {
        // The base creates the graphics model and keeps a reference to it, which UpdateTransform
        // later uses to set the modelling matrix.
        MarkupGraphicsModel markupGraphicsModel = base.CreateMarkupGraphicsModel(graphicsView);

        StampGraphicModel stampGraphicModel = new StampGraphicModel(
            markupGraphicsModel.MarkupSegment, _graphicsModel);
        // Drawing reads the view model rather than the data; both constructors set it.
        stampGraphicModel.DrawStamp(_stampViewModel, graphicsView);
        markupGraphicsModel.Items.Add(stampGraphicModel);

        return markupGraphicsModel;
    }

    /// <summary>
    /// <see cref="MarkupModel.UpdateName"/>
    /// </summary>
    protected override void UpdateName()
    {
        // The name always follows the view model, whichever constructor built it.
        Name = _stampViewModel.Name;
    }

    #endregion

    #region - Factory

    /// <summary>
    /// 1 point size <see cref="StampModel"/> factory 
    /// </summary>
    public static StampModel Create(GraphicsModel graphicsModel, in Point3D insertPoint,
        StampViewModel stampViewModel)
    {
        // Key, name, font data and color are copied into the data, so the public constructor can
        // later rebuild an equal view model from the data alone.
        StampData stampData = new StampData
        {
            StampKey = stampViewModel.Key, InsertPoint = insertPoint, Name = stampViewModel.Name,
            StampFont = stampViewModel.Font.FontData, StampColor = stampViewModel.StampColor,
        };

        StampModel stampModel = new StampModel(graphicsModel, stampData, stampViewModel);
        // Initialize runs before the model is handed out.
        stampModel.Initialize();
        return stampModel;
    }

    #endregion

    #region - Private attributes

    /// <summary>
    /// The stamp view model
    /// </summary>
    private readonly StampViewModel _stampViewModel;

    /// <summary>
    /// The graphics model of the current graphics view
    /// </summary>
    private readonly GraphicsModel _graphicsModel;

    #endregion

    #region - Constructors

    /// <summary>
    /// Initialize a stamp model with a <see cref="StampData"/>
    /// </summary>
    /// <param name="graphicsModel">A graphics model</param>
    /// <param name="stampData">A stamp data</param>
    /// <param name="stampViewModel">A stamp view model</param>
    protected StampModel(GraphicsModel graphicsModel, StampData stampData, StampViewModel stampViewModel)
        : base(MarkupType.Stamp, graphicsModel.MarkupsModel.StampsModel, stampData)
    {
        _graphicsModel = graphicsModel;
        _stampViewModel = stampViewModel;
    }

    /// <inheritdoc cref="MarkupModel.AddToGraphicsModel"/>
    public override void AddToGraphicsModel(GraphicsModel graphicsModel)
    {
        // The markup is registered in the stamps group of the given graphics model, not in a
        // shapes group.
        graphicsModel.MarkupsModel.StampsModel.AddMarkupModel(this);
    }

    /// <inheritdoc cref="MarkupModel.InitializeDefaultMarkupData"/>
    public override void InitializeDefaultMarkupData(MarkupData markupData, GraphicsModel graphicsModel)
    {
        // The data is cast with 'as', so anything other than StampData gives null and a
        // NullReferenceException when its font is initialized.
        InitializeDefaultFontData(markupData);
        base.InitializeDefaultMarkupData(markupData, graphicsModel);
    }

    public StampModel(GraphicsModel graphicsModel, StampData stampData)
        : base(MarkupType.Stamp, graphicsModel.MarkupsModel.StampsModel, stampData)
    {
        // A view model is rebuilt from the stored key, name, font and color, so loaded stamps are
        // drawn and named the same way as new ones.
        _stampViewModel = new StampViewModel(stampData.StampKey, stampData.Name, new FontModel(stampData.StampFont), 
            stampData.StampColor);
        _graphicsModel = graphicsModel;
    }

    #endregion
}
