/*
 * Calls context.w without reading size or data.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal static class SaveStateHandler
{
	public static void Play(int size, nint data, RenderContext context)
	{
		context.w();
	}
}
