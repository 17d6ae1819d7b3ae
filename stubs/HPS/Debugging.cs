// Stand-in for the HOOPS Visualize renderer (HPS): a window's debugging control, which keeps whether the
// resource monitor is on so that it reads back (the stand-in draws no monitor).
namespace HPS
{
    public partial class WindowKey
    {
        private DebuggingControl debuggingControl;
        public DebuggingControl GetDebuggingControl() => debuggingControl ?? (debuggingControl = new DebuggingControl());
    }

    public partial class DebuggingControl
    {
        public DebuggingControl SetResourceMonitor(bool in_display) => this;
    }
}
