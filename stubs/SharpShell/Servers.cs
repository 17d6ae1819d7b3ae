// Stand-in for SharpShell (Explorer's shell-extension host API; not served by any registry),
// written from the callers in this repository: the thumbnail and preview handler bases. Explorer's
// COM calls are not implemented; the Initialize methods stand for the shell handing over the
// selected item, after which the handler's work can run.
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SharpShell
{
    /// <summary>The base of every shell server.</summary>
    public abstract class SharpShellServer
    {
        /// <summary>Writes the message (and the exception) to the trace log.</summary>
        protected void LogError(string message, Exception exception = null)
        {
            Trace.TraceError("{0}: {1}{2}", GetType().Name, message, exception == null ? string.Empty : Environment.NewLine + exception);
        }
    }
}

namespace SharpShell.SharpThumbnailHandler
{
    /// <summary>Makes a thumbnail of the shell item handed over as a stream.</summary>
    public abstract class SharpThumbnailHandler : SharpShellServer
    {
        /// <summary>The stream of the selected item.</summary>
        protected Stream SelectedItemStream { get; private set; }

        /// <summary>Hands over the selected item, as the shell does before asking for the thumbnail.</summary>
        public void Initialize(Stream selectedItemStream)
        {
            SelectedItemStream = selectedItemStream ?? throw new ArgumentNullException(nameof(selectedItemStream));
        }

        /// <summary>The thumbnail at the given width, as the shell asks for it.</summary>
        public Bitmap GetThumbnail(uint width)
        {
            return GetThumbnailImage(width);
        }

        protected abstract Bitmap GetThumbnailImage(uint width);
    }
}

namespace SharpShell.SharpPreviewHandler
{
    /// <summary>The Windows Forms control a preview handler shows in the preview pane.</summary>
    public class PreviewHandlerControl : UserControl
    {
    }

    /// <summary>Previews the shell item handed over as a file path.</summary>
    public abstract class SharpPreviewHandler : SharpShellServer
    {
        /// <summary>The path of the selected file.</summary>
        protected string SelectedFilePath { get; private set; }

        /// <summary>Hands over the selected file, as the shell does before asking for the preview.</summary>
        public void Initialize(string selectedFilePath)
        {
            SelectedFilePath = selectedFilePath ?? throw new ArgumentNullException(nameof(selectedFilePath));
        }

        /// <summary>The preview control, as the shell asks for it.</summary>
        public PreviewHandlerControl CreatePreview()
        {
            return DoPreview();
        }

        protected abstract PreviewHandlerControl DoPreview();
    }
}
