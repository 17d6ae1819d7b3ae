/*
 * Requests a user view by name, storing the string unchanged for receivers to read.
 */
namespace SpinFire.Graphics.Messages
{
    public class SelectUserViewMessage
    {
        private readonly string _userViewName;

        public string UserViewName => _userViewName;
        
        public SelectUserViewMessage(string userViewName)
        {
            _userViewName = userViewName;
        }
    }
}
