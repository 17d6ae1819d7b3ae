/*
 * Sets PRC boundary-representation compression, numbered in the order None (0), Low, Medium, High
 * (3).
 */
using System;

namespace SpinFire.IO.Options.Export
{
	public enum PRCBRepCompression : Int32
	{
		None = 0,
		Low = 1,
		Medium = 2,
		High = 3,
	}
}
