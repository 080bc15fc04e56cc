using System;
using System.Collections;
using System.Globalization;
using alnerex;
using utl_mgd;

namespace Engine
{
	public class Scan
	{
		// Scan helpers
		public delegate bool AtomProcessor(object x, int depth, System.Collections.Stack output);
		public delegate bool ListProcessor(PCons c, int depth, System.Collections.Stack output);

		// Standard iterator for expression trees:
		// - to replace arbitrary atoms subexpressions, return true and push onto 'output',
		//   else return false to the shebang does it's thing.
		// - to replace arbitrary lists, return true and push the replacement onto
		//   'output', else return false, and the
		//   default iterator will descend into the sublist.
		public static object ProcessRecursive(
			object expr,
			AtomProcessor ap,
			ListProcessor lp
		)
		{	// iterative version
			// Depth counts how many list levels are open. It rises when a list is descended into
			// and falls when its end marker is handled, so processors see 0 only for the top-level
			// list.
			int depth = 0;
			System.Collections.Stack input;	// for building trees
			System.Collections.Stack output;	// for preemptive results

			// Stacks of objects to be processed or used for results

			output = new System.Collections.Stack();
			input = new System.Collections.Stack();

			// The whole tree is handled with explicit stacks, so deep expressions cannot overflow
			// the call stack. On return exactly one finished value is expected on the output
			// stack.
			input.Push(expr);

			// Iterate over tree until there's nothing left on the input 
			// stack. Anything left on the output stack at the end is
			// the result.

			if (input.Count > 0)
				do
				{
					object t = input.Pop();
					PCons c;

					// Special marker denotes end of list

					if (HandleListOutput(t, output))
						--depth;

					// Non-list: use custom processor if available, else just
					// leave on output stack to be gathered into lists above.
					
					else if ((c = t as PCons) == null)
						// atom: need not be a Symbol
					{	if (ap == null || !ap(t, depth, output))
							output.Push(t);
					}

					// Unmarked non-empty list: use custom processor if available,
					// else just descend into it.
					else if (lp == null || !lp(c, depth, output))
					{
						// Only a list that no processor replaced is descended into. A replaced
						// list is not visited again, so nested forms inside a replacement are left
						// as they are.
						HandleListInput(c, input, output);
						++depth;
					}
				}
				while (input.Count > 0);

			// Return stacked results

			return output.Pop();
		}

		// 
		// Special list pushed between elements in input stack. The output
		// stack is pushed with the usual magical list elements, and the marker.
		public static bool HandleListOutput(object x, System.Collections.Stack output)
		{
			// Lists are rebuilt here: the input stack got the marker first and then the elements
			// front to back, so they are popped back to front and their results sit on the output
			// stack in reverse above the marker. Popping down to the marker therefore yields the
			// elements front to back again, and the new list is built in that order. For (a b c)
			// the output stack holds marker, a, b, c with c on top.
			if (x == s_list_marker)
			{
				PCons first = null;
				PCons tail = null;
				object t = output.Pop();

				while (t != s_list_marker)
				{
					PCons cell = new PCons(t, (PCons)null);

					if (first == null)
						first = cell;
					else
						tail.tl = cell;

					tail = cell;
					t = output.Pop();
				}

				// An empty run between markers pushes null, so a list whose elements were all
				// replaced by nothing becomes the empty list.
				output.Push(first);	// end this list
				return true;
			}

			return false;
		}
		//
		public static void HandleListInput(
			PCons c,
			System.Collections.Stack input,
			System.Collections.Stack output
			)
		{
			// put end-of-list markers onto item and output stack
			input.Push(s_list_marker);
			// The output marker fences off this list's results from its siblings, and the input
			// marker is popped only after every element has been handled, which is what triggers
			// the rebuild.
			output.Push(s_list_marker);

			for (PCons t = c; t != null; t = t.tl)
				input.Push(t.hd);
		}
		//
		// Several list processors: the first one that handles a list wins

		public class LPMulti
		{
			public ListProcessor[] processors;

			public LPMulti(ListProcessor[] p)
			{
				processors = p;
			}

			public bool Process(PCons c, int depth, System.Collections.Stack output)
			{
				for (int i = 0; i < processors.Length; ++i)
					if (processors[i](c, depth, output))
						return true;

				return false;
			}
		}
		// processors dispatch
		public static ListProcessor ListProcessMulti(ListProcessor[] processors)
		{
			LPMulti lpmulti = new LPMulti(processors);
			return new ListProcessor(lpmulti.Process);
		}

		// test a bit in a flag set
		public static bool HasFlag(int flags, int f)
		{
			return (flags & f) != 0;
		}

		// walks tree looking for first item that matches predicate
		public delegate bool EPredicate(object p);

		public static object FindSub(EPredicate p, object expr)
		{	// iterative version

			System.Collections.Stack input;	// for expression tree
			object t;

			// Stack of objects to be examined

			input = new System.Collections.Stack();

			input.Push(expr);
			if (input.Count > 0)
				do
				{
					t = input.Pop();

					// Predicate called on encounter: have match

					if (p(t))
						return t;

					// Unmarked List: continue.
					//
					PCons c = t as PCons;
					if (c != null)
						do
						{
							input.Push(c.hd);
							c = c.tl;
						}
						while (c != null);
				}
				while (input.Count > 0);

			// Search tree exhausted, nothing found.

			return null;
		}

		// walks a list looking for first element that matches predicate
		public static object FindIf(EPredicate p, PCons c)
		{
			for (; c != null; c = c.tl)
				if (p(c.hd))
					return c.hd;

			return null;
		}

		// the object as a Symbol, or null
		public static Symbol AsSymbol(object x)
		{
			return x as Symbol;
		}
		// predicate to compare for equality
		public class Is
		{
			public object x;

			public Is(object _x)
			{
				x = _x;
			}

			public bool IsEqual(object y)
			{
				// Casting y to Symbol does not change the reference, so this is plain reference
				// equality.
				Symbol T = y as Symbol;

				if (T != null)
					y = T;	// dereference 

				return x == y;
			}
		}
		// predicate to match block terminator names (lowercase, unfonted only)
		private sealed class BlockTerms : System.Collections.Hashtable
		{
			public BlockTerms()
			{
				this["mc_find"] = true;
				this["mc_minerr"] = true;
				this["mc_minimize"] = true;
				this["mc_maximize"] = true;
				this["mc_odesolve"] = true;
				this["mc_pdesolve"] = true;
			}
		};
		private static BlockTerms s_block_terminators = new BlockTerms();

		// markers left in place of embedded subexpressions and of list ends
		private static object s_embed_marker = "embed marker";
		private static object s_splice_marker = "splice marker";
		private static object s_list_marker = "list marker";

		public static bool IsBT(object a)
		{
			if (a is Symbol)
			{
				// The comparison ignores font tags and case, so "MC_Find" with any font tag counts
				// as a block terminator.
				string s = Tags.StripFontTag(a.ToString()).ToLower();
				return s_block_terminators.Contains(s);
			}

			return false;
		}
		//

		public bool IsAgg(object a)
		{
			if (a is Symbol)
			{
				string name = a.ToString();

				// A '%'-prefixed symbol counts as an aggregate only if it is not also one of the
				// embedded form heads.
				return !IsEmbedded(a)
					&& name.Length > 0 && name[0] == '%';
			}

			return false;
		}

		// raw aggregate number
		public static bool IsNumberedAgg(object a)
		{
			if (a is Symbol)
			{
				string ns = a.ToString();
				int n;

				if (ns.Length > 0 && ns[0] == '%'
					&& Int32.TryParse(ns.Substring(1),
						NumberStyles.Integer,
						NumberFormatInfo.InvariantInfo,
						out n)
					)
					return true;
			}
			return false;
		}
		public static object GetNumberedAgg(object x, object children)
		{
			if (x is Symbol)
			{
				string ns = x.ToString();
				int n;

				if (ns.Length > 0 && ns[0] == '%'
					&& Int32.TryParse(ns.Substring(1),
						NumberStyles.Integer,
						NumberFormatInfo.InvariantInfo,
						out n)
					)
				{
					// The number after '%' indexes the children array. An index that is out of
					// range, or children that are not an array, give null. A negative number
					// passes TryParse and would make the array index throw.
					if (children is object[] array)
						return n < array.Length ? array[n] : null;
				}
			}
			return null;
		}

		public bool IsEmbedded(object a)
		{
			a = StandardBuiltins.no_tag_or_labels(a);

			return a == m_define_symeval || a == m_unquote || a == m_comma ||
				a == m_bindings_symbol || a == m_bindings_looped_symbol ||
				a == m_undefine_subscripts;
		}

		public static bool IsUIResult(object a)
		{
			if (a is Symbol)
			{
				string s = a.ToString();

				return s.Equals("%-") || s.StartsWith("ui_result");
			}

			return false;
		}

		// Scan scratchpad after test for finding aggregates

		public Object ScanEmbeddedOrAgg(object expr)
		{
			object o;
			ScanEmbedded se = new ScanEmbedded(this);
			o = Scan.ProcessRecursive(expr,
				new AtomProcessor(se.ScanAtom),
				new ListProcessor(se.ScanList));

			// Returns a two-element list: the extracted subexpressions in order of appearance,
			// then the tree with markers left in their place. Pass both to SubstituteEmbeddedOrAgg
			// to restore the tree.
			return new PCons(PCons.nreverse(se.m_embedded), new PCons(o, (PCons)null));
		}
		//

		// embedded and aggregate scan state
		public class ScanEmbedded
		{
			public Scan m_scan;
			public PCons m_embedded;	// accumulate list

			// 
			public ScanEmbedded(Scan s)
			{
				m_scan = s;
			}

			public bool ScanAtom(object x, int depth, System.Collections.Stack output)
			{
				if (m_scan.IsAgg(x))
				{
					x = alnerex.StandardBuiltins.no_tag_or_labels(x);

					// "%@" leaves a splice marker, so its value is later spliced into the
					// enclosing list instead of being inserted as a single element.
					if (x.ToString().Equals("%@"))
						output.Push(s_splice_marker);
					else
						output.Push(s_embed_marker);

					// Entries are prepended, so this list ends up in reverse order of appearance
					// until it is reversed.
					m_embedded = new PCons(x, m_embedded);
					return true;
				}

				return false;
			}

			public bool ScanList(PCons c, int depth, System.Collections.Stack output)
			{
				// At depth 0 the list is the top-level expression itself, so an embedded head
				// there is kept and descended into rather than being swapped out whole.
				if (depth > 0 && m_scan.IsEmbedded(c.hd))
				{
					output.Push(s_embed_marker);
					m_embedded = new PCons(c, m_embedded);
					return true;
				}

				return false;
			}
		}

		// Swap back the embedded expressions in place of the MC_-embedded
		// atoms put in place by scanning (or equivalent):

		public object SubstituteEmbeddedOrAgg(PCons subexprs, object expr)
		{
			Substitute s = new Substitute(subexprs);
			return ProcessRecursive(expr, new AtomProcessor(s.SubsAtom), null);
		}

		public class Substitute
		{
			public PCons m_subexprs;

			public Substitute(PCons s)
			{
				m_subexprs = s;
			}

			public bool SubsAtom(object x, int depth, System.Collections.Stack output)
			{
				// Markers are consumed in the same order that ProcessRecursive met them while
				// scanning. The subexprs list must therefore be in that order, which is why
				// ScanEmbeddedOrAgg reverses its accumulated list. If there are more markers than
				// subexpressions, the hd access on an exhausted list fails.
				if (x == s_embed_marker)
				{
					output.Push(m_subexprs.hd);
					m_subexprs = m_subexprs.tl;
					return true;
				}
				else if (x == s_splice_marker)
				{	// likely singleton:
					// The spliced subexpression is a list whose elements are pushed one by one, so
					// they become separate elements of the enclosing list. The chain is reversed
					// first because the output stack is read back to front when the list is
					// rebuilt.
					PCons chain = m_subexprs.hd as PCons;
					// the output stack holds lists back to front
					chain = PCons.reverse(chain);
					while (chain != null)
					{
						output.Push(chain.hd);
						chain = chain.tl;
					}

					m_subexprs = m_subexprs.tl;
					return true;
				}

				return false;
			}
		}

		// Scan scratchpad to test for interesting things

		public Object DoScan(object expr)
		{
			int scan_flags = 0;	// use bit flags, it's scalable
			object x;
			PCons c;
			string result_tag = null;

			Stack input = new Stack();
			// expression tree which may contain shared subexpresions

			// Stack of objects to be examined, with some (lists) expanded inline

			input.Push(expr);
			if (input.Count > 0)
				do
				{
					x = input.Pop();

					// The traversal is flat: list structure is ignored and every atom in the tree
					// is visited once per occurrence. Shared subtrees are visited again each time
					// they appear.
					if ((c = x as PCons) != null)
					{
						// feed list one elemnt at a time into scan object loop, for more
						// flatenning of the list:

						do
						{
							input.Push(c.hd);
							c = c.tl;
						}
						while (c != null);
					}
					else
					{
						Symbol sym = x as Symbol;
						object b;

						// use the base of a Symbol; the placeholder's tag
						// is the result tag.

						if (sym != null)
						{
							b = sym.Base;

							// If several placeholders occur, the last one popped decides the
							// result tag.
							if (b == m_placeholder)
							{
								if (sym.Tag != null)
									result_tag = sym.Tag.ToString();
								else
									result_tag = "0x00000000";	// always enter edit mode, don't have cookie handy
							}
						}
						else
							b = x;

						// locates all Block Terminator symbols, regardless of tag

						if (IsBT(b))
							scan_flags |= HAS_SOLVE_BLOCK;

						// aggregates

						else if (IsAgg(b))
						{
							scan_flags |= HAS_EMBEDDED_OR_AGG;

							// "%-" marks a sibling aggregate. Any other name starting with '%'
							// counts as a child aggregate.
							if (b.ToString().Equals("%-"))
								scan_flags |= HAS_SIBLING_AGG;
							else
								scan_flags |= HAS_CHILD_AGG;
						}

						// unlabeled symeval triggers preprocessing:

						else if (b == m_symbolic)
						{
							scan_flags |= HAS_SYM;
							scan_flags |= NEEDS_PREPROCESSING;
						}

						else if (b == m_solveblock)
						{
							scan_flags |= HAS_SOLVE_BLOCK;
						}
						else if (IsEmbedded(b))
						{
							scan_flags |= HAS_EMBEDDED_OR_AGG;

							if (b == m_bindings_symbol || b == m_bindings_looped_symbol ||
								b == m_undefine_subscripts)
							{
								scan_flags |= NEEDS_PREPROCESSING;
							}
						}

						// ignore.
					}
				}
				while (input.Count > 0);

			// Return unencoded flags and optional result tag
			return new PCons(scan_flags, new PCons(result_tag, (PCons)null));
		}
		// expression needs preprocessing before evaluation
		public static int NEEDS_PREPROCESSING = 1 << 5;


		// Symbolic evaluations whose expression contains UI results and whose
		// parameter list contains mc_solve get the expression wrapped in a comma form.

		// Match f in "symbolic e c? f"

		public bool PreprocessSym1(PCons c, int depth, System.Collections.Stack output)
		{
			// Plain symbolic forms have the parameter list d as their first argument and the
			// expression e as their second. The define forms carry a target first, then e, then d,
			// which is why h advances one extra step for them.
			if (c.hd == m_symbolic || c.hd == m_define_symeval ||
				c.hd == m_define1_symbolic || c.hd == m_define_only_symbolic)
			{
				// This assumes at least two arguments for the plain form and three for the define
				// forms. Shorter lists fail on the tl and hd accesses.
				PCons q = c.tl;	// symeval
				PCons h = q.tl;
				object e = h.hd;		// f, maybe formatted (f:3*f + h)
				PCons d;
				PCons pcons;

				if (c.hd == m_symbolic)
					d = q.hd as PCons;
				else
				{
					h = h.tl;
					d = h.hd as PCons;
				}


				// if it contains CSheet-only ui vex
				if (FindSub(new EPredicate(IsUIResult), e) != null &&
					// if the parameter list contains mc_solve(..)
					FindIf(new EPredicate(new Is(m_mc_solve).IsEqual), d) != null)
				{
					e = new PCons(m_comma, new PCons(e, (PCons)null));

					// Finally rebuild the expression

					if ((object)c.hd == (object)m_symbolic)
					{
						// For the plain form, d is put back before e, keeping the original
						// argument order.
						pcons = new PCons(m_symbolic, new PCons(d, new PCons(e, (PCons)null)));
					}
					else	// define forms
					{
						// Assemble assignment list in the same order as in the original
						pcons = new PCons(c.hd, new PCons(c.tl.hd, new PCons(e,
							new PCons(d, (PCons)null))));
					}

					output.Push(pcons);
					return true;
				}
			}
			return false;
		}

		//
		/// <summary>
		/// List processor that replaces a list headed by the given symbol with
		/// the result of calling the given function on the list's first argument.
		/// </summary>
		public class PreprocessBindings
		{
			public Symbol m_symbol;
			public Function m_func;

			public PreprocessBindings(Symbol s, Function f)
			{
				m_symbol = s;
				m_func = f;
			}

			public bool Process(PCons c, int depth, Stack output)
			{
				if (c.hd == m_symbol)
				{
					object[] v = { c.tl.hd };

					// Only the first argument is passed to the function, and its return value
					// replaces the whole list. The result is not scanned again.
					output.Push(m_func.Invoke(v));
					return true;
				}

				return false;
			}
		}

		// apply this list preprocessor to toplevel expressions in worksheet
		public object PreprocessToplevel(
			object expr,
			Function bindings_func,		// bindings
			Function looped_func,		// bindings looped
			Function unsubscripts_func)		// undefine subscripts
		{
			PreprocessBindings bindings =
				new PreprocessBindings(m_bindings_symbol, bindings_func);
			PreprocessBindings loopers =
				new PreprocessBindings(m_bindings_looped_symbol, looped_func);
			PreprocessBindings unsubscripts =
				new PreprocessBindings(m_undefine_subscripts, unsubscripts_func);

			// replace actual symeval arguments?
			ListProcessor ae = new ListProcessor(PreprocessSym1);
			// dispatch
			ListProcessor bdg = new ListProcessor(bindings.Process);
			ListProcessor bdg2 = new ListProcessor(loopers.Process);
			ListProcessor usr = new ListProcessor(unsubscripts.Process);

			// Order matters: the first processor that accepts a list wins. PreprocessSym1 is tried
			// before the bindings expanders, and the symbol heads never overlap.
			ListProcessor[] processors = new ListProcessor[4];
			processors[0] = ae;
			processors[1] = bdg;
			processors[2] = bdg2;
			processors[3] = usr;

			// return merged results from all preprocessing listprocessors
			ListProcessor p = new ListProcessor(new LPMulti(processors).Process);

			// return modified tree
			return ProcessRecursive(expr, null, p);
		}

		//

		// Cookie representation for scan flags
		public static int HAS_SOLVE_BLOCK = 1 << 0;	// solve block or block terminator
		public static int HAS_SYM = 1 << 1;	// symbolic evaluation
		public static int HAS_EMBEDDED_OR_AGG = 1 << 2;	// embedded form or aggregate
		public static int HAS_CHILD_AGG = 1 << 3;	// child aggregate
		public static int HAS_SIBLING_AGG = 1 << 4;	// sibling aggregate "%-"

		//

		public Scan(
			Symbol s1,	// MC_SYMBOLIC
			Symbol s2,	// MC_SOLVE
			Symbol s3,	// MC_PLACEHOLDER
			Symbol s4,	// MC_DEFINE_SYMEVAL
			Symbol s5,	// MC_DEFINE1_SYMBOLIC
			Symbol s6,	// MC_DEFINE_ONLY_SYMBOLIC
			Symbol s7,	// MC_MCSOLVE
			Symbol s8,	// MC_UNQUOTE
			Symbol s9,	// MC_COMMA
			Symbol s10,	// MC_BINDINGS
			Symbol s11,	// MC_BINDINGS_LOOPED
			Symbol s12	// MC_UNSUBSCRIPTS
			)
		{
			m_symbolic = s1;
			m_solveblock = s2;
			m_placeholder = s3;
			m_define_symeval = s4;
			m_define1_symbolic = s5;
			m_define_only_symbolic = s6;
			m_mc_solve = s7;
			m_unquote = s8;
			m_comma = s9;
			m_bindings_symbol = s10;
			m_bindings_looped_symbol = s11;
			m_undefine_subscripts = s12;
		}

		private Symbol m_symbolic;	// MC_SYMBOLIC
		private Symbol m_solveblock;	// MC_SOLVE
		private Symbol m_placeholder;	// MC_PLACEHOLDER
		private Symbol m_define_symeval;	// MC_DEFINE_SYMEVAL
		private Symbol m_define1_symbolic;	// MC_DEFINE1_SYMBOLIC
		private Symbol m_define_only_symbolic;	// MC_DEFINE_ONLY_SYMBOLIC
		private Symbol m_mc_solve;	// MC_MCSOLVE
		private Symbol m_unquote;	// MC_UNQUOTE
		private Symbol m_comma;	// MC_COMMA
		private Symbol m_bindings_symbol;	// MC_BINDINGS
		private Symbol m_bindings_looped_symbol;	// MC_BINDINGS_LOOPED
		private Symbol m_undefine_subscripts;	// MC_UNSUBSCRIPTS
	} /* Scan */
	//

	internal class UpdateRuntimeOptionsUnitSystem : FunctionBase
	{
		public override object Invoke(object[] args)
		{
			Mcd.UnitSystem s = args[1] as Mcd.UnitSystem;
			Mcd.RuntimeOptions o = args[0] as Mcd.RuntimeOptions;

			// args[0] must be RuntimeOptions. Any other type gives null, and the assignment
			// throws.
			o.m_unit_system = s;

			return s;
		}
	}

	internal class _ErrorDictFromObject : FunctionBase
	{
		// build an error dictionary from the object
		public override object Invoke(object[] args)
		{
			object err;
			err = args[0];

			return StandardBuiltins.ErrorDictFromObject(err);
		}
	}

	// Tree id for a tag string
	internal class TreeFromTag : FunctionBase
	{
		// 
		public override object Invoke(object[] args)
		{
			uint tree = 0U;

			// A null tag gives tree 0.
			if (args[0] != null)
			{
				tree = Interp.s_engine.TreeFromTag(args[0].ToString());
			}

			return tree;
		}
	}

	// expand a list of variables into type, value, location and labels keys
	internal class ExpandTranslatorDefs : FunctionBase
	{
		// build variable lists for compiling vir

		public override object Invoke(object[] args)
		{
			int x;	// 0..n
			int xx;	// 2..n*4
			Symbol Qtsym;	// successive variable names
			PCons Qtail;	// cdr tail
			string qstr;	// convert to string
			string[] lst;	// send back to lsp thing

			Qtail = args[0] as PCons;
			if (Qtail != null)
			{
				// Each variable gets four consecutive slots. xx points at the third slot of each
				// group, so for variable x the entries land at 4x through 4x+3. With two
				// variables, the array has 8 entries.
				int l = PCons.length(Qtail);
				lst = new string[l * 4];

				for (x = 0, xx = 2; x < l; ++x, xx += 4)
				{
					Qtsym = Qtail.hd as Symbol;
					if (Qtsym == null)
						throw new Condition("bad_variable");

					// Wildcard variables are rejected, and the label is included in the condition
					// when there is one.
					if (Qtsym.Wild)
					{
						if (Qtsym.Tag != null)
							throw new Condition("bad_wildcard_label", Qtsym.Tag.ToString());
						else
							throw new Condition("bad_wildcard_label");
					}

					// Remove Version Tag:
					qstr = Qtsym.ToString();
					qstr = Tags.StripTag(qstr);	// removes Tag+Versions

					Qtail = Qtail.tl;

					// Rebuild String without Version Tag
					lst[xx - 2] = "type " + qstr;
					lst[xx - 1] = "value " + qstr;
					lst[xx] = "location " + qstr;
					lst[xx + 1] = "labels " + qstr;
				}
			}
			else
				lst = null;

			return lst;
		}
	}

	internal class RekeyDict : FunctionBase
	{
		// 

		// Add versions back to the specified object's keys

		public override object Invoke(object[] args)
		{
			IDictionary old_dict;
			LabeledDictionary new_dict;
			string s;

			// the new key suffix

			string key2 = args[0].ToString();

			object k = args[1];

			// Only a dictionary gets rekeyed into a new LabeledDictionary

			old_dict = k as IDictionary;

			if (old_dict == null)
				return k;

			new_dict = new LabeledDictionary();

			foreach (object k2 in old_dict.Keys)
			{
				s = k2 as string;
				// Only string keys starting with '%' are carried over. All other keys are dropped,
				// and the four "_raw" entries are renamed under the new suffix.
				if (s != null && s.StartsWith("%"))
					new_dict[k2] = old_dict[k2];
			}

			// A missing "_raw" key in the old dictionary simply leaves null under the new key,
			// because IDictionary indexers return null for absent keys in the non-generic
			// Hashtable style.
			new_dict["type " + key2] = old_dict["type _raw"];
			new_dict["value " + key2] = old_dict["value _raw"];
			new_dict["location " + key2] = old_dict["location _raw"];
			new_dict["labels " + key2] = old_dict["labels _raw"];

			return new_dict;
		}
	} /* RekeyDict */

	// build agg or iferr or symeval tag and return encoded string
	internal sealed class TagEncoder
	{
		//
		public int region_id;

		//
		public TagEncoder(int id)
		{
			region_id = id;
		}

		//
		public string encode(string tag)
		{
			return Tags.EncodeRegionID(region_id, tag);
		}
	}
	//
	internal class ReadWithRegionID : FunctionBase
	{
		// lisp interpreter
		public Interpreter m_interpreter;

		public ReadWithRegionID(Interpreter i)
		{
			m_interpreter = i;
		}

		// (read-with-region-id id text): the form in text, its tags encoded with the region id
		public override object Invoke(object[] args)
		{
			TagEncoder e = new TagEncoder(Convert.ToInt32(args[0]));
			return m_interpreter.read(args[1].ToString(), new TagFunction(e.encode));
		}
	}

	// FindErrors
	internal class HasErrors : FunctionBase
	{
		// 
		public override object Invoke(object[] args)
		{
			IDictionary err = args[0] as IDictionary;

			if (err != null && err.Contains("%errors"))
				return true;	// t and nothing

			return null;	// false
		}

	}

	// Union of two states: keys of the first state win, missing keys
	// are taken from the second

	internal class MergeState : FunctionBase
	{
		// 
		public override object Invoke(object[] args)
		{
			IDictionary d1 = null;
			IDictionary d2 = args[1] as IDictionary;

			object k;

			// With no second dictionary, the first argument is returned as it is, without copying.
			if (d2 == null)
				return args[0];

			IDictionary d = args[0] as IDictionary;

			// a LabeledDictionary copies itself
			LabeledDictionary ld = args[0] as LabeledDictionary;

			if (ld != null)
			{
				// The first state is copied before merging, so neither input dictionary is
				// modified.
				d1 = ld.Copy() as IDictionary;
			}
			else
			{
				if ((d = args[0] as IDictionary) != null)
					d1 = CollectionUtils.CopyDict(d as IDictionary);
			}

			// Anything but deep-copyable stuff stops us...

			if (d1 == null)
				return null;

			foreach (object k2 in d2.Keys)
			{
				k = k2;

				// Keys already present in the first state are kept even when their value is null.
				if (!d1.Contains(k))
					d1[k] = d2[k];
			}

			return d1;
		}
	}

	// Closure support
	//

	internal class Task0 : Task
	{
		public TaskDelegate0 dg;

		public Task0(TaskDelegate0 _dg)
		{
			dg = _dg;
		}

		// script for each task
		public virtual void Do()
		{
			dg();
		}
	}
	//

	internal class Task1<T1> : Task
	{
		//
		public T1 t1;
		public TaskDelegate1<T1> dg;

		public Task1(TaskDelegate1<T1> _dg, T1 _t1)
		{
			t1 = _t1;
			dg = _dg;
		}

		// script for each task
		public virtual void Do()
		{
			dg(t1);
		}
	}
	//

	internal class Task2<T1, T2> : Task
	{
		//
		public T1 t1;
		public T2 t2;
		public TaskDelegate2<T1, T2> dg;

		public Task2(TaskDelegate2<T1, T2> _dg, T1 _t1, T2 _t2)
		{
			t1 = _t1;
			t2 = _t2;
			dg = _dg;
		}

		// script for each task
		public virtual void Do()
		{
			dg(t1, t2);
		}
	}
	//

	internal class Task3<T1, T2, T3> : Task
	{
		//
		public T1 t1;
		public T2 t2;
		public T3 t3;
		public TaskDelegate3<T1, T2, T3> dg;

		public Task3(TaskDelegate3<T1, T2, T3> _dg, T1 _t1, T2 _t2, T3 _t3)
		{
			t1 = _t1;
			t2 = _t2;
			t3 = _t3;
			dg = _dg;
		}

		// script for each task
		public virtual void Do()
		{
			dg(t1, t2, t3);
		}
	}
	//

	internal class Task4<T1, T2, T3, T4> : Task
	{
		//
		public T1 t1;
		public T2 t2;
		public T3 t3;
		public T4 t4;
		public TaskDelegate4<T1, T2, T3, T4> dg;

		public Task4(TaskDelegate4<T1, T2, T3, T4> _dg, T1 _t1, T2 _t2, T3 _t3, T4 _t4)
		{
			t1 = _t1;
			t2 = _t2;
			t3 = _t3;
			t4 = _t4;
			dg = _dg;
		}

		// script for each task
		public virtual void Do()
		{
			dg(t1, t2, t3, t4);
		}
	}
	//

	internal class Task5<T1, T2, T3, T4, T5> : Task
	{
		//
		public T1 t1;
		public T2 t2;
		public T3 t3;
		public T4 t4;
		public T5 t5;
		public TaskDelegate5<T1, T2, T3, T4, T5> dg;

		public Task5(
			TaskDelegate5<T1, T2, T3, T4, T5> _dg,
			T1 _t1, T2 _t2, T3 _t3, T4 _t4, T5 _t5
			)
		{
			t1 = _t1;
			t2 = _t2;
			t3 = _t3;
			t4 = _t4;
			t5 = _t5;
			dg = _dg;
		}

		// script for each task
		public virtual void Do()
		{
			dg(t1, t2, t3, t4, t5);
		}
	}
	//

	internal class Task6<T1, T2, T3, T4, T5, T6> : Task
	{
		//
		public T1 t1;
		public T2 t2;
		public T3 t3;
		public T4 t4;
		public T5 t5;
		public T6 t6;
		public TaskDelegate6<T1, T2, T3, T4, T5, T6> dg;

		public Task6(
			TaskDelegate6<T1, T2, T3, T4, T5, T6> _dg,
			T1 _t1, T2 _t2, T3 _t3, T4 _t4, T5 _t5, T6 _t6
			)
		{
			t1 = _t1;
			t2 = _t2;
			t3 = _t3;
			t4 = _t4;
			t5 = _t5;
			t6 = _t6;
			dg = _dg;
		}

		// script for each task
		public virtual void Do()
		{
			dg(t1, t2, t3, t4, t5, t6);
		}
	}
	//

	internal class Task7<T1, T2, T3, T4, T5, T6, T7> : Task
	{
		//
		public T1 t1;
		public T2 t2;
		public T3 t3;
		public T4 t4;
		public T5 t5;
		public T6 t6;
		public T7 t7;
		public TaskDelegate7<T1, T2, T3, T4, T5, T6, T7> dg;

		public Task7(
			TaskDelegate7<T1, T2, T3, T4, T5, T6, T7> _dg,
			T1 _t1, T2 _t2, T3 _t3, T4 _t4, T5 _t5, T6 _t6, T7 _t7
			)
		{
			t1 = _t1;
			t2 = _t2;
			t3 = _t3;
			t4 = _t4;
			t5 = _t5;
			t6 = _t6;
			t7 = _t7;
			dg = _dg;
		}

		// script for each task
		public virtual void Do()
		{
			dg(t1, t2, t3, t4, t5, t6, t7);
		}
	}

	// Hands out increasing handle numbers, guarded by a mutex
	internal class HandleFactory
	{
		// Object instances are normally globals
		private int m_count;

		private SafeMutex m_mutex;

		public HandleFactory()
		{
			m_count = 0;
			m_mutex = new SafeMutex("HandleFactory mutex");
		}

		// Get new handle
		public int NewHandle()
		{
			m_mutex.WaitOne();
			int newval;
			try
			{
				// The counter starts at 0, so the first handle is 1 and handles are never 0.
				// Overflow past Int32.MaxValue is not checked.
				newval = m_count + 1;
				int retval = newval;
				m_count = newval;
				return retval;
			}
			finally
			{
				m_mutex.ReleaseMutex();
			}
		}

		public bool IsValid(int h)
		{
			// This reads m_count without taking the mutex. A handle is valid once it is in
			// 1..count; handles are never retired.
			return (h > 0) && (h <= m_count);
		}

	}
}
