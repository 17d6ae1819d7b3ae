/*
 * Wraps the shared script panel for the home screen. Clearing scripts asks the user to confirm,
 * clears the list, saves it, and only then tells other parts of the app through the event
 * aggregator. Each script run is announced before the base class prepares it.
 */
using SpinFire.Common.Interfaces;
using SpinFire.Home.Interfaces;
using SpinFire.Scripting;
using SpinFire.Scripting.Interfaces;
using SpinFire.Scripting.ViewModels;
using SpinFire.Scripting.Messages;
using SpinFire.Controls.MessageBox;
using System.Windows;
using SpinFire.Messages;
using Caliburn.Micro;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.ViewModels.Scripting
{
    public class HomeScriptingViewModel : ScriptViewModel, IHomeScriptingPanel
    {
        public override void ClearScripts()
        {
            // The prompt text and title come from application resources by key. Any answer other
            // than Yes leaves the scripts untouched.
            if(MessageBox.Show(System.Windows.Application.Current.TryFindResource("ClearScriptsText").ToString(), System.Windows.Application.Current.TryFindResource("ClearScriptsHeader").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question, null, false) != MessageBoxResult.Yes)
            {
                return;
            }

            base.ClearScripts();

            // If saving fails, the error is shown and no ClearScriptsMessage is published. The
            // in-memory list stays cleared even so.
            if(!_scriptsModel.Save(out var errorData))
            {
                ShowFailedToSaveFileError();
                return;
            }

            _events.PublishOnUIThread(new ClearScriptsMessage());
        }

        public override void BeforeRunScript()
        {
            // The home run message goes out before the base preparation runs.
            _events.PublishOnUIThread(new HomeScriptRunMessage());

            base.BeforeRunScript();
        }

        public bool HasScripts()
        {
            return Scripts.Count > 0;
        }

        #region IHomeScriptingPanel Members

        /// <summary>
        /// The explicit interface members expose the base AddScript and ShowScriptEditor through
        /// IHomeScriptingPanel.
        /// </summary>
        void IHomeScriptingPanel.AddScript()
        {
            base.AddScript();
        }

        void IHomeScriptingPanel.ShowScriptEditor()
        {
            base.ShowScriptEditor();
        }

        #endregion IHomeScriptingPanel Members

        public HomeScriptingViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, IScriptContextManager scriptManager) : base(windowManager, events, scriptManager)
        {}
    }
}
