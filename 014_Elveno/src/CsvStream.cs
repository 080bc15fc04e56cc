using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Globalization;

/// <summary>Buffered reader that splits a character stream into delimited fields and records.</summary>
class CsvStream
{
    private StreamReader stream;
    private char[] buffer;
    private bool EOS = false;
    private bool EOL = false;
    private int pos = 0;
    private int length = 0;
    private StringBuilder item = new StringBuilder();
    public char delimiter = ',';

    /// <summary>Returns the next character, reading the next block of the stream when the buffer is used up.</summary>
    /// <param name="eat">true to move past the character, false to only look at it.</param>
    /// <returns>The character, or '\0' at end of stream (EOS is then set).</returns>
    public char GetNextChar(bool eat)
    {
        if (pos >= length)
        {
            // ReadBlock fills the buffer as far as it can, so a return of 0 is the only
            // end-of-stream signal; pos is reset only after a successful read.
            length = stream.ReadBlock(buffer, 0, buffer.Length);
            if (length == 0)
            {
                EOS = true;
                return '\0';
            }
            pos = 0;
        }

        // A peek (eat false) leaves pos unchanged, so the following eat call returns the same
        // character.
        return eat ? buffer[pos++] : buffer[pos];
    }

    /// <summary>Initializes a new instance of the <see cref="CsvStream" /> class. Constructor call with Stream. Initialize the buffer[] with 4096 char space</summary>
    public CsvStream(System.IO.StreamReader s)
    {
        this.stream = s;
        // The buffer size only bounds one ReadBlock call; fields longer than 4096 characters still
        // work because they are accumulated in item.
        this.buffer = new char[4096];
    }

    /// <summary>Gets the next item.</summary>
    /// <param name="quoted">Set when the field starts with a double quote.</param>
    /// <returns>String of the item, or null if end of line reached, 
    ///          EOS flag also set when end of stream.</returns>
    /// <remarks>Items are separated by commas; a line end finishes the record.</remarks>
    public string GetNextItem(ref bool quoted)
    {
        // A line end seen by the previous call is reported now as a null item, so every record
        // ends with exactly one null.
        if (EOL) { EOL = false; return null; }
        quoted = false;
        bool start = true;
        bool dq = false;

        item.Length = 0;
        char c = GetNextChar(true);

        while (!EOS)
        {
            // A comma ends the field only outside quotes or after the closing quote; inside an
            // open quoted field it is kept as text.
            if ((dq || !quoted) && c == ',')
            {
                return item.ToString();
            }

            // Line ends inside an open quoted field are kept, so a quoted field may span lines.
            if ((start || dq || !quoted) && (c == '\r' || c == '\n'))
            {
                EOL = true;
                // A CR LF pair counts as one line end; a lone CR or LF also ends the record.
                if (c == '\r' && GetNextChar(false) == '\n') GetNextChar(true); // eat it
                return item.ToString();
            }

            if (start)
            {
                // leading spaces are skipped, a leading double quote opens a quoted field
                if (c == '"')
                {
                    quoted = true;
                    start = false;
                }
                else if (c != ' ')
                {
                    start = false;
                    item.Append(c);
                }
            }
            else if (c == '"' && quoted)
            {
                // Two double quotes in a row inside a quoted field stand for one literal quote,
                // for example "a""b" gives a"b.
                if (GetNextChar(false) == '"')
                {
                    item.Append(GetNextChar(true));
                }
                else
                {
                    // After the closing quote, the characters up to the next comma or line end are
                    // still appended.
                    dq = true;
                }
            }
            else item.Append(c);

            c = GetNextChar(true);
        }

        // At end of stream an empty last field gives null rather than an empty string, so a
        // trailing empty line makes no record.
        if (item.Length > 0)
            return item.ToString();
        else
            return null;
    }

    /// <summary>Reads the fields of the current record.</summary>
    /// <param name="n">The number of the expected fields in a row.</param>
    /// <returns>ArrayList of double and/or string elements for one row, or null when there is none.</returns>
    public ArrayList GetNextRow(Int32 n)
    {
        string s;
        bool quoted = false;
        ArrayList fields = new ArrayList(n);

        while (true)
        {
            // GetItem, not GetNextItem, is used here, so the field separator is delimiter rather
            // than a fixed comma.
            s = GetItem(ref quoted);

            if (s == null) { break; }

            double dbl;
            // Only unquoted fields become numbers, so "12" stays a string; parsing uses the
            // invariant culture, so the decimal point is always '.'.
            if (!quoted && double.TryParse(s, NumberStyles.Float, NumberFormatInfo.InvariantInfo, out dbl))
                fields.Add(dbl);
            else
                fields.Add(s);
        }

        // A record with no fields (at end of stream) gives null, which callers can take as the end
        // of the data.
        return fields.Count > 0 ? fields : null;
    }

    /// <summary>Gets an item from the current position.</summary>
    /// <param name="quoted">Set when the item was enclosed in double quotes.</param>
    /// <returns>The item, or null at the end of the record.</returns>
    public string GetItem(ref bool quoted)
    {
        item.Length = 0;
        quoted = false;
        bool grouped = false;

        if (EOL)
        {
            EOL = false;
            return null;
        }

        char c = GetNextChar(true);

        while (!EOS)
        {
            // The delimiter is tested before the switch, so a tab delimiter wins over the case for
            // spaces.
            if (c == delimiter)
            {
                return item.ToString();
            }

            switch (c)
            {
                case '\r':
                    if (GetNextChar(false) == '\n') GetNextChar(true); // eat it
                    EOL = true;
                    return item.ToString();

                case '\n':
                    EOL = true;
                    return item.ToString();

                // Spaces before or around a quoted field are dropped; spaces inside an unquoted
                // field are kept by the inner loop.
                case ' ':
                    c = GetNextChar(true);
                    continue;

                case '"':
                    quoted = true;
                    while (true)
                    {
                        c = GetNextChar(true);
                        if (EOS)
                        {
                            return item.ToString();
                        }

                        if (c == '"')
                        {
                            c = GetNextChar(true);
                            // The character after the closing quote is already in c, and continue
                            // hands it to the outer loop without reading again.
                            if (c != '"') // includes EOS
                                break;  // single " closes the quote
                        }
                        item.Append(c);
                    }
                    // grouped makes "" at end of stream give an empty string instead of null.
                    grouped = true;
                    continue;

                default:
                    item.Append(c);
                    c = GetNextChar(true);

                    while (!EOS)
                    {
                        if (c == delimiter)
                        {
                            return item.ToString();
                        }

                        switch (c)
                        {
                            case '\r':
                                if (GetNextChar(false) == '\n') GetNextChar(true); // eat it
                                EOL = true;
                                return item.ToString();

                            case '\n':
                                EOL = true;
                                return item.ToString();
                        }

                        item.Append(c);
                        c = GetNextChar(true);
                    }
                    return item.ToString();
            }
        }

        if (grouped)
        {
            return item.ToString();
        }

        return null;
    }

    /// <summary>
    /// Counts every remaining record and writes the largest field count to maxfields[0].
    /// </summary>
    public unsafe int SkipRecord(int* maxfields)
    {
        return SkipRecord(maxfields, int.MaxValue);
    }

    /// <summary>
    /// Reads up to skip records without building strings. Returns how many records were passed, and
    /// maxfields[0] holds the largest field count among them, counting quoted delimiters as text.
    /// </summary>
    public unsafe int SkipRecord(int* maxfields, int skip)
    {
        int res = 0;
        char ch;
        int n = 0;

        maxfields[0] = 0;

        while (res < skip)
        {
            ++res;
            // n holds the field count of the record before, so each record's count is folded in
            // when the next record starts or at an early return.
            maxfields[0] = Math.Max(n, maxfields[0]);
            n = 0;

            while (true)
            {
                ++n;

                bool inquote_ = false;

                ch = GetNextChar(true);

                while (!EOS && (ch == ' ' || ch == '"'))
                {
                    if (ch == ' ')
                    {
                        ch = GetNextChar(true);
                        continue;
                    }

                    while (true)
                    {
                        ch = GetNextChar(true);
                        if (EOS)
                        {
                            maxfields[0] = Math.Max(n, maxfields[0]);
                            return res;
                        }

                        if (ch == '"')
                        {
                            ch = GetNextChar(true);
                            if (ch != '"')
                                break;
                        }
                    }
                    inquote_ = true;
                }

                if (EOS)
                {
                    // A last record with no characters and no quote is not counted, so a trailing
                    // line end does not add an empty record.
                    if (n <= 1 && !inquote_)
                    {
                        return res - 1;
                    }

                    maxfields[0] = Math.Max(n, maxfields[0]);
                    return res;
                }

                if (ch != '\n' && ch != '\r' && ch != delimiter)
                {
                    do
                    {
                        ch = GetNextChar(true);
                        if (EOS)
                        {
                            maxfields[0] = Math.Max(n, maxfields[0]);
                            return res;
                        }
                    } while (ch != delimiter && ch != '\n' && ch != '\r');
                }

                if (ch == '\n' || ch == '\r')
                {
                    if (ch == '\r' && GetNextChar(false) == '\n') GetNextChar(true); // eat it
                    break;
                }
            }
        }

        return res;
    }
}
