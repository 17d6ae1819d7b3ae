using HPS;

namespace SpinFire.Graphics.Interfaces
{
	public interface IPickPointAndNormalTarget
	{
		/// <summary>
		/// Receives a picked point on a surface together with the surface normal there.
		/// </summary>
		void OnPickPointAndNormal(PickResult.Hit hit, Vector normal);
	}
}
