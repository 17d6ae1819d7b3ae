/*
 * Represents the global coordinate system. Its fixed name "GlobalCoordinates" also serves as the
 * resource key for its localized display text.
 */
using SpinFire.Graphics.Models.Markups.Serialization;
using System.Windows;

namespace SpinFire.Graphics.Models.Markups
{
    public class GlobalCoordinatesModel : CoordinateSystemModel
    {
        #region Properties

        public override string DisplayName => Application.Current.TryFindResource(Name).ToString();

        #endregion

        #region Methods

        public static GlobalCoordinatesModel Create(CoordinateSystemsModel coordinateSystemsModel)
        {
            var coordinateSystemData = new CoordinateSystemData()
            {
                Name = "GlobalCoordinates",
            };
            return new GlobalCoordinatesModel(coordinateSystemsModel, coordinateSystemData);
        }

        /// <summary>
        /// Same localized text as DisplayName, wrapped in parentheses.
        /// </summary>
        public string GetDisplayName()
        {
            return "(" + Application.Current.TryFindResource(Name).ToString() + ")";
        }

        #endregion

        #region Constructors

        private GlobalCoordinatesModel(CoordinateSystemsModel coordinateSystemsModel, CoordinateSystemData coordinateSystemData)
            : base(MarkupType.GlobalCoordinates, coordinateSystemsModel, coordinateSystemData)
        {
            // The global system's graphics always use a unit ratio of 1.
            CreateCoordinateSystemGraphicsModel(1f);
        }

        #endregion
    }
}
