using Caliburn.Micro;
using HPS;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics;
using SpinFire.Graphics.Models;
using static SpinFire.Graphics.Models.PlaneModel;
using SpinFire.Graphics.Models.Sectioning;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Assembly;
using SpinFire.UI.Graphics.Models.Geometry;
using SpinFire.UI.Graphics.Models.Graphics;
using SpinFire.UI.Graphics.Models.Sectioning;
using SpinFire.UI.Graphics.Operators.Picking.Parameters;
using SpinFire.UI.Graphics.Operators.Sectioning;
using SpinFire.Visualize.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Point = HPS.Point;
using Point3D = SpinFire.LinearAlgebra.Primitives.Point3D;

namespace SpinFire.UI.Graphics.Managers
{
    /// <summary>
    /// Base for the script-facing API. It tracks lines and shells created by scripts, each in its
    /// own subsegment under the model's user-geometry segment. Every public operation returns a
    /// localized status text.
    /// </summary>
    public abstract class ScriptRuntimeManager : IDisposable
    {
        /// <summary>
        /// Returned as the message on success by the Try helpers and CheckPath.
        /// </summary>
        protected static readonly string EmptyMessage = string.Empty;

        /// <summary>
        /// Coordinate system used by transform calls when no number or name is given.
        /// </summary>
        public const int DefaultCoordinateSystemNumber = 0;

        protected InteractiveCanvas _interactiveCanvas;

        protected bool _disposed = false;

        protected const float DefaultUniformScaling = 1f;

        /// <summary>
        /// Keyed by lowercase "N"-format Guid strings. The values are segment keys owned here: each
        /// is deleted and disposed when removed.
        /// </summary>
        private readonly Dictionary<string, SegmentKey> userLines;
        private readonly Dictionary<string, SegmentKey> userShells;

        public IEventAggregator Events { get; }

        protected GraphicsModel GraphicsModel { get; }

        public IMainViewModel MainViewModel { get; set; }

        /// <summary>
        /// This is a method that should be used to select items that implement IGraphicsItem.
        /// </summary>
        /// <typeparam name="TItem">
        /// The type of the item to be selected.
        /// </typeparam>
        /// <param name="selectAction">
        /// The selection action, the selected item needs to be set inside it after selection is finished.
        /// </param>
        protected static TItem SelectGraphicsItem<TItem>(Action<PickItemParameters<TItem>> selectAction)
        {
            var pickItemParameters = new PickItemParameters<TItem>
            {
                PickItemManualResetEvent = new ManualResetEvent(false)
            };

            selectAction(pickItemParameters);

            //  Wait for the manual reset event to be set. This means the item has been selected and the Item field has been set inside the selectAction.
            WaitHandle.WaitAny(new WaitHandle[]
            {
                pickItemParameters.PickItemManualResetEvent
            });

            // Item is whatever selectAction stored before setting the event; it is default(TItem)
            // if none was stored.
            return pickItemParameters.Item;
        }
        
        protected static string PrepareName(string name)
        {
            // Null stays null; otherwise leading and trailing whitespace is removed.
            return name?.Trim();
        }

        /// <summary>
        /// Handles the gathering of Color from a colorText.
        /// </summary>
        /// <param name="colorText">
        /// A text representing the color, will be parsed to a Color object.
        /// </param>
        /// <param name="color">
        /// The output Color.
        /// </param>
        /// <param name="message">
        /// Any message that needs to be displayed.
        /// </param>
        /// <returns>
        /// Whether it was a success or not.
        /// </returns>
        protected static bool TryGetColor(string colorText, out Color? color, out string message)
        {
            // Null, empty and whitespace text all fail here, before any parsing, and color is set
            // to null.
            if (string.IsNullOrWhiteSpace(colorText))
            {
                // TryFindResource returns null for an unknown key, so ToString throws. Every
                // resource key used in this class must exist.
                message = Application.Current.TryFindResource("NoColorTextProvided").ToString();
                color = null;

                return false;
            }
            else if (!Common.Utilities.ColorUtilities.TryExtractColor(colorText, out color))
            {
                // color keeps whatever TryExtractColor wrote to it on failure. The message
                // includes the original text.
                message = string.Format(Application.Current.TryFindResource("FailedToExtractColor").ToString(), colorText);

                return false;
            }

            message = EmptyMessage;
            return true;
        }

        /// <summary>
        /// Handles the gathering of array of colors from an array of colorTexts.
        /// </summary>
        /// <param name="colorTexts">
        /// An array of colorTexts, each will be parsed to a Color object.
        /// </param>
        /// <param name="message">
        /// Any message that needs to be displayed.
        /// </param>
        /// <param name="colors">
        /// The output array of Colors.
        /// </param>
        /// <param name="invalidColourStringIndex">
        /// If one of the colorTexts can't be parsed to a Color, it's index in colorTexts is assigned here.
        /// </param>
        /// <returns>
        /// Whether it was a success or not.
        /// </returns>
        protected static bool TryGetColors(string[] colorTexts, out Color[] colors, out string message, out int invalidColourStringIndex)
        {
            // colorTexts must not be null; Length is read before any check. An empty array
            // succeeds with an empty colors array and index -1.
            colors = new Color[colorTexts.Length];

            for (int i = 0; i < colorTexts.Length; i++)
            {
                // Stops at the first text that fails. The message from TryGetColor is returned
                // unchanged, and the index points at that entry.
                if (!TryGetColor(colorTexts[i], out Color? color, out message))
                {
                    //  If one colour is failed to be parsed the whole method is marked as unsuccessful.
                    colors = null;
                    invalidColourStringIndex = i;

                    return false;
                }

                // Relies on a successful TryGetColor producing a value.
                colors[i] = color.Value;
            }

            message = EmptyMessage;
            invalidColourStringIndex = -1;

            return true;
        }

        /// <summary>
        /// Handles the gathering of shell colors.
        /// </summary>
        /// <param name="faceColorText">
        /// The text to be parsed to a face Color.
        /// </param>
        /// <param name="edgeColorText">
        /// Optionally the text to be parsed to an edge Color. Can be null.
        /// </param>
        /// <param name="faceColorTexts">
        /// Optionally the array of texts to be parsed to an array of face Colors. Can be null.
        /// </param>
        /// <param name="faceColor">
        /// The output's face Color.
        /// </param>
        /// <param name="edgeColor">
        /// The output's edge Color. Can be null.
        /// </param>
        /// <param name="faceColors">
        /// The output's array of face Colors. Can be null.
        /// </param>
        /// <param name="message">
        /// Any message that needs to be displayed.
        /// </param>
        protected static bool TryGetShellColor(string faceColorText, string edgeColorText, string[] faceColorTexts, out Color? faceColor, out Color? edgeColor, out Color[] faceColors, out string message)
        {
            edgeColor = null;
            faceColors = null;

            // Checks run in the order face, edge, per-face. The first failure returns, wrapping
            // the inner message in an operation-specific one.
            if (!TryGetColor(faceColorText, out faceColor, out message))
            {
                message = string.Format(Application.Current.TryFindResource("FailedToExtractFaceColor").ToString(), message);

                return false;
            }

            // Only null skips the edge colour. An empty or whitespace string still goes to
            // TryGetColor and fails with the no-colour message.
            if (edgeColorText != null)
            {
                if (!TryGetColor(edgeColorText, out edgeColor, out message))
                {
                    message = string.Format(Application.Current.TryFindResource("FailedToExtractEdgeColor").ToString(), message);

                    return false;
                }
            }

            if (faceColorTexts != null)
            {
                // An empty faceColorTexts array succeeds with an empty faceColors array.
                if (!TryGetColors(faceColorTexts, out faceColors, out message, out int failedColourIndex))
                {
                    // The index of the first bad entry is passed as format argument {1}.
                    message = string.Format(Application.Current.TryFindResource("FailedToExtractFaceColors").ToString(), message, failedColourIndex);

                    return false;
                }
            }

            message = EmptyMessage;

            return true;
        }

        protected virtual void AddShell(Point[] shellPoints, int[] faces, Color faceColor, out string shellID, out string message, bool updateCanvas = true, bool setFaces = true, bool setEdges = true, bool setLights = false, Color? edgeColor = null, Color[] faceColors = null, bool[] faceVisibilities = null)
        {
            shellID = Guid.NewGuid().ToString("N");

            var shellSegment = GraphicsModel.UserCreatedGeometrySegmentKey.Subsegment(shellID);
            // Dictionary.Add throws on a duplicate key; a fresh Guid is used for every shell.
            userShells.Add(shellID, shellSegment);

            // SetEverything(false) must come first. Called later, it would override the individual
            // face, edge and light settings.
            shellSegment
                .GetVisibilityControl()
                .SetEverything(false)
                .SetFaces(setFaces)
                .SetEdges(setEdges)
                .SetLights(setLights);

            shellSegment
                .GetSelectabilityControl()
                .SetFaces(Selectability.Value.On)
                .SetVertices(Selectability.Value.On);

            shellSegment
                .GetMaterialMappingControl()
                .SetFaceColor(faceColor.RGBAColorFromColor());

            if (edgeColor.HasValue)
            {
                shellSegment
                    .GetMaterialMappingControl()
                    .SetEdgeColor(edgeColor.Value.RGBAColorFromColor());
            }

            // Per-face colours and visibilities below need the shell key, so they can only be
            // applied after the shell is inserted.
            var shellKey = shellSegment.InsertShell(shellPoints, faces);

            if (faceColors != null && faceColors.Length > 0)
            {
                for (uint i = 0; i < faceColors.Length; i++)
                {
                    // Index i is used as the face index, one face per call. Per-face colours go
                    // through ToRGBColor while the segment colours use ToRGBAColor.
                    shellKey.SetFaceRGBColorsByRange(i, 1, faceColors[i].ToRGBColor());
                }
            }

            if (faceVisibilities != null && faceVisibilities.Length > 0)
            {
                for (uint i = 0; i < faceVisibilities.Length; i++)
                {
                    shellKey.SetFaceVisibilitiesByRange(i, 1, faceVisibilities[i]);
                }
            }

            // Passing false lets a caller insert many shells and update the canvas once.
            if (updateCanvas)
            {
                GraphicsModel.UpdateCanvas();
            }

            message = string.Format(Application.Current.TryFindResource("InsertShellSuccess").ToString(), shellID);
        }

        protected virtual void AddLine(Point[] linePoints, Color color, float width, bool updateCanvas, out string lineID, out string message)
        {
            lineID = Guid.NewGuid().ToString("N");

            var lineSegment = GraphicsModel.UserCreatedGeometrySegmentKey.Subsegment(lineID);
            userLines.Add(lineID, lineSegment);

            // Everything is hidden first so that only lines show in this segment.
            lineSegment
                .GetVisibilityControl()
                .SetEverything(false)
                .SetLines(true);

            lineSegment
                .GetSelectabilityControl()
                .SetLines(Selectability.Value.On);

            lineSegment.GetMaterialMappingControl()
                .SetLineColor(color.RGBAColorFromColor());

            lineSegment.GetLineAttributeControl().SetWeight(width);

            lineSegment.InsertLine(linePoints);

            // Passing false lets a caller insert many lines and update the canvas once.
            if (updateCanvas)
            {
                GraphicsModel.UpdateCanvas();
            }

            message = string.Format(Application.Current.TryFindResource("InsertLineSuccess").ToString(), lineID);
        }

        /// <summary>
        /// Handles the updating of width and height integers. If both are null both are assigned the default value of the viewPort, if either one is null, both values are assigned.
        /// </summary>
        protected bool CalculateSizes(int? width, int? height, out int widthValue, out int heightValue, out string message)
        {
            // A null width or height compares false against 0, so null passes all three checks and
            // is later replaced by the viewport size. Both-non-positive is tested first so that
            // case gets its own message.
            if (width <= 0 && height <= 0)
            {
                message = Application.Current.TryFindResource("WidthHeightNotPositive").ToString();

                widthValue = heightValue = -1;

                return false;
            }

            if (width <= 0)
            {
                message = Application.Current.TryFindResource("WidthNotPositive").ToString();

                widthValue = heightValue = -1;

                return false;
            }

            if (height <= 0)
            {
                message = Application.Current.TryFindResource("HeightNotPositive").ToString();

                widthValue = heightValue = -1;

                return false;
            }

            //  imageWidth and imageHeight are restricted to be between 300 and FeatureSizeLimits + 1 because that's the bounds allowed by the ExportImage function in HPS.
            widthValue = width ?? GraphicsModel.ViewControl.Width;
            if (widthValue < 300)
            {
                widthValue = 300;
            }
            //  This is the maximum value read from the .sc config file of HPS.
            //  It is just under the GL_INPUT_USER_CLIP_PLANES limit.
            else if (widthValue > 16384)
            {
                widthValue = 16384;
            }

            // Width and height are clamped separately, so the requested aspect ratio can change.
            // Example: 20000 x 10000 becomes 16384 x 8640, and 100 x 100 becomes 300 x 300.
            heightValue = height ?? GraphicsModel.ViewControl.Height;
            if (heightValue < 300)
            {
                heightValue = 300;
            }
            //  This number was established by trying out the maximum values allowed for the height of an image in 3DGS via running full javascript commands.
            //  This limits the aspect ratio to between 1:28.44 and 28.44:1, which is reasonable for exporting images through the UI as well.
            else if (heightValue > 8640) //  1.25 * 16384 / 28.44
            {
                heightValue = 8640;
            }

            // Success leaves message null rather than EmptyMessage; callers only read it when
            // false is returned.
            message = null;

            return true;
        }

        public void CancelFocusAndMeasurements()
        {
            _interactiveCanvas.CancelFocusAndMeasurements();
        }

        public string ZoomFit()
        {
            GraphicsModel.ZoomFit(true);

            // An empty string means there is no status text to show.
            return string.Empty;
        }

        public string UpdateCanvas()
        {
            // The synchronous update is used so that its result can be reported to the script.
            if (!GraphicsModel.SynchronousUpdateCanvas())
            {
                return Application.Current.TryFindResource("UpdateCanvasFailed").ToString();
            }

            return Application.Current.TryFindResource("UpdateCanvasSuccess").ToString();
        }

        public virtual string DeleteLine(string lineID, bool updateCanvas)
        {
            if (string.IsNullOrWhiteSpace(lineID))
            {
                return Application.Current.TryFindResource("LineIDEmpty").ToString();
            }

            // Ids are created with Guid "N" format, which gives 32 lowercase hex digits with no
            // hyphens, so the incoming id is lowercased to match the dictionary key. A script may
            // pass it in upper case.
            lineID = lineID.ToLowerInvariant();

            if (!userLines.TryGetValue(lineID, out SegmentKey line))
            {
                return string.Format(Application.Current.TryFindResource("NoLineWithID").ToString(), lineID);
            }

            // The segment is deleted from the scene and its key disposed. The entry is then
            // removed so that a later call with this id reports no such line.
            line.Delete();
            line.Dispose();

            userLines.Remove(lineID);

            if (updateCanvas)
            {
                GraphicsModel.UpdateCanvas();
            }

            return string.Format(Application.Current.TryFindResource("DeleteLineSuccess").ToString(), lineID);
        }

        public virtual string DeleteShell(string shellID, bool updateCanvas)
        {
            if (string.IsNullOrWhiteSpace(shellID))
            {
                return Application.Current.TryFindResource("ShellIDEmpty").ToString();
            }

            // Lowercased for the same reason as in DeleteLine: keys are lowercase "N"-format Guid
            // strings.
            shellID = shellID.ToLowerInvariant();

            if (!userShells.TryGetValue(shellID, out SegmentKey shell))
            {
                return string.Format(Application.Current.TryFindResource("NoShellWithID").ToString(), shellID);
            }

            shell.Delete();
            shell.Dispose();

            userShells.Remove(shellID);

            if (updateCanvas)
            {
                GraphicsModel.UpdateCanvas();
            }

            return string.Format(Application.Current.TryFindResource("DeleteShellSuccess").ToString(), shellID);
        }

        /// <summary>
        /// Deletes all the user created geometry in one sweep.
        /// This is preferable to the deletion of either each segment of user geometry individually or all the segments in hoops at once,
        /// as both of those take a lot longer, especially on files with a lot of geometry.
        /// This approach works by deleting the body of the usergeometry group which contains all the particular user elements in an instant
        /// and then assigning a new body, or colour in our case, to the very same group.
        /// </summary>
        public string DeleteUserGeometry(bool updateCanvas = true)
        {
            // If the model reports no user geometry, nothing is done and the tracked lines and
            // shells stay in the dictionaries.
            if (!GraphicsModel.HasUserGeometry)
            {
                return Application.Current.TryFindResource("NoUserGeometry").ToString();
            }

            foreach (var userLine in userLines.Values)
            {
                userLine.Delete();
                userLine.Dispose();
            }

            // Cleared after the loop, because changing a Dictionary while enumerating it throws
            // InvalidOperationException.
            userLines.Clear();

            foreach (var userShell in userShells.Values)
            {
                userShell.Delete();
                userShell.Dispose();
            }

            userShells.Clear();

            // Runs after every tracked key has been deleted and disposed. The dictionaries are
            // already empty, so later DeleteLine or DeleteShell calls report not found.
            GraphicsModel.DeleteUserGeometry();

            if (updateCanvas)
            {
                GraphicsModel.UpdateCanvas();
            }

            return Application.Current.TryFindResource("DeleteUserGeometrySuccess").ToString();
        }

        public async Task<string> CopyScreenshotToClipboard(int? width = null, int? height = null)
        {
            if (!CalculateSizes(width, height, out int widthValue, out int heightValue, out string message))
            {
                return message;
            }

            // The screenshot is taken at the clamped size from CalculateSizes, not at the raw
            // arguments.
            var bitmapImage = await GraphicsModel.GetScreenshotAsync(widthValue, heightValue).ConfigureAwait(continueOnCapturedContext: false);

            // Clipboard.SetImage needs an STA thread. After ConfigureAwait(false) this code may be
            // on a thread-pool thread, so a dedicated STA thread is used.
            var thread = new Thread(() =>
            {
                Clipboard.SetImage(bitmapImage);
            });
            
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Join blocks until the image is on the clipboard, so the success message is returned
            // only after the copy has run.
            thread.Join();
            
            return Application.Current.TryFindResource("CopyScreenshotToClipboardSuccess").ToString();
        }

        /// <summary>
        /// Exports a image of the canvas.
        /// Opens up a SaveFile dialog and lets the user pick a path.
        /// </summary>
        /// <param name="width">
        /// Optional width of the image, will generate a default value if null.
        /// </param>
        /// <param name="height">
        /// Optional height of the image, will generate a default value if null.
        /// </param>
        public string ExportImage(int? width = null, int? height = null)
        {
            string path = null;

            // Execute.OnUIThread runs the dialog on the UI thread and waits for it, so path is
            // assigned before the overload below reads it. If no path comes back, CheckPath
            // reports the empty-path message.
            Execute.OnUIThread(() =>
            {
                path = Controls.FileFolderPicker.FileFolderPicker.SaveFile(IOUtilities.AppendFileExtension(GraphicsModel.FilePath, ".jpeg"), null, null, Common.Utilities.FileFiltersUtilities.ImageExportFilter);
            });

            return ExportImage(path, width, height);
        }

        public string ExportImage(string path, int? width = null, int? height = null)
        {
            if (!CheckPath(path, "ExportImageEmptyImagePath", "FailedProcessImagePath", "ExportImageEmptyDirectory", "ExportImageEmptyFileName", out string message))
            {
                return message;
            }

            // The check ignores case and the dot is kept. "Shot.JPG" becomes "Shot." + "jpeg" =
            // "Shot.jpeg".
            if (path.EndsWith(".jpg", StringComparison.InvariantCultureIgnoreCase))
            {
                path = path.Substring(0, path.Length - 3) + "jpeg";
            }

            if (!CalculateSizes(width, height, out int imageWidth, out int imageHeight, out message))
            {
                return message;
            }

            //  forceResizeCanvas is specifically made true when the width or height to export to
            //  is simply incompatible with the one of the canvas, so the geometry is rendered seamlessly without any gaps in it.
            //  This parameter being true however does cause a resizing event in HPS, causing all actors to realign
            //  which is quite slow for larger and more complex geometries.
            bool forceResizeCanvas = (imageWidth != GraphicsModel.ViewControl.Width || imageHeight != GraphicsModel.ViewControl.Height);

            using (var bitmap = GraphicsModel.GetWindowImage(imageWidth, imageHeight, forceResizeCanvas))
            {
                // ExportBitmap's result picks the success or failure message. The bitmap is
                // disposed once export returns.
                return SpinFire.Common.Utilities.ImageUtilities.ExportBitmap(bitmap, path, true) ? string.Format(Application.Current.TryFindResource("ExportImageSuccess").ToString(), path) : string.Format(Application.Current.TryFindResource("ExportImageFailed").ToString(), path);
            }
        }
        
        public async Task<string> ImportFile(string filePath)
        {
            if (!CheckPath(filePath, "ImportFileEmptyPath", "FailedProcessFilePath", "ImportFileEmptyDirectory", "ImportFileEmptyFileName", out string message))
            {
                return message;
            }
            
            // ConfigureAwait(false) means the message is built off the captured context; only
            // resource lookups follow the await.
            return await MainViewModel.ImportFile(filePath, GraphicsModel).ConfigureAwait(continueOnCapturedContext: false) ? string.Format(Application.Current.TryFindResource("ImportFileSuccess").ToString(), filePath) : string.Format(Application.Current.TryFindResource("ImportFileFailed").ToString(), filePath);
        }

        public async Task<string> SaveFile(bool replaceExistingFile = false)
        {
            // Saves to the model's current file path.
            return await SaveFile(GraphicsModel.FilePath, replaceExistingFile);
        }
        
        public async Task<string> SaveFile(string path, bool replaceExistingFile = false)
        {
            if (!CheckPath(path, "SaveFileEmptyPath", "FailedProcessFilePath", "SaveFileEmptyDirectory", "SaveFileEmptyFileName", out string message))
            {
                return message;
            }

            // The ignore-case check stops an extension of any case from being added twice.
            // CheckPath runs on the path before the extension is added.
            if (!path.EndsWith(".ACT3D", StringComparison.InvariantCultureIgnoreCase))
            {
                path = IOUtilities.AppendFileExtension(path, ".ACT3D");
            }

            return await MainViewModel.SaveFile(path, replaceExistingFile) ? string.Format(Application.Current.TryFindResource("SaveFileSuccess").ToString(), path) : string.Format(Application.Current.TryFindResource("SaveFileFailed").ToString(), path);
        }

        /// <summary>
        /// Each caller passes its own four resource keys, so the same checks report
        /// operation-specific messages. Checks run in this order: blank path, unparsable path,
        /// blank directory, blank file name.
        /// </summary>
        public static bool CheckPath(string path, string emptyPathKey, string failedProcessPathKey, string emptyDirectoryKey, string emptyFileNameKey, out string message)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                message = Application.Current.TryFindResource(emptyPathKey).ToString();

                return false;
            }

            if (!Controls.Utilities.IOUtilities.TryGetDirectoryAndFileName(path, out string directory, out string fileName))
            {
                message = Application.Current.TryFindResource(failedProcessPathKey).ToString();

                return false;
            }

            if (string.IsNullOrWhiteSpace(directory))
            {
                message = Application.Current.TryFindResource(emptyDirectoryKey).ToString();

                return false;
            }

            if (string.IsNullOrWhiteSpace(fileName))
            {
                message = Application.Current.TryFindResource(emptyFileNameKey).ToString();

                return false;
            }

            message = EmptyMessage;

            return true;
        }

        /// <summary>
        /// Implemented by concrete viewers. These supply selection, coordinate systems, transforms
        /// and sectioning, and return status text through the message or return value.
        /// </summary>
        public abstract SelectPointDataModel SelectVertex(string message);

        public abstract SelectEdgeDataModel SelectEdge(string message);

        public abstract SelectSurfaceDataModel SelectSurface(string message);

        public abstract Task<SectionCutEdgesModel> GetSectionCutEdges();

        public abstract AssemblyItemPhysicalPropertiesModel[] GetPhysicalProperties(out string message);

        public abstract ProjectionAreaModel GetProjectionArea(out string message);

        public abstract ProjectionAreaModel GetProjectionArea(AxisAlignedPlane plane, out string message);

        public abstract AssemblyItemPropertiesModel[] GetProperties(out string message);

        public abstract TreeItemModel[] GetSelectedItems(out string message);

        public abstract TreeParentItemModel[] GetChildren(out string message);

        public abstract CoordinateSystemDataModel[] GetCoordinateSystems(out string message);

        public abstract CoordinateSystemDataModel GetCoordinateSystem(int index, int baseIndex, out string message);

        public abstract CoordinateSystemDataModel GetCoordinateSystem(string coordinateSystemName, string baseCoordinateSystemName, out string message);

        public abstract CoordinateSystemDataModel CreateCoordinateSystem(int baseIndex, string coordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message);

        public abstract CoordinateSystemDataModel CreateCoordinateSystem(string baseCoordinateSystemName, string coordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message);

        public abstract CoordinateSystemDataModel UpdateCoordinateSystem(int index, string coordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message);

        public abstract CoordinateSystemDataModel UpdateCoordinateSystem(string coordinateSystemName, string newCoordinateSystemName, CSPositionParams positionParams, CSOrientationParams orientationParams, CSRotationParams rotationParams, out string message);

        public abstract string ShowCoordinateSystem(int index);

        public abstract string HideCoordinateSystem(int index);

        public abstract string ShowCoordinateSystem(string name);

        public abstract string HideCoordinateSystem(string name);

        public abstract string SetCoordinateSystemActive(int index);

        public abstract string SetCoordinateSystemActive(string name);

        /// <summary>
        /// Rename the last selected component/part/assembly in the Assembly tree.
        /// </summary>
        /// <param name="name">
        /// New desired item name.
        /// </param>
        /// <param name="message">
        /// Status message.
        /// </param>
        public abstract bool RenameSelectedItem(string name, out string message);

        /// <summary>
        /// Select an assembly tree item.
        /// Selections are done on components, parts, assemblies etc.
        /// </summary>
        /// <param name="path">
        /// Uses indices where 0 means component nodes, 1 means assembly nodes etc.
        /// </param>
        /// <param name="clearSelection">
        /// Clear previous selections if true.
        /// </param>
        public abstract string SelectItem(int[] path, bool clearSelection = true);

        /// <summary>
        /// Select assembly tree items.
        /// Selections are done on components, parts, assemblies etc.
        /// </summary>
        /// <param name="paths">
        /// Uses indices where 0 means component nodes, 1 means assembly nodes etc.
        /// </param>
        /// <param name="clearSelection">
        /// Clear previous selections if true.
        /// </param>
        public abstract string[] SelectItems(int[][] paths, bool clearSelection = true);

        /// <summary>
        /// Select tree item by name.
        /// Selections are done on components, parts, assemblies etc.
        /// </summary>
        /// <param name="name">
        /// Name of the item to be selected.
        /// </param>
        /// <param name="clearSelection">
        /// Clear previous selections if true.
        /// </param>
        public abstract string SelectItems(string name, bool clearSelection = true);

        /// <summary>
        /// Select tree items by names.
        /// Selections are done on components, parts, assemblies etc.
        /// </summary>
        /// <param name="names">
        /// Names of the items to be selected.
        /// </param>
        /// <param name="clearSelection">
        /// Clear previous selections if true.
        /// </param>
        public abstract string SelectItems(string[] names, bool clearSelection = true);

        /// <summary>
        /// Select tree items by type.
        /// Selections are done on components, parts, assemblies etc.
        /// </summary>
        /// <param name="type">
        /// The type of the tree item to be selected.
        /// </param>
        /// <param name="clearSelection">
        /// Clear previous selections if true.
        /// </param>
        public abstract string SelectItems(TreeItemModel.TreeItemType type, bool clearSelection = true);

        /// <summary>
        /// Select tree items by types.
        /// Selections are done on components, parts, assemblies etc.
        /// </summary>
        /// <param name="types">
        /// Types of the tree items to be selected.
        /// </param>
        /// <param name="clearSelection">
        /// Clear previous selections if true.
        /// </param>
        public abstract string SelectItems(TreeItemModel.TreeItemType[] types, bool clearSelection = true);

        /// <summary>
        /// Select tree items by name. Selects the parents of the nodes with these names. If there are more than 1 nodes with the given name, their parents will be selected.
        /// Selections are done on components, parts, assemblies etc.
        /// </summary>
        /// <param name="name">
        /// Name of the items to be selected.
        /// </param>
        /// <param name="clearSelection">
        /// Clear previous selections if true.
        /// </param>
        public abstract string SelectParentItems(string name, bool clearSelection = true);

        /// <summary>
        /// Select tree items by names. Selects the parents of the nodes with these names. If there are more than 1 nodes with the given name, their parents will be selected.
        /// Selections are done on components, parts, assemblies etc.
        /// </summary>
        /// <param name="names">
        /// Names of the items to be selected.
        /// </param>
        /// <param name="clearSelection">
        /// Clear previous selections if true.
        /// </param>
        public abstract string SelectParentItems(string[] names, bool clearSelection = true);

        public abstract string ClearSelectedItems();

        public abstract string SetFrontAndBackColors(string colorText);

        public abstract string SetFrontColor(string colorText);

        public abstract string SetBackColor(string colorText);

        public abstract string SetRenderMode(IO.Options.Visualization.RenderMode renderMode);

        public abstract string SetTransparency(int transparency);

        public abstract string MoveAssemblyItems(float x, float y, float z, int coordinateSystemNumber = DefaultCoordinateSystemNumber);

        public abstract string MoveAssemblyItems(float x, float y, float z, string coordinateSystemName);

        public abstract string RotateAssemblyItems(IO.Data.Primitives.Axis axis, double directedAngle, int coordinateSystemNumber = DefaultCoordinateSystemNumber);

        public abstract string RotateAssemblyItems(IO.Data.Primitives.Axis axis, double directedAngle, string coordinateSystemName);

        public abstract string ScaleAssemblyItems(float scaleX, float scaleY, float scaleZ, int coordinateSystemNumber = DefaultCoordinateSystemNumber);

        public abstract string ScaleAssemblyItems(float scaleX, float scaleY, float scaleZ, string coordinateSystemName);

        public abstract string UniformScaleAssemblyItems(float uniformScaling, int coordinateSystemNumber = DefaultCoordinateSystemNumber);

        public abstract string UniformScaleAssemblyItems(float uniformScaling, string coordinateSystemName);

        public abstract string FromToAssemblyItems(int fromCoordinateSystemNumber, int toCoordinateSystemNumber);

        public abstract string FromToAssemblyItems(string fromCoordinateSystemName, string toCoordinateSystemName);

        public abstract string MirrorAssemblyItems(AxisAlignedPlane plane, int coordinateSystemNumber = DefaultCoordinateSystemNumber);

        public abstract string MirrorAssemblyItems(AxisAlignedPlane plane, string coordinateSystemName);

        public abstract string ExportAllPoints();

        public abstract string ExportAllPoints(string path);

        public abstract string ExportSelectedPoints(string path = null);

        public abstract string MoveSelectedSectionPlane(float x, float y, float z);

        public abstract string MoveSectionPlane(AxisAlignedPlane plane, float x, float y, float z);

        public abstract string RotateSectionPlane(AxisAlignedPlane plane, PlaneAxis axis, double directedAngle);

        public abstract string ResetSectionPlaneTransformation(AxisAlignedPlane plane);

        public abstract string ResetSectionPlaneTransformations();

        public abstract string ExportSectionCutProfiles();

        public abstract string ExportSectionCutProfiles(string path);

        public abstract void SectionOperations(SectionOperation sectionOperation);

        /// <summary>
        /// This method should be used to create an actual axis aligned bounding box and display it on the canvas.
        /// </summary>
        /// <param name="message">
        /// The message for the status report.
        /// </param>
        public abstract bool CreateAxisAlignedBoundingBox(out string message);

        /// <summary>
        /// When isn't called it has the same effect as calling the parameterless version of this method.
        /// </summary>
        /// <param name="message">
        /// The message for the status report.
        /// </param>
        /// <param name="showPanel">
        /// Should the mesurement panel be shown to the user.
        /// </param>
        public abstract bool CreateAxisAlignedBoundingBox(out string message, bool showPanel);

        /// <summary>
        /// Inserts a line to be displayed in the canvas with the given specifications.
        /// </summary>
        /// <param name="startPoint">
        /// The starting point of the line to be inserted. float[3].
        /// </param>
        /// <param name="endPoint">
        /// The ending point of the line to be inserted. float[3].
        /// </param>
        /// <param name="colorText">
        /// A string representing the colour of the line.
        /// </param>
        /// <param name="width">
        /// The width of the line to be displayed.
        /// </param>
        public abstract InsertLineDataModel InsertLine(float[] startPoint, float[] endPoint, string colorText, float width, bool updateCanvas);

        /// <summary>
        /// Inserts a line to be displayed in the canvas with the given specifications.
        /// </summary>
        /// <param name="points">
        /// The array of coordinates that represent the points of the line to be drawn. float[N][3].
        /// </param>
        /// <param name="colorText">
        /// A string representing the colour of the line.
        /// </param>
        /// <param name="width">
        /// The width of the line to be displayed.
        /// </param>
        public abstract InsertLineDataModel InsertLine(float[][] points, string colorText, float width, bool updateCanvas);

        /// <summary>
        /// Inserts a shell given it's faces and points.
        /// </summary>
        /// <param name="points">
        /// An array of coordinates to be used as edges of each face. float[N][3].
        /// </param>
        /// <param name="faces">
        /// An array of faces.
        /// </param>
        /// <param name="faceColorText">
        /// The face of the shell to be inserted.
        /// </param>
        /// <param name="edgeColorText">
        /// The edge of the shell to be inserted.
        /// </param>
        /// <param name="updateCanvas">
        /// Should the canvas present the changes after insertion.
        /// </param>
        /// <param name="faceColorTexts">
        /// If not null, face colours are used for each respective face. Overrides faceColorText.
        /// </param>
        /// <param name="faceVisibilities">
        /// A bool array that represents the visibility of each respective face[n]. Should be the same size as faces if not null.
        /// </param>
        public abstract InsertShellDataModel InsertShell(float[][] points, int[] faces, string faceColorText, bool updateCanvas = true, bool setFaces = true, bool setEdges = true, bool setLights = false, string edgeColorText = null, string[] faceColorTexts = null, bool[] faceVisibilities = null);

        protected string GetText(Point3D? point)
        {
            if (point == null)
            { 
                // A null point gives "[]", the same text as a null or empty array in the overload
                // below.
                return "[]"; 
            }
            var textPt = point.Value;
            return MarkupUtilities.FormatPointCoordinates(
                GraphicsModel,
                GraphicsModel.LengthUnit,
                true,
                textPt.X,
                textPt.Y,
                textPt.Z,
                GraphicsModel.DecimalPlaces);
        }

        protected string GetText(Point3D[] points)
        {
            // Null and empty arrays both give "[]". Otherwise points are joined as "[p1, p2, ...]"
            // in the model's length unit and decimal places.
            return "[" + (points != null ? string.Join(", ", points.Select(a => 
                MarkupUtilities.FormatPointCoordinates(
                GraphicsModel,
                GraphicsModel.LengthUnit,
                true,
                a.X,
                a.Y,
                a.Z,
                GraphicsModel.DecimalPlaces))) : string.Empty) + "]";
        }

        protected ScriptRuntimeManager(GraphicsModel graphicsModel, InteractiveCanvas interactiveCanvas)
        {
            GraphicsModel = graphicsModel;
            _interactiveCanvas = interactiveCanvas;
            // graphicsModel must not be null; its Events are read here.
            Events = graphicsModel.Events;

            userLines = new Dictionary<string, SegmentKey>();
            userShells = new Dictionary<string, SegmentKey>();
        }

        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls a no-op.
            if (_disposed)
            {
                return;
            }

            // User geometry is removed only on an explicit Dispose. The finalizer path passes
            // false and only marks the instance as disposed.
            if (disposing)
            {
                DeleteUserGeometry(updateCanvas: false);
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Cleanup has already run, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        ~ScriptRuntimeManager()
        {
            Dispose(disposing: false);
        }
    }
}
