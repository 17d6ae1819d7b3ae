namespace SpinFire.Graphics
{
    public abstract partial class GraphicsModel
    {
        /// <summary>Converts a length in the shown unit to the model's unit, for callers working in float.</summary>
        public float ConvertLengthFromActiveToDefaultUnit(float value)
        {
            return (float)ConvertLengthFromActiveToDefaultUnit((double)value);
        }
    }
}
