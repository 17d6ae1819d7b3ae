/*
 * Read-only minimum and maximum display names for an enum radio option.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IEnumRadioButtonsOptionModel
	{
		string MinDisplayName { get; }
		string MaxDisplayName { get; }
	}
}
