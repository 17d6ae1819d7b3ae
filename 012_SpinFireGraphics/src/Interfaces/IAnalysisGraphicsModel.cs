/*
 * Contract for an analysis model on an HPS segment: it holds view data, shows itself in 3D views,
 * maps surface items to shell keys, and is disposed explicitly.
 */
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views.Serialization;

namespace SpinFire.Graphics.Interfaces
{
	public interface IAnalysisGraphicsModel
	{
		SegmentKey ModelSegmentKey { get; }

		AnalysisUserViewData AnalysisUserViewData { get; set; }

		void ShowInView(Graphics3DView graphics3DView, bool show);

		void AddToSelectedView();

		ShellKey GetShellKey(SurfaceItemModel surfaceItemModel);

		void AddShellKey(SurfaceItemModel surfaceItemModel, ShellKey shellKey);

		void UpdateUsedCADModelItemModels();

		void Dispose();
	}
}
