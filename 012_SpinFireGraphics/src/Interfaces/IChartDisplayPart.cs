/*
 * A part shown in charts: branch item, name, settable quantity, volume, area, unique id and named
 * attributes; property lookup by name; and async initialization or removal of physical properties.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Interfaces
{
	public interface IChartDisplayPart
	{
		AssemblyBranchItemModel AssemblyBranchItem { get; }
		string DisplayName { get; }
		int Quantity { get; set; }
		double Volume { get; }
		double SurfaceArea { get; }
		string UniqueAssemblyId { get; }
		Dictionary<string, PartAttribute> PartAttributesByName { get; }

		object GetPropertyValue(string name, System.Type type = null);
		double GetAttributePropertyValueAsDouble(string name);
		Task RemovePhysicalPropertiesAsync();
		Task InitializeDisplayPartAsync(AssemblyBranchItemModel part, bool showPhysicalProperties);
	}
}
