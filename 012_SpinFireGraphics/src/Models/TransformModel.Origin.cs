namespace SpinFire.Graphics.Models
{
    public partial class TransformModel
    {
        /// <summary>Sets the origin in a drawing's plane (z = 0).</summary>
        public void SetOrigin(float x, float y)
        {
            SetOrigin(x, y, 0);
        }
    }
}
