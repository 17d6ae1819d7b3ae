/*
 * Defines a view model for a coordinate system. It is given a model and a base model, sets a
 * position or one axis's orientation from three float components, and exposes position and
 * orientation pick handlers whose ManualResetEvent lets callers wait for a pick.
 */
using HPS;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Primitives;
using SpinFire.UI.Graphics.Models.Geometry;

namespace SpinFire.UI.Graphics.Interfaces
{
    public interface ICoordinateSystemViewModel
    {
        CoordinateSystemsModel? CoordinateSystemsModel { get; }
        IPickWithWaitOperatorEventHandler? PickPositionModel { get; }
        IPickWithWaitOperatorEventHandler? PickOrientationModel { get; }
        void SetCoordinateSystemModel(CoordinateSystemModel? coordinateSystemModel, CoordinateSystemModel? baseCoordinateSystemModel);

        void SetPosition(float x, float y, float z);

        void SetOrientation(Axis axis, float x, float y, float z);

        void SetSelectedAxisOrientation(Axis axis);
    }
}
