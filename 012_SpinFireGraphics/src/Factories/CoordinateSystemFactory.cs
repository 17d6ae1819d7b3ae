/*
 * Builds a CoordinateSystemModel by handing a factory, which holds the target
 * CoordinateSystemsModel and the source CoordinateSystemData, back to that same data object's
 * CreateCoordinateSystemModel. The constructor is private, so instances exist only inside Create.
 * The data object chooses how to build the model, and the factory exposes both inputs to it
 * through read-only properties. A null data argument fails at the call, since the method is
 * invoked on it.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Markups.Serialization;

namespace SpinFire.Graphics.Factories
{
    public class CoordinateSystemFactory
    {
        #region Properties

        public CoordinateSystemsModel CoordinateSystemsModel { get; }
        public CoordinateSystemData CoordinateSystemData { get; }

        #endregion

        #region Methods

        public static CoordinateSystemModel Create(CoordinateSystemsModel coordinateSystemsModel, CoordinateSystemData coordinateSystemData)
        {
            return coordinateSystemData.CreateCoordinateSystemModel(
                new CoordinateSystemFactory(coordinateSystemsModel, coordinateSystemData));
        }

        #endregion

        #region Constructor
        private CoordinateSystemFactory(CoordinateSystemsModel coordinateSystemsModel, CoordinateSystemData coordinateSystemData)
        {
            this.CoordinateSystemsModel = coordinateSystemsModel;
            this.CoordinateSystemData = coordinateSystemData;
        }
        #endregion
    }
}
