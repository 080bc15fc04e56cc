/*
 * Parses a contact card's text into its properties. Parse reads through UnfoldedLines, which joins
 * folded continuation lines. It splits each line at its first colon into an upper-cased name with
 * parameters and a value, and drops any group prefix. Only the first value of each property is
 * kept. Values are unescaped or stripped of a tel: or mailto: scheme, and the photo is decoded
 * from inline base64.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Valbeza.VCard
{
    /// <summary>
    /// The contact card (vCard 2.1/3.0/4.0) of the seller of the program, shown beside the offers of
    /// the locked functionalities: name, organisation, telephone, e-mail, web address and photo.
    /// </summary>
    public class VCard
    {
        public string FormattedName { get; private set; }
        public string Organization { get; private set; }
        public string Telephone { get; private set; }
        public string Email { get; private set; }
        public string Url { get; private set; }
        public byte[] Photo { get; private set; }

        /// <summary>The card's web address when it is an absolute http or https address; else null.</summary>
        public string SafeUrl
        {
            get
            {
                Uri uri;
                // A relative or malformed address, or one with another scheme such as ftp or
                // javascript, gives null.
                return Uri.TryCreate(Url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                    ? uri.ToString() : null;
            }
        }

        /// <summary>Reads the first card of the text; the properties it lacks stay null.</summary>
        public static VCard Parse(TextReader reader)
        {
            var card = new VCard();
            foreach (var line in UnfoldedLines(reader))
            {
                int colon = line.IndexOf(':');
                // A line without a colon, or one that starts with it, carries no property and is
                // skipped.
                if (colon <= 0)
                    continue;
                var nameAndParameters = line.Substring(0, colon).ToUpperInvariant().Split(';');
                var name = nameAndParameters[0];
                // Example: ITEM1.EMAIL;TYPE=WORK:x gives the name EMAIL, and the parameters are
                // ignored.
                var group = name.LastIndexOf('.');
                if (group >= 0)
                    name = name.Substring(group + 1);
                var value = line.Substring(colon + 1);
                switch (name)
                {
                    // Each case keeps the first value seen, so a later duplicate property does not
                    // replace it.
                    case "FN": card.FormattedName = card.FormattedName ?? Unescape(value); break;
                    // Unescaping runs first, so escaped semicolons and separating semicolons both
                    // become spaces.
                    case "ORG": card.Organization = card.Organization ?? Unescape(value).Replace(';', ' ').Trim(); break;
                    case "TEL": card.Telephone = card.Telephone ?? StripScheme(value, "tel:"); break;
                    case "EMAIL": card.Email = card.Email ?? StripScheme(value, "mailto:"); break;
                    case "URL": card.Url = card.Url ?? Unescape(value); break;
                    case "PHOTO": card.Photo = card.Photo ?? DecodePhoto(value); break;
                    // Reading stops at the first END, so lines of any later card are never read.
                    case "END": return card;
                }
            }
            return card;
        }

        private static IEnumerable<string> UnfoldedLines(TextReader reader)
        {
            string pending = null, line;
            while ((line = reader.ReadLine()) != null)
            {
                // A line starting with a space or tab continues the previous one; its first
                // character is dropped and the rest is appended.
                if (pending != null && line.Length > 0 && (line[0] == ' ' || line[0] == '\t'))
                {
                    pending += line.Substring(1);
                    continue;
                }
                if (pending != null)
                    yield return pending;
                pending = line;
            }
            if (pending != null)
                yield return pending;
        }

        private static string Unescape(string value)
        {
            return value.Replace("\\n", "\n").Replace("\\N", "\n").Replace("\\,", ",").Replace("\\;", ";").Replace("\\\\", "\\");
        }

        private static string StripScheme(string value, string scheme)
        {
            return value.StartsWith(scheme, StringComparison.OrdinalIgnoreCase) ? value.Substring(scheme.Length) : value;
        }

        /// <summary>An inline photo, as base64 (vCard 2.1/3.0) or a data: URI (4.0); null for a link to elsewhere.</summary>
        private static byte[] DecodePhoto(string value)
        {
            if (value.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
            {
                // For a data: URI, only the text after the first comma is decoded.
                int comma = value.IndexOf(',');
                value = comma < 0 ? string.Empty : value.Substring(comma + 1);
            }
            else if (value.Contains("://"))
            {
                return null;
            }
            // Text that isn't valid base64 gives null rather than failing the whole parse.
            try
            {
                return Convert.FromBase64String(value.Trim());
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
