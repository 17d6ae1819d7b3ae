using SpinFire.Graphics.Models.Assembly.Serialization;

namespace SpinFire.Graphics.Models.Assembly
{
  public abstract partial class AssemblyItemModel
  {
    /// <summary>The value of the item's private external metadata entry of that name, or null when there is none.</summary>
    public string GetPrivateExternalMetadataValue(string name)
    {
      var data = GetExternalMetadataAssemblyData(false, false);
      return data != null && data.PrivateExternalMetadataByName.TryGetValue(name, out var item) ? item.Value : null;
    }

    /// <summary>Sets the item's private external metadata entry of that name (it is saved with the item but not shown).</summary>
    public void SetPrivateExternalMetadataValue(string name, string value)
    {
      var data = GetExternalMetadataAssemblyData(false, true);
      if (data != null)
      {
        data.PrivateExternalMetadataByName[name] = new ExternalMetadataItemData { Name = name, Value = value };
      }
    }
  }
}
