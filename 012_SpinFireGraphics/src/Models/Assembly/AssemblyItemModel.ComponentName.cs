namespace SpinFire.Graphics.Models.Assembly;

public partial class AssemblyItemModel
{
    /// <summary>The item name of the component: its own name, else the default name numbered by the counter.</summary>
    public static string CreateAssemblyItemName(HPS.Component component, string componentType, string defaultName = null, int counter = -1) =>
        CreateAssemblyItemName(GetAssemblyItemName(component), componentType, defaultName, counter);
}
