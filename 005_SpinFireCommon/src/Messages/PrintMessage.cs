/*
 * Print request carrying a PrintType and, through the second constructor, two corner points.
 */
using System.Drawing;

namespace SpinFire.Common.Messages
{
	public class PrintMessage
	{
		#region Properties

		private PrintType type;
		private Point topLeft;
		private Point bottomRight;

		public PrintType Type => type;
		public Point TopLeft => topLeft;
		public Point BottomRight => bottomRight;

		#endregion

		public enum PrintType
		{
			PrintDocument,
			PrintPreview,
			PrintView,
			PrintRegion,
			PrintRegionDialog
		}

		#region Constructor

		public PrintMessage(PrintType printType)
		{
			type = printType;
		}

		/// <summary>
		/// Chains to the one-argument constructor, then builds the corners; for example
		/// (PrintRegion, 10, 20, 300, 400) gives TopLeft (10,20) and BottomRight (300,400), whereas
		/// the first constructor leaves both at (0,0).
		/// </summary>
		public PrintMessage(PrintType printType, int topLeftX, int topLeftY, int bottomRightX, int bottomRightY) : this(printType)
		{
			topLeft = new Point(topLeftX, topLeftY);
			bottomRight = new Point(bottomRightX, bottomRightY);
		}

		#endregion
	}
}
