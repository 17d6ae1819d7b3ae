using System.Linq;
using SpinFire.Common.ViewModels;

namespace SpinFire.Common.Utilities
{
    public partial class ColorUtilities
    {
    }
}
