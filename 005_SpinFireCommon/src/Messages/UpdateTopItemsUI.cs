/*
 * Stateless, field-free class, distinguishable from other messages only by its type.
 */
namespace SpinFire.Common.Messages
{
	public class UpdateTopItemsUI
	{
		public UpdateTopItemsUI()
		{
		}
	}
}
