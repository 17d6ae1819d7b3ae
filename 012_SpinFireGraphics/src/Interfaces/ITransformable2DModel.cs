using HPS;

namespace SpinFire.Graphics.Interfaces
{
    /// <summary>
    /// Defines the required properties for supporting translation, rotation, and scaling of a 2D graphical model
    /// in a document containing 2D models. This interface is designed for interactive manipulation of 2D elements.
    /// </summary>
    /// <remarks>Implementations of this interface should ensure that all transformation operations (translation,
    /// rotation, and scaling) support undo/redo for use in user interface scenarios. The class provides validation for
    /// transform parameters and raises property changed notifications for UI integration. The methods of this class do not 
    /// immediately regenerate the visual representation (Hoops Draw Hierarchy) of the model. 
    /// After transformations are applied, call RefreshDrawHierarchyWithUpdatedCaches in order to update the visual representation.</remarks>
    public interface ITransformable2DModel : IShapeModel
    {
        /// <summary>
        /// Gets the position of the model.
        /// </summary>
        HPS.Point Position { get; }

        /// <summary>
        /// Gets the Rotation of the model.
        /// </summary>
        float Rotation { get; }

        /// <summary>
        /// Gets the Width of the model.
        /// </summary>
        float Width { get; }

        /// <summary>
        /// Gets the Height of the model.
        /// </summary>
        float Height { get; }

        /// <summary>
        /// Applies the specified transformation values to the current object, updating its position, rotation, width, and height.
        /// </summary>
        /// <param name="position">The new position for the object</param>
        /// <param name="width">The value to scale the model width to.</param>
        /// <param name="height">The value to scale the model height to.</param>
        /// <param name="rotation">The value to rotate the model (in degrees). Positive values rotate counter-clockwise. 
        /// 5pts, for example, will rotate the model by 5 degrees in the counter-clockwise direction.</param>
        /// <returns>Returns true if any of the transformations were valid. For example, if the width, height, and rotation values are 
        /// all invalid, false will be returned. </returns>
        bool Transform(HPS.Point position, float width, float height, float rotation);

        /// <summary>
        ///     Translates the model relative to the model's HPS Modelling Matrix cache.
        /// </summary>
        /// <param name="deltaX">The x-value to add to the model's curent position.</param>
        /// <param name="deltaY">The y-value to add to the model's current position.</param>
        /// <param name="deltaZ">The z-value to add to the model's current position.</param>
        void Translate(float deltaX, float deltaY, float deltaZ);
    }
}
