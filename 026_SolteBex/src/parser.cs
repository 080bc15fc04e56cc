using System.Reflection;
using System.Text.RegularExpressions;
using Mpl.Run;

namespace SolteBex {
    /// <summary>
    /// The operations a parser compiles to (see pusher). run executes them over a token list:
    /// OP_GET_TOKEN reads the next token as the current value, OP_RESULT sets the value, OP_BIND
    /// turns the value into the parser that goes on, OP_ON_ERROR pushes a handler (its operations
    /// and the token position), OP_POP_HANDLER drops it, and OP_ERROR resumes the latest handler.
    /// </summary>
    public class OP_GET_TOKEN : Tag {
        public static OP_GET_TOKEN singleton = new OP_GET_TOKEN();
        public OP_GET_TOKEN() : base(0) {}
        public override string ToString() { return "OP_GET_TOKEN"; }
    }
    public class OP_ERROR : Tag {
        public static OP_ERROR singleton = new OP_ERROR();
        public OP_ERROR() : base(1) {}
        public override string ToString() { return "OP_ERROR"; }
    }
    public class OP_RESULT : Tag {
        public object Field1;
        public OP_RESULT(object value) : base(2) { Field1 = value; }
        public override string ToString() { return DynamicType.MplConcat3("(OP_RESULT ", Field1, ")"); }
    }
    public class OP_ON_ERROR : Tag {
        public object Field1;
        public OP_ON_ERROR(object ops) : base(3) { Field1 = ops; }
        public override string ToString() { return "OP_ON_ERROR"; }
    }
    public class OP_POP_HANDLER : Tag {
        public static OP_POP_HANDLER singleton = new OP_POP_HANDLER();
        public OP_POP_HANDLER() : base(4) {}
        public override string ToString() { return "OP_POP_HANDLER"; }
    }
    public class OP_BIND : Tag {
        public object Field1;
        public OP_BIND(object binder) : base(5) { Field1 = binder; }
        public override string ToString() { return "OP_BIND"; }
    }

    public partial class values {
        /// <summary>
        /// Runs parser over the token list; the whole list must be read. A failure with no handler
        /// left raises errmsgParseError.
        /// </summary>
        public static object run(object parser, object tokens) {
            Cons ops = (Cons)((Function)parser).Call(null);
            Cons handlers = null;
            object value = null;
            while (true) {
                bool fail = false;
                if (ops == null) {
                    if (tokens == null) {
                        return value;
                    }
                    fail = true;
                } else {
                    object op = ops.Field1;
                    ops = (Cons)ops.Field2;
                    if (op is OP_GET_TOKEN) {
                        if (tokens == null) {
                            fail = true;
                        } else {
                            value = ((Cons)tokens).Field1;
                            tokens = ((Cons)tokens).Field2;
                        }
                    } else if (op is OP_RESULT) {
                        value = ((OP_RESULT)op).Field1;
                    } else if (op is OP_BIND) {
                        object next = ((Function)((OP_BIND)op).Field1).Call(value);
                        ops = (Cons)((Function)next).Call(ops);
                    } else if (op is OP_ON_ERROR) {
                        handlers = new Cons(new object[] { ((OP_ON_ERROR)op).Field1, tokens }, handlers);
                    } else if (op is OP_POP_HANDLER) {
                        handlers = (Cons)handlers.Field2;
                    } else {
                        fail = true;
                    }
                }
                if (fail) {
                    if (handlers == null) {
                        AppException.Raise((string)errmsgParseError);
                    }
                    object[] h = (object[])handlers.Field1;
                    handlers = (Cons)handlers.Field2;
                    ops = (Cons)h[0];
                    tokens = h[1];
                }
            }
        }

        /// <summary>
        /// Parses text of the dialect into its tree: statements split by ';' give a Progn, items
        /// split by ',' a Seq.
        /// </summary>
        public static object parseString(object dialect, object text) {
            object stmts = pDelimited(cp(dialect), null, pTok(DorroNia.T_SEMI.singleton));
            return run(cx(stmts, at), DorroNia.values.lex(dialect, text));
        }

        /// <summary>
        /// The result of an Axiom transcript: the text after the last "(n)" step marker, up to its
        /// "Type:" line.
        /// </summary>
        public static object parseAxiomTop(object transcript) {
            MatchCollection ms = Regex.Matches((string)transcript, @"\(\d+\)\s+(.*?)\s*(Type:|$)", RegexOptions.Singleline);
            if (ms.Count == 0) {
                return AppException.Raise((string)errmsgParseError);
            }
            return parseString(DorroNia.Axiom.singleton, ms[ms.Count - 1].Groups[1].Value);
        }

        public static object parseLiteralToken(object lexer, object text) {
            return new Literal(((Function)lexer).Call(text));
        }

        /// <summary>
        /// The left binding power of tok as an operator of the dialect, or null when it is none.
        /// </summary>
        public static object is_op(object dialect, object tok) {
            if (tok is DorroNia.T_MC_ASSIGN || tok is DorroNia.T_MC_DEFINE || tok is DorroNia.T_MC_GLOBAL) return 5;
            if (tok is DorroNia.Op) return ((string)((DorroNia.Op)tok).Field1).EndsWith("->") ? (object)8 : null;
            if (tok is DorroNia.T_RANGE) return 10;
            if (tok is DorroNia.T_OR || tok is DorroNia.T_XOR) return 20;
            if (tok is DorroNia.T_AND) return 25;
            if (tok is DorroNia.T_EQ || tok is DorroNia.T_NEQ || tok is DorroNia.T_LT || tok is DorroNia.T_GT
                || tok is DorroNia.T_LTEQ || tok is DorroNia.T_GTEQ || tok is DorroNia.T_IN) return 30;
            if (tok is DorroNia.T_MC_NEQ || tok is DorroNia.T_MC_LTEQ || tok is DorroNia.T_MC_GTEQ || tok is DorroNia.T_MC_DISP_SYM) {
                return dialect is DorroNia.Mathcad ? (object)30 : null;
            }
            if (tok is DorroNia.T_UNION || tok is DorroNia.T_INTERSECT) return 35;
            if (tok is DorroNia.T_PLUS || tok is DorroNia.T_MINUS) return 40;
            if (tok is DorroNia.T_MULT || tok is DorroNia.T_DIVIDE || tok is DorroNia.T_MOD || tok is DorroNia.T_CROSSPROD) return 50;
            if (tok is DorroNia.T_POW) return 60;
            if (tok is DorroNia.T_FCONCAT || tok is DorroNia.T_FNEST) return 65;
            if (tok is DorroNia.T_FACTORIAL || tok is DorroNia.T_PERCENT) return 70;
            if (tok is DorroNia.T_LPAREN || tok is DorroNia.T_LBRACKET) return 80;
            return null;
        }

        // ---- combinators over tokens ----

        public static object pTok(object tok) {
            return pMatchIf(Function.closure<object>(k, tok, 2));
        }
        public static object bk(object tok, object t) {
            return tok_eq(tok, t);
        }
        /// <summary>
        /// Reads tok, then runs parser.
        /// </summary>
        public static object ct(object tok, object parser) {
            return pBind(pTok(tok), Function.closure<object>(n, parser, 2));
        }
        public static object bm(object parser, object ignored) {
            return parser;
        }
        /// <summary>
        /// Runs parser, then reads tok; yields the parser's value.
        /// </summary>
        public static object cs(object parser, object tok) {
            return pBind(parser, Function.closure<object>(m, tok, 2));
        }
        public static object bn(object tok, object value) {
            return pBind(pTok(tok), Function.closure<object>(o, value, 2));
        }
        public static object bo(object value, object ignored) {
            return pempty(value);
        }
        /// <summary>
        /// Runs parser and then closer (env[0]); yields the parser's value.
        /// </summary>
        public static object bx(object[] env, object value) {
            return pBind(env[0], Function.closure<object>(o, value, 2));
        }
        /// <summary>
        /// Runs parser and yields f of its value.
        /// </summary>
        public static object cx(object parser, object f) {
            return pBind(parser, Function.closure<object>(u, f, 2));
        }
        public static object bu(object f, object value) {
            return pempty(((Function)f).Call(value));
        }
        /// <summary>
        /// Expressions split by ',' up to the closing token.
        /// </summary>
        public static object cw(object dialect, object close) {
            return cs(pDelimited(cu(dialect, 0), null, pTok(DorroNia.T_COMMA.singleton)), close);
        }
        /// <summary>
        /// Expressions split by ',': one gives itself, more give a Seq.
        /// </summary>
        public static object cp(object dialect) {
            return pBind(pDelimited(cu(dialect, 0), null, pTok(DorroNia.T_COMMA.singleton)), Function.closure<object[]>(v, new object[] { dialect }, 2));
        }
        public static object bw(object[] env, object items) {
            object seq = ((Function)anonymous4950).Call(items);
            return pempty(env[0] is DorroNia.Mathcad ? cr(seq) : seq);
        }
        public static object anonymous49(object items) {
            if (items == null) {
                return AppException.Raise((string)errmsgParseError);
            }
            Cons c = (Cons)items;
            return c.Field2 == null ? c.Field1 : new Seq(items);
        }
        /// <summary>
        /// Mathcad's stepped range a, b .. c (first, second, last) as one T_RANGE3 node.
        /// </summary>
        public static object cr(object seq) {
            Cons c = seq is Seq ? (Cons)((Seq)seq).Field1 : null;
            if (c == null || ((Cons)c.Field2).Field2 != null || !(((Cons)c.Field2).Field1 is App)) {
                return seq;
            }
            App range = (App)((Cons)c.Field2).Field1;
            if (!(range.Field1 is Literal) || !(((Literal)range.Field1).Field1 is DorroNia.T_RANGE2)) {
                return seq;
            }
            return ((Function)anonymous1920).Call(DorroNia.T_RANGE3.singleton, new Cons(c.Field1, range.Field2));
        }
        public static object cv(object stmts) {
            Cons c = (Cons)stmts;
            return c != null && c.Field2 == null ? c.Field1 : new Progn(stmts);
        }
        /// <summary>
        /// The node op(args).
        /// </summary>
        public static object anonymous19(object op, object args) {
            return new App(new Literal(op), args);
        }
        public static object anonymous52(object tok) {
            return new Literal(tok);
        }

        // ---- expressions: a Pratt parser over the binding powers of is_op ----

        public static object cu(object dialect, object rbp) {
            return pBind(pBind(getToken, Function.closure<object>(t, dialect, 2)), Function.closure<object[]>(p, new object[] { dialect, rbp }, 2));
        }
        public static object bp(object[] env, object left) {
            return pAlt(pBind(getToken, Function.closure<object[]>(q, new object[] { env[0], env[1], left }, 2)), pempty(left));
        }
        /// <summary>
        /// An operator binding tighter than the context extends left; anything else ends the
        /// expression before tok.
        /// </summary>
        public static object bq(object[] env, object tok) {
            object lbp = is_op(env[0], tok);
            if (lbp == null || (int)lbp <= (int)env[1]) {
                return pFail;
            }
            return pBind(ce(new object[] { env[0], tok, lbp }, env[2]), Function.closure<object[]>(s, new object[] { env[0], env[1] }, 2));
        }
        public static object bs(object[] env, object left) {
            return bp(env, left);
        }

        /// <summary>
        /// The parser of what follows the operator env[1] (binding power env[2]) with left before it.
        /// </summary>
        public static object ce(object[] env, object left) {
            object dialect = env[0], tok = env[1];
            int lbp = (int)env[2];
            if (tok is DorroNia.T_LPAREN) {
                return cx(cw(dialect, DorroNia.T_RPAREN.singleton), Function.closure<object>(ai, left, 2));
            }
            if (tok is DorroNia.T_LBRACKET) {
                return cx(cw(dialect, DorroNia.T_RBRACKET.singleton), Function.closure<object>(af, left, 2));
            }
            if (tok is DorroNia.T_FACTORIAL || tok is DorroNia.T_PERCENT) {
                return ca(env, left);
            }
            if (tok is DorroNia.Op) {
                return cx(cu(dialect, lbp - 1), Function.closure<object>(ad, left, 2));
            }
            if (lbp == 30) {
                return cx(cu(dialect, lbp), Function.closure<object[]>(ae, new object[] { tok, left }, 2));
            }
            // Assignments and powers group to the right, the rest to the left.
            bool right = tok is DorroNia.T_POW || lbp == 5;
            return cx(cu(dialect, right ? lbp - 1 : lbp), Function.closure<object[]>(l, new object[] { tok, left }, 2));
        }
        /// <summary>
        /// A postfix operator (env[1]) after left.
        /// </summary>
        public static object ca(object[] env, object left) {
            return parse_unary_led(env[0], left, env[1]);
        }
        public static object bl(object[] env, object right) {
            object tok = env[0];
            if (tok is DorroNia.T_RANGE) {
                tok = DorroNia.T_RANGE2.singleton;
            }
            if (tok is DorroNia.T_MULT) {
                return multiply2(env[1], right);
            }
            return anonymous19(tok, new Cons(env[1], new Cons(right, null)));
        }
        /// <summary>
        /// A relation; a chain a &lt; b &lt; c reads as a &lt; b and b &lt; c.
        /// </summary>
        public static object cd(object[] env, object right) {
            App left = env[1] as App;
            if (left != null && left.Field1 is Literal && is_op(DorroNia.Mathcad.singleton, ((Literal)left.Field1).Field1) as int? == 30) {
                Cons args = (Cons)left.Field2;
                object middle = args.Field2 == null ? args.Field1 : ((Cons)args.Field2).Field1;
                return anonymous19(DorroNia.T_AND.singleton, new Cons(left, new Cons(anonymous19(env[0], new Cons(middle, new Cons(right, null))), null)));
            }
            return bl(env, right);
        }
        public static object multiply2(object a, object b) {
            return anonymous19(DorroNia.T_MULT.singleton, new Cons(a, new Cons(b, null)));
        }
        /// <summary>
        /// A lambda x -> body (or (x, y) -> body): the parameters are the names left of the arrow.
        /// </summary>
        public static object cf(object left, object body) {
            object parms = left is Parens ? ((Parens)left).Field1 : left;
            parms = parms is Seq ? ((Seq)parms).Field1 : new Cons(parms, null);
            if (allTrue(aj, parms) == null) {
                return AppException.Raise((string)errmsgParseError);
            }
            return new SLam(parms, body);
        }
        /// <summary>
        /// A parameter must be a plain name.
        /// </summary>
        public static object cn(object expr) {
            return expr is Literal && ((Literal)expr).Field1 is DorroNia.Id ? True.singleton : null;
        }
        public static object cc(object left, object index) {
            return build_subscript(left, index);
        }

        /// <summary>
        /// The parser of an expression starting with tok.
        /// </summary>
        public static object br(object dialect, object tok) {
            if (tok is DorroNia.T_MINUS) {
                return cx(cu(dialect, 55), anonymous1314);
            }
            if (tok is DorroNia.T_PLUS) {
                return cu(dialect, 55);
            }
            if (tok is DorroNia.T_NOT) {
                return pBind(cu(dialect, 27), Function.closure<object[]>(w, new object[] { dialect, tok }, 2));
            }
            if (tok is DorroNia.T_LPAREN) {
                return cx(cs(cp(dialect), DorroNia.T_RPAREN.singleton), ah);
            }
            if (tok is DorroNia.T_LBRACKET) {
                return cx(cw(dialect, DorroNia.T_RBRACKET.singleton), anonymous2223);
            }
            if (tok is DorroNia.T_LBRACE) {
                return cx(cw(dialect, DorroNia.T_RBRACE.singleton), set_constructor54);
            }
            if (tok is DorroNia.T_VBAR) {
                return bt(dialect, tok);
            }
            if (tok is DorroNia.TProc) {
                return ct(DorroNia.T_LPAREN.singleton, pBind(cw(dialect, DorroNia.T_RPAREN.singleton), Function.closure<object>(aa, dialect, 2)));
            }
            if (((Function)ao).Call(tok) == null) {
                return pFail;
            }
            return pempty(((Function)anonymous5253).Call(tok));
        }
        /// <summary>
        /// Tokens that stand for a value or a function: names, numbers, strings and keywords;
        /// punctuation, operators and block words are not.
        /// </summary>
        public static object co(object tok) {
            if (tok is DorroNia.Op || is_op(DorroNia.Mathcad.singleton, tok) != null || ((Function)ap).Call(tok) != null
                || tok is DorroNia.T_NOT || tok is DorroNia.T_OTHERWISE) {
                return null;
            }
            return True.singleton;
        }
        /// <summary>
        /// The tokens that close or split a group.
        /// </summary>
        public static object cq(object tok) {
            return tok is DorroNia.T_RPAREN || tok is DorroNia.T_RBRACKET || tok is DorroNia.T_RBRACE || tok is DorroNia.T_COMMA
                || tok is DorroNia.T_SEMI || tok is DorroNia.T_VBAR ? True.singleton : null;
        }
        public static object bv(object[] env, object operand) {
            return parse_unary_led(env[0], operand, env[1]);
        }
        public static object anonymous13(object operand) {
            return anonymous19(DorroNia.T_NEG.singleton, new Cons(operand, null));
        }
        public static object ck(object inner) {
            return new Parens(inner);
        }
        public static object anonymous22(object items) {
            return new SList(items);
        }
        public static object set_constructor(object items) {
            return anonymous19(DorroNia.T_SET.singleton, items);
        }
        /// <summary>
        /// |x|, the absolute value or norm.
        /// </summary>
        public static object bt(object dialect, object tok) {
            return pBind(cu(dialect, 0), Function.closure<object>(z, tok, 2));
        }
        public static object bz(object tok, object inner) {
            return pBind(pTok(tok), Function.closure<object>(o, ((Function)am).Call(inner), 2));
        }
        public static object cm(object inner) {
            return anonymous19(DorroNia.T_MC_ABS.singleton, new Cons(inner, null));
        }
        /// <summary>
        /// proc(params) begin stmts end_proc: a lambda whose body is the statements.
        /// </summary>
        public static object ch(object dialect, object parms) {
            if (allTrue(aj, parms) == null) {
                return pFail;
            }
            object body = pDelimited(cu(dialect, 0), null, pTok(DorroNia.T_SEMI.singleton));
            object close = pBind(getToken, Function.closure<object>(ab, "end_proc", 2));
            object block = pBind(pBind(getToken, Function.closure<object>(ab, "begin", 2)), Function.closure<object>(n, body, 2));
            return cx(pBind(block, Function.closure<object[]>(x, new object[] { close }, 2)), Function.closure<object>(ag, parms, 2));
        }
        /// <summary>
        /// Reads the block word name (an Op token of the dialect).
        /// </summary>
        public static object cg(object name, object tok) {
            return tok is DorroNia.Op && (string)((DorroNia.Op)tok).Field1 == (string)name ? pempty(tok) : pFail;
        }
        public static object cb(object parms, object stmts) {
            return new SLam(parms, new Progn(stmts));
        }

        /// <summary>
        /// Applies left to args: a name or keyword heads an App, some keywords build their own
        /// forms, and any other head gives a T_APPLY node.
        /// </summary>
        public static object cl(object left, object args) {
            Literal lit = left as Literal;
            if (lit == null) {
                return new App(new Literal(DorroNia.T_APPLY.singleton), new Cons(left, args));
            }
            object tok = lit.Field1;
            if (tok is DorroNia.TMatrix) return build_matrix(args);
            if (tok is DorroNia.T_HOLD) return build_hold(args);
            if (tok is DorroNia.TMcFloat) return build_mcfloat(args);
            if (tok is DorroNia.TXProc1) return build_xproc1(args);
            if (tok is DorroNia.TPiecewise) return new SPiecewise(MplPrelude.values.map(anonymous2829, args));
            return new App(left, args);
        }
        /// <summary>
        /// A piecewise branch [condition, value] as a pair.
        /// </summary>
        public static object anonymous28(object branch) {
            Cons c = branch is SList ? (Cons)((SList)branch).Field1 : null;
            if (c == null || c.Field2 == null || ((Cons)c.Field2).Field2 != null) {
                return AppException.Raise((string)errmsgParseError);
            }
            return new object[] { c.Field1, ((Cons)c.Field2).Field1 };
        }
        /// <summary>
        /// x[i] and x[i, j].
        /// </summary>
        public static object build_subscript(object left, object index) {
            int count = 0;
            for (Cons c = (Cons)index; c != null; c = (Cons)c.Field2) count++;
            if (count == 1) return new App(new Literal(DorroNia.T_SUB1.singleton), new Cons(left, index));
            if (count == 2) return new App(new Literal(DorroNia.T_SUB2.singleton), new Cons(left, index));
            return AppException.Raise((string)errmsgParseError);
        }
        /// <summary>
        /// matrix([[a, b], [c, d]]): rows of equal length.
        /// </summary>
        public static object build_matrix(object args) {
            Cons a = (Cons)args;
            if (a == null || a.Field2 != null || !(a.Field1 is SList)) {
                return AppException.Raise((string)errmsgBadMatrix);
            }
            int rows = 0, cols = -1;
            Cons cells = null;
            for (Cons r = (Cons)((SList)a.Field1).Field1; r != null; r = (Cons)r.Field2, rows++) {
                if (!(r.Field1 is SList)) {
                    return AppException.Raise((string)errmsgBadMatrix);
                }
                int n = 0;
                for (Cons c = (Cons)((SList)r.Field1).Field1; c != null; c = (Cons)c.Field2, n++) {
                    cells = new Cons(c.Field1, cells);
                }
                if (cols >= 0 && n != cols) {
                    return AppException.Raise((string)errmsgBadMatrix);
                }
                cols = n;
            }
            if (rows == 0 || cols == 0) {
                return AppException.Raise((string)errmsgBadMatrix);
            }
            return new SMat(McdRun.values.init_array(rows, cols, ((Function)MplPrelude.values.reverse).Call(cells)));
        }
        /// <summary>
        /// hold(x): x left unevaluated.
        /// </summary>
        public static object build_hold(object args) {
            Cons a = (Cons)args;
            if (a == null || a.Field2 != null) {
                return AppException.Raise((string)errmsgBadHold);
            }
            return new App(new Literal(DorroNia.T_HOLD.singleton), args);
        }
        /// <summary>
        /// mcfloat("digits") or mcfloat(number): the number as a Float token.
        /// </summary>
        public static object build_mcfloat(object args) {
            Cons a = (Cons)args;
            object tok = a != null && a.Field2 == null && a.Field1 is Literal ? ((Literal)a.Field1).Field1 : null;
            if (tok is DorroNia.STok) {
                return parseLiteralToken(DorroNia.values.lexNumTok(DorroNia.Mathcad.singleton), ((DorroNia.STok)tok).Field1);
            }
            if (tok is DorroNia.Float || tok is DorroNia.ITok || tok is DorroNia.BigITok) {
                return new Literal(new DorroNia.Float(DynamicType.MplConcat3("", tok.GetType().GetField("Field1").GetValue(tok), "")));
            }
            return AppException.Raise((string)errmsgBadMcFloat);
        }
        /// <summary>
        /// xproc1(name): a one-argument procedure given by its name.
        /// </summary>
        public static object build_xproc1(object args) {
            Cons a = (Cons)args;
            if (a == null || a.Field2 != null || !(a.Field1 is Literal) || !(((Literal)a.Field1).Field1 is DorroNia.Id)) {
                return AppException.Raise((string)errmsgBadXproc1);
            }
            return new App(new Literal(DorroNia.TXProc1.singleton), args);
        }

        // ---- trees ----

        /// <summary>
        /// Token equality: same kind and equal payloads.
        /// </summary>
        public static object tok_eq(object a, object b) {
            return expr_eq(a, b);
        }
        /// <summary>
        /// Structural equality of trees (tokens, nodes, lists, pairs and matrices): True or null.
        /// </summary>
        public static object expr_eq(object a, object b) {
            if (ReferenceEquals(a, b)) return True.singleton;
            if (a == null || b == null || a.GetType() != b.GetType()) return null;
            if (a is object[]) {
                object[] x = (object[])a, y = (object[])b;
                if (x.Length != y.Length) return null;
                for (int i = 0; i < x.Length; i++) {
                    if (expr_eq(x[i], y[i]) == null) return null;
                }
                return True.singleton;
            }
            if (a is Mcd.MatVal) {
                Mcd.MatVal x = (Mcd.MatVal)a, y = (Mcd.MatVal)b;
                if (x.Rows != y.Rows || x.Cols != y.Cols) return null;
                for (int i = 0; i < x.Rows * x.Cols; i++) {
                    if (expr_eq(x.get(i), y.get(i)) == null) return null;
                }
                return True.singleton;
            }
            if (a is Tag || a is Cons) {
                foreach (FieldInfo f in a.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                    if (expr_eq(f.GetValue(a), f.GetValue(b)) == null) return null;
                }
                return True.singleton;
            }
            return Equals(a, b) ? True.singleton : null;
        }
        public static object expr_in(object x, object list) {
            for (Cons c = (Cons)list; c != null; c = (Cons)c.Field2) {
                if (expr_eq(x, c.Field1) != null) return True.singleton;
            }
            return null;
        }
        /// <summary>
        /// The matrix of f applied to each element.
        /// </summary>
        public static object smap_1(object f, object mat) {
            Mcd.MatVal m = (Mcd.MatVal)mat, r = new Mcd.MatVal(m.Rows, m.Cols);
            for (int i = 0; i < m.Rows; i++) {
                for (int j = 0; j < m.Cols; j++) {
                    r.set(i, j, ((Function)f).Call(m.get(i, j)));
                }
            }
            return r;
        }
        /// <summary>
        /// True for the nodes whose children mapExpr reaches: sequences, parentheses, matrices,
        /// applications, lists, piecewise forms and statement blocks.
        /// </summary>
        public static object maps(object expr) {
            return expr is Seq || expr is Parens || expr is SMat || expr is App || expr is SList || expr is SPiecewise || expr is Progn
                ? True.singleton : null;
        }
        public static object mapExpr(object f, object expr) {
            if (expr is Seq) return new Seq(MplPrelude.values.map(f, ((Seq)expr).Field1));
            if (expr is Parens) return new Parens(((Function)f).Call(((Parens)expr).Field1));
            if (expr is SMat) return new SMat(smap_1(f, ((SMat)expr).Field1));
            if (expr is App) return new App(((Function)f).Call(((App)expr).Field1), MplPrelude.values.map(f, ((App)expr).Field2));
            if (expr is SList) return new SList(MplPrelude.values.map(f, ((SList)expr).Field1));
            if (expr is SPiecewise) return new SPiecewise(MplPrelude.values.map(Function.closure<object>(ax, f, 2), ((SPiecewise)expr).Field1));
            if (expr is Progn) return new Progn(MplPrelude.values.map(f, ((Progn)expr).Field1));
            return expr;
        }
    }
}
