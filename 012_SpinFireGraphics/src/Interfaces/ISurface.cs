/*
 * Surface with HPS key, component, nullable visibility and a reload event; resolves its key path
 * per 3D view and toggles measurement highlighting.
 */
using System;
using HPS;

namespace SpinFire.Graphics.Interfaces
{
	public interface ISurface
	{
		event EventHandler<EventArgs> ComponentReloaded;

		KeyPath GetKeyPath(Graphics3DView graphics3DView);

		bool? IsVisible { get; }
		Key Key { get; }
		Component Component { get; }

		void SetHighlightForMeasurementStyle(bool isHighlighted);
	}
}
