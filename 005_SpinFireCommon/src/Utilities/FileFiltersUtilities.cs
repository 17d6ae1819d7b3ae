using System;
using System.Windows;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Static utility class used to get the file filters.
    /// </summary>
    public static class FileFiltersUtilities
    {
        /// <summary>
        /// Gets the all files search mask.
        /// </summary>
        public const string AllFilesMask = "*.*";

        /// <summary>
        /// Gets the files filter for all files.
        /// </summary>
        public static string AllFilesFilter
        {
            get
            {
                // Each filter is a pair in the form "label|pattern", as used by file dialogs. The
                // label comes from the application resources, and TryFindResource returns null
                // when the key is missing, which would leave the label empty. Application.Current
                // must not be null or this throws.
                return String.Format("{0} ({1})|{1}", Application.Current.TryFindResource("AllFiles"),
                    AllFilesMask);
            }
        }

        /// <summary>
        /// Gets the files filter for application license files.
        /// </summary>
        public static string LicenseFilter
        {
            get
            {
                // Here the label shows "(.al)", while the pattern is "*.al".
                return
                    String.Format("{0} (.al)|*.al",
                        Application.Current.TryFindResource("LicenseFiles"));
            }
        }

        /// <summary>
        /// Gets the files filter for application configuration files.
        /// </summary>
        public static string ConfigFilter
        {
            get
            {
                return
                    String.Format("{0} (.config)|*.config",
                        Application.Current.TryFindResource("ConfigFiles"));
            }
        }

        /// <summary>
        /// Gets the files filter for ACIS 3D model files.
        /// </summary>
        public static string ACISFilter
        {
            get
            {
                // These are two separate entries, so the dialog lists text and binary ACIS as
                // distinct choices instead of one combined pattern.
                return String.Format("{0} (*.sat)|*.sat|{1} (*.sab)|*.sab", Application.Current.TryFindResource("ACISTextFile"),
                    Application.Current.TryFindResource("ACISBinaryFile"));
            }
        }

        /// <summary>
        /// Gets the file for AutoCAD 3D model files.
        /// </summary>
        public static string AutoCADFilter
        {
            get
            {
                return String.Format("{0} (*.dxf)|*.dxf|{1} (*.dwg)|*.dwg",
                    Application.Current.TryFindResource("AutoCADDXFFile"),
                    Application.Current.TryFindResource("AutoCADDWGFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for Comma Separated Value files.
        /// </summary>
        public static string CSVFilter
        {
            get
            {
                return String.Format("{0} (*.csv)|*.csv", Application.Current.TryFindResource("CSVFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for DXF drawing files.
        /// </summary>
        public static string DXFFilter
        {
            get
            {
                return String.Format("{0} (*.dxf)|*.dxf", Application.Current.TryFindResource("DXFFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for FBX model files.
        /// </summary>
        public static string FBXFilter
        {
            get
            {
                return String.Format("{0} (*.fbx)|*.fbx", Application.Current.TryFindResource("FBXFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for HSF model files.
        /// </summary>
        public static string HSFFilter
        {
            get
            {
                return String.Format("{0} (*.hsf)|*.hsf", Application.Current.TryFindResource("HSFFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for HTML files.
        /// </summary>
        public static string HTMLFilter
        {
            get
            {
                return String.Format("{0} (*.html)|*.html", Application.Current.TryFindResource("HTMLFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for IGES model files.
        /// </summary>
        public static string IGESFilter
        {
            get
            {
                // Both entries reuse the same label {0}, so the dialog shows two rows with the
                // same text that differ only by extension.
                return String.Format("{0} (*.igs)|*.igs|{0} (*.iges)|*.iges", Application.Current.TryFindResource("IGESFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for JT model files.
        /// </summary>
        public static string JTFilter
        {
            get
            {
                return String.Format("{0} (*.jt)|*.jt", Application.Current.TryFindResource("JTFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for OBJ model files.
        /// </summary>
        public static string OBJFilter
        {
            get
            {
                return String.Format("{0} (*.obj)|*.obj", Application.Current.TryFindResource("OBJFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for GlTF model files.
        /// </summary>
        public static string GlTFFilter
        {
            get
            {
                return String.Format("{0} (*.gltf)|*.gltf|{1} (*.glb)|*.glb",
                    Application.Current.TryFindResource("GlTFTextFile"),
                    Application.Current.TryFindResource("GlTFBinaryFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for Parasolid model files.
        /// </summary>
        public static string ParasolidFilter
        {
            get
            {
                return String.Format("{0} (*.x_t)|*.x_t", Application.Current.TryFindResource("ParasolidFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for STL model files.
        /// </summary>
        public static string STLFilter
        {
            get
            {
                return String.Format("{0} (*.stl)|*.stl", Application.Current.TryFindResource("STLFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for VRML model files.
        /// </summary>
        public static string VRMLFilter
        {
            get
            {
                return String.Format("{0} (*.vrml)|*.vrml", Application.Current.TryFindResource("VRMLFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for PRC model files.
        /// </summary>
        public static string PRCFilter
        {
            get
            {
                return String.Format("{0} (*.prc)|*.prc", Application.Current.TryFindResource("PRCFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for STEP model files.
        /// </summary>
        public static string STEPFilter
        {
            get
            {
                // This produces four entries from two labels: .stp and .step share the plain STEP
                // label, while .stpz and .stp.z share the compressed label. The "*.stp.z" pattern
                // matches the double extension.
                return String.Format("{0} (*.stp)|*.stp|{0} (*.step)|*.step|{1} (*.stpz)|*.stpz|{1} (*.stp.z)|*.stp.z",
                    Application.Current.TryFindResource("STEPFile"),
                    Application.Current.TryFindResource("CompressedSTEPFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for U3D models.
        /// </summary>
        public static string U3DFilter
        {
            get
            {
                return String.Format("{0} (*.u3d)|*.u3d", Application.Current.TryFindResource("U3DFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for PDF 3D document files.
        /// </summary>
        public static string PDF3DFilter
        {
            get
            {
                // The label reads "(.pdf)" while the pattern is "*.pdf"; the label text only
                // affects what is shown.
                return String.Format("{0} (.pdf)|*.pdf", Application.Current.TryFindResource("PDF3DFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for 3MF files.
        /// </summary>
        public static string ThreeMFFilter
        {
            get
            {
                return String.Format("{0} (.3mf)|*.3mf", Application.Current.TryFindResource("3MFFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for hardcopy files.
        /// </summary>
        public static string HardcopyFilter
        {
            get
            {
                // This reuses the PDF3DFile label for the PDF entry of the hardcopy filter.
                return String.Format("{0} (.pdf)|*.pdf|{1} (.ps)|*.ps",
                    Application.Current.TryFindResource("PDF3DFile"),
                    Application.Current.TryFindResource("PostscriptFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for XML files.
        /// </summary>
        public static string XmlFilter
        {
            get
            {
                return String.Format("{0} (*.xml)|*.xml", Application.Current.TryFindResource("XmlFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for Text Files (.txt) .
        /// </summary>
        public static string TextFilter
        {
            get
            {
                return String.Format("{0} (*.txt)|*.txt", Application.Current.TryFindResource("TextFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for metadata files.
        /// </summary>
        public static string MetadataFilter
        {
            get
            {
                // The order of entries decides which filter the dialog preselects by default
                // (index 1); here it is text, then CSV, then XML.
                return String.Format("{0} (*.txt)|*.txt|{1} (*.csv)|*.csv|{2} (*.xml)|*.xml",
                   Application.Current.TryFindResource("TextFile"), Application.Current.TryFindResource("CSVFile"),
                    Application.Current.TryFindResource("XmlFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for template files.
        /// </summary>
        public static string TemplateFilter
        {
            get
            {
                return String.Format("{0} (*.ACTTP)|*.ACTTP", Application.Current.TryFindResource("TemplateFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for export metadata files.
        /// </summary>
        public static string ExportDataFilter
        {
            get
            {
                // Placeholders {0} to {4} must stay aligned with the five resource arguments that
                // follow; a mismatch in count raises FormatException.
                return String.Format("{0} (*.txt)|*.txt|{1} (*.csv)|*.csv|{2} (*.xml)|*.xml|{3} (*.xls)|*.xls|{4} (*.xlsx)|*.xlsx",
                   Application.Current.TryFindResource("TextFile"), Application.Current.TryFindResource("CSVFile"),
                   Application.Current.TryFindResource("XmlFile"), Application.Current.TryFindResource("Excel97Files"), Application.Current.TryFindResource("Excel2007Files"));
            }
        }

        /// <summary>
        /// Gets the files filter for raster images.
        /// </summary>
        public static string ImageFilter
        {
            get
            {
                // ReSharper disable StringLiteralTypo
                return String.Format("{0} (*.jpg, *.jpeg, *.png, *.bmp)|*.jpg;*.jpeg;*.png;*.bmp", Application.Current.TryFindResource("ImageFiles"));
                // ReSharper restore StringLiteralTypo
            }
        }

        /// <summary>
        /// Gets the files filter for raster images.
        /// </summary>
        public static string BitmapSaveFilter
        {
            get
            {
                // ReSharper disable StringLiteralTypo
                return string.Format(
                    "{0} (*.jpeg)|*.jpeg|{1} (*.jpg)|*.jpg|{2} (*.png)|*.png|{3} (*.bmp)|*.bmp|{4} (*.tiff)|*.tiff",
                    Application.Current.TryFindResource("JPEGImage"),
                    Application.Current.TryFindResource("JPEGImage"),
                    Application.Current.TryFindResource("PngImage"),
                    Application.Current.TryFindResource("BMPImage"),
                    Application.Current.TryFindResource("TiffImage"));
                // ReSharper restore StringLiteralTypo
            }
        }

        /// <summary>
        /// Gets the files filter for importing material information.
        /// </summary>
        public static string MaterialImportFilter
        {
            get
            {
                // The first entry has no pattern in its label and combines every supported
                // extension. The Excel pattern contains a space after the semicolon, and it is
                // passed through as written.
                return string.Format("{0}|*.csv;*.txt;*.xls;*.xlsx;*.xml|{1} (*.txt)|*.txt|{2} (*.xls,*.xlsx)|*.xls; *.xlsx|{3} (*.csv)|*.csv|{4} (*.xml)|*.xml",
                    Application.Current.TryFindResource("AllSupportedFiles"), Application.Current.TryFindResource("TextFile"),
                    Application.Current.TryFindResource("Excel972007Files"), Application.Current.TryFindResource("CSVFile"), Application.Current.TryFindResource("XmlFile"));
            }
        }

        /// <summary>
        /// Gets the files filter for all SpinFire model source files.
        /// </summary>
        public static string SpinFireSaveFilter
        {
            get
            {
                // The doubled braces escape the format, so the result still contains a literal
                // "{0}". Example: "Files (*{0})|*{0}". The caller has to format it again with the
                // extension; used as is, the pattern matches no real file type.
                return string.Format(
                    "{0} (*{{0}})|*{{0}}",
                    Application.Current.TryFindResource("SpinFireFiles")
                    );
            }
        }

        /// <summary>
        /// Gets the export image file formats.
        /// </summary>
        public static string ImageExportFilter
        {
            get
            {
                // ReSharper disable StringLiteralTypo
                return string.Format(
                    "{0} (*.bmp)|*.bmp|{1} (*.emf)|*.emf|{2} (*.exif)|*.exif|{3} (*.gif)|*.gif|{4} (*.jpeg)|*.jpeg|{5} (*.png)|*.png|{6} (*.tiff)|*.tiff|{7} (*.wmf)|*.wmf",
                    Application.Current.TryFindResource("BitmapImage"),
                    Application.Current.TryFindResource("EnhancedMetaFile"),
                    Application.Current.TryFindResource("ExchangeableImage"),
                    Application.Current.TryFindResource("GifImage"),
                    Application.Current.TryFindResource("JPEGImage"),
                    Application.Current.TryFindResource("PngImage"),
                    Application.Current.TryFindResource("TiffImage"),
                    Application.Current.TryFindResource("WMFImage"));
                // ReSharper restore StringLiteralTypo
            }
        }

        /// <summary>
        /// Gets the vectorized images file formats.
        /// </summary>
        public static string VectorizedImageExportFilter
        {
            get
            {
                // ReSharper disable StringLiteralTypo
                return string.Format(
                    "{0} (*.emf)|*.emf",
                    Application.Current.TryFindResource("EnhancedMetaFile"));
                // ReSharper restore StringLiteralTypo
            }
        }
        
        /// <summary>
        /// Gets the files filter for Python scripts.
        /// </summary>
        public static string ScriptFilter
        {
            get
            {
                // ReSharper disable StringLiteralTypo
                return string.Format(
                    "{0} (*.py)|*.py",
                    Application.Current.TryFindResource("PythonNETScript"));
                // ReSharper restore StringLiteralTypo
            }
        }
    }
}
