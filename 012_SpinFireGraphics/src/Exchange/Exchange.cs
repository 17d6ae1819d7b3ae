using System;
using ZetaLongPaths;

namespace SpinFire.Exchange
{
    /// <summary>
    /// Start and stop of the Exchange reader library: the directories it is given and whether it
    /// runs. It starts only from a library directory that exists.
    /// </summary>
    public static class Exchange
    {
        public enum Result { SUCCESS, ALREADY_INITIALIZED, FAILURE }

        private static bool _initialized;

        public static string LibraryDirectory { get; private set; }

        public static string PublishResourceDirectory { get; private set; }

        public static string[] FontDirectories { get; private set; } = new string[0];

        public static void SetExchangeLibraryDirectory(string directory) => LibraryDirectory = directory;

        public static void SetPublishResourceDirectory(string directory) => PublishResourceDirectory = directory;

        public static void SetFontDirectories(string[] directories) => FontDirectories = directories ?? new string[0];

        public static Result Initialize(string directory)
        {
            if (_initialized)
            {
                return Result.ALREADY_INITIALIZED;
            }
            if (string.IsNullOrEmpty(directory) || !ZlpIOHelper.DirectoryExists(directory))
            {
                return Result.FAILURE;
            }
            LibraryDirectory = directory;
            _initialized = true;
            return Result.SUCCESS;
        }

        public static void Terminate() => _initialized = false;
    }
}
