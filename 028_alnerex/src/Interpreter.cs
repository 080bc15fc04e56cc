using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using Engine;

namespace alnerex
{
    /// <summary>
    /// The interpreter as its hosts see it (Factory.NewInterpreter makes one).
    /// </summary>
    public interface Interpreter
    {
        Object read(string s, TagFunction tf);
        Object read(TextReader t, TagFunction tf);
        Object read(string s);
        Object read(TextReader t);
        Symbol intern(string name);
        Symbol intern_labeled(string name, string labels, string tag);
        Object eval(Object o);
        Object eval(string s);
        Object eval(TextReader t);
        void set_special(string name, Object value);
        void add_function(string package, string name, utl_mgd.Function f);
        Assembly add_dotnet_assembly(Assembly a);
        string find_file(string name);
        void add_to_load_path(string path);
        void load(TextReader t);
        void load_file(string s);
        void save(string path);
    }

    /// <summary>
    /// What the expression classes need while a form is turned into an Expression tree.
    /// </summary>
    interface Analyzer
    {
        Symbol intern(string name);
        Expression analyze(Object o, Env env);
    }

    /// <summary>
    /// A function that can emit its call as IL taking arity Object arguments.
    /// </summary>
    interface GenCall
    {
        bool Emit(ILGenerator g, short arity);
    }

    public delegate Object BuiltinDelegate(Object[] args);

    delegate Object Func0();
    delegate Object Func1(Object a1);
    delegate Object Func2(Object a1, Object a2);
    delegate Object Func3(Object a1, Object a2, Object a3);
    delegate Object Func4(Object a1, Object a2, Object a3, Object a4);
    delegate Object Func5(Object a1, Object a2, Object a3, Object a4, Object a5);
    delegate Object Func6(Object a1, Object a2, Object a3, Object a4, Object a5, Object a6);
}
