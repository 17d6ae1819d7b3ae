using System;
using System.Windows.Media;
using HPS;

namespace SpinFire.Graphics.Managers
{
    /// <summary>
    /// Model compare of exact (B-rep) geometry, which the CAD kernel of the renderer performs on the
    /// Exchange entities of the parts. The renderer stand-in imports tessellation only and has no
    /// kernel to compare with, so the compare reports that it could not run.
    /// </summary>
    public static class MCManager
    {
        public static bool ModelCompare(IntPtr[] firstEntities, IntPtr[] secondEntities, MatrixKit[] firstMatrices, MatrixKit[] secondMatrices,
            Color unchangedColor, Color removedColor, Color addedColor, double modellingTolerance, out IntPtr compareEntity, out string exceptionMessage)
        {
            compareEntity = IntPtr.Zero;
            exceptionMessage = "The B-rep compare needs the CAD kernel, which this renderer does not provide.";
            return false;
        }
    }
}
