using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Valbeza.FeLines
{
    /// <summary>
    /// Prepares RTF output for comparison with an expected file: pictures lose their data (kept
    /// beside the test for debugging), and sizes that vary from machine to machine are taken out
    /// and handed back as tag/size pairs for the diff report.
    /// </summary>
    public static class FelinesRtfHelper
    {
        public const string ImageDataFileFormat = "{0}_image{1}.txt";

        private static readonly Regex SizeRegex = new Regex(
            @"\\(picwgoal|pichgoal|picw|pich|picscalex|picscaley|cellx|trrh|trleft|trgaph|objw|objh)(-?\d+)",
            RegexOptions.Compiled);

        /// <summary>
        /// Writes rtfFile to outputFile with the data of each {\pict ...} group dropped and its
        /// control words kept. With a folder and name, the folder is created and each picture's
        /// data is written there as name_image&lt;n&gt;.txt.
        /// </summary>
        public static void StripImageData(string rtfFile, string outputFile, string folderPath, string fileName)
        {
            var keepImages = !string.IsNullOrEmpty(folderPath) && !string.IsNullOrEmpty(fileName);
            if (!string.IsNullOrEmpty(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            var rtf = File.ReadAllText(rtfFile);
            var output = new StringBuilder(rtf.Length);
            var index = 0;
            var imageCount = 0;
            int start;
            while ((start = rtf.IndexOf(@"{\pict", index, StringComparison.Ordinal)) >= 0)
            {
                output.Append(rtf, index, start - index);
                var data = new StringBuilder();
                index = CopyControlWords(rtf, start, output, data);
                if (keepImages)
                {
                    File.WriteAllText(Path.Combine(folderPath, string.Format(ImageDataFileFormat, fileName, ++imageCount)), data.ToString());
                }
            }
            output.Append(rtf, index, rtf.Length - index);
            File.WriteAllText(outputFile, output.ToString());
        }

        /// <summary>
        /// Takes the sizes out of rtfFile, rewriting it in place (in the test's folder,
        /// folderPath, under the name fileName); the tags and sizes in the order they came.
        /// </summary>
        public static IList<Pair<string, int>> StripSizes(string rtfFile, string folderPath, string fileName)
        {
            var pairs = new List<Pair<string, int>>();
            var rtf = File.ReadAllText(rtfFile);
            var stripped = SizeRegex.Replace(rtf, match =>
            {
                pairs.Add(new Pair<string, int>(match.Groups[1].Value, int.Parse(match.Groups[2].Value)));
                return "\\" + match.Groups[1].Value;
            });
            File.WriteAllText(rtfFile, stripped);
            return pairs;
        }

        /// <summary>
        /// Copies the group that opens at start: braces and control words go to output, the rest
        /// (the picture's data) to data. The index after the group's closing brace.
        /// </summary>
        private static int CopyControlWords(string rtf, int start, StringBuilder output, StringBuilder data)
        {
            var depth = 0;
            var i = start;
            while (i < rtf.Length)
            {
                var c = rtf[i];
                if (c == '{' || c == '}')
                {
                    output.Append(c);
                    depth += c == '{' ? 1 : -1;
                    i++;
                    if (depth == 0) return i;
                }
                else if (c == '\\')
                {
                    var wordStart = i++;
                    if (i < rtf.Length && char.IsLetter(rtf[i]))
                    {
                        while (i < rtf.Length && char.IsLetter(rtf[i])) i++;
                        if (i < rtf.Length && rtf[i] == '-') i++;
                        while (i < rtf.Length && char.IsDigit(rtf[i])) i++;
                        if (i < rtf.Length && rtf[i] == ' ') i++;
                    }
                    else if (i < rtf.Length)
                    {
                        i++;
                    }
                    output.Append(rtf, wordStart, i - wordStart);
                }
                else
                {
                    if (!char.IsWhiteSpace(c)) data.Append(c);
                    i++;
                }
            }
            return i;
        }
    }
}
