/*
 * Shows a projection area: an area label, a leader to the picked vertex and a captured image laid
 * over the shell bounds. Create snapshots the section cut's image into the data, and the ImageKit
 * property caches the kit used for drawing. CreateMarkupGraphicsModel picks an image source for
 * each view, and ExportFiles writes the cached kit out as a PNG. IsShadowVisible and
 * ShowDirectionVector keep the stored flags and the drawn items in step, and the constructor
 * rescales the stored area to the imported units.
 */
using HPS;
using SpinFire.Common.Managers;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using ZetaLongPaths;

namespace SpinFire.Graphics.Models.Markups
{
    public class ProjectionAreaModel : LengthDimensionModel
    {
        #region Fields

        private readonly ProjectionAreaData m_projectionAreaData;
        private readonly Graphics3DModel m_Graphics3DModel;

        /// <summary>
        /// Cached image for drawing and export; it stays null until Create assigns it or
        /// CreateMarkupGraphicsModel loads or builds one.
        /// </summary>
        private HPS.ImageKit m_imageKit;

        #endregion

        #region Properties

        public HPS.ImageKit ImageKit
        {
            get => m_imageKit;
            set => m_imageKit = value;
        }

        public bool IsShadowVisible
        {
            get => m_projectionAreaData.IsShadowVisible;
            // Stores the flag, then toggles every ImageModel in each view's graphics, so the
            // change shows without rebuilding the markup.
            set
            {
                m_projectionAreaData.IsShadowVisible = value;

                foreach (
                    MarkupGraphicsModel markupGraphicsModel in MarkupGraphicsModels)
                {
                    foreach (ImageModel imageModel in markupGraphicsModel.Items.OfType<ImageModel>())
                        imageModel.IsVisible = value;
                }
            }
        }

        public bool ShowDirectionVector
        {
            get => m_projectionAreaData.ShowDirectionVector;
            set
            {
                // Nothing is refreshed when the value is unchanged; otherwise the name, which is
                // formatted with this flag, and the text box are rebuilt.
                if (m_projectionAreaData.ShowDirectionVector == value) return;
                m_projectionAreaData.ShowDirectionVector = value;

                // Update when value changes
                UpdateName();
                RedrawTextBox();
            }
        }

        #endregion

        #region Methods

        protected override void UpdateName()
        {
            // The name combines the stored area and the plane direction vector, formatted in the
            // current length unit, display units and decimal places.
            Name = MarkupUtilities.FormatAreaAndDirection(MarkupGroupModel.GraphicsModel, LengthUnit, DisplayUnits, m_projectionAreaData.Area, m_projectionAreaData.PlaneDirectionVector.ToHpsVector(), DecimalPlaces, m_projectionAreaData.ShowDirectionVector);
        }

        protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
        {
            var markupGraphicsModel = new MarkupGraphicsModel(MarkupIndex, graphicsView);
            CreateMarkupNoteText(markupGraphicsModel, graphicsView);

            // The leader runs from the label insert point to the picked vertex.
            var leaderLineModel = new LeaderLineModel(graphicsView.GraphicsModel, markupGraphicsModel.MarkupSegment, LineColor, false, true, ArrowColor);
            leaderLineModel.DrawLeader(InsertPoint.ToHpsPoint(), m_projectionAreaData.Vertex.ToHpsPoint());
            markupGraphicsModel.Items.Add(leaderLineModel);

            var imageModel = new ImageModel(graphicsView.GraphicsModel, markupGraphicsModel.MarkupSegment);

            // The image source is chosen in order: the cached kit; the import configuration's file
            // at <DocumentGuid>/Images/<ImageGuid>.png; a kit rebuilt from stored ImageData when
            // DocumentGuid is empty; otherwise the same relative path inside FilePath. Each loaded
            // or rebuilt kit is cached in ImageKit, so later views take the first branch.
            if (ImageKit != null)
            {
                imageModel.InsertImage(ImageKit, m_projectionAreaData.ImageGuid, m_projectionAreaData.ShellBounds.ToHpsPoints());
            }
            else
            {
                if (m_Graphics3DModel.ImportConfigurationsModel != null && m_Graphics3DModel.DocumentGuid != Guid.Empty)
                {
                    var markupGraphicFile = ZlpPathHelper.Combine(m_Graphics3DModel.DocumentGuid.ToString(), ZlpPathHelper.Combine("Images", m_projectionAreaData.ImageGuid + ".png"));
                    ImageKit = imageModel.InsertImage(m_Graphics3DModel.ImportConfigurationsModel.RealFilePath, m_projectionAreaData.ImageGuid, markupGraphicFile, m_projectionAreaData.ShellBounds.ToHpsPoints());
                }
                else if (m_Graphics3DModel.DocumentGuid == Guid.Empty) //document data graphics, non-shared graphics instance
                {
                    // The size and format are fixed here, so ImageData is read as 500×500 RGBA
                    // pixels.
                    var imageKit = new HPS.ImageKit();
                    imageKit.SetData(m_projectionAreaData.ImageData);
                    imageKit.SetSize(500u, 500u);
                    imageKit.SetFormat(HPS.Image.Format.RGBA);

                    ImageKit = imageKit;

                    imageModel.InsertImage(imageKit, m_projectionAreaData.ImageGuid, m_projectionAreaData.ShellBounds.ToHpsPoints());
                }
                else
                {
                    var markupGraphicFile = ZlpPathHelper.Combine(m_Graphics3DModel.DocumentGuid.ToString(), ZlpPathHelper.Combine("Images", m_projectionAreaData.ImageGuid + ".png"));
                    ImageKit = imageModel.InsertImage(m_Graphics3DModel.FilePath, m_projectionAreaData.ImageGuid, markupGraphicFile, m_projectionAreaData.ShellBounds.ToHpsPoints());
                }
            }

            //Show
            markupGraphicsModel.Items.Add(imageModel);

            return markupGraphicsModel;
        }

        public override void ExportFiles(string modelFolderPath, string imageGuid)
        {
            //no image kit = no image
            if (ImageKit == null) return;

            byte[] outData;

            //convert the data to a save format
            ImageKit imageKit = ImageKit;
            // The kit returned by ImageKit is converted to Targa before its bytes are read.
            // System.Drawing then decodes them and saves a PNG at
            // <modelFolderPath>/Images/<imageGuid>.png, the same Images/<guid>.png naming the
            // drawing code loads from.
            imageKit.Convert(HPS.Image.Format.Targa);
            imageKit.ShowData(out outData);

            using (var memoryStream = new MemoryStream(outData))
            {
                System.Drawing.Image image = System.Drawing.Image.FromStream(memoryStream);

                string path = ZlpPathHelper.Combine(modelFolderPath, "Images");

                // The Images folder is created on the first export into a model folder.
                if (!ZlpIOHelper.DirectoryExists(path))
                    ZlpIOHelper.CreateDirectory(path);

                image.Save(ZlpPathHelper.Combine(path, imageGuid + ".png"), ImageFormat.Png);
            }
        }

        public static ProjectionAreaModel Create(
            Graphics3DModel graphics3DModel, 
            in SpinFire.LinearAlgebra.Primitives.Point3D selectedPoint, 
            in SpinFire.LinearAlgebra.Primitives.Point3D insertPoint, 
            double area, 
            SpinFire.LinearAlgebra.Primitives.Point3D[] bounds, 
            string imageName)
        {
            // The section cut's image bytes are kept in the data as ImageData, so the
            // empty-DocumentGuid branch of CreateMarkupGraphicsModel can rebuild the image without
            // a file.
            graphics3DModel.SectionCutModel.ProjectionAreaMarkupImageKit.ShowData(out var imageData);

            var data = new ProjectionAreaData
            {
                Vertex = selectedPoint,
                InsertPoint = insertPoint,
                Area = area,
                ShellBounds = bounds,
                ImageGuid = imageName,
                IsShadowVisible = true,
                ShowDirectionVector = true,
                ImageData = imageData,
                PlaneDirectionVector = graphics3DModel.SectionCutModel.GetDirection().ToVector3D()
            };

            // ImageKit is set in the object initializer, before Initialize runs, so the kit is
            // already cached and drawing uses it directly; the plane direction comes from the
            // section cut's current direction.
            var markupModel = new ProjectionAreaModel(graphics3DModel, data)
            {
                ImageKit = graphics3DModel.SectionCutModel.ProjectionAreaMarkupImageKit
            };

            markupModel.Initialize();

            // Records a telemetry event for the new markup, tagged with its markup type.
            TelemetryManager.TrackEvent(TelemetryManager.CreateMarkup,
                graphics3DModel.TelemetryId,
                new Dictionary<string, string>
                {
                    { TelemetryManager.Type, markupModel.Type.ToString() }
                });

            return markupModel;
        }

        #endregion

        #region Constructor

        public ProjectionAreaModel(Graphics3DModel graphics3DModel, ProjectionAreaData projectionAreaData)
            : base(MarkupType.ProjectionArea, graphics3DModel, projectionAreaData, true)
        {
            m_Graphics3DModel = graphics3DModel;
            m_projectionAreaData = projectionAreaData;

            // Area grows with the square of a linear ratio: a ratio of 2 turns an area of 3 into
            // 12. The stored data itself is changed, and only when GetImportedUnitsRatio returns
            // true.
            if (graphics3DModel.GetImportedUnitsRatio(out double importedUnitsRatio))
            {
                m_projectionAreaData.Area *= importedUnitsRatio * importedUnitsRatio;
            }
        }

        #endregion
    }
}
