/*
 * Writes an HTML overview of a finished test run from the counts held in a Statistics object. The
 * overview has one row per test script, Err/Fail/Pass columns for each document status that any
 * script reported counts under, and subtotal, grand-total, metadata and disabled-script tables.
 * ShowOverview does the work in one pass: it gathers the statuses and disabled scripts, orders the
 * statuses by descending enum value, splits them into required and optional groups by each
 * status's Required flag, and then writes the file. It calls the private Show* helpers in the
 * order the table rows must appear. Every parallel list keeps required entries ahead of optional
 * ones, so a column index below the required count means a required column. The file name and
 * folder come from CommandKernel settings, and the file is recreated on every call.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.IO;

using Engine.Command;

namespace Engine.Test
{
    /// <summary>
    /// Once all tests have been run and reported their statistics to our
    /// wrapped <c>Statistics</c> object, call <c>ShowOverview</c> to
    /// write the HTML overview file named by the <c>CommandKernel</c>
    /// overview settings.
    /// (If this file already exists, it will be overwritten.)
    /// </summary>
    public class Summarizer
    {
        //
        // Contained Private Objects
        //

        private Statistics m_Statistics;

        /// <summary>
        /// Passes straight through to the wrapped Statistics; the other two overloads below do the
        /// same, and the report code uses the one-argument form to read per-status totals and each
        /// status's Required flag.
        /// </summary>
        [NotNull]
        public CategorizedStatistics/*!*/ GetStats(Engine.Command.DocumentStatusName status, bool required, bool create)
        {
            return m_Statistics.GetStats(status, required, create);
        }

        [NotNull]
        public CategorizedStatistics/*!*/ GetStats(Engine.Command.DocumentStatusName status)
        {
            return m_Statistics.GetStats(status);
        }
        [NotNull]
        public CategorizedStatistics/*!*/ GetStats(TestScript/*!*/ script, bool required)
        {
            return m_Statistics.GetStats(script, required);
        }


        //
        // Configuration Data
        //

        // Thresholds for inserting <br> tags in filenames on HTML table.
        private int FilenameBreakMaxThreshold = 40;
        /// <summary>
        /// Together with the maximum, this sets the step FindFilenameBreakForHTML moves back by:
        /// floor((10 + 40) / 2.0) = 25 characters.
        /// </summary>
        private int FilenameBreakMinThreshold = 10;
        private Char[] FilenameBreakChars = new Char[] { '-', ' ', '.' };

        //
        // Construction
        //

        public Summarizer(Statistics statistics)
        {
            // Every GetStats overload and ShowOverview read from this object, so it must be set
            // before any of them is called.
            this.m_Statistics = statistics;
        }

        public void ShowOverview(string/*!*/ version, TextWriter/*!*/ console)
        {
            // Holds only statuses under which at least one script recorded a nonzero count; a
            // status whose scripts all have zero counts gets no column in the report.
            HashSet<Command.DocumentStatusName>/*!*/ status_values = new HashSet<Command.DocumentStatusName>();
            List<TestScript>/*!*/ disabled_scripts = new List<TestScript>();

            // Gather a HashSet of all status names found,
            // a List of all disabled scripts
            //
            foreach (TestScript/*!*/ script in m_Statistics.TestScripts)
            {
                // A script with zero failed commands, zero failed assertions and zero passed
                // assertions adds nothing here, but it still gets its own row later.
                if (script.CommandsFailed != 0 || script.AssertionsFailed != 0 || script.AssertionsPassed != 0) {
                    status_values.Add(script.DocumentStatus);
                }

                // A disabled script is still counted in the status set above if it has counts;
                // this list only feeds the separate disabled-scripts table.
                if (script.Disabled) {
                    disabled_scripts.Add(script);
                }
            }


            // Capture the status HashSet by:
            //
            //  1. Separating out the required and optional file statuses
            //  2. Keeping a List of their names and values, but in descending
            //     status value order.
            //

            List<Command.DocumentStatusName>/*!*/ req_status_values = new List<Command.DocumentStatusName>();
            List<Command.DocumentStatusName>/*!*/ opt_status_values = new List<Command.DocumentStatusName>();
            List<Command.DocumentStatusName>/*!*/ all_status_values = new List<Command.DocumentStatusName>();

            List<string>/*!*/ req_status_names = new List<string>();
            List<string>/*!*/ opt_status_names = new List<string>();
            List<string>/*!*/ all_status_names = new List<string>();


            // Obtain and sort by values in descending order
            //
            System.Type/*!*/ status_type = typeof(Engine.Command.DocumentStatusName);

            // Every value the enum declares is listed here, present in the run or not; the filter
            // against status_values comes after sorting, so the kept statuses stay in descending
            // order.
            List<Command.DocumentStatusName>/*!*/ all_statuses = new List<Command.DocumentStatusName>();

            foreach (Command.DocumentStatusName/*!*/ value in Enum.GetValues(status_type))
            {
                all_statuses.Add(value);
            }

            // By sorting in descending order, status #0 (None) is always
            // last to be listed on the report.
            //
            all_statuses.Sort(
                delegate(Command.DocumentStatusName status1, Command.DocumentStatusName status2)
                {
                    // Negating the ascending comparison reverses it, so larger enum values come
                    // first.
                    return - ((Enum/*!*/)status1).CompareTo(status2);
                }
            );

            // Select names for those values present
            //
            foreach (Command.DocumentStatusName/*!*/ value in all_statuses)
            {
                string/*!*/ name = value.ToString();

                // Statuses that no script reported are dropped here, so the name and value lists
                // line up index for index with each other.
                if (status_values.Contains(value))
                {
                    // The status's own CategorizedStatistics decides whether it lands in the
                    // required group or the optional group; each status goes into exactly one of
                    // them.
                    if (GetStats(value).Required)
                    {
                        req_status_names.Add(name);
                        req_status_values.Add(value);
                    }
                    else
                    {
                        opt_status_names.Add(name);
                        opt_status_values.Add(value);
                    }
                }
            }


            // Part II of File Categorizing and Tally Keeping:
            //
            //   - Create the CategorizedStatistics categories used for report generation
            //   - Form the all_status_names list used for report generation
            //   - Form the all_status_values list used for report generation.
            //
            CategorizedStatistics req_tests = new CategorizedStatistics("Required",  true);
            // These two objects collect the per-status statistics of their group, and the subtotal
            // and grand-total rows read their sums.
            CategorizedStatistics opt_tests = new CategorizedStatistics("Optional", false);

            req_status_values.ForEach(
                delegate(Command.DocumentStatusName val) {
                    req_tests.Add(GetStats(val));
                }
            );
            opt_status_values.ForEach(
                delegate(Command.DocumentStatusName val) {
                    opt_tests.Add(GetStats(val));
                }
            );

            // The combined lists hold the required entries first and then the optional ones; the
            // per-script loop relies on this, treating column indexes below req_status_count as
            // required.
            req_status_names.ForEach(
                delegate(string name) {
                    all_status_names.Add(name);
                }
            );
            opt_status_names.ForEach(
                delegate(string name) {
                    all_status_names.Add(name);
                }
            );
            
            req_status_values.ForEach(
                delegate(Command.DocumentStatusName val) {
                    all_status_values.Add(val);
                }
            );
            opt_status_values.ForEach(
                delegate(Command.DocumentStatusName val) {
                    all_status_values.Add(val);
                }
            );


            // Note whether required statuses, optional statuses, or both are present.
            //
            bool has_required     = req_status_values.Count > 0;
            bool has_optional     = opt_status_values.Count > 0;
            // The grand-total section and the taller TOTALS heading only appear when both groups
            // have at least one status.
            bool has_both = has_required && has_optional;


            // HTML Opener, Summary Headers
            //

            string file_name = CommandKernel.OverviewName;

            string path = CommandKernel.OverviewPath;

            string extension = "html";

            // The name is split at its last dot, so "overview.htm" gives the base "overview" and
            // the extension "htm"; a name with no dot keeps the "html" default.
            int dot = file_name.LastIndexOf('.');
            if (dot >= 0)
            {
                extension = file_name.Substring(dot+1); // skip the dot itself.
                file_name = file_name.Substring(0, dot);     // don't include the dot itself;
            }

            // With subdirectories enabled, the execution UID is left out of the name; otherwise a
            // non-empty UID such as "7" turns "overview.htm" into "overview.7.htm".
            if (CommandKernel.OverviewSubdirs)
            {
                file_name = string.Format("{0}.{1}", file_name, extension);
            }
            else
            if (CommandKernel.ExecutionUID != "")
            {
                file_name = string.Format("{0}.{1}.{2}", file_name, CommandKernel.ExecutionUID, extension);
            }
            else
            {
                file_name = string.Format("{0}.{1}", file_name, extension);
            }

            // An empty path makes Path.Combine return the bare file name, which GetFullPath then
            // resolves against the current directory.
            if (path != "" && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            string/*!*/ full_name = Path.GetFullPath(Path.Combine(path, file_name));

            // FileMode.Create truncates an existing file to zero length, so a previous report with
            // the same name is replaced.
            FileStream stream = File.Open(
                full_name,
                FileMode.Create,    // overwrite if file exists
                FileAccess.Write,
                FileShare.Write     // otherwise others can't add their own revisions
            );

            StreamWriter/*!*/ writer = new StreamWriter(stream);

            writer.WriteLine("<html>");
            writer.WriteLine("<head>");
            writer.WriteLine(" <title>mcengtest overview</title>");
            writer.WriteLine(" <style language=\"css\" content=\"text/css\"><!--");
            // The row classes tally0 and tally1 give alternating bands of rows, and the *_filename
            // classes colour the first cell of a script row by its outcome.
            writer.WriteLine(@"

   /* Position independent, mostly used with span */

   .tests_passed { color: green; }
   .tests_failed { color: red; }

   .subtotal, 
   .total     { font-weight: bold; }

   /* General settings */
   
   table,tr,th { border: 1pt solid black; }

   /* Headings */

   th.totals       { font-style: italic; font-weight: normal; background: white;   color: black; vertical-align: top;    text-align: right; padding-right: 0.25in;   }
   th.name_heading { font-style: italic; font-weight: bold;   background: #dddddd; color: black; vertical-align: bottom; text-align: left;  padding-left: 4pt; padding-bottom: 4pt;  }
   th.required     { color: blue; }
   th.optional     { color: gray; }
   th.req_total    { color: white; background: blue;  }
   th.opt_total    { color: white; background: gray;  }
   th.all_total    { color: white; background: black; }

   th.req_total a { color: white; text-decoration: none; }
   th.opt_total a { color: white; text-decoration: none; }
   th.all_total a { color: white; text-decoration: none; }

   th.req_filler { background: blue;  }
   th.opt_filler { background: gray;  }
   th.all_filler { background: black; }

   th.reqerr,  th.opterr,  th.err, 
   th.reqfail, th.optfail, th.fail, 
   th.reqpass, th.optpass, th.pass  { min-width: 3em; text-align: center; }

   th.opterr, th.optfail, th.optpass { color: black; } /* Err, Fail, Pass headings (optional) */
   th.reqerr, th.reqfail, th.reqpass { color: blue;  } /* Err, Fail, Pass headings (required) */
 
   /* Data cells, some taken from containing rows. */

   tr.total_tally td { border-top: 1pt solid black; font-family: courier new,courier,monospace,fixed; }
   tr.tally       td { font-family: courier new,courier,monospace,fixed; }
   tr.tally0      td { font-family: courier new,courier,monospace,fixed; }
   tr.tally1      td { font-family: courier new,courier,monospace,fixed; background: #eeeeee; } /* lighter gray */

   td.reqerr,  td.opterr,  td.err   { background: #ffeeee; text-align: right; min-width: 3em; padding-left: 3pt; padding-right: 3pt; }
   td.reqfail, td.optfail, td.fail  { background: #ffeeee; text-align: right; min-width: 3em; padding-left: 3pt; padding-right: 3pt; }
   td.reqpass, td.optpass, td.pass  { background: #eeffee; text-align: right; min-width: 3em; padding-left: 3pt; padding-right: 3pt; }

   tr.tally1 td.reqerr,  tr.tally1 td.opterr,  tr.tally1 td.err  { background: #eedddd; } /* darker pink  */
   tr.tally1 td.reqfail, tr.tally1 td.optfail, tr.tally1 td.fail { background: #eedddd; } /* darker pink  */
   tr.tally1 td.reqpass, tr.tally1 td.optpass, tr.tally1 td.pass { background: #ddeedd; } /* darker green */

   tr.tally0 td.disabled_passed_filename, 
   tr.tally0 td.disabled_failed_filename   { background: #e8c4ac; } /* light red         */
   tr.tally0 td.passed_filename            { background: #a7efa3; } /* lighter green     */
   tr.tally0 td.hurried_filename           { background: #ecedda; } /* lighter goldenrod */
   tr.tally0 td.failed_req_filename        { background: #ffdddd; } /* light pink        */
   tr.tally0 td.failed_opt_filename        { background: #f5e3f3; } /* very light rose   */

   tr.tally1 td.disabled_passed_filename, 
   tr.tally1 td.disabled_failed_filename   { background: #e8c4ac; } /* light red        */
   tr.tally1 td.passed_filename            { background: #95d692; } /* darker green     */
   tr.tally1 td.hurried_filename           { background: #ecedca; } /* darker goldenrod */
   tr.tally1 td.failed_req_filename        { background: #ffdddd; } /* light pink       */
   tr.tally1 td.failed_opt_filename        { background: #f5e3f3; } /* very light rose  */

   tr.tally0c td.disabled_passed_filename, 
   tr.tally0c td.disabled_failed_filename   { background: #e8c4ac; } /* light red         */
   tr.tally0c td.passed_filename            { background: #a7efa3; } /* lighter green     */
   tr.tally0c td.hurried_filename           { background: #e1d2b7; } /* lighter tan       */
   tr.tally0c td.failed_req_filename        { background: #ffdddd; } /* light pink        */
   tr.tally0c td.failed_opt_filename        { background: #dddddd; } /* darker gray       */

   tr.tally1c td.disabled_passed_filename, 
   tr.tally1c td.disabled_failed_filename   { background: #e8c4ac; } /* light red        */
   tr.tally1c td.passed_filename            { background: #95d692; } /* darker green     */
   tr.tally1c td.hurried_filename           { background: #c8baa2; } /* darker tan       */
   tr.tally1c td.failed_req_filename        { background: #ffdddd; } /* light pink       */
   tr.tally1c td.failed_opt_filename        { background: #dddddd; } /* darker gray      */

   tr.tally0b td.disabled_passed_filename, 
   tr.tally0b td.disabled_failed_filename   { background: #e8c4ac; } /* light red         */
   tr.tally0b td.passed_filename            { background: #98d926; } /* lighter green     */
   tr.tally0b td.hurried_filename           { background: #d6c623; } /* lighter mustard   */
   tr.tally0b td.failed_req_filename        { background: #ffdddd; } /* light pink        */
   tr.tally0b td.failed_opt_filename        { background: #dddddd; } /* darker gray       */

   tr.tally1b td.disabled_passed_filename, 
   tr.tally1b td.disabled_failed_filename   { background: #e8c4ac; } /* light red        */
   tr.tally1b td.passed_filename            { background: #8ac623; } /* darker green     */
   tr.tally1b td.hurried_filename           { background: #c8ba21; } /* darker mustard   */
   tr.tally1b td.failed_req_filename        { background: #ffdddd; } /* light pink       */
   tr.tally1b td.failed_opt_filename        { background: #dddddd; } /* darker gray      */

   tr.tally0a td.disabled_passed_filename, 
   tr.tally0a td.disabled_failed_filename   { background: #e8c4ac; } /* light red         */
   tr.tally0a td.passed_filename            { background: #ddffdd; } /* lighter green     */
   tr.tally0a td.hurried_filename           { background: #bff0dd; } /* lighter sea green */
   tr.tally0a td.failed_req_filename        { background: #ffdddd; } /* light pink        */
   tr.tally0a td.failed_opt_filename        { background: #dddddd; } /* darker gray       */

   tr.tally1a td.disabled_passed_filename, 
   tr.tally1a td.disabled_failed_filename   { background: #e8c4ac; } /* light red        */
   tr.tally1a td.passed_filename            { background: #cceecc; } /* darker green     */
   tr.tally1a td.hurried_filename           { background: #9ee9cb; } /* darker sea green */
   tr.tally1a td.failed_req_filename        { background: #ffdddd; } /* light pink       */
   tr.tally1a td.failed_opt_filename        { background: #dddddd; } /* darker gray      */


   tr td.filename, 
   tr td.disabled_passed_filename,
   tr td.disabled_failed_filename, 
   tr td.passed_filename, 
   tr td.hurried_filename,
   tr td.failed_req_filename, 
   tr td.failed_opt_filename       { padding-left: 0.30in; text-indent: -0.25in; padding-right: 4pt; padding-bottom: 2pt; padding-top: 2pt; }

   td.opterr, td.optfail, td.optpass { color: black; } /* Err, Fail, Pass data (optional) */
   td.reqerr, td.reqfail, td.reqpass { color: blue;  } /* Err, Fail, Pass data (required) */

   /* Anchors */

   a.disabled_passed { color: black;   }
   a.disabled_failed { color: #aa0000; } /* dark red */

   td.disabled_passed_filename  a { color: black;  }
   td.disabled_failed_filename  a { color: #aa0000; } /* dark red */
   td.passed_filename           a { color: green;   }
   td.hurried_filename          a { color: black;   }
   td.failed_req_filename       a { color: red;     }
   td.failed_opt_filename       a { color: black;   }
   
   /* Metadata */

   table.metatable { margin-top: 0.25in; margin-bottom: 0.25in; }
   th.metatitle { background: #dddddd; padding: 6pt; font-size: 14pt; }
   th.metahead  { background: #ddddbb; padding: 6pt; color: black; border: 1pt solid black; text-align: right; }
   td.metadata  { background: #ffffdd; padding: 6pt; color: black; border: 1pt solid black; }

   /* Special Data */

   table.spectable { margin-top: 0.25in; margin-bottom: 0.25in; }

   th.spectitle    { background: #dddddd; padding: 6pt; font-size: 14pt; }
   th.specsubtitle { background: #eeeeee; padding: 6pt; font-size: 14pt; }
   th.spechead     { background: #ddddbb; padding: 6pt; border: 1pt solid black; color: black; text-align: right; }
   td.specdata     { background: #ffffdd; padding: 6pt; border: 1pt solid black; color: black; }
   td.specfile     { background: #ddddff; border: 1pt solid black; padding-left: 0.30in; text-indent: -0.25in; padding-right: 4pt; font-family: courier new,courier,monospace,fixed; }

   td.specerr, 
   td.specfail, 
   td.specpass     { border: 1pt solid black; padding: 6pt; color: black; text-align: right; font-family: courier new,courier,monospace,fixed; }

   th.spectitle a,
   th.specsubtitle a,
   th.spechead a      { color: black; text-decoration: none; }

   td.specerr  { background: #ffeeee; } /* pinkish  */
   td.specfail { background: #ffeeee; } /* pinkish  */
   td.specpass { background: #eeffee; } /* greenish */

   /* Footnotes */

   td.footnote_def      { background: #ffffdd; padding: 4pt; }

   ");
            writer.WriteLine("   -->");
            writer.WriteLine(" </style>");
            writer.WriteLine("</head>");
            writer.WriteLine("<body>");


            // General success at a glance
            //
            bool passed_all = !m_Statistics.Crashed && (req_tests.CommandsFailed + req_tests.AssertionsFailed == 0);
            
            // Only required failures and a crash affect this verdict; failures in optional
            // statuses still print PASSED.
            writer.WriteLine("<h1>IEngine {0} test results: <span class=\"{1}\">{2}</span></h1>", version, passed_all ? "tests_passed" : "tests_failed", passed_all ? "PASSED" : "FAILED");

            // Show Report contents
            //

            bool bHaveReport = true;

            // With no scripts, the summary and disabled tables are skipped, but the metadata table
            // is still written below.
            if (m_Statistics.TestScripts.Count == 0) {
                writer.WriteLine("<p>No test scripts.</p>");
                bHaveReport = false;
            }

            // Super-serious crash or otherwise early termination
            //

            if (m_Statistics.Crashed) {
                // This banner is written in addition to the table; passed_all is already false
                // when Crashed is set.
                writer.WriteLine("<table style=\"width: 5.0in; margin: 0.5in; border: 3pt solid red; \"><tr><td style=\"font-size: 14pt; font-weight: bold; color: red; background: #ffdddd; \">");
                writer.WriteLine("<p>A serious problem ocurred that stopped testing prematurely, so this report may be incomplete, ill-formed, or otherwise misleading.</p>");
                writer.WriteLine("</td></tr></table>");
            }


            // Summary Table, One Row per script
            //

            if (bHaveReport)
            {
                writer.WriteLine("<table style=\"border: 1pt solid black;\">");

                // Headings
                writer.WriteLine(" <tr>");
                // The rowspan of 3 covers the group heading row, the status-name row and the
                // Err/Fail/Pass label row.
                writer.WriteLine("  <th class=\"name_heading\" rowspan=\"3\">TEST NAME</th>");

                // bFootnote is true only here, so the hurrying footnote reference appears in the
                // top header and not in the subtotal header.
                ShowScriptRequiredOptional(writer, true, 1, has_required, req_status_names, has_optional, opt_status_names);
                
                writer.WriteLine(" </tr>");

                // Category headings
                writer.WriteLine(" <tr>");
                ShowScriptTableCategories(writer, req_status_names, req_status_values, req_tests, opt_status_names, opt_status_values, opt_tests);
                writer.WriteLine(" </tr>");

                // Categories broken down further
                writer.WriteLine(" <tr class=\"tally\">");
                // Both calls together write one Err/Fail/Pass trio per status column, required
                // trios first, matching the data cells below.
                ShowCategoryBreakdownLabels(writer, "req", req_status_values.Count);
                ShowCategoryBreakdownLabels(writer, "opt", opt_status_values.Count);
                writer.WriteLine(" </tr>");

                // One row per script
                int row_number = 0;
                int all_status_count = all_status_values.Count;
                int req_status_count = req_status_values.Count;

                foreach (TestScript/*!*/ script in m_Statistics.TestScripts)
                {
                    // Integer division pairs the rows before taking the parity: rows 0 and 1 get
                    // tally0, rows 2 and 3 get tally1, rows 4 and 5 get tally0 again.
                    writer.WriteLine(" <tr class=\"tally{0}\">", row_number++ / 2 % 2);

                    // IndexOf returns -1 when the script's status has no column (a script with all
                    // counts zero), so no column matches and every cell shows "-".
                    int status_index = all_status_values.IndexOf(script.DocumentStatus);
                    bool required    = req_status_values.IndexOf(script.DocumentStatus) >= 0;
     
                    // Hurried wins over everything, then disabled (split by pass or fail), then
                    // passed; only a failing, enabled, unhurried script is coloured by whether its
                    // status is required.
                    string css_class =
                          script.Hurried
                        ? "hurried_filename"
                        : script.Disabled
                          ? ( script.Passed ? "disabled_passed_filename" : "disabled_failed_filename" )
                          : ( script.Passed ? "passed_filename"          : ( required ?  "failed_req_filename" : "failed_opt_filename" )  );

                    // The link target comes from CommandKernel.ToVirtualFilename, and the visible
                    // text is the base name without extension, with line breaks inserted.
                    writer.WriteLine("  <td class=\"{0}\"><a href=\"{1}\">{2}</a></td>", css_class, CommandKernel.ToVirtualFilename(script.FileName), PrettyTestFile(script.FileName));
                
                    // Each status column gets its own trio of cells, but only the column for the
                    // script's status shows its numbers; the others receive 0, which prints as
                    // "-".
                    for (int status_num = 0; status_num < all_status_count; status_num++) {
                        writer.WriteLine("  <td class=\"{0}err\">{1}</td><td class=\"{2}fail\">{3}</td><td class=\"{4}pass\">{5}</td>",
                            status_num < req_status_count ? "req"  : "opt",
                            intOrHyphen(status_num == status_index ? script.CommandsFailed   : 0),
                            status_num < req_status_count ? "req"  : "opt",
                            intOrHyphen(status_num == status_index ? script.AssertionsFailed : 0),
                            status_num < req_status_count ? "req"  : "opt",
                            intOrHyphen(status_num == status_index ? script.AssertionsPassed : 0)
                        );
                    }

                    writer.WriteLine(" </tr>");
                }


                // Categories broken down further
                writer.WriteLine(" <tr class=\"total_tally\">");
                // Nine rows are three leading rows (values, labels, status names), three subtotal
                // rows and three grand-total rows; the grand-total rows are only written when
                // has_both is true.
                writer.WriteLine("  <th class=\"totals\" rowspan=\"{0}\">TOTALS</td>", has_both ? 9 : 7);
                // This row holds the per-status totals, one trio per status column in the same
                // order as the script rows above.
                ShowCategoryBreakdownValues(writer, req_status_values, opt_status_values);
                writer.WriteLine(" </tr>");

                // Category headings
                writer.WriteLine(" <tr class=\"tally\">");
                ShowCategoryBreakdownLabels(writer, "req", req_status_values.Count);
                ShowCategoryBreakdownLabels(writer, "opt", opt_status_values.Count);
                writer.WriteLine(" </tr>");

                writer.WriteLine(" <tr>");
                ShowScriptTableCategories(writer, req_status_names, req_status_values, req_tests, opt_status_names, opt_status_values, opt_tests);
                writer.WriteLine(" </tr>");

                // Writes three more rows: group headings, Err/Fail/Pass labels and the subtotal
                // values for each group that has statuses.
                ShowScriptTableSubTotals(writer, has_required, req_status_names, req_tests, has_optional, opt_status_names, opt_tests);
                
                if (has_both)
                {
                    ShowScriptTableGrandTotal(writer, req_status_names, req_tests, opt_status_names, opt_tests);    
                }

                if (m_Statistics.HurryingSeen)
                {
                    writer.WriteLine("<tr>");
                    // The footnote cell spans the name column plus three columns per status, so
                    // with 4 statuses it spans 13 columns.
                    writer.WriteLine(" <td class=\"footnote_def\" colspan=\"{0}\">", all_status_names.Count * 3 + 1);
                    // The "hurrying" footnote looked up here is the one built while the top header
                    // row was written by ShowScriptRequiredOptional.
                    writer.WriteLine("  {0}", Footnote.LookupFootnote("hurrying").Def);
                    writer.WriteLine(" </td>");
                    writer.WriteLine("</tr>");
                }

                writer.WriteLine("</table>");
            }


            // Metadata is written whether or not any scripts ran.
            ShowTestMetaData(writer, version, CommandKernel.ExecutionTimeString);

            if (bHaveReport)
            {
              ShowDisabledFiles(writer, disabled_scripts);
            }


            // HTML Closer
            //
            writer.WriteLine("</body>");
            writer.WriteLine("</html>");

            // Closing the writer also closes the FileStream under it and flushes what remains, so
            // the console message below follows a complete file.
            writer.Close();

            console.WriteLine("Overview written to {0}.", full_name);
        }

        /// <summary>
        /// Joins the strings with commas, with an optional space after each comma, and returns an
        /// empty string for an empty list.
        /// </summary>
        private string StringList([NotNull] List<string> strings, bool bSpaced)
        {
            StringBuilder builder = new StringBuilder();

            string sep = bSpaced ? ", " : ",";

            foreach (string/*!*/ s in strings)
            {
                // Each item gets the separator in front of it, so ["a", "b"] spaced builds ", a,
                // b".
                builder.AppendFormat("{0}{1}", sep, s);
            }

            // An empty list leaves the builder empty, shorter than the separator, and the
            // substring below would fail on it.
            if (builder.Length < sep.Length)
            {
                return "";
            }

            // Drops the leading separator, turning ", a, b" into "a, b".
            return builder.ToString(sep.Length, builder.Length-sep.Length);
        }

        /// <summary>
        /// Keeps only the file name part of the path; BreakFilenameForHTML then also drops the
        /// extension and inserts break tags.
        /// </summary>
        private string PrettyTestFile([NotNull] string/*!*/ filename)
        {
            return BreakFilenameForHTML(Path.GetFileName(filename));
        }

        /// <summary>
        /// Writes a seven-column table listing each disabled script, with its disabling details and
        /// its counts; nothing is written when the list is empty.
        /// </summary>
        private void ShowDisabledFiles([NotNull] StreamWriter/*!*/ writer, [NotNull] List<TestScript>/*!*/ disabledScripts)
        {
            // New sub-table within tr td
            if (disabledScripts.Count > 0)
            {
                // The footnote is marked visible only when the disabled-script action is Optional.
                bool is_optional = CommandKernel.DisabledScriptAction == Engine.Command.IgnorableActionName.Optional;

                Footnote/*!*/ ask_optional = new Footnote("disabledOptional", is_optional, "Treated as Optional because DisabledAction was Optional.");

                writer.WriteLine(@"<table class=""spectable"">");
                // The title reads "Disabled Script" for exactly one script and "Disabled Scripts"
                // otherwise, followed by the footnote reference.
                writer.WriteLine(@"<tr><th colspan=""7"" class=""spectitle"">Disabled Script{0}{1}</th></tr>",
                    disabledScripts.Count == 1 ? "" : "s",
                    ask_optional.Ref
                );
                writer.WriteLine(@"<tr>");
                writer.WriteLine(@" <th class=""specsubtitle"">Script</th>");
                writer.WriteLine(@" <th class=""specsubtitle"">Disabled How</th>");
                writer.WriteLine(@" <th class=""specsubtitle"">Reason Disabled</th>");
                writer.WriteLine(@" <th class=""specsubtitle"">Tags To Enable</th>");
                writer.WriteLine(@" <th class=""specsubtitle"">Err</th>");
                writer.WriteLine(@" <th class=""specsubtitle"">Fail</th>");
                writer.WriteLine(@" <th class=""specsubtitle"">Pass</th>");
                writer.WriteLine(@"</tr>");

                foreach (TestScript/*!*/ script in disabledScripts)
                {
                    writer.WriteLine(@" <tr>");
                    // Disabled scripts are coloured by pass or fail through the anchor classes
                    // defined in the stylesheet.
                    writer.WriteLine(@"  <td class=""specfile""><a class=""{0}"" href=""{1}"">{2}</a></td>", script.Passed ? "disabled_passed" : "disabled_failed", CommandKernel.ToVirtualFilename(script.FileName), PrettyTestFile(script.FileName));
                    writer.WriteLine(@"  <td class=""specdata"">{0}</td>", Misc.StringUtils.Capitalize(script.DisabledKind));
                    writer.WriteLine(@"  <td class=""specdata"">{0}</td>", Misc.StringUtils.Capitalize(script.DisabledReason));
                    // The tags are joined as "a, b" by StringList; an empty tag list gives an
                    // empty cell.
                    writer.WriteLine(@"  <td class=""specdata"">{0}</td>", StringList(script.DisabledTags, true));
                    writer.WriteLine(@"  <td class=""specerr"">{0}</td>", intOrHyphen(script.CommandsFailed));
                    writer.WriteLine(@"  <td class=""specfail"">{0}</td>", intOrHyphen(script.AssertionsFailed));
                    writer.WriteLine(@"  <td class=""specpass"">{0}</td>", intOrHyphen(script.AssertionsPassed));
                    writer.WriteLine(@" </tr>");
                }

                // The definition row is written only when the reference was shown in the title.
                if (ask_optional.Visible)
                {
                    writer.WriteLine(@"<tr><td class=""footnote_def"" colspan=""3"">{0} </td></tr>", ask_optional.Def);
                }

                writer.WriteLine(@"</table>");
            }
        }

        /// <summary>
        /// Writes a two-column table of run details: the version, the required-test level, the run
        /// time, and the host, user, architecture, OS and launch details.
        /// </summary>
        private void ShowTestMetaData(StreamWriter/*!*/ writer, string/*!*/ version, string/*!*/ sPrettyTime)
        {
            writer.WriteLine(@"<table class=""metatable"">");
            writer.WriteLine(@"<tr><th colspan=""2"" class=""metatitle"">Test Metadata</th></tr>");
            writer.WriteLine(@"<tr><th class=""metahead"">IEngine</th>       <td class=""metadata"">{0}</td></tr>", version);
            // The "Required Tests" row shows VirtualEditor.DefaultLevel.
            writer.WriteLine(@"<tr><th class=""metahead"">Required Tests</th><td class=""metadata"">{0}</td></tr>", Engine.Command.VirtualEditor.DefaultLevel);
            writer.WriteLine(@"<tr><th class=""metahead"">Date</th>          <td class=""metadata"">{0}</td></tr>", sPrettyTime);
            writer.WriteLine(@"<tr><th class=""metahead"">Host</th>          <td class=""metadata""><tt>{0}</tt></td></tr>", Command.CommandUtils.ComputerHostName);
            writer.WriteLine(@"<tr><th class=""metahead"">User</th>          <td class=""metadata""><tt>{0}</tt></td></tr>", Command.CommandUtils.ComputerUserName);
            writer.WriteLine(@"<tr><th class=""metahead"">Architecture</th>  <td class=""metadata""><tt>{0}</tt></td></tr>", Command.CommandUtils.ProcessorArchitecture);
            writer.WriteLine(@"<tr><th class=""metahead"">OS Version</th>    <td class=""metadata"">{0}</td></tr>", Command.CommandUtils.OperatingSystemVersionName);
            writer.WriteLine(@"<tr><th class=""metahead"">OS Addressing</th> <td class=""metadata"">{0}</td></tr>", Command.CommandUtils.OperatingSystemAddressType);
            writer.WriteLine(@"<tr><th class=""metahead"">Launched As</th>   <td class=""metadata"">{0}</td></tr>", Command.CommandUtils.OperatingSystemProcessType);
            // The process's current directory at the time the report is written.
            writer.WriteLine(@"<tr><th class=""metahead"">Launched From</th> <td class=""metadata""><tt>{0}</tt></td></tr>", Directory.GetCurrentDirectory());
            writer.WriteLine(@"</table>");
        }
        
        /// <summary>
        /// Writes one Err/Fail/Pass trio of totals per status, required statuses first, each read
        /// through GetStats for that status.
        /// </summary>
        private void ShowCategoryBreakdownValues(
            [NotNull] StreamWriter/*!*/ writer,
            [NotNull] List<Command.DocumentStatusName/*!*/>/*!*/  req_status_values,
            [NotNull] List<Command.DocumentStatusName/*!*/>/*!*/  opt_status_values
        )
        {
            for (int status_num = 0; status_num < req_status_values.Count; status_num++)
	        {
                // Each count goes through intOrHyphen, so a total of zero shows as "-".
                writer.WriteLine("  <td class=\"reqerr\">{0}</td><td class=\"reqfail\">{1}</td><td class=\"reqpass\">{2}</td>",
                        intOrHyphen(GetStats(req_status_values[status_num]).CommandsFailed),
                        intOrHyphen(GetStats(req_status_values[status_num]).AssertionsFailed),
                        intOrHyphen(GetStats(req_status_values[status_num]).AssertionsPassed)
                    );
	        }
            for (int status_num = 0; status_num < opt_status_values.Count; status_num++)
	        {
                writer.WriteLine("  <td class=\"opterr\">{0}</td><td class=\"optfail\">{1}</td><td class=\"optpass\">{2}</td>",
                        intOrHyphen(GetStats(opt_status_values[status_num]).CommandsFailed),
                        intOrHyphen(GetStats(opt_status_values[status_num]).AssertionsFailed),
                        intOrHyphen(GetStats(opt_status_values[status_num]).AssertionsPassed)
                    );
	        }

        }

        /// <summary>
        /// Writes count trios of Err/Fail/Pass headings; the tag prefixes the class names, so "req"
        /// gives reqerr, and an empty tag gives plain err, fail and pass.
        /// </summary>
        private void ShowCategoryBreakdownLabels([NotNull] StreamWriter/*!*/ writer, [NotNull] string/*!*/ tag, int count)
        {
            for (int z = 0; z < count; z++)
            {
                writer.WriteLine("  <th class=\"" + tag + "err\">Err</th><th class=\"" + tag + "fail\">Fail</th><th class=\"" + tag + "pass\">Pass</th>");
            }
        }

        /// <summary>
        /// Writes one heading per status spanning its three columns, required statuses first, so
        /// each heading sits over the trios written by ShowCategoryBreakdownLabels.
        /// </summary>
        private void ShowScriptTableCategories(
            [NotNull] StreamWriter/*!*/ writer,
            [NotNull] List<string>/*!*/ req_status_names,
            [NotNull] List<Command.DocumentStatusName/*!*/>/*!*/  req_status_values,
            [NotNull] CategorizedStatistics/*!*/  req_tests,
            [NotNull] List<string>/*!*/ opt_status_names,
            [NotNull] List<Command.DocumentStatusName/*!*/>/*!*/  opt_status_values,
            [NotNull] CategorizedStatistics/*!*/  opt_tests
        )
        {
            for (int status_num = 0; status_num < req_status_names.Count; status_num++)
            {
                CategorizedStatistics/*!*/ stats = GetStats(req_status_values[status_num]);

                // Only the class and the status name are written; the heading text comes from the
                // names list at the same index as the value.
                writer.WriteLine("  <th class=\"{0}\" colspan=\"3\">{1}</th>", "required", req_status_names[status_num]);
            }
            for (int status_num = 0; status_num < opt_status_names.Count; status_num++)
            {
                CategorizedStatistics/*!*/ stats = GetStats(opt_status_values[status_num]);
                
                writer.WriteLine("  <th class=\"{0}\" colspan=\"3\">{1}</th>", "optional", opt_status_names[status_num]);
            }
        }

        /// <summary>
        /// Writes the "Required" and "Optional" group headings, each spanning three columns, plus a
        /// filler cell that covers the remaining columns of that group for nRows rows.
        /// </summary>
        private void ShowScriptRequiredOptional(
            [NotNull] StreamWriter/*!*/ writer,
            bool bFootnote,
            int nRows,
            bool bShowRequireds,
            [NotNull] List<string>/*!*/ req_status_names,
            bool bShowOptionals,
            [NotNull] List<string>/*!*/ opt_status_names
        )

        {
            // The group heading covers the first status's three columns, so the filler covers the
            // rest: 3 required statuses leave (3 - 1) * 3 = 6 columns, and a single status leaves
            // none.
            int req_handled_spaces = (req_status_names.Count - 1) * 3;
            int opt_handled_spaces = (opt_status_names.Count - 1) * 3;

            string footnote_ref = "";
            // The footnote is built only when it was asked for and hurrying happened; otherwise
            // the reference stays empty.
            if (bFootnote && m_Statistics.HurryingSeen)
            {
                footnote_ref = new Footnote("hurrying", "These tests were &ldquo;hurried,&rdquo; so most optional tests were skipped.").Ref;
            }

            //
            // Required Code
            //
            if (bShowRequireds) {
                // The reference goes on the Required heading only when no Optional heading
                // follows, so it is shown once, on the last group heading.
                writer.WriteLine("  <th class=\"req_total\" colspan=\"3\">Required{0}</th>", bShowOptionals ? "" : footnote_ref);

                if (req_handled_spaces > 0)
                {
                    // The filler's rowspan lets it fill the space to the right of the group's
                    // label and value rows below it.
                    writer.WriteLine("  <th class=\"req_filler\" colspan=\"{0}\" rowspan=\"{1}\">&nbsp;</td>", req_handled_spaces, nRows);
                }
            }

            //
            // Optional Code
            //
            if (bShowOptionals) {
                // When both groups are shown, the footnote reference sits here on the Optional
                // heading.
                writer.WriteLine("  <th class=\"opt_total\" colspan=\"3\">Optional{0}</th>", footnote_ref);
                
                if (opt_handled_spaces > 0)
                {
                    writer.WriteLine("  <th class=\"opt_filler\" colspan=\"{0}\" rowspan=\"{1}\">&nbsp;</td>", opt_handled_spaces, nRows);
                }
            }
        }

        /// <summary>
        /// Writes a single Err/Fail/Pass trio for each group that is shown, sitting under that
        /// group's three-column heading.
        /// </summary>
        private void ShowScriptRequiredOptionalLabels(
            [NotNull] StreamWriter/*!*/ writer,
            bool bShowRequireds,
            [NotNull] List<string>/*!*/ req_status_names,
            bool bShowOptionals,
            [NotNull] List<string>/*!*/ opt_status_names
        )
        {
            if (bShowRequireds)
            {
                ShowCategoryBreakdownLabels(writer, "req", 1);
            }

            if (bShowOptionals)
            {
                ShowCategoryBreakdownLabels(writer, "opt", 1);
            }
        }

        /// <summary>
        /// Adds three rows to the summary table: the group headings with fillers, the Err/Fail/Pass
        /// labels, and one subtotal per group.
        /// </summary>
        private void ShowScriptTableSubTotals(
            [NotNull] StreamWriter/*!*/ writer,
            bool bShowRequireds,
            [NotNull] List<string>/*!*/ req_status_names,
            [NotNull] CategorizedStatistics/*!*/  req_tests,
            bool bShowOptionals,
            [NotNull] List<string>/*!*/ opt_status_names,
            [NotNull] CategorizedStatistics/*!*/  opt_tests
        )
        {
            //
            // Subtotals by filetype or status group
            //

            //
            // 1. Shared Header With Footnote
            //
            writer.WriteLine(" <tr>");

            // nRows of 3 stretches each filler over this heading row and the two rows that follow.
            ShowScriptRequiredOptional(writer, false, 3, bShowRequireds, req_status_names, bShowOptionals, opt_status_names);

            writer.WriteLine(" </tr>");

            // 2. Labels for each per-status breakdown
            //
            writer.WriteLine(" <tr>");

            // These labels fill only the first three columns of each group; the fillers from the
            // row above cover the rest.
            ShowScriptRequiredOptionalLabels(writer, bShowRequireds, req_status_names, bShowOptionals, opt_status_names);

            writer.WriteLine(" </tr>");

            // 3. Subtotal values
            //
            writer.WriteLine(" <tr class=\"tally\">");

            if (bShowRequireds) {
                // The required subtotals read the Required* sums of req_tests.
                writer.WriteLine("  <td class=\"reqerr\" ><span class=\"subtotal\">{0}</span></td>", intOrHyphen(req_tests.RequiredCommandsFailed));
                writer.WriteLine("  <td class=\"reqfail\"><span class=\"subtotal\">{0}</span></td>", intOrHyphen(req_tests.RequiredAssertionsFailed));
                writer.WriteLine("  <td class=\"reqpass\"><span class=\"subtotal\">{0}</span></td>", intOrHyphen(req_tests.RequiredAssertionsPassed));
            }

            if (bShowOptionals) {
                // The optional subtotals read the Optional* sums of opt_tests.
                writer.WriteLine("  <td class=\"opterr\" ><span class=\"subtotal\">{0}</span></td>", intOrHyphen(opt_tests.OptionalCommandsFailed));
                writer.WriteLine("  <td class=\"optfail\"><span class=\"subtotal\">{0}</span></td>", intOrHyphen(opt_tests.OptionalAssertionsFailed));
                writer.WriteLine("  <td class=\"optpass\"><span class=\"subtotal\">{0}</span></td>", intOrHyphen(opt_tests.OptionalAssertionsPassed));
            }

            writer.WriteLine(" </tr>");
        }

        /// <summary>
        /// Writes three rows with a single Err/Fail/Pass total across both groups; ShowOverview
        /// calls this only when both groups have statuses.
        /// </summary>
        private void ShowScriptTableGrandTotal(
            [NotNull] StreamWriter/*!*/ writer,
            [NotNull] List<string>/*!*/ req_status_names,
            [NotNull] CategorizedStatistics/*!*/  req_tests,
            [NotNull] List<string>/*!*/ opt_status_names,
            [NotNull] CategorizedStatistics/*!*/  opt_tests
        )
       {
            int grand_status_count = req_status_names.Count + opt_status_names.Count;
            // As for the group headings, the total covers three columns, and a filler spans the
            // rest: 2 required and 1 optional status give (3 - 1) * 3 = 6 filler columns.
            int grand_handled_spaces = (grand_status_count - 1) *3;

            writer.WriteLine(" <tr>");
            writer.WriteLine("  <th class=\"all_total\" colspan=\"3\">Grand Total</td>");
            if (grand_handled_spaces > 0)
            {
                writer.WriteLine("  <th class=\"all_filler\" colspan=\"{0}\" rowspan=\"3\">&nbsp;</td>", grand_handled_spaces);
            }
            writer.WriteLine(" </tr>");

            writer.WriteLine(" <tr class=\"tally\">");
            // The empty tag yields the plain err, fail and pass heading classes.
            ShowCategoryBreakdownLabels(writer, "", 1);
            writer.WriteLine(" </tr>");

            writer.WriteLine(" <tr class=\"tally\">");
            // Each grand total is the plain sum of the required and optional group totals.
            writer.WriteLine("  <td class=\"err\" ><span class=\"total\">{0}</span></td>", intOrHyphen(req_tests.CommandsFailed       + opt_tests.CommandsFailed));
            writer.WriteLine("  <td class=\"fail\"><span class=\"total\">{0}</span></td>", intOrHyphen(req_tests.AssertionsFailed     + opt_tests.AssertionsFailed));
            writer.WriteLine("  <td class=\"pass\"><span class=\"total\">{0}</span></td>", intOrHyphen(req_tests.AssertionsPassed     + opt_tests.AssertionsPassed));
            writer.WriteLine(" </tr>");
        }

        /// <summary>
        /// Zero prints as "-" so that empty cells stand out from real counts; any other value,
        /// negative included, prints as its number.
        /// </summary>
        private string intOrHyphen(int n)
        {
            if (n == 0)
            {
                return "-";
            }
            else
            {
                return n.ToString();
            }
        }

        /// <summary>
        /// Cuts the file name without its extension into pieces and ends every piece with a "&lt;br
        /// /&gt;" tag, the last piece included.
        /// </summary>
        private string BreakFilenameForHTML(string filename)
        {
            StringBuilder target = new StringBuilder();
            Stack<int> breaks = new Stack<int>();
            // The extension is removed before measuring, so only the base name decides where
            // breaks go.
            string source = Path.GetFileNameWithoutExtension(filename);

            int n = source.Length;

            // Break positions are found from the end backwards and pushed onto the stack, so
            // popping returns them in ascending order; a length-70 name pushes 70, 45 and 20, then
            // stops when FindFilenameBreakForHTML returns 0.
            while (n > 0)
            {
                breaks.Push(n);

                n = FindFilenameBreakForHTML(source, n);
            }

            // The length-70 example appends characters 0 to 20, 20 to 45 and 45 to 70, each
            // followed by "<br />"; a name shorter than 40 characters is one piece plus one tag.
            int pos = 0;
            while (breaks.Count > 0)
            {
                int nNewPos = breaks.Pop();

                target.Append(source.Substring(pos, nNewPos - pos));
                target.Append("<br />");

                pos = nNewPos;
            }

            // The last position popped is the full length, so this appends an empty string, except
            // for an empty name, which pushed nothing and returns "".
            target.Append(source.Substring(pos, source.Length - pos));

            string output = target.ToString();
            return output;
        }

        /// <summary>
        /// Returns the position of the next break before pos, or 0 when no further break is wanted.
        /// </summary>
        private int FindFilenameBreakForHTML(string filename, int pos)
        {
            // If smaller than threshold, no need for <BR>
            if (pos < FilenameBreakMaxThreshold) {
                // A remaining length under 40 stays whole; returning 0 ends the loop in
                // BreakFilenameForHTML.
                return 0;
            }

            // Otherwise, work backwards one segment.
            //
            pos -= (int)Math.Floor((FilenameBreakMinThreshold + FilenameBreakMaxThreshold)/2.0);

            // After stepping back 25 characters, a position under 10 would leave a very short
            // leading piece, so no break is made: pos 34 is under 40 and stops, while pos 40 steps
            // back to 15 and keeps it.
            if (pos < FilenameBreakMinThreshold) {
                return 0;
            }

            return pos;
        }

    }

}
