/*
 * Declares window actions: login settings, logout, support email, and two ways to open files.
 */
namespace SpinFire.Home.Interfaces
{
    public interface IMainWindow
    {
        void LoginSettings();

        void Logout();

        void EmailSupport();

        void OpenFile(bool loadOnlyAssemblyTree);

        void OpenFile(string directory);
    }
}
