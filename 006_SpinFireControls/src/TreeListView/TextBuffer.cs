using System;

namespace SpinFire.Controls.TreeListView
{
    /// <summary>
    /// The text typed for a type-ahead search: characters typed within the timeout of each other
    /// add up; after a pause the next character starts a new text.
    /// </summary>
    public class TextBuffer
    {
        DateTime lastInput = DateTime.MinValue;

        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(1);

        public string Text { get; private set; } = string.Empty;

        public string Append(string input)
        {
            var now = DateTime.Now;
            if (now - lastInput > Timeout)
                Text = string.Empty;
            lastInput = now;
            Text += input;
            return Text;
        }

        public void Clear()
        {
            Text = string.Empty;
            lastInput = DateTime.MinValue;
        }
    }
}
