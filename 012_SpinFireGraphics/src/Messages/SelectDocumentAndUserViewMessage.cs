/*
 * Pairs a document name with a user view name. Both are stored unchanged and exposed through
 * getter-only properties.
 */
namespace SpinFire.Graphics.Messages
{
    public class SelectDocumentAndUserViewMessage
    {
        private readonly string _documentName;
        private readonly string _userViewName;

        public string DocumentName => _documentName;
        public string UserViewName => _userViewName;

        public SelectDocumentAndUserViewMessage(string documentName, string userViewName)
        {
            this._documentName = documentName;
            this._userViewName = userViewName;
        }
    }
}
