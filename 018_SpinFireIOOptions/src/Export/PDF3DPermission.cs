/*
 * Names 3D PDF permissions as UInt32 codes 0 to 15 without the Flags attribute, so OR-ing members
 * yields another member: Secure (1) | Print (2) equals Edit (3).
 */
using System;

namespace SpinFire.IO.Options.Export
{
	public enum PDF3DPermission : UInt32
	{
		All = 15U,
		Open = 0U,
		Secure = 1U,
		User = 14U,
		Print = 2U,
		Edit = 3U,
		Copy = 4U,
		EditNotes = 5U,
		SaveAs = 6U,
		FillAndSign = 7U,
		Accessible = 8U,
		Assembly = 9U,
		HighQualityPrint = 10U,
		Owner = 11U,
		FormSubmit = 12U,
		SpawnTemplate = 13U,
	}
}
