/*
 * Seven ordered bands: below range, five in-range divisions, above range.
 */
namespace SpinFire.Graphics.Interfaces
{
	public enum ColorDivision
	{
		LowerOutOfRange = 0,
		Lower = 1,
		LowerMiddle = 2,
		Middle = 3,
		UpperMiddle = 4,
		Upper = 5,
		UpperOutOfRange = 6,
	}
}
