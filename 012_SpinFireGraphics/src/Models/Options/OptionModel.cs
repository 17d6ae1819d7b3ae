/*
 * Model of one settings option. Value reads and writes the import/export model's Settings under
 * OptionName when the option is stored, and a private field otherwise. NewValue holds a pending
 * value, raises NewValueChangedEvent and sets _isUpdated; UpdateValue copies it into the
 * not-stored field. InitialValue is taken lazily from the settings default. Display, description
 * and group names come from application resources, and IsLocked combines process elevation with
 * the settings' lock, unlock and shared flags.
 */
namespace SpinFire.Graphics.Models.Options;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Windows;
using Common.Models;
using Common.Utilities;
using SpinFire.Controls.Interfaces;
using Core.Diagnostics;
using EventArguments;
using Interfaces;

public class OptionModel
{
   #region  Fields
   private readonly Type _notStoredOptionType;
   private readonly object _defaultNotStoredOptionValue;
   private bool _isStored;
   private object _newValue;
   private bool _isEnabled;
   /// <summary>
   /// Set by the NewValue and IsEnabled setters; UpdateDependencies clears it on dependent options
   /// to see which of them change.
   /// </summary>
   private bool _isUpdated;
   private bool _isInitialValueSet;
   private string _groupName;
   private string _presetGroupName;
   private object _initialValue;
   private bool _canBeUnlocked;
   protected object _notStoredOptionValue;
   #endregion

   #region Properties

   public event EventHandler<ValueChangedEventArgs> NewValueChangedEvent;

   public IImportExportModel ImportExportModel { get; private set; }

   public string OptionName { get; private set; }

   public OptionModel ParentOption { get; set; }

   public string DisplayName
   {
      get
      {
         // The key is prefix, option name and postfix joined; with prefix "Imp", name "Scale" and
         // postfix "Name" it is "ImpScaleName". A missing resource yields an empty string.
         object name = Application.Current.TryFindResource($"{Prefix}{OptionName}{DisplayNamePostfix}");
         if (name != null)
         {
            return name.ToString();
         }

         return string.Empty;
      }
   }

   private string Prefix =>
      (ImportExportModel == null || ImportExportModel.Prefix == null) ?
         string.Empty :
         ImportExportModel.Prefix;

   private string DisplayNamePostfix => ImportExportModel == null ? string.Empty : ImportExportModel.DisplayNamePostfix;

   private string DescriptionPostfix => ImportExportModel == null ? string.Empty : ImportExportModel.DescriptionPostfix;

   
   public string PresetGroupName
   {
      get
      {
         // A preset group name is a resource key whose missing resource yields null; without one,
         // the SpecificGroupIndex template is formatted with the model's display name.
         if (!string.IsNullOrWhiteSpace(_presetGroupName))
         {
            return Application.Current.TryFindResource(_presetGroupName)?.ToString();
         }

         return string.Format(Application.Current.TryFindResource("SpecificGroupIndex").ToString(), ImportExportModel.DisplayName);
      }
   }

   /// <summary>
   /// Unlocalized counterpart of PresetGroupName, falling back to the display name followed by "
   /// Specific".
   /// </summary>
   public string PresetGroupNameInvariant =>
      !string.IsNullOrWhiteSpace(_presetGroupName) ? _presetGroupName : $"{ImportExportModel.DisplayName} Specific";

   /// <summary>
   /// Without an explicit group name this returns the localized GroupName, not a fixed text.
   /// </summary>
   public string GroupNameInvariant =>
      !string.IsNullOrWhiteSpace(_groupName) ? _groupName : GroupName;

   public string GroupName
   {
      get
      {
         string name = ImportExportModel?.DisplayName ?? string.Empty;
         // With no group name, the SpecificGroupIndex template is formatted with the display name;
         // a missing application, a missing template or a bad format returns the bare display
         // name.
         if (string.IsNullOrWhiteSpace(_groupName))
         {
            if (Application.Current == null)
            {
               return name;
            }

            var nameTemplate = Application.Current.TryFindResource("SpecificGroupIndex")?.ToString();
            if (string.IsNullOrEmpty(nameTemplate))
            {
               return name;
            }

            try
            {
               return string.Format(nameTemplate, name);
            }
            catch (FormatException)
            {
               return name;
            }
         }

         if (Application.Current == null)
         {
            return _groupName;
         }

         // An explicit group name is used as a resource key, and the key itself is returned when
         // no resource matches.
         var localizedName = Application.Current.TryFindResource(_groupName);
         if (localizedName != null)
         {
            return localizedName is string strName
               ? strName
               : localizedName.ToString();
         }

         return _groupName;
      }
   }

   public int GroupNumber { get; }

   public int OrderNumberInsideGroup { get; }

   public bool IsStored
   {
      get => _isStored;
      internal set => _isStored = value;
   }

   public object DefaultNotStoredOptionValue => _defaultNotStoredOptionValue;

   /// <summary>
   /// object.Equals compares the boxed values and treats two nulls as equal.
   /// </summary>
   public bool NotStoredOptionValueDifferFromDefaults => !Equals(_defaultNotStoredOptionValue, _notStoredOptionValue);

   public bool CanBeUnlocked
   {
      get => _canBeUnlocked;
      set => _canBeUnlocked = value;
   }
   #endregion

   #region Overridable Properties

   public virtual string Description
   {
      get
      {
         var description = Application.Current.TryFindResource($"{Prefix}{OptionName}{DescriptionPostfix}");
         return description?.ToString();
      }
   }

   /// <summary>
   /// A stored option with a value reports that value's runtime type; otherwise the type given to
   /// the constructor, which may be null.
   /// </summary>
   public virtual Type OptionType => _isStored && Value != null ? Value.GetType() : _notStoredOptionType;

   public virtual object Value
   {
      get
      {
         if (_isStored)
         {
            return ImportExportModel.Settings[OptionName];
         }

         return _notStoredOptionValue;
      }

      set
      {
         // object.Equals means a boxed 1 and a boxed 1.0 differ, so such a write counts as a
         // change; an equal value returns before any write or lock change.
         if (Equals(Value, value))
         {
            return;
         }

         if (_isStored)
         {
            ImportExportModel.Settings[OptionName] = value;
            ImportExportModel.UpdateOptionModel(this);
         }
         else
         {
            _notStoredOptionValue = value;
         }

         // When elevated and the value now differs from the initial one, an option not explicitly
         // unlocked is locked; a null Settings compares as null, not false, and skips this.
         if (UACUtilities.IsProcessElevated && !Equals(Value, InitialValue))
         {
            if (ImportExportModel.Settings?.GetIsPropertyUnlocked(OptionName) == false)
            {
               IsLocked = true;
            }
         }
      }
   }

   public virtual object NewValue
   {
      // A null pending value reads as the current ConvertedValue, so assigning null makes NewValue
      // follow Value.
      get => _newValue ?? ConvertedValue;
      set
      {
         // The test compares references, so a freshly boxed value equal to the old one still
         // counts as a change and raises the event.
         if (_newValue != value)
         {
            object oldValue = _newValue;
            _newValue = value;
            _isUpdated = true;
            NewValueChangedEvent?.Invoke(this, new ValueChangedEventArgs(_newValue, oldValue));
         }
      }
   }

   public virtual object ConvertedValue
   {
      get => Value;
      set => Value = value;
   }

   public virtual object ObjectNewValue => NewValue;

   public object InitialValue
   {
      get
      {
         // The first read fills the value through SetInitialValue; later reads return the cached
         // result even if it is null.
         if (!_isInitialValueSet)
         {
            SetInitialValue();
            _isInitialValueSet = true;
         }

         return _initialValue;
      }    
      protected internal set
      {
         _initialValue = value;
         _isInitialValueSet = true;
      }
   }

   #endregion

   #region Methods

   protected virtual void SetInitialValue()
   {
      _ = Value;

      // With no Settings the initial value becomes null, and the flag is still set, so it is not
      // fetched again.
      InitialValue = ImportExportModel.Settings?.GetDefaultOptionValue(OptionName);
   }
   #endregion

   [SuppressMessage("ReSharper", "VirtualMemberNeverOverridden.Global")]
   public List<OptionModel> UpdateDependencies()
   {
      // Dependent flags are cleared, the import/export model updates this option, and the
      // dependencies whose NewValue or IsEnabled changed during that call are returned; a null or
      // empty list yields a new empty list.
      if (Dependencies != null && Dependencies.Any())
      {
         foreach (OptionModel optionModel in Dependencies)
         {
            optionModel._isUpdated = false;
         }

         ImportExportModel.UpdateOptionModel(this);

         return Dependencies.Where(a => a._isUpdated).ToList();
      }

      return new List<OptionModel>();
   }

   public bool IsValid(out ErrorData errorData)
   {
      errorData = default;
      // Without an options model the option counts as valid and errorData stays default.
      return ImportExportModel?.OptionsModel == null || ImportExportModel.OptionsModel.IsOptionValid(OptionName, out errorData);
   }

   public virtual void ResetNotStoredOptionValue()
   {
      _notStoredOptionValue = _defaultNotStoredOptionValue;
   }
   #region Clone and copy methods

   public void CopyValues(OptionModel optionModel)
   {
      _notStoredOptionValue = optionModel._notStoredOptionValue;
      // NewValue is read through the getter, so a missing pending value copies the other option's
      // ConvertedValue; the Settings entry and the stored flag are not copied.
      _newValue = optionModel.NewValue;
      _initialValue = optionModel._initialValue;
      _isInitialValueSet = optionModel._isInitialValueSet;
      _isEnabled = optionModel._isEnabled;
   }

   public void CopyValues(OptionModelData optionModel)
   {
      // After copying from data the initial value counts as set and the option is disabled.
      ConvertValues(optionModel, ref _notStoredOptionValue, ref _newValue, ref _initialValue);

      _isInitialValueSet = true;
      _isEnabled = false;
   }

   protected virtual void ConvertValues(OptionModelData optionModel, ref object value, ref object newValue, ref object initialValue)
   {
      // The data holds strings from GetOptionData, so values are parsed back with the current
      // culture; a null OptionType makes ChangeType throw ArgumentNullException.
      value = Convert.ChangeType(optionModel.Value, OptionType);
      newValue = Convert.ChangeType(optionModel.NewValue, OptionType);
      initialValue = Convert.ChangeType(optionModel.InitialValue, OptionType);
   }
   #endregion

   public virtual void UpdateValue()
   {
      // Only the not-stored field is written, whether or not the option is stored.
      _notStoredOptionValue = NewValue;
   }

   public virtual OptionModelData GetOptionData()
   {
      // Values are written with ToString, which is why the data overload of CopyValues converts
      // them back.
      return new OptionModelData(Value?.ToString(), NewValue?.ToString(), InitialValue?.ToString(), OptionName);
   }
   #region Constructors

   public OptionModel(IImportExportModel importExportModel, string optionName, bool isStored = true, object defaultNotStoredOptionValue = null, Type notStoredOptionType = null, int groupNumber = 0, int orderNumberInsideGroup = 0, string groupName = null, string presetGroupName = null)
   {
      ImportExportModel = importExportModel;
      OptionName = optionName;

      _isStored = isStored;
      _defaultNotStoredOptionValue = defaultNotStoredOptionValue;
      _notStoredOptionValue = _defaultNotStoredOptionValue;
      _notStoredOptionType = notStoredOptionType;

      GroupNumber = groupNumber;
      OrderNumberInsideGroup = orderNumberInsideGroup;

      // The property setter also sets _isUpdated, since _isEnabled starts false.
      IsEnabled = true;

      _groupName = groupName;
      // The preset group name falls back to the group name when none is given.
      _presetGroupName = string.IsNullOrEmpty(presetGroupName) ? groupName : presetGroupName;

      CanBeUnlocked = true;
   }

   #endregion

   #region  UAC

   public virtual bool IsLocked
   {
      get
      {
         if (UACUtilities.IsProcessElevated)
         {
            // Both clauses reduce to the pending value differing from the initial one: with
            // initial 1, value 1 and pending 2 the second clause holds, and the option is locked
            // unless explicitly unlocked.
            if (Equals(Value, ObjectNewValue) && !Equals(Value, InitialValue)
                || !Equals(Value, ObjectNewValue) && !Equals(ObjectNewValue, InitialValue))
            {
               return !ImportExportModel.Settings.GetIsPropertyUnlocked(OptionName);
            }

            // Otherwise a non-shared option uses its locked flag, while an admin-shared one is
            // locked unless unlocked.
            if (!IsAdminSharedSetting)
            {
               return ImportExportModel.Settings.GetIsPropertyLocked(OptionName);
            }

            return !ImportExportModel.Settings.GetIsPropertyUnlocked(OptionName);
         }

         // When not elevated, the same split is made on whether the option comes from shared
         // settings.
         if (!ImportExportModel.Settings.ComesFromSharedSettings(OptionName))
         {
            return ImportExportModel.Settings.GetIsPropertyLocked(OptionName);
         }

         return !ImportExportModel.Settings.GetIsPropertyUnlocked(OptionName);
      }

      set
      {
         if (IsLocked == value)
         {
            return;
         }

         // The unlocked and locked flags are always written as opposites.
         ImportExportModel.Settings.SetIsPropertyUnlocked(OptionName, !value);

         ImportExportModel.Settings.SetIsPropertyLocked(OptionName, value);
      }
   }

   public virtual bool IsAdminSharedSetting => ImportExportModel.Settings.IsAdminSharedSetting(OptionName);

   #endregion

   #region  Properties

   public bool IsAggregateSetting { get; set; }

   public bool IsEnabled
   {
      get
      {
         // A not-stored option depends only on its flag; a stored one also needs missing Settings,
         // no lock or an elevated process.
         if (!_isStored)
         {
            return _isEnabled;
         }

         if (!_isEnabled)
         {
            return false;
         }

         return ImportExportModel?.Settings == null || !IsLocked || UACUtilities.IsProcessElevated;
      }
      set
      {
         if (_isEnabled != value)
         {
            _isEnabled = value;
            _isUpdated = true;
         }
      }
   }

   public bool HasGroupName => !string.IsNullOrWhiteSpace(_groupName);

   public bool HasPresetGroupName => !string.IsNullOrWhiteSpace(_presetGroupName);

   public IOptionViewModel OptionViewModel { get; set; }

   public List<OptionModel> Dependencies { get; set; }


   #endregion
}
