/*
 * Tokenizes math text for five dialects, each with its own keyword and operator tables, which the
 * static constructor builds before any member of values is used. lex calls lexToken repeatedly,
 * threading an immutable LexState (dialect, text, position) from each LexResult to the next, and
 * returns the tokens as a Cons list. lexNumTok and lexNum use the same lexToken to accept text
 * that holds exactly one number. spell searches the same tables in reverse, from token to text,
 * and to_token consults only the table shared by all dialects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mpl.Run;

namespace DorroNia {
    /// <summary>
    /// The negation node of the symbolic trees (prefix minus). It shares code 116 with T_UMINUS, so
    /// the tree code's range checks (tokens lie in 0 to 305) hold for it; tell the two apart by class.
    /// </summary>
    public class T_NEG : Tag {
        public static T_NEG singleton = new T_NEG();
        public T_NEG() : base(116) {}
        public override string ToString() { return "T_NEG"; }
    }

    /// <summary>
    /// Application of a computed head, (f)(x): the first argument is the head, the rest its
    /// arguments. It shares code 127 with T_OP_APPLY.
    /// </summary>
    public class T_APPLY : Tag {
        public static T_APPLY singleton = new T_APPLY();
        public T_APPLY() : base(127) {}
        public override string ToString() { return "T_APPLY"; }
    }

    /// <summary>
    /// The lexer for math text in the five dialects. lex turns a text into a Cons list of tokens;
    /// lexToken reads one token from a LexState (dialect, text, position) and gives a LexResult
    /// (token, next state), or null at the end of the text.
    /// </summary>
    public class values {
        /// <summary>
        /// Keyed by the dialect singleton objects registered in the static constructor, so
        /// keywords[dialect] throws KeyNotFoundException for any other dialect object; each value
        /// is a copy of common with the dialect's own words applied on top.
        /// </summary>
        static Dictionary<object, Dictionary<string, object>> keywords = new Dictionary<object, Dictionary<string, object>>();
        /// <summary>
        /// Holds the shared punctuation plus the dialect's own operators, keyed by dialect the same
        /// way as keywords.
        /// </summary>
        static Dictionary<object, Dictionary<string, object>> operators = new Dictionary<object, Dictionary<string, object>>();
        /// <summary>
        /// Holds the dialect-neutral names only; punctuation goes straight into each dialect's
        /// operator table.
        /// </summary>
        static Dictionary<string, object> common = new Dictionary<string, object>();

        /// <summary>
        /// The tokens of text in the given dialect, in order.
        /// </summary>
        public static object lex(object dialect, object text) {
            List<object> toks = new List<object>();
            object st = new LexState(dialect, text, 0);
            // lexToken returns null once only whitespace is left, and each result's Field2 is the
            // state after the token; a lexing error raises through AppException.Raise rather than
            // ending the loop.
            for (LexResult r; (r = (LexResult)lexToken(st)) != null; st = r.Field2) {
                toks.Add(r.Field1);
            }
            Cons list = null;
            // Builds the list back to front so it keeps source order: "x+1" gives Cons(Id x,
            // Cons(T_PLUS, Cons(ITok 1, null))); empty or all-whitespace text gives null.
            for (int i = toks.Count - 1; i >= 0; i--) {
                list = new Cons(toks[i], list);
            }
            return list;
        }

        /// <summary>
        /// The token of a name: its keyword in the dialect-neutral table, else an Id.
        /// </summary>
        public static object to_token(object name) {
            object tok;
            // Dialect-only words such as "I" or "%e" are not in common, so they come back as Id;
            // the cast needs name to be a string.
            return common.TryGetValue((string)name, out tok) ? tok : new Id(name);
        }

        /// <summary>
        /// A function from text to the one number token it holds in the given dialect; any other
        /// text raises.
        /// </summary>
        public static object lexNumTok(object dialect) {
            // The returned function takes the text and runs lexNum with the captured dialect.
            return Function.closure<object>(new F<object, object, object>(lexNum), dialect, 2);
        }

        /// <summary>
        /// The text of tok in the dialect, its keyword or operator spelling (the first one listed),
        /// or null when the dialect has none: the lexer's tables read backwards.
        /// </summary>
        public static object spell(object dialect, object tok) {
            // Keywords are searched before operators; where several spellings share one token, as
            // "^" and "**" for T_POW in Axiom, the dictionary's enumeration order decides which
            // one is returned.
            foreach (Dictionary<string, object> table in new[] { keywords[dialect], operators[dialect] }) {
                foreach (KeyValuePair<string, object> kv in table) {
                    // Op tokens are built with new Op(...), so they are matched by their Field1
                    // text; every other token is matched only by reference, so only the table's
                    // own instances are found.
                    if (kv.Value == tok || (tok is Op && kv.Value is Op && (string)((Op)kv.Value).Field1 == (string)((Op)tok).Field1)) {
                        return kv.Key;
                    }
                }
            }
            return null;
        }

        static object lexNum(object dialect, object text) {
            LexResult r = (LexResult)lexToken(new LexState(dialect, text, 0));
            // Surrounding whitespace is allowed, but "-3" fails because its first token is
            // T_MINUS, "1 2" fails because a second token follows, and "" fails because there is
            // no token at all.
            if (r == null || !(r.Field1 is ITok || r.Field1 is BigITok || r.Field1 is Float) || lexToken(r.Field2) != null) {
                return AppException.Raise("dorronia: not a number: " + text);
            }
            return r.Field1;
        }

        /// <summary>
        /// Reads one token starting at the state's position and returns it with the state after it,
        /// null at the end, or raises on an unterminated string or an unknown character.
        /// </summary>
        public static object lexToken(object state) {
            LexState st = (LexState)state;
            string s = (string)st.Field2;
            int i = (int)st.Field3;
            while (i < s.Length && char.IsWhiteSpace(s[i])) {
                i++;
            }
            if (i >= s.Length) {
                return null;
            }
            object dialect = st.Field1;
            char ch = s[i];
            int start = i;
            object tok;
            // A leading '.' counts as a number only when a digit follows, so ".5" lexes as a
            // Float.
            if (char.IsDigit(ch) || (ch == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1]))) {
                bool isFloat = false;
                while (i < s.Length && char.IsDigit(s[i])) i++;
                // A '.' followed by another '.' is left for the operator table, so "1..5" lexes as
                // ITok 1, T_RANGE, ITok 5.
                if (i < s.Length && s[i] == '.' && !(i + 1 < s.Length && s[i + 1] == '.')) {
                    isFloat = true;
                    i++;
                    while (i < s.Length && char.IsDigit(s[i])) i++;
                }
                // An exponent is taken only if digits follow the 'e' or its sign: in "2e+x" the
                // position stays at 'e', and "e" is lexed next as a name.
                if (i + 1 < s.Length && (s[i] == 'e' || s[i] == 'E')) {
                    int j = i + 1;
                    if (s[j] == '+' || s[j] == '-') j++;
                    if (j < s.Length && char.IsDigit(s[j])) {
                        isFloat = true;
                        for (i = j; i < s.Length && char.IsDigit(s[i]); i++) {}
                    }
                }
                string num = s.Substring(start, i - start);
                int n;
                // Whole numbers that overflow int, such as 3000000000, become BigITok holding the
                // digit text; "1.5" and "1e3" become Float.
                tok = isFloat ? new Float(num) : int.TryParse(num, out n) ? (object)new ITok(n) : new BigITok(num);
            } else if (ch == '"') {
                StringBuilder sb = new StringBuilder();
                for (i++; i < s.Length && s[i] != '"'; i++) {
                    // A backslash makes the next character literal, so \" gives a quote and \n
                    // gives the letter n; a backslash as the last character is kept and the string
                    // then counts as unterminated.
                    if (s[i] == '\\' && i + 1 < s.Length) i++;
                    sb.Append(s[i]);
                }
                if (i >= s.Length) {
                    return AppException.Raise("dorronia: unterminated string");
                }
                i++;
                tok = new STok(sb.ToString());
            } else if (char.IsLetter(ch) || ch == '_' || (ch == '%' && dialect is Axiom)) {
                for (i++; i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || (dialect is Axiom && (s[i] == '?' || s[i] == '!'))); i++) {}
                string name = s.Substring(start, i - start);
                if (!keywords[dialect].TryGetValue(name, out tok)) {
                    tok = new Id(name);
                }
            } else {
                Dictionary<string, object> ops = operators[dialect];
                tok = null;
                // Tries the longest candidate first, up to five characters, so "<=" wins over "<",
                // MuPad "@@" over "@", and XML "&lt;=" over "&lt;"; a failed TryGetValue resets
                // tok to null, which keeps the loop running.
                for (int len = Math.Min(5, s.Length - i); len > 0 && tok == null; len--) {
                    if (ops.TryGetValue(s.Substring(i, len), out tok)) {
                        i += len;
                    }
                }
                if (tok == null) {
                    return AppException.Raise("dorronia: bad character '" + ch + "'");
                }
            }
            // The next state keeps the dialect and text and moves the position past the token.
            return new LexResult(tok, new LexState(dialect, s, i));
        }

        /// <summary>
        /// pairs alternates key and value; the indexer lets a later pair replace an earlier one
        /// with the same key instead of throwing.
        /// </summary>
        static void add(Dictionary<string, object> table, object[] pairs) {
            for (int i = 0; i < pairs.Length; i += 2) {
                table[(string)pairs[i]] = pairs[i + 1];
            }
        }

        /// <summary>
        /// Runs once before the first use of values, so every dialect's tables exist before lex,
        /// lexToken or spell can run.
        /// </summary>
        static values() {
            object[] names = {
                "sin", T_SIN.singleton, "cos", T_COS.singleton, "tan", T_TAN.singleton, "sec", T_SEC.singleton,
                "csc", T_CSC.singleton, "cot", T_COT.singleton, "arcsin", T_ASIN.singleton, "arccos", T_ACOS.singleton,
                "arctan", T_ATAN.singleton, "sinh", T_SINH.singleton, "cosh", T_COSH.singleton, "tanh", T_TANH.singleton,
                "exp", T_EXP.singleton, "ln", T_LN.singleton, "sqrt", T_SQRT.singleton, "erf", T_ERF.singleton,
                "erfc", T_ERFC.singleton, "psi", T_PSI.singleton, "zeta", T_ZETA.singleton, "dilog", T_DILOG.singleton,
                "arg", T_ARG.singleton, "gcd", T_GCD.singleton, "lcm", T_LCM.singleton, "min", T_MIN.singleton,
                "max", T_MAX.singleton, "ceil", T_CEIL.singleton, "floor", T_FLOOR.singleton, "round", T_ROUND.singleton,
                "trunc", T_TRUNC.singleton, "rank", T_RANK.singleton, "rows", T_ROWS.singleton, "cols", T_COLS.singleton,
                "length", T_LENGTH.singleton, "identity", T_IDENTITY.singleton, "transpose", T_TRANSPOSE.singleton,
                "stack", T_STACK.singleton, "augment", T_AUGMENT.singleton, "besselJ", T_BESSEL_J.singleton,
                "besselY", T_BESSEL_Y.singleton, "besselI", T_BESSEL_I.singleton, "besselK", T_BESSEL_K.singleton,
                "airyAi", T_AIRY_AI.singleton, "airyBi", T_AIRY_BI.singleton, "lambertW", T_LAMBERTW.singleton,
                "Ei", T_EI.singleton, "conjugate", T_CONJUGATE.singleton, "Re", T_RE.singleton, "Im", T_IM.singleton,
                "matrix", TMatrix.singleton, "piecewise", TPiecewise.singleton, "hold", T_HOLD.singleton,
                "mcfloat", TMcFloat.singleton, "xproc1", TXProc1.singleton, "proc", TProc.singleton,
                "limit", T_LIMIT.singleton, "sum", T_SUM.singleton, "product", T_PRODUCT.singleton,
                "and", T_AND.singleton, "or", T_OR.singleton, "xor", T_XOR.singleton, "not", T_NOT.singleton,
                "mod", T_MOD.singleton, "infinity", T_INFINITY.singleton, "eval", T_EVAL.singleton,
                "otherwise", T_OTHERWISE.singleton };
            // Every dialect gets this punctuation, so XML still accepts "<" alongside "&lt;".
            object[] punct = {
                "+", T_PLUS.singleton, "-", T_MINUS.singleton, "*", T_MULT.singleton, "/", T_DIVIDE.singleton,
                "^", T_POW.singleton, "(", T_LPAREN.singleton, ")", T_RPAREN.singleton, "[", T_LBRACKET.singleton,
                "]", T_RBRACKET.singleton, "{", T_LBRACE.singleton, "}", T_RBRACE.singleton, ",", T_COMMA.singleton,
                ";", T_SEMI.singleton, "<", T_LT.singleton, ">", T_GT.singleton, "=", T_EQ.singleton,
                "<=", T_LTEQ.singleton, ">=", T_GTEQ.singleton, "!", T_FACTORIAL.singleton, "..", T_RANGE.singleton,
                "|", T_VBAR.singleton };
            add(common, names);
            // Each dialect's own spellings go over the shared ones.
            object[][] dialects = {
                new object[] { MuPad.singleton,
                    new object[] { "I", TImagUnit.singleton, "E", T_E.singleton, "TRUE", T_TRUE.singleton, "FALSE", T_FALSE.singleton,
                        "UNKNOWN", T_UNKNOWN.singleton, "undefined", T_UNDEFINED.singleton, "int", T_INTEGRAL.singleton,
                        "diff", T_D.singleton, "begin", new Op("begin"), "end_proc", new Op("end_proc"),
                        "union", T_UNION.singleton, "intersect", T_INTERSECT.singleton, "in", T_IN.singleton },
                    new object[] { "<>", T_NEQ.singleton, ":=", T_MC_ASSIGN.singleton, "->", new Op("->"),
                        "@", T_FCONCAT.singleton, "@@", T_FNEST.singleton } },
                new object[] { Axiom.singleton,
                    new object[] { "%i", TImagUnit.singleton, "%e", T_E.singleton, "%infinity", T_INFINITY.singleton,
                        "true", T_TRUE.singleton, "false", T_FALSE.singleton, "log", T_LN.singleton, "asin", T_ASIN.singleton,
                        "acos", T_ACOS.singleton, "atan", T_ATAN.singleton, "integrate", T_INTEGRATE.singleton, "D", T_D.singleton },
                    new object[] { "**", T_POW.singleton, "~=", T_NEQ.singleton, ":=", T_MC_ASSIGN.singleton, "+->", new Op("+->") } },
                new object[] { RL.singleton,
                    new object[] { "i", TImagUnit.singleton, "e", T_E.singleton, "t", T_TRUE.singleton, "nil", T_FALSE.singleton,
                        "log", T_LN.singleton, "df", T_D.singleton, "int", T_INTEGRAL.singleton, "mat", TMatrix.singleton,
                        "neq", T_NEQ.singleton },
                    new object[] { "**", T_POW.singleton, ":=", T_MC_ASSIGN.singleton } },
                new object[] { Mathcad.singleton,
                    new object[] { "log", T_LOG.singleton },
                    new object[] { ":=", T_MC_DEFINE.singleton, "\u2261", T_MC_GLOBAL.singleton, "\u2192", T_MC_DISP_SYM.singleton,
                        "\u2260", T_MC_NEQ.singleton, "\u2264", T_MC_LTEQ.singleton, "\u2265", T_MC_GTEQ.singleton,
                        "\u00ac", T_NOT.singleton, "\u2227", T_AND.singleton, "\u2228", T_OR.singleton, "\u2295", T_XOR.singleton,
                        "\u00d7", T_CROSSPROD.singleton, "\u221a", T_SQRT.singleton, "%", T_PERCENT.singleton } },
                new object[] { XML.singleton,
                    new object[] { "log", T_LOG.singleton },
                    new object[] { "&lt;", T_LT.singleton, "&gt;", T_GT.singleton, "&lt;=", T_LTEQ.singleton,
                        "&gt;=", T_GTEQ.singleton, ":=", T_MC_DEFINE.singleton } } };
            // Each dialect gets its own copy of common, so an override such as Mathcad's "log" to
            // T_LOG, against Axiom's "log" to T_LN, stays within that dialect; operators are added
            // in the same order, dialect entries last.
            foreach (object[] d in dialects) {
                Dictionary<string, object> kw = new Dictionary<string, object>(common), ops = new Dictionary<string, object>();
                add(kw, (object[])d[1]);
                add(ops, punct);
                add(ops, (object[])d[2]);
                keywords[d[0]] = kw;
                operators[d[0]] = ops;
            }        }
    }
}
