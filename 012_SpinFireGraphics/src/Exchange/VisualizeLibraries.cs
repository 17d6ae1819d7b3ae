// Stand-ins for the native libraries the style manager starts and stops beside Exchange: the Datakit
// conversion library, the stream cache and the section and mesh computation libraries. None is shipped
// here, so they hold only whether they run; Datakit starts, as Exchange does, from a directory that exists.
using ZetaLongPaths;

namespace SpinFire.Visualize.Core
{
    public static class Datakit
    {
        public enum Result { SUCCESS, ALREADY_INITIALIZED, FAILURE }

        public static bool IsInitialized { get; private set; }

        public static Result Initialize(string directory)
        {
            if (IsInitialized)
            {
                return Result.ALREADY_INITIALIZED;
            }
            if (string.IsNullOrEmpty(directory) || !ZlpIOHelper.DirectoryExists(directory))
            {
                return Result.FAILURE;
            }
            IsInitialized = true;
            return Result.SUCCESS;
        }

        public static void Terminate() => IsInitialized = false;
    }

    public static class StreamCache
    {
        public static void Destroy()
        {
        }
    }

    public static class ComputeSectionGeometry
    {
        public static void Terminate()
        {
        }
    }

    public static class ComputeMesh
    {
        public static void Terminate()
        {
        }
    }
}
