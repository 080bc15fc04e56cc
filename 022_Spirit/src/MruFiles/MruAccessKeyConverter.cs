/*
 * Turns a recent-file path and its zero-based list position into menu text for a WPF
 * multi-binding. The text is the file name alone, cut to its last 27 characters behind an
 * ellipsis, with a numbered access-key prefix on the first TemplatesToDisplay entries.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Windows.Data;

namespace Spirit.MruFiles
{
    public class MruAccessKeyConverter : IMultiValueConverter
    {
        #region Implementation of IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[0] - FullPathAndFileName
            // values[1] - Index
            string fullPathAndFileName = (string)values[0];
            int index = (int)values[1];
            string display = GetDisplayedName(fullPathAndFileName);

            // With TemplatesToDisplay at 9, indexes 0 to 8 get prefixes _1. to _9., and index 9
            // onward gets none. For example, index 8 gives "_9. " plus the name. The underscore
            // makes the digit after it the WPF access key.
            if (index + 1 <= MruFileManager.TemplatesToDisplay)
            {
                return string.Format("_{0}. ", index + 1) + display;
            }
            return display;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        private string GetDisplayedName(string fullPathAndFileName)
        {
            const int visibleCharacterInSavedFolder = 27;
            string fileName = Path.GetFileName(fullPathAndFileName);
            string display = fileName;
            if (fileName.Length > visibleCharacterInSavedFolder)
            {
                // Example: a 30-character file name keeps its last 27 characters behind "...",
                // giving 30 characters shown. A name of 27 characters or fewer is returned
                // unchanged.
                display = "..." + fileName.Substring(fileName.Length - visibleCharacterInSavedFolder, visibleCharacterInSavedFolder);
            }
            return display;
        }


    }
}
