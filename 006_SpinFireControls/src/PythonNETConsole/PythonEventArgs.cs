using System;

namespace SpinFire.Controls.PythonNETConsole
{
    /// <summary>Text that a running Python script wrote to its standard output.</summary>
    public class PythonStdoutEventArgs : EventArgs
    {
        public PythonStdoutEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }

    /// <summary>A command line that a running Python script passed to os.system.</summary>
    public class PythonOsSystemEventArgs : EventArgs
    {
        public PythonOsSystemEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
