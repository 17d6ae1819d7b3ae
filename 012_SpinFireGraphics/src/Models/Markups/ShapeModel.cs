/*
 * Base for shape markups that ties selection and visibility to the handle-based transform tools of
 * the 2D interactive view. Highlighting a visible shape turns the handles on, and unhighlighting,
 * hiding or deleting it cancels them. Translations are skipped for locked shapes and otherwise
 * raise Transformed. Shapes use World coordinate space and are registered with the ShapesModel of
 * a graphics model.
 */
using System;
using HPS;
using SpinFire.IO.Data.Markups;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public abstract class ShapeModel : MarkupModel, IShapeModel
    {
        #region Events

        public event EventHandler<EventArgs> Transformed;

        #endregion Events

        #region Attributes

        /// <summary>
        /// Gets the whether the markup title is editable.
        /// </summary>
        public override bool IsTitleEditable => false;

        #endregion Attributes

        #region Methods

        /// <summary>
        /// Casts the group's graphics model to Graphics2DModel, so a non-2D model throws here; when
        /// there is no interactive view, nothing happens.
        /// </summary>
        private void EnableTransformByHandles()
        {
            ((Graphics2DModel)MarkupGroupModel.GraphicsModel).Graphics2DView.Interactive2DView?.EnableTransformByHandles(this);
        }

        private void CancelTransformByHandles(bool onDeleting = false)
        {
            ((Graphics2DModel)MarkupGroupModel.GraphicsModel).Graphics2DView.Interactive2DView?.CancelTransformByHandles(this, onDeleting);
        }

        protected override void ApplyVisibility(bool isVisible)
        {
            base.ApplyVisibility(isVisible);
            // Handles come back on showing only if the shape is still highlighted.
            if (isVisible)
            {
                if (IsHighlighted)
                {
                    EnableTransformByHandles();
                }
            }
            else
            {
                CancelTransformByHandles();
            }
        }

        protected void OnTransformed() => Transformed?.Invoke(this, new EventArgs());

        void IShapeModel.UpdateTransform() => UpdateTransform();

        /// <inheritdoc />
        public override void Translate(float deltaX, float deltaY, float deltaZ)
        {
            if (LockPosition)
            {
                return;
            }
            base.Translate(deltaX, deltaY, deltaZ);
            // Raised after the base translation has run; locked shapes return earlier and raise
            // nothing.
            OnTransformed();
        }

        /// <inheritdoc />
        public override void Highlight()
        {
            base.Highlight();
            if (Visible)
            {
                EnableTransformByHandles();
            }
        }

        /// <inheritdoc />
        public override void Unhighlight()
        {
            base.Unhighlight();
            CancelTransformByHandles();
        }

        /// <inheritdoc />
        public override void DeleteGraphicsModels()
        {
            MarkupGroupModel.GraphicsModel.CompleteUpdateCanvas();
            // Canvas updates are completed first, then handles are cancelled with onDeleting set,
            // and only then are the graphics models deleted.
            CancelTransformByHandles(true);
            base.DeleteGraphicsModels();
        }

        /// <inheritdoc />
        public override void AddToGraphicsModel(GraphicsModel graphicsModel) => graphicsModel.MarkupsModel.ShapesModel.AddMarkupModel(this);

        #endregion Methods

        #region Constructors

        /// <summary>
        /// Every shape uses World coordinates.
        /// </summary>
        protected ShapeModel(MarkupType markupType, MarkupGroupModel markupGroupModel, MarkupData markupData)
            : base(markupType, markupGroupModel, markupData, HPS.Coordinate.Space.World)
        {
        }

        #endregion Constructors
    }
}
