using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics.Models.Import;
using ZetaLongPaths;

namespace SpinFire.Graphics.Managers
{
    /// <summary>Lists the pages of a TIFF file, each of which is loaded as a 2D configuration.</summary>
    public static class TIFFManager
    {
        /// <summary>
        /// The page names: the file name, numbered "(1)", "(2)", ... when the file has more than one
        /// page. False with the reason when the file cannot be read as an image.
        /// </summary>
        public static bool GetPages(ImportModel importModel, string filePath, out List<string> pages, out ErrorData errorData, out string errorMessage)
        {
            pages = new List<string>();
            errorData = default(ErrorData);
            errorMessage = string.Empty;
            try
            {
                using (var image = System.Drawing.Image.FromFile(filePath))
                {
                    int pageCount = image.GetFrameCount(FrameDimension.Page);
                    string name = ZlpPathHelper.GetFileNameWithoutExtension(filePath);
                    pages.AddRange(pageCount == 1 ? new[] { name } : Enumerable.Range(1, pageCount).Select(page => $"{name} ({page})"));
                }
                return true;
            }
            catch (Exception exception) when (exception is OutOfMemoryException || exception is System.IO.IOException || exception is ArgumentException || exception is System.Runtime.InteropServices.ExternalException)
            {
                // System.Drawing reports a file that is no image as OutOfMemoryException.
                errorData = new ErrorData(exception.Message, exception.StackTrace);
                errorMessage = exception.Message;
                return false;
            }
        }
    }
}
