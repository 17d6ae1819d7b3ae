using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Caliburn.Micro;
using SpinFire.Messages;
using SpinFire.Controls.TreeListView;
using SpinFire.Controls.MessageBox;
using System.Windows;
using System.Text.RegularExpressions;

namespace SpinFire.ViewModels
{
    public class TranslationItemViewModel : PropertyChangedBase, ITreeSort, ISelectable
    {
        /// <summary>
        /// Counts only plain numbered placeholders such as "{0}" or "{12}"; "{0:N2}" or "{ 0}" do
        /// not match and take no part in the comparison.
        /// </summary>
        private static readonly Regex _parameterRegexPattern = new Regex(@"{\d+}");

        // If any of these types contain "|" (the pipe character that delineates file types), the translation will not be getting applied correctly (because StringHelper.SafeString() will interpret the text in between the pipes as a file type).
        private static List<string> _translationsWithFileTypes = new List<string>()
        {
            "AllFiles",
            "LicenseFiles",
            "ConfigFiles",
            "ACISTextFile",
            "ACISBinaryFile",
            "CSVFile",
            "DXFFile",
            "FBXFile",
            "GlTFFile",
            "HSFFile",
            "IGESFile",
            "JTFile",
            "ParasolidFile",
            "STLFile",
            "VRMLFile",
            "3MFFile",
            "OBJFile",
            "PRCFile",
            "STEPFile",
            "U3DFile",                    
            "PDF3DFile",
            "PostScriptFile", 
            "XmlFile",
            "TextFile",
            "TemplateFile",
            "Excel97Files",
            "Excel2007Files",
            "ImageFiles",
            "AllSupportedFiles",
            "Excel972007Files",
            "SpinFireFiles",
            "BitmapImage",
            "EnhancedMetaFile",
            "ExchangeableImage",
            "GifImage",
            "JPEGImage",
            "PngImage",
            "TiffImage",
            "WmfImage"
        };
        
        private readonly IEventAggregator _events;
        private bool _isSelected = false;
        private bool _isChecked = false;
        private string _translation;
        private EventHandler _isCheckedChanged;
        private string _resourceName;
        private string _englishTranslation;
        private string _selectedDictionaryTranslation;

        /// <summary>
        /// Raises an event when the IsChecked value changes.
        /// </summary>
        public event EventHandler IsCheckedChanged
        {
            add
            {
                // Lock-free add: the combined delegate is stored only if the field still holds the
                // delegate it was built from; otherwise the loop retries with the newer value.
                EventHandler alias = _isCheckedChanged;
                EventHandler assumed;
                do
                {
                    assumed = alias;
                    EventHandler combined = (EventHandler)Delegate.Combine(assumed, value);
                    alias = System.Threading.Interlocked.CompareExchange(ref _isCheckedChanged, combined, assumed);
                }
                while (alias != assumed);
            }
            remove
            {
                // Same compare-and-swap retry as in add, so a concurrent add or remove is never
                // lost.
                EventHandler alias = _isCheckedChanged;
                EventHandler assumed;
                do
                {
                    assumed = alias;
                    EventHandler subbed = (EventHandler)Delegate.Remove(assumed, value);
                    alias = System.Threading.Interlocked.CompareExchange(ref _isCheckedChanged, subbed, assumed);
                }
                while (alias != assumed);
            }
        }

        // These are defined because the terms "child" and "descendant" are taken in different contexts in the ITreeView/ITreeList interface. The ISelectable interface is distinct from that though.
        public static IList Children
        {
            // A translation row is always a leaf, so there are no children and it never expands.
            get { return null; }
        }

        public static bool IsExpanded
        {
            get { return false; }
        }

        public string ResourceName
        {
            get { return _resourceName; }
            private set { this._resourceName = value; }
        }

        public string EnglishTranslation
        {
            get { return _englishTranslation; }
            private set { this._englishTranslation = value; }
        }

        public string SelectedDictionaryTranslation
        {
            get { return _selectedDictionaryTranslation; }
            private set { this._selectedDictionaryTranslation = value; }
        }

        /// <summary>
        /// Represents the translated string resource.
        /// </summary>
        public string Translation
        {
            get
            {
                return _translation;
            }
            set
            {
                // Only a different value is handled; a rejected value leaves _translation
                // untouched, but the change notification below still fires so the bound view
                // re-reads and shows the stored text again.
                if (_translation != value)
                {
                    string error;
                    if (ValidateTranslation(value, out error))
                    {
                        _translation = value;
                        // Published only for accepted text, so listeners never receive a rejected
                        // translation.
                        _events.PublishOnUIThread(new ChangeTranslationMessage(this, _translation));
                    }
                    else
                    {
                        SpinFire.Controls.MessageBox.MessageBox.Show(error, Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    NotifyOfPropertyChange(() => this.Translation);
                }
             }
        }

        /// <summary>
        /// Gets/sets whether this item is selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Notifies even when the value is unchanged.
                _isSelected = value;
                NotifyOfPropertyChange(() => this.IsSelected);
            }
        }

        /// <summary>
        /// Gets/sets whether this item is checked.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                // Raises only IsCheckedChanged; no PropertyChanged is sent for IsChecked.
                _isChecked = value;
                if (_isCheckedChanged != null)
                {
                    _isCheckedChanged(this, new EventArgs());
                }
            }
        }

        public bool IsModified
        {
            // SelectedDictionaryTranslation must not be null here; the comparison is an ordinal,
            // case-sensitive string comparison.
            get { return !this.SelectedDictionaryTranslation.Equals(this.Translation); }
        }

        /// <summary>
        /// Gets whether this item can be selected.
        /// </summary>
        public bool CanBeSelected
        {
            // Rows always report that they cannot be selected through ISelectable, whatever
            // IsSelected holds.
            get { return false; }
        }

        /// <summary>
        /// Gets the parent item.
        /// </summary>
        public ISelectable Parent
        {
            get { return null; }
        }

        /// <summary>
        /// Creates a translation item.
        /// </summary>
        /// <param name="events">The IEventAggregator used to publish messages identifying translation changes.</param>
        /// <param name="resourceName">The name of the string resource.</param>
        /// <param name="englishTranslation">The English text of the resource.</param>
        /// <param name="selectedDictionaryTranslation">The text of the resource in the selected dictionary.</param>
        /// <param name="translation">The translation of this resource.</param>
        public TranslationItemViewModel(IEventAggregator events, string resourceName, string englishTranslation, string selectedDictionaryTranslation, string translation)
        {
            _events = events;
            this.ResourceName = resourceName;
            this.EnglishTranslation = englishTranslation;
            this.SelectedDictionaryTranslation = selectedDictionaryTranslation;
            // Written to the field directly, so the initial text is neither validated nor
            // published as a change.
            _translation = translation;
        }

        private bool ValidateTranslation(string translation, out string error)
        {
            // The pipe rule runs before the placeholder rules, and the key must equal a list entry
            // exactly, including case.
            if (_translationsWithFileTypes.Contains(ResourceName) && translation.Contains("|"))
            {
                // TryFindResource returns null for a key it cannot find, so every message key used
                // here must exist or ToString throws.
                error = Application.Current.TryFindResource("FileFilterTranslationErrorText").ToString();
                return false;
            }

            error = string.Empty;

            //In the string format, parameters are always {N} where N is an integer starting at 0.
            //Four scenarios to handle (always want the base english translation to serve as the "basis"/"answer key" since translators can be incorrect):
            //1. English string has these, there are no incorrect/duplicated params in the translation, all params match. submit change.
            //2. English string has these, missing some in the translation. Display error, indicating which ones are missing.
            //3. English string has these, one or more in the translation has been modified. Display error.
            //4. English string does not have these, so just do not submit the conversion at any time.

            MatchCollection engMatches = _parameterRegexPattern.Matches(EnglishTranslation);
            // Without placeholders in the English text any translation passes, and the
            // string.Format check below is skipped as well.
            if (engMatches.Count == 0)
            {
                //scenario 4, no param chars {N}
                return true;
            }
            
            //else at least one param char {N} exists, so we need to check the translated string.

            MatchCollection translationMatches = _parameterRegexPattern.Matches(translation);
            // Example: English "{0} of {1}" with translation "{1} von {0} {0}" leaves this list
            // empty and is accepted, so repeats are allowed; translation "{0} von {2}" reports {1}
            // as missing and {2} as invalid.
            List<string> translationParams = new List<string>();
            foreach (Match translationMatch in translationMatches)
            {
                translationParams.Add(translationMatch.Value);
            }

            var missingParamsLocal = new List<string>();
            
            //Check scenarios 1, 2, 3:
            foreach (Match englishMatch in engMatches)
            {
                bool exists = false;
                string param = englishMatch.Value;
                foreach (string translationParam in translationParams)
                {
                    if (translationParam.Equals(param))
                    {
                        exists = true;
                        //this param is okay (at least one instance of it exists, anyway), so remove all instances of it
                        translationParams.RemoveAll(x => x.Equals(translationParam));
                        break;
                    }
                }

                //If we didn't find the param in the translated string anywhere, that's bad.
                if (!exists)
                {
                    missingParamsLocal.Add(param);
                }
            }

            //Anything left in the list are incorrect/extra params.
            bool missingParamsExist = missingParamsLocal.Count > 0;
            bool incorrectParamsExist = translationParams.Count > 0;
            //Scenario 1 is when neither exist. Nothing to do here.
            if (missingParamsExist || incorrectParamsExist)
            {
                //Scenarios 2 and 3
                StringBuilder errorSb = new StringBuilder();
                errorSb.AppendLine(Application.Current.TryFindResource("InvalidTranslation").ToString() + ".");
                if (missingParamsExist)
                {
                    errorSb.AppendLine(Application.Current.TryFindResource("MissingParameters").ToString() + ":");
                    foreach (string s in missingParamsLocal)
                    {
                        errorSb.AppendLine(s);
                    }
                }
                if (incorrectParamsExist)
                {
                    errorSb.AppendLine(Application.Current.TryFindResource("InvalidParameters").ToString() + ":");
                    foreach (string s in translationParams)
                    {
                        errorSb.AppendLine(s);
                    }
                }
                errorSb.AppendLine(Application.Current.TryFindResource("TranslationWillNotBeApplied").ToString());
                error = errorSb.ToString();
                return false;
            }

            //Try applying the translation.
            try
            {
                //Checks that the braces in the translation form a valid format string.
                string.Format(translation, new object[translationMatches.Count]);
            }
            catch(Exception)
            {
                // Reached when string.Format throws, for example on a lone "{" or "}" or on "{0"
                // that the placeholder regex does not see.
                error = string.Format("{0}.{1}{2}.{3}{4}",
                    Application.Current.TryFindResource("InvalidTranslation"),
                    Environment.NewLine,
                    Application.Current.TryFindResource("IncorrectSyntaxNearBracketMessage"),
                    Environment.NewLine,
                    Application.Current.TryFindResource("TranslationWillNotBeApplied"));
                return false;
            }
            return true;
        }

        #region ITreeSort Members

        /// <summary>
        /// Calls made through ITreeSort land here, not on the public GetSortingValue below;
        /// GetType() also finds properties declared on a derived type.
        /// </summary>
        object ITreeSort.GetSortingValue(string propertyName)
        {
            return this.GetType().GetProperty(propertyName).GetValue(this, null);
        }
        #endregion


        #region ITreeSort Members

        public object GetSortingValue(string propertyName)
        {
            System.Reflection.PropertyInfo property = typeof(TranslationItemViewModel).GetProperty(propertyName);
            // An unknown property name gives null instead of an exception.
            if (property == null)
            {
                return null;
            }
            return property.GetValue(this, null);
        }

        #endregion
    }
}
