/*
 * Reports a style change by pairing a SegmentStateStyle with one of its StyleKey values; the
 * constructor stores both, and neither can be reassigned afterwards.
 */
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using System;

namespace SpinFire.Graphics.EventArguments
{
    public class StyleChangedEventArgs : EventArgs
    {
        public SegmentStateStyle SegmentStateStyle { get; }

        public SegmentStateStyle.StyleKey StyleKey { get; }

        public StyleChangedEventArgs(SegmentStateStyle segmentStateStyle, in SegmentStateStyle.StyleKey styleKey)
        {
            SegmentStateStyle = segmentStateStyle;
            StyleKey = styleKey;
        }
    }
}
