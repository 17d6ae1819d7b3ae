/*
 * Exports the current window as a vectorized EMF image, either to a file or to the clipboard,
 * using ImageOptions for resolution, size and WYSIWYG. Both methods return false with no message
 * unless Options.Vectorized is set. When WYSIWYG is off, they refit the cameras with the base
 * helpers before export and reset them afterward. If the direct clipboard export leaves no
 * metafile on the clipboard, the clipboard path writes a temporary EMF and places it there as a
 * file and as a rendered bitmap.
 */
#nullable enable

using System;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Imaging;
using System.Windows;
using HPS;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;
using Bitmap = System.Drawing.Bitmap;
using Rectangle = System.Drawing.Rectangle;
using BitmapSource = System.Windows.Media.Imaging.BitmapSource;
using Execute = Caliburn.Micro.Execute;

namespace SpinFire.Graphics.Models.Export;

public class ImageExportModel : ExportModel
{
    #region Private

#region Fields

    private readonly GraphicsModel _graphicsModel;

#endregion

#region Methods

#endregion

#endregion

    #region Public

#region Properties

    private string _saveFilePath;

    private ImageOptions _imageOptions;

    public ImageOptions Options { get => _imageOptions; protected set => _imageOptions = value; }

    public override string SaveFilePath { get => _saveFilePath; set => _saveFilePath = value; }

#endregion

#region Methods

    /// <summary>
    /// tempEmfPath stays empty unless the fallback file is written, in which case it holds that
    /// file's path.
    /// </summary>
    [SuppressMessage("ReSharper", "CommentTypo")]
    public bool ExportVectorizedToClipboard(out string tempEmfPath, out string errorMessage)
    {
        tempEmfPath = string.Empty;
        errorMessage = string.Empty;

        if (!Options.Vectorized)
        {
            return false;
        }

        if (!Options.WYSIWYG)
        {
            SetUpCameraForExport(_graphicsModel);
        }

        HPS.Hardcopy.GDI.ExportOptionsKit options = new HPS.Hardcopy.GDI.ExportOptionsKit().SetBackgroundPreference(HPS.Hardcopy.BackgroundPreference.Default)
            .SetResolution(Options.Resolution)
            .SetSize(Options.Width, Options.Height)
            .SetWYSIWYG(Options.WYSIWYG);

        try
        {
            IOResult result = HPS.Hardcopy.GDI.ExportClipboard(_graphicsModel.ViewControl.WindowKey, options);

            if (result != IOResult.Success)
            {
                errorMessage = result.ToString();
                return false;
            }

            // When the direct export put no enhanced metafile on the clipboard, the image is
            // written to a GUID-named .emf file in the folder stored under the EMFName setting,
            // which is created if missing.
            if (!Clipboard.ContainsData(DataFormats.EnhancedMetafile))
            {
                string emfFolder = (string)Settings![EMFName]!;
                if (!ZetaLongPaths.ZlpIOHelper.DirectoryExists(emfFolder))
                {
                    ZetaLongPaths.ZlpIOHelper.CreateDirectory(emfFolder);
                }
                tempEmfPath = ZetaLongPaths.ZlpPathHelper.Combine(emfFolder, string.Format("{0}.emf", Guid.NewGuid()));

                result = HPS.Hardcopy.GDI.ExportEMF(tempEmfPath, _graphicsModel.ViewControl.WindowKey, options);

                if (result != IOResult.Success)
                {
                    errorMessage = result.ToString();
                    return false;
                }

                // Copied to a local because a lambda cannot capture an out parameter.
                string emfPath = tempEmfPath;

                // The clipboard work runs on the UI thread.
                Execute.OnUIThread(() =>
                {
                    var dataObject = new DataObject();
                    // The file drop is added first, so the clipboard still gets the file if
                    // rendering the bitmap fails.
                    dataObject.SetFileDropList(new StringCollection { emfPath });

                    try
                    {
                        // The metafile is drawn onto a transparent 32-bit premultiplied ARGB
                        // bitmap of the same size, which is added as the image format when it
                        // converts.
                        using (var metafile = new Metafile(emfPath))
                        using (var bmp = new Bitmap(metafile.Width, metafile.Height, PixelFormat.Format32bppPArgb))
                        {
                            using (var g = System.Drawing.Graphics.FromImage(bmp))
                            {
                                g.Clear(System.Drawing.Color.Transparent);
                                g.DrawImage(metafile, new Rectangle(0, 0, metafile.Width, metafile.Height));
                                
                                BitmapSource? wmfImage = ImageUtilities.LoadBitmap(bmp);
                                
                                if (wmfImage != null)
                                {
                                    dataObject.SetImage(wmfImage);
                                }
                            }
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                    // Passing true keeps the data on the clipboard after the application exits.
                    Clipboard.SetDataObject(dataObject, true);
                });
            }
        }
        catch (HPS.IOException exc)
        {
            errorMessage = exc.Message;
            return false;
        }
        catch (Exception ex)
        {
            errorMessage = ex.Message;
            return false;
        }
        finally
        {
            // Resets the cameras on every exit from the try block, whether it succeeded or failed.
            if (!Options.WYSIWYG)
            {
                ResetCameraAfterExport(_graphicsModel);
            }
        }

        return true;
    }

    /// <summary>
    /// Writes the EMF directly to SaveFilePath; a non-success result is returned as its name in
    /// errorMessage.
    /// </summary>
    public bool ExportVectorized(out string errorMessage)
    {
        errorMessage = string.Empty;

        if (!Options.Vectorized)
        {
            return false;
        }

        if (!Options.WYSIWYG)
        {
            SetUpCameraForExport(_graphicsModel);
        }

        HPS.Hardcopy.GDI.ExportOptionsKit options = new HPS.Hardcopy.GDI.ExportOptionsKit().SetBackgroundPreference(HPS.Hardcopy.BackgroundPreference.Default)
            .SetResolution(Options.Resolution)
            .SetSize(Options.Width, Options.Height)
            .SetWYSIWYG(Options.WYSIWYG);

        try
        {
            IOResult result = HPS.Hardcopy.GDI.ExportEMF(SaveFilePath, _graphicsModel.ViewControl.WindowKey, options);

            if (result != IOResult.Success)
            {
                errorMessage = result.ToString();
                return false;
            }
        }
        catch (HPS.IOException exc)
        {
            errorMessage = exc.Message;
            return false;
        }

        if (!Options.WYSIWYG)
        {
            ResetCameraAfterExport(_graphicsModel);
        }

        return true;
    }

#endregion

    #endregion

    #region Public

    #region Methods

    /// <summary>
    /// The base handling runs first, then Options is passed to UpdateOptions.
    /// </summary>
    public override void UpdateOptionModel(OptionModel changedOptionModel)
    {
        base.UpdateOptionModel(changedOptionModel);

        UpdateOptions(Options);
    }

    /// <summary>
    /// A null imageOptions means defaults for both the settings and Options.
    /// </summary>
    public ImageExportModel(string saveFilePath, GraphicsModel graphicsModel, ImageOptions? imageOptions)
        : base("Image", new ImportExportOptionsModel("Image", GetSettings(imageOptions ?? new ImageOptions())))
    {
        Options = imageOptions ?? new ImageOptions();
        _saveFilePath = saveFilePath;
        _graphicsModel = graphicsModel;

        DisplayName = ImageName;

        ExportModelType = ExportModelType.Image;
        CanOptionsBeUnlocked = false;
    }

    #endregion

    #endregion
}
