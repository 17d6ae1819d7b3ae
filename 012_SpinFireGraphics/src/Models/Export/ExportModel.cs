/*
 * Shared base for export formats. It exposes settings-backed flags, an OptionChanged event, and a
 * pair of camera helpers that fit each view's camera to its drawn extent before output and put it
 * back afterward. SetUpCameraForExport(GraphicsModel) must run before ResetCameraAfterExport,
 * because the reset reads the field sizes and dolly offsets that the setup stored by position in
 * _cameraInitialDimensionsAndPosition. The virtual hooks for options, screenshots and file export
 * do nothing here, and ExportFile returns false until a subclass overrides it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Drawing;
using HPS;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Layouts;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;
using Point = HPS.Point;

namespace SpinFire.Graphics.Models.Export;

public abstract class ExportModel : ImportExportModel
{
    #region Public

#region Events

    /// <summary>
    /// Raised only through NotifyOptionChanged, carrying the option and its new and old values.
    /// </summary>
    public event EventHandler<OptionValueChangedEventArgs>? OptionChanged;

#endregion

#region Properties

    [SuppressMessage("ReSharper", "VirtualMemberNeverOverridden.Global")]
    public abstract string SaveFilePath { get; set; }

#endregion

#endregion

    #region Protected


#region Properties

    /// <summary>
    /// Reads through to the options model, so it is null when OptionsModel is null.
    /// </summary>
    public override ISettingsWrapper? Settings => OptionsModel?.Settings;

    public ExportModelType ExportModelType { get; protected set; }

    public bool IsConversionEnabled
    {
        get
        {
            // False unless the application settings define an IsConversionEnabled property;
            // otherwise the stored value converted to bool.
            return Settings?.GetApplicationSettingsBase().Properties["IsConversionEnabled"] != null &&
                   Convert.ToBoolean(Settings["IsConversionEnabled"]);
        }
        set
        {
            // Does nothing when the property is not defined or already holds the value, so Save
            // runs only on an actual change.
            if (Settings?.GetApplicationSettingsBase().Properties["IsConversionEnabled"] == null ||
                Convert.ToBoolean(Settings["IsConversionEnabled"]) == value)
            {
                return;
            }

            Settings["IsConversionEnabled"] = value;
            Settings.Save();
        }
    }

#endregion

#region Methods

    /// <summary>
    /// Centers one view's camera on that view's drawn extent and sizes its field to cover it
    /// exactly, recording the previous field and the dolly offset for the later reset.
    /// </summary>
    protected void SetUpCameraForExport(GraphicsView graphicsView)
    {
        HPS.SegmentKey segmentKey = graphicsView.SegmentKey;
        KeyPath keyPath = graphicsView.KeyPath;

        keyPath.ComputeExtent(out HPS.Rectangle extent);

        Point topLeft = new(extent.left, extent.top, 0);
        Point bottomRight = new(extent.right, extent.bottom, 0);

        // Center of the extent in inner-window space; for example left -1, right 1, top 1, bottom
        // -1 gives (0, 0, 0).
        Point extentCenterPoint = new((topLeft.x + bottomRight.x) / 2, (topLeft.y + bottomRight.y) / 2, 0);

        keyPath.ConvertCoordinate(Coordinate.Space.InnerWindow, extentCenterPoint, Coordinate.Space.Camera,
            out Point domainExtentCenterPoint);
        // z is cleared so the offset computed below lies in the camera's x/y plane.
        domainExtentCenterPoint.z = 0;

        keyPath.ShowNetCamera(out CameraKit netCamera);
        netCamera.ShowPosition(out Point netCameraPosition);
        keyPath.ConvertCoordinate(Coordinate.Space.World, netCameraPosition, Coordinate.Space.Camera,
            out Point domainCameraPosition);

        // Offset from the extent center to the camera position in camera space. Dollying by its
        // negation moves the camera onto the center, so an offset of (0.2, 0.1) gives Dolly(-0.2,
        // -0.1, 0).
        var offsetForDolly = domainCameraPosition - domainExtentCenterPoint;

        CameraControl cameraControl = segmentKey.GetCameraControl();

        cameraControl.Dolly(-offsetForDolly.x, -offsetForDolly.y, 0);

        // The corners are converted after the dolly, so the field is measured in the moved
        // camera's space.
        keyPath.ConvertCoordinate(Coordinate.Space.InnerWindow, topLeft, Coordinate.Space.Camera, out Point domainTopLeft);
        keyPath.ConvertCoordinate(Coordinate.Space.InnerWindow, bottomRight, Coordinate.Space.Camera,
            out Point domainBottomRight);

        Vector cameraOffstet = domainTopLeft - domainBottomRight;

        // Abs makes the size positive whichever corner has the larger coordinate.
        cameraOffstet.x = Math.Abs(cameraOffstet.x);
        cameraOffstet.y = Math.Abs(cameraOffstet.y);

        // The current field is read before SetField overwrites it, so that the original can be
        // restored.
        cameraControl.ShowField(out float width, out float height);

        cameraControl.SetField(cameraOffstet.x, cameraOffstet.y);

        // Entries are appended in call order, and ResetCameraAfterExport uses the same index for
        // the same view.
        _cameraInitialDimensionsAndPosition.Add(new CameraManipulationData(new SizeF(width, height), offsetForDolly));
    }

    protected void SetUpCameraForExport(GraphicsModel graphicsModel)
    {
        // A fresh list is started on each call, so only the views of this setup are restored.
        _cameraInitialDimensionsAndPosition = [];

        // For a 3D model only an active CustomLayout is handled, with one call per layout view;
        // any other 3D layout leaves the list empty.
        if (graphicsModel is Graphics3DModel graphics3DModel)
        {
            if (graphics3DModel.ActiveLayout is CustomLayout customLayout)
            {
                foreach (LayoutView layoutView in customLayout.GraphicsLayoutViews)
                {
                    SetUpCameraForExport(layoutView.ViewRectangle.Graphics3DView);
                }
            }
        }
        else
        {
            SetUpCameraForExport(graphicsModel.SelectedGraphicsView);
        }

        // Redraws synchronously so the changed cameras take effect before the caller renders.
        graphicsModel.SynchronousUpdateCanvas();
    }

    /// <summary>
    /// Undoes SetUpCameraForExport by restoring each view's recorded field and dollying by the
    /// stored offset, which reverses the earlier negated dolly. Entries are matched to views by
    /// index, so the layout views must be the same, and in the same order, as during setup.
    /// </summary>
    protected void ResetCameraAfterExport(GraphicsModel graphicsModel)
    {
        if (graphicsModel is Graphics3DModel graphics3DModel)
        {
            if (graphics3DModel.ActiveLayout is CustomLayout customLayout)
            {
                for (var i = 0; i < customLayout.GraphicsLayoutViews.Count; i++)
                {
                    HPS.SegmentKey segmentKey = customLayout.GraphicsLayoutViews[i].ViewRectangle.Graphics3DView.SegmentKey;

                    HPS.CameraControl cameraControl = segmentKey.GetCameraControl();
                    cameraControl.SetField(_cameraInitialDimensionsAndPosition[i].Item1.Width,
                        _cameraInitialDimensionsAndPosition[i].Item1.Height);
                    cameraControl.Dolly(_cameraInitialDimensionsAndPosition[i].Item2.x,
                        _cameraInitialDimensionsAndPosition[i].Item2.y, 0);
                }
            }
        }
        else
        {
            // Non-3D models use entry 0, the single entry recorded for the selected view.
            HPS.SegmentKey segmentKey = graphicsModel.SelectedGraphicsView.SegmentKey;

            HPS.CameraControl cameraControl = segmentKey.GetCameraControl();
            cameraControl.SetField(_cameraInitialDimensionsAndPosition[0].Item1.Width,
                _cameraInitialDimensionsAndPosition[0].Item1.Height);
            cameraControl.Dolly(_cameraInitialDimensionsAndPosition[0].Item2.x,
                _cameraInitialDimensionsAndPosition[0].Item2.y, 0);
        }

        graphicsModel.SynchronousUpdateCanvas();
    }

    public virtual void OnOptionChanged(OptionModel optionModel, object newValue, object oldValue)
    {
    }

    protected void NotifyOptionChanged(OptionModel optionModel, object newValue, object oldValue)
    {
        OptionChanged?.Invoke(this, new OptionValueChangedEventArgs(optionModel, newValue, oldValue));
    }

    public virtual void UpdateNonImageSettingsOptions()
    {
    }

    /// <summary>
    /// The default leaves camera moves enabled and changes nothing.
    /// </summary>
    public virtual void SetUpCameraForScreenshot(GraphicsModel graphicsModel, out bool isCameraMovesEnabled)
    {
        isCameraMovesEnabled = true;
    }

    public virtual void ResetCameraAfterScreenshot(GraphicsModel graphicsModel)
    {
    }

    public virtual bool ExportFile(GraphicsModel graphicsModel, out string errorMessage,
        CancellationToken cancellationToken = default)
    {
        errorMessage = string.Empty;
        return false;
    }

#endregion

    /// <summary>
    /// One entry per view set up for export, in setup order; it is null until
    /// SetUpCameraForExport(GraphicsModel) first runs.
    /// </summary>
    private List<CameraManipulationData> _cameraInitialDimensionsAndPosition;

    /// <summary>
    /// Item1 is the field width and height before export, and Item2 is the offset whose negation
    /// was used to dolly.
    /// </summary>
    private readonly struct CameraManipulationData(SizeF initialDimension, Vector initialDollyOffset)
    {
        public readonly SizeF Item1 = initialDimension;
        public readonly Vector Item2 = initialDollyOffset;
    }


    /// <summary>
    /// Sets Prefix to "Export" and stores the given name on the base model.
    /// </summary>
    protected ExportModel(string name, ImportExportOptionsModel importExportOptionsModel) : base(importExportOptionsModel)
    {
        Prefix = "Export";
        Name = name;
    }

#endregion
}
