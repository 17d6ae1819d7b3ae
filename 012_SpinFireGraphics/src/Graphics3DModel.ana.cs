using System.Collections.Generic;
using SpinFire.Graphics.Models.Packing3D;

namespace SpinFire.Graphics
{
    public partial class Graphics3DModel
    {
    }
}
