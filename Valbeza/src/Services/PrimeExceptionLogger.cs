/*
 * Adds the open documents to the base logger's header: WriteDetails calls OpenFilesListGetter each
 * time a log is written and lists each path, showing an empty or null path as not saved; without a
 * getter nothing is added.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Valbeza.Services
{
    /// <summary>The main program's exception logger: each log lists the documents that were open.</summary>
    public class PrimeExceptionLogger : ExceptionLogger, IPrimeExceptionLogger
    {
        public PrimeExceptionLogger()
        {
            SubProduct = "Spirit";
        }

        public Func<IEnumerable<string>> OpenFilesListGetter { get; set; }

        protected override void WriteDetails(StringBuilder text)
        {
            if (OpenFilesListGetter == null)
                return;
            text.AppendLine("Open documents:");
            foreach (var file in OpenFilesListGetter())
                text.AppendLine("  " + (string.IsNullOrEmpty(file) ? "(not saved)" : file));
        }
    }
}
