/*
 * Owns three 2D transform handle models and routes one shape target to the first model that
 * accepts it. Setting Target removes the old target from the active model, then offers the new one
 * to the free model and then to the line model. The drawing model is never offered a target here,
 * but it is shown, hidden and disposed with the others.
 */
using System;

using System.Collections.Generic;

using Caliburn.Micro;

using SpinFire.Graphics.Interfaces;

using SpinFire.UI.Graphics.Canvases;

namespace SpinFire.UI.Graphics.Models.Widgets.Transformations
{
	public class CommonTransformByHandles2DModel : IDisposable
	{
		private bool _isDisposed;

		private readonly Interactive2DCanvas _interactive2DCanvas;

		private FreeTransformByHandles2DModel   _freeTransformByHandles2DModel;
		private readonly DrawingTransformByHandles2DModel _drawingTransformByHandles2DModel;
		private TransformLine2DModel  _transformLine2DModel;

		private readonly List<TransformByHandles2DModel> _transformByHandles2DModels;

		private IShapeModel _target;

		/// <summary>
		/// Null when no target is set or when neither model accepted it.
		/// </summary>
		public TransformByHandles2DModel ActiveTransformByHandles2DModel { get; private set; }

		public IShapeModel Target
		{
			get => _target;
			set
			{
				// Assigning the current target again changes nothing; assigning null only removes.
				if (_target != value)
				{
					if (_target != null)
					{
						RemoveTarget();
					}
					if (value != null)
					{
						AddTarget(value);
					}
				}
			}
		}

		/// <summary>
		/// Only the managed path disposes child models; the finalizer path just marks the instance
		/// disposed.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_isDisposed)
			{
				return;
			}

			if (disposing)
			{
				this._transformByHandles2DModels.Apply(x => x.Dispose());

				ActiveTransformByHandles2DModel = null;

				_freeTransformByHandles2DModel  = null;
				_transformLine2DModel = null;
			}

			_isDisposed = true;
		}

		protected virtual void RemoveTarget()
		{
			// Only the active model is told to drop the target.
			ActiveTransformByHandles2DModel?.RemoveTarget();
			_target = null;
			ActiveTransformByHandles2DModel = null;
		}

		protected virtual void AddTarget(IShapeModel target)
		{
			// _target is kept even if no model accepts it.
			_target = target;
			
			// The free model takes priority; the line model is tried only when it refuses.
			if (_freeTransformByHandles2DModel.AddTarget(target))
			{
				ActiveTransformByHandles2DModel = _freeTransformByHandles2DModel;
				return;
			}

			if (_transformLine2DModel.AddTarget(target))
			{
				ActiveTransformByHandles2DModel = _transformLine2DModel;
			}
		}

		public void IncludeToView()
		{
			this._transformByHandles2DModels.Apply(x => x.IncludeToView());
		}

		public void ExcludeFromView()
		{
			this._transformByHandles2DModels.Apply(x => x.ExcludeFromView());
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public CommonTransformByHandles2DModel(Interactive2DCanvas interactive2DCanvas)
		{
			_interactive2DCanvas = interactive2DCanvas;

			_freeTransformByHandles2DModel   = new FreeTransformByHandles2DModel(_interactive2DCanvas);
			_transformLine2DModel  = new TransformLine2DModel(_interactive2DCanvas);
			_drawingTransformByHandles2DModel   = new DrawingTransformByHandles2DModel(_interactive2DCanvas);

			_transformByHandles2DModels = new List<TransformByHandles2DModel>
			{
				_freeTransformByHandles2DModel,
				_transformLine2DModel,
				_drawingTransformByHandles2DModel
			};
		}

		~CommonTransformByHandles2DModel()
		{
			Dispose(false);
		}
	}
}
