/*
 * Reads an Int32Point shift from the first 8 bytes and adds it to every point in each list of
 * context.bl. Each point is replaced in place by a new Point2F.
 */
using System;
using System.Drawing;
using SpinFire.LinearAlgebra.Primitives;

using Point = System.Drawing.Point;

internal static class PointOffsetApplier
{
	public static void ApplyPointOffset(ReadOnlySpan<byte> data, RenderContext context)
	{
		Int32Point shift = new Int32Point(data.Slice(0, 8));

		int listCount = context.bl.Count;

		for (int i = 0; i < listCount; i++)
		{
			int pointCount = context.bl[i].Count;

			for (int j = 0; j < pointCount; j++)
			{
				var point = context.bl[i][j];

				context.bl[i][j] = new Point2F(point.X + shift.X, point.Y + shift.Y);
			}
		}
	}
}
