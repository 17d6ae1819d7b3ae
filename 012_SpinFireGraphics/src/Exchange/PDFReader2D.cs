// Stand-in for the Datakit 2D reader that the PDF import lists the pages of a PDF with (the drawings of
// its pages and the words on them). The library is not shipped, so no PDF is read: the reader says so.
using System.Collections.Generic;
using SpinFire.Core.Diagnostics;

namespace SpinFire.IO.Graphics
{
    /// <summary>A 2D document read from a file: where it came from and its pages.</summary>
    public class Document
    {
        public Document(string path, DataKitDocument2D dataKitDocument2D)
        {
            Path = path;
            DataKitDocument2D = dataKitDocument2D;
        }

        public string Path { get; }

        public DataKitDocument2D DataKitDocument2D { get; }
    }

    /// <summary>The pages of a 2D document, by name.</summary>
    public class DataKitDocument2D
    {
        public List<string> Graphics { get; } = new List<string>();
    }
}

namespace SpinFire.IO.Tools
{
    public static class PDF
    {
        /// <summary>The pages of the PDF (with or without its annotations); false with the reason when it cannot be read.</summary>
        public static bool GetConfigurations(string filePath, bool annotations, out SpinFire.IO.Graphics.Document document, out ErrorData errorData)
        {
            document = null;
            errorData = new ErrorData(System.IO.File.Exists(filePath)
                ? $"No 2D PDF reader is available here to read '{filePath}'."
                : $"The file '{filePath}' was not found.", string.Empty);
            return false;
        }
    }
}

namespace SpinFire.Graphics.Models.Import
{
    /// <summary>The words on the pages of the 2D documents read, kept for the text search by document path.</summary>
    internal static class ImportModelHelper
    {
        private static readonly Dictionary<string, List<string>> WordsByDocument = new Dictionary<string, List<string>>();

        /// <summary>Takes the document's words in once; the 2D reader stand-in finds none.</summary>
        public static void AddWordsToDatabase(string documentPath)
        {
            lock (WordsByDocument)
            {
                if (!WordsByDocument.ContainsKey(documentPath))
                {
                    WordsByDocument[documentPath] = new List<string>();
                }
            }
        }
    }
}
