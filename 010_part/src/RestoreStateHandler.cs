/*
 * Copies size bytes from the native pointer into a managed array and passes the first 4, read as
 * an index, to context.x.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal static class RestoreStateHandler
{
	public static void Play(int size, nint data, RenderContext context)
	{
		byte[] buffer = new byte[size];
		Marshal.Copy(data, buffer, 0, size);

		uint stateIndex = BitConverter.ToUInt32(buffer, 0);

		context.x((int)stateIndex);
	}
}
