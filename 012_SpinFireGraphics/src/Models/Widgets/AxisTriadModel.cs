using System;
using HPS;
using SpinFire.IO.Options.Visualization;

namespace SpinFire.Graphics.Models.Widgets
{
    /// <summary>
    /// Model to hold the axis triad widget-specific viewing parameters.
    /// </summary>
    public sealed class AxisTriadModel : WidgetModel, IDisposable
    {
        /// <summary>
        /// Material palette for triad
        /// </summary>
        public const string MaterialName = "TriadMaterial";

        #region Private fields

        /// <summary>
        /// Graphics3DView that we are modifying
        /// </summary>
        private readonly Graphics3DView _graphics3DView;

        /// <summary>
        /// HOOPS axist triad control
        /// </summary>
        private readonly AxisTriadControl _axisTriadControl;

        /// <summary>
        /// Direction that the camera should default to on startup
        /// </summary>
        private readonly Graphics3DView.CameraDirection _cameraDirection;

        #endregion

        /// <summary>
        /// Gets or sets the axis triad location.
        /// </summary>
        public WidgetLocation Location { get; set; }

        private void CalculateAxisTriadSize()
        {
            if (!_graphics3DView.GraphicsModel.UsingSubregion)
            {
                return;
            }

            Rectangle rectangle = _axisTriadControl.GetPosition();
            _graphics3DView.GetPrintRegionPositionRectangle(Location.ToString(), ref rectangle);
            _axisTriadControl.SetPosition(rectangle);
        }

        /// <summary>
        /// Updates the triad's rotation.
        /// </summary>
        public void UpdateRotation(float[] matrixElements) =>
            _axisTriadControl.GetSegmentKey().GetModellingMatrixControl().SetElements(matrixElements);

        /// <summary>
        /// Updates the widget's visual properties.
        /// </summary>
        public override void UpdateProperties()
        {
            bool interactivity = !_graphics3DView.IsOrthographicView && _cameraDirection != Graphics3DView.CameraDirection.Standard2D;

            // If the location name has no matching HOOPS value, TryParse leaves the default value.
            Enum.TryParse(Location.ToString(), out AxisTriadControl.Location location);
            var widgetPosition = _graphics3DView.GetNavigationCubeOrAxisTriadPosition(Location);
            _axisTriadControl
                .SetInteractivity(interactivity)
                .SetLocation(location)
                .SetVisibility(Enabled)
                .SetPosition(widgetPosition);
            // Unlike the navigation cube, the triad adjusts its subregion position before setting
            // the size.
            CalculateAxisTriadSize();
            _axisTriadControl.SetSize(_graphics3DView.GraphicsModel.UsingSubregion ? 0.15f : 0.2f);
        }

        /// <summary>
        /// Disposes of all HOOPS objects.
        /// </summary>
        public void Dispose()
        {
            // The control is obtained from the view, so disposing it here releases the view's
            // triad control as well.
            _axisTriadControl?.Dispose();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AxisTriadModel"/> object.
        /// </summary>
        public AxisTriadModel(
            Graphics3DView graphics3DView,
            Graphics3DView.CameraDirection cameraDirection,
            Visualization3DOptions visualization3DOptions)
        {
            _graphics3DView = graphics3DView;
            _axisTriadControl = _graphics3DView.HPSView.GetAxisTriadControl();
            _cameraDirection = cameraDirection;

            Location = visualization3DOptions.AxisTriadLocation;
            Enabled = visualization3DOptions.DisplayAxisTriad;
            // Location and Enabled must be set before UpdateProperties reads them.
            UpdateProperties();

            _axisTriadControl.GetSegmentKey()
                .SetSelectability(new SelectabilityKit().SetFaces(Selectability.Value.On));

            _axisTriadControl.SetMaterialPalette(MaterialName);
        }
    }
}
