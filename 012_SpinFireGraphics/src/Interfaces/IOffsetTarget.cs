/*
 * Declares one operation that moves the implementer by a Vector offset, given a context.
 */
using HPS;

namespace SpinFire.Graphics.Interfaces
{
    interface IOffsetTarget
    {
        void ApplyOffset(ale.a context, Vector offset);
    }
}
