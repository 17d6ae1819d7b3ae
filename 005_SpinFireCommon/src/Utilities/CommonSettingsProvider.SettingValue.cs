using System;
using System.Collections;
using System.Configuration;

namespace SpinFire.Common.Utilities
{
   public partial class CommonSettingsProvider
   {
      /// <summary>
      /// The value of an application setting as the user's settings file holds it; null when the
      /// file does not list the setting.
      /// </summary>
      public String GetSettingsValue(String settingName)
      {
         return LocalConfigPath.OpenConfiguration().GetValue(ConfigurationExtensions.UserSettingsGroupName + "/", DefaultApplicationSettings, settingName);
      }

      /// <summary>
      /// Writes an application setting's value, as text, into the user's settings file.
      /// </summary>
      public void SetSettingValue(String settingName, String value)
      {
         var settings = new Hashtable { [settingName] = new PropertyCollection(SettingsSerializeAs.String, XmlUtilities.EncodeString(value, true)) };
         SaveSettings(LocalConfigPath, DefaultApplicationSettings, ConfigurationExtensions.UserSettingsGroupName, settings);
      }
   }
}
