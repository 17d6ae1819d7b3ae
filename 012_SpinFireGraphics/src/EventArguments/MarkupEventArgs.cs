/*
 * Carries a single MarkupModel as event data, set once in the constructor and read-only
 * afterwards.
 */
using SpinFire.Graphics.Models.Markups;
using System;

namespace SpinFire.Graphics.EventArguments
{
    public class MarkupEventArgs : EventArgs
    {
        public MarkupModel MarkupModel { get; }

        public MarkupEventArgs(MarkupModel markupModel)
        {
            MarkupModel = markupModel;
        }
    }
}
