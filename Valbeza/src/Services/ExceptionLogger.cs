/*
 * Builds one text report for a batch of exceptions and writes it to a new file. LogExceptions
 * writes a header, lets a subclass add lines through WriteDetails, then passes each non-null
 * exception to WriteException, which recurses into inner exceptions with two more spaces of indent
 * per level. A failed write returns null instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Valbeza.IO;

namespace Valbeza.Services
{
    /// <summary>
    /// Writes each exception, with its inner exceptions, data and stack traces, to a new log file
    /// &lt;SubProduct&gt;_&lt;time&gt;.log in LogFolder (by default the program's Logs folder of the user).
    /// </summary>
    public class ExceptionLogger : IExceptionLogger
    {
        public ExceptionLogger()
        {
            SubProduct = "Valbeza";
        }

        public string LogFolder { get; set; }

        public string SubProduct { get; set; }

        public string LogException(Exception exception)
        {
            return LogExceptions(new[] { exception });
        }

        public string LogExceptions(IEnumerable<Exception> exceptions)
        {
            var text = new StringBuilder();
            text.AppendLine(SubProduct + " exception log, " + DateTime.Now.ToString("u", CultureInfo.InvariantCulture));
            text.AppendLine("OS: " + Environment.OSVersion + ", CLR: " + Environment.Version);
            WriteDetails(text);
            // A null sequence counts as empty and null entries are skipped, so a log with only the
            // header is still written.
            foreach (var exception in (exceptions ?? Enumerable.Empty<Exception>()).Where(e => e != null))
            {
                text.AppendLine();
                WriteException(text, exception, 0);
            }
            // Only I/O and permission errors become a null result; any other exception from
            // building the path or writing reaches the caller.
            try
            {
                var folder = LogFolder ?? Path.Combine(FileUtils.GetLocalApplicationDataPath(), "Logs");
                Directory.CreateDirectory(folder);
                var stamp = DateTime.Now.ToString("yyyyMMdd_HHmmss_fff", CultureInfo.InvariantCulture);
                var path = Path.Combine(folder, SubProduct + "_" + stamp + ".log");
                // When name_stamp.log exists, the loop tries name_stamp_1.log, then
                // name_stamp_2.log, and so on until a name is free.
                for (var n = 1; File.Exists(path); n++)
                    path = Path.Combine(folder, SubProduct + "_" + stamp + "_" + n + ".log");
                File.WriteAllText(path, text.ToString());
                return path;
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        /// <summary>Adds what the program knows of its state to the log's header.</summary>
        protected virtual void WriteDetails(StringBuilder text)
        {
        }

        private static void WriteException(StringBuilder text, Exception exception, int depth)
        {
            var indent = new string(' ', 2 * depth);
            text.AppendLine(indent + exception.GetType().FullName + ": " + exception.Message);
            foreach (DictionaryEntry entry in exception.Data)
                text.AppendLine(indent + "  " + entry.Key + " = " + entry.Value);
            if (exception.StackTrace != null)
                text.AppendLine(indent + exception.StackTrace.Replace(Environment.NewLine, Environment.NewLine + indent));
            var aggregate = exception as AggregateException;
            // An AggregateException contributes all its inner exceptions; any other exception
            // contributes its single InnerException, which the filter drops when null.
            var inner = aggregate != null ? aggregate.InnerExceptions : (IEnumerable<Exception>)new[] { exception.InnerException };
            foreach (var e in inner.Where(e => e != null))
            {
                text.AppendLine(indent + "Inner exception:");
                WriteException(text, e, depth + 1);
            }
        }
    }
}
