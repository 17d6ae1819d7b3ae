/*
 * Holds export settings as plain properties: a flag for keeping source files locked and two
 * dictionaries of open FileStreams keyed by string. It has no logic of its own, and the
 * constructor leaves both dictionaries null until a caller assigns them.
 */
using System.Collections.Generic;
using System.IO;

namespace SpinFire.Graphics.Models.Export
{
    public class ExportConfigurationModel
    {
        private bool _keepSourceFilesLock;
        private Dictionary<string, FileStream> _lockedFiles;
        private Dictionary<string, FileStream> _tempLockedFiles;
        public bool KeepSourceFilesLock
        {
            get => _keepSourceFilesLock;
            set => _keepSourceFilesLock = value;
        }

        public Dictionary<string, FileStream> LockedFiles
        {
            get => _lockedFiles;
            set => _lockedFiles = value;
        }

        public Dictionary<string, FileStream> TempLockedFiles
        {
            get => _tempLockedFiles;
            set => _tempLockedFiles = value;
        }

        public ExportConfigurationModel()
        {
            
        }
    }
}
