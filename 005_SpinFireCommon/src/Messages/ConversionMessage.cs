using System;

namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Conversion message is used to communicate changed in process of converting. (Async)
	/// </summary>
	public class ConversionMessage
	{
		#region Properties

		/// <summary>
		/// Assigned unique identifier to conversion
		/// </summary>
		private readonly Guid conversionGuid;

		/// <summary>
		/// Current converting process (INT)
		/// </summary>
		private readonly int progress;

		/// <summary>
		/// GUID of conversion.
		/// </summary>
		public Guid ConversionGuid => conversionGuid;

		/// <summary>
		/// Current refreshed value of progress
		/// </summary>
		public int Progress => progress;

		#endregion

		/// <summary>
		/// Constructor that takes conversion identifier and progress as parameters.
		/// </summary>
		public ConversionMessage(Guid conversionGuid, int progress)
		{
			// The constructor stores the progress as given, with no range check, so the sender
			// decides the scale and subscribers must not assume any bound.
			this.conversionGuid = conversionGuid;
			this.progress = progress;
		}
	}
}
