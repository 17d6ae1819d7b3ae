/*
 * Builds a 3D PDF from a 3D CAD model or a 2D view with the HPS Publish kits and writes it to
 * SaveFilePath. ExportFile fills an ArtworkKit, an AnnotationKit, a PageKit and a DocumentKit, and
 * each one feeds the next: artwork into annotation, annotation into page, page into document. The
 * Options object supplies every setting, and SizeByPageFormat supplies the page size that the
 * annotation margin is computed from. The constructor sets Options, and UpdateOptionModel passes
 * it to UpdateOptions. Windows, canvases, CAD models and temporary folders created during an
 * export are released in its finally block.
 */
using SpinFire.Common.Interfaces;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;
using SpinFire.IO.Utilities;
using SpinFire.Visualize.ExtendedHPS;
using SpinFire.Visualize.Utilities;
using HPS;
using static HPS.Exchange;
using static HPS.Publish;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;

namespace SpinFire.Graphics.Models.Export
{
    /// <summary>
    /// Export model for creating 3D PDF export.
    /// </summary>
    public class PDF3DExportModel : ExportModel
    {
        /// <summary>
        /// Backing store for SaveFilePath. ExportFile reads it through the property both for the
        /// long-path test and as the export target.
        /// </summary>
        private string _saveFilePath;

        /// <inheritdoc cref="ExportModel.SaveFilePath" />
        public override string SaveFilePath
        {
            get { return _saveFilePath; }
            set { _saveFilePath = value; }
        }

        /// <summary>
        /// The constructor sets this to a non-null value, and ExportFile dereferences it without
        /// checks.
        /// </summary>
        private PDF3DOptions _options;

        /// <summary>
        /// The Options for the type of export.
        /// </summary>
        public PDF3DOptions Options
        {
            get { return _options; }
            protected set { _options = value; }
        }

        /// <summary>
        /// Sizes of the pages in pixels on screen.
        /// </summary>
        public static readonly Dictionary<PDF3DPageFormat, Size> SizeByPageFormat = new Dictionary<PDF3DPageFormat, Size>()
        {
            { PDF3DPageFormat.Letter, new Size(612, 792) },
            { PDF3DPageFormat.Legal, new Size(842, 1190) },
            { PDF3DPageFormat.A4, new Size(595, 842) },
            { PDF3DPageFormat.A5, new Size(420, 595) },
            { PDF3DPageFormat.C4, new Size(728, 1031) },
            { PDF3DPageFormat.C5, new Size(515, 728) },
            { PDF3DPageFormat.C6, new Size(522, 756) },
            { PDF3DPageFormat.B5, new Size(612, 1008) },
            { PDF3DPageFormat.Tabloid, new Size(612, 792) },
            { PDF3DPageFormat.E, new Size(792, 1224) },
            { PDF3DPageFormat.Hagaki, new Size(709, 1001) },
            { PDF3DPageFormat.YouPost4, new Size(499, 709) },
        };

        /// <inheritdoc cref="ExportModel.ExportFile" />
        public override bool ExportFile(GraphicsModel graphicsModel, out string errorMessage, CancellationToken cancellationToken = default)
        {
            // Starts empty, so a successful call and a cancelled call both leave an empty message.
            // Only the no-selection case and an HPS.IOException fill it.
            errorMessage = string.Empty;
            Graphics3DModel graphics3DModel = graphicsModel as Graphics3DModel;
            // Only a 3D model is checked for selected parts; a 2D model goes straight on.
            // OnlyVisible is passed so that the check uses the same visibility setting as the
            // later GetCADModel call.
            if (graphics3DModel != null && !graphics3DModel.AreThereAnySelectedPartsToExport(Options.OnlyVisible))
            {
                // The message text comes from the WPF application resources, so this path needs a
                // running Application that defines the NoItemsSelectedForExport key.
                errorMessage = System.Windows.Application.Current.TryFindResource("NoItemsSelectedForExport").ToString();
                return false;
            }

            // First cancellation check, made before any HPS objects exist, so returning here
            // leaves nothing to clean up.
            if (cancellationToken.IsCancellationRequested)
                return false;

            // The stacked using blocks dispose the kits in reverse order (document, page,
            // annotation, artwork). That happens after the inner finally has released the window,
            // canvas and CAD model.
            using (ArtworkKit artwork = new ArtworkKit())
            using (AnnotationKit annotation = new AnnotationKit())
            using (PageKit page = new PageKit())
            using (DocumentKit document = new DocumentKit())
            {
                // These are declared outside try so the finally block can release whatever was
                // created before a failure. Each one stays null, or false, when its branch never
                // runs.
                OffScreenWindowKey windowKey = null;
                HpsCanvasModel canvasModel = null;
                HPS.Exchange.CADModel cadModel = null;
                string tempFolderToCopyLongPathFile = null;
                // GetCADModel sets this to report whether the returned CAD model must be disposed
                // by this call.
                bool shouldDispose = false;

                try
                {
                    artwork
                        .SetPMICrossHighlighting(Options.PMIHighlightSurfaces)
                        .SetPMISemanticInformation(Options.PMIMetadata);

                    // The annotation activates when the PDF opens and deactivates when it closes.
                    // The background color goes from the option color through an RGBA value to an
                    // HPS RGBColor.
                    annotation
                        .SetActivation(Activation.When.Open)
                        .SetBackgroundColor((RGBColor)ColorConversions.ToRgbaColor(Options.BackgroundColor))
                        .SetDeactivation(Deactivation.When.Close);

                    // A 3D model supplies a CAD model as the source. A Document2D model supplies
                    // its view's key path, or, with no view, a key path built through a temporary
                    // off-screen canvas. Any other model type reaches the remaining settings with
                    // no source set.
                    if (graphics3DModel != null)
                    {
                        cadModel = graphics3DModel.GetCADModel(Options.OnlyVisible, out shouldDispose);
                        annotation.SetSource(cadModel);
                    }
                    else if (graphicsModel.Type == DocumentType.Document2D)
                    {
                        Graphics2DModel graphics2DModel = (Graphics2DModel)graphicsModel;
                        if (graphics2DModel.Graphics2DView != null)
                        {
                            annotation.SetSource(graphics2DModel.Graphics2DView.KeyPath);
                        }
                        else
                        {
                            HPS.Window.Driver hpsDriver = graphics2DModel.GraphicsDriver;
                            // The 1x1 off-screen window only hosts the canvas needed to build a
                            // key path for the view. It is disposed in the finally block.
                            windowKey = HPS.Database.CreateOffScreenWindow(1U, 1U, hpsDriver);
                            canvasModel = HpsCanvasFactory.Create(windowKey);
                            canvasModel.AttachViewAsLayout(graphics2DModel.HPSView);
                            // The path is built from the canvas, its attached layout, the view and
                            // the view's attached model, in that order. Only the key path is
                            // handed to the annotation.
                            SprocketPath sprocketPath = new SprocketPath(canvasModel.Canvas, canvasModel.GetAttachedLayout(), graphics2DModel.HPSView.View, graphics2DModel.HPSView.GetAttachedModel());
                            annotation.SetSource(sprocketPath.GetKeyPath());
                        }
                    }

                    annotation
                        .SetArtwork(artwork)
                        .SetInteractivity(Options.Interactivity)
                        .SetModelTreeVisibility(Options.ModelTreeVisibility)
                        .SetLighting(Options.Lighting)
                        .SetRendering(Options.Rendering)
                        .SetFormat(Options.AnnotationFormat)
                        .SetToolbarVisibility(Options.ToolbarVisibility)
                        .SetTransparentBackground(Options.TransparentBackground);

                    // Format-specific settings: the PRC removal and compression options apply only
                    // to PRC. Every other format receives the U3D compression and version
                    // settings.
                    if (Options.AnnotationFormat == PDF3DAnnotationFormat.PRC)
                    {
                        annotation
                            .SetPRCAttributeRemoval(Options.AttributeRemoval)
                            .SetPRCBRepCompression(Options.BRepCompression)
                            .SetPRCBRepRemoval(Options.BRepRemoval)
                            .SetPRCTessellationCompression(Options.TessellationCompression);
                    }
                    else
                    {
                        annotation
                            .SetU3DCompression(Options.Compression)
                            .SetU3DVersion(Options.Version);
                    }

                    // This indexer lookup throws KeyNotFoundException for a PageFormat that has no
                    // entry. That exception is not an HPS.IOException, so it leaves the method
                    // after the finally block runs.
                    Size size = SizeByPageFormat[Options.PageFormat];
                    // The margin insets the annotation 10 units from each page edge, and landscape
                    // swaps width and height. For A4 (595 x 842), portrait gives 10..585 by
                    // 10..832 and landscape gives 10..832 by 10..585.
                    HPS.IntRectangle margin = Options.Orientation == PDF3DPageOrientation.Portrait ?
                        new HPS.IntRectangle(10, size.Width - 10, 10, size.Height - 10) :
                        new HPS.IntRectangle(10, size.Height - 10, 10, size.Width - 10);

                    page
                        .SetFormat(Options.PageFormat)
                        .SetOrientation(Options.Orientation)
                        .SetAnnotation(annotation, margin);

                    document
                        .AddPage(page)
                        .SetInformation(Options.Title, Options.Author, Options.Subject, "RaldaVo Insight");

                    // Password security is applied when a user password, an owner password or any
                    // permission is set. With none of these the document gets no password
                    // settings.
                    if (!string.IsNullOrEmpty(Options.User) ||
                        !string.IsNullOrEmpty(Options.Owner) ||
                        Options.Permissions.Any())
                    {
                        // Enum.ToObject maps each stored value to Permission.Type by number, so a
                        // value with no matching member still becomes a Permission.Type.
                        Permission.Type[] permissions = Options.Permissions
                            .Select(x => (Permission.Type)Enum.ToObject(typeof(Permission.Type), x)).ToArray();
                        document.SetPasswordSecurity(Options.User, Options.Owner, permissions);
                    }

                    // Last cancellation check before the file is written. Returning here still
                    // runs the finally block.
                    if (cancellationToken.IsCancellationRequested)
                        return false;

                    // For a long target path, the PDF is written into a new temporary folder under
                    // the same file name and then copied to SaveFilePath with the long-path
                    // helpers. The finally block deletes that folder.
                    if (ZetaLongPaths.ZlpIOHelper.IsPathLong(SaveFilePath))
                    {
                        tempFolderToCopyLongPathFile = DirectoryUtilities.CreateTempDirectory(PDFName, true);
                        // Creates the folder if CreateTempDirectory did not leave one on disk.
                        if (!ZetaLongPaths.ZlpIOHelper.DirectoryExists(tempFolderToCopyLongPathFile))
                            ZetaLongPaths.ZlpIOHelper.CreateDirectory(tempFolderToCopyLongPathFile);

                        string tempFilePath = ZetaLongPaths.ZlpPathHelper.Combine(tempFolderToCopyLongPathFile, ZetaLongPaths.ZlpPathHelper.GetFileNameFromFilePath(SaveFilePath));
                        HPS.Publish.File.ExportPDF(document, tempFilePath, new ExportOptionsKit());
                        ZetaLongPaths.ZlpIOHelper.CopyFile(tempFilePath, SaveFilePath, false);
                    }
                    else
                    {
                        HPS.Publish.File.ExportPDF(document, SaveFilePath, new ExportOptionsKit());
                    }
                }
                catch (HPS.IOException ex)
                {
                    // Only HPS IO failures become a false result carrying the HPS message. Other
                    // exceptions reach the caller after the finally block.
                    errorMessage = ex.Message;

                    return false;
                }
                finally
                {
                    // Runs on every exit, including the early returns. The folder variable is
                    // still null when the short-path branch was taken.
                    DirectoryUtilities.Delete(tempFolderToCopyLongPathFile);

                    if (canvasModel != null)
                    {
                        // The layout is detached before the canvas is disposed, reversing the
                        // earlier AttachViewAsLayout.
                        canvasModel.DetachLayout();
                        canvasModel.Dispose();
                    }

                    if (windowKey != null)
                    {
                        windowKey.Dispose();
                    }

                    // The CAD model is disposed only when GetCADModel reported through
                    // shouldDispose that this call must do so.
                    if (shouldDispose && cadModel != null)
                        cadModel.Dispose();
                }
            }

            return true;
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            // The base implementation runs first, and then this model's Options object is passed
            // to UpdateOptions.
            base.UpdateOptionModel(changedOptionModel);

            UpdateOptions(Options);
        }

        /// <summary>
        /// Parameterized constructor.
        /// </summary>
        /// <param name="saveFilePath">The save path to export. Extension is apart of name.</param>
        /// <param name="pdf3DOptions">Can be configured in the Insight User Interface or configured in the API using PDF3DOptions.</param>
        public PDF3DExportModel(string saveFilePath, PDF3DOptions pdf3DOptions) : base("PDF3D",
            new ImportExportOptionsModel("PDF3D", ImportExportModel.GetSettings(pdf3DOptions ?? new PDF3DOptions())))
        {
            // A null argument becomes a default PDF3DOptions. The base constructor call builds its
            // settings from a separate new instance, so these are two distinct default objects.
            Options = pdf3DOptions ?? new PDF3DOptions();
            _saveFilePath = saveFilePath;

            DisplayName = "3D PDF";
            ExportModelType = ExportModelType.PDF3D;
        }
    }
}
