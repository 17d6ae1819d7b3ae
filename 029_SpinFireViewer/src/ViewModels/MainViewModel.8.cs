using System;
using System.Linq;
using SpinFire.Viewer.Models;

namespace SpinFire.Viewer.ViewModels;

public partial class MainViewModel
{
    /// <summary>
    /// Reads the pipe and scene arguments the main program started this process with (the first
    /// command line entry is the program itself).
    /// </summary>
    private static SceneArgOptions IdentifyPipeAndScene()
    {
        return SceneArgOptions.Parse(Environment.GetCommandLineArgs().Skip(1));
    }
}
