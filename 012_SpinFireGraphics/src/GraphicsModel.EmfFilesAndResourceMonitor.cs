using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SpinFire.Graphics
{
    public abstract partial class GraphicsModel
    {
        /// <summary>EMF files written for the clipboard; they must outlive the copy, so they go at the next copy.</summary>
        private readonly List<string> _temporaryEmfFiles = new List<string>();

        public void RegisterTempEmfForDeletion(string filePath) => _temporaryEmfFiles.Add(filePath);

        /// <summary>Deletes the EMF files of earlier copies; one still held open by another program stays for the next time.</summary>
        public void CleanUpTemporaryEmfFiles()
        {
            foreach (string filePath in _temporaryEmfFiles.ToList())
            {
                try
                {
                    if (File.Exists(filePath))
                        File.Delete(filePath);
                    _temporaryEmfFiles.Remove(filePath);
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>Whether the renderer's resource monitor (memory and frame statistics) is drawn over the canvas.</summary>
        public bool IsResourceMonitorVisible { get; private set; }

        public void ToggleResourceMonitor()
        {
            IsResourceMonitorVisible = !IsResourceMonitorVisible;
            ViewControl?.WindowKey?.GetDebuggingControl().SetResourceMonitor(IsResourceMonitorVisible);
            UpdateCanvas();
        }
    }
}
