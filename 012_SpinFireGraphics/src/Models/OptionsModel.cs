/*
 * Keeps a named set of option models keyed by option name, together with an optional settings
 * wrapper. Stored options live in the wrapper, while non-stored ones carry their own value and
 * default. GetOptions and the OptionModels setter build the name-keyed dictionary, and GetOption
 * reads it. Reset, default comparison and comparison-list building each handle the non-stored
 * options themselves and then defer to Settings when it is present. Subclasses override the
 * virtual members, such as InitializeOptions, ResortOptions and UpdateDependencies, to add their
 * own behaviour.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Utilities;
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options;

namespace SpinFire.Graphics.Models
{
    public class OptionsModel
    {
        [Browsable(false)]
        public const string DisplayNameKeyword = "DisplayName";
        [Browsable(false)]
        public const string DescriptionKeyword = "Description";
        [Browsable(false)]
        public const string SettingsKeyword = "Settings";

        /// <summary>
        /// Stays null until GetOptions or the OptionModels setter creates it.
        /// </summary>
        private Dictionary<string, OptionModel> _optionModelsDictionary;
        private List<Color> _userColorsList;

        private string _name;
        private ISettingsWrapper _settings;
        private string _prefix;

        private bool _isPrivateSettings;

        [Browsable(false)]
        public virtual string DisplayNamePostfix => DisplayNameKeyword;

        [Browsable(false)]
        public virtual string DescriptionPostfix => DescriptionKeyword;

        [Browsable(false)]
        public virtual List<Color> UserColorsList
        {
            get => _userColorsList;
            set => _userColorsList = value;
        }

        [Browsable(false)]
        public string Name
        {
            get => _name;
            set => _name = value;
        }

        [Browsable(false)]
        public ISettingsWrapper Settings
        {
            get => _settings;
            set => _settings = value;
        }

        [Browsable(false)]
        public string Prefix
        {
            get => _prefix;
            set => _prefix = value;
        }

        /// <summary>
        /// For example, Prefix "Tess" gives "TessSettings".
        /// </summary>
        [Browsable(false)]
        public virtual string SettingsDisplayName => Prefix + SettingsKeyword;

        /// <summary>
        /// For example, Name "Import" gives "Import.", and ModelDescription below gives "Import-".
        /// </summary>
        public virtual string ModelVersion => Name + ".";

        public virtual string ModelDescription => Name + "-";

        [Browsable(false)]
        public bool CanOptionsBeUnlocked
        {
            // Stored in _isPrivateSettings. It is true after the named constructor and false after
            // the parameterless one.
            get => _isPrivateSettings;
            set => _isPrivateSettings = value;
        }

        public bool AreOptionsInitialized { get; private set; }

        public bool OnlyVisibleEnabled { get; set; }

        public virtual void InitializeOptions()
        {
            // This is the only place that sets the flag, so an override must call this base method
            // for the flag to become true.
            AreOptionsInitialized = true;
        }

        protected List<OptionModel> OptionModels
        {
            // Returns a new list on each read, or null when no dictionary has been built yet.
            get => _optionModelsDictionary?.Values.ToList();
            set
            {
                _optionModelsDictionary?.Clear();
                _optionModelsDictionary = new Dictionary<string, OptionModel>();
                foreach (var optionModel in value)
                {
                    // On duplicate names the first model wins and later ones are dropped; for
                    // example, two models named "A" leave only the first. A null value makes the
                    // foreach throw.
                    if (!_optionModelsDictionary.ContainsKey(optionModel.OptionName))
                        _optionModelsDictionary.Add(optionModel.OptionName, optionModel);
                }
            }
        }

        public virtual List<OptionModel> GetOptions()
        {
            if (_optionModelsDictionary == null)
                _optionModelsDictionary = new Dictionary<string, OptionModel>();

            // A snapshot list, so adding to it does not change the model.
            return _optionModelsDictionary.Values.ToList();
        }

        public OptionModel GetOption(string optionName)
        {
            // Throws NullReferenceException until GetOptions or OptionModels has built the
            // dictionary. An unknown name returns null.
            _optionModelsDictionary.TryGetValue(optionName, out var result);
            return result;
        }

        public virtual void ResortOptions()
        {
        }

        public void ResetSettings(List<OptionModel> optionModels = null)
        {
            if (optionModels == null)
                optionModels = GetOptions();

            foreach (var optionModel in optionModels)
            {
                // Non-stored options have no wrapper entry, so each one resets its own value.
                // Settings.Reset handles the stored ones.
                if (!optionModel.IsStored)
                    optionModel.ResetNotStoredOptionValue();
            }

            Settings?.Reset();
        }

        public virtual bool IsOptionValid(string optionModelName, out ErrorData errorData)
        {
            errorData = default(ErrorData);
            return true;
        }

        public virtual bool CheckSettingsDifferFromDefaults(Dictionary<string, object> settingsByOptionName = null, List<OptionModel> optionModels = null)
        {
            if (optionModels == null)
                optionModels = GetOptions();

            // Non-stored options are checked first and decide alone when any differs. Only
            // otherwise does the wrapper get asked.
            if (optionModels.Where(a => !a.IsStored).Any(a => a.NotStoredOptionValueDifferFromDefaults))
                return true;

            if (Settings != null)
            {
                return settingsByOptionName == null ? Settings.CheckSettingsDifferFromDefaults() : Settings.CheckSettingsByOptionNameDifferFromDefaults(settingsByOptionName);
            }

            return false;
        }

        public List<SettingsExtensions.CompareSettingsPropertyInfo> GetSettingsCompareWithDefaultsList(
            Dictionary<string, object> settingsByOptionName = null, List<OptionModel> optionModels = null, bool overrideStoredSettings = false)
        {
            List<SettingsExtensions.CompareSettingsPropertyInfo> list;

            if (Settings != null)
            {
                list = settingsByOptionName == null ? Settings.GetSettingsCompareWithDefaultsList() : Settings.GetSettingsByOptionNameCompareWithDefaultsList(settingsByOptionName);
            }
            else
            {
                list = new List<SettingsExtensions.CompareSettingsPropertyInfo>();
            }

            if (list == null)
                list = new List<SettingsExtensions.CompareSettingsPropertyInfo>();

            if (optionModels == null)
                optionModels = GetOptions();

            // With override, entries are keyed by name, so a non-stored option replaces a wrapper
            // entry of the same name. ToDictionary throws if the wrapper list already holds a
            // duplicate name.
            if (overrideStoredSettings)
            {
                var dict = list.ToDictionary(a => a.Name, a => a);

                foreach (var optionModel in optionModels.Where(a => !a.IsStored))
                {
                    dict[optionModel.OptionName] = new SettingsExtensions.CompareSettingsPropertyInfo(optionModel.OptionName, optionModel.OptionType, optionModel.DefaultNotStoredOptionValue, null,
                        true, optionModel.Value, true, false);
                }

                return dict.Values.ToList();
            }

            // Without override, entries are only appended, so a name present both in the wrapper
            // list and as a non-stored option appears twice.
            foreach (var optionModel in optionModels.Where(a => !a.IsStored))
            {
                list.Add(new SettingsExtensions.CompareSettingsPropertyInfo(optionModel.OptionName, optionModel.OptionType, optionModel.DefaultNotStoredOptionValue, null, true,
                    optionModel.Value, true, false));
            }

            return list;
        }

        public virtual void UpdateDependencies(OptionModel changedOptionModel)
        {
        }

        public OptionsModel()
        {
            // settings are not used in this constructor.
            Settings = null;
            // Settings stays null, so ResetSettings and both comparison methods skip the wrapper
            // entirely.
            CanOptionsBeUnlocked = false;
        }

        public OptionsModel(string name, ISettingsWrapper settings)
        {
            Name = name;
            // A null wrapper is replaced by a ConverterSettingsWrapper with an empty dictionary.
            Settings = settings ?? new ConverterSettingsWrapper();
            Settings.CreateViewRepresentation = true;
            CanOptionsBeUnlocked = true;
        }
    }
}
