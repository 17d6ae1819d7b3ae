namespace SpinFire.Graphics.Models.Markups
{
    public partial class CoordinateSystemModel
    {
        /// <summary>True once the triad graphics exist (see CreateCoordinateSystemGraphicsModel).</summary>
        public bool HasMarkupGraphicsModel => MarkupGraphicsModels.Count > 0;
    }
}
