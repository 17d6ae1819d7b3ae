/*
 * Shape with visibility, highlight state, a Transformed event and UpdateTransform.
 */
using System;

namespace SpinFire.Graphics.Interfaces
{
	public interface IShapeModel
	{
		event EventHandler<EventArgs> Transformed;

		bool Visible { get; set; }

		bool IsHighlighted { get; }

		void UpdateTransform();
	}
}
