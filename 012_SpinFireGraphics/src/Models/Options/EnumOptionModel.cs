/*
 * Typed wrapper over BaseEnumOptionModel for the enum TOptionValueType. Value is a direct cast of
 * the base value. NewValue is kept in the base as a key/value pair built by GetKeyValuePair and is
 * read back by parsing the pair's key text into the enum. Every constructor passes
 * typeof(TOptionValueType) to the base and forwards its own mix of storage, default and list
 * arguments.
 */
namespace SpinFire.Graphics.Models.Options;

using System;
using System.Collections.Generic;
using Interfaces;

/// <summary>
/// You SHOULD always use this option to declare enum settings in ModifySettingsPresets.
/// </summary>
/// <typeparam name="TOptionValueType"></typeparam>
public class EnumOptionModel<TOptionValueType> : BaseEnumOptionModel
{
   public new TOptionValueType Value
   {
      // The unboxing cast throws InvalidCastException when the stored object is not a boxed
      // TOptionValueType, and NullReferenceException when it is null.
      get => (TOptionValueType)base.Value;
      set => base.Value = value;
   }

   public new TOptionValueType NewValue
   {
      // Parsing ignores case and also accepts numeric text, so a key printing as "2" yields the
      // member with value 2; a base value that is not a KeyValuePair<object, string> makes the
      // cast throw.
      get => (TOptionValueType)Enum.Parse(typeof(TOptionValueType), ((KeyValuePair<object, string>)base.NewValue).Key.ToString(), true);
      set => base.NewValue = GetKeyValuePair(value);
   }

   /// <summary>
   /// Stored option with no not-stored default; it is the only constructor that lets the caller
   /// sort the dictionary or pass a preset group name.
   /// </summary>
   public EnumOptionModel(IImportExportModel importExportModel, string optionName, bool sortDictionaryByValue = false, int groupNumber = 0, int orderNumberInsideGroup = 0, string groupName = null, string presetGroupName = null) : base(importExportModel, optionName, typeof(TOptionValueType), sortDictionaryByValue, true, null, groupNumber, orderNumberInsideGroup, groupName, presetGroupName)
   {
   }

   /// <summary>
   /// The caller chooses whether the option is stored; sorting is off and the preset group name is
   /// null, so the base falls back to groupName.
   /// </summary>
   public EnumOptionModel(IImportExportModel importExportModel, string optionName, bool isStored, TOptionValueType defaultNotStoredOptionValue = default, int groupNumber = 0, int orderNumberInsideGroup = 0, string groupName = null) : base(importExportModel, optionName, typeof(TOptionValueType), false, isStored, defaultNotStoredOptionValue, groupNumber, orderNumberInsideGroup, groupName, null)
   {
   }

   /// <summary>
   /// Forwards an explicit list of uint values to the base in place of the sort flag.
   /// </summary>
   public EnumOptionModel(IImportExportModel importExportModel, string optionName, List<uint> values, bool isStored = true, TOptionValueType defaultNotStoredOptionValue = default, int groupNumber = 0, int orderNumberInsideGroup = 0, string groupName = null) : base(importExportModel, optionName, values, typeof(TOptionValueType), isStored, defaultNotStoredOptionValue, groupNumber, orderNumberInsideGroup, groupName)
   {
   }

   public EnumOptionModel(IImportExportModel importExportModel, string optionName, int startValue, int valuesCount, int increment, bool isStored = true, TOptionValueType defaultNotStoredOptionValue = default, int groupNumber = 0, int orderNumberInsideGroup = 0, string groupName = null) : base(importExportModel, optionName, startValue, valuesCount, increment, typeof(TOptionValueType), isStored, defaultNotStoredOptionValue, groupNumber, orderNumberInsideGroup, groupName)
   {
   }

   public EnumOptionModel(IImportExportModel importExportModel, string optionName, int startValue, int valuesCount, int increment, int inflation, bool isStored = true, TOptionValueType defaultNotStoredOptionValue = default, int groupNumber = 0, int orderNumberInsideGroup = 0, string groupName = null) : base(importExportModel, optionName, startValue, valuesCount, increment, inflation, typeof(TOptionValueType), isStored, defaultNotStoredOptionValue, groupNumber, orderNumberInsideGroup, groupName)
   {
   }
}
