/*
 * Pairs a surface with its key path, bounding cuboid and cuboid centre for the box tree. It
 * re-reads the key path whenever the surface raises ComponentReloaded; the cuboid and centre keep
 * their constructor values. Dispose unsubscribes from the event.
 */
using System;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Models.AxisAlignedBoundingBoxTree
{
	public class SurfaceCuboid<TSurface> : IDisposable where TSurface : ISurface
	{
		private bool _disposed;

		private TSurface m_surfaceItemModel;
		private HPS.KeyPath m_keyPath;
		private HPS.SimpleCuboid m_simpleCuboid;
		private HPS.Point m_center;
		private Graphics3DView m_graphics3DView;

		public TSurface SurfaceItemModel
		{
			get => m_surfaceItemModel;
			set => m_surfaceItemModel = value;
		}

		public HPS.KeyPath KeyPath
		{
			get => m_keyPath;
			set => m_keyPath = value;
		}

		public HPS.SimpleCuboid SimpleCuboid
		{
			get => m_simpleCuboid;
			set => m_simpleCuboid = value;
		}

		public HPS.Point Center
		{
			get => m_center;
			set => m_center = value;
		}

		public Graphics3DView Graphics3DView
		{
			get => m_graphics3DView;
			set => m_graphics3DView = value;
		}

		// Protected implementation of Dispose pattern.
		protected virtual void Dispose(bool disposing)
		{
			// Repeated calls do nothing; the event is detached only on explicit disposal, not from
			// the finalizer.
			if (_disposed)
			{
				return;
			}

			if (disposing)
			{
				SurfaceItemModel.ComponentReloaded -= UpdateKeyPath;
			}

			_disposed = true;
		}

		public void UpdateKeyPath(object sender, EventArgs eventArgs)
		{
			KeyPath = SurfaceItemModel.GetKeyPath(Graphics3DView);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public SurfaceCuboid(TSurface surfaceItemModel, HPS.KeyPath keyPath, HPS.SimpleCuboid simpleCuboid, Graphics3DView graphics3DView)
		{
			SurfaceItemModel = surfaceItemModel;
			KeyPath = keyPath;
			SimpleCuboid = simpleCuboid;
			// For example, min (0,0,0) with max (4,2,6) gives diagonal (4,2,6) and centre (2,1,3).
			Center = simpleCuboid.min + (simpleCuboid.Diagonal() / 2.0f);
			Graphics3DView = graphics3DView;

			// Through this handler the surface keeps a reference to this object until Dispose
			// removes it.
			surfaceItemModel.ComponentReloaded += UpdateKeyPath;
		}

		~SurfaceCuboid()
		{
			Dispose(false);
		}
	}
}
