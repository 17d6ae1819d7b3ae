namespace SpinFire.Graphics.Interfaces
{
	/// <summary>
	/// What a window select started for a pick reports to. Its callers hand it over only; the window
	/// select operator that reports to it is still to be written.
	/// </summary>
	public interface IPickWindowSelectTarget
	{
	}
}
