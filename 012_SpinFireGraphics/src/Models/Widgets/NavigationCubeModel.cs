/*
 * Keeps the 3D view's HOOPS navigation cube in step with the view: its visibility, corner
 * location, interactivity, position, size and face labels. The constructor stores the view, camera
 * direction, options and standard views, fetches the control, then runs UpdateProperties and
 * UpdateText. Both of those read the stored fields and the control, so the field assignments must
 * come first. UpdateText names each cube face after the standard view whose camera looks along
 * that face, falling back to localized resource strings. UpdateRotation orients the view's
 * attached model from a matrix.
 */
using System;
using HPS;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models.Views;
using SpinFire.IO.Options.Visualization;

using Vector = HPS.Vector;
using SpinFire.IO.Utilities;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Widgets
{
    /// <summary>
    /// Model to hold the navigation cube-specific viewing parameters.
    /// </summary>
    public sealed class NavigationCubeModel : WidgetModel
    {
        /// <summary>
        /// Material palette for cube
        /// </summary>
        public const string MaterialName = "NavigationCubeMaterial";

        #region Private fields

        /// <summary>
        /// Graphics3DView that we are modifying
        /// </summary>
        private readonly Graphics3DView _graphics3DView;

        /// <summary>
        /// HOOPS navigation cube control
        /// </summary>
        private readonly NavigationCubeControl _navigationCubeControl;

        /// <summary>
        /// Direction that the camera should default to on startup
        /// </summary>
        private readonly Graphics3DView.CameraDirection _cameraDirection;

        /// <summary>
        /// Standard view items in the History widget
        /// </summary>
        private readonly StandardViewItemModel[] _standardViews;

        #endregion

        #region Private Constants

        /// <summary>
        /// Z-up and -Y-forward unit vectors that UpdateRotation transforms by the incoming matrix;
        /// an identity matrix sets the attached model's orientation to exactly these.
        /// </summary>
        private static readonly Vector DefaultUpVector = new Vector(0, 0, 1);
        private static readonly Vector DefaultForwardVector = new Vector(0, -1, 0);

        #endregion

        /// <summary>
        /// Gets or sets the navigation cube location.
        /// </summary>
        public WidgetLocation Location { get; set; }

        /// <summary>
        /// Face label overrides written by UpdateCubeLabelWithViewName; null means no standard view
        /// matched that face, so UpdateText falls back to the localized default. These fields are
        /// only ever assigned, never cleared.
        /// </summary>
        private string? _frontText;
        private string? _backText;
        private string? _topText;
        private string? _bottomText;
        private string? _leftText;
        private string? _rightText;

        /// <summary>
        /// Does nothing unless a print subregion is in use. Otherwise the position rectangle set by
        /// UpdateProperties is adjusted for the print region at the current corner, so this must
        /// run after SetPosition.
        /// </summary>
        private void CalculateNavigationCubeSize()
        {
            if (!_graphics3DView.GraphicsModel.UsingSubregion)
            {
                return;
            }

            Rectangle rectangle = _navigationCubeControl.GetPosition();
            _graphics3DView.GetPrintRegionPositionRectangle(Location.ToString(), ref rectangle);
            _navigationCubeControl.SetPosition(rectangle);
        }

        private void UpdateCubeLabelWithViewName(StandardViewItemModel standardView)
        {
            var viewDirection = standardView.ViewData.CameraDirection;
            // 2D and cross-section views give no cube label, so their faces keep the fallback
            // text.
            if (viewDirection == Graphics3DView.CameraDirection.Standard2D ||
                viewDirection == Graphics3DView.CameraDirection.CrossSection)
            {
                // Only Standard3D views have a corresponding standard view
                return;
            }

            var upVector = standardView.ViewData.Camera.Up.ToHpsVector();
            var cameraPosition = standardView.ViewData.Camera.Position.ToHpsPoint();
            // Assumes the standard view looks at the origin; a camera at (0,-10,0) gives forward
            // (0,10,0).
            Vector forwardDirection = Point.Origin() - cameraPosition;

            var cameraDirection = StandardViewsUtilities.GetMatchingOrthogonalCameraDirection(upVector.ToVector3D(), forwardDirection.ToVector3D());
            // Values not listed here leave every label unchanged. When several views map to one
            // face, the last one in the array wins.
            switch (cameraDirection)
            {
                case StandardViewsUtilities.CameraDirection.Top:
                    _topText = standardView.DisplayName;
                    break;
                case StandardViewsUtilities.CameraDirection.Bottom:
                    _bottomText = standardView.DisplayName;
                    break;
                case StandardViewsUtilities.CameraDirection.Front:
                    _frontText = standardView.DisplayName;
                    break;
                case StandardViewsUtilities.CameraDirection.Back:
                    _backText = standardView.DisplayName;
                    break;
                case StandardViewsUtilities.CameraDirection.Right:
                    _rightText = standardView.DisplayName;
                    break;
                case StandardViewsUtilities.CameraDirection.Left:
                    _leftText = standardView.DisplayName;
                    break;
            }
        }

        /// <summary>
        /// Updates the text labels with the current HOOPS label text.
        /// </summary>
        public void UpdateText()
        {
            // The current text is read only to reuse its attribute kit; the six face strings and
            // the final output are discarded.
            _navigationCubeControl.GetText(
                out _, // front
                out _, // back
                out _, // top
                out _, // bottom
                out _, // left
                out _, // right
                out TextAttributeKit attributes,
                out _);
            // The font is replaced on the reused attributes before they are passed back in
            // SetText.
            attributes.SetFont(ApplicationProperties.DefaultFont);

            foreach (var standardView in _standardViews)
            {
                UpdateCubeLabelWithViewName(standardView);
            }
            // A face with no matching view shows the localized resource string for its default
            // name.
            _navigationCubeControl.SetText(
                _backText ?? System.Windows.Application.Current.TryFindResource("StandardViewsBack").ToString(),
                _topText ?? System.Windows.Application.Current.TryFindResource("StandardViewsTop").ToString(),
                _leftText ?? System.Windows.Application.Current.TryFindResource("StandardViewsLeft").ToString(),
                _frontText ?? System.Windows.Application.Current.TryFindResource("StandardViewsFront").ToString(),
                _bottomText ?? System.Windows.Application.Current.TryFindResource("StandardViewsBottom").ToString(),
                _rightText ?? System.Windows.Application.Current.TryFindResource("StandardViewsRight").ToString(),
                attributes);
        }

        /// <summary>
        /// Updates the cube's rotation.
        /// </summary>
        public void UpdateRotation(float[] matrixElements)
        {
            var modellingMatrix = new MatrixKit(matrixElements);
            // The matrix rotates the default up and forward vectors, which are then applied as the
            // attached model's orientation.
            _graphics3DView.HPSView.GetAttachedModel().SetOrientation(modellingMatrix.Transform(DefaultUpVector), modellingMatrix.Transform(DefaultForwardVector));
        }

        /// <summary>
        /// Updates the widget's visual properties.
        /// </summary>
        public override void UpdateProperties()
        {
            // The cube is interactive only in a non-orthographic view whose startup camera
            // direction is not Standard2D.
            bool interactivity = !_graphics3DView.IsOrthographicView && _cameraDirection != Graphics3DView.CameraDirection.Standard2D;

            // Maps the widget location to the HOOPS enum by name; if no name matches, TryParse
            // leaves location at the enum's default value.
            Enum.TryParse(Location.ToString(), out HPS.NavigationCubeControl.Location location);

            _navigationCubeControl.SetVisibility(Enabled)
                .SetLocation(location);
            // Interactivity is only written when it differs from the control's current value.
            if (_navigationCubeControl.GetInteractivity() != interactivity)
            {
                _navigationCubeControl.SetInteractivity(interactivity);
            }

            Rectangle widgetPosition = _graphics3DView.GetNavigationCubeOrAxisTriadPosition(Location);
            _navigationCubeControl.SetPosition(widgetPosition);
            // The size is smaller when a print subregion is used: 0.15 instead of 0.2.
            _navigationCubeControl.SetSize(_graphics3DView.GraphicsModel.UsingSubregion ? 0.15f : 0.2f);
            CalculateNavigationCubeSize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NavigationCubeModel"/> object.
        /// </summary>
        public NavigationCubeModel(
            Graphics3DView graphics3DView,
            Graphics3DView.CameraDirection cameraDirection,
            Visualization3DOptions visualization3DOptions,
            StandardViewItemModel[] standardViews)
        {
            _graphics3DView = graphics3DView;
            _cameraDirection = cameraDirection;

            Location = visualization3DOptions.NavigationCubeLocation;
            Enabled = visualization3DOptions.DisplayNavigationCube;

            _standardViews = standardViews;

            _navigationCubeControl = _graphics3DView.HPSView.GetNavigationCubeControl();
            // Needs _navigationCubeControl and _standardViews already assigned, since both
            // UpdateProperties and UpdateText use them.
            UpdateProperties();
            UpdateText();

            // Makes the cube's faces selectable so they can be picked in the view.
            _navigationCubeControl.GetSegmentKey()
                .SetSelectability(new SelectabilityKit().SetFaces(Selectability.Value.On));

            _navigationCubeControl.SetMaterialPalette(MaterialName);
        }
    }
}
