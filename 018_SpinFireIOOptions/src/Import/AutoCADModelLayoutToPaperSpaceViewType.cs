/*
 * Picks the view used for a model layout in paper space: Default (0) or one of six directions.
 */
using System;

namespace SpinFire.IO.Options.Import
{
	public enum AutoCADModelLayoutToPaperSpaceViewType : Int32
	{
		Default = 0,
		Front = 1,
		Back = 2,
		Left = 3,
		Right = 4,
		Top = 5,
		Bottom = 6,
	}
}
