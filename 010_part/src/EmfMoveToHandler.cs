/*
 * Sets bs from ac applied to the record's 32-bit point. When bi is set and the last path list
 * already has points, it appends an empty list.
 */
using System;
using System.Collections.Generic;
static class EmfMoveToHandler {
    public static void MoveTo(ReadOnlySpan<byte> data, RenderContext context) {
        var ptl = new Int32Point(data);
        context.bs = context.ac(ptl.X, ptl.Y);
        if (context.bi) {
            var last = context.bj.Count;
            if (last > 0 && context.bj[last - 1].Count > 0) {
                context.bj.Add(new List<SpinFire.LinearAlgebra.Primitives.Point2F>());
            }
        }
    }
}
