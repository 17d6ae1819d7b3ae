using System.Collections.Generic;
using System.IO;
using System.Linq;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Graphics
{
    public abstract partial class GraphicsModel
    {
        /// <summary>
        /// The markup clipboard of this process: the markups last copied, shared by all documents, so
        /// paste is offered in any of them while a markup of the group is held.
        /// </summary>
        public static List<MarkupModel> MarkupsCopyBuffer { get; } = new List<MarkupModel>();

        public static bool IsNotesDataInCopyBuffer => IsGroupInCopyBuffer(GroupType.Notes);

        public static bool IsDimensionsDataInCopyBuffer => IsGroupInCopyBuffer(GroupType.Dimensions);

        public static bool IsShapesDataInCopyBuffer => IsGroupInCopyBuffer(GroupType.Shapes);

        public static bool IsStampsDataInCopyBuffer => IsGroupInCopyBuffer(GroupType.Stamps);

        private static bool IsGroupInCopyBuffer(GroupType groupType) =>
            MarkupsCopyBuffer.Any(a => a.IsValid && a.MarkupGroupModel?.Type == groupType);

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
