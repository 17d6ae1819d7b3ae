// HPS stand-in: members Graphics3DModel calls. The merged model of aggregated
// components is an Exchange model-file entity holding them; the section-cut DXF export takes the
// cut geometry under a key path as a model file, opens it as a document and writes it in an export
// format: like the other writers of this stand-in it writes no file and refuses.
using System;

namespace HPS
{
    public static partial class Database
    {
        /// <summary>Makes a model-file entity of the name holding the components; false when one is not an entity.</summary>
        public static bool CreateMergedModel(string in_name, double in_bounding_size, IntPtr[] in_components, ref IntPtr out_model, ref string out_error)
        {
            out_model = Exchange.Entity.Create(Component.ComponentType.ExchangeModelFile, in_name, IntPtr.Zero);
            Exchange.Entity.SetAttribute(out_model, "BoundingSize", in_bounding_size.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
            foreach (var component in in_components)
            {
                if (!Exchange.Entity.Link(out_model, component))
                {
                    out_error = "A component to merge is not an Exchange entity.";
                    return false;
                }
            }
            return true;
        }
    }

    public enum DifferenceMode { Exact }

    public enum ExportFormat { DXF }

    public partial class ExportOptions : Kit
    {
        public static ExportOptions GetOptions(ExportFormat in_format)
        {
            var options = new ExportOptions();
            options.Put("Format", in_format);
            return options;
        }
    }

    public partial class CxlMetadata : Kit { }

    /// <summary>The document store and the session the documents are opened in.</summary>
    public partial class CxlDatabase { }

    public partial class CxlSession { }

    public partial class CxlModelFile
    {
        public CxlDocument OpenDocumentAsCxl(CxlDatabase in_database, CxlSession in_session, out CxlMetadata out_metadata)
        {
            out_metadata = new CxlMetadata();
            return new CxlDocument();
        }
    }

    public partial class CxlDocument
    {
        public void WriteDocumentAsCxf(string in_file_name, ExportOptions in_options, out string out_error)
        {
            in_options.Show("Format", out ExportFormat format);
            throw NoFiles.WriteRefused(format.ToString(), in_file_name);
        }
    }

    public partial class SegmentKey
    {
        /// <summary>The geometry under the key path (below this segment) as a model file.</summary>
        public CxlModelFile CreateModelFile(KeyPath in_path, DifferenceMode in_mode, out string out_error)
        {
            out_error = null;
            return new CxlModelFile();
        }
    }
}
