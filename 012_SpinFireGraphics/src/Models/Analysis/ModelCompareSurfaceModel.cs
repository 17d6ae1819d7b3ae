/*
 * Wraps the shell found in one HPS segment as a surface for a model-compare analysis. The
 * constructor records a key path running from that shell to its segment. GetKeyPath copies this
 * path and, when given a view, appends the compare model's path for that view. Highlighting adds
 * or removes the parent model's highlight style on the segment. Dispose releases the stored path
 * and drops every reference.
 */
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Managers;
using System;
using System.Threading;

namespace SpinFire.Graphics.Models.Analysis
{
	public class ModelCompareSurfaceModel : ISurface, IDisposable
	{
		private bool _disposed;

		private ModelCompareModel _sdeM2MModel;

		private Graphics3DModel _parentGraphicsModel;

		private KeyPath _keyPath;

		private SegmentKey _segmentKey;

		private EventHandler<EventArgs> _componentReloaded;

		public event EventHandler<EventArgs> ComponentReloaded
		{
			add
			{
				// Lock-free subscribe: if another thread changes the delegate between the read and
				// the CompareExchange, the loop rereads and retries so neither change is lost.
				EventHandler<EventArgs> eventHandler = this._componentReloaded;
				EventHandler<EventArgs> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this._componentReloaded, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				// Unsubscribe uses the same retry loop as add.
				EventHandler<EventArgs> eventHandler = this._componentReloaded;
				EventHandler<EventArgs> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this._componentReloaded, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		public bool? IsVisible
		{
			get
			{
				// Always reports visible.
				return new bool?(true);
			}
		}

		public Key Key { get; private set; }

		public Component Component
		{
			get
			{
				// No component backs this surface.
				return null;
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (this._disposed)
			{
				return;
			}
			// Managed members are touched only on explicit Dispose; the finalizer skips this
			// block.
			if (disposing)
			{
				this._keyPath.Dispose();
				this._keyPath = null;
				this._segmentKey = null;
				this.Key = null;
				this._parentGraphicsModel = null;
				this._sdeM2MModel = null;
			}
			this._disposed = true;
		}

		public void SetHighlightForMeasurementStyle(bool isHighlighted)
		{
			if (isHighlighted)
			{
				// Pushes the highlight style under the shared rendering condition; Flush below
				// removes that same style again.
				this._segmentKey.GetStyleControl().PushSegment(this._parentGraphicsModel.StyleManager.HighlightStyle, SegmentStyleManager.RenderingCondition);
				return;
			}
			this._segmentKey.GetStyleControl().Flush(this._parentGraphicsModel.StyleManager.HighlightStyle);
		}

		public KeyPath GetKeyPath(Graphics3DView graphics3DView)
		{
			// Builds on a copy, so PushBack never extends the stored path.
			KeyPath keyPath = new KeyPath(this._keyPath);
			if (graphics3DView == null)
			{
				return keyPath;
			}
			keyPath.PushBack(this._sdeM2MModel.GetKeyPath(graphics3DView));
			return keyPath;
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		public ModelCompareSurfaceModel(SegmentKey segmentKey, ModelCompareModel modelCompareModel, Graphics3DModel graphics3DModel)
		{
			this._segmentKey = segmentKey;
			this._parentGraphicsModel = graphics3DModel;
			SearchResults searchResults;
			segmentKey.Find(Search.Type.Shell, Search.Space.SegmentOnly, out searchResults);
			ShellKey key = new ShellKey(searchResults.GetIterator().GetItem());
			this.Key = key;
			this._sdeM2MModel = modelCompareModel;
			this._keyPath = new KeyPath();
			// Leaf first: the shell, then its segment.
			this._keyPath.PushBack(key).PushBack(segmentKey);
		}

		~ModelCompareSurfaceModel()
		{
			// Passes false, so only the disposed flag is set.
			this.Dispose(false);
		}
	}
}
