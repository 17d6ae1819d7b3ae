/*
 * Base for the import and export format models, holding an options model and forwarding most
 * option queries to it. Typed options objects travel to and from string-keyed settings by
 * reflection: GetSettings flattens each public property into an ISettingsWrapper, and
 * UpdateOptions writes stored values back onto the properties of an options object, converting
 * collections, colors, enums and mismatched types. Assigning Settings replaces the options model's
 * settings and then calls UpdateOptionModel with null, which the base implementation ignores, so
 * derived overrides can react there. Several members assume OptionsModel is not null while others
 * tolerate null.
 */
namespace SpinFire.Graphics.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Media;
    using SpinFire.Common.Interfaces;
    using SpinFire.Common.Utilities;
    using SpinFire.Graphics.Interfaces;
    using SpinFire.Graphics.Models.Options;

    /// <summary>
    /// Base model for import and export models.
    /// </summary>
    public class ImportExportModel : IImportExportModel
    {
        /// <summary>
        /// Format names shared with derived models. Pellenix has separate export and import names.
        /// </summary>
        protected const string ThreeMFName = "3MF";
        protected const string ACISName = "ACIS";
        protected const string PellenixName = "ACT3D";
        protected const string PellenixImportName = "Pellenix";
        protected const string AutoCADName = "AutoCAD";
        protected const string CATIAV4Name = "CATIAV4";
        protected const string CATIAV5Name = "CATIAV5";
        protected const string CATIAV6Name = "CATIAV6";
        protected const string CGMName = "CGM";
        protected const string COLLADAName = "COLLADA";
        protected const string EMFName = "EMF";
        protected const string FBXName = "FBX";
        protected const string GlTFName = "GlTF";
        protected const string HPGLName = "HPGL";
        protected const string HSFName = "HSF";
        protected const string HTMLName = "HTML";
        protected const string HardcopyName = "Hardcopy";
        protected const string IFCName = "IFC";
        protected const string IGESName = "IGES";
        protected const string IDEASName = "Ideas";
        protected const string ImageName = "Image";
        protected const string InventorName = "Inventor";
        protected const string JTName = "JT";
        protected const string NavisworksName = "Navisworks";
        protected const string NXName = "NX";
        protected const string OBJName = "OBJ";
        protected const string ParasolidName = "Parasolid";
        protected const string PDFName = "PDF";
        protected const string PDF3DName = "PDF3D";
        protected const string PRCName = "PRC";
        protected const string ProEngineerCreoName = "ProEngineerCreo";
        protected const string RevitName = "Revit";
        protected const string RhinoName = "Rhino";
        protected const string STEPName = "STEP";
        protected const string STEPXMLName = "STEPXML";
        protected const string STLName = "STL";
        protected const string SolidEdgeName = "SolidEdge";
        protected const string SolidWorksName = "SolidWorks";
        protected const string SpinFireProName = "SpinFirePro";
        protected const string TIFFName = "TIFF";
        protected const string ThreeDSName = "ThreeDS";
        protected const string U3DName = "U3D";
        protected const string VDAFSName = "VdaFs";
        protected const string VRMLName = "Vrml";

        /// <summary>
        /// Import display name
        /// </summary>
        protected string _importDisplayName;

        /// <summary>
        /// Name of the Hidden objects option
        /// </summary>
        public const string HiddenObjectsOptionName = "HiddenObjects";

        /// <summary>
        /// Options Model
        /// </summary>
        [Browsable(false)]
        public OptionsModel OptionsModel { get; set; }

        /// <summary>
        /// Import Export Prefix
        /// </summary>
        [Browsable(false)]
        public string Prefix { get; protected set; }

        /// <summary>
        /// Import Export Name
        /// </summary>
        [Browsable(false)]
        public string Name { get; protected set; }

        /// <summary>
        /// Customize color list
        /// </summary>
        [Browsable(false)]
        public virtual List<Color> UserColorsList { get => OptionsModel?.UserColorsList; protected set => OptionsModel.UserColorsList = value; }

        /// <summary>
        /// Display Name Postfix
        /// </summary>
        [Browsable(false)]
        public string DisplayNamePostfix => OptionsModel?.DisplayNamePostfix;

        /// <summary>
        /// Description Postfix
        /// </summary>
        [Browsable(false)]
        public string DescriptionPostfix => OptionsModel?.DescriptionPostfix;

        /// <summary>
        /// Display Name
        /// </summary>
        [Browsable(false)]
        public string DisplayName { get; protected set; }

        /// <summary>
        /// Import Display Name
        /// </summary>
        [Browsable(false)]
        public string ImportDisplayName => _importDisplayName ?? DisplayName;

        /// <summary>
        /// Settings Display Name
        /// </summary>
        [Browsable(false)]
        public string SettingsDisplayName => OptionsModel?.SettingsDisplayName;

        /// <summary>
        /// Settings
        /// </summary>
        [Browsable(false)]
        public virtual ISettingsWrapper Settings
        {
            // Returns null when there is no options model, but the setter dereferences
            // OptionsModel directly and so needs one.
            get => OptionsModel?.Settings;
            set
            {
                OptionsModel.Settings = value;
                // Null makes the base UpdateOptionModel skip dependency updates; an override can
                // use this call to re-sync after the whole settings object has been replaced.
                UpdateOptionModel(null);
            }
        }

        /// <summary>
        /// Extracts options from the <paramref name="options"/> object into <see cref="ISettingsWrapper"/>.
        /// </summary>
        /// <typeparam name="TOptions">The type of the options.</typeparam>
        /// <param name="options">The options.</param>
        protected static ISettingsWrapper GetSettings<TOptions>(TOptions options)
        {
            // Keyed by property name; Add throws ArgumentException if two properties report the
            // same name.
            var result = new Dictionary<string, object>();

            foreach (var propertyInfo in options.GetType().GetProperties())
            {
                var value = propertyInfo.GetValue(options, null);

                // Strings are excluded because they are enumerable too; other collections become
                // one ';'-joined string of their elements' text, so a set of enum values A and B
                // is stored as "A;B", which UpdateOptions splits back.
                if (!(value is string) && value is System.Collections.IEnumerable enm)
                {
                    value = string.Join(";", enm.Cast<object>());
                }
                else if (value is System.Drawing.Color colorObj)
                {
                    // Drawing colors are stored as WPF colors with the same alpha, red, green and
                    // blue; UpdateOptions converts them back.
                    value = System.Windows.Media.Color.FromArgb(colorObj.A, colorObj.R, colorObj.G, colorObj.B);
                }

                // Every other value, null included, is stored unchanged.
                result.Add(propertyInfo.Name, value);
            }
            var settingsWrapper = new ConverterSettingsWrapper();
            settingsWrapper.SetSettings(result);

            return settingsWrapper;
        }

        /// <summary>
        /// Updates the options.
        /// </summary>
        /// <typeparam name="TOptions">The type of the options.</typeparam>
        /// <param name="options">The options.</param>
        protected void UpdateOptions<TOptions>(TOptions options)
        {
            // Without settings the options object is left as it is.
            if (Settings == null)
            {
                return;
            }
            foreach (var propertyInfo in options.GetType().GetProperties())
            {
                var optionValue = Settings[propertyInfo.Name];
                // A null stored value leaves the property at its current value.
                if (optionValue != null)
                {
                    var propertyValue = propertyInfo.GetValue(options, null);

                    if (!(propertyValue is string) && propertyValue is System.Collections.IEnumerable enm)
                    {
                        // Element type comes from the Current property of the collection's
                        // enumerator; for a HashSet of T the enumerator's Current is T.
                        var type = enm.GetType().GetMethod("GetEnumerator")?.ReturnType.GetProperty("Current")?.PropertyType;
                        if (type == null)
                        {
                            continue;
                        }
                        
                        // A new HashSet of the element type replaces the collection whatever its
                        // original type, so the property must accept that set or SetValue throws.
                        var enumList = Activator.CreateInstance(typeof(HashSet<>).MakeGenericType(type));
                        // A stored value that is not a non-empty string gives no items, and the
                        // property is then set to an empty set.
                        var enumPropsString = string.IsNullOrEmpty(optionValue as string) ? Array.Empty<string>(): optionValue.ToString().Split(';');

                        if (enumPropsString.Length > 0)
                        { 
                            MethodInfo methodInfo = null;
                            // The first public method named Add is used to fill the set.
                            foreach (var availableMethod in enumList.GetType().GetMethods())
                            {
                                if (availableMethod.Name == "Add")
                                {
                                    methodInfo = availableMethod;
                                    break;
                                }
                            }

                            if (methodInfo != null)
                            {
                                foreach (var item in enumPropsString)
                                {
                                    // Each piece is parsed as a name of the element type, so that
                                    // type must be an enum and every piece a valid member name, or
                                    // Enum.Parse throws; duplicate names collapse in the set.
                                    methodInfo.Invoke(enumList, new[] { Enum.Parse(type, item) });
                                }
                            }
                        }

                        // The continue skips the remaining conversion branches for this property.
                        propertyInfo.SetValue(options, enumList); continue;
                        
                    }
                    else if (propertyValue is System.Drawing.Color && optionValue is Color)
                    {
                        // Color here is the WPF type, turned back into a Drawing color with the
                        // same channels.
                        var color = (Color)optionValue;
                        propertyInfo.SetValue(options, System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B));
                    }
                    else if (propertyValue is Enum && optionValue is string)
                    {
                        // Parses by the runtime enum type of the current value, so it needs that
                        // value to be non-null; a null current value falls through to the type
                        // comparison below.
                        propertyInfo.SetValue(options, Enum.Parse(propertyValue.GetType(), optionValue.ToString()));
                    }
                    else if (optionValue.GetType() != propertyInfo.PropertyType)
                    {
                        // Uses the property type's TypeConverter when it can read the stored value,
                        // otherwise the stored value's TypeConverter. ConvertTo throws
                        // NotSupportedException when it cannot produce the property type.
                        var targetConverter = TypeDescriptor.GetConverter(propertyInfo.PropertyType);
                        // Example: a stored string "5" for an int property passes CanConvertFrom
                        // and ConvertFrom yields 5.
                        if (targetConverter.CanConvertFrom(optionValue.GetType()))
                        {
                            propertyInfo.SetValue(options, targetConverter.ConvertFrom(optionValue));
                        }
                        else
                        {
                            var converter = TypeDescriptor.GetConverter(optionValue.GetType());
                            propertyInfo.SetValue(options, converter.ConvertTo(optionValue, propertyInfo.PropertyType));
                        }
                    }
                    else
                    {
                        // Types already match, so the stored object is assigned directly.
                        propertyInfo.SetValue(options, optionValue);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the option model.
        /// </summary>
        /// <param name="changedOptionModel">The changed graphics option model.</param>
        public virtual void UpdateOptionModel(OptionModel changedOptionModel)
        {
            // Dependencies update only for a real change carrying a new value; null input, as from
            // the Settings setter, does nothing in the base.
            if (changedOptionModel != null && changedOptionModel.NewValue != null)
            {
                OptionsModel.UpdateDependencies(changedOptionModel);
            }
        }

        /// <summary>
        /// Indicates whether the options can be unlocked or not.
        /// </summary>
        [Browsable(false)]
        public bool CanOptionsBeUnlocked { get => OptionsModel == null || OptionsModel.CanOptionsBeUnlocked; set => OptionsModel.CanOptionsBeUnlocked = value; }

        /// <summary>
        /// Gets the list of options.
        /// </summary>
        public List<OptionModel> GetOptions()
        {
            // Unlike most members this has no null check, so it requires an options model.
            return OptionsModel.GetOptions();
        }

        /// <summary>
        /// This resets all the settings to default or manually selected options.
        /// </summary>
        /// <param name="optionModels">Option model dictionary</param>
        public void ResetSettings(List<OptionModel> optionModels = null)
        {
            // A null argument is passed through to the options model; with no options model
            // nothing happens.
            OptionsModel?.ResetSettings(optionModels);
        }

        /// <summary>
        /// Checks is settings differ From default.
        /// </summary>
        /// <param name="settingsByOptionName">Settings by Option name for comparison</param>
        /// <param name="optionModels">Optional Option Models list for comparison</param>
        public bool CheckSettingsDifferFromDefaults(Dictionary<string, object> settingsByOptionName = null, List<OptionModel> optionModels = null)
        {
            // Reports no difference when there is no options model.
            return OptionsModel?.CheckSettingsDifferFromDefaults(settingsByOptionName, optionModels) ?? false;
        }

        /// <summary>
        /// Forwards to the options model and returns null when there is none.
        /// </summary>
        public List<SettingsExtensions.CompareSettingsPropertyInfo> GetSettingsCompareWithDefaultsList(Dictionary<string, object> settingsByOptionName = null, List<OptionModel> optionModels = null, bool overrideStoredSettings = false)
        {
            return OptionsModel?.GetSettingsCompareWithDefaultsList(settingsByOptionName, optionModels, overrideStoredSettings);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportExportModel"/> class.
        /// </summary>
        protected ImportExportModel()
        {
            // Derived models start with an empty import/export options model.
            OptionsModel = new ImportExportOptionsModel();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportExportModel"/> class.
        /// </summary>
        /// <param name="optionsModel">Options Model</param>
        public ImportExportModel(OptionsModel optionsModel)
        {
            // Stores the given model as is; if it is null, the null-tolerant getters return null
            // and CanOptionsBeUnlocked reports true.
            OptionsModel = optionsModel;
        }
    }
}
