using System.Windows.Input;

namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message to communicate that key is pressed.
	/// </summary>
	public class KeyboardMessage
	{
		#region Properties
		private readonly Key key;
		private readonly bool isRepeat;

		public Key Key => key;
		public bool IsRepeat => isRepeat;
		#endregion

		#region Constructor

		/// <summary>
		/// Carries the key and whether it is an auto-repeat, so handlers can ignore held-down keys.
		/// </summary>
		public KeyboardMessage(Key key, bool isRepeat)
		{
			this.key = key;
			this.isRepeat = isRepeat;
		}

		#endregion
	}
}
