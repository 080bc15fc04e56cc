using System;
using System.Text;
using System.Collections.Generic;
using System.Collections;

namespace Engine.Misc
{
    // ============================================================================
    // Basic XML utilities -- operating on XML strings rather than structured data.

    /// <summary>
    /// A grab-bag of utility functions dealing with XML.
    /// No actual parser - just string operations.
    /// </summary>
    public class XmlUtils
    {
        private static bool s_Debug = false;

        private static string s_WhitepaceChars = " \t\x000C\n\r";       // Not including vertical tab \x000B as per XML spec.
        private static string s_TagBreakChars = " \t\x000C\n\r\"'/>";   // XML whitespace and other chars legal in tags.

        private static char s_OpenAngle   = '<';
        private static char s_CloseAngle  = '>';
        private static char s_DoubleQuote = '"';
        private static char s_SingleQuote = '\'';
        private static char s_Slash     = '/';
        private static char s_Excl      = '!';
        private static char s_Hyphen    = '-';
        private static char s_CloseBracket = ']';
        private static char s_EqualSign    = '=';

        private static string s_xmlns        = "xmlns";

        protected static bool s_TightenXmlnsAttributes = true;

        /// <summary>
        /// Indicate a syntax problem.
        /// </summary>
        public static void BadSyntax(string str, int pos, string msg)
        {
            string msgout = string.Format("bad_syntax\t{0}\tpos={1}\ttext={2}",
                                          msg, pos, str);
            throw new Exception(msgout);
        }

        /// <overloads>Indicate a syntax problem.</overloads>
        private static void BadSyntax(string str, int pos, string fmt, Object obj0)
        {
            BadSyntax(str, pos, String.Format(fmt, obj0));
        }

        /// <overloads>Indicate a syntax problem.</overloads>
        private static void BadSyntax(string str, int pos, string fmt, Object obj0,
                                      Object obj1)
        {
            BadSyntax(str, pos, String.Format(fmt, obj0, obj1));
        }

        /// <overloads>Indicate a syntax problem.</overloads>
        private static void BadSyntax(string str, int pos, string fmt, Object obj0,
                                      Object obj1, Object obj2)
        {
            BadSyntax(str, pos, String.Format(fmt, obj0, obj1, obj2));
        }

        private static void Dbg(string str)
        {
            if (s_Debug)
            {
                Console.WriteLine(str);
            }
        }

        private static void Dbg(string fmt, Object obj0)
        {
            Dbg(string.Format(fmt, obj0));
        }

        private static void Dbg(string fmt, Object obj0, Object obj1)
        {
            Dbg(string.Format(fmt, obj0, obj1));
        }

        private static void Dbg(string fmt, Object obj0, Object obj1, Object obj2)
        {
            Dbg(string.Format(fmt, obj0, obj1, obj2));
        }

        /// <summary>
        /// See if we are looking at the specified text.
        /// </summary>
        /// <param name="str">String to scan.</param>
        /// <param name="scanPos">Where to look.</param>
        /// <param name="text">What text to look for at that location.</param>
        /// <returns>true if we are looking at that text there.</returns>
        public static bool LookingAtText(string str, int scanPos, string text)
        {
            int pos = scanPos;

            foreach (char ch in text)
            {
                if (( pos >= str.Length ) || ( ! str[pos].Equals(ch) ))
                {
                    return false;
                }

                ++pos;
            }

            return true;
        }

        /// <summary>
        /// Require the next characters to match the specified text.
        /// </summary>
        /// <param name="str">String to scan.</param>
        /// <param name="scanPos">Current scan position.</param>
        /// <param name="text">What text we require at that location.</param>
        /// <returns>true if we found the text there.</returns>
        public static bool RequireText(string str, ref int scanPos, string text)
        {
            if (!LookingAtText(str, scanPos, text))
            {
                Dbg("RequireText \"{0}\" failing @ {1} in {2}", text, scanPos, str);
                return false;
            }

            scanPos += text.Length;
            return true;
        }

        /// <summary>
        /// Scan to the start of the next XML element in the provided string,
        /// leaving the scan pointer at the start of the element.
        /// </summary>
        /// <param name="str">String to scan.</param>
        /// <param name="startPos">Initial scan position.</param>
        /// <returns>True if we found an element, false if there are none before end of input.</returns>
        public static bool FindElementStart(string str, ref int startPos)
        {
            // The whole XML whitespace set is both what gets skipped and what counts as a barrier,
            // so this finds the first non-whitespace character.
            return FindElementStart(str, ref startPos, s_WhitepaceChars);
        }

        /// <summary>
        /// Characters in whitespace are skipped. A character that is XML whitespace but not in that
        /// set stops the scan: startPos is moved onto it and the result is false. Any other
        /// character ends the scan with startPos on it and a true result. This is not checked to be
        /// '&lt;'.
        /// </summary>
        public static bool FindElementStart(string str, ref int startPos, string whitespace)
        {
            for (int scanPos = startPos;
                 scanPos < str.Length;
                 ++scanPos)
            {
                char ch = str[scanPos];
                int isWS = whitespace.IndexOf(ch);
                Dbg("ch=" + ch + " wspos=" + isWS);
                if (isWS == -1)
                {
                    // This is reached only for characters the caller chose not to skip, so XML
                    // whitespace here is a barrier rather than the start of an element.
                    isWS = s_WhitepaceChars.IndexOf(ch);
                    if (isWS == -1)
                    {
                        startPos = scanPos;
                        Dbg("findElementStart succeeded @ " + scanPos);
                        return true;
                    }
                    else
                    {
                        startPos = scanPos;
                        Dbg("FindElementStart whitespace barrier @ " + scanPos);
                        return false;
                    }
                }
            }

            Dbg("FindElementStart failing");
            return false;
        }

        /// <summary>
        /// Scan to the start of an element, and return the string
        /// that describes that element.
        /// </summary>
        /// <param name="str">String to scan.</param>
        /// <param name="startPos">Scan position to start at.</param>
        /// <param name="endPos">Scan position just after the end of the element.</param>
        /// <returns>True if we found an element, false otherwise.</returns>
        public static bool ScanElement(string str, ref int startPos, out int endPos)
        {
            int scanPos = startPos;
            endPos = startPos;
            if( ! FindElementStart(str, ref scanPos) )
            {
                return false;
            }

            int elmend = scanPos;
            if( ! SkipElement(str, ref elmend) )
            {
                return false;
            }

            startPos = scanPos;
            endPos = elmend;
            return true;
        }

        /// <summary>
        /// Skip the element at the current scan position.
        /// </summary>
        /// <param name="str">String to scan.</param>
        /// <param name="scanPos">Position to scan from.</param>
        /// <returns>true if the next characters form an element.</returns>
        public static bool SkipElement(string str, ref int scanPos)
        {
            if (!FindElementStart(str, ref scanPos))
            {
                return false;
            }

            if (str[scanPos].Equals(s_OpenAngle))
            {
                /* Might be tag, might be bracketed thing, might be PCDATA. */
                string tagname;
                bool isEmpty, isClosing;
                int tagscanpos = scanPos;
                int tagendpos = tagscanpos;

                // ScanTag returns false only for "<!", which is then handled as a comment or CDATA
                // below.
                if (ScanTag(str, ref tagscanpos, out tagendpos, out tagname, out isEmpty, out isClosing))
                {
                    /* It was a tag. */
                    tagscanpos = tagendpos;
                    if (!isEmpty)
                    {
                        if (isClosing)
                        {
                            BadSyntax(str, tagscanpos, "</{0}> seen out of context.", tagname);
                        }

                        // The search begins just after the open tag and stops at the balancing
                        // close tag with the same name.
                        if (!SkipMatchingTag(str, tagname, ref tagendpos))
                        {
                            BadSyntax(str, scanPos, "Unable to find matching tag.");
                        }
                    }
                }
                else
                {
                    /* Not a tag, must be a bracketed element. */
                    if (!SkipBracketedSGML(str, ref tagendpos))
                    {
                        BadSyntax(str, scanPos, "Unable to scan tag.");
                    }
                }

                scanPos = tagendpos;
                return true;
            }
            else
            {
                BadSyntax(str, scanPos, "Bad character where '<' expected.");
                return false;
            }
        }

        /// <summary>
        /// Scan a tag at the given position, returning information about
        /// that tag.
        /// </summary>
        /// <param name="str">String to scan.</param>
        /// <param name="startPos">Position to scan from.</param>
        /// <param name="elementName">Returns name of tag.</param>
        /// <param name="isEmpty">Returns flag to indicate that it is an empty tag.</param>
        /// <param name="isClosing">Returns flag to indicate that it is a close tag.</param>
        /// <returns>true if we have an element, false if not.</returns>
        public static bool ScanTag(string str, ref int startPos, out int endPos,
                                   out string elementName,
                                   out bool isEmpty, out bool isClosing)
        {
            bool seenSlash = false;
            bool seenlclslash = false;
            int scanPos = startPos;
            int scanpos0 = scanPos;
            elementName = null;
            endPos = startPos;
            isEmpty = false;
            isClosing = false;

            /* First char should be < */
            if (scanPos == str.Length || !str[scanPos].Equals(s_OpenAngle))
            {
                BadSyntax(str, startPos, "Tag must start with '<'");
            }
            ++scanPos;

            /* Check for / at start, indicating close tag. */
            if (scanPos == str.Length)
            {
                BadSyntax(str, startPos, "Premature end of stream while reading tag.");
            }
            // A leading '/' marks a close tag. The name scan then starts after it, so "</x>"
            // yields the name "x".
            if (str[scanPos].Equals(s_Slash))
            {
                ++scanPos;
                seenlclslash = true;
            }
            else if (str[scanPos].Equals(s_Excl))
            {
                /* It's an SGML item, not a tag. */
                return false;
            }

            /* Get tag name. */
            int nameend;
            if (!ScanTagName(str, ref scanPos, out nameend))
            {
                BadSyntax(str, startPos, "Missing tag name.");
            }
            // The name never includes the '<' or '/', because ScanTagName has moved scanPos onto
            // the first name character.
            string name = str.Substring(scanPos, nameend - scanPos);

            /* Check for things we okay. */
            endPos = startPos;
            for (; nameend < str.Length; ++nameend)
            {
                char ch = str[nameend];
                // Only a slash immediately before '>' counts. Any other character in between
                // clears seenSlash again.
                if (ch.Equals(s_Slash))
                {
                    seenSlash = true;
                    continue;
                }
                else if (ch.Equals(s_CloseAngle))
                {
                    /* Got a tag. */
                    if (name == null)
                    {
                        BadSyntax(str, startPos, "Missing tag name.");
                    }
                    elementName = name;
                    isEmpty = seenSlash;
                    isClosing = seenlclslash;
                    startPos = scanpos0;
                    endPos = nameend + 1;
                    Dbg("Found tag {0} @ {1}", str.Substring(startPos, endPos - startPos), endPos);
                    return true;
                }
                else
                {
                    seenSlash = false;
                    if (ch.Equals(s_SingleQuote) || ch.Equals(s_DoubleQuote))
                    {
                        // Quoted values are absorbed whole, so '/' inside a value cannot mark the
                        // tag empty. Any '>' inside a value throws.
                        if (!ScanAttributeString(str, ref nameend))
                        {
                            BadSyntax(str, nameend, "Bad string literal.");
                        }
                        // ScanAttributeString leaves the position after the closing quote, and the
                        // loop's ++ would skip one character. Stepping back keeps that character
                        // in the scan. For example, in "<x a='1'/>" the '/' just after the quote
                        // must still be seen.
                        nameend--;
                    }
                }
            }

            BadSyntax(str, startPos, "Missing '>' in tag.");
            return false;
        }

        /// <summary>
        /// Get the name of the element at the start of the passed string, presuming it's a tag.
        /// </summary>
        /// <param name="str">The text to scan.</param>
        /// <param name="startPos">The start of the tag.</param>
        /// <param name="endPos">The end of the name.</param>
        /// <returns>true if we find a tag name, false otherwise.</returns>
        public static bool ScanTagName(string str, ref int startPos, out int endPos)
        {
            int scanpos = startPos;
            /* Skip starting whitespace. Ideally there should be none! */
            for (; scanpos < str.Length; scanpos++)
            {
                // Leading whitespace, quotes, '/' and '>' are all stepped over here, so a stray
                // break character before the name does not end it.
                if (s_TagBreakChars.IndexOf(str[scanpos]) < 0)
                {
                    break;
                }
            }

            /* Scan for end. Another whitespace char signifies an attribute follows.
             * Both / and > signify the end of the name.
             */
            endPos = startPos;
            for (int j = scanpos; j < str.Length; j++)
            {
                if (s_TagBreakChars.IndexOf(str[j]) >= 0)
                {
                    // This compares against the original startPos, so it fires only when no
                    // characters were skipped and the very first character is a break.
                    if (j == startPos)
                    {
                        BadSyntax(str, startPos, "Missing tag name.");
                    }
                    startPos = scanpos;
                    endPos = j;
                    Dbg("ScanTagName win @ {0}", endPos);
                    return true;
                }
            }

            BadSyntax(str, startPos, "No end to tag name.");

            return false;
        }

        /// <summary>
        /// Scan a string used as an attribute value. This absorbs up to the next close quote,
        /// and leaves the scan position just after it.
        /// </summary>
        /// <param name="str">The string to scan.</param>
        /// <param name="scanPos">The scan position to start from.</param>
        /// <returns>True if we found a string, false if we ran off the end.</returns>
        public static bool ScanAttributeString (string str, ref int scanPos)
        {
            Dbg("Scanning attribute string @ {0}", scanPos);
            if (scanPos >= str.Length)
            {
                BadSyntax(str, scanPos, "Scan string at end of file.");
            }

            int scanpos = scanPos;

            /* Should be at the start of a quote. */
            char quotechar = str[scanpos];
            if (!quotechar.Equals(s_SingleQuote) && !quotechar.Equals(s_DoubleQuote))
            {
                BadSyntax(str, scanPos, "Trying to ScanAttributeString on non-String");
            }
            ++scanpos;

            /* Scan until ending quote. */
            for (; scanpos < str.Length; ++scanpos)
            {
                char ch = str[scanpos];
                if (ch.Equals(s_CloseAngle))
                {
                    BadSyntax(str, scanpos, "Found '>' in attribute value. Should be &gt;.");
                    return false;
                }
                else if (ch.Equals(quotechar))
                {
                    scanPos = scanpos + 1;
                    Dbg("ScanAttributeString win @ {0}", scanpos);
                    return true;
                }
            }

            BadSyntax(str, scanPos, "String not closed.");
            return false;
        }

        /// <summary>
        /// Skip to end of matching end-tag, Recursing if we see any other start tags.
        /// Presumes that the initial tag has just been dealt with.
        /// Discards CDATA sections and tags that are not </> balanced, therefore
        /// NOT entirely accurate, but will generally work.
        /// </summary>
        /// <param name="str">String to scan.</param>
        /// <param name="elementName">Name of the element whose end we're looking for.</param>
        /// <param name="scanPos">Position to start at &amp; update.</param>
        /// <returns>True if we found an end-tag, false otherwise.</returns>
        public static bool SkipMatchingTag(string str,
                                           string elementName,
                                           ref int scanPos)
        {
            if (elementName == null || elementName.Length == 0)
            {
                throw new Exception("Matching null tag?");
            }

            // The opening tag has already been consumed, so the count starts at one. Nested
            // same-name open tags raise it and close tags lower it. For example, in
            // "<x>foo<x>bar</x>baz</x>" the inner </x> brings it back to 1 and the outer one to 0.
            int balance = 1;

            for (int i = scanPos; i < str.Length; ++i)
            {
                if (str[i].Equals(s_OpenAngle))
                {
                    /* If we can scan past this tag, fine. If not, we got a < that
                     * wasn't a tag start, interpret it as an "internal error" ;-)
                     */
                    string itemname;
                    int tagscanpos = i,
                        tagendscanpos;
                    bool isempty, isclosing;
                    if (ScanTag(str, ref tagscanpos, out tagendscanpos,
                                out itemname, out isempty, out isclosing))
                    {
                        // Self-closing same-name tags such as <x/> are ignored, so they never
                        // unbalance the count.
                        if (itemname.Equals(elementName) && !isempty)
                        {
                            if (isclosing)
                            {
                                // scanPos moves at every same-name close tag. Only a count below
                                // one ends the search.
                                scanPos = tagendscanpos;
                                balance--;
                                if (balance < 1)
                                {
                                    Dbg("Found " + elementName + " matching tag @ " + tagendscanpos);
                                    return true;
                                }
                            }
                            else
                            {
                                balance++;
                            }
                        }
                    }
                    else if (SkipCDATA(str, ref i)
                             || SkipSgmlComment(str, ref i))
                    {
                        // i now points just past the skipped section. The loop's ++ would step
                        // over one more character, so it is backed up first.
                        i--;
                        continue;
                    }
                    else
                    {
                        BadSyntax(str, scanPos, "Stray <");
                    }
                }
            }

            BadSyntax(str, scanPos, "Can't find </{0}>", elementName);
            return false;
        }

        /// <summary>
        /// Skip a bracketed SGML character sequence.
        /// </summary>
        /// <param name="str">The string to scan.</param>
        /// <param name="scanPos">On entry, the position to scan from.
        /// On successful exit, our updated position.</param>
        /// <returns>True on successful exit.</returns>
        public static bool SkipBracketedSGML(string str, ref int scanPos)
        {
            int scanpos = scanPos;
            if (SkipSgmlComment(str, ref scanpos))
            {
                scanPos = scanpos;
                return true;
            }
            else if (SkipCDATA(str, ref scanpos))
            {
                scanPos = scanpos;
                return true;
            }

            return false;
        }

        /// <summary>
        /// An SGML comment is like this:
        /// >!-- foo --> amid "blather" is a comment. @n
        /// so are -- foo <!-- bar --> and the empty <!-----> comment! @n
        /// </summary>
        /// <param name="str">String to scan.</param>
        /// <param name="scanPos">Where to scan to. On successful return,
        /// updated to reflect start of sequence following comment.</param>
        /// <returns>True if we found a comment at the given position,
        /// false otherwise.</returns>
        public static bool SkipSgmlComment(string str, ref int scanPos)
        {
            int scanpos = scanPos;

            Dbg("SgmlComment entered, pos={0}", scanpos);

            // The result is not checked, so the scan continues two characters on whether or not
            // "<!" was there.
            RequireText(str, ref scanpos, "<!");

            int hyphencount = 0;
            bool incomment = false;

            while (scanpos < str.Length)
            {
                char ch = str[scanpos];
                if (ch.Equals(s_Hyphen))
                {
                    hyphencount++;
                    // The counter is cleared after each pair, so "----" is two toggles and ends
                    // back outside a comment.
                    if (hyphencount == 2)
                    {
                        hyphencount = 0;
                        incomment = !incomment;
                    }
                }
                else
                {
                    // A single hyphen followed by anything else does not count toward a pair.
                    hyphencount = 0;
                    if (!incomment)
                    {
                        if (ch.Equals(s_CloseAngle))
                        {
                            scanPos = scanpos + 1;
                            Dbg("SgmlCommentEnd = {0}", scanPos);
                            return true;
                        }
                        else
                        {
                            if (s_WhitepaceChars.IndexOf(ch) < 0)
                            {
                                BadSyntax(str, scanpos, "Strange state of SGML comment.");
                            }
                        }
                    }
                }

                ++scanpos;
            }

            // Running off the end leaves scanPos unchanged.
            return false;
        }

        /* Stuff for stripping xmlns attributes */

        private static bool FindCandidateXmlnsAttr(string str,
                                                   ref int scan_pos)
        {
            int scanpos = scan_pos;
            int namestart;
            while ((namestart = str.IndexOf(s_xmlns, scanpos)) >= 0)
            {
                int ix = namestart;  // Initial posn at end of loop.
                while (ix > scanpos)
                {
                    --ix;
                    /* If we hit a markup element first, we're done scanning. */
                    if (str[ix].Equals(s_CloseAngle))
                    {
                        break;
                    }
                    /* If we have an opening < its an open tag, announce a win. */
                    if (str[ix].Equals(s_OpenAngle))
                    {
                        scan_pos = ix;
                        return true;
                    }
                }
                // Continue after this occurrence so the same content text is not matched again.
                scanpos = namestart + s_xmlns.Length;
            }

            return false;
        }

        /// <summary>
        /// Strip xmlns attributes from an XML string by locating them and
        /// cutting them out.
        /// </summary>
        /// <param name="str">The string to clean up.</param>
        /// <returns>A continuous string consisting of the xml as passed in,
        /// with xmlns attributes removed.</returns>
        public static string StripXmlnsAttrs(string str)
        {
            // Fast path: with no "xmlns" anywhere, the input string itself is returned.
            if (str.IndexOf("xmlns") < 0)
            {
                return str;
            }

            StringBuilder workbench = new StringBuilder();
            int cur_pos = 0;
            int scanpos = cur_pos;
            Queue<Triple<int,int,int>> skipattrs;
            while (FindCandidateXmlnsAttr(str, ref scanpos))
            {
                workbench.Append(str.Substring(cur_pos, scanpos - cur_pos));
                // cur_pos marks how far the input has been copied. The copy resumes from here,
                // skipping only the removed ranges.
                cur_pos = scanpos;

                // FindXmlnsAttrs has moved scanpos past this tag's '>', so the next candidate
                // search starts after it.
                if (!FindXmlnsAttrs(str, ref scanpos, out skipattrs))
                {
                    // If the candidate turns out to be "<!", the input is returned unchanged.
                    return str;
                }

                int attrstart;
                foreach (Triple<int, int, int> offsets in skipattrs)
                {
                    attrstart = offsets.First;
                    int valueend = offsets.Second;
                    // The cut runs from before the attribute's leading whitespace to just past its
                    // closing quote. The value end is not needed for the cut.
                    int attrend = offsets.Third;

                    workbench.Append(str.Substring(cur_pos, attrstart - cur_pos));
                    cur_pos = attrend;
                }
            }

            workbench.Append(str.Substring(cur_pos));

            string outstr = workbench.ToString();

            return outstr;
        }

        /// <summary>
        /// See if two strings contain equivalent XML.
        /// Leading and trailing whitespace is ignored.
        /// </summary>
        /// <param name="xml1">First string to compare.</param>
        /// <param name="xml2">Second string to compare.</param>
        /// <returns>True if they are equivalent, false if not.</returns>
        public static bool EquivalentXml(string xml1, string xml2)
        {
            string cleanxml1 = TightenXmlWhitespace(xml1);
            string cleanxml2 = TightenXmlWhitespace(xml2);

            return cleanxml1.Equals(cleanxml2);
        }

        /// <summary>
        /// If this is set to true, ignore namespace declarations during comparison,
        /// then compare the rest of them
        /// as though the xmlns attributes weren't there. There's a cost - this should
        /// probably be done at a lower level, and might cause problems you haven't anticipated
        /// since I haven't done any testing with this feature yet.
        /// </summary>
        public static bool TightenXmlnsAttributes
        {
            get
            {
                return s_TightenXmlnsAttributes;
            }
            set
            {
                s_TightenXmlnsAttributes = value;
            }
        }

        /// <summary>
        /// Tighten up embedded whitespace around XML elements.
        /// This helps to simplify the job of comparing XML.
        /// It will not touch elements with xml:space="preserve"
        /// in them, but you might want to turn entities into
        /// their actual values if the XML might contain them.
        /// </summary>
        /// <param name="rawstr">String to tighten.</param>
        /// <returns>String with tight whitespace.</returns>
        public static string TightenXmlWhitespace(string rawstr)
        {
            // Namespace stripping happens first, so the whitespace it leaves behind is tightened
            // along with the rest.
            string ourstr = s_TightenXmlnsAttributes ? StripXmlnsAttrs(rawstr) : rawstr;

            int scanpos = 0;
            int scanlen = ourstr.Length;
            bool pendingspace = false;
            StringBuilder strbuf = new StringBuilder();

            for (; scanpos < scanlen; scanpos++ )
            {
                char ch = ourstr[scanpos];
                int elmstart = scanpos;
                int elmend = scanpos;
                if (ch.Equals(s_OpenAngle))
                {
                    // A space that was pending before '<' is discarded, so text and tags are never
                    // separated by whitespace in the output.
                    pendingspace = false;
                    if (LookingAtText(ourstr, scanpos, "<!")
                        && SkipBracketedSGML(ourstr, ref elmend))
                    {
                        // Comments and CDATA are copied verbatim, so their inner whitespace is
                        // kept.
                        strbuf.Append(ourstr, scanpos, elmend - scanpos);
                        // Back up one so the loop's ++ lands just past the copied section. The
                        // same step after the verbatim element copy does the same.
                        scanpos = elmend - 1;
                    }
                    else
                    {
                        /* But don't touch it if it's xml:whitespace="preserve". */
                        elmstart = scanpos + 1;       // Start of scan window
                        // The window runs from just after '<' to the next '>'. Only that open tag
                        // is checked for xml:space, not the element's content.
                        elmend = ourstr.IndexOf(s_CloseAngle, elmstart + 1);
                        if (elmend < 0)
                        {
                            /* Don't understand tag, pass it through. */
                            return ourstr;
                        }
                        // Both quoting styles are matched exactly as written, with no spaces
                        // around '='.
                        if( ourstr.IndexOf("xml:space=\"preserve\"", elmstart, elmend - elmstart) >= 0
                            || ourstr.IndexOf("xml:space='preserve'", elmstart, elmend - elmstart) >= 0 )
                        {
                            /* We have xml:space="preserve" now! */
                            elmstart = scanpos;
                            if (!ScanElement(ourstr, ref elmstart, out elmend))
                            {
                                /* Don't understand tag, pass it through. */
                                return ourstr;
                            }
                            else
                            {
                                strbuf.Append(ourstr, scanpos, elmend - scanpos);
                                scanpos = elmend-1;
                            }
                        }
                        else
                        {
                            // Only the '<' is copied here. The rest of the tag passes through the
                            // loop and is tightened as usual.
                            strbuf.Append(ch);
                        }
                    }
                }
                else if (ch.Equals(s_CloseAngle))
                {
                    pendingspace = false;
                    strbuf.Append(ch);
                    scanpos++;
                    // Whitespace after '>' is consumed here and never produces a space.
                    SkipWhitespace(ourstr, ref scanpos);
                    scanpos--;      // Hack, since for loop does update.
                }
                else if (s_WhitepaceChars.IndexOf(ch) >= 0)
                {
                    pendingspace = true;
                    scanpos++;
                    SkipWhitespace(ourstr, ref scanpos);
                    scanpos--;      // Hack, since for loop does update.
                }
                else
                {
                    if (pendingspace)
                    {
                        strbuf.Append(' ');
                    }
                    pendingspace = false;
                    strbuf.Append(ch);
                }
            }       // for

            return strbuf.ToString();
        }

        /// <summary>
        /// From an element open tag, return the (visible) attributes
        /// that refer to xmlns attributes, so they can be skipped rather than output.
        /// </summary>
        /// <param name="str">String to scan.</param>
        /// <param name="scanPos">Initial scan position.</param>
        /// <param name="skipAttrs">Triples of offsets: offset of the whitespace that precedes, 
        /// the start of the attribute name, and offset after the end of the string.
        /// The function will return all of the xmlns attributes because previously
        /// discovered ones would already have been skipped by the time they were
        /// encountered.</param>
        /// <returns>True if we found an element, false if there are none before end of input.</returns>
        public static bool FindXmlnsAttrs(string str, ref int scanPos,
                                          out Queue<Triple<int,int,int>> skipAttrs)
        {
            int tagPos = scanPos;
            int attrStart = -1;
            int attrNameEnd = 0;

            skipAttrs = new Queue<Triple<int, int, int>>();

            /* First char should be < */
            if (tagPos == str.Length || !str[tagPos].Equals(s_OpenAngle))
            {
                BadSyntax(str, scanPos, "Tag must start with '<'");
            }
            ++tagPos;

            /* Check for / at start, indicating close tag. */
            if (tagPos == str.Length)
            {
                BadSyntax(str, scanPos, "Premature end of stream while reading tag.");
            }
            if (str[tagPos].Equals(s_Slash))
            {
                ++tagPos;
            }
            else if (str[tagPos].Equals(s_Excl))
            {
                /* It's an SGML item, not a tag. */
                return false;
            }

            /* Get tag name. */
            int nameend;
            if (!ScanTagName(str, ref tagPos, out nameend))
            {
                BadSyntax(str, scanPos, "Missing tag name.");
            }
            string name = str.Substring(tagPos, nameend - tagPos);

            /* Check for things we okay. */
            for (; nameend < str.Length; ++nameend)
            {
                char ch = str[nameend];
                if (ch.Equals(s_Slash))
                {
                    // Whitespace and '/' end an attribute name. The next ordinary character starts
                    // a new one.
                    attrStart = -1;
                    continue;
                }
                else if (s_WhitepaceChars.IndexOf(ch) >= 0)
                {
                    attrStart = -1;
                    continue;
                }
                else if (ch.Equals(s_EqualSign))
                {
                    // The attribute name is taken to end at the most recent '='.
                    attrNameEnd = nameend;
                }
                else if (ch.Equals(s_CloseAngle))
                {
                    attrStart = -1;
                    /* Got a tag. */
                    if (name == null)
                    {
                        BadSyntax(str, scanPos, "Missing tag name.");
                    }
                    scanPos = nameend + 1;
                    return true;
                }
                else if (ch.Equals(s_SingleQuote) || ch.Equals(s_DoubleQuote))
                {
                    if (!ScanAttributeString(str, ref nameend))
                    {
                        BadSyntax(str, nameend, "Bad string literal.");
                    }
                    // attrStart is still set only if a name came right before "=value" with no
                    // whitespace in between.
                    if (attrStart >= 0)
                    {
                        string attrname = str.Substring(attrStart, attrNameEnd - attrStart);
                        if (attrname.Equals("xmlns")
                            || attrname.StartsWith("xmlns:"))
                        {
                            skipAttrs.Enqueue(new Triple<int,int,int>(
                                                  BackOverWhitespace(str,attrStart),
                                                  attrStart,
                                                  nameend)
                            );
                        }
                    }
                    // ScanAttributeString leaves the position after the quote. This offsets the
                    // loop's ++, as in ScanTag.
                    nameend--;      // Back up for loop '++' :-(
                }
                else
                {
                    if (attrStart < 0)
                    {
                        // Only the first character of a run is recorded. Later characters leave
                        // the start where it is.
                        attrStart = nameend;
                    }
                }
            }

            BadSyntax(str, scanPos, "Missing '>' in tag.");
            return false;
        }

        /// <summary>
        /// Skip any whitespace at the current scan position.
        /// </summary>
        /// <param name="str">String to scan.</param>
        /// <param name="pos">Where to start, which gets updated.</param>
        /// <returns>True if we found non-whitespace or had any to skip, false if not.</returns>
        private static bool SkipWhitespace(string str, ref int pos)
        {
            int len = str.Length;

            while (pos < len)
            {
                char ch = str[pos];
                if (s_WhitepaceChars.IndexOf(ch) < 0)
                {
                    break;
                }
                pos++;
            }

            return true;
        }

        /// <summary>
        /// Move to before any preceding whitespace. If we can't move any
        /// further back because there's no preceding whitespace,
        /// just use the position passed in.
        /// </summary>
        /// <param name="str">String to scan.</param>
        /// <param name="pos">Where to start scanning.</param>
        /// <returns>The earliest continuous whitespace offset.</returns>
        private static int BackOverWhitespace(string str, int pos)
        {
            int rsltpos = pos;
            for (; rsltpos > 0; rsltpos--)
            {
                if (s_WhitepaceChars.IndexOf(str[rsltpos-1]) < 0)
                {
                    return rsltpos;
                }
            }

            return rsltpos;
        }

        /// <summary>
        /// Skip a CDATA bracket. This is a bracketed SGML tag completely contained.
        /// If triple close brackets suddenly show up, skip the extra ones as well.
        /// </summary>
        /// <param name="str">String to scan.</param>
        /// <param name="scanPos">On entry, the initial scan position.
        /// On exit, updated scan position at end of CDATA bracket or unchanged if
        /// we didn't find one.</param>
        /// <returns>True if we absorbed a bracket, false otherwise.</returns>
        public static bool SkipCDATA(string str, ref int scanPos)
        {
            int scanpos = scanPos;
            int bracketcount = 0;

            if (! RequireText(str, ref scanpos, "<![CDATA["))
            {
                Dbg("CDATA failing @ {0} (no prefix), not updating scan pointer", scanpos);
                return false;
            }
            else
            {
                while (scanpos < str.Length)
                {
                    char ch = str[scanpos];
                    if (ch.Equals(s_CloseBracket))
                    {
                        bracketcount++;
                        Dbg("CDATA bracket count = {0} @ pos {1}", bracketcount, scanpos);
                        // The count is capped at two, so a run such as "]]]]>" still closes. Only
                        // the last two brackets count.
                        if (bracketcount > 2)
                        {
                            bracketcount = 2;
                            Dbg("CDATA Resetting bracket count to 2 @ pos {0}", scanpos);
                        }
                    }
                    else
                    {
                        if (bracketcount == 2 && ch.Equals(s_CloseAngle))
                        {
                            ++scanpos;
                            scanPos = scanpos;
                            Dbg("CDATA winning @ {0}, updating scan pointer", scanpos);
                            return true;
                        }
                        else
                        {
                            // Any other character, including a '>' after a single ']', clears the
                            // count.
                            bracketcount = 0;
                        }
                    }
                    ++scanpos;
                }
            }

            Dbg("CDATA failing @ {0}, not updating scan pointer", scanpos);
            return false;
        }

        /// <summary>
        /// Compare XML in any order.
        /// </summary>
        /// <param name="actual">String with actual values.</param>
        /// <param name="expected">String with expected values.</param>
        /// <returns>True if the expected elements match the actual values.</returns>
        public static bool UnorderedEqual(string actual, string expected)
        {
            return UnorderedEqual(actual, expected, false);
        }

        /// <summary>
        /// Compare XML in any order.
        /// </summary>
        /// <param name="xml1">String with actual values.</param>
        /// <param name="xml2">String with expected values.</param>
        /// <param name="exact">True to do exact comparison in this case.</param>
        /// <returns>True if the expected elements match the actual values.</returns>
        public static bool UnorderedEqual(string xml1, string xml2, bool exact)
        {
            // Identical strings match without parsing, so even text that is not XML compares equal
            // to itself.
            if (xml1.Equals(xml2))
            {
                return true;
            }

            /* Scan past start tags */
            int scanpos1 = 0, scanpos2 = 0;
            int tagendpos1, tagendpos2;
            string name1, name2;
            bool isempty1, isempty2, isclosing1, isclosing2;
            if (!ScanTag(xml1, ref scanpos1, out tagendpos1,
                         out name1, out isempty1, out isclosing1)
                || !ScanTag(xml2, ref scanpos2, out tagendpos2,
                            out name2, out isempty2, out isclosing2))
            {
                return false;
            }
            if (isclosing1 || isclosing2)
            {
                return false;
            }
            if (name1 != name2)
            {
                return false;
            }

            /* Now sort the elements we have and compare their strings. */
            string sorted1 = OrderedArbitrarily(xml1);
            string sorted2 = OrderedArbitrarily(xml2);

            if (exact)
            {
                return sorted1 == sorted2;
            }
            else
            {
                return EquivalentXml(sorted1, sorted2);
            }
        }

        /// <summary>
        /// Reorder the XML in an arbitrthat might mimic another
        /// order for comparison purposes.
        /// </summary>
        /// <param name="xml">XML string to reorder.</param>
        /// <returns>Reordered XML string.</returns>
        public static string OrderedArbitrarily(string xml)
        {
            int scanpos = 0;
            int tagendpos;
            string name;
            bool isempty;
            bool isclosing;
            
            if (!ScanTag(xml, ref scanpos, out tagendpos,
                         out name, out isempty, out isclosing))
            {
                BadSyntax(xml, scanpos, "Element opening tag is ill-formed.");
            }

            if (isempty)
            {
                // tagendpos - 2 drops the trailing "/>". This assumes no whitespace lies between
                // '/' and '>'.
                return string.Format("{0}></{1}>",
                                     xml.Substring(0, tagendpos - 2), name);
            }

            if (isclosing)
            {
                BadSyntax(xml, scanpos, "Element starts with close tag?");
            }

            // The last '<' in the text is taken to be the root's close tag, so text after it is
            // copied through unchanged.
            int closeAngle = xml.LastIndexOf('<');
            if (closeAngle < tagendpos)
            {
                BadSyntax(xml, scanpos, "Element in unexpected format.");
            }

            /* Accumulate and sort the enclosed elements. */
            SortedList subElements = new SortedList();
            scanpos = tagendpos;
            while (scanpos < closeAngle)
            {
                int tagendpos2;
                SkipWhitespace(xml, ref scanpos);
                if (scanpos >= closeAngle)
                {
                    break;
                }
                // ScanElement fails when it meets whitespace outside the XML set, or when only
                // whitespace remains. That ends the collection early.
                if( ! ScanElement(xml, ref scanpos, out tagendpos2) )
                {
                    break;
                }
                string element = xml.Substring(scanpos, tagendpos2 - scanpos);
                // Each child's full text is its own key. A repeat of an identical child is
                // appended to the value already stored under that key.
                if (subElements.ContainsKey(element))
                {
                    subElements[element] = (string)subElements[element] + element;
                }
                else
                {
                    subElements.Add(element, element);
                }
                scanpos = tagendpos2;
            }

            StringBuilder strbuf = new StringBuilder();
            strbuf.Append(xml, 0, tagendpos);
            foreach (string str in subElements.GetValueList())
            {
                strbuf.Append(str);
            }
            strbuf.Append(xml, closeAngle, xml.Length - closeAngle);

            return (strbuf.ToString());
        }

        // ---------------------
        // Unit tests.

        /// <summary>
        /// Prepare for testing this package.
        /// </summary>
        public static void TestInit()
        {
            s_TestsDone = 0;
            s_TestsPassed = 0;
            s_TestNum = 0;
            s_TestPos = 0;
        }

        private static int s_TestsDone = 0,
                           s_TestsPassed = 0;

        private static int s_TestNum = 0;

        private static int s_TestPos = 0;

        /// <summary>
        /// Check a test case.
        /// </summary>
        /// <param name="str">The string on which the test result depends.</param>
        /// <param name="result">The result of the test.</param>
        /// <param name="expected_result">The expected result of the test.</param>
        /// <param name="expected_pos">The expected value of the scan pointer.</param>
        public static void TestCheck(string str, bool result, bool expected_result, int expected_pos)
        {
            if (result != expected_result)
            {
                string msg = "Test #{0} failed. res={1}, expected={2}, pos={3}";
                // The scan pointer is s_TestPos, which the function under test updated through its
                // ref argument.
                Console.WriteLine(msg, s_TestNum, result, expected_result, s_TestPos);
            }
            else if (!expected_result || s_TestPos != expected_pos)
            {
                Console.WriteLine("Test #{0} failed. pos={1}, expected={2}", s_TestNum, s_TestPos, expected_pos);
            }
            else
            {
                s_TestsPassed++;
            }

            BumpTest();
        }

        /// <summary>
        /// Check a test case.
        /// </summary>
        /// <param name="b">The test result.</param>
        public static void TestCheck(bool b)
        {
            if (b)
            {
                s_TestsPassed++;
            }

            BumpTest();
        }

        /// <summary>
        /// Bump the test counter.
        /// </summary>
        public static void BumpTest()
        {
            s_TestsDone++;
            // Each case starts its scan at position 0.
            s_TestPos = 0;
            s_TestNum++;
        }

        /// <summary>
        /// Finalize tests and print number successful.
        /// </summary>
        public static void TestFinalize()
        {
            string result = (s_TestsPassed == s_TestsDone) ? "Passed." : "Failed.";

            Console.WriteLine("{0} {1}/{2} tests succeeded.", result, s_TestsPassed, s_TestsDone);
        }

        /// <summary>
        /// Run self-tests of this code.
        /// </summary>
        public static void SelfTest(string[] ignored_data)
        {
            TestInit();

            string teststr = "<!--foo-->a";
            string str = teststr;
            // s_TestPos is passed by reference, so the position checked below is where the skip
            // left it.
            TestCheck(teststr, SkipSgmlComment(str, ref s_TestPos), true, 10);
            teststr = "<!--foo>-->a";
            str = teststr;
            TestCheck(teststr, SkipSgmlComment(str, ref s_TestPos), true, 11);
            teststr = "<!--foo<-->a";
            str = teststr;
            TestCheck(teststr, SkipSgmlComment(str, ref s_TestPos), true, 11);
            teststr = "<![CDATA[foo]]>a";
            str = teststr;
            TestCheck(teststr, SkipCDATA(str, ref s_TestPos), true, 15);
            teststr = "<![CDATA[foo]>]]>a";
            str = teststr;
            TestCheck(teststr, SkipCDATA(str, ref s_TestPos), true, 17);
            teststr = "<![CDATA[foo]]]]>a";
            str = teststr;
            TestCheck(teststr, SkipCDATA(str, ref s_TestPos), true, 17);
            teststr = "<![CDATA[foo]>]]]>a";
            str = teststr;
            TestCheck(teststr, SkipCDATA(str, ref s_TestPos), true, 18);
            teststr = "<x>foo</x>a";
            str = teststr;
            TestCheck(teststr, SkipElement(str, ref s_TestPos), true, 10);
            teststr = "<x>foo</x>a";
            str = teststr;
            TestCheck(teststr, SkipElement(str, ref s_TestPos), true, 10);
            teststr = "<x>foo<y/></x>a";
            str = teststr;
            TestCheck(teststr, SkipElement(str, ref s_TestPos), true, 14);
            teststr = "<x>foo<y></x>a";
            str = teststr;
            TestCheck(teststr, SkipElement(str, ref s_TestPos), true, 13);
            teststr = "<x>foo<x/>bar</x>a";
            str = teststr;
            TestCheck(teststr, SkipElement(str, ref s_TestPos), true, 17);
            teststr = "<x>foo<x>bar</x>baz</x>a";
            str = teststr;
            TestCheck(teststr, SkipElement(str, ref s_TestPos), true, 23);
            teststr = "<x foo=\"xxx\"/>abc</x>";
            str = teststr;
            TestCheck(teststr, SkipElement(str, ref s_TestPos), true, 14);
            teststr = "<x foo='xxx'/>abc</x>";
            str = teststr;
            TestCheck(teststr, SkipElement(str, ref s_TestPos), true, 14);

            TestCheck(EquivalentXml("<foo x='3'   y='4' />",
                                    "<foo x='3' y='4'   />"));
            TestCheck(EquivalentXml("<foo  x='3'  >  <bar xml:space=\"preserve\">  abc </bar> </foo>",
                                    "<foo x='3'><bar xml:space=\"preserve\">  abc </bar></foo>"));

            TestCheck(TightenXmlWhitespace("<foo x='3'   y='4' />")
                      == "<foo x='3' y='4' />");

            TestCheck(TightenXmlWhitespace("<foo  x='3'  >  <bar xml:space=\"preserve\">  abc </bar> </foo>")
                      == "<foo x='3'><bar xml:space=\"preserve\">  abc </bar></foo>");

            TestCheck(TightenXmlWhitespace("<foo  x='3'  >  <bar >  abc\n   def   </bar> </foo>")
                      == "<foo x='3'><bar>abc def</bar></foo>");

            TestFinalize();

            // This check is printed separately and is not counted in the totals above.
            string xmlnsafterstrip = "<x y=\"alpha\">a xmlns=\"gack\" or xmlns:zowie=\"grumble\" is cool.<q/></x>";
            string xmlnstest = "<x xmlns=\"foo\" y=\"alpha\" xmlns:zip=\"xyz\">a xmlns=\"gack\" or xmlns:zowie=\"grumble\" is cool.<q xmlns:zing=\"hm\"/></x>";
            Console.WriteLine("Trying Xmlns tests...");
            string xmlnsOut = StripXmlnsAttrs(xmlnstest);
            if (xmlnsOut.Equals(xmlnsafterstrip))
            {
                Console.WriteLine("OK: {0} ==> {1}", xmlnstest, xmlnsOut);
            }
            else
            {
                Console.WriteLine("FAILED: {0} != {1}", xmlnsOut, xmlnsafterstrip);
            }
        }
    }

    // ============================================================================
    // Various string functions available in JScript but not C#.

    /// <summary>
    /// A grab-bag of string utilities.
    /// </summary>
    public class StringUtils
    {
        /// <overload>
        /// Useful for dealing with command tokens.
        /// </overload>
        public static char[] Whitespace = {' ', '\t'};

        /// <summary>
        /// An argument containing any of these is quoted by ToCommandString.
        /// </summary>
        static char[] s_CommandSpecialChars =
            { '\\', '"', '\'', '\t', ' ' };

        /// <summary>
        /// Uppercase first character, leaving the rest as-is.
        /// </summary>
        /// <param name="s">String to modify.</param>
        /// <returns>String with initial character capitalized.</returns>
        public static string Capitalize(string s)
        {
            if (s.Length == 0)
            {
                return s;
            }

            return String.Format("{0}{1}",
                                 s[0].ToString().ToUpper(),
                                 s.Substring(1, s.Length - 1)
                                 );
        }

        /// <summary>
        /// Return the name of the passed-in whitespace character.
        /// </summary>
        /// <param name="ch">Character to transform.</param>
        /// <returns>Character name.</returns>
        public static string CharName(char ch)
        {
            if (ch == ' ')
            {
                return "Space";
            }
            else if (ch == '\t')
            {
                return "Tab";
            }
            else if (ch == '\x0C')
            {
                return "Form";
            }
            else if (ch == '\r')
            {
                return "Return";
            }
            else if (ch == '\n')
            {
                return "Newline";
            }

            string str = new String(ch, 1);
            return str;
        }

        /// <summary>
        /// Add a prefix string to each line of text in the passed-in string.
        /// This can be used to do simple formatting and indenting of text.
        /// (Line terminators are assumed to be newlines only, though this could
        /// easily be changed.)
        /// </summary>
        /// <param name="s">String to operate on.</param>
        /// <param name="prefix">Prefix to add.</param>
        /// <returns>Resulting modified string.</returns>
        public static string PrefixLines(string s, string prefix)
        {
            StringBuilder rslt = new StringBuilder();
            if (s.Length > 0)
            {
                rslt.Append(prefix);
            }
            foreach (char ch in s)
            {
                if (ch.Equals('\n'))
                {
                    rslt.AppendFormat("\n{0}", prefix);
                }
                else
                {
                    rslt.Append(ch);
                }
            }

            return rslt.ToString();
        }

        /// <summary>
        /// Return a flag to indicate that a string is in a set of strings.
        /// </summary>
        /// <param name="candidate">String to seek.</param>
        /// <param name="set">Set of strings to test.</param>
        /// <returns>true if the string is in the set, false otherwise.</returns>
        public static bool ContainsString(string candidate, string[] set)
        {
            foreach (string item in set)
            {
                if (item.Equals(candidate))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Return a string with all of the character names of the passed string.
        /// Useful for debugging.
        /// </summary>
        /// <param name="str">String to describe.</param>
        /// <returns>String with character names.</returns>
        public static string CharNames(string str)
        {
            StringBuilder rslt = new StringBuilder();

            bool isfirst = true;
            foreach (char ch in str)
            {
                if (isfirst)
                {
                    isfirst = false;
                }
                else
                {
                    rslt.Append(' ');
                }
                rslt.Append(CharName(ch));
            }
            
            return rslt.ToString();
        }

        /// <summary>
        /// Return a string with all instances of the passed substring
        /// replaced with the replacement string.
        /// </summary>
        /// <param name="str">String to scan.</param>
        /// <param name="substr">Substring to find.</param>
        /// <param name="replacement">String to replace it with.</param>
        /// <returns>Resulting string.</returns>
        public static string StringSubstitute(string str,
                                              string substr,
                                              string replacement)
        {
            StringBuilder rslt = new StringBuilder();
            int lastPos = 0,
                substrLen = substr.Length;

            int nextPos;
            while ((nextPos = str.IndexOf(substr, lastPos)) >= 0)
            {
                rslt.Append(str, lastPos, nextPos - lastPos);
                rslt.Append(replacement);
                lastPos = nextPos + substrLen;
            }

            rslt.Append(str, lastPos, str.Length - lastPos);

            return rslt.ToString();
        }

        /// <summary>
        /// Compare strings to see if they contain the same non-blank lines.
        /// </summary>
        /// <param name="str1">First string to compare.</param>
        /// <param name="str2">Second string to compare.</param>
        /// <returns>true if all of the lines match, false otherwise.</returns>
        public static bool SameLines(string str1, string str2)
        {
            // The offsets given here cover the whole of each string.
            return SameLines(str1, str2, 0, str1.Length, 0, str2.Length);
        }

        private static bool IsWhitespace(char ch)
        {
            return (( ch == ' ') || (ch == '\t'));
        }

        /// <summary>
        /// Compare strings to see if they contain the same lines, in the same order.
        /// Intended as a quick way of validating log messages, for example.
        /// Will also work on formatted text, ignoring blank lines and leading and trailing whitespace.
        /// Note that C# overloading was added here rather than using optional value types since we need
        /// to be compatible with VB.
        /// </summary>
        /// <param name="str1">First string to compare.</param>
        /// <param name="str2">Second string to compare.</param>
        /// <param name="start1">Start offset of first string.</param>
        /// <param name="end1">End offset of first string.</param>
        /// <param name="start2">Start offset of second string.</param>
        /// <param name="end2">End offset of second string.</param>
        /// <returns>true if all of the lines match, false otherwise.</returns>
        public static bool SameLines(string str1, string str2, int start1, int end1, int start2, int end2)
        {
            /* Break lines into ordered collections, ignoring blank lines and surrounding whitespace. */
            List<string> str1lines = new List<string>();
            List<string> str2lines = new List<string>();
            foreach (string line in str1.Substring(start1, end1 - start1).Split('\n'))
            {
                string strippedline = line.Trim();
                if (strippedline == "")
                {
                    continue;
                }
                str1lines.Add(strippedline);
            }

            foreach (string line in str2.Substring(start2, end2 - start2).Split('\n'))
            {
                string strippedline = line.Trim();
                if (strippedline == "")
                {
                    continue;
                }
                str2lines.Add(strippedline);
            }

            /* See if they contain identical sets of lines. */
            if(str1lines.Count != str2lines.Count)
            {
                return false;
            }
            int count = str1lines.Count;
            for (int i = 0; i < count; i++)
            {
                if (str1lines[i] != str2lines[i])
                {
                    return false;
                }
            }

            /* If we got here, its uh, same. */
            return true;
        }

        /// <summary>
        /// Do a validating conversion of a series of strings into a single quoted string.
        /// </summary>
        /// <param name="args">The strings to convert.</param>
        /// <returns>A single valid command string.</returns>
        public static string ToCommandString(string[] args)
        {
            StringBuilder rslt = new StringBuilder();

            foreach (string str in args)
            {
                if (rslt.Length > 0)
                {
                    rslt.Append(' ');
                }

                rslt.Append((str.IndexOfAny(s_CommandSpecialChars) >= 0) ? StringQuote(str) : str);
            }

            return rslt.ToString();
        }

        /// <summary>
        /// Enquote a string.
        /// </summary>
        /// <param name="str">The string to enquote.</param>
        /// <returns>The quoted string.</returns>
        public static string StringQuote(string str)
        {
            return StringQuote(str, '"', '\\');
        }

        /// <overloads>Enquote a string.</overloads>
        public static string StringQuote(string str, Char quoter)
        {
            return StringQuote(str, quoter, '\\');
        }

        /// <overloads>Enquote a string.</overloads>
        public static string StringQuote(string str, Char quoter, char escaper)
        {
            StringBuilder rslt = new StringBuilder();

            rslt.Append(quoter);
            foreach (char ch in str)
            {
                if ((ch == quoter) || (ch == escaper))
                {
                    rslt.Append(escaper);
                }
                rslt.Append(ch);
            }
            rslt.Append(quoter);

            return rslt.ToString();
        }

        /// <summary>
        /// Unquote a string.
        /// </summary>
        /// <param name="str">Possibly-quoted string.</param>
        /// <returns>String with end quotes removed.</returns>
        public static string StringUnquote(string str)
        {
            int len = str.Length;
            if (len < 2)
            {
                return str;
            }

            if (!str.StartsWith("\"") || !str.EndsWith("\""))
            {
                return str;
            }

            return ExpandStringEscapes(str.Substring(1, len - 2));
        }

        /// <summary>
        /// Expand string escapes.
        /// </summary>
        /// <param name="str">String to expand escapes in.</param>
        /// <returns>String with escapes expanded.</returns>
        public static string ExpandStringEscapes(string str)
        {
            StringBuilder rslt = new StringBuilder();
            bool sawEscape = false;

            foreach (char chr in str)
            {
                if (sawEscape)
                {
                    sawEscape = false;

                    switch (chr)
                    {
                        case '\\':
                            rslt.Append('\\');
                            break;
                        case '\'':
                            rslt.Append('\'');
                            break;
                        case '"':
                            rslt.Append('"');
                            break;
                        case 'f':
                            rslt.Append('\f');
                            break;
                        case 't':
                            rslt.Append('\t');
                            break;
                        case 'r':
                            rslt.Append('\r');
                            break;
                        case 'n':
                            rslt.Append('\n');
                            break;
                        default:
                           /* I don't bother dealing with \b or unicode encodings
                            * here since I don't figure I need 'em, but I do want
                            * to report an error...?
                            */
                            throw new Exception(string.Format("Bad char after backslash: {0}", chr));
                    }
                }
                else
                {
                    if (chr.Equals('\\'))
                    {
                        sawEscape = true;
                        continue;
                    }
                    rslt.Append(chr);
                }
            }

            return rslt.ToString();
        }

    }
}
