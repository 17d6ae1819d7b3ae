using HPS;
using SpinFire.Graphics.Managers;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    /// <summary>
    /// Model for any generic icon that will be used in the visual settings
    /// (i.e. eye icon for hide lines)
    /// </summary>
    public class IconModel
    {
        private readonly string _textureName;
        private SegmentKey _iconSegment;
        private ShellKey _iconShell;

        public uint Width { get; private set; }
        public uint Height { get; private set; }
        private float _actualWidth;
        public float ActualWidth
        {
            get { return _actualWidth; }
            private set { _actualWidth = value; }
        }

        public float ActualHeight { get; private set; }
        public bool IconHasBeenDrawn { get; private set; }

        public void DrawIcon(GraphicsView graphicsView, SegmentKey segmentKey)
        {
            // Clears any earlier drawing, so calling this again redraws the icon instead of adding
            // a second shell.
            Dispose();
            _iconSegment = segmentKey.Subsegment();
            _iconSegment.GetMaterialMappingControl().SetFaceTexture(_textureName);
            // Turns off extent culling so the small icon is not dropped when it covers only a few
            // pixels.
            _iconSegment.GetCullingControl().SetExtent(false, 0);

            //Set actual width and height
            UpdateActualSize(graphicsView);

            //define points for the shell
            Point[] points =
            {
                new Point(0f, 0f, 0f), new Point(0.0f,  Height, 0f),
                new Point( Width,  Height, 0f), new Point( Width, 0f, 0f)
            };

            //set up shell kit
            var shellKit = new ShellKit();
            shellKit.SetPoints(points);
            // Facelist reads vertex count then indices: one four-sided face over points 0 to 3.
            shellKit.SetFacelist(new []{ 4, 0, 1, 2, 3 });
            // Two texture coordinates (u,v) per vertex, in point order: (1,0), (1,1), (0,1),
            // (0,0).
            shellKit.SetVertexParametersByList(new ulong[] { 0, 1, 2, 3 }, new [] { 1f, 0f, 1f, 1f, 0f, 1f, 0f, 0f }, 2);

            _iconShell = _iconSegment.InsertShell(shellKit);
            IconHasBeenDrawn = true;
        }

        public void UpdateActualSize(GraphicsView graphicsView)
        {
            // The size is the icon's pixel count times the view's size per pixel; width also takes
            // the aspect ratio so the icon keeps its shape in wide windows.
            ActualWidth = (Width*graphicsView.PixelWidth* graphicsView.WindowAspectRatio);
            ActualHeight = Height*graphicsView.PixelHeight;
            // The scale factor works out to PixelWidth times aspect ratio, because the shell is
            // built Width units wide; a Width or Height of zero would divide by zero here.
            float scaleWidth = ActualWidth / Width;
            float scaleHeight = ActualHeight / Height;
            // Z uses the height scale so the shell stays even in depth.
            _iconSegment.SetModellingMatrix(MatrixKit.GetDefault().Scale(scaleWidth, scaleHeight, scaleHeight));
        }
        public virtual void Dispose()
        {
            // Only drawn icons own a segment and shell, so calling this twice or before drawing
            // does nothing.
            if (IconHasBeenDrawn)
            {
                _iconSegment.Delete();
                _iconSegment = null;
                _iconShell.Delete();
                _iconShell = null;
                IconHasBeenDrawn = false;
            }
        }

        /// <summary>
        /// Constructs an IconModel, which will have the specified texture, width and height
        /// </summary>
        /// <param name="textureName"> Name of the texture</param>
        /// <param name="width"> Desired width of texture</param>
        /// <param name="height"> Desired height of texture</param>
        public IconModel(string textureName, uint width, uint height)
        {
            _textureName = textureName;
            Height = height;
            Width = width;
        }
    }
}
