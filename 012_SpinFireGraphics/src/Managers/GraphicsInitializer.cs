using System;
using SpinFire.Visualize.Core;

namespace SpinFire.Graphics.Managers
{
    /// <summary>
    /// Sets up the graphics engine's world for a process that shows or converts models without the
    /// viewer (the converter process, the Explorer preview handler), and takes it down again.
    /// </summary>
    public static class GraphicsInitializer
    {
        /// <summary>
        /// Creates the engine world once; false with the engine's message when it cannot start.
        /// </summary>
        public static bool Initialize(out string errorMessage, bool isPreview = false, object owner = null)
        {
            errorMessage = null;
            try
            {
                if (WorldManager.World == null)
                {
                    WorldManager.CreateWorld();
                }

                return true;
            }
            catch (Exception exception)
            {
                errorMessage = exception.Message;
                return false;
            }
        }

        /// <summary>
        /// Disposes the engine world, so the next conversion starts from a clean one.
        /// </summary>
        public static void UninitializeAndClean()
        {
            WorldManager.DisposeWorld();
        }
    }
}
