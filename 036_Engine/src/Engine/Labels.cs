/*
 * String helpers for names written as a base name optionally followed by a label part that starts
 * at the first '{', or in mangled form as base#label#label with an optional trailing wild piece.
 * Label parsing, interning and matching are left to utl_mgd.LabelTrie and LabelSet; these methods
 * split off the base name and rebuild the result as the base plus the LabelSet's own string form.
 * LookupPossiblyWild and FindBinding find dictionary entries whose base name equals the query's
 * and whose labels unify with it.
 */
using System;
using System.Collections;

namespace Engine
{
    public struct Labels
    {
        /// <summary>
        /// Holds just '#', set by the static constructor, as the separator between mangled label
        /// pieces.
        /// </summary>
        public static char[] s_sharp;
        public static string SplitName(string s)
	{
	    int index = s.IndexOf('{');
	    if (index != -1) {
		return s.Substring(0, index);
	    } else {
		return s;
	    }
	}
        public static utl_mgd.LabelSet SplitLabels(string s)
	{
	    return utl_mgd.LabelTrie.InternLabels(s);
	}
        public static string SplitMangledName(string s)
	{
	    int index = s.IndexOf('#');
	    if (index != -1) {
		return s.Substring(0, index);
	    } else {
		return s;
	    }
	}
        /// <summary>
        /// Example: "f#a#b#wild" splits into the pieces a, b and wild; the trailing "wild" is
        /// dropped and sets the wild flag, leaving a and b. A string without '#' gives the empty
        /// set.
        /// </summary>
        public static utl_mgd.LabelSet SplitMangledLabels(string s)
	{
	    int index = s.IndexOf('#');
	    if (index == -1) {
		return utl_mgd.LabelTrie.Empty();
	    }
	    s = s.Substring(index + 1);
	    string[] array = s.Split(Engine.Labels.s_sharp);
	    int length = array.Length - 1;
	    bool wild = false;
	    if (array[length].Equals("wild")) {
		wild = true;
		string[] array_1 = new string[length];
		for (int i = 0; i < length; i++) {
		    array_1[i] = array[i];
		}
		array = array_1;
	    }
	    return utl_mgd.LabelTrie.InternLabels(array, wild);
	}
        public static string Unmangle(string mangled)
	{
	    utl_mgd.LabelSet array = Engine.Labels.SplitMangledLabels(mangled);
	    int index = mangled.IndexOf('#');
	    string text;
	    if (index != -1) {
		text = mangled.Substring(0, index);
	    } else {
		text = mangled;
	    }
	    string text_1 = array.ToString();
	    return text + text_1;
	}
        /// <summary>
        /// Gives the same result as the one-argument overload, but also reports through wild
        /// whether the parsed labels are wild.
        /// </summary>
        public static string Canonicalize(string s, ref bool wild)
	{
	    utl_mgd.LabelSet array = utl_mgd.LabelTrie.InternLabels(s);
	    wild = array.Wild();
	    int index = s.IndexOf('{');
	    string text;
	    if (index != -1) {
		text = s.Substring(0, index);
	    } else {
		text = s;
	    }
	    string text_1 = array.ToString();
	    return text + text_1;
	}
        public static string Canonicalize(string s)
	{
	    utl_mgd.LabelSet array = utl_mgd.LabelTrie.InternLabels(s);
	    int index = s.IndexOf('{');
	    string text;
	    if (index != -1) {
		text = s.Substring(0, index);
	    } else {
		text = s;
	    }
	    string text_1 = array.ToString();
	    return text + text_1;
	}
        public static string ForceWild(string s)
	{
	    utl_mgd.LabelSet array = utl_mgd.LabelTrie.InternLabels(s);
	    array = utl_mgd.LabelTrie.WithWild(array, true);
	    int index = s.IndexOf('{');
	    string text;
	    if (index != -1) {
		text = s.Substring(0, index);
	    } else {
		text = s;
	    }
	    string text_1 = array.ToString();
	    return text + text_1;
	}
        /// <summary>
        /// The base names must match exactly before the label sets are compared; the argument order
        /// is kept in the LabelSet.Unifies call.
        /// </summary>
        public static bool Unifies(string c, string c_non_wild)
	{
	    string text;
	    int index = c.IndexOf('{');
	    string text_1;
	    if (index != -1) {
		text_1 = c.Substring(0, index);
	    } else {
		text_1 = c;
	    }
	    int index_1 = c_non_wild.IndexOf('{');
	    if (index_1 != -1) {
		text = c_non_wild.Substring(0, index_1);
	    } else {
		text = c_non_wild;
	    }
	    if (!text_1.Equals(text)) {
		return false;
	    }
	    utl_mgd.LabelSet array = utl_mgd.LabelTrie.InternLabels(c);
	    utl_mgd.LabelSet array_1 = utl_mgd.LabelTrie.InternLabels(c_non_wild);
	    return array.Unifies(array_1);
	}
        /// <summary>
        /// A non-wild key is a direct lookup. A wild key triggers a linear scan that returns the
        /// value of the first entry, in Hashtable enumeration order, that has the same base name
        /// and unifying labels, or null if none does.
        /// </summary>
        public static object LookupPossiblyWild(string c, IDictionary d)
	{
	    utl_mgd.LabelSet array = utl_mgd.LabelTrie.InternLabels(c);
	    if (!array.Wild()) {
		return d[c];
	    }
	    int index = c.IndexOf('{');
	    string text;
	    if (index != -1) {
		text = c.Substring(0, index);
	    } else {
		text = c;
	    }
	    string text_1 = text;
	    foreach (DictionaryEntry array_1 in d) {
		    string text_2 = array_1.Key as string;
		    string text_3 = Engine.Labels.SplitName(text_2);
		    if (!text_1.Equals(text_3)) {
			continue;
		    }
		    utl_mgd.LabelSet array_2 = Engine.Labels.SplitLabels(text_2);
		    if (array.Unifies(array_2)) {
			object object_1 = array_1.Value;
			return object_1;
		    }
		}
	    return null;
	}
        /// <summary>
        /// Works like the wild branch of LookupPossiblyWild, but always scans, even for a non-wild
        /// s, and returns the matching key rather than its value.
        /// </summary>
        public static string FindBinding(string s, IDictionary d)
	{
	    int index = s.IndexOf('{');
	    string text;
	    if (index != -1) {
		text = s.Substring(0, index);
	    } else {
		text = s;
	    }
	    string text_1 = text;
	    utl_mgd.LabelSet array = utl_mgd.LabelTrie.InternLabels(s);
	    foreach (DictionaryEntry array_1 in d) {
		    string text_2 = array_1.Key as string;
		    string text_3 = Engine.Labels.SplitName(text_2);
		    if (!text_1.Equals(text_3)) {
			continue;
		    }
		    utl_mgd.LabelSet array_2 = Engine.Labels.SplitLabels(text_2);
		    if (array.Unifies(array_2)) {
			return text_2;
		    }
		}
	    return null;
	}
        static Labels()
	{
	    s_sharp = "#".ToCharArray();
	}
    }
}
