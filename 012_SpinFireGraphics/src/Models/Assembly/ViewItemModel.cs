/*
 * Models one captured view as an assembly tree item under a root item. The public constructor
 * takes the first matching geometry from the capture's segment and removes the reference to it
 * that sits under the root's borders segment. It then references that geometry again from a
 * subsegment of the borders segment named after the capture, with the style segment pushed.
 * OnComponentReloaded repeats that move after a reload. Camera, view conditions and cutting
 * sections are read lazily from the activated capture on the first call that needs them, then
 * cached. GetCamera moves the cached camera into the space of CAD models other than the first one.
 */
using System;
using SpinFire.Visualize.ExtendedHPS;
using System.Collections.Generic;
using System.Linq;
using SpinFire.Geometry;
using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Common;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Utilities;
namespace SpinFire.Graphics.Models.Assembly
{
	/// <summary>
	/// ViewItemModel.
	/// </summary>
	public class ViewItemModel : AssemblyItemModel
	{
		/// <summary>
		/// Default camera without near limit.
		/// </summary>
		private static readonly HPS.CameraKit s_emptyCamera = HPS.CameraKit.GetDefault().UnsetNearLimit();
		/// <summary>
		/// Capture column.
		/// </summary>
		private string m_captureColumn;
		/// <summary>
		/// CaptureConditions.
		/// </summary>
		private string[] m_captureConditions;
		/// <summary>
		/// CuttingSections.
		/// </summary>
		private HPS.CuttingSectionKit[] m_cuttingSections;
		/// <summary>
		/// Camera.
		/// </summary>
		private HPS.CameraKit m_camera;
		/// <summary>
		/// Disposed.
		/// </summary>
		private bool m_disposed;
		/// <summary>
		/// CaptureConditionalExpression.
		/// </summary>
		private HPS.ConditionalExpression m_captureConditionalExpression;
		/// <summary>
		/// Borders are loaded.
		/// </summary>
		private bool m_bordersLoaded;

		/// <summary>
		/// Root item model.
		/// </summary>
		public RootItemModel RootItemModel
		{
			// Assigned only by the constructors and cleared on dispose; OnComponentReloaded uses
			// the parent cast to RootItemModel rather than this property.
			get;
			private set;
		}

		/// <summary>
		/// AnnotationPMIItemModel.
		/// </summary>
		public AnnotationItemModel AnnotationPMIItemModel
		{
			get;
			set;
		}

		/// <summary>
		/// CADViewItemModel.
		/// </summary>
		public CADViewItemModel CADViewItemModel
		{
			get;
			set;
		}

		/// <summary>
		/// CaptureConditionalExpression.
		/// </summary>
		public HPS.ConditionalExpression CaptureConditionalExpression
		{
			get;
			private set;
		}

		/// <summary>
		/// CaptureName.
		/// </summary>
		public string CaptureName
		{
			get;
			private set;
		}

		/// <summary>
		/// Whether has geometry.
		/// </summary>
		public bool HasGeometry
		{
			get;
			private set;
		}

		/// <summary>
		/// Whether is default view.
		/// </summary>
		public bool IsDefaultView
		{
			get;
			private set;
		}

		/// <summary>
		/// GeometryData.
		/// </summary>
		public GeometryData GeometryData
		{
			get;
			private set;
		}

		/// <summary>
		/// Dispose.
		/// </summary>
		/// <param name="disposing">Disposing mode.</param>
		protected override void Dispose(bool disposing)
		{
			// A second Dispose call returns here, so the base class is disposed only once.
			if (m_disposed)
			{
				return;
			}
			if (disposing)
			{
				RootItemModel = null;
				AnnotationPMIItemModel = null;
				CADViewItemModel = null;
				// The public expression and the private m_captureConditionalExpression are
				// disposed and nulled separately, each only if set.
				if (CaptureConditionalExpression != null)
				{
					CaptureConditionalExpression.Dispose();
					CaptureConditionalExpression = null;
				}
				CaptureName = null;
				GeometryData = null;
				m_captureColumn = null;
				m_captureConditions = null;
				if (m_camera != null)
				{
					m_camera.Dispose();
					m_camera = null;
				}
				if (m_captureConditionalExpression != null)
				{
					m_captureConditionalExpression.Dispose();
					m_captureConditionalExpression = null;
				}
			}
			// The flag is set even when disposing is false, before the base call.
			m_disposed = true;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Get annotation item model.
		/// </summary>
		/// <returns>AnnotationItemModel.</returns>
		protected override AnnotationItemModel GetAnnotationItemModel()
		{
			return AnnotationPMIItemModel;
		}

		/// <summary>
		/// Find border reference for key.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <returns>ReferenceKey if found, null otherwise.</returns>
		private HPS.ReferenceKey FindBorderReference(HPS.Key key)
		{
			HPS.SearchResults borders;
			// Items of the given search type are searched under the borders segment, and each
			// result is wrapped as a reference key.
			RootItemModel.BordersSegmentKey.Find((HPS.Search.Type)268435523, (HPS.Search.Space)2, out borders);
			HPS.SearchResultsIterator borderReferenceIterator = borders.GetIterator();
			while (borderReferenceIterator.IsValid())
			{
				var referenceKey = new HPS.ReferenceKey(borderReferenceIterator.GetItem());
				HPS.Key[] targets;
				referenceKey.ShowTargets(out targets);
				// The first reference whose targets include the key is returned; if no reference
				// targets it, the loop ends and null is returned.
				if (targets.Contains(key))
				{
					return referenceKey;
				}
				borderReferenceIterator.Next();
			}
			return null;
		}

		/// <summary>
		/// Load properties.
		/// </summary>
		private void LoadProperties()
		{
			// Everything below runs only once per instance; later calls reuse the cached camera,
			// conditions and cutting sections.
			if (m_bordersLoaded)
			{
				return;
			}
			// The capture is activated and wrapped as a view; its segment supplies the conditions,
			// the camera and the cutting sections read below.
			var hpsView = HpsViewFactory.Create(new HPS.Capture(Component).Activate());
			m_captureConditions = CADModelItemModel.GetViewConditions(hpsView);
			hpsView.GetSegmentKey().ShowCamera(out m_camera);
			HPS.SearchResults cuttings;
			// Each cutting-section result is read into a kit, and the kits are kept in search
			// order.
			hpsView.GetSegmentKey().Find((HPS.Search.Type)268435495, (HPS.Search.Space)2, out cuttings);
			List<HPS.CuttingSectionKit> cuttingKits = new List<HPS.CuttingSectionKit>();
			HPS.SearchResultsIterator cuttingSectionIterator = cuttings.GetIterator();
			while (cuttingSectionIterator.IsValid())
			{
				HPS.CuttingSectionKit kit;
				new HPS.CuttingSectionKey(cuttingSectionIterator.GetItem()).Show(out kit);
				cuttingKits.Add(kit);
				cuttingSectionIterator.Next();
			}
			m_cuttingSections = cuttingKits.ToArray();
			cuttingSectionIterator.Dispose();
			cuttings.Dispose();
			hpsView.Dispose();
			// The flag is set last, so if an exception stops the load earlier, the next call tries
			// again.
			m_bordersLoaded = true;
		}

		/// <summary>
		/// Match whether model satisfies condition.
		/// </summary>
		/// <param name="values">Conditions of model.</param>
		/// <returns>True if model satisfies condition, false otherwise.</returns>
		public bool MatchCaptureCondition(string[] values)
		{
			// A view with no capture expression matches any set of values.
			return CaptureConditionalExpression == null || MatchCondition(CaptureConditionalExpression, values);
		}

		/// <summary>
		/// Get view camera.
		/// </summary>
		/// <returns>Camera.</returns>
		public HPS.CameraKit GetCamera()
		{
			LoadProperties();
			// The camera is copied, so changes made below or by the caller do not alter the cached
			// m_camera.
			var result = new HPS.CameraKit(m_camera);
			// Both sides have their near limit removed before the comparison, so a capture camera
			// equal to the default apart from its near limit counts as empty, and the method
			// returns null.
			if (new HPS.CameraKit(result).UnsetNearLimit() != s_emptyCamera)
			{
				// The camera is left as stored when the view belongs to the first CAD model in the
				// list.
				if (Graphics3DModel.CADModelItemModels.Count == 0 || CADModelItemModel != Graphics3DModel.CADModelItemModels[0])
				{
					bool cameraTransformed = false;
					// The matrix starts as identity and is multiplied by the model's
					// TransformMatrix and then by the parent's net modelling matrix, each only
					// when present.
					var mat = HPS.MatrixKit.GetDefault();
					if (CADModelItemModel.TransformMatrix != null)
					{
						cameraTransformed = true;
						_ = mat.MultiplyAndAssign(CADModelItemModel.TransformMatrix);
					}
					HPS.MatrixKit resultMatrix;
					if (CADModelItemModel.Parent.GetKeyPath() != null && CADModelItemModel.Parent.GetKeyPath().ShowNetModellingMatrix(out resultMatrix))
					{
						cameraTransformed = true;
						_ = mat.MultiplyAndAssign(resultMatrix);
					}
					if (cameraTransformed)
					{
						HPS.Point cam;
						result.ShowPosition(out cam);
						HPS.Point target;
						result.ShowTarget(out target);
						// The tiny tolerance is passed to Normalize along with the eye direction
						// from camera to target.
						HPS.Vector eyeVector = (target - cam).Normalize(false, 0.00000000000000000001f);
						HPS.Vector up;
						result.ShowUpVector(out up);
						float width;
						float height;
						result.ShowField(out width, out height);
						// The field cannot be transformed directly, so points half the width
						// either side of the target and half the height above and below it are
						// transformed. For example, width 10 with a matrix that scales by 2 gives
						// p1 and p2 at 5 units from the target, 20 apart after transform, so the
						// new width is 20.
						HPS.Vector deltaWidth = (eyeVector.Cross(up) * width / 2.0f);
						HPS.Point p1 = target - deltaWidth;
						HPS.Point p2 = target + deltaWidth;
						HPS.Vector deltaHeight = up * height / 2.0f;
						HPS.Point p3 = target - deltaHeight;
						HPS.Point p4 = target + deltaHeight;
						cam = mat.Transform(cam);
						target = mat.Transform(target);
						// The up vector is normalized again because the matrix may scale it.
						up = mat.Transform(up).Normalize(false, 0.00000000000000000001f);
						p1 = mat.Transform(p1);
						p2 = mat.Transform(p2);
						p3 = mat.Transform(p3);
						p4 = mat.Transform(p4);
						width = (float)(p2 - p1).Length();
						height = (float)(p4 - p3).Length();
						_ = result.SetPosition(cam).SetTarget(target).SetUpVector(up).SetField(width, height);
					}
				}
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Get capture conditions.
		/// </summary>
		/// <returns>Conditions.</returns>
		public string[] GetCaptureConditions()
		{
			LoadProperties();
			return m_captureConditions;
		}

		/// <summary>
		/// Get cutting sections.
		/// </summary>
		/// <returns>Cutting sections.</returns>
		public HPS.CuttingSectionKit[] GetCuttingSections()
		{
			LoadProperties();
			// A new array is returned, so callers cannot replace entries in the cached array, but
			// the kits in it are the same objects.
			return m_cuttingSections.ToArray();
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <param name="newParent">New parent.</param>
		/// <returns>A new object that is a copy of this instance.</returns>
		protected internal override AssemblyItemModel CreateCopy(AssemblyBranchItemModel newParent)
		{
			// The assembly that records the copy is newParent itself when it is a
			// SubassemblyItemModel, and its CAD model item model otherwise. The cast to
			// RootItemModel throws if newParent is not one.
			return new ViewItemModel(newParent.CADModelItemModel, newParent is SubassemblyItemModel ? (CADSubAssemblyRootItemModel)newParent : newParent.CADModelItemModel, this, (RootItemModel)newParent);
		}

		/// <summary>
		/// This method notifies the model that its component has been installed.
		/// </summary>
		protected override void OnComponentReloaded()
		{
			HPS.SearchResults borders;
			// Only the first search result is handled because of the break at the end of the loop
			// body.
			SegmentKey.Find((HPS.Search.Type)268435510, 0, out borders);
			HPS.SearchResultsIterator borderReferenceIterator = borders.GetIterator();
			while (borderReferenceIterator.IsValid())
			{
				var key = borderReferenceIterator.GetItem();
				// The old reference to the geometry under the borders segment is deleted before
				// the geometry is referenced again from the named subsegment, so the geometry is
				// not referenced from both.
				var reference = FindBorderReference(key);
				if (reference != null)
				{
					reference.Delete();
					reference.Dispose();
				}
				// SegmentKey and Key both move to the subsegment named by CaptureName.
				SegmentKey = ((RootItemModel)Parent).BordersSegmentKey.Subsegment(CaptureName);
				Key = SegmentKey;
				SegmentKey.GetStyleControl().PushSegment(Graphics3DModel.StyleManager.StyleSegmentKey);
				_ = SegmentKey.ReferenceGeometry(key);
				HasGeometry = true;
				break;
			}
			// The base notification runs after the segment has been moved.
			base.OnComponentReloaded();
		}

		/// <summary>
		/// Reload the view from its component.
		/// </summary>
		public void ReloadComponent()
		{
			// The first key of the component becomes the segment again before the border move is
			// repeated.
			var segmentKey = new HPS.SegmentKey(Component.GetKeys()[0]);
			SegmentKey = segmentKey;
			Key = SegmentKey;
			OnComponentReloaded();
		}

		/// <summary>
		/// Fix visibility.
		/// </summary>
		public override void FixVisibility()
		{
			// The view is reloaded first; the segment state key is reloaded only if a state model
			// already exists, and PMI visibility is updated last.
			Graphics3DModel.ReloadView(this);
			SegmentStateModel segmentStateModel;
			if (SegmentStateModelExists() && GetOrCreateSegmentStateModel(out segmentStateModel))
			{
				segmentStateModel.ReloadKey();
			}
			UpdatePMIVisibility();
		}

		/// <summary>
		/// Create view.
		/// </summary>
		/// <param name="graphics3DModel">Graphics3DModel.</param>
		/// <param name="cadModelItemModel">CADModelItemModel.</param>
		/// <param name="assemblyItemModel">CADSubAssemblyRootItemModel.</param>
		/// <param name="name">Name.</param>
		/// <param name="component">Component.</param>
		/// <param name="parent">Parent.</param>
		public ViewItemModel(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, CADSubAssemblyRootItemModel assemblyItemModel, string name, HPS.Component component, RootItemModel parent) :
			base(AssemblyItemType.View, graphics3DModel, cadModelItemModel, name, component, parent)
		{
			RootItemModel = parent;
			ExcludeFromTreeUtilitiesProcessing = true;
			assemblyItemModel.AddViewItemModel(this);

			// The capture column is read from the segment name here, before SegmentKey is replaced
			// by the borders subsegment.
			m_captureColumn = SegmentKey.Name();
			CaptureName = cadModelItemModel.GetUniqueCaptureConditionValue(m_captureColumn);
			HPS.SearchResults borders;
			SegmentKey.Find((HPS.Search.Type)268435510, 0, out borders);
			HPS.SearchResultsIterator borderReferenceIterator = borders.GetIterator();
			while (borderReferenceIterator.IsValid())
			{
				var key = borderReferenceIterator.GetItem();
				var reference = FindBorderReference(key);
				if (reference != null)
				{
					HPS.ConditionalExpression conditionalExpression;
					// The raw expression is kept in the private field so copies can recompute it;
					// the public expression comes from ChangeConditionValuesOnUnique.
					if (reference.ShowConditionalExpression(out conditionalExpression))
					{
						m_captureConditionalExpression = new HPS.ConditionalExpression(conditionalExpression);
						CaptureConditionalExpression = cadModelItemModel.ChangeConditionValuesOnUnique(conditionalExpression);
					}
					reference.Delete();
					reference.Dispose();
				}
				SegmentKey = parent.BordersSegmentKey.Subsegment(CaptureName);
				Key = SegmentKey;
				SegmentKey.GetStyleControl().PushSegment(graphics3DModel.StyleManager.StyleSegmentKey);
				_ = SegmentKey.ReferenceGeometry(key);
				HasGeometry = true;
				break;
			}
			// When no border reference carried an expression, the parent's border expression for
			// the column is used.
			if (CaptureConditionalExpression == null)
			{
				CaptureConditionalExpression = parent.GetBorderConditionalExpression(m_captureColumn);
			}
			var captureKey = new HPS.Exchange.Capture(Component);
			// The out value is discarded; only the boolean result is kept.
			IsDefaultView = captureKey.GetExchangeEntity().IsDefaultView(out _);
			GeometryData = new GeometryData();
		}

		/// <summary>
		/// Creates a copy from views.
		/// </summary>
		/// <param name="cadModelItemModel">CAD model item model.</param>
		/// <param name="assemblyItemModel">Assembly item model.</param>
		/// <param name="viewItemModel">ViewItemModel.</param>
		/// <param name="parent">Parent.</param>
		protected ViewItemModel(CADModelItemModel cadModelItemModel, CADSubAssemblyRootItemModel assemblyItemModel, ViewItemModel viewItemModel, RootItemModel parent) : base(cadModelItemModel, viewItemModel, parent)
		{
			RootItemModel = parent;
			ExcludeFromTreeUtilitiesProcessing = true;
			// The copy keeps the source's column and expression but works out CaptureName and the
			// public expression again against its own CAD model item model.
			m_captureColumn = viewItemModel.m_captureColumn;
			// The expression object is copied from the source view, so each view owns its own.
			m_captureConditionalExpression = viewItemModel.m_captureConditionalExpression != null ? new HPS.ConditionalExpression(viewItemModel.m_captureConditionalExpression) : null;
			if (m_captureConditionalExpression != null)
			{
				CaptureConditionalExpression = cadModelItemModel.ChangeConditionValuesOnUnique(m_captureConditionalExpression);
			}
			if (m_captureColumn != null)
			{
				CaptureName = cadModelItemModel.GetUniqueCaptureConditionValue(m_captureColumn);
			}
			if (CaptureConditionalExpression == null)
			{
				CaptureConditionalExpression = parent.GetBorderConditionalExpression(m_captureColumn);
			}
			HasGeometry = viewItemModel.HasGeometry;
			// The copy uses the source's segment and key and does not create a border subsegment
			// of its own.
			SegmentKey = viewItemModel.SegmentKey;
			Key = viewItemModel.Key;
			IsDefaultView = viewItemModel.IsDefaultView;
			assemblyItemModel.AddViewItemModel(this);

			// The new GeometryData gets the source's count of assembly item states, not the states
			// themselves.
			GeometryData = new GeometryData(viewItemModel.GeometryData.AssemblyItemStatesByAssemblyItemModel.Count);
		}
	}
}
