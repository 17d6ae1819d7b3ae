/*
 * Carries no data; the message's type alone is its content.
 */
namespace SpinFire.Workspace.Messages
{
    public class ReloadSettingsAfterLoadMessage
    {
        public ReloadSettingsAfterLoadMessage()
        {

        }
    }
}
