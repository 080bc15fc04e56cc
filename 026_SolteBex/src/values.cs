/*
 * Builds parsers in continuation style: each parser is a function that takes the rest of the op
 * list and returns a Cons list of ops with its own ops in front. Sequencing works by passing one
 * parser's output as another's continuation. pusher wraps a single op, pAlt brackets a parser with
 * error-handler ops, and pBind inserts an OP_BIND op holding a closure over a binder; repetition,
 * delimited lists and token tests are built from these. Update fills the shared static fields, and
 * must set getToken and pFail before pMatchIf builds or runs a token test.
 */
using Mpl.Run;

namespace SolteBex {
    public partial class values {

        /// <summary>
        /// Delegate fields such as this one are handed to Function.closure as code, each paired
        /// with the captured value or array that the matching combinator below supplies.
        /// </summary>
        public static System.Delegate a;
        public static System.Delegate b;
        public static System.Delegate c;
        public static System.Delegate d;
        public static System.Delegate e;
        public static System.Delegate f;
        public static System.Delegate g;
        public static System.Delegate h;
        public static System.Delegate i;
        public static object getToken;
        public static object pFail;
        public static System.Delegate j;
        public static object tok_eq10;
        public static System.Delegate k;
        public static System.Delegate l;
        public static object anonymous1314;
        public static System.Delegate m;
        public static System.Delegate n;
        public static object build_subscript17;
        public static System.Delegate o;
        public static object anonymous1920;
        public static System.Delegate p;
        public static object anonymous2223;
        public static System.Delegate q;
        public static System.Delegate r;
        public static System.Delegate s;
        public static System.Delegate t;
        public static object anonymous2829;
        public static object build_matrix30;
        public static object build_hold31;
        public static object build_mcfloat32;
        public static object build_xproc133;
        public static System.Delegate u;
        public static System.Delegate v;
        public static System.Delegate w;
        public static System.Delegate x;
        public static System.Delegate y;
        public static System.Delegate z;
        public static System.Delegate aa;
        public static System.Delegate ab;
        public static System.Delegate ac;
        public static System.Delegate ad;
        public static System.Delegate ae;
        public static System.Delegate af;
        public static System.Delegate ag;
        public static object ah;
        public static System.Delegate ai;
        public static object anonymous4950;
        public static object pfunc51;
        public static object anonymous5253;
        public static object set_constructor54;
        public static object aj;
        public static object ak;
        public static System.Delegate al;
        public static object am;
        public static object an;
        public static object ao;
        public static object ap;
        public static object is_op63;
        public static object is_mc_op;
        public static object parseAxiomTop64;
        public static object testAxiom;
        public static object parseString65;
        public static object testMuPAD;
        public static System.Delegate aq;
        public static System.Delegate ar;
        public static object at;
        public static System.Delegate au;
        public static object parseLiteralToken70;
        public static object parseMathcadNumber;
        public static object parseMathcadString;
        public static object parseMuPadString;
        public static object parseAxiomString;
        public static System.Delegate av;
        public static System.Delegate aw;
        public static System.Delegate ax;
        public static object freeOf74;
        public static System.Delegate ay;
        public static object errmsgBadHold;
        public static object errmsgBadMcFloat;
        public static object errmsgBadXproc1;
        public static object errmsgBadMatrix;
        public static object errmsgParseError;

        /// <summary>
        /// is_op63, parseAxiomTop64, parseString65 and parseLiteralToken70 must already hold
        /// Mpl.Run.Function values here, because they are cast and called directly; a null in any
        /// of them makes Call_1 throw.
        /// </summary>
        public static void Update() {
            getToken = pusher(OP_GET_TOKEN.singleton);

            pFail = pusher(OP_ERROR.singleton);

            // Partially applies is_op63 to the Mathcad dialect, so is_mc_op takes only the
            // remaining argument.
            is_mc_op = ((Mpl.Run.Function)is_op63).Call_1<object, object>((object)DorroNia.Mathcad.singleton);

            // Maps the Axiom top-level parser over a one-element list holding a sample of Axiom
            // console output, so testAxiom is a list with one result.
            testAxiom = MplPrelude.values.map(parseAxiomTop64, (object)new Mpl.Run.Cons((object)"Compiling function op_add with type (PositiveInteger,PositiveInteger                 ) -> PositiveInteger                  Compiling function keyword_axiomTagged with type (NonNegativeInteger                 ,PositiveInteger) -> PositiveInteger                  (3)  \"2013\"     Type: PositiveInteger", (object)null));

            // Ten MuPAD sample inputs, from a bare name through nested calls to a proc body, are
            // each parsed with the MuPAD-specialised string parser.
            testMuPAD = MplPrelude.values.map(((Mpl.Run.Function)parseString65).Call_1<object, object>((object)DorroNia.MuPad.singleton), (object)new Mpl.Run.Cons((object)"a", (object)new Mpl.Run.Cons((object)"a+b", (object)new Mpl.Run.Cons((object)"a+b+c", (object)new Mpl.Run.Cons((object)"1,2", (object)new Mpl.Run.Cons((object)"1+2,3", (object)new Mpl.Run.Cons((object)"1+2*f(2)", (object)new Mpl.Run.Cons((object)"(1)+((2)*f(2))", (object)new Mpl.Run.Cons((object)"g(x,y)", (object)new Mpl.Run.Cons((object)"mcad_add(1, 1)", (object)new Mpl.Run.Cons((object)"proc(mc_x, mc_y) begin                       eval(op_add(mc_x, mc_y))                     end_proc", (object)null)))))))))));

            // Builds the Mathcad number parser from the literal-token parser and the number lexer
            // for the Mathcad dialect.
            parseMathcadNumber = ((Mpl.Run.Function)parseLiteralToken70).Call_1<object, object>((object)DorroNia.values.lexNumTok((object)DorroNia.Mathcad.singleton));

            parseMathcadString = ((Mpl.Run.Function)parseString65).Call_1<object, object>((object)DorroNia.Mathcad.singleton);

            parseMuPadString = ((Mpl.Run.Function)parseString65).Call_1<object, object>((object)DorroNia.MuPad.singleton);

            parseAxiomString = ((Mpl.Run.Function)parseString65).Call_1<object, object>((object)DorroNia.Axiom.singleton);

            errmsgBadHold = "soltebex: ill-formed hold";

            errmsgBadMcFloat = "soltebex: ill-formed mcfloat";

            errmsgBadXproc1 = "soltebex: ill-formed xproc1";

            errmsgBadMatrix = "soltebex: bad matrix";

            // Unlike the four messages above, this one has no "soltebex:" prefix.
            errmsgParseError = "bad_syntax";
            return;
        }

        /// <summary>
        /// The op is captured by a closure over delegate a, so every call to the resulting parser
        /// reuses the same op instance.
        /// </summary>
        public static object pusher(object op) {
            object pushed = op;

            return Mpl.Run.Function.closure<object>(values.a, pushed, 2);
        }
        public static object az(object head, object tail) {
            return new Mpl.Run.Cons(head, tail);
        }
        /// <summary>
        /// A parser that emits only an OP_RESULT carrying value. Combinators use it as their
        /// success case to hand a built value onward.
        /// </summary>
        public static object pempty(object value) {
            object result = value;

            return pusher(new OP_RESULT(result));
        }
        /// <summary>
        /// Builds an application node whose function is the operator literal and whose argument
        /// list is the single operand, then yields it as a result. For example, op "-" and operand
        /// x give App(Literal "-", [x]).
        /// </summary>
        public static object parse_unary_led(object context, object operand, object op) {
            return pempty(new App(new Literal(op), new Mpl.Run.Cons(operand, (object)null)));
        }
        public static object pAlt(object first, object second) {
            object[] alternatives = new object[] {
                second,
                first};

            // The array is stored second-first, matching the index order that ba reads.
            return Mpl.Run.Function.closure<object[]>(values.b, alternatives, 2);
        }
        public static object ba(object[] alternatives, object continuation) {
            object second = alternatives[0];
            // The fallback parser is compiled against the same continuation, so both branches end
            // in the same ops.
            OP_ON_ERROR handler = new OP_ON_ERROR(((Mpl.Run.Function)second).Call_1<object, object>(continuation));
            object first = alternatives[1];

            // Gives the op list ON_ERROR(second's ops), then first's ops, then POP_HANDLER, then
            // continuation. The handler therefore covers only the first parser and is removed
            // before the continuation runs.
            return new Mpl.Run.Cons((object)handler, ((Mpl.Run.Function)first).Call_1<object, object>((object)new Mpl.Run.Cons((object)OP_POP_HANDLER.singleton, continuation)));
        }
        /// <summary>
        /// Returns its argument unchanged, so a binder's result is used directly as the next
        /// parser.
        /// </summary>
        public static object pfunc(object value) {
            return value;
        }
        public static object pBind(object parser, object binder) {
            object[] state = new object[] {
                parser,
                binder};

            return Mpl.Run.Function.closure<object[]>(values.d, state, 2);
        }
        public static object bb(object[] state, object continuation) {
            object binder = state[1];
            object parser = state[0];

            // OP_BIND is placed between the parser's ops and the continuation, so the binder runs
            // on the parser's value before anything that follows.
            return ((Mpl.Run.Function)parser).Call_1<object, object>((object)new Mpl.Run.Cons((object)new OP_BIND(Mpl.Run.Function.closure<object>(values.c, binder, 2)), continuation));
        }
        public static object bc(object binder, object value) {
            // The binder must return a parser, since its result is passed on as one.
            return pfunc(((Mpl.Run.Function)binder).Call_1<object, object>(value));
        }
        public static object pZeroOrMore(object parser) {
            // Tries one item and then more; if the first item fails, the alternative yields null,
            // which stands for the empty list as in the Cons chains ending in null.
            return pAlt(pBind(parser, Mpl.Run.Function.closure<object>(values.f, parser, 2)), pempty(null));
        }
        /// <summary>
        /// After one item's value has been parsed as head, parses any further repetitions and then
        /// conses head onto that list.
        /// </summary>
        public static object bd(object parser, object head) {
            return pBind(pZeroOrMore(parser), Mpl.Run.Function.closure<object>(values.e, head, 2));
        }
        public static object be(object head, object tail) {
            // For example, head 1 with tail [2,3] yields [1,2,3], keeping input order.
            return pempty(new Mpl.Run.Cons(head, tail));
        }
        /// <summary>
        /// items collects values newest-first and is reversed when the list ends. For example,
        /// parsing a, b gives Cons(b, Cons(a, null)), and reverse turns that into [a, b]. If no
        /// item matches, the reversed items parsed so far are yielded.
        /// </summary>
        public static object pDelimited(object item, object items, object separator) {
            object[] state = new object[] {
                item,
                items,
                separator};

            return pAlt(pBind(item, Mpl.Run.Function.closure<object[]>(values.i, state, 2)), pempty(((Mpl.Run.Function)(object)MplPrelude.values.reverse).Call_1<object, object>(items)));
        }
        /// <summary>
        /// Called after an item. A separator leads on to the next item; with no separator, the list
        /// ends and the reversed items are yielded.
        /// </summary>
        public static object bf(object item, object items, object separator) {
            object[] state = new object[] {
                item,
                items,
                separator};

            return pAlt(pBind(separator, Mpl.Run.Function.closure<object[]>(values.h, state, 2)), pempty(((Mpl.Run.Function)(object)MplPrelude.values.reverse).Call_1<object, object>(items)));
        }
        /// <summary>
        /// The separator's value is discarded. The item parser runs next, with a fresh array
        /// holding the same item, items and separator.
        /// </summary>
        public static object bg(object[] state, object ignored) {
            object[] next = new object[] {
                state[0],
                state[1],
                state[2]};

            return pBind(state[0], Mpl.Run.Function.closure<object[]>(values.g, next, 2));
        }
        public static object bh(object[] state, object value) {
            // Pushes the new value onto the reversed accumulator and goes back to expecting either
            // a separator or the end.
            return bf(state[0], new Mpl.Run.Cons(value, state[1]), state[2]);
        }
        public static object bi(object[] state, object value) {
            // Same accumulation step as bh, taking the same three array slots.
            return bf(state[0], new Mpl.Run.Cons(value, state[1]), state[2]);
        }
        public static object pMatchIf(object predicate) {
            // Reads one token and passes it to bj together with the predicate.
            return pBind(getToken, Mpl.Run.Function.closure<object>(values.j, predicate, 2));
        }
        public static object bj(object predicate, object token) {
            // Any non-null return from the predicate counts as a match, so predicates signal a
            // miss with null only.
            if (((Mpl.Run.Function)predicate).Call_1<object, object>(token) != null) {
                return pempty(token);
            }
            // On no match, the shared failure parser is returned, so an enclosing pAlt handler can
            // take the other branch.
            return pFail;
        }
    }
}
