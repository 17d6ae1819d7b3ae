using System.Collections.Generic;
using System.Threading;
using Caliburn.Micro;
using SpinFire.Common.Models;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models.Import;
using SpinFire.IO.Options.Visualization;

namespace SpinFire.Graphics
{
    public abstract partial class GraphicsModel
    {
    }
}
