/*
 * Wraps an updated coordinate system model in a readonly field that only the constructor sets,
 * exposed through a getter.
 */
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Graphics.Messages
{
    public class CoordinateSystemUpdatedMessage
    {
        private readonly CoordinateSystemModel _updatedCoordinateSystem;
        public CoordinateSystemModel UpdatedCoordinateSystem => _updatedCoordinateSystem;
        public CoordinateSystemUpdatedMessage(CoordinateSystemModel updatedCoordinateSystem)
        {
            this._updatedCoordinateSystem = updatedCoordinateSystem;
        }
    }
}
