using System;
using System.Threading;
using Caliburn.Micro;
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics.Models.Import;
using SpinFire.IO.Options.Visualization;
using ZetaLongPaths;

namespace SpinFire.Graphics.Managers
{
    /// <summary>The sheets of a drawing file: its model sheet, or one of its paper (layout) sheets.</summary>
    public static class Paper
    {
        public enum Sheet { Model, Layout }
    }

    /// <summary>A page of a drawing read on its own: the model it was read into and the view showing it.</summary>
    public class Graphics2DOutputEx
    {
        public Graphics2DOutputEx(HPS.Model model, HPS.View view)
        {
            Model = model;
            View = view;
        }

        public HPS.Model Model { get; }

        public HPS.View View { get; }
    }

    /// <summary>Reads the drawing formats (metafiles, CGM, TIFF pages, images) into 2D graphics models.</summary>
    public static partial class ExchangeUtilities
    {
        /// <summary>Reads an EMF or WMF file into a 2D graphics model; null with the reader's message when it cannot.</summary>
        public static void ReadEMF(IEventAggregator events, string filePath, string displayName, ImportModel importModel,
            Visualization2DOptions visualization2DOptions, out Graphics2DModel graphics2D, out ErrorData errorData)
        {
            ManagerBase.Read2DGraphics(filePath, displayName, HPS.Exchange.ImportOptionsKit.GetDefault(), importModel, visualization2DOptions, out graphics2D, out var errorMessage);
            errorData = new ErrorData(errorMessage ?? string.Empty, string.Empty);
        }

        /// <summary>
        /// Reads the layout (named displayName) of a CGM file into a 2D graphics model, in the sheet
        /// given. The options are made on the first layout and kept for the file's other layouts; a
        /// drawing in black and white reads without its colours.
        /// </summary>
        public static void ReadCGM(IEventAggregator events, string filePath, string displayName, ImportModel importModel, Paper.Sheet sheet,
            Visualization2DOptions visualization2DOptions, out Graphics2DModel model, ref HPS.Exchange.ImportOptions importOptions,
            out ErrorData errorData, CancellationToken cancellationToken = default)
        {
            if (importOptions == null)
            {
                bool trueColor = !(importModel is Interfaces.IDrawingOptions drawingOptions && drawingOptions.BlackAndWhite);
                importOptions = new HPS.Exchange.ImportOptions(HPS.Exchange.ImportOptionsKit.GetDefault().SetTrueColorMode(trueColor));
            }
            var importOptionsKit = importOptions.Kit.SetConfiguration(new[] { displayName ?? string.Empty, sheet.ToString() });
            ManagerBase.Read2DGraphics(filePath, displayName, importOptionsKit, importModel, visualization2DOptions, out model, out var errorMessage, cancellationToken);
            errorData = new ErrorData(errorMessage ?? string.Empty, string.Empty);
        }

        /// <summary>Shows the image (already read from the file) as a 2D graphics model; false with the reason when it cannot.</summary>
        public static bool ReadImage(IEventAggregator events, string filePath, string displayName, ImportModel importModel, System.Drawing.Image image,
            Visualization2DOptions visualization2DOptions, out Graphics2DModel graphics2D, out string errorMessage, CancellationToken cancellationToken = default)
        {
            graphics2D = null;
            errorMessage = string.Empty;
            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }
            try
            {
                graphics2D = Graphics2DModel.FromImage(displayName ?? ZlpPathHelper.GetFileNameWithoutExtension(filePath), filePath, image, visualization2DOptions);
                return true;
            }
            catch (Exception exception) when (exception is ArgumentException || exception is System.Runtime.InteropServices.ExternalException)
            {
                errorMessage = exception.Message;
                return false;
            }
        }

        /// <summary>The image as a 2D graphics model that an open drawing takes in (its layout), with default 2D options.</summary>
        public static bool GetConfigurationGraphicsModel(IEventAggregator events, string filePath, System.Drawing.Image image, out GraphicsModel layout,
            out string errorMessage, CancellationToken cancellationToken = default)
        {
            bool read = ReadImage(events, filePath, null, null, image, new Visualization2DOptions(), out var graphics2D, out errorMessage, cancellationToken);
            layout = graphics2D;
            return read;
        }

        /// <summary>Reads one page of a TIFF file; false with the reader's message when it cannot.</summary>
        public static bool ReadTIFF2DOutputEx(ImportModel importModel, int pageId, string filePath, Visualization2DOptions visualization2DOptions,
            out Graphics2DOutputEx graphics2DOutputEx, out string errorMessage)
        {
            graphics2DOutputEx = null;
            // The program's own TIFF reader (026) draws the page as image tiles in a model and view of its own.
            if (!TiffImporter.ImportPage(filePath, pageId, out var model, out var view, out var errorData))
            {
                errorMessage = errorData.Message ?? string.Empty;
                return false;
            }
            errorMessage = string.Empty;
            graphics2DOutputEx = new Graphics2DOutputEx(model, view);
            return true;
        }
    }
}
