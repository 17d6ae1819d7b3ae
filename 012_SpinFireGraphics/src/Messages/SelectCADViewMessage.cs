/*
 * Requests a CAD view by name, storing the string exactly as given.
 */
namespace SpinFire.Graphics.Messages
{
    public class SelectCADViewMessage
    {
        private readonly string _cadViewName;

        public string CADViewName => _cadViewName;

        public SelectCADViewMessage(string cadViewName)
        {
            _cadViewName = cadViewName;
        }
    }
}
