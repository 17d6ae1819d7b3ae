/*
 * Holds one process-wide HPS.World in a static property, built from WorldToken; DisposeWorld
 * releases it and leaves World null.
 */
namespace SpinFire.Visualize.Core
{
    public class WorldManager
    {
        public static HPS.World World { get; private set; }

        public static void DisposeWorld()
        {
            if (World != null)
            {
                World.Dispose();
                World = null;
            }
        }

        public static void CreateWorld()
        {
            // This replaces World without disposing an earlier instance, so call DisposeWorld
            // first if one exists.
            World = new HPS.World(WorldToken);
        }

        public static readonly string WorldToken = "YOUR_HOOPS_LICENSE_KEY";
    }
}
