/*
 * Keeps the 3D viewer's settings for shadows, reflection, bloom and ambient occlusion, and sends
 * each change straight to the renderer. Each property setter stores its value and calls the Update
 * method for its effect group, which writes the whole group into one of two kits. Scene effects go
 * through VisualEffectsKit onto the view's segment and refresh the view; bloom and occlusion go
 * through PostProcessEffectsKit onto the window and redraw the canvas. Simple shadow and
 * reflection also need a ground plane built from the model's bounding box by PrepareCuttingPlane,
 * which must run before their Update methods so the plane and attenuation scale are current.
 */
using System;
using Caliburn.Micro;
using SpinFire.Common.Properties;
using SpinFire.Graphics.Messages;

namespace SpinFire.Graphics.Models
{
	public class RenderingEffectsModel : IHandle<ActiveCoordinateSystemChangedMessage>
	{
		/// <summary>
		/// Fraction of the model's height by which the shadow and reflection plane sits below the
		/// model's lowest point; 0.05 puts it 5% of the height lower.
		/// </summary>
		internal const float DefaultReflectiveSurfacePosition = 0.05f;

		private Graphics3DModel mGraphics3DModel;

		private Graphics3DView mGraphics3DView;

		private bool mSimpleShadowEnabled;

		private bool mShadowMapEnabled;

		// Simple reflection
		private bool mReflectionEnabled;

		// Bloom 
		private bool mBloomEnabled;

		private bool mOcclusionEnabled;

		private uint mSimpleShadowResolution;

		private uint mSimpleShadowBlurring;

		private bool mSimpleShadowIgnoreTransparency;

		private uint mShadowMapSamples;

		private uint mShadowMapResolution;

		private bool mShadowMapViewDependence;

		private bool mShadowMapJitter;

		private float mReflectionOpacity;

		private uint mReflectionBlurring;

		private bool mReflectionFading;

		private float mAttenuationNearDistance;

		private float mAttenuationFarDistance;

		private HPS.PostProcessEffects.Bloom.Shape mBloomShape;

		private float mBloomStrength;

		private uint mBloomBlur;

		private float mOcclusionStrength;

		private HPS.PostProcessEffects.AmbientOcclusion.Quality mOcclusionQuality;

		private float mReflectiveSurfacePosition = DefaultReflectiveSurfacePosition;

		/// <summary>
		/// Height of the model's bounding cuboid along z, set by SetScaleValues.
		/// </summary>
		private float mModelVisualBoundingThickness;

		/// <summary>
		/// Multiplier applied to both reflection attenuation distances. It stays 0 until
		/// SetScaleValues first runs, so those distances only scale with model size once a plane
		/// has been prepared.
		/// </summary>
		private float mReflectiveSurfaceCoefficient;

		public HPS.VisualEffectsKit VisualEffectsKit { get; private set; }

		public HPS.PostProcessEffectsKit PostProcessEffectsKit { get; private set; }

		public bool SimpleShadowEnabled
		{
			get => mSimpleShadowEnabled;
			// Enabling recomputes the plane first, so the shadow lands under the current model
			// bounds; disabling only sends the off flag.
			set
			{
				mSimpleShadowEnabled = value;
				if (mSimpleShadowEnabled)
				{
					PrepareCuttingPlane();
				}
				UpdateSimpleShadowProperties();
			}
		}

		public bool ShadowMapEnabled
		{
			get => mShadowMapEnabled;
			set
			{
				mShadowMapEnabled = value;
				UpdateShadowMapsProperties();
			}
		}

		public bool ReflectionEnabled
		{
			get => mReflectionEnabled;
			// As with simple shadows, enabling refreshes the plane and the attenuation coefficient
			// before the reflection settings are sent.
			set
			{
				mReflectionEnabled = value;
				if (mReflectionEnabled)
				{
					PrepareCuttingPlane();
				}
				UpdateSimpleReflectionProperties();
			}
		}

		public bool BloomEnabled
		{
			get => mBloomEnabled;
			set
			{
				mBloomEnabled = value;
				UpdateBloomProperties();
			}
		}

		public bool OcclusionEnabled
		{
			get => mOcclusionEnabled;
			set
			{
				mOcclusionEnabled = value;
				UpdateOcclusionProperties();
			}
		}

		public uint SimpleShadowResolution
		{
			get => mSimpleShadowResolution;
			set
			{
				mSimpleShadowResolution = value;
				UpdateSimpleShadowProperties();
			}
		}

		public uint SimpleShadowBlurring
		{
			get => mSimpleShadowBlurring;
			set
			{
				mSimpleShadowBlurring = value;
				UpdateSimpleShadowProperties();
			}
		}

		public bool SimpleShadowIgnoreTransparency
		{
			get => mSimpleShadowIgnoreTransparency;
			set
			{
				mSimpleShadowIgnoreTransparency = value;
				UpdateSimpleShadowProperties();
			}
		}

		public uint ShadowMapResolution
		{
			get => mShadowMapResolution;
			set
			{
				mShadowMapResolution = value;
				UpdateShadowMapsProperties();
			}
		}

		public uint ShadowMapSamples
		{
			get => mShadowMapSamples;
			set
			{
				mShadowMapSamples = value;
				UpdateShadowMapsProperties();
			}
		}

		public bool ShadowMapViewDependence
		{
			get => mShadowMapViewDependence;
			set
			{
				mShadowMapViewDependence = value;
				UpdateShadowMapsProperties();
			}
		}

		public bool ShadowMapJitter
		{
			get => mShadowMapJitter;
			set
			{
				mShadowMapJitter = value;
				UpdateShadowMapsProperties();
			}
		}

		public float ReflectionOpacity
		{
			get => mReflectionOpacity;
			set
			{
				mReflectionOpacity = value;
				UpdateSimpleReflectionProperties();
			}
		}

		public uint ReflectionBlurring
		{
			get => mReflectionBlurring;
			set
			{
				mReflectionBlurring = value;
				UpdateSimpleReflectionProperties();
			}
		}

		public bool ReflectionFading
		{
			get => mReflectionFading;
			set
			{
				mReflectionFading = value;
				UpdateSimpleReflectionProperties();
			}
		}

		public float AttenuationNearDistance
		{
			get => mAttenuationNearDistance;
			set
			{
				mAttenuationNearDistance = value;
				UpdateSimpleReflectionProperties();
			}
		}

		public float AttenuationFarDistance
		{
			get => mAttenuationFarDistance;
			set
			{
				mAttenuationFarDistance = value;
				UpdateSimpleReflectionProperties();
			}
		}

		/// <summary>
		/// Exposes mReflectiveSurfacePosition, the offset ratio that SetScaleValues uses to place
		/// the plane.
		/// </summary>
		public float PlaneOffsetRatio
		{
			get => mReflectiveSurfacePosition;
			set
			{
				// The plane and coefficient are recomputed even if both effects are off, and then
				// both groups are sent, so the kit gets the new plane and reflection attenuation
				// uses the new coefficient.
				mReflectiveSurfacePosition = value;
				PrepareCuttingPlane();
				UpdateSimpleShadowProperties();
				UpdateSimpleReflectionProperties();
			}
		}

		public float BloomStrength
		{
			get => mBloomStrength;
			set
			{
				mBloomStrength = value;
				UpdateBloomProperties();
			}
		}

		public uint BloomBlur
		{
			get => mBloomBlur;
			set
			{
				mBloomBlur = value;
				UpdateBloomProperties();
			}
		}

		public HPS.PostProcessEffects.Bloom.Shape BloomShape
		{
			get => mBloomShape;
			set
			{
				mBloomShape = value;
				UpdateBloomProperties();
			}
		}

		public float OcclusionStrength
		{
			get => mOcclusionStrength;
			set
			{
				mOcclusionStrength = value;
				UpdateOcclusionProperties();
			}
		}

		public HPS.PostProcessEffects.AmbientOcclusion.Quality OcclusionQuality
		{
			get => mOcclusionQuality;
			set
			{
				mOcclusionQuality = value;
				UpdateOcclusionProperties();
			}
		}

		public bool SettingsDifferFromDefaults
		{
			get
			{
				// Compares each field with its stored setting, casting doubles to float the same
				// way LoadEffectsSettings does, so an unchanged value compares equal. Enum
				// settings are parsed by name, which throws if the stored string is not a member.
				// Occlusion counts as a difference whenever it is on, because its reset state is
				// off rather than a stored setting.
				return mReflectiveSurfacePosition != DefaultReflectiveSurfacePosition ||
				       mSimpleShadowEnabled != Viewer3DSettings.Default.SimpleShadowEnabled ||
				       mSimpleShadowResolution != Viewer3DSettings.Default.SimpleShadowResolution ||
				       mSimpleShadowBlurring != Viewer3DSettings.Default.SimpleShadowBlurring ||
				       mSimpleShadowIgnoreTransparency != Viewer3DSettings.Default.SimpleShadowIgnoreTransparency ||
				       mShadowMapEnabled != Viewer3DSettings.Default.ShadowMapEnabled ||
				       mShadowMapSamples != Viewer3DSettings.Default.ShadowMapSamples ||
				       mShadowMapResolution != Viewer3DSettings.Default.ShadowMapResolution ||
				       mShadowMapViewDependence != Viewer3DSettings.Default.ShadowMapViewDependence ||
				       mShadowMapJitter != Viewer3DSettings.Default.ShadowMapJitter ||
				       mReflectionEnabled != Viewer3DSettings.Default.SimpleReflectionEnabled ||
				       mReflectionOpacity != (float)Viewer3DSettings.Default.SimpleReflectionOpacity ||
				       mReflectionBlurring != Viewer3DSettings.Default.SimpleReflectionBlurring ||
				       mReflectionFading != Viewer3DSettings.Default.SimpleReflectionFading ||
				       mAttenuationNearDistance != (float)Viewer3DSettings.Default.SimpleReflectionAttenuationNearDistance ||
				       mAttenuationFarDistance != (float)Viewer3DSettings.Default.SimpleReflectionAttenuationFarDistance ||
				       mBloomEnabled != Viewer3DSettings.Default.BloomEnabled ||
				       mBloomStrength != Viewer3DSettings.Default.BloomStrength ||
				       mBloomBlur != Viewer3DSettings.Default.BloomBlur ||
				       mBloomShape !=
				       (HPS.PostProcessEffects.Bloom.Shape)Enum.Parse(typeof(HPS.PostProcessEffects.Bloom.Shape),
					       Viewer3DSettings.Default.BloomShape) ||
				       mOcclusionEnabled ||
				       mOcclusionStrength != Viewer3DSettings.Default.AmbientOcclusionStrength ||
				       mOcclusionQuality !=
				       (HPS.PostProcessEffects.AmbientOcclusion.Quality)Enum.Parse(
					       typeof(HPS.PostProcessEffects.AmbientOcclusion.Quality),
					       Viewer3DSettings.Default.AmbientOcclusionQuality);
			}
		}

		/// <summary>
		/// Updates visual effects applied to a scene.
		/// </summary>
		private void UpdateVisualEffects()
		{
			// Scene effects belong to the view's segment, and the view must be updated before the
			// change shows.
			mGraphics3DView.SegmentKey.SetVisualEffects(VisualEffectsKit);
			mGraphics3DView.Update();
		}

		/// <summary>
		/// Updates post-processing effects applied to an image.
		/// </summary>
		private void UpdatePostProcessEffects()
		{
			// Post-process effects belong to the window, so they are set on the window key and the
			// canvas is redrawn.
			mGraphics3DModel.ViewControl.WindowKey.SetPostProcessEffects(PostProcessEffectsKit);
			mGraphics3DModel.UpdateCanvas();
		}

		/// <summary>
		/// Updates simple shadow rendering effect settings.
		/// </summary>
		private void UpdateSimpleShadowProperties()
		{
			// Each Update method resends its whole group, so changing one value rewrites every
			// setting of that effect.
			VisualEffectsKit.SetSimpleShadow(mSimpleShadowEnabled, mSimpleShadowResolution, mSimpleShadowBlurring,
				mSimpleShadowIgnoreTransparency);
			UpdateVisualEffects();
		}

		/// <summary>
		/// Updates shadow maps rendering effect settings.
		/// </summary>
		private void UpdateShadowMapsProperties()
		{
			VisualEffectsKit.SetShadowMaps(mShadowMapEnabled, mShadowMapSamples, mShadowMapResolution,
				mShadowMapViewDependence, mShadowMapJitter);
			UpdateVisualEffects();
		}

		/// <summary>
		/// Updates simple reflection rendering effect settings.
		/// </summary>
		private void UpdateSimpleReflectionProperties()
		{
			// The attenuation distances act as percentages of the height from the plane to the top
			// of the model, since the coefficient is that height divided by 100.
			VisualEffectsKit.SetSimpleReflection(mReflectionEnabled, mReflectionOpacity, mReflectionBlurring,
				mReflectionFading, mAttenuationNearDistance * mReflectiveSurfaceCoefficient,
				mAttenuationFarDistance * mReflectiveSurfaceCoefficient);
			UpdateVisualEffects();
		}

		/// <summary>
		/// Updates bloom post-processing effect settings.
		/// </summary>
		private void UpdateBloomProperties()
		{
			PostProcessEffectsKit.SetBloom(mBloomEnabled, mBloomStrength, mBloomBlur, mBloomShape);
			UpdatePostProcessEffects();
		}

		/// <summary>
		/// Updates ambient occlusion post-processing effect settings.
		/// </summary>
		private void UpdateOcclusionProperties()
		{
			PostProcessEffectsKit.SetAmbientOcclusion(mOcclusionEnabled, mOcclusionStrength, mOcclusionQuality);
			UpdatePostProcessEffects();
		}

		/// <summary>
		/// Update all rendering effects.
		/// </summary>
		private void UpdateAll()
		{
			// Ambient occlusion is left out, so its kit settings change only through the occlusion
			// properties.
			UpdateSimpleShadowProperties();
			UpdateShadowMapsProperties();
			UpdateSimpleReflectionProperties();
			UpdateBloomProperties();
		}

		/// <summary>
		/// Reloads every setting from Viewer3DSettings except whether occlusion is on, and sends
		/// nothing to the kits; both callers follow it with PrepareCuttingPlane or UpdateAll.
		/// </summary>
		private void LoadEffectsSettings()
		{
			mReflectiveSurfacePosition = DefaultReflectiveSurfacePosition;
			mSimpleShadowEnabled = Viewer3DSettings.Default.SimpleShadowEnabled;
			mSimpleShadowResolution = Viewer3DSettings.Default.SimpleShadowResolution;
			mSimpleShadowBlurring = Viewer3DSettings.Default.SimpleShadowBlurring;
			mSimpleShadowIgnoreTransparency = Viewer3DSettings.Default.SimpleShadowIgnoreTransparency;
			mShadowMapEnabled = Viewer3DSettings.Default.ShadowMapEnabled;
			mShadowMapSamples = Viewer3DSettings.Default.ShadowMapSamples;
			mShadowMapResolution = Viewer3DSettings.Default.ShadowMapResolution;
			mShadowMapViewDependence = Viewer3DSettings.Default.ShadowMapViewDependence;
			mShadowMapJitter = Viewer3DSettings.Default.ShadowMapJitter;
			mReflectionEnabled = Viewer3DSettings.Default.SimpleReflectionEnabled;
			mReflectionOpacity = (float)Viewer3DSettings.Default.SimpleReflectionOpacity;
			mReflectionBlurring = Viewer3DSettings.Default.SimpleReflectionBlurring;
			mReflectionFading = Viewer3DSettings.Default.SimpleReflectionFading;
			mAttenuationNearDistance = (float)Viewer3DSettings.Default.SimpleReflectionAttenuationNearDistance;
			mAttenuationFarDistance = (float)Viewer3DSettings.Default.SimpleReflectionAttenuationFarDistance;
			mBloomEnabled = Viewer3DSettings.Default.BloomEnabled;
			mBloomStrength = Viewer3DSettings.Default.BloomStrength;
			mBloomBlur = Viewer3DSettings.Default.BloomBlur;
			mBloomShape =
				(HPS.PostProcessEffects.Bloom.Shape)Enum.Parse(typeof(HPS.PostProcessEffects.Bloom.Shape),
					Viewer3DSettings.Default.BloomShape);
			mOcclusionStrength = Viewer3DSettings.Default.AmbientOcclusionStrength;
			mOcclusionQuality =
				(HPS.PostProcessEffects.AmbientOcclusion.Quality)Enum.Parse(
					typeof(HPS.PostProcessEffects.AmbientOcclusion.Quality),
					Viewer3DSettings.Default.AmbientOcclusionQuality);
		}

		/// <summary>
		/// Re-expresses the bounding cuboid and the plane normal in the active coordinate system by
		/// applying the inverse of its matrix; with the default matrix both are left unchanged.
		/// </summary>
		private void TransformCuttingVolume(ref HPS.SimpleCuboid boundingVolume, ref HPS.Vector scaleVector)
		{
			var activeCSMatrix = mGraphics3DModel.ActiveCoordinateSystemMatrix;
			if (activeCSMatrix != HPS.MatrixKit.GetDefault())
			{
				activeCSMatrix = activeCSMatrix.Invert();
				// The min and max corners are expanded to all eight box corners before
				// transforming, because a rotation can move any corner to a new extreme; a fresh
				// axis-aligned box is then accumulated around the transformed corners.
				var bboxPoints = Utilities.BoundingBoxUtilities.GetEightPointAxisAlignedBoundingBox(
					new[] { boundingVolume.min, boundingVolume.max });
				bboxPoints = activeCSMatrix.Transform(bboxPoints);
				var transformedBBoxPoints = Utilities.BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();
				Utilities.BoundingBoxUtilities.AccumulateAxisAlignedBoundingBox(bboxPoints, ref transformedBBoxPoints);
				boundingVolume.min = transformedBBoxPoints[0];
				boundingVolume.max = transformedBBoxPoints[1];
				// The normal goes through the same inverse matrix, so the plane and the light
				// direction follow the coordinate system.
				scaleVector = activeCSMatrix.Transform(scaleVector);
			}
		}

		/// <summary>
		/// Prepares scale values based on the bounding of the model.
		/// </summary>
		private void PrepareCuttingPlane()
		{
			// The order matters: SetScaleValues expects a cuboid and normal that are already in
			// the active coordinate system.
			CalculateScaleValues(out var cuttingVolume, out var scaleVector);
			SetScaleValues(cuttingVolume, scaleVector);
		}

		/// <summary>
		/// Calculates the appropriate cutting planes and scale factors for current volume model.
		/// </summary>
		/// <param name="cuboid">Cutting planes.</param>
		/// <param name="normal">Scale factors.</param>
		public void CalculateScaleValues(out HPS.SimpleCuboid cuboid, out HPS.Vector normal)
		{
			// Reads the model segment's bounding volume; only the cuboid is used, and the sphere
			// is discarded.
			mGraphics3DModel.ModelSegmentKey.ShowBounding(out var boundingKit);
			boundingKit.ShowVolume(out var sphere, out cuboid);
			// Starts from +z, which after transformation becomes both the plane normal and the
			// shadow light direction.
			normal = new HPS.Vector(0, 0, 1);
			TransformCuttingVolume(ref cuboid, ref normal);
		}

		/// <summary>
		/// Sets the appropriate cutting planes and scale factors for current volume model.
		/// </summary>
		/// <param name="cuboid">Cutting planes.</param>
		/// <param name="normal">Scale factors.</param>
		public void SetScaleValues(HPS.SimpleCuboid cuboid, HPS.Vector normal)
		{
			mModelVisualBoundingThickness = cuboid.max.z - cuboid.min.z;
			var lowestPosition = cuboid.min.z;
			// Places the plane below the lowest point by the offset ratio. For example, min.z 2,
			// max.z 12 and ratio 0.05 give thickness 10 and z = 2 − 0.5 = 1.5, so with normal
			// (0,0,1) the plane is z = 1.5.
			var z = lowestPosition - mModelVisualBoundingThickness * mReflectiveSurfacePosition;
			var plane = new HPS.Plane(normal.x, normal.y, normal.z, -z);

			// One plane serves both reflection and shadow, and shadows are cast along that plane's
			// normal.
			VisualEffectsKit
				.SetSimpleReflectionPlane(plane)
				.SetSimpleShadowPlane(plane)
				.SetSimpleShadowLightDirection(normal);

			// This is the height from the plane to the model's top, divided by 100. Continuing the
			// example, (10 + 0.5) / 100 = 0.105, so a near attenuation of 50 is sent as 5.25.
			mReflectiveSurfaceCoefficient = (mModelVisualBoundingThickness + mModelVisualBoundingThickness * mReflectiveSurfacePosition) / 100;
		}

		/// <summary>
		/// Restores the stored settings, recomputes the plane whether or not shadow or reflection
		/// is on, sends the shadow, shadow map, reflection and bloom groups, and then turns
		/// occlusion off.
		/// </summary>
		public void ResetToDefault()
		{
			LoadEffectsSettings();
			PrepareCuttingPlane();
			UpdateAll();
			// Going through the property sends the occlusion group, which UpdateAll skips, and
			// redraws the canvas.
			OcclusionEnabled = false;
		}

		public void Handle(ActiveCoordinateSystemChangedMessage message)
		{
			// The plane depends on the active coordinate system, so it is rebuilt here only when
			// an effect that uses it is on; turning one on later rebuilds it in its setter.
			if (mSimpleShadowEnabled || mReflectionEnabled)
			{
				PrepareCuttingPlane();
				UpdateVisualEffects();
			}
		}

		public RenderingEffectsModel(Graphics3DModel graphics3DModel, Graphics3DView graphics3DView)
		{
			mGraphics3DModel = graphics3DModel;
			mGraphics3DView = graphics3DView;
			// This subscription routes ActiveCoordinateSystemChangedMessage to Handle.
			mGraphics3DModel.Events.Subscribe(this);

			// Default values.
			mSimpleShadowEnabled = false;
			mShadowMapEnabled = false;
			mReflectionEnabled = false;
			mBloomEnabled = false;
			mOcclusionEnabled = false;

			// The kits are created before any Update call, because every Update method writes into
			// them.
			VisualEffectsKit = new HPS.VisualEffectsKit();
			PostProcessEffectsKit = new HPS.PostProcessEffectsKit();

			// Overwrites the flags above with stored settings, leaving only occlusion at false.
			LoadEffectsSettings();
			// Simple shadows are drawn in black at half opacity; this color is set only here and
			// not reset by ResetToDefault.
			VisualEffectsKit.SetSimpleShadowColor(new HPS.RGBAColor(0, 0, 0, 0.5f));
			// The plane is computed only when shadow or reflection starts out enabled; otherwise
			// the coefficient stays 0 until one is enabled or the offset ratio changes.
			if (mSimpleShadowEnabled || mReflectionEnabled)
			{
				PrepareCuttingPlane();
			}
			// Sends every group except occlusion to the view and canvas.
			UpdateAll();
		}
	}
}
