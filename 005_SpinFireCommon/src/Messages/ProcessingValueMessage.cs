using System;

namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message to communicate that value for processing progress changed.
	/// </summary>
	public class ProcessingValueMessage
	{
		#region Properties
		private readonly double processingValue;

		public double ProcessingValue => processingValue;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="processingValue">Progress value</param>
		public ProcessingValueMessage(double processingValue)
		{
			// Stored as given with no clamping, so the sender decides the scale of the progress
			// value.
			this.processingValue = processingValue;
		}

		#endregion
	}
}
