/*
 * Pairs a document name with a CAD view name. Both are stored unchanged and read through
 * getter-only properties.
 */
namespace SpinFire.Graphics.Messages
{
    public class SelectDocumentAndCADViewMessage
    {
        private readonly string _documentName;
        private readonly string _cadViewName;

        public string DocumentName => _documentName;
        public string CADViewName => _cadViewName;

        public SelectDocumentAndCADViewMessage(string documentName, string cadViewName)
        {
            this._documentName = documentName;
            this._cadViewName = cadViewName;
        }
    }
}
