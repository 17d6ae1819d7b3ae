/*
 * Loads a metafile from disk and returns a WPF Canvas sized to it, scaled toward a target size by
 * a LayoutTransform. For EMF input, an EmfRecordProcessor writing into the canvas first scans the
 * records with ScanForRasterOps. It then either plays the whole metafile into a bitmap that
 * becomes a PNG Image child, or enumerates the records again with ProcessRecord. Other formats get
 * a canvas holding a failure message, and any exception becomes an ErrorData with a null result.
 */
using SpinFire.Core.Diagnostics;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

static class MetafileVectorizer {
    public static Canvas Vectorize(string filePath, SizeF targetSize, double scale, bool rasterize, out ErrorData error) {
        error = default;
        try {
            using (var metafile = new Metafile(filePath)) {
                using (Bitmap bitmap = new Bitmap(metafile.Width, metafile.Height)) {
                    using (var graphics = Graphics.FromImage(bitmap)) {
                        var header = metafile.GetMetafileHeader();
                        // Width is an int and targetSize a float, so this is float division. A
                        // 400-wide metafile with target width 200 and scale 1.5 gives 200 / 400 *
                        // 1.5 = 0.75.
                        var scaleX = targetSize.Width / metafile.Width * scale;
                        var scaleY = targetSize.Height / metafile.Height * scale;
                        var canvas = new Canvas {
                            Height = metafile.Height,
                            Width = metafile.Width
                        };
                        if (header.IsEmf()) {
                            var processor = new EmfRecordProcessor(canvas);
                            try {
                                graphics.EnumerateMetafile(metafile, new System.Drawing.Point(0, 0), processor.ScanForRasterOps);
                            }
                            catch (System.Runtime.InteropServices.ExternalException) { }
                            if (rasterize) {
                                graphics.DrawImage(metafile, 0, 0, metafile.Width, metafile.Height);
                                using (var stream = new MemoryStream()) {
                                    bitmap.Save(stream, ImageFormat.Png);
                                    stream.Position = 0;
                                    BitmapImage bmpImage = new BitmapImage();
                                    bmpImage.BeginInit();
                                    bmpImage.StreamSource = stream;
                                    // OnLoad reads the whole stream during EndInit, so the image
                                    // survives the stream's disposal. Freeze makes it read-only
                                    // and usable from other threads.
                                    bmpImage.CacheOption = BitmapCacheOption.OnLoad;
                                    bmpImage.EndInit();
                                    bmpImage.Freeze();
                                    var image = new System.Windows.Controls.Image { Source = bmpImage, Width = metafile.Width, Height = metafile.Height };
                                    canvas.Children.Add(image);
                                }
                            }
                            else {
                                graphics.EnumerateMetafile(metafile, new System.Drawing.Point(0, 0), processor.ProcessRecord);
                            }
                            canvas.LayoutTransform = new ScaleTransform(scaleX, scaleY);
                            foreach (UIElement child in canvas.Children.Cast<UIElement>()) {
                                // Polygons get z-index 0 and every other child gets 1, so lines,
                                // text and images draw above filled polygons.
                                Panel.SetZIndex(child, child is System.Windows.Shapes.Polygon ? 0 : 1);
                            }
                            return canvas;
                        }
                        else {
                            var failure = new TextBlock { Text = "Could not vectorize image." };
                            Canvas.SetLeft(failure, 100);
                            Canvas.SetTop(failure, 100);
                            canvas.Children.Add(failure);
                            return canvas;
                        }
                    }
                }
            }
        }
        catch (Exception err) {
            error = (ErrorData)err;
            return null;
        }
    }
}
