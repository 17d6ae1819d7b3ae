using SpinFire.Graphics.Models.Assembly.Serialization;

namespace SpinFire.Graphics.Models.Assembly
{
  public abstract partial class AssemblyItemModel
  {
  }
}
