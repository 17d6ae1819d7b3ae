/*
 * Enum option for bloom shape under the name "BloomShape", with Star as the default for the
 * not-stored case.
 */
using System;

using SpinFire.Graphics.Interfaces;

namespace SpinFire.Graphics.Models.Options
{
	public class BloomShapeOptionModel : EnumOptionModel<BloomShapeOptionModel.BloomShape>
	{
		public BloomShapeOptionModel(IImportExportModel importExportModel, bool isStored = true, BloomShape defaultNotStoredOptionValue = BloomShape.Star)
			: base(importExportModel, "BloomShape", isStored, defaultNotStoredOptionValue)
		{
		}

		/// <summary>
		/// Backed by UInt32, with implicit numbering: Star is 0 and Radial is 1.
		/// </summary>
		public enum BloomShape : UInt32
		{
			Star,
			Radial
		}
	}
}
