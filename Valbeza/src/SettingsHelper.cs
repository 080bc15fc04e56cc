using System;
using System.Configuration;

namespace Valbeza
{
    /// <summary>
    /// Reads and saves application settings so that a damaged user settings file does not stop
    /// the program: a value that can't be read gives the setting's default.
    /// </summary>
    public static class SettingsHelper
    {
        public static T GetSettingsProperty<T>(ApplicationSettingsBase settings, string propertyName)
        {
            try
            {
                var value = settings[propertyName];
                if (value is T)
                {
                    return (T)value;
                }
            }
            catch (ConfigurationException)
            {
            }
            return GetDefault<T>(settings, propertyName);
        }

        /// <summary>Saves through save; a settings file that can't be written is left as it was.</summary>
        public static void Save(Action save)
        {
            try
            {
                save();
            }
            catch (ConfigurationException)
            {
            }
        }

        private static T GetDefault<T>(ApplicationSettingsBase settings, string propertyName)
        {
            var property = settings.Properties[propertyName];
            var text = property != null ? property.DefaultValue as string : null;
            if (text == null)
            {
                return default(T);
            }
            var propertyValue = new SettingsPropertyValue(property) { SerializedValue = text };
            try
            {
                var value = propertyValue.PropertyValue;
                return value is T ? (T)value : default(T);
            }
            catch (Exception e) when (e is ConfigurationException || e is FormatException || e is ArgumentException)
            {
                return default(T);
            }
        }
    }
}
