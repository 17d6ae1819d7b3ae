/*
 * Names STEP fields as int values; NextAssemblyUsageOccurrenceName has no initializer, so it takes
 * the preceding member's 1 plus one, which is 2.
 */
namespace SpinFire.IO.Options.Import
{
	public enum STEPField
	{
		NextAssemblyUsageOccurrenceDescription = 3,
		NextAssemblyUsageOccurrenceID = 1,
		NextAssemblyUsageOccurrenceName,
		ProductName = 0,
	}
}
