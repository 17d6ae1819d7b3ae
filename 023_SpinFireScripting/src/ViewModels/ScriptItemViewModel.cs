/*
 * Wraps a ScriptModel and exposes its script data's name and file path as read-only properties,
 * reading them from the model each time they are requested.
 */
using System.ComponentModel.Design;
using System.Windows;
using ICSharpCode.AvalonEdit.Highlighting;
using SpinFire.Common.Services;
using SpinFire.IO.Data.Scripting;
using SpinFire.IO.Models.Scripting;

namespace SpinFire.Scripting.ViewModels
{
    public class ScriptItemViewModel : Caliburn.Micro.PropertyChangedBase
    {
        private readonly ScriptModel m_scriptModel;

        public ScriptModel ScriptModel => m_scriptModel;
        public string Name => ScriptModel.ScriptData.Name;
        public string FilePath => ScriptModel.ScriptData.FilePath;
        public ScriptItemViewModel(ScriptModel model)
        {
            m_scriptModel = model;
        }


    }
}
