using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Caliburn.Micro;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using SpinFire.Common.Models;
using SpinFire.Common.Models.TemplatesEditor;
using SpinFire.Controls.ExtendedGrid;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Controls.MessageBox;
using SpinFire.Controls.TemplateItem;
using SpinFire.Controls.Utilities;
using SpinFire.IO.Data.Utilities;
using SpinFire.IO.Utilities;
using ZetaLongPaths;
using SystemParameters = System.Windows.SystemParameters;
using Size = System.Drawing.Size;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using VerticalAlignment = System.Windows.VerticalAlignment;
using TextAlignment = System.Windows.TextAlignment;
using PrintOrientation = System.Printing.PageOrientation;
using Window = System.Windows.Window;
using PageOrientation = SpinFire.Common.Utilities.PageOrientation;

namespace SpinFire.Common.Utilities
{
	public static partial class TemplatesEditorUtilities
	{
		#region Constants

		public enum PageType
		{
			/// <summary>
			/// 210mm x 297mm or 8.27in x 11.69in
			/// </summary>
			A4,

			/// <summary>
			/// 297mm x 420mm or 11.69in x 16.54in
			/// </summary>
			A3
		}

		private const int DefaultTableFontSize = 16;
		private const int DefaultImageFontSize = 14;
		private const int DefaultLabelFontSize = 12;
		private const int DefaultCADSize = 12;

		public const string TemplatesFolderName = "Templates";
		public const string TemplateFileName = "Template.xml";
		public const string TemplateEditorFileExtension = ".ACTTP";
		public const string JPEGImageExtension = ".jpg";

		private const float A4HeightSize = 11.692913f;
		private const float A4WidthSize = 8.267716f;

		private static readonly Encoding _utf8EncodingWithoutPreamble = new UTF8EncodingWithoutPreamble();

		private static int _dpiX;
		private static int _dpiY;

		/// <summary>
		/// Mapping between <seealso cref="Page"/> size type and its value in inch.
		/// </summary>
		public static Dictionary<PageType, SizeF> PageSizeByPageType { get; private set; } = new Dictionary<PageType, SizeF>
		{
			{PageType.A4, new SizeF(A4WidthSize, A4HeightSize)}, // value in inch.
			{PageType.A3, new SizeF(11.692913f, 16.535433f)}, // value in inch
		};

		#endregion

		#region Properties

		public static int DpiX
		{
			get
			{
				// Zero means "not yet read". ClearDpi resets the value to zero so that it is read
				// again.
				if(_dpiX == 0)
				{
					// The DPI is read through reflection from a non-public SystemParameters
					// property, so the call fails if that property is renamed or removed. The
					// cached field stays zero until the UI-thread callback has run, so a caller on
					// another thread can briefly get zero and will read the DPI again on its next
					// call.
					int value = (int)typeof(SystemParameters).GetProperty("DpiX", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null, null);
					Execute.OnUIThread(() =>
					{
						// The raw system DPI is divided by the layout scale factor, so the cached
						// value is the DPI after that scaling. For example, 144 divided by 1.5
						// gives 96.
						_dpiX = (int)(value / VisualUtilities.XFactor);
					});
				}
				return _dpiX;
			}
		}

		public static int DpiY
		{
			get
			{
				if(_dpiY == 0)
				{
					// The vertical DPI comes from the property named "Dpi", not "DpiY". It is
					// cached in the same way as DpiX and can also be zero until the UI-thread
					// callback has run.
					int value = (int)typeof(SystemParameters).GetProperty("Dpi", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null, null);
					Execute.OnUIThread(() =>
					{
						_dpiY = (int)(value / VisualUtilities.YFactor);
					});
				}
				return _dpiY;
			}
		}

		#endregion

		#region Methods

		private static void ApplyRotation(double angle, UIElement element)
		{
			// NaN means no rotation, and the element keeps whatever RenderTransform it already
			// has.
			if(!double.IsNaN(angle))
			{
				// Measuring with unbounded space fills in DesiredSize, so the rotation pivots
				// about the element's natural centre. For example, a 100x40 element turns about
				// (50, 20).
				element.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
				element.RenderTransform = new RotateTransform(angle, element.DesiredSize.Width / 2f, element.DesiredSize.Height / 2f);
			}
		}

		/// <summary>
		/// Creates a rectangle that covers the bounds of the specified table.
		/// </summary>
		/// <param name="tableModel"> The reference to the <seealso cref="TableModel"/> whose bounds are used.</param>
		/// <param name="fill"> The brush used to fill the rectangle.</param>
		private static System.Windows.Shapes.Rectangle CreateTableRectangle(TableModel tableModel, System.Windows.Media.Brush fill)
		{
			System.Windows.Shapes.Rectangle rectangle = new System.Windows.Shapes.Rectangle
			{
				Width = tableModel.Width,
				Height = tableModel.Height,
				Fill = fill
			};

			Canvas.SetLeft(rectangle, tableModel.X);
			Canvas.SetTop(rectangle, tableModel.Y);
			// Canvas gives Left and Top precedence over Right and Bottom, so these two values do
			// not change where the rectangle is placed.
			Canvas.SetRight(rectangle, tableModel.Width + tableModel.X);
			Canvas.SetBottom(rectangle, tableModel.Height + tableModel.Y);
			return rectangle;
		}

		public static void AddLabel(LabelModel labelModel, Canvas section, string displayText)
		{
			System.Windows.Controls.TextBlock label = new System.Windows.Controls.TextBlock
			{
				Text = displayText,
				FontStretch = labelModel.Font.FontStretch,
				FontWeight = labelModel.Font.FontWeight,
				FontSize = labelModel.Font.Size,
				FontStyle = labelModel.Font.FontStyle,
				FontFamily = new System.Windows.Media.FontFamily(labelModel.Font.Name),
				Foreground = new SolidColorBrush(labelModel.FontColor)
			};

			Canvas.SetTop(label, labelModel.Y);
			Canvas.SetLeft(label, labelModel.X);
			section.Children.Add(label);
			ApplyRotation(labelModel.Angle, label);
		}

		public static string GetDateTimeStringPattern(LabelModel.DateTimeFormats format)
		{
			switch(format)
			{
				case LabelModel.DateTimeFormats.General:
				{
					return $"{DateTimeFormatInfo.CurrentInfo.ShortDatePattern} {DateTimeFormatInfo.CurrentInfo.LongTimePattern}";
				}
				case LabelModel.DateTimeFormats.LongDate:
				{
					return DateTimeFormatInfo.CurrentInfo.LongDatePattern;
				}
				case LabelModel.DateTimeFormats.LongTime:
				{
					return DateTimeFormatInfo.CurrentInfo.LongTimePattern;
				}
				case LabelModel.DateTimeFormats.ShortDate:
				{
					return DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
				}
				case LabelModel.DateTimeFormats.ShortTime:
				{
					return DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
				}
				default:
				{
					return string.Empty;
				}
			}
		}

		public static void AddImage(ImageModel imageModel, Canvas section)
		{
			BitmapSource bitmapSource = (BitmapSource)imageModel.ImageSource;
			// The intermediate GDI bitmap is disposed when this block ends. The control shows the
			// copy returned by LoadBitmap.
			using(Bitmap image = ImageUtilities.GetBitmapFromBitmapSource(bitmapSource))
			{
				System.Windows.Controls.Image imageControl = new System.Windows.Controls.Image
				{
					Source = ImageUtilities.LoadBitmap(image),
					Width = imageModel.Width,
					Height = imageModel.Height,
					Stretch = Stretch.Fill
				};

				Canvas.SetTop(imageControl, imageModel.Y);
				Canvas.SetLeft(imageControl, imageModel.X);
				section.Children.Add(imageControl);
				ApplyRotation(imageModel.Angle, imageControl);
			}
		}

		public static void AddImage(ImageModel imageModel, IRow row, IDrawing patriarch, bool isMainSection)
		{
			BitmapSource bitmapSource = (BitmapSource)imageModel.ImageSource;

			// The bitmap is scaled to the model's size, with the fractional part of the size
			// dropped. The aspect ratio is not kept, which matches Stretch.Fill on the canvas.
			Bitmap image = ImageUtilities.ResizeBitmap(ImageUtilities.GetBitmapFromBitmapSource(bitmapSource), new Size((int)imageModel.Width, (int)imageModel.Height), false);
			IClientAnchor clientAnchor = ExcelUtilities.GetClientAnchor(imageModel, row, imageModel.Width, imageModel.Height, isMainSection, false);
			IPicture currentDrawAreaPicture = patriarch.CreatePicture(clientAnchor, row.Sheet.Workbook.AddPicture(ImageUtilities.GetImageBytesArray(image), PictureType.PNG));
			// Resize re-fits the picture to its own size, measured from the anchor's top-left
			// cell.
			currentDrawAreaPicture.Resize();

			// Rotation is applied only for the HSSF (.xls) picture type. Other picture
			// implementations keep zero rotation.
			HSSFPicture hssfPicture = currentDrawAreaPicture as HSSFPicture;
			if(hssfPicture != null)
			{
				// The angle is truncated toward zero, so 45.9 degrees is stored as 45.
				hssfPicture.RotationDegree = (int)imageModel.Angle;
			}
		}

		public static void AddCADModel(CADModel cadModel, Canvas section, ImageSource imageSource)
		{
			System.Windows.Controls.Image imageControl = new System.Windows.Controls.Image
			{
				Source = imageSource,
				Width = cadModel.Width,
				Height = cadModel.Height,
				Stretch = cadModel.KeepViewerAspectRatio ? Stretch.Uniform : Stretch.Fill
			};

			Canvas.SetTop(imageControl, cadModel.Y);
			Canvas.SetLeft(imageControl, cadModel.X);
			section.Children.Add(imageControl);
			ApplyRotation(cadModel.Angle, imageControl);
		}

		/// <summary>
		/// This builds a three-level nested container so that the vectorized content is clipped to
		/// the top-left area, while the outer panel takes its height from the nearest TemplateGrid
		/// ancestor.
		/// </summary>
		public static void AddCADModel(Canvas section, Canvas content)
		{
			StackPanel container = new StackPanel
			{
				Name = "VectorizedContentMainContainer"
			};
			section.Children.Add(container);

			// The binding resolves only once the container sits inside a TemplateGrid in the
			// visual tree. Until then the height stays unset.
			Binding heightBinding = new Binding
			{
				RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(TemplateGrid), 1),
				Path = new PropertyPath(FrameworkElement.ActualHeightProperty)
			};

			container.SetBinding(FrameworkElement.HeightProperty, heightBinding);

			StackPanel subContainer = new StackPanel
			{
				Name = "VectorizedContentContainer",
				ClipToBounds = true,
				HorizontalAlignment = HorizontalAlignment.Left,
				VerticalAlignment = VerticalAlignment.Top
			};
			container.Children.Add(subContainer);

			ContentControl contentControl = new ContentControl
			{
				Name = "VectorizedContentControl"
			};
			subContainer.Children.Add(contentControl);

			// An element can have only one logical parent. The content is therefore detached from
			// any earlier ContentControl first, otherwise assigning it below would throw.
			if(content.Parent is ContentControl parent)
			{
				parent.Content = null;
			}

			contentControl.Content = content;
		}

		/// <summary>
		/// Add CAD model to the current report document <seealso cref="ExcelUtilities"/>.
		/// </summary>
		/// <param name="cadModel"> The reference to the <seealso cref="CADModel"/> that contains data to be added.</param>
		/// <param name="row"> The reference to the row where new rendered image will be added.</param>
		/// <param name="imageSource"> The reference to the <seealso cref="ImageSource"/> that will be added to the row.</param>
		/// <param name="patriarch"> Represents a special row where shapes should be drawn.</param>
		/// <param name="isMainSection"> The flag indicating whether current report section is Main or Header(Footer).</param>
		public static void AddCADModel(CADModel cadModel, IRow row, ImageSource imageSource, IDrawing patriarch, bool isMainSection = false)
		{
			BitmapSource bitmapSource = (BitmapSource)imageSource;

			// Unlike the standalone image export, this resize respects KeepViewerAspectRatio, in
			// line with Stretch.Uniform on the canvas.
			Bitmap image = ImageUtilities.ResizeBitmap(ImageUtilities.GetBitmapFromBitmapSource(bitmapSource), new Size((int)cadModel.Width, (int)cadModel.Height), cadModel.KeepViewerAspectRatio);
			IClientAnchor clientAnchor = ExcelUtilities.GetClientAnchor(cadModel, row, cadModel.Width, cadModel.Height, isMainSection, false);
			IPicture currentDrawAreaPicture = patriarch.CreatePicture(clientAnchor, row.Sheet.Workbook.AddPicture(ImageUtilities.GetImageBytesArray(image), PictureType.PNG));
			currentDrawAreaPicture.Resize();

			HSSFPicture hssfPicture = currentDrawAreaPicture as HSSFPicture;
			if(hssfPicture != null)
			{
				hssfPicture.RotationDegree = (int)cadModel.Angle;
			}
		}

		/// <summary>
		/// Adds table control to the canvas.
		/// </summary>
		/// <param name="tableModel"> The reference to the <seealso cref="TableModel"/> that contains data to be added.</param>
		/// <param name="section"> The reference to the section where table should be added.</param>
		/// <param name="gridByTableModel">The mapping between Table model and its representation as a grid control.</param>
		public static void AddTable(TableModel tableModel, Canvas section, Dictionary<TableModel, ExtendedGrid> gridByTableModel)
		{
			ExtendedGrid table;
			// A model that has no entry in the mapping is skipped without any message.
			if(gridByTableModel.TryGetValue(tableModel, out table))
			{
				// The offset by the border thickness keeps the grid's content edge at the model
				// position. For example, X=10 with a 1px border puts the grid at 9.
				Canvas.SetTop(table, tableModel.Y - tableModel.BorderThickness);
				Canvas.SetLeft(table, tableModel.X - tableModel.BorderThickness);
				section.Children.Add(table);
				ApplyRotation(tableModel.Angle, table);
			}
		}

		/// <summary>
		/// Add table model to the current report document <seealso cref="ExcelUtilities"/>.
		/// </summary>
		/// <param name="tableModel"> The reference to the <seealso cref="TableModel"/> that contains data to be added.</param>
		/// <param name="headerRow"> The reference to the row where new rendered <seealso cref="TableModel"/> will be added.</param>
		/// <param name="patriarch"> Represents a special row where shapes should be drawn.</param>
		/// <param name="dataTable"> Represents a dataTable that contains data source to be added.</param>
		/// <param name="isMainSection"> The flag indicating whether current report section is Main or Header(Footer).</param>
		public static int AddTable(TableModel tableModel, IRow headerRow, DataTable dataTable, IDrawing patriarch, bool isMainSection = false)
		{
			int rowIndex = headerRow.RowNum;

			ICellStyle headerCellStyle = ExcelUtilities.SetCellStyle(tableModel, headerRow.Sheet.Workbook, true);

			// A zero or negative CellHeight leaves the sheet's default row height in place.
			if(tableModel.CellHeight > 0)
			{
				headerRow.HeightInPoints = (float)tableModel.CellHeight;
			}

			for(int i = 0; i < dataTable.Columns.Count; ++i)
			{
				ICell headerCell = headerRow.CreateCell(i);
				headerCell.CellStyle = headerCellStyle;
				headerCell.SetCellValue(dataTable.Columns[i].Caption);
			}

			rowIndex++;
			// One style object is shared by every data cell, so turning on WrapText below affects
			// all cells that use this style, including rows already written.
			ICellStyle cellStyle = ExcelUtilities.SetCellStyle(tableModel, headerRow.Sheet.Workbook, false);

			foreach(DataRow dataRow in dataTable.Rows)
			{
				// An existing row is reused so that content placed earlier on the same row
				// survives. Cells in those columns are still replaced.
				IRow row = headerRow.Sheet.GetRow(rowIndex) ?? headerRow.Sheet.CreateRow(rowIndex);

				if(tableModel.CellHeight > 0)
				{
					row.HeightInPoints = (float)tableModel.CellHeight;
				}

				for(int colIndex = 0; colIndex < dataTable.Columns.Count; colIndex++)
				{
					object obj = dataRow[colIndex];
					ICell cell = row.CreateCell(colIndex);
					cell.CellStyle = cellStyle;

					if(!Convert.IsDBNull(obj))
					{
						// Byte-array columns are treated as encoded images. The row and column
						// grow to fit the image, and the picture is anchored inside that cell.
						if(dataTable.Columns[colIndex].DataType == typeof(byte[]))
						{
							byte[] imageRepresentation = (byte[])obj;
							BitmapSource image;

							using(MemoryStream ms = new MemoryStream(imageRepresentation))
							{
								image = ImageUtilities.CreateBitmapImageFromMemoryStream(ms);
							}

							if(image.Height > row.HeightInPoints)
							{
								// Row.Height is measured in twips (1/20 of a point), so the pixel
								// height goes through a unit conversion.
								row.Height = (short)ExcelUtilities.Pixel2HeightUnits(image.Height);
							}

							if(image.Width > ExcelUtilities.GetColumnWidthInPixels(headerRow.Sheet, colIndex))
							{
								// The extra unit of width leaves a margin so the image does not
								// touch the next column.
								headerRow.Sheet.SetColumnWidth(colIndex, ExcelUtilities.Pixel2WidthtUnits(image.PixelWidth) + 1);
							}

							IClientAnchor imageClientAnchor = ExcelUtilities.GetClientAnchor(tableModel, row, image.Width, image.Height, isMainSection, true);
							imageClientAnchor.Col1 = colIndex;
							imageClientAnchor.Col2 = colIndex;
							// MoveDontResize lets the picture move with the cell if rows or
							// columns shift, without stretching it.
							imageClientAnchor.AnchorType = AnchorType.MoveDontResize;

							IPicture currentDrawAreaPicture = patriarch.CreatePicture(imageClientAnchor, row.Sheet.Workbook.AddPicture(imageRepresentation, PictureType.PNG));
							currentDrawAreaPicture.Resize();
						}
						else
						{
							// Any value whose text parses as a double with the current culture is
							// written as a number, including numeric text in string columns.
							if(double.TryParse(obj.ToString(), out double result))
							{
								cell.SetCellType(CellType.Numeric);
								cell.SetCellValue(result);
							}
							else
							{
								string[] rows = obj.ToString().Split('\n');
								if(rows.Length > 1)
								{
									cellStyle.WrapText = true;

									// FontHeight is in twips, like Row.Height. The 1.6 factor adds
									// line spacing. For example, a 12pt font (240 twips) over 3
									// lines gives 1152 twips, about 57.6pt.
									double rowHeight = cellStyle.GetFont(row.Sheet.Workbook).FontHeight * rows.Length * 1.6f;

									if(rowHeight > row.Height)
									{
										row.Height = (short)rowHeight;
									}
								}

								cell.SetCellValue(obj.ToString());
							}
						}
					}
				}
				rowIndex++;
			}

			// Image columns are left out of auto-sizing so that the widths set above to fit their
			// pictures are kept.
			for(int index = 0; index < dataTable.Columns.Count; ++index)
			{
				if(dataTable.Columns[index].DataType != typeof(byte[]))
				{
					headerRow.Sheet.AutoSizeColumn(index, false);
				}
			}

			return rowIndex;
		}

		public static PageModel GetDefaultPageModel()
		{
			return new PageModel
			{
				Orientation = PageOrientation.Portrait,
				Type = PageType.A4,
				Children = new List<object>
				{
					SectionModel.CreateDefaultSectionModel(SectionModel.Placement.ReportHeader),
					SectionModel.CreateDefaultSectionModel(SectionModel.Placement.PageHeader),
					MainSectionModel.CreateDefaultMainSectionModel(),
					SectionModel.CreateDefaultSectionModel(SectionModel.Placement.PageFooter),
					SectionModel.CreateDefaultSectionModel(SectionModel.Placement.ReportFooter),
				}
			};
		}

		/// <summary>
		/// This layout has one table in the main section and collapses the other four sections to
		/// zero height. Page orientation and page type are left at the PageModel defaults.
		/// </summary>
		public static PageModel GetDefaultTablePageModel(TableModel.DataSource dataSource)
		{
			MainSectionModel mainSectionModel = MainSectionModel.CreateDefaultMainSectionModel();

			SpinFire.IO.Data.Markups.FontData headerFontData = new SpinFire.IO.Data.Markups.FontData
			{
				Name = System.Drawing.SystemFonts.MessageBoxFont.Name,
				IsStrikethrough = System.Drawing.SystemFonts.MessageBoxFont.Strikeout,
				IsUnderline = System.Drawing.SystemFonts.MessageBoxFont.Underline,
				Size = dataSource == TableModel.DataSource.TableReport ? DefaultImageFontSize : DefaultLabelFontSize,
				Stretch = FontStretches.Normal,
				Weight = FontWeights.Normal
			};

			SpinFire.IO.Data.Markups.FontData tableFontData = new SpinFire.IO.Data.Markups.FontData
			{
				Name = System.Drawing.SystemFonts.MessageBoxFont.Name,
				IsStrikethrough = System.Drawing.SystemFonts.MessageBoxFont.Strikeout,
				IsUnderline = System.Drawing.SystemFonts.MessageBoxFont.Underline,
				Size = dataSource == TableModel.DataSource.TableReport ? DefaultImageFontSize : DefaultLabelFontSize,
				Stretch = FontStretches.Normal,
				Weight = FontWeights.Normal
			};

			TableModel table = new TableModel
			{
				DataSourceValue = dataSource,
				X = 0,
				Y = 0,
				BorderColor = Colors.Black,
				BorderThickness = 1,
				CellHeight = 30,
				CellFont = new FontModel(headerFontData),
				CellPadding = 5,
				HeaderFont = new FontModel(tableFontData),
				CellForegroundColor = Colors.Black,
				CellFontBackgroundColor = Colors.Transparent,
				HeaderForegroundColor = Colors.Black,
				HeaderFontBackgroundColor = Colors.Transparent,
			};

			mainSectionModel.Children.Add(table);

			SectionModel reportHeader = SectionModel.CreateDefaultSectionModel(SectionModel.Placement.ReportHeader);
			reportHeader.Height = 0;

			SectionModel pageHeader = SectionModel.CreateDefaultSectionModel(SectionModel.Placement.PageHeader);
			pageHeader.Height = 0;

			SectionModel pageFooter = SectionModel.CreateDefaultSectionModel(SectionModel.Placement.PageFooter);
			pageFooter.Height = 0;

			SectionModel reportFooter = SectionModel.CreateDefaultSectionModel(SectionModel.Placement.ReportFooter);
			reportFooter.Height = 0;

			return new PageModel
			{
				Children = new List<object>
				{
					reportHeader,
					pageHeader,
					mainSectionModel,
					pageFooter,
					reportFooter,
				}
			};
		}

		/// <summary>
		/// Returns new grid for main section.
		/// </summary>
		public static TemplateGrid GetMainGrid()
		{
			TemplateGrid mainGrid = new TemplateGrid()
			{
				Background = System.Windows.Media.Brushes.White
			};

			for(int i = 0; i < 5; i++)
			{
				// Row index 2 holds the main section and takes the remaining star-sized space. The
				// two header rows and two footer rows size to their content, matching the order of
				// the sections in the default page model.
				mainGrid.RowDefinitions.Add(i == 2 ? new RowDefinition() :
					new RowDefinition()
					{
						Height = GridLength.Auto
					});
			}

			return mainGrid;
		}

		/// <summary>
		/// Loads the selected image
		/// </summary>
		/// <param name="filePath">Returns the file path of the selected image.</param>
		/// <returns>The selected image or <seealso langword="null"/>in the case an image is not selected.</returns>
		public static ImageSource SelectLoadImage(out string filePath)
		{
			filePath = FileFolderPicker.OpenFile(filter: FileFiltersUtilities.ImageFilter);

			if(string.IsNullOrEmpty(filePath))
			{
				return null;
			}

			try
			{
				return GetImageSourceBySelectedFile(filePath);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the bitmap's source of the selected file.
		/// </summary>
		/// <param name="filePath"> The path of selected file.</param>
		public static ImageSource GetImageSourceBySelectedFile(string filePath)
		{
			using(FileStream stream = new ZlpFileInfo(filePath).OpenRead())
			{
				using(MemoryStream bitmapStream = new MemoryStream())
				{
					// The stream is sized first, so its internal buffer can be filled directly in
					// one read. A short read would leave the tail zero-filled.
					bitmapStream.SetLength(stream.Length);
					stream.Read(bitmapStream.GetBuffer(), 0, (int)stream.Length);

					BitmapImage bitmapSource = new BitmapImage();
					bitmapSource.BeginInit();
					// OnLoad decodes the whole image during EndInit, so the image stays usable
					// after both streams are disposed.
					bitmapSource.CacheOption = BitmapCacheOption.OnLoad;
					bitmapSource.StreamSource = bitmapStream;
					bitmapSource.EndInit();

					return bitmapSource;
				}
			}
		}

		/// <summary>
		/// Loads model from the file by specified filename.
		/// </summary>
		/// <param name="fileName"> The path to the file.</param>
		/// <returns>A <seealso cref="PageModel"/>with data from the opened file or default data if an error has occurred.</returns>
		public static PageModel LoadPageModel(string fileName)
		{
			if(string.IsNullOrEmpty(fileName))
			{
				return GetDefaultPageModel();
			}

			// A missing file falls back to the default page model and no error is shown.
			if(ZlpIOHelper.FileExists(fileName))
			{
				string zipFilesFolder = null;

				try
				{
					string filePath = null;
					// Long paths are copied into a temporary templates folder first, because
					// ZipFile.Open goes through the standard path APIs.
					if(ZlpIOHelper.IsPathLong(fileName))
					{
						zipFilesFolder = AppInfo.GetUserTempDataDirectory(TemplatesFolderName, true);
						if(!ZlpIOHelper.DirectoryExists(zipFilesFolder))
						{
							ZlpIOHelper.CreateDirectory(zipFilesFolder);
						}

						filePath = ZlpPathHelper.Combine(zipFilesFolder, ZlpPathHelper.GetFileNameFromFilePath(zipFilesFolder));
						ZlpIOHelper.CopyFile(fileName, filePath, false);
					}

					using(ZipArchive archive = ZipFile.Open(filePath ?? fileName, ZipArchiveMode.Read))
					{
						// The template must contain the XML entry. If GetEntry returns null, the
						// dereference throws and the error dialog is shown.
						PageModel result = SerializationUtilities.Deserialize<PageModel>(archive.GetEntry(TemplateFileName).Open());
						SetImagesIntoPageModel(result, archive);
						// The model is resized only after the images are attached, so the page
						// size reflects the loaded data.
						result.ChangePageSize();

						return result;
					}
				}
				catch(Exception exception)
				{
					SpinFire.Controls.MessageBox.MessageBox.Show($"{Application.Current.TryFindResource("TemplateOpenError")}{Environment.NewLine}{Application.Current.TryFindResource("ExceptionHasOccurred")}:{Environment.NewLine}{exception.Message}", Application.Current.TryFindResource("OpenTemplate").ToString(), MessageBoxButton.OK, MessageBoxImage.Error, exception.ToString(), false);
				}
				finally
				{
					// Runs on every path, including short paths where zipFilesFolder is null.
					DirectoryUtilities.Delete(zipFilesFolder);
				}
			}

			return GetDefaultPageModel();
		}

		/// <summary>
		/// Sets images data to <seealso cref="PageModel"/>.
		/// </summary>
		/// <param name="pageModel"> The reference to the current page model where images should be attached.</param>
		/// <param name="archive"> The reference to the archive where images are stored.</param>
		private static void SetImagesIntoPageModel(PageModel pageModel, ZipArchive archive)
		{
			foreach(object section in pageModel.Children)
			{
				// Every child of the page is assumed to be a BaseSectionModel, and any other type
				// throws here.
				foreach(object child in ((BaseSectionModel)section).Children)
				{
					ImageModel image = child as ImageModel;

					if(image != null)
					{
						// Each image must have a matching "<Id>.jpg" entry in the archive. An
						// image with no entry throws.
						using(Stream stream = archive.GetEntry(image.Id + JPEGImageExtension).Open())
						{
							JpegBitmapDecoder decoder = new JpegBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
							image.ImageSource = decoder.Frames[0];
						}
					}
				}
			}
		}

		/// <summary>
		/// Saves data from the specified <seealso cref="PageModel"/> to the file with the specified path.
		/// </summary>
		/// <param name="pageModel">The reference to <seealso cref="PageModel"/> to save.</param>
		/// <param name="path">The path where the file should be saved.</param>
		/// <returns><value>True</value> if data has no troubles to be saved, otherwise <value>False</value>.</returns>
		public static bool SavePageModel(SpinFire.Common.Models.TemplatesEditor.PageModel pageModel, string path)
		{
			string zipFilesFolder = null;
			try
			{
				// The same temporary folder holds the JPEG files and the XML, and the whole folder
				// becomes the archive. Everything in it is packed.
				zipFilesFolder = AppInfo.GetUserTempDataDirectory(TemplatesFolderName, true);
				ZlpIOHelper.CreateDirectory(zipFilesFolder);

				SaveImages(pageModel, zipFilesFolder);
				// The version is stamped on the model before serializing, so the caller's model is
				// changed even if the save later fails.
				pageModel.Version = ApplicationProperties.StringVersion;
				SerializationUtilities.Serialize(pageModel, ZlpPathHelper.Combine(zipFilesFolder, TemplateFileName));

				// CreateFromDirectory throws if the target already exists, so any earlier file is
				// removed first. If the save then fails, the old file is already gone.
				if(ZlpIOHelper.FileExists(path))
				{
					ZlpIOHelper.DeleteFile(path);
				}

				if(ZlpIOHelper.IsPathLong(path))
				{
					// A temporary folder of its own (not the one being zipped), where
					// the archive is written into it before being copied to the long path.
					string zipFilesFolderPath = AppInfo.GetUserTempDataDirectory(TemplatesFolderName, true);
					if(!ZlpIOHelper.DirectoryExists(zipFilesFolderPath))
					{
						ZlpIOHelper.CreateDirectory(zipFilesFolderPath);
					}

					string filePath = ZlpPathHelper.Combine(zipFilesFolderPath, ZlpPathHelper.GetFileNameFromFilePath(path));
					// The entry names are written as UTF-8 with no byte-order mark.
					System.IO.Compression.ZipFile.CreateFromDirectory(zipFilesFolder, filePath, CompressionLevel.Optimal, false, _utf8EncodingWithoutPreamble);
					ZlpIOHelper.CopyFile(filePath, path, true);

					DirectoryUtilities.Delete(zipFilesFolderPath);
				}
				else
				{
					System.IO.Compression.ZipFile.CreateFromDirectory(zipFilesFolder, path, CompressionLevel.Optimal, false, _utf8EncodingWithoutPreamble);
				}

				return true;
			}
			catch(Exception exception)
			{
				SpinFire.Controls.MessageBox.MessageBox.Show($"{Application.Current.TryFindResource("TemplateSaveError")}.{Environment.NewLine}{Application.Current.TryFindResource("Details")}: {exception.Message}", Application.Current.TryFindResource("SaveTemplate").ToString(), MessageBoxButton.OK, MessageBoxImage.Warning, exception.ToString(), false);
				return false;
			}
			finally
			{
				DirectoryUtilities.Delete(zipFilesFolder);
			}
		}

		/// <summary>
		/// Saves images as a file with .jpg extension in specified folder.
		/// </summary>
		/// <param name="pageModel">The reference to <seealso cref="PageModel"/> that contains images should be saved.</param>
		/// <param name="folder"> Path to folder where images should be saved.</param>
		private static void SaveImages(PageModel pageModel, string folder)
		{
			foreach(object section in pageModel.Children)
			{
				foreach(object child in ((BaseSectionModel)section).Children)
				{
					ImageModel image = child as ImageModel;

					if(image != null)
					{
						// OpenWrite does not truncate, but the folder was just created, so each
						// file starts empty.
						using(FileStream fs = new ZlpFileInfo(ZlpPathHelper.Combine(folder, image.Id + JPEGImageExtension)).OpenWrite())
						{
							JpegBitmapEncoder value = new JpegBitmapEncoder
							{
								Frames = { BitmapFrame.Create((BitmapSource)image.ImageSource) }
							};

							value.Save(fs);
						}

						// Once saved, only the bare file name is kept, unless the stored name
						// still points to an existing file.
						image.ImageName = ZlpIOHelper.FileExists(image.ImageName) ? image.ImageName : ZlpPathHelper.GetFileNameFromFilePath(image.ImageName);
					}
				}
			}
		}

		/// <summary>
		/// Clears the cached dpi values for both axes.
		/// </summary>
		public static void ClearDpi()
		{
			_dpiY = 0;
			_dpiX = 0;
		}

		/// <summary>
		/// Converts from <seealso cref="PageOrientation"/> to <seealso cref="PrintOrientation"/>.
		/// </summary>
		public static PrintOrientation? ToSystemPageOrientation(this PageOrientation source)
		{
			// Every value other than Landscape maps to Portrait. The return value is never null
			// despite its nullable type.
			return source == PageOrientation.Landscape ? PrintOrientation.Landscape : PrintOrientation.Portrait;
		}

		/// <summary>
		/// Converts from <seealso cref="PrintOrientation"/> to <seealso cref="PageOrientation"/>.
		/// </summary>
		public static PageOrientation ToSpinFirePageOrientation(this PrintOrientation? source)
		{
			// Null and every value other than Landscape map to Portrait.
			return source.GetValueOrDefault() == PrintOrientation.Landscape ? PageOrientation.Landscape : PageOrientation.Portrait;
		}

		/// <summary>
		/// Converts from <seealso cref="TextAlignment"/> to <seealso cref="HorizontalAlignment"/>.
		/// </summary>
		public static HorizontalAlignment ToWindowsHorizontalAlignment(this TextAlignment textAlignment)
		{
			switch(textAlignment)
			{
				case TextAlignment.Center:
					return HorizontalAlignment.Center;
				case TextAlignment.Justify:
					return HorizontalAlignment.Stretch;
				case TextAlignment.Left:
					return HorizontalAlignment.Left;
				case TextAlignment.Right:
					return HorizontalAlignment.Right;
			}

			// Any alignment not listed above falls back to Center.
			return HorizontalAlignment.Center;
		}

		#endregion
	}
}
