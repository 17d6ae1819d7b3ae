/*
 * Node of the drawing tree: its model, parent, children and settable name, plus checked-state
 * notification.
 */
using System.Collections.Generic;
using SpinFire.Graphics.Models.Drawing;

namespace SpinFire.Graphics.Interfaces
{
	public interface IDrawingItemViewModel
	{
		DrawingItemModel DrawingItemModel { get; }

		IDrawingItemViewModel Parent { get; }

		IEnumerable<IDrawingItemViewModel> GetChildren();

		string Name { get; set; }

		void NotifyOfIsCheckedChanged();
	}
}
