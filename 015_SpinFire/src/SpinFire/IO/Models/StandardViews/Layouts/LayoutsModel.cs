/*
 * Loads, builds and saves the set of standard view layouts. The data are read and written through
 * SerializationUtilities. When no file name is given, StandardViewsLayouts.xml in the user
 * preferences directory is used. If that file does not exist, the built-in layouts are returned as
 * a success. Load wraps the data in a LayoutsModel whose LayoutModel entries resolve their view
 * keys against a StandardViewsModel. Save gathers each entry's LayoutData back into a LayoutsData
 * and writes it. Read and write exceptions are caught and reported as a false return with an
 * ErrorData out value instead of being thrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using SpinFire.Core.Diagnostics;
using SpinFire.IO.Data.StandardViews.Layouts;
using SpinFire.IO.Data.Utilities;
using SpinFire.IO.Utilities;
using ZetaLongPaths;

namespace SpinFire.IO.Models.StandardViews.Layouts
{
    public class LayoutsModel
    {
        private readonly List<LayoutModel> _layoutModels;

        public List<LayoutModel> LayoutModels
        {
            get { return _layoutModels; }
        }

        /// <summary>
        /// On any exception, layoutsData stays null and the exception is assigned to errorData,
        /// which relies on a conversion from Exception to ErrorData.
        /// </summary>
        private static bool Deserialize(string fileName, out LayoutsData layoutsData, out ErrorData errorData)
        {
            errorData = new ErrorData();
            layoutsData = null;
            try
            {
                layoutsData = SerializationUtilities.Deserialize<LayoutsData>(fileName);
                return true;
            }
            catch (Exception ex)
            {
                errorData = ex;
                return false;
            }
        }

        /// <summary>
        /// A non-empty fileName is read as given, so a missing file there fails in Deserialize.
        /// Only the default location falls back to the built-in layouts when its file is absent.
        /// </summary>
        private static bool GetLayoutsData(string fileName, out LayoutsData layoutsData, out ErrorData errorData)
        {
            errorData = new ErrorData();

            // Get saved layouts, if any
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = ZlpPathHelper.Combine(UserPreferences.UserPreferencesDirectory, "StandardViewsLayouts.xml");

                // A missing default file is not an error: the call succeeds with the built-in
                // layouts and an empty ErrorData.
                if (!File.Exists(fileName))
                {
                    layoutsData = GetDefaultLayoutsData();
                    return true;
                }
            }
            
            return Deserialize(fileName, out layoutsData, out errorData);
        }

        /// <summary>
        /// Same rule as the per-layout check: both sides non-null, equal counts, and a match at
        /// every index.
        /// </summary>
        public static bool AreEqual(LayoutsModel firstModel, LayoutsModel secondModel)
        {
            if (firstModel == null || secondModel == null || firstModel.LayoutModels.Count != secondModel.LayoutModels.Count)
                return false;

            for (var i = 0; i < firstModel.LayoutModels.Count; i++)
            {
                if (!LayoutModel.AreEqual(firstModel.LayoutModels[i], secondModel.LayoutModels[i]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Any exception from the serializer becomes errorData and a false return. On success
        /// errorData is a fresh, empty ErrorData.
        /// </summary>
        public static bool SaveLayoutsDataToFile(string fileName, LayoutsData layoutsData, out ErrorData errorData)
        {
            errorData = new ErrorData();
            try
            {
                SerializationUtilities.Serialize(layoutsData, fileName);
                return true;
            }
            catch (Exception ex)
            {
                errorData = ex;
                return false;
            }
        }

        /// <summary>
        /// Builds five layouts: a single view, two rows, two columns, a three-row by two-column
        /// mix, and a two-by-two grid. Each layout's Key is its LayoutType name. Each view names
        /// its content by a CameraDirection name, which equals StandardViewItemModel.Key for any
        /// view that is not Custom.
        /// </summary>
        public static LayoutsData GetDefaultLayoutsData()
        {
            // Single view
            LayoutData singleView = new LayoutData
            {
                Type = LayoutType.SingleViewport,
                Key = LayoutType.SingleViewport.ToString(),
                Name = "SingleViewport",
                Rows = new List<LayoutRowData> {new LayoutRowData()},
                Columns = new List<LayoutColumnData> {new LayoutColumnData()},
                Views = new List<LayoutViewData>
                {
                    new LayoutViewData
                    {
                        // Row and Column are left at their LayoutViewData defaults. The same
                        // default direction serves both projection conventions.
                        FirstAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Default.ToString(),
                        ThirdAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Default.ToString()
                    }
                }
            };

            // Horizontal viewport
            LayoutData horizontalViewport = new LayoutData
            {
                Type = LayoutType.HorizontalViewport,
                Key = LayoutType.HorizontalViewport.ToString(),
                Name = "HorizontalViewports",
                Rows = new List<LayoutRowData>
                {
                    new LayoutRowData(),
                    new LayoutRowData()
                },
                Columns = new List<LayoutColumnData> {new LayoutColumnData()},
                Views = new List<LayoutViewData>
                {
                    new LayoutViewData
                    {
                        // The default view goes in the second row (index 1). The Left view leaves
                        // Row at its default and also names a cross-section view.
                        Row = 1,
                        FirstAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Default.ToString(),
                        ThirdAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Default.ToString()
                    },
                    new LayoutViewData
                    {
                        FirstAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Left.ToString(),
                        ThirdAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Left.ToString(),
                        CrossSectionViewKey = StandardViewsUtilities.CameraDirection.CrossSection.ToString()
                    }
                }
            };

            // Vertical viewport
            LayoutData verticalViewport = new LayoutData
            {
                Type = LayoutType.VerticalViewport,
                Key = LayoutType.VerticalViewport.ToString(),
                Name = "VerticalViewports",
                Rows = new List<LayoutRowData>
                {
                    new LayoutRowData()
                },
                Columns = new List<LayoutColumnData>
                {
                    new LayoutColumnData(),
                    new LayoutColumnData()
                },
                Views = new List<LayoutViewData>
                {
                    new LayoutViewData
                    {
                        // Same as the horizontal layout, but the default view goes in the second
                        // column (index 1).
                        Column = 1,
                        FirstAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Default.ToString(),
                        ThirdAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Default.ToString()
                    },
                    new LayoutViewData
                    {
                        FirstAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Left.ToString(),
                        ThirdAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Left.ToString(),
                        CrossSectionViewKey = StandardViewsUtilities.CameraDirection.CrossSection.ToString()
                    }
                }
            };

            // Mixed viewport
            LayoutData mixedViewport = new LayoutData
            {
                Type = LayoutType.MixedViewport,
                Key = LayoutType.MixedViewport.ToString(),
                Name = "MixedViewports",
                Rows = new List<LayoutRowData>
                {
                    new LayoutRowData(),
                    new LayoutRowData(),
                    new LayoutRowData()
                },
                Columns = new List<LayoutColumnData>
                {
                    new LayoutColumnData(0.3333333333333333),
                    new LayoutColumnData(0.6666666666666666)
                },
                Views = new List<LayoutViewData>
                {
                    new LayoutViewData
                    {
                        // The columns split the width one third to two thirds, so the default view
                        // fills the wide column 1 across all three rows, and column 0 stacks three
                        // views. In first-angle projection the view above Front is Bottom and the
                        // view below is Top. Third-angle projection swaps the two.
                        Column = 1,
                        Row = 0,
                        RowSpan = 3,
                        FirstAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Default.ToString(),
                        ThirdAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Default.ToString()
                    },
                    new LayoutViewData
                    {
                        Column = 0,
                        Row = 0,
                        FirstAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Bottom.ToString(),
                        ThirdAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Top.ToString()
                    },
                    new LayoutViewData
                    {
                        Column = 0,
                        Row = 1,
                        FirstAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Front.ToString(),
                        ThirdAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Front.ToString()
                    },
                    new LayoutViewData
                    {
                        Column = 0,
                        Row = 2,
                        FirstAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Top.ToString(),
                        ThirdAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Bottom.ToString()
                    }
                }
            };

            // Four viewports
            LayoutData fourViewports = new LayoutData
            {
                Type = LayoutType.FourViewports,
                Key = LayoutType.FourViewports.ToString(),
                Name = "FourViewports",
                Rows = new List<LayoutRowData>
                {
                    new LayoutRowData(),
                    new LayoutRowData()
                },
                Columns = new List<LayoutColumnData>
                {
                    new LayoutColumnData(),
                    new LayoutColumnData()
                },
                Views = new List<LayoutViewData>
                {
                    new LayoutViewData
                    {
                        // The default view sits at row 1, column 1, Front at row 0, column 0, the
                        // side view at row 0, column 1, and the plan at row 1, column 0.
                        // First-angle places Left and Top where third-angle places Right and
                        // Bottom.
                        Column = 1,
                        Row = 1,
                        FirstAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Default.ToString(),
                        ThirdAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Default.ToString()
                    },
                    new LayoutViewData
                    {
                        Column = 0,
                        Row = 1,
                        FirstAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Top.ToString(),
                        ThirdAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Bottom.ToString()
                    },
                    new LayoutViewData
                    {
                        Column = 0,
                        Row = 0,
                        FirstAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Front.ToString(),
                        ThirdAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Front.ToString()
                    },
                    new LayoutViewData
                    {
                        Column = 1,
                        Row = 0,
                        FirstAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Left.ToString(),
                        ThirdAngleProjectionViewKey = StandardViewsUtilities.CameraDirection.Right.ToString()
                    }
                }
            };

            // This array order becomes the order of LayoutModels, which the equality checks
            // compare index by index.
            return new LayoutsData
            {
                // Generate a new default standard view layouts
                Layouts = new[] {singleView, horizontalViewport, verticalViewport, mixedViewport, fourViewports }
            };
        }

        /// <summary>
        /// Builds the model from the built-in layouts without reading any file.
        /// </summary>
        public static LayoutsModel LoadDefault(StandardViewsModel standardViewsModel)
        {
            return new LayoutsModel(standardViewsModel, GetDefaultLayoutsData());
        }

        /// <summary>
        /// Returns the raw data from the default location, or the built-in layouts when no file
        /// exists there.
        /// </summary>
        public static bool LoadLayoutsData(out LayoutsData layoutsData, out ErrorData errorData)
        {
            return GetLayoutsData(null, out layoutsData, out errorData);
        }

        /// <summary>
        /// fileName is passed by ref, but GetLayoutsData receives a copy, so it comes back
        /// unchanged, and still null when the default location was read. On failure layoutsModel is
        /// null and errorData holds the exception.
        /// </summary>
        public static bool Load(StandardViewsModel standardViewsModel, ref string fileName, out LayoutsModel layoutsModel, out ErrorData errorData)
        {
            LayoutsData layoutsData;
            if (GetLayoutsData(fileName, out layoutsData, out errorData))
            {
                layoutsModel = new LayoutsModel(standardViewsModel, layoutsData);
                return true;
            }

            layoutsModel = null;
            return false;
        }

        /// <summary>
        /// Writes each layout's LayoutData as it is now. Edits made through LayoutViewItemModel
        /// reach it only after ApplyPendingChanges. An empty fileName is replaced by the default
        /// path, which is handed back through the ref.
        /// </summary>
        public bool Save(ref string fileName, out ErrorData errorData)
        {
            var layoutsData = new LayoutsData
            {
                Layouts = new LayoutData[LayoutModels.Count]
            };
            // Copies references in list order, so the file keeps the same layout order when it is
            // loaded again.
            for (var i = 0; i < layoutsData.Layouts.Length; i++)
            {
                layoutsData.Layouts[i] = LayoutModels[i].LayoutData;
            }

            if (string.IsNullOrEmpty(fileName))
                fileName = ZlpPathHelper.Combine(UserPreferences.UserPreferencesDirectory, "StandardViewsLayouts.xml");

            return SaveLayoutsDataToFile(fileName, layoutsData, out errorData);
        }

        /// <summary>
        /// Private, so instances come only from Load or LoadDefault. A null Layouts array would
        /// make Select throw.
        /// </summary>
        private LayoutsModel(StandardViewsModel standardViewsModel, LayoutsData layoutsData)
        {
            _layoutModels = layoutsData.Layouts.Select(a => new LayoutModel(standardViewsModel, a)).ToList();
        }
    }
}
