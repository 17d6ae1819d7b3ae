namespace SpinFire.Commandline
{
    using System.Collections.Generic;
    using System.Linq;
    using CommandLine;
    using SpinFire.Common.Messages;

    /// <summary>
    /// The options SpinFire.exe takes on its command line: the files to open, reader mode, and how a
    /// second instance hands its files to the running one (see MainViewModel.LoadFilesWithOptions).
    /// </summary>
    public class AllOptions
    {
        /// <summary>
        /// Files or folders to open, as given by the shell or the user.
        /// </summary>
        [Value(0)]
        public IEnumerable<string> FilePaths { get; set; } = Enumerable.Empty<string>();

        [Option("reader", HelpText = "Start in reader mode.")]
        public bool ReaderMode { get; set; }

        [Option("open-with-existing-viewer", HelpText = "Open the files in the running instance's current workspace.")]
        public bool OpenWithExistingViewer { get; set; }

        [Option("import-to-existing-viewer", HelpText = "Import the files into the running instance's active document.")]
        public bool ImportToExistingViewer { get; set; }

        [Option("low", HelpText = "Load with the low performance preset.")]
        public bool LoadWithLowPreset { get; set; }

        [Option("balanced", HelpText = "Load with the balanced performance preset.")]
        public bool LoadWithBalancedPreset { get; set; }

        [Option("high", HelpText = "Load with the high performance preset.")]
        public bool LoadWithHighPreset { get; set; }

        [Option("highest", HelpText = "Load with the highest performance preset.")]
        public bool LoadWithHighestPreset { get; set; }

        /// <summary>
        /// The preset the switches ask for, the first set of low, balanced, high and highest (as
        /// MainViewModel.LoadFilesWithOptions reads them); none without a preset switch.
        /// </summary>
        public OpenFileMessage.PerformanceMode? Preset =>
            LoadWithLowPreset ? OpenFileMessage.PerformanceMode.Low :
            LoadWithBalancedPreset ? OpenFileMessage.PerformanceMode.Balanced :
            LoadWithHighPreset ? OpenFileMessage.PerformanceMode.High :
            LoadWithHighestPreset ? OpenFileMessage.PerformanceMode.Highest : null;

        /// <summary>
        /// Parses the arguments (without the program path). No arguments, or arguments that do not
        /// parse, give null: there is then nothing to hand on.
        /// </summary>
        public static AllOptions Read(IEnumerable<string> args)
        {
            var list = args?.ToList();
            if (list == null || list.Count == 0)
            {
                return null;
            }

            using (var parser = new Parser(settings => settings.HelpWriter = null))
            {
                return parser.ParseArguments<AllOptions>(list).MapResult(options => options, errors => null);
            }
        }
    }
}
