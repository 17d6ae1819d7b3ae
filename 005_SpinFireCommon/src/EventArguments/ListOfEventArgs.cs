/*
 * Bundles several event-argument objects of one type into a single event argument. The constructor
 * copies the sequence into an array once, so later changes to the source do not show, and a null
 * sequence throws.
 */
using System.Collections.Generic;
using System;
using System.Linq;

namespace SpinFire.Common.EventArguments
{
    public class ListOfEventArgs<TEventArgs> : EventArgs
        where TEventArgs : EventArgs
    {
        private readonly TEventArgs[] _items;

        public TEventArgs[] Items => _items;

        public ListOfEventArgs(IEnumerable<TEventArgs> items)
        {
            _items = items.ToArray();
        }
    }
}
