/*
 * Implements a Lisp interpreter that reads text, interns symbols into packages, and evaluates
 * forms by analysis followed by execution. Text goes through Engine.Reader, whose intern callbacks
 * and quote, backquote and comma reader macros route back into this class. analyze turns each form
 * into an Expression, checking macros first and then special-form symbols compared by identity;
 * eval runs the result with no environment. Builtins and reflected .NET types are installed by
 * binding symbol values to function wrappers. load_file saves and restores package state around
 * each file, and save serializes the whole interpreter.
 */
#define TRACE
using Engine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace alnerex
{
    [Serializable]
    class InterpreterImp : Interpreter, Analyzer
    {
        Engine.Reader m_reader;
        /// <summary>
        /// Packages are created on demand by get_package, so any name used as a package exists from
        /// then on.
        /// </summary>
        Dictionary<string, Package> m_packages;
        /// <summary>
        /// intern searches these before the current package. Enumerating a Stack goes from the most
        /// recently pushed package downward.
        /// </summary>
        Stack<Package> m_used_packages;
        Package m_current_package;
        /// <summary>
        /// Pushed only by load_file through push_state and popped by pop_state.
        /// </summary>
        Stack<InterpreterState> m_state_stack;
        /// <summary>
        /// Special-form heads are cached once here so analyze can match them by reference.
        /// </summary>
        Symbol SETF;
        Symbol DEFMACRO;
        Symbol LAMBDA;
        Symbol QUOTE;
        Symbol IF;
        Symbol PROGN;
        Symbol CAR;
        Symbol CDR;
        Symbol UNWIND_PROTECT;
        Symbol IGNORE_ERRORS;
        Symbol HANDLER_CASE;
        Symbol BACKQUOTE;
        Symbol COMMA;
        Symbol COMMA_AT;
        /// <summary>
        /// Load path used by find_file. It starts with the working directory.
        /// </summary>
        PathCache m_paths;

        /// <summary>
        /// Never returns null: an unknown name gets a new empty package, which later lookups share.
        /// </summary>
        Package get_package(string name)
        {
            Package p = null;
            if (m_packages.TryGetValue(name, out p))
                return p;
            p = new Package(name);
            m_packages.Add(name, p);
            return p;
        }

        Package use_package(Package p)
        {
            m_used_packages.Push(p);
            return p;
        }

        Symbol @global(string name)
        {
            return get_package("lisp")._export(name);
        }

        /// <summary>
        /// Stores a reference to the current stack object itself. load_file then installs a new
        /// stack instead of modifying this one, so pop_state restores the caller's packages
        /// unchanged.
        /// </summary>
        void push_state()
        {
            m_state_stack.Push(new InterpreterState(m_current_package, m_used_packages));
        }

        void pop_state()
        {
            InterpreterState state = m_state_stack.Pop();
            m_current_package = state.package;
            m_used_packages = state.pstack;
        }

        public virtual Object read(string s, TagFunction tf)
        {
            return read(new StringReader(s), tf);
        }

        public virtual Object read(TextReader t, TagFunction tf)
        {
            PushbackReader r = new PushbackReader(t);
            return m_reader.read(r, tf);
        }

        public virtual Object read(string s)
        {
            return read(new StringReader(s), null);
        }

        public virtual Object read(TextReader t)
        {
            PushbackReader r = new PushbackReader(t);
            return m_reader.read(r, null);
        }

        Object read(PushbackReader r, TagFunction tf)
        {
            return m_reader.read(r, tf);
        }

        /// <summary>
        /// Order matters here. The reader needs the intern callbacks, and lisp is made the current
        /// and used package before any symbol is interned.
        /// </summary>
        public InterpreterImp()
        {
            m_packages = new Dictionary<string, Package>();
            m_used_packages = new Stack<Package>();
            m_state_stack = new Stack<InterpreterState>();
            m_paths = new PathCache();

            m_reader = new Engine.Reader(new InternFunction(_intern), new InternFunctionLabeled(_intern_labeled));
            m_current_package = use_package(get_package("lisp"));
            m_paths.AddPaths(Directory.GetCurrentDirectory());

            SETF = @global("setf");
            DEFMACRO = @global("defmacro");
            LAMBDA = @global("lambda");
            QUOTE = @global("quote");
            IF = @global("if");
            PROGN = @global("progn");
            CAR = @global("car");
            CDR = @global("cdr");
            UNWIND_PROTECT = @global("unwind-protect");
            IGNORE_ERRORS = @global("ignore-errors");
            HANDLER_CASE = @global("handler-case");
            // These three are keywords: the leading colon sends them to the keyword package.
            BACKQUOTE = intern(":backquote");
            COMMA = intern(":comma");
            COMMA_AT = intern(":comma-at");
            // &rest and &optional are created as exported lisp symbols up front. ArgSpec matches
            // parameter lists against them by identity.
            @global("&rest");
            @global("&optional");

            // Quote, backquote and comma all go to readm, which picks the expansion by the
            // character that triggered it.
            ReadFunction macro_reader = new ReadFunction(readm);
            m_reader.add_reader_macro('\'', macro_reader, true);
            m_reader.add_reader_macro('`', macro_reader, true);
            m_reader.add_reader_macro(',', macro_reader, true);

            add_static_methods("lisp", typeof(StandardBuiltins));
            add_function("lisp", "apply", new ApplyFunction());
            add_function("lisp", "strcat", new StrcatFunction());
            add_function("lisp", "+", new PlusFunction(1));
            add_function("lisp", "-", new PlusFunction(-1));
            add_function("lisp", "signal", new SignalFunction());
            add_function("lisp", "load", new DelegateFunction(new BuiltinDelegate(_load)));
            add_function("lisp", "use-package", new DelegateFunction(new BuiltinDelegate(_use_package)));
            add_function("lisp", "in-package", new DelegateFunction(new BuiltinDelegate(_in_package)));
            add_function("lisp", "export", new DelegateFunction(new BuiltinDelegate(_export)));
            add_function("lisp", "gensym", new DelegateFunction(new BuiltinDelegate(_gensym)));
            // Binding backquote to a MacroExpr makes analyze expand backquoted forms the same way
            // as any other macro.
            BACKQUOTE.set_value(new MacroExpr(new BackquoteFunction(QUOTE, COMMA, COMMA_AT, @global("cons"), @global("append"))));

            @global("*interpreter*").set_value(this);
            // t evaluates to true and nil to null, so Lisp truth maps onto .NET values.
            @global("t").set_value(true);
            @global("nil").set_value(null);
            @global("False").set_value(false);
            @global("*tab*").set_value("\t");
            @global("*newline*").set_value("\r\n");
        }

        /// <summary>
        /// Creates one SingleMethod per public static method declared by t itself. Overloads that
        /// share a name are each bound in turn to that name's symbol.
        /// </summary>
        public void add_as_builtins(string package, Type t)
        {
            MethodInfo[] methods = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public);
            for (int i = 0; i < methods.Length; i++)
                add_function(package, methods[i].Name, new SingleMethod(methods[i]));
        }

        /// <summary>
        /// Binds each name to a StaticOrInstanceMethod, which resolves overloads by name and
        /// arguments at call time. Repeated overload names therefore just rebuild the same kind of
        /// binding.
        /// </summary>
        public void add_static_methods(string package, Type t)
        {
            MethodInfo[] methods = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public);
            for (int i = 0; i < methods.Length; i++)
            {
                string name = methods[i].Name;
                get_package(package)._export(name).set_value(new StaticOrInstanceMethod(t, name));
            }
        }

        /// <summary>
        /// Records only the method name, not t, so dispatch follows the first argument's runtime
        /// type. All types share the dotnet package, so same-named methods from different types
        /// meet in one symbol.
        /// </summary>
        public void add_instance_methods(string package, Type t)
        {
            MethodInfo[] methods = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
            for (int i = 0; i < methods.Length; i++)
            {
                string name = methods[i].Name;
                get_package(package)._export(name).set_value(new InstanceMethod(name));
            }
        }

        /// <summary>
        /// Each enum gets a package named by its full type name. For example, System.DayOfWeek puts
        /// Monday in package System.DayOfWeek, which intern reaches from the text
        /// System.DayOfWeek.Monday.
        /// </summary>
        public void add_enum(Type t)
        {
            string[] names = Enum.GetNames(t);
            Array values = Enum.GetValues(t);
            for (int i = 0; i < names.Length; i++)
                get_package(t.FullName)._export(names[i]).set_value(values.GetValue(i));
        }

        /// <summary>
        /// Types listed here still get a constructor binding in add_dotnet_type, but none of their
        /// methods are added.
        /// </summary>
        static bool is_excluded_type(string name)
        {
            return name.Equals("System.Threading.CompressedStack")
                || name.Equals("System.Security.SecurityManager")
                || name.Equals("System.Runtime.Serialization.Formatters.InternalRM")
                || name.Equals("System.Runtime.Serialization.Formatters.InternalST")
                || name.Equals("System.Threading.Thread");
        }

        /// <summary>
        /// The constructor is bound under the short name in the namespace package, so
        /// System.Text.StringBuilder reads as symbol StringBuilder in package System.Text. Static
        /// methods go into a package named by the full type name. Enums take the separate add_enum
        /// path, and types without a namespace land in lisp.
        /// </summary>
        public void add_dotnet_type(Type t)
        {
            string full_name = t.FullName;
            int dot = full_name.LastIndexOf('.');
            if (t.IsEnum)
            {
                add_enum(t);
                return;
            }
            string package = (dot < 0) ? "lisp" : full_name.Substring(0, dot);
            get_package(package)._export(t.Name).set_value(new Constructor(t));
            if (!is_excluded_type(full_name))
            {
                add_static_methods(full_name, t);
                add_instance_methods("dotnet", t);
            }
        }

        /// <summary>
        /// A new cache also drops the working directory added at construction and every
        /// add_to_load_path entry.
        /// </summary>
        public void reset_path_cache()
        {
            m_paths = new PathCache();
        }

        /// <summary>
        /// Serializes the interpreter and everything reachable from it, which is why these types
        /// carry Serializable. FileMode.Create overwrites any existing file at path.
        /// </summary>
        public virtual void save(string path)
        {
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                string dir = Path.GetDirectoryName(path);
                if (!String.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);
                using (Stream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    formatter.Serialize(stream, this);
                }
            }
            catch (Exception)
            {
                // TRACE is defined at the top of this file, so this Trace.Assert is compiled in.
                // The exception is rethrown after the assertion.
                Trace.Assert(false);
                throw;
            }
        }

        /// <summary>
        /// This Object-returning form matches the InternFunction callback handed to the reader.
        /// </summary>
        public virtual Object _intern(string name)
        {
            return intern(name);
        }

        /// <summary>
        /// Resolution order: a leading colon means keyword. Otherwise a dot splits the name at the
        /// last dot into package and name. Otherwise the exports of used packages are tried, and
        /// only then is the name interned in the current package.
        /// </summary>
        public virtual Symbol intern(string name)
        {
            if (name.Length > 0 && name[0] == ':')
                return get_package("keyword")._export(name.Substring(1));

            int dot = name.LastIndexOf('.');
            // Quoted strings and numbers are not split. In 3.14 and -2.5 the package part starts
            // with a digit or sign, and .5 has an empty package part, so all three fall through to
            // plain interning.
            if (dot != -1 && name[0] != '"')
            {
                string package = name.Substring(0, dot);
                if (package.Length > 0)
                {
                    char c = package[0];
                    if (!Char.IsDigit(c) && c != '-' && c != '+')
                        return get_package(package).intern(name.Substring(dot + 1));
                }
            }

            // Only exported symbols of used packages are found here. Any other name becomes a
            // symbol of the current package.
            foreach (Package p in m_used_packages)
            {
                Symbol s = p.find_export(name);
                if (s != null)
                    return s;
            }
            return m_current_package.intern(name);
        }

        public virtual Object _intern_labeled(string name, string labels, string tag)
        {
            return intern_labeled(name, labels, tag);
        }

        /// <summary>
        /// Each call builds a new TaggedSymbol around the ordinary interned symbol. The tag or
        /// label set is null when its string is null.
        /// </summary>
        public virtual Symbol intern_labeled(string name, string labels, string tag)
        {
            utl_mgd.LabelSet label_set = null;
            if (labels != null)
                label_set = utl_mgd.LabelTrie.InternLabels(labels);
            Symbol tag_symbol = (tag != null) ? intern(tag) : null;
            return new TaggedSymbol(intern(name), tag_symbol, label_set);
        }

        /// <summary>
        /// With a null environment, every free symbol analyzes to a GlobalVar.
        /// </summary>
        public virtual Object eval(Object o)
        {
            return analyze(o, null).execute(null);
        }

        public virtual Object eval(string s)
        {
            return eval(read(s));
        }

        /// <summary>
        /// Reads and evaluates one form only. load calls this repeatedly to consume a whole stream.
        /// </summary>
        public virtual Object eval(TextReader t)
        {
            return eval(read(t));
        }

        public virtual void set_special(string name, Object value)
        {
            intern(name).set_value(value);
        }

        /// <summary>
        /// Macros are checked before special forms, so a head symbol whose value is a MacroExpr is
        /// expanded even when it is also a special-form name. The macro is looked up by its value
        /// at analysis time, so a defmacro must already have executed.
        /// </summary>
        public virtual Expression analyze(Object o, Env env)
        {
            Symbol s = o as Symbol;
            if (s != null)
            {
                LocalVar v = (env == null) ? null : env.lookup(s);
                if (v != null)
                    return v;
                return new GlobalVar(s);
            }

            PCons form = o as PCons;
            if (form != null)
            {
                Object head = form.hd;
                PCons args = form.tl;
                Symbol head_symbol = head as Symbol;
                if (head_symbol != null)
                {
                    MacroExpr macro = head_symbol.get_value() as MacroExpr;
                    if (macro != null)
                        return analyze(macro.Invoke(args.ToArray()), env);
                }
                if (head == SETF)
                    return new SetfExpr(this, env, args);
                if (head == DEFMACRO)
                    return new DefmacroExpr(this, env, args);
                if (head == LAMBDA)
                    return new LambdaExpr(this, env, args);
                if (head == QUOTE)
                    return new QuoteExpr(args.hd);
                if (head == IF)
                    return new IfExpr(this, env, args);
                if (head == PROGN)
                    return PrognExpr.NewPrognExpr(this, env, args);
                if (head == CAR)
                    return new CarExpr(this, env, args);
                if (head == CDR)
                    return new CdrExpr(this, env, args);
                if (head == UNWIND_PROTECT)
                    return new UnwindProtectExpr(this, env, args);
                if (head == HANDLER_CASE)
                    return new HandlerCaseExpr(this, env, args);
                if (head == IGNORE_ERRORS)
                    return new IgnoreErrorsExpr(this, env, args);
                return new ApplyExpr(this, env, head, args);
            }
            // Numbers, strings, null and other atoms evaluate to themselves.
            return new QuoteExpr(o);
        }

        public virtual void add_function(string package, string name, utl_mgd.Function f)
        {
            get_package(package)._export(name).set_value(f);
        }

        /// <summary>
        /// Only public types are added. The assembly is returned so calls can be chained.
        /// </summary>
        public virtual Assembly add_dotnet_assembly(Assembly a)
        {
            Type[] types = a.GetTypes();
            for (int i = 0; i < types.Length; i++)
            {
                if (types[i].IsPublic)
                    add_dotnet_type(types[i]);
            }
            return a;
        }

        public virtual string find_file(string name)
        {
            return m_paths.FindFile(name);
        }

        public virtual void add_to_load_path(string path)
        {
            m_paths.AddPaths(path);
        }

        /// <summary>
        /// Each form is analyzed and executed before the next one is read, so definitions earlier
        /// in a stream affect later forms.
        /// </summary>
        public virtual void load(TextReader t)
        {
            while (t.Peek() != -1)
                eval(t);
        }

        public virtual void load_file(string s)
        {
            push_state();
            try
            {
                // A loaded file starts with only lisp used and current, so in-package or
                // use-package calls inside it do not leak to the caller.
                m_used_packages = new Stack<Package>();
                m_current_package = use_package(get_package("lisp"));
                using (TextReader reader = File.OpenText(find_file(s)))
                {
                    load(reader);
                }
            }
            finally
            {
                // The state is restored even if reading or evaluation throws.
                pop_state();
            }
        }

        public Object _load(Object[] args)
        {
            if (args.Length != 1)
                Module1.dl("bad arguments to load");
            string name = args[0] as string;
            if (name == null)
                Module1.dl("bad arguments to load");
            load_file(name);
            // Returns the lisp symbol t itself, not the value true bound to it.
            return get_package("lisp").intern("t");
        }

        public Object _use_package(Object[] args)
        {
            if (args.Length != 1)
                Module1.dl("bad arguments to use-package");
            string name = args[0] as string;
            if (name == null)
                Module1.dl("bad arguments to use-package");
            return use_package(get_package(name));
        }

        public Object _in_package(Object[] args)
        {
            if (args.Length != 1)
                Module1.dl("bad arguments to in-package");
            string name = args[0] as string;
            if (name == null)
                Module1.dl("bad arguments to in-package");
            // Only the current package changes. The used-package stack is left as it was.
            m_current_package = get_package(name);
            return m_current_package;
        }

        /// <summary>
        /// Exports each symbol into the current package, stopping at the first non-symbol, and
        /// returns the last argument.
        /// </summary>
        public Object _export(Object[] args)
        {
            int n = args.Length;
            for (int i = 0; i < n; i++)
            {
                Symbol s = args[i] as Symbol;
                if (s == null)
                {
                    Module1.dl("bad argument to export ", args[i]);
                    break;
                }
                m_current_package._export(s);
            }
            return args[n - 1];
        }

        public Object _gensym(Object[] args)
        {
            if (args.Length > 0)
                Module1.dl("bad arguments to gensym: ", (Object)args);
            // The gensyms. prefix makes intern place the new symbol in the gensyms package, giving
            // names such as gensyms.gensym0.
            uint n = Module1.bz++;
            return intern(String.Format("gensyms.gensym{0}", n));
        }

        public Object _read(string s)
        {
            return read(s);
        }

        public Object _eval(string s)
        {
            return eval(read(s));
        }

        /// <summary>
        /// The reader calls this after a macro character, and the following form becomes the second
        /// list element. So 'x reads as (quote x) and `x reads as (:backquote x).
        /// </summary>
        public Object readm(Engine.Reader r, PushbackReader t, TagFunction tf, int ch)
        {
            if (ch == '\'')
                return new PCons(QUOTE, new PCons(r.read(t, tf), null));
            if (ch == '`')
                return new PCons(BACKQUOTE, new PCons(r.read(t, tf), null));
            if (ch == ',')
            {
                // One character of lookahead separates ,@x, read as (:comma-at x), from ,x. In the
                // second case the character is pushed back before reading, giving (:comma x).
                ch = t.Read();
                if (ch == '@')
                    return new PCons(COMMA_AT, new PCons(r.read(t, tf), null));
                t.Unread(ch);
                return new PCons(COMMA, new PCons(r.read(t, tf), null));
            }
            Module1.dl("Unknown reader macro: ", ch);
            return null;
        }
    }
}
