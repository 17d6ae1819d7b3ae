/*
 * Declares operations for adding scripts, editing, clearing them, and checking whether any exist.
 */
namespace SpinFire.Home.Interfaces
{
    public interface IHomeScriptingPanel
    {
        #region Methods
        void AddScript();

        void ShowScriptEditor();

        void ClearScripts();

        bool HasScripts();
        #endregion
    }
}
