namespace SpinFire.Controls.SpinBox
{
    /// <summary>A numeric box with up and down steps that rejects text it cannot read as a number.</summary>
    public class SpinBox : ExtendedDecimalUpDown.ExtendedDecimalUpDown
    {
    }
}
