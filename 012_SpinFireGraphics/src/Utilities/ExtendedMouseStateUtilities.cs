using HPS;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>
    /// When a mouse state's event really happened: the time stamp (milliseconds) of the event the
    /// state was made from, which the double-click and spin-speed checks compare.
    /// </summary>
    public static class ExtendedMouseStateUtilities
    {
        public static double GetActualTimeStamp(this MouseState mouseState) => mouseState.GetActiveEvent().GetTimeStamp();
    }
}
