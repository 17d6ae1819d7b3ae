/*
 * Gives read access to the HPS Component behind an item.
 */
using HPS;

namespace SpinFire.Graphics.Interfaces
{
	public interface IComponentItem
	{
		Component Component { get; }
	}
}
