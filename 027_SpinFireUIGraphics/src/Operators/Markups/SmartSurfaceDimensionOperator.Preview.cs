using SpinFire.UI.Graphics.Operators.Markups.Angular;

namespace SpinFire.UI.Graphics.Operators.Markups
{
    public partial class SmartSurfaceDimensionOperator
    {
        /// <summary>
        /// Previews the draft angle at the first surface point (the up-front measurement of this operator).
        /// </summary>
        protected void ShowPreview(bool show)
        {
            if (show)
                SurfaceDraftAngleOperator.ShowDraftAnglePreview(InteractiveCanvas.Graphics3DModel, UpFrontPointToPointPreviewAngleGraphic,
                    initialSelectedPointOnSurfaceModel, draftAngleOperatorOptions);
        }
    }
}
