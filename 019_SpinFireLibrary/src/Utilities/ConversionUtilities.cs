using System.Collections;
using System.ComponentModel;
using System.Configuration;

namespace SpinFire.Library.Utilities
{
    /// <summary>
    /// Settings handed to the converter process: each setting's name with its value as text, which
    /// the converter turns back into the setting's type.
    /// </summary>
    public static class ConversionUtilities
    {
        public static Hashtable GetSerializedOptions(ApplicationSettingsBase settings)
        {
            var options = new Hashtable();
            foreach (SettingsProperty property in settings.Properties)
            {
                object value = settings[property.Name];
                if (value != null)
                {
                    options[property.Name] = TypeDescriptor.GetConverter(value.GetType()).ConvertToString(value);
                }
            }

            return options;
        }
    }
}
