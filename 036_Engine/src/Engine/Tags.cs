/*
 * String helpers for values that carry a tag after their last ':', and for building a
 * ten-character region code from a 16-bit ID and a four-hex-digit tag.
 */
using System;
using System.Text;

namespace Engine
{
    public struct Tags
    {
        /// <summary>
        /// For "a:b:c", StripTag gives "a:b" and GetTag gives "c"; when there is no ':', GetTag
        /// returns null.
        /// </summary>
        public static string StripTag(string s)
	{
	    int index = s.LastIndexOf(':');
	    if (index != -1) {
		return s.Substring(0, index);
	    } else {
		return s;
	    }
	}
        public static string GetTag(string s)
	{
	    if (s != null) {
		int index = s.LastIndexOf(':');
		if (index != -1) {
		    return s.Substring(index + 1);
		}
	    }
	    return null;
	}
        /// <summary>
        /// When either side is null this falls back to reference equality, so two nulls count as
        /// equal.
        /// </summary>
        public static bool EqualsNoTags(object x, object y)
	{
	    if (x != null && y != null) {
		string text = Engine.Tags.StripTag(x.ToString());
		string text_1 = Engine.Tags.StripTag(y.ToString());
		return text.Equals(text_1);
	    }
	    return x == y;
	}
        public static string StripFontTag(string s)
	{
	    if (s != null && s.StartsWith("mc__2D_FONT")) {
		int index = s.IndexOf('_', 11);
		if (index != -1) {
		    return "mc_" + s.Substring(index + 4);
		}
	    }
	    return s;
	}
        /// <summary>
        /// Example: id 300 with tag "0x0000ab1f": the "0x" is dropped, then the four leading zeros
        /// of the 8-character tag, leaving "ab1f"; the result is "0x012CAB1F". The "0x" check
        /// matches a lowercase x only.
        /// </summary>
        public static string EncodeRegionID(int id, string tag)
	{
	    if (tag == null) {
		throw new Exception("null tag");
	    }
	    if (id < 0 || id > 65535) {
		throw new Exception("bad region ID: " + id);
	    }
	    if (tag.Length > 1 && tag[0] == '0' && tag[1] == 'x') {
		tag = tag.Substring(2);
	    }
	    if (tag.Length == 8 && tag[0] == '0' && tag[1] == '0' && tag[2] == '0' && tag[3] == '0') {
		tag = tag.Substring(4);
	    }
	    if (tag.Length != 4) {
		throw new Exception("bad tag: " + tag);
	    }
	    for (int i = 0; i < 4; i++) {
		if (!Engine.Tags.is_hex(tag[i])) {
		    throw new Exception("bad tag: " + tag);
		}
	    }
	    StringBuilder array = new StringBuilder(10);
	    array.Append("0x");
	    // Each pass emits the top nibble of the 16-bit ID and shifts the next nibble up, writing
	    // four uppercase digits, most significant first.
	    for (int i = 0; i < 4; i++) {
		array.Append(Engine.Tags.to_hex((id >> 12) & 15));
		id = id << 4;
	    }
	    for (int i = 0; i < 4; i++) {
		array.Append(Engine.Tags.to_hex(tag[i]));
	    }
	    return array.ToString();
	}
        private static char to_hex(char c)
	{
	    if (c >= 'a' && c <= 'f') {
		return (char) (c - 32);
	    }
	    return c;
	}
        private static char to_hex(int d)
	{
	    if (d < 10) {
		return (char) (d + '0');
	    }
	    return (char) (d + 'A' - 10);
	}
        private static bool is_hex(char c)
	{
	    return (c >= '0' && c <= '9') || (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f');
	}
    }
}
