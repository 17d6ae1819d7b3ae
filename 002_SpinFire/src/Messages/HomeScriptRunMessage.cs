/*
 * Holds no state, so its type alone is the information it carries.
 */
namespace SpinFire.Messages
{
    public class HomeScriptRunMessage
    {
        public HomeScriptRunMessage()
        {
        }
    }
}
