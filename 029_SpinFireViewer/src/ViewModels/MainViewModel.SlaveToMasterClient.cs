using System;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Viewer.Models;

namespace SpinFire.Viewer.ViewModels;

public partial class MainViewModel
{
    /// <summary>
    /// The channel to the main program: the constructor sets it under this name, the closing and
    /// panel code reads and clears it as _slaveToMasterCommunication. The window manager gets it
    /// too, for the file, cloud and console requests it hands on.
    /// </summary>
    private ISlaveToMasterCommunication _slaveToMasterCommunication;

    private ISlaveToMasterCommunication SlaveToMasterCustomServiceClient
    {
        get => _slaveToMasterCommunication;
        set
        {
            _slaveToMasterCommunication = value;
            ((CustomMainWindowManager)IoC.Get<ICustomMainWindowManager>()).SlaveToMasterCommunication = value;
        }
    }

    /// <summary>
    /// Reads the pipe and scene arguments the main program started this process with (the first
    /// command line entry is the program itself).
    /// </summary>
    private static SceneArgOptions IdentifyPipeAndScene()
    {
        return SceneArgOptions.Parse(Environment.GetCommandLineArgs().Skip(1));
    }
}
