namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message to communicate that:
	/// 1) Property visibility flags are saved (virtual profiles);
	/// 2) Property visibility flags are synced with first viewport (split view regime);
	/// 3) Section settings are changed (cross-section, contour lines, capping);
	/// 4) Measurement settings are changed;
	/// 5) Property visibility controls are changed (in Right Panel).
	/// 
	/// Note: Section and Measurement settings contain the same setting, which is visibility.
	/// To map to a similar flag in the compare settings we need this update.
	/// </summary>
	public class CompareSettingsUpdatePropertyVisibilityMessage
	{
	}
}
