using Caliburn.Micro;
using SpinFire.Graphics.Messages;

namespace SpinFire.Graphics
{
    public abstract partial class GraphicsModel
    {
    }
}
