/*
 * Carries one SubassemblyItemModel as event data; the constructor stores it as given, with no null
 * check, and it stays read-only.
 */
using SpinFire.Graphics.Models.Assembly;
using System;

namespace SpinFire.Graphics.EventArguments
{
    public class SubassemblyEventArgs : EventArgs
    {
        public SubassemblyItemModel SubassemblyItemModel { get; }

        public SubassemblyEventArgs(SubassemblyItemModel subassemblyItemModel)
        {
            SubassemblyItemModel = subassemblyItemModel;
        }
    }
}
