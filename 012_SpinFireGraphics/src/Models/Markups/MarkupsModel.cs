/*
 * Builds and owns the markup groups for one graphics model and passes group-wide work on to them.
 * The constructor creates the placeholder, notes, dimensions, stamps and shapes groups in that
 * order, and adds a coordinate-systems group only for a Graphics3DModel. GroupModels keeps that
 * order, so view-size changes reach the groups in sequence and FindMarkup returns the match from
 * the earliest group. Coordinate-system lookups and loading go through CoordinateSystemsModel,
 * which stays null for any other model kind, so those calls need a 3D model.
 */
using System.Collections.Generic;
using System.Linq;
using HPS;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using System.Windows;
using static HPS.Exchange;
using SpinFire.Graphics.Models.Markups.Linear;
using SpinFire.IO.Data.Assembly;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.IO.Data.Markups.Notes;
using SpinFire.LinearAlgebra;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class MarkupsModel
    {
        /// <summary>
        /// Holds every group in creation order; the typed properties below refer to the same
        /// instances.
        /// </summary>
        public List<MarkupGroupModel> GroupModels { get; private set; }
        public PlaceholderGroupModel PlaceholderGroupModel { get; private set; }
        public NotesModel NotesModel { get; private set; }
        public DimensionsModel DimensionsModel { get; private set; }
        public CoordinateSystemsModel CoordinateSystemsModel { get; private set; }
        public StampsModel StampsModel { get; private set; }
        public ShapesModel ShapesModel { get; private set; }

        public void LoadCoordinateSystem(Assembly.CoordinateSystemModel coordinateSystemModel)
        {
            // Markups are loaded only when the component's exchange entity is a CAMPlacement; any
            // other entity kind is skipped without error.
            var exchangeEntity = new HPS.Exchange.Component(coordinateSystemModel.Component).GetExchangeEntity();
            if (exchangeEntity.Is(out CAMPlacement entity, out _))
                CoordinateSystemsModel.LoadMarkups(entity, coordinateSystemModel);
        }

        public void ViewSizeChanged(GraphicsView graphicsView)
        {
            foreach (var markupGroupModel in GroupModels)
                markupGroupModel.ViewSizeChanged(graphicsView);
        }

        public MarkupModel FindMarkup(SegmentKey segmentKey)
        {
            // Stays null when no group owns the segment key; the loop stops at the first group
            // that returns a markup.
            MarkupModel markupModel = null;
            foreach (var markupGroupModel in GroupModels)
            {
                markupModel = markupGroupModel.FindMarkup(segmentKey);
                if (markupModel != null)
                    break;
            }

            return markupModel;
        }

        public CoordinateSystemModel FindCoordinateSystem(SegmentKey segmentKey)
        {
            // A found markup that is not a CoordinateSystemModel makes this cast throw, while a
            // null result passes through as null.
            return (CoordinateSystemModel)CoordinateSystemsModel.FindMarkup(segmentKey);
        }

        public CoordinateSystemModel FindCoordinateSystem(string guid)
        {
            // A null guid and a guid that matches no coordinate system both fall back to
            // GlobalCoordinates; the match is an exact, case-sensitive comparison against
            // GUID.ToString().
            return guid is null ? CoordinateSystemsModel.GlobalCoordinates : CoordinateSystemsModel.MarkupModels.OfType<CoordinateSystemModel>().FirstOrDefault((a) => a.GUID.ToString() == guid) ?? CoordinateSystemsModel.GlobalCoordinates;
        }

        public MarkupsModel(GraphicsModel graphicsModel)
        {
            GroupModels = new List<MarkupGroupModel>();

            PlaceholderGroupModel = new PlaceholderGroupModel(graphicsModel);
            GroupModels.Add(PlaceholderGroupModel);

            NotesModel = new NotesModel(graphicsModel);
            GroupModels.Add(NotesModel);

            DimensionsModel = new DimensionsModel(graphicsModel);
            GroupModels.Add(DimensionsModel);

            StampsModel = new StampsModel(graphicsModel);
            GroupModels.Add(StampsModel);

            ShapesModel = new ShapesModel(graphicsModel);
            GroupModels.Add(ShapesModel);

            if (graphicsModel is Graphics3DModel graphics3DModel)
            {
                CoordinateSystemsModel = new CoordinateSystemsModel(graphics3DModel);
                GroupModels.Add(CoordinateSystemsModel);
            }
        }
    }
}
