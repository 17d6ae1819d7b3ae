using System;
using System.IO;
using System.Text;
using AvalonDock;
using SpinFire.Controls.ExtendedAvalonDock;
using SpinFire.Core.Diagnostics;
using SpinFire.IO.Data.UI.Layouts;
using SpinFire.IO.Data.Utilities;

namespace SpinFire.Controls.Utilities
{
    public static partial class DockingManagerUtilities
    {
        /// <summary>The docking manager's current layout as settings text (empty when it cannot be written).</summary>
        public static string GetLayoutSettings(DockingManager dockingManager)
        {
            return new XmlLayoutSerializer(dockingManager).SerializeLayout();
        }

        /// <summary>
        /// Applies layout settings text to the docking manager; the contents of panes with the same
        /// content id are kept. On failure the error says why when <paramref name="reportErrors"/> is set.
        /// </summary>
        public static bool LoadLayoutSettings(DockingManager dockingManager, string layoutSettings, bool reportErrors, out ErrorData error, bool keepContents)
        {
            error = default(ErrorData);
            if (string.IsNullOrEmpty(layoutSettings) || !new XmlLayoutSerializer(dockingManager).DeserializeLayout(layoutSettings))
            {
                if (reportErrors)
                    error = new ErrorData(new InvalidDataException("The layout settings could not be read."));
                return false;
            }

            return true;
        }

        /// <summary>The templates editor's layout settings when they hold a layout, else null.</summary>
        public static string VerifyTemplatesEditorLayoutSettings(string layoutSettings)
        {
            if (string.IsNullOrWhiteSpace(layoutSettings))
                return null;
            try
            {
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(layoutSettings)))
                    return stream.Deserialize<LayoutRootData>()?.RootPanel != null ? layoutSettings : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
