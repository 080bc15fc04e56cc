namespace Engine
{
    using System;
    using System.Collections;
    using alnerex;
    using utl_mgd;
    using depman;
    using Mcd;

    /// <summary>
    /// The engine's core as the front12 program sees it (handed to iengine/initialize): the
    /// region map over the dependency manager, and the steps of a region's computation: reading
    /// the values of names, calling the built-in function table and user functions, and building
    /// the region's value.
    /// </summary>
    public partial class MCCore12
    {
        Depman m_depman;
        Interpreter m_interpreter;
        NodeMap m_nodes;
        Hashtable m_operators = new Hashtable();

        /// <summary>
        /// The built-in function table, 038: its static constructor runs Update(), which registers
        /// each built-in with menufunc and keeps it, like the constants, in a field named mc_ and
        /// the math name (other characters as _XX_ hex: mc__2F_hhmmss, mc_J0_2E_sc). The math
        /// text finds them by that name, as the compiled modules do (menufunc keys its registry by
        /// the implementation's method name, which several entries share).
        /// </summary>
        static readonly Hashtable s_table = LoadTable();

        static Hashtable LoadTable()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(McdDynamicEfi.values).TypeHandle);
            Hashtable t = new Hashtable();
            foreach (Type c in new Type[] { typeof(mc), typeof(McdDynamicEfi.values) }) {
                foreach (System.Reflection.FieldInfo f in c.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy)) {
                    object v = f.GetValue(null);
                    if (f.Name.StartsWith("mc_") && v != null) t[MathName(f.Name)] = v;
                }
            }
            return t;
        }

        /// <summary>The math name of a name of the table or of a function it calls: mc_ dropped, _XX_ as the character of hex XX.</summary>
        static string MathName(string name)
        {
            return System.Text.RegularExpressions.Regex.Replace(name.StartsWith("mc_") ? name.Substring(3) : name, "_([0-9A-F]{2})_",
                m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
        }

        /// <summary>
        /// The built-ins of the table that take worksheet settings first, which Update() does not
        /// register: the methods of values that give the built-in for its settings (mc_csort(ORIGIN),
        /// mc_polyfit(TOL), mc_APPENDPRN(CWD, ...)), and the functions of its fields whose first
        /// parameters are settings (READPRN350: CWD, submatrix277: ORIGIN, genfit21: TOL), under the
        /// name of the function each calls. A name the table holds keeps Update's entry (numol).
        /// </summary>
        static readonly Hashtable s_with_settings = LoadWithSettings();

        static Hashtable LoadWithSettings()
        {
            Hashtable t = new Hashtable();
            System.Reflection.BindingFlags pub = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.DeclaredOnly;
            foreach (System.Reflection.MethodInfo m in typeof(McdDynamicEfi.values).GetMethods(pub)) {
                if (m.Name.StartsWith("mc_") && Settings(m.GetParameters(), true).Length > 0 && s_table[MathName(m.Name)] == null) t[MathName(m.Name)] = m;
            }
            foreach (System.Reflection.FieldInfo f in typeof(McdDynamicEfi.values).GetFields(pub)) {
                Mpl.Run.DelegateFunction d = f.GetValue(null) as Mpl.Run.DelegateFunction;
                string name = d == null ? null : MathName(d.Delegate.Method.Name);
                int n = d == null ? 0 : Settings(d.Delegate.Method.GetParameters(), false).Length;
                if (n > 0 && n < d.Purity && !t.Contains(name) && s_table[name] == null) t[name] = d;
            }
            return t;
        }

        /// <summary>
        /// The worksheet settings that the first parameters p stand for: an int ORIGIN, a double
        /// TOL, a string CWD, and after CWD two ints PRNCOLWIDTH and PRNPRECISION (the PRN
        /// writers' column width and precision). With all, every parameter is one, an object a CWD.
        /// </summary>
        static string[] Settings(System.Reflection.ParameterInfo[] p, bool all)
        {
            ArrayList s = new ArrayList();
            foreach (System.Reflection.ParameterInfo q in p) {
                Type t = q.ParameterType;
                string n = t == typeof(int) ? (!s.Contains("CWD") ? "ORIGIN" : s.Contains("PRNCOLWIDTH") ? "PRNPRECISION" : "PRNCOLWIDTH")
                    : t == typeof(double) ? "TOL" : t == typeof(string) || (all && t == typeof(object)) ? "CWD" : null;
                if (n == null) break;
                s.Add(n);
            }
            return all && s.Count < p.Length ? new string[0] : (string[])s.ToArray(typeof(string));
        }

        static readonly Hashtable s_setting_defaults = new Hashtable { { "ORIGIN", 0 }, { "TOL", 0.001 }, { "CTOL", 0.001 }, { "PRNCOLWIDTH", 8 }, { "PRNPRECISION", 4 } };

        public MCCore12(Depman d, Interpreter i)
        {
            m_depman = d;
            m_interpreter = i;
            m_nodes = new NodeMap(d, 0, NodeMap.NewScope());
            // The unit system of the worksheet's computations: "none", the base units M, L, T...
            d.GetRuntimeOptions().m_unit_system = (UnitSystem)McdStaticUnitSystemNone.values.system;
        }

        public NodeMap Nodes { get { return m_nodes; } }
        public Depman Depman { get { return m_depman; } }

        // ---- forms ----

        public bool IsList(object x) { return x is PCons; }
        public bool IsSymbol(object x) { return x is Symbol; }

        /// <summary>The name of a symbol without its tag or labels; other atoms as text.</summary>
        public string Name(object x)
        {
            Symbol s = x as Symbol;
            return s != null ? s.Base.Name : (x == null ? null : x.ToString());
        }

        public bool Named(object x, string name) { return x is Symbol && Name(x) == name; }

        /// <summary>The names in a list of symbols, as the definitions of an action.</summary>
        public ArrayList Names(object list)
        {
            ArrayList a = new ArrayList();
            for (PCons c = list as PCons; c != null; c = c.tl) a.Add(Name(c.hd));
            return a;
        }

        /// <summary>
        /// A number or string of the math text becomes a math value (in a string, a backslash
        /// makes the next character stand for itself: \" and \\); anything else stays.
        /// </summary>
        public object Constant(object x)
        {
            if (x is int || x is long || x is double || x is float) return new NumVal(Convert.ToDouble(x));
            if (x is string) return new StrVal(System.Text.RegularExpressions.Regex.Replace((string)x, @"\\(.)", "$1", System.Text.RegularExpressions.RegexOptions.Singleline));
            return x;
        }

        /// <summary>Operator op of the math text is the function f (front12 hands the product's operator functions).</summary>
        public void Operator(string op, Function f) { m_operators[op] = f; }

        // ---- evaluation ----

        /// <summary>
        /// The value of name: a parameter of the user function being applied, else the value that
        /// the definition visible from this region gives it (an error of that definition is raised
        /// again), else a built-in, constant or unit. An undefined name signals undefined_variable.
        /// </summary>
        public object Lookup(depman.Environment env, IDictionary locals, string name)
        {
            if (locals != null && locals.Contains(name)) return locals[name];
            IDictionary d = env.Lookup(name);
            if (d == null) {
                // A name no region defines may be a built-in or constant of the table, or a unit
                // of the worksheet's unit system.
                object b = s_table[name] ?? McdRun.values.builtin(name) ?? WithSettings(env, name);
                if (b != null) return b;
                UnitSystem units = m_depman.GetRuntimeOptions().m_unit_system;
                DimVal unit = units == null ? null : units.Find(name);
                if (unit != null) return unit;
                throw new Condition("undefined_variable", name);
            }
            IList errors = d["%errors"] as IList;
            if (errors != null && errors.Count > 0) throw (Exception)errors[0];
            return d["value " + name];
        }

        /// <summary>
        /// The built-in name of s_with_settings given its settings as region env sees them; null
        /// when name is none of them.
        /// </summary>
        object WithSettings(depman.Environment env, string name)
        {
            object e = s_with_settings[name];
            if (e == null) return null;
            System.Reflection.MethodInfo m = e as System.Reflection.MethodInfo;
            System.Reflection.ParameterInfo[] p = (m ?? ((Mpl.Run.DelegateFunction)e).Delegate.Method).GetParameters();
            string[] s = Settings(p, m != null);
            object[] a = new object[s.Length];
            for (int i = 0; i < a.Length; i++) a[i] = Setting(env, s[i], p[i].ParameterType);
            if (m != null) return m.Invoke(null, a);
            // Each argument after the settings may be left out, as the built-ins' optional ones are.
            return new McdRun.Builtin((Mpl.Run.Function)((Mpl.Run.Function)e).Invoke(a), null, false, false,
                p[p.Length - 1].ParameterType == typeof(object[]) ? (object)McdRun.VarArgs.singleton : new McdRun.OptArgs(1, p.Length - a.Length));
        }

        /// <summary>
        /// The worksheet setting name as region env sees it, as a value of type t: the worksheet's
        /// definition of it, else the engine's option (CWD: else the process's current folder).
        /// </summary>
        public object Setting(depman.Environment env, string name, Type t)
        {
            object v = env.Lookup(name) != null ? Lookup(env, null, name)
                : Option(name, name == "CWD" ? System.IO.Directory.GetCurrentDirectory() : s_setting_defaults[name]);
            DimVal d = v as DimVal;
            if (t == typeof(int)) return d != null ? d.asDimlessInt() : Convert.ToInt32(v, System.Globalization.CultureInfo.InvariantCulture);
            if (t == typeof(double)) return d != null ? d.asReal() : Convert.ToDouble(v, System.Globalization.CultureInfo.InvariantCulture);
            return d != null && d.IsString != null ? d.IsString : v.ToString();
        }

        /// <summary>
        /// Applies name to args: an operator, a user function defined in the worksheet, or else a
        /// function of the built-in table; op_matrix builds a matrix of its rows, cols and
        /// elements.
        /// </summary>
        public object Call(depman.Environment env, IDictionary locals, string name, object args)
        {
            object[] a = args == null ? new object[0] : ((PCons)args).ToArray();
            if (name == "op_matrix") {
                Mpl.Run.Cons list = null;
                for (int i = a.Length - 1; i >= 2; i--) list = new Mpl.Run.Cons(a[i], list);
                return McdRun.values.init_array(((DimVal)a[0]).asDimlessInt(), ((DimVal)a[1]).asDimlessInt(), list);
            }
            // The emitter writes a negation as - with one operand.
            if (name == "-" && a.Length == 1) name = "neg";
            Function op = m_operators[name] as Function;
            if (op != null) return op.Invoke(a);
            // A definition of the worksheet comes before the built-in of the same name.
            object v = Lookup(env, locals, name);
            UserFunction f = v as UserFunction;
            if (f != null) return f.Apply(env, a);
            FunVal b = v as FunVal;
            if (b == null) throw new Condition("not_a_function", name);
            // A worksheet function handed to a built-in becomes a math value it can call.
            for (int i = 0; i < a.Length; i++) {
                if (a[i] is UserFunction) a[i] = new FunVal(new BoundFunction((UserFunction)a[i], env));
            }
            return b.Apply(a);
        }

        /// <summary>The value of name after the last region.</summary>
        public IDictionary LastAvailable(string name, bool sync)
        {
            IList top = TopNodes();
            return top.Count == 0 ? null : ValueAt((int)top[top.Count - 1], name, sync, ResolveMode.AT_OR_BEFORE);
        }

        public UserFunction Function(object parameters, Function body)
        {
            return new UserFunction(Names(parameters), body);
        }

        /// <summary>The value of a region: its result, and the value of the name it defines.</summary>
        public IDictionary Result(string name, object v)
        {
            LabeledDictionary d = new LabeledDictionary();
            d["%result"] = v;
            if (name != null) d["value " + name] = v;
            return d;
        }

        /// <summary>The math of a region set to the value read from valuespec: it defines the name it defined before, if any.</summary>
        public string ValueForm(IList defined, string valuespec)
        {
            return defined != null && defined.Count > 0 ? "(define " + defined[0] + " " + valuespec + ")" : valuespec;
        }

        /// <summary>The region's value once the dependency manager is up to date.</summary>
        public IDictionary Value(int fnode, bool sync)
        {
            if (!m_nodes.Exists(fnode)) return null;
            if (sync) m_depman.WaitUpToDate(-1);
            ValueType ce = m_nodes.GetLastCENode(fnode, ResolveMode.AT);
            return ce == null ? null : m_depman.Ready((int)ce);
        }

        /// <summary>The value of name as region fnode sees it (mode AT, BEFORE or AT_OR_BEFORE).</summary>
        public IDictionary ValueAt(int fnode, string name, bool sync, ResolveMode mode)
        {
            if (!m_nodes.Exists(fnode)) return null;
            if (sync) m_depman.WaitUpToDate(-1);
            ValueType ce = m_nodes.GetLastCENode(fnode, ResolveMode.AT_OR_BEFORE);
            return ce == null ? null : m_depman.GetValueAt((int)ce, name, false, mode, null);
        }

        /// <summary>Every computation node is out of date and computed again, its action kept.</summary>
        public void RecalculateAll()
        {
            foreach (int ce in m_depman.GetHandles()) m_depman.MarkDirty(ce);
        }

        /// <summary>The names of the built-in function table.</summary>
        public IList Builtins()
        {
            ArrayList l = new ArrayList();
            foreach (DictionaryEntry e in s_table) if (e.Value is McdRun.Builtin) l.Add(e.Key);
            return l;
        }

        /// <summary>The menu categories of the table's built-in of that name, as their markers' names.</summary>
        public static IList BuiltinCategories(string name)
        {
            ArrayList l = new ArrayList();
            McdRun.Builtin b = s_table[name] as McdRun.Builtin;
            for (object c = b == null ? null : b.Categories; c is Mpl.Run.Cons; c = ((Mpl.Run.Cons)c).Field2) l.Add(((Mpl.Run.Cons)c).Field1.ToString());
            return l;
        }

        /// <summary>
        /// The children of an aggregate: add makes each math text, in order, a sub-region of fnode
        /// under a new handle of hf.
        /// </summary>
        public void AddChildren(int fnode, ICollection children, object hf, Function add)
        {
            if (children != null) foreach (object c in children) add.Invoke2(((HandleFactory)hf).NewHandle(), c);
        }

        public void SetPriority(int fnode, int priority)
        {
            foreach (int ce in m_nodes.GetCENodes(fnode)) m_depman.SetPriority(ce, priority);
        }

        public int GetPriority(int fnode)
        {
            foreach (int ce in m_nodes.GetCENodes(fnode)) return m_depman.GetPriority(ce);
            return 0;
        }

        /// <summary>The region's first computation node, 0 when it has none.</summary>
        public int CENode(int fnode)
        {
            foreach (int ce in m_nodes.GetCENodes(fnode)) return ce;
            return 0;
        }

        Hashtable m_marks = new Hashtable();

        /// <summary>Marks (or unmarks) region fnode in the set called set.</summary>
        public void Mark(string set, int fnode, bool on)
        {
            Hashtable t = (Hashtable)(m_marks[set] ?? (m_marks[set] = new Hashtable()));
            if (on) t[fnode] = true; else t.Remove(fnode);
        }

        public bool IsMarked(string set, int fnode)
        {
            Hashtable t = m_marks[set] as Hashtable;
            return t != null && t.Contains(fnode);
        }

        Hashtable m_client_status = new Hashtable(), m_client_count = new Hashtable();

        /// <summary>Hands a status of region fnode from the dependency manager to the host's callbacks.</summary>
        public void Notify(NodeCallback c, int fnode, NodeStatus s)
        {
            if (c != null && !IsMarked("no-callbacks", fnode)) {
                lock (m_client_status) MCFront12.CallNodeCallback(c, fnode, s, m_client_status, m_client_count, true, false);
            }
        }

        public IList Children(int fnode)
        {
            ArrayList l = new ArrayList();
            m_nodes.GetChildren(fnode, l);
            return l;
        }

        Hashtable m_options = new Hashtable();

        public object GetOption(string name) { lock (m_options) return m_options[name]; }
        public void SetOption(string name, object v) { lock (m_options) m_options[name] = v; }

        /// <summary>
        /// The engine's option name (ORIGIN, TOL, CWD...), set by IEngine.SetOption, or as a host
        /// sets a worksheet variable by IBuiltin.SetVariable, mc_name (mcengtest's mc_CWD); else dflt.
        /// </summary>
        public object Option(string name, object dflt) { return GetOption(name) ?? GetOption("mc_" + name) ?? dflt; }

        /// <summary>o holds name, value, name, value...</summary>
        public void SetOptions(object[] o)
        {
            for (int i = 0; i + 1 < o.Length; i += 2) SetOption(o[i].ToString(), o[i + 1]);
        }

        public string ModuleName(string path) { return System.IO.Path.GetFileNameWithoutExtension(path); }

        public IList TopNodes()
        {
            ArrayList l = new ArrayList();
            m_nodes.GetTopNodes(l);
            return l;
        }
    }

    /// <summary>A function defined in a region, called by a built-in: it sees the definitions of env.</summary>
    public class BoundFunction : Mpl.Run.Function
    {
        UserFunction m_f;
        depman.Environment m_env;

        public BoundFunction(UserFunction f, depman.Environment env)
        {
            m_f = f;
            m_env = env;
        }

        public override int Purity { get { return m_f.Arity; } }

        public override object Apply(object[] args) { return m_f.Apply(m_env, args); }
    }

    /// <summary>A function defined in a region: its parameter names and compiled body.</summary>
    public class UserFunction
    {
        ArrayList m_params;
        Function m_body;

        public UserFunction(ArrayList parameters, Function body)
        {
            m_params = parameters;
            m_body = body;
        }

        public int Arity { get { return m_params.Count; } }

        public object Apply(depman.Environment env, object[] args)
        {
            if (args.Length != m_params.Count) throw new Condition("wrong_number_of_arguments", m_params.Count);
            Hashtable locals = new Hashtable();
            for (int i = 0; i < args.Length; i++) locals[m_params[i]] = args[i];
            return m_body.Invoke2(env, locals);
        }
    }
}
