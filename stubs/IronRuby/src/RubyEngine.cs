// Stand-in for the IronRuby engine (IronRuby is not served): not a Ruby implementation. It runs
// the small part of Ruby that FeLines' scripts and felines.rb use: literals (numbers, strings,
// true/false/nil, arrays), local, @instance and $global variables, assignment (also to .NET
// properties and indexers), operators (arithmetic, comparison, ==, !=, &&, ||, !, and/or/not),
// calls with or without parentheses on the host's .NET objects (snake_case names reach their
// PascalCase members), A::B::C constant paths to .NET types and enum values with .new, def (with
// default parameters), class/module bodies (their defs become methods of every value), for..in,
// if/elsif/else and return. Blocks, string interpolation and the rest of Ruby are not there.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using IronRuby.Builtins;

namespace IronRuby
{
    public static class Ruby
    {
        public static RubyEngine CreateEngine()
        {
            return new RubyEngine();
        }
    }

    /// <summary>The variables, instance variables and methods that a script's statements share.</summary>
    public class RubyScope
    {
        internal readonly Dictionary<string, object> Variables = new Dictionary<string, object>();
        internal readonly Dictionary<string, object> InstanceVariables = new Dictionary<string, object>();
        internal readonly Dictionary<string, RubyEngine.MethodDef> Methods = new Dictionary<string, RubyEngine.MethodDef>();
        /// <summary>
        /// Globals is static, so every scope and every engine in the process shares the same
        /// $variables, whereas IronRuby keeps globals per runtime.
        /// </summary>
        internal static readonly Dictionary<string, object> Globals = new Dictionary<string, object>();

        public void SetVariable(string name, object value)
        {
            Variables[name] = value;
        }

        public object GetVariable(string name)
        {
            return Variables[name];
        }
    }

    /// <summary>Code that ends before its statement does (an open def, bracket or string).</summary>
    public class IncompleteCodeException : Exception
    {
        public IncompleteCodeException() : base("unexpected end of input")
        {
        }
    }

    public class RubyException : Exception
    {
        public RubyException(string message) : base(message)
        {
        }
    }

    public class RubyEngine
    {
        public TextWriter Output = Console.Out;

        public RubyScope CreateScope()
        {
            return new RubyScope();
        }

        /// <summary>False only when the code is a statement that more lines would complete.</summary>
        public bool IsComplete(string code)
        {
            try
            {
                new Parser(code, new HashSet<string>()).ParseProgram();
                return true;
            }
            catch (IncompleteCodeException)
            {
                return false;
            }
            catch (RubyException)
            {
                return true;
            }
        }

        /// <summary>Runs the statements; the value of the last one.</summary>
        public object Execute(string code, RubyScope scope)
        {
            var program = new Parser(code, new HashSet<string>(scope.Variables.Keys)).ParseProgram();
            var frame = new Frame { Engine = this, Scope = scope, Locals = scope.Variables, Self = Main };
            try
            {
                return program(frame);
            }
            catch (ReturnSignal r)
            {
                return r.Value;
            }
        }

        public object ExecuteFile(string path, RubyScope scope)
        {
            return Execute(File.ReadAllText(path), scope);
        }

        internal static readonly object Main = new object();

        internal delegate object Node(Frame f);

        internal class Frame
        {
            public RubyEngine Engine;
            public RubyScope Scope;
            public Dictionary<string, object> Locals;
            public object Self;
        }

        internal class MethodDef
        {
            public string[] Parameters;
            public Node[] Defaults;
            public Node Body;
            /// <summary>Defined in a class body: a method of every value. Top-level ones are called without a receiver.</summary>
            public bool OfClass;
        }

        private class ReturnSignal : Exception
        {
            public object Value;
        }

        /// <summary>A namespace named in an A::B path that is not (yet) a type.</summary>
        private class NamespaceRef
        {
            public string Name;
        }

        private class Place
        {
            public Node Get;
            public Action<Frame, object> Set;
        }

        private enum Kind { Num, Str, Id, IVar, GVar, Op, NL, End }

        private class Token
        {
            public Kind Kind;
            public string Text;
            public object Value;
            public bool SpaceBefore;
        }

        private static readonly string[] Operators =
            { "::", "==", "!=", "<=", ">=", "&&", "||", "(", ")", "[", "]", ",", ".", "=", "<", ">", "+", "-", "*", "/", "%", "!", ";" };

        private static readonly HashSet<string> Keywords = new HashSet<string>
            { "def", "end", "class", "module", "for", "in", "if", "elsif", "else", "then", "do", "return", "and", "or", "not", "true", "false", "nil", "self" };

        private static List<Token> Tokenize(string code)
        {
            var tokens = new List<Token>();
            var i = 0;
            var space = false;
            while (i < code.Length)
            {
                var c = code[i];
                if (c == '\n')
                {
                    tokens.Add(new Token { Kind = Kind.NL, Text = "\n" });
                    i++;
                    space = true;
                    continue;
                }
                if (char.IsWhiteSpace(c) || (c == '\\' && i + 1 < code.Length && code[i + 1] == '\n'))
                {
                    i += c == '\\' ? 2 : 1;
                    space = true;
                    continue;
                }
                if (c == '#')
                {
                    while (i < code.Length && code[i] != '\n') i++;
                    continue;
                }
                var token = new Token { SpaceBefore = space };
                space = false;
                if (char.IsDigit(c))
                {
                    var start = i;
                    while (i < code.Length && (char.IsDigit(code[i]) || code[i] == '_')) i++;
                    var isFloat = i + 1 < code.Length && code[i] == '.' && char.IsDigit(code[i + 1]);
                    if (isFloat)
                    {
                        i++;
                        while (i < code.Length && char.IsDigit(code[i])) i++;
                    }
                    if (i < code.Length && (code[i] == 'e' || code[i] == 'E'))
                    {
                        isFloat = true;
                        i++;
                        if (i < code.Length && (code[i] == '-' || code[i] == '+')) i++;
                        while (i < code.Length && char.IsDigit(code[i])) i++;
                    }
                    var text = code.Substring(start, i - start).Replace("_", "");
                    token.Kind = Kind.Num;
                    token.Value = isFloat ? (object)double.Parse(text, CultureInfo.InvariantCulture) : ToInteger(long.Parse(text, CultureInfo.InvariantCulture));
                }
                else if (c == '"' || c == '\'')
                {
                    var sb = new StringBuilder();
                    i++;
                    while (true)
                    {
                        if (i >= code.Length) throw new IncompleteCodeException();
                        var d = code[i++];
                        if (d == c) break;
                        if (d == '\\' && i < code.Length)
                        {
                            var e = code[i++];
                            if (c == '\'') sb.Append(e == '\'' || e == '\\' ? e.ToString() : "\\" + e);
                            else sb.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e == 'r' ? '\r' : e == '0' ? '\0' : e);
                            continue;
                        }
                        sb.Append(d);
                    }
                    token.Kind = Kind.Str;
                    // A string literal gives a plain .NET string, whereas IronRuby gives its own
                    // mutable string type.
                    token.Value = sb.ToString();
                }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '$')
                {
                    var start = i;
                    i++;
                    if (c == '@' && i < code.Length && code[i] == '@') i++;
                    while (i < code.Length && (char.IsLetterOrDigit(code[i]) || code[i] == '_')) i++;
                    if (i < code.Length && (code[i] == '?' || code[i] == '!') && !(i + 1 < code.Length && code[i + 1] == '=')) i++;
                    token.Text = code.Substring(start, i - start);
                    token.Kind = c == '@' ? Kind.IVar : c == '$' ? Kind.GVar : Kind.Id;
                }
                else
                {
                    var op = Operators.FirstOrDefault(o => string.CompareOrdinal(code, i, o, 0, o.Length) == 0);
                    if (op == null) throw new RubyException(string.Format("syntax error, unexpected '{0}'", c));
                    token.Kind = Kind.Op;
                    token.Text = op;
                    i += op.Length;
                }
                tokens.Add(token);
            }
            tokens.Add(new Token { Kind = Kind.End, Text = "" });
            return tokens;
        }

        private class Parser
        {
            private readonly List<Token> _tokens;
            private int _pos;
            private HashSet<string> _locals;
            private int _classDepth;

            public Parser(string code, HashSet<string> locals)
            {
                _tokens = Tokenize(code);
                _locals = locals;
            }

            private Token Peek { get { return _tokens[_pos]; } }

            private bool IsOp(string op)
            {
                return Peek.Kind == Kind.Op && Peek.Text == op;
            }

            private bool IsWord(string word)
            {
                return Peek.Kind == Kind.Id && Peek.Text == word;
            }

            private Token Next()
            {
                var t = _tokens[_pos];
                if (t.Kind == Kind.End) throw new IncompleteCodeException();
                _pos++;
                return t;
            }

            private void Expect(string text)
            {
                SkipNewLines();
                var t = Next();
                if (t.Text != text) throw new RubyException(string.Format("syntax error, expected '{0}' near '{1}'", text, t.Text));
            }

            private void SkipNewLines()
            {
                while (Peek.Kind == Kind.NL || IsOp(";")) _pos++;
            }

            public Node ParseProgram()
            {
                var body = ParseStatements();
                if (Peek.Kind != Kind.End) throw new RubyException("syntax error, unexpected '" + Peek.Text + "'");
                return body;
            }

            private Node ParseStatements()
            {
                var statements = new List<Node>();
                while (true)
                {
                    SkipNewLines();
                    if (Peek.Kind == Kind.End || IsWord("end") || IsWord("else") || IsWord("elsif")) break;
                    statements.Add(ParseStatement());
                    if (Peek.Kind != Kind.End && Peek.Kind != Kind.NL && !IsOp(";") && !IsWord("end") && !IsWord("else") && !IsWord("elsif"))
                        throw new RubyException("syntax error, unexpected '" + Peek.Text + "'");
                }
                return f =>
                {
                    object result = null;
                    foreach (var s in statements) result = s(f);
                    return result;
                };
            }

            private Node ParseStatement()
            {
                if (IsWord("def")) return ParseDef();
                if (IsWord("class") || IsWord("module"))
                {
                    Next();
                    while (Peek.Kind == Kind.Id || IsOp("::") || IsOp("<")) Next();
                    _classDepth++;
                    var body = ParseStatements();
                    Expect("end");
                    _classDepth--;
                    return body;
                }
                if (IsWord("for"))
                {
                    Next();
                    var name = Next().Text;
                    _locals.Add(name);
                    Expect("in");
                    var items = ParseExpression();
                    if (IsWord("do")) Next();
                    var body = ParseStatements();
                    Expect("end");
                    return f =>
                    {
                        foreach (var item in ((IEnumerable)items(f)).Cast<object>().ToList())
                        {
                            f.Locals[name] = item;
                            body(f);
                        }
                        return null;
                    };
                }
                if (IsWord("if")) return ParseIf();
                if (IsWord("return"))
                {
                    Next();
                    var value = Peek.Kind == Kind.NL || Peek.Kind == Kind.End || IsOp(";") || IsWord("end") ? null : ParseExpression();
                    return f => { throw new ReturnSignal { Value = value == null ? null : value(f) }; };
                }
                var start = _pos;
                var target = ParsePostfix();
                if (IsOp("=") && target.Set != null)
                {
                    Next();
                    SkipNewLines();
                    var value = ParseExpression();
                    var set = target.Set;
                    return f =>
                    {
                        var v = value(f);
                        set(f, v);
                        return v;
                    };
                }
                _pos = start;
                return ParseExpression();
            }

            private Node ParseIf()
            {
                Next();
                var condition = ParseExpression();
                if (IsWord("then")) Next();
                var then = ParseStatements();
                Node otherwise = f => null;
                if (IsWord("elsif"))
                {
                    otherwise = ParseIf();
                    return f => Truthy(condition(f)) ? then(f) : otherwise(f);
                }
                if (IsWord("else"))
                {
                    Next();
                    otherwise = ParseStatements();
                }
                Expect("end");
                return f => Truthy(condition(f)) ? then(f) : otherwise(f);
            }

            private Node ParseDef()
            {
                Next();
                var name = Next().Text;
                if (IsOp(".")) { Next(); name = Next().Text; }
                var outer = _locals;
                _locals = new HashSet<string>();
                var parameters = new List<string>();
                var defaults = new List<Node>();
                var parens = IsOp("(");
                if (parens) Next();
                while (parens ? !IsOp(")") : Peek.Kind == Kind.Id)
                {
                    var p = Next().Text;
                    parameters.Add(p);
                    _locals.Add(p);
                    Node d = null;
                    if (IsOp("=")) { Next(); d = ParseExpression(); }
                    defaults.Add(d);
                    if (IsOp(",")) Next();
                    else break;
                }
                if (parens) Expect(")");
                var body = ParseStatements();
                Expect("end");
                _locals = outer;
                var method = new MethodDef { Parameters = parameters.ToArray(), Defaults = defaults.ToArray(), Body = body, OfClass = _classDepth > 0 };
                return f =>
                {
                    f.Scope.Methods[name] = method;
                    return null;
                };
            }

            private Node ParseExpression()
            {
                if (IsWord("not"))
                {
                    Next();
                    // The operand runs to the end of the expression, so not a and b means not (a
                    // and b) here, whereas Ruby binds not tighter and reads it as (not a) and b.
                    var operand = ParseExpression();
                    return f => !Truthy(operand(f));
                }
                var left = ParseBinary(0);
                while (IsWord("and") || IsWord("or"))
                {
                    var isAnd = Next().Text == "and";
                    SkipNewLines();
                    var l = left;
                    var r = ParseBinary(0);
                    left = isAnd ? (Node)(f => Truthy(l(f)) ? r(f) : l(f)) : f => { var v = l(f); return Truthy(v) ? v : r(f); };
                }
                return left;
            }

            private static readonly string[][] Levels =
            {
                new[] { "||" }, new[] { "&&" }, new[] { "==", "!=" }, new[] { "<", ">", "<=", ">=" }, new[] { "+", "-" }, new[] { "*", "/", "%" }
            };

            private Node ParseBinary(int level)
            {
                if (level == Levels.Length) return ParseUnary();
                var left = ParseBinary(level + 1);
                while (Peek.Kind == Kind.Op && Levels[level].Contains(Peek.Text))
                {
                    var op = Next().Text;
                    SkipNewLines();
                    var l = left;
                    var r = ParseBinary(level + 1);
                    if (op == "&&") left = f => { var v = l(f); return Truthy(v) ? r(f) : v; };
                    else if (op == "||") left = f => { var v = l(f); return Truthy(v) ? v : r(f); };
                    else left = f => Binary(op, l(f), r(f));
                }
                return left;
            }

            private Node ParseUnary()
            {
                if (IsOp("!"))
                {
                    Next();
                    var operand = ParseUnary();
                    return f => !Truthy(operand(f));
                }
                if (IsOp("-"))
                {
                    Next();
                    var operand = ParseUnary();
                    return f => Binary("-", 0, operand(f));
                }
                return ParsePostfix().Get;
            }

            private bool StartsCommandArgument()
            {
                var t = Peek;
                if (!t.SpaceBefore) return false;
                switch (t.Kind)
                {
                    case Kind.Num:
                    case Kind.Str:
                    case Kind.IVar:
                    case Kind.GVar:
                        return true;
                    case Kind.Id:
                        return !Keywords.Contains(t.Text) || t.Text == "true" || t.Text == "false" || t.Text == "nil" || t.Text == "self" || t.Text == "not";
                    case Kind.Op:
                        return t.Text == "(" || ((t.Text == "[" || t.Text == "!" || t.Text == "-") && !_tokens[_pos + 1].SpaceBefore);
                }
                return false;
            }

            private List<Node> ParseArguments(out bool hasArguments)
            {
                var args = new List<Node>();
                hasArguments = false;
                if (IsOp("(") && !Peek.SpaceBefore)
                {
                    hasArguments = true;
                    Next();
                    SkipNewLines();
                    while (!IsOp(")"))
                    {
                        args.Add(ParseExpression());
                        SkipNewLines();
                        if (!IsOp(",")) break;
                        Next();
                        SkipNewLines();
                    }
                    Expect(")");
                }
                else if (StartsCommandArgument())
                {
                    hasArguments = true;
                    args.Add(ParseExpression());
                    while (IsOp(","))
                    {
                        Next();
                        SkipNewLines();
                        args.Add(ParseExpression());
                    }
                }
                return args;
            }

            private Place ParsePostfix()
            {
                var place = ParsePrimary();
                while (true)
                {
                    if (IsOp(".") || (Peek.Kind == Kind.NL && NextNonNewLineIsDot()))
                    {
                        SkipNewLines();
                        Next();
                        var name = Next().Text;
                        var receiver = place.Get;
                        bool hasArguments;
                        var args = ParseArguments(out hasArguments);
                        place = new Place
                        {
                            Get = f => f.Engine.Call(receiver(f), name, Evaluate(args, f), f, true),
                            Set = hasArguments ? null : (Action<Frame, object>)((f, v) => f.Engine.Call(receiver(f), name + "=", new[] { v }, f, true))
                        };
                    }
                    else if (IsOp("::"))
                    {
                        Next();
                        var name = Next().Text;
                        var receiver = place.Get;
                        place = new Place { Get = f => ResolveConstant(receiver(f), name) };
                    }
                    else if (IsOp("[") && !Peek.SpaceBefore)
                    {
                        Next();
                        SkipNewLines();
                        var index = ParseExpression();
                        Expect("]");
                        var receiver = place.Get;
                        place = new Place
                        {
                            Get = f => f.Engine.Call(receiver(f), "[]", new[] { index(f) }, f, true),
                            Set = (f, v) => f.Engine.Call(receiver(f), "[]=", new[] { index(f), v }, f, true)
                        };
                    }
                    else return place;
                }
            }

            private bool NextNonNewLineIsDot()
            {
                var i = _pos;
                while (_tokens[i].Kind == Kind.NL) i++;
                return _tokens[i].Kind == Kind.Op && _tokens[i].Text == ".";
            }

            private Place ParsePrimary()
            {
                SkipNewLines();
                var t = Next();
                switch (t.Kind)
                {
                    case Kind.Num:
                    case Kind.Str:
                        var value = t.Value;
                        return new Place { Get = f => value };
                    case Kind.IVar:
                        return new Place
                        {
                            Get = f => { object v; f.Scope.InstanceVariables.TryGetValue(t.Text, out v); return v; },
                            Set = (f, v) => f.Scope.InstanceVariables[t.Text] = v
                        };
                    case Kind.GVar:
                        return new Place
                        {
                            Get = f => { object v; RubyScope.Globals.TryGetValue(t.Text, out v); return v; },
                            Set = (f, v) => RubyScope.Globals[t.Text] = v
                        };
                    case Kind.Op:
                        if (t.Text == "(")
                        {
                            SkipNewLines();
                            var inner = ParseExpression();
                            Expect(")");
                            return new Place { Get = inner };
                        }
                        if (t.Text == "[")
                        {
                            var items = new List<Node>();
                            SkipNewLines();
                            while (!IsOp("]"))
                            {
                                items.Add(ParseExpression());
                                SkipNewLines();
                                if (!IsOp(",")) break;
                                Next();
                                SkipNewLines();
                            }
                            Expect("]");
                            return new Place { Get = f => new RubyArray(items.Select(n => n(f))) };
                        }
                        break;
                    case Kind.Id:
                        return ParseIdentifier(t.Text);
                }
                throw new RubyException("syntax error, unexpected '" + t.Text + "'");
            }

            private Place ParseIdentifier(string name)
            {
                switch (name)
                {
                    case "true": return new Place { Get = f => true };
                    case "false": return new Place { Get = f => false };
                    case "nil": return new Place { Get = f => null };
                    case "self": return new Place { Get = f => f.Self };
                }
                if (Keywords.Contains(name)) throw new RubyException("syntax error, unexpected '" + name + "'");
                if (IsOp("=") && !_locals.Contains(name) && char.IsLower(name[0]))
                {
                    _locals.Add(name);
                }
                bool hasArguments = false;
                var args = _locals.Contains(name) ? new List<Node>() : ParseArguments(out hasArguments);
                return new Place
                {
                    Get = f =>
                    {
                        object v;
                        // A def's body falls back to the scope's variables, so it sees top-level
                        // locals, whereas a Ruby def cannot see the locals around it.
                        if (!hasArguments && (f.Locals.TryGetValue(name, out v) || f.Scope.Variables.TryGetValue(name, out v))) return v;
                        if (!hasArguments && char.IsUpper(name[0])) return ResolveConstant(null, name);
                        return f.Engine.Call(f.Self, name, Evaluate(args, f), f, false);
                    },
                    Set = hasArguments ? null : (Action<Frame, object>)((f, v) => f.Locals[name] = v)
                };
            }

            private static object[] Evaluate(List<Node> args, Frame f)
            {
                return args.Select(a => a(f)).ToArray();
            }
        }

        internal static bool Truthy(object value)
        {
            return value != null && !(value is bool && !(bool)value);
        }

        private static object ToInteger(long value)
        {
            // Whole numbers that fit an int stay int, and others become long. IronRuby moves past
            // that range to a big integer. Here a literal beyond long's range fails in long.Parse,
            // and arithmetic results never grow past long.
            return value >= int.MinValue && value <= int.MaxValue ? (object)(int)value : value;
        }

        private static bool IsInteger(object v)
        {
            return v is int || v is long || v is short || v is byte;
        }

        private static bool IsNumber(object v)
        {
            return IsInteger(v) || v is double || v is float || v is decimal;
        }

        internal static bool RubyEquals(object a, object b)
        {
            if (a == null || b == null) return a == b;
            if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a) == Convert.ToDouble(b);
            if (a is IList && b is IList)
            {
                var x = (IList)a;
                var y = (IList)b;
                return x.Count == y.Count && Enumerable.Range(0, x.Count).All(i => RubyEquals(x[i], y[i]));
            }
            return a.Equals(b);
        }

        private static object Binary(string op, object a, object b)
        {
            switch (op)
            {
                case "==": return RubyEquals(a, b);
                case "!=": return !RubyEquals(a, b);
            }
            // Any right operand is turned into text, so "a" + 1 gives "a1", whereas Ruby raises a
            // TypeError.
            if (op == "+" && a is string) return (string)a + ToRubyString(b);
            // A string is IEnumerable too, so [1] + "ab" appends the characters 'a' and 'b',
            // whereas Ruby raises a TypeError.
            if (op == "+" && a is RubyArray && b is IEnumerable) return new RubyArray(((RubyArray)a).Concat(((IEnumerable)b).Cast<object>()));
            if (IsNumber(a) && IsNumber(b))
            {
                if (IsInteger(a) && IsInteger(b))
                {
                    long x = Convert.ToInt64(a), y = Convert.ToInt64(b);
                    switch (op)
                    {
                        case "+": return ToInteger(x + y);
                        case "-": return ToInteger(x - y);
                        case "*": return ToInteger(x * y);
                        case "/": if (y == 0) throw new DivideByZeroException("divided by 0"); return ToInteger((long)Math.Floor((double)x / y));
                        case "%": return ToInteger(((x % y) + y) % y);
                    }
                }
                double p = Convert.ToDouble(a), q = Convert.ToDouble(b);
                switch (op)
                {
                    case "+": return p + q;
                    case "-": return p - q;
                    case "*": return p * q;
                    case "/": return p / q;
                    case "%": return p - q * Math.Floor(p / q);
                    case "<": return p < q;
                    case ">": return p > q;
                    case "<=": return p <= q;
                    case ">=": return p >= q;
                }
            }
            if (a is IComparable && a != null && b != null && a.GetType() == b.GetType())
            {
                // String.CompareTo compares by the current culture, not by bytes as Ruby does. So
                // "a" < "B" is true here, while Ruby, comparing codes 97 and 66, gives false.
                var c = ((IComparable)a).CompareTo(b);
                switch (op)
                {
                    case "<": return c < 0;
                    case ">": return c > 0;
                    case "<=": return c <= 0;
                    case ">=": return c >= 0;
                }
            }
            throw new RubyException(string.Format("undefined method '{0}' for {1}", op, Describe(a)));
        }

        internal static string ToRubyString(object v)
        {
            if (v == null) return "";
            if (v is bool) return (bool)v ? "true" : "false";
            if (v is double)
            {
                var s = ((double)v).ToString("R", CultureInfo.InvariantCulture);
                // The round-trip format writes exponents .NET's way, so 1e20 prints as 1E+20,
                // whereas Ruby prints 1.0e+20.
                return s.Contains('.') || s.Contains('E') || s.Contains("N") || s.Contains("I") ? s : s + ".0";
            }
            if (v is RubyArray) return "[" + string.Join(", ", ((RubyArray)v).Select(Inspect)) + "]";
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        private static string Inspect(object v)
        {
            // Quotes and control characters inside the string are not escaped, unlike Ruby's
            // inspect.
            return v == null ? "nil" : v is string ? "\"" + v + "\"" : ToRubyString(v);
        }

        private static string Describe(object v)
        {
            return v == null ? "nil:NilClass" : v == Main ? "main:Object" : v is Type ? ((Type)v).FullName : v.GetType().Name;
        }

        /// <summary>A::B: a .NET type, a nested type, an enum value or a static member.</summary>
        private static object ResolveConstant(object owner, string name)
        {
            var type = owner as Type;
            if (type != null)
            {
                var nested = type.GetNestedType(name);
                if (nested != null) return nested;
                if (type.IsEnum) return Enum.Parse(type, name);
                var field = type.GetField(name, BindingFlags.Public | BindingFlags.Static);
                if (field != null) return field.GetValue(null);
                var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Static);
                if (property != null) return property.GetValue(null, null);
                throw new RubyException("uninitialized constant " + type.FullName + "::" + name);
            }
            var fullName = owner is NamespaceRef ? ((NamespaceRef)owner).Name + "." + name : name;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var found = assembly.GetType(fullName, false);
                if (found != null) return found;
            }
            // An unknown name gives a NamespaceRef rather than Ruby's NameError, so the failure
            // shows only on use. For example, Foo.new finds no builtin or .NET member on the
            // NamespaceRef and ends in "undefined method 'new' for NamespaceRef".
            return new NamespaceRef { Name = fullName };
        }

        private object Call(object receiver, string name, object[] args, Frame f, bool hasReceiver)
        {
            MethodDef method;
            if (f.Scope.Methods.TryGetValue(name, out method) && (method.OfClass || !hasReceiver))
            {
                return Invoke(method, hasReceiver ? receiver : f.Self, args, f);
            }
            object result;
            if ((hasReceiver || f.Self != Main) && TryBuiltin(receiver, name, args, out result)) return result;
            if (!hasReceiver && TryKernel(name, args, f, out result)) return result;
            if (receiver != null && receiver != Main && !(receiver is NamespaceRef)) return CallClr(receiver, name, args);
            throw new RubyException(string.Format("undefined method '{0}' for {1}", name, Describe(receiver)));
        }

        private object Invoke(MethodDef method, object self, object[] args, Frame caller)
        {
            var required = method.Defaults.Count(d => d == null);
            if (args.Length < required || args.Length > method.Parameters.Length)
                throw new RubyException(string.Format("wrong number of arguments ({0} for {1})", args.Length, method.Parameters.Length));
            var frame = new Frame { Engine = this, Scope = caller.Scope, Locals = new Dictionary<string, object>(), Self = self };
            for (var i = 0; i < method.Parameters.Length; i++)
            {
                frame.Locals[method.Parameters[i]] = i < args.Length ? args[i] : method.Defaults[i](frame);
            }
            try
            {
                return method.Body(frame);
            }
            catch (ReturnSignal r)
            {
                return r.Value;
            }
        }

        private bool TryKernel(string name, object[] args, Frame f, out object result)
        {
            result = null;
            switch (name)
            {
                case "puts":
                    // An array argument prints in its inspect form, as "[1, 2]" on one line,
                    // whereas Ruby's puts writes each element on its own line.
                    foreach (var a in args.Length == 0 ? new object[] { "" } : args) Output.WriteLine(ToRubyString(a));
                    return true;
                case "print":
                    foreach (var a in args) Output.Write(ToRubyString(a));
                    return true;
                case "p":
                    foreach (var a in args) Output.WriteLine(Inspect(a));
                    result = args.Length == 1 ? args[0] : null;
                    return true;
                case "raise":
                    throw new RubyException(args.Length > 0 ? ToRubyString(args[0]) : "unhandled exception");
                case "instance_variables":
                    result = new RubyArray(f.Scope.InstanceVariables.Keys.Cast<object>());
                    return true;
                case "instance_variable_get":
                    f.Scope.InstanceVariables.TryGetValue(ToRubyString(args[0]), out result);
                    return true;
            }
            return false;
        }

        private static bool TryBuiltin(object v, string name, object[] args, out object result)
        {
            result = null;
            switch (name)
            {
                case "nil?": result = v == null; return true;
                case "to_s": result = ToRubyString(v); return true;
                case "inspect": result = Inspect(v); return true;
                // nil.class gives nil here, whereas Ruby gives NilClass. Other values give their
                // .NET type.
                case "class": result = v == null ? null : v.GetType(); return true;
            }
            if (v == null) return false;
            if (IsNumber(v))
            {
                switch (name)
                {
                    case "to_i": result = ToInteger((long)Math.Truncate(Convert.ToDouble(v))); return true;
                    case "to_f": result = Convert.ToDouble(v); return true;
                    case "abs": result = IsInteger(v) ? ToInteger(Math.Abs(Convert.ToInt64(v))) : (object)Math.Abs(Convert.ToDouble(v)); return true;
                    case "round":
                        if (IsInteger(v)) { result = v; return true; }
                        var digits = args.Length > 0 ? Convert.ToInt32(args[0]) : 0;
                        var rounded = Math.Round(Convert.ToDouble(v), digits, MidpointRounding.AwayFromZero);
                        result = args.Length > 0 ? (object)rounded : ToInteger((long)rounded);
                        return true;
                }
            }
            var s = v as string;
            if (s != null)
            {
                switch (name)
                {
                    // The whole trimmed string must parse, so "12abc".to_i gives 0 and "1.5x".to_f
                    // gives 0.0, whereas Ruby reads the leading number and gives 12 and 1.5.
                    case "to_i": int i; result = int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : 0; return true;
                    case "to_f": double d; result = double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0; return true;
                    case "length":
                    case "size": result = s.Length; return true;
                    case "empty?": result = s.Length == 0; return true;
                    case "upcase": result = s.ToUpperInvariant(); return true;
                    case "downcase": result = s.ToLowerInvariant(); return true;
                    case "strip": result = s.Trim(); return true;
                    case "include?": result = s.Contains(ToRubyString(args[0])); return true;
                    // Each character of the argument is removed literally, whereas Ruby's delete
                    // reads the argument as a character set with ranges such as "a-z" and negation
                    // with ^.
                    case "delete": result = new string(s.Where(c => !ToRubyString(args[0]).Contains(c)).ToArray()); return true;
                    // A negative or too-large index throws from the .NET indexer, whereas Ruby
                    // counts a negative index from the end and gives nil past the end.
                    case "[]": result = s[Convert.ToInt32(args[0])].ToString(); return true;
                }
            }
            var list = v as IList;
            if (list != null)
            {
                switch (name)
                {
                    case "length":
                    case "size": result = list.Count; return true;
                    case "empty?": result = list.Count == 0; return true;
                    case "first": result = list.Count > 0 ? list[0] : null; return true;
                    case "last": result = list.Count > 0 ? list[list.Count - 1] : null; return true;
                    case "include?": result = list.Cast<object>().Any(x => RubyEquals(x, args[0])); return true;
                    case "to_a": result = new RubyArray(list.Cast<object>()); return true;
                    case "[]":
                        var index = Convert.ToInt32(args[0]);
                        if (index < 0) index += list.Count;
                        result = index >= 0 && index < list.Count ? list[index] : null;
                        return true;
                    case "<<":
                    // Only the first argument is appended, whereas Ruby's push appends every
                    // argument.
                    case "push": list.Add(args[0]); result = v; return true;
                }
            }
            var type = v as Type;
            if (type != null && name == "new")
            {
                result = Construct(type, args);
                return true;
            }
            return false;
        }

        private static object Construct(Type type, object[] args)
        {
            foreach (var ctor in type.GetConstructors())
            {
                object[] converted;
                if (TryConvertArguments(ctor.GetParameters(), args, out converted)) return ctor.Invoke(converted);
            }
            if (args.Length == 0 && type.IsValueType) return Activator.CreateInstance(type);
            throw new RubyException("no constructor of " + type.FullName + " takes " + args.Length + " arguments");
        }

        /// <summary>A .NET member by its name or by the PascalCase form of a snake_case name.</summary>
        private static object CallClr(object receiver, string name, object[] args)
        {
            var isStatic = receiver is Type;
            var type = isStatic ? (Type)receiver : receiver.GetType();
            var target = isStatic ? null : receiver;
            var flags = BindingFlags.Public | BindingFlags.IgnoreCase | BindingFlags.FlattenHierarchy | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            var setter = name.EndsWith("=") && name != "[]=";
            var baseName = setter ? name.Substring(0, name.Length - 1) : name;
            if (name == "[]") baseName = "get_Item";
            if (name == "[]=") baseName = "set_Item";

            var dictionary = receiver as IDictionary;
            if (dictionary != null && name == "[]") return dictionary.Contains(args[0]) ? dictionary[args[0]] : null;
            if (dictionary != null && name == "[]=") { dictionary[args[0]] = args[1]; return args[1]; }

            foreach (var memberName in new[] { baseName, Pascal(baseName) }.Distinct())
            {
                var property = args.Length == (setter ? 1 : 0) ? type.GetProperty(memberName, flags) : null;
                if (property != null)
                {
                    if (!setter) return property.GetValue(target, null);
                    property.SetValue(target, ConvertTo(args[0], property.PropertyType), null);
                    return args[0];
                }
                var field = args.Length == (setter ? 1 : 0) ? type.GetField(memberName, flags) : null;
                if (field != null)
                {
                    if (!setter) return field.GetValue(target);
                    field.SetValue(target, ConvertTo(args[0], field.FieldType));
                    return args[0];
                }
                if (setter) continue;
                foreach (var method in type.GetMethods(flags).Where(m => string.Equals(m.Name, memberName, StringComparison.OrdinalIgnoreCase)))
                {
                    object[] converted;
                    if (TryConvertArguments(method.GetParameters(), args, out converted))
                    {
                        try
                        {
                            return method.Invoke(target, converted);
                        }
                        catch (TargetInvocationException e)
                        {
                            throw e.InnerException;
                        }
                    }
                }
            }
            throw new RubyException(string.Format("undefined method '{0}' for {1}", name, Describe(receiver)));
        }

        private static string Pascal(string name)
        {
            return string.Concat(name.TrimEnd('?', '!').Split('_').Where(p => p.Length > 0).Select(p => char.ToUpperInvariant(p[0]) + p.Substring(1)));
        }

        private static bool TryConvertArguments(ParameterInfo[] parameters, object[] args, out object[] converted)
        {
            converted = null;
            if (args.Length > parameters.Length || parameters.Skip(args.Length).Any(p => !p.IsOptional)) return false;
            var result = new object[parameters.Length];
            for (var i = 0; i < parameters.Length; i++)
            {
                if (i >= args.Length)
                {
                    result[i] = parameters[i].DefaultValue;
                    continue;
                }
                if (!CanConvert(args[i], parameters[i].ParameterType)) return false;
                result[i] = ConvertTo(args[i], parameters[i].ParameterType);
            }
            converted = result;
            return true;
        }

        private static bool CanConvert(object value, Type type)
        {
            if (value == null) return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
            if (type.IsInstanceOfType(value)) return true;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum) return IsInteger(value) || value is string;
            if (IsNumber(value)) return target.IsPrimitive && target != typeof(bool) && target != typeof(char);
            if (target == typeof(string)) return false;
            return value is IList && target.IsArray;
        }

        private static object ConvertTo(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum) return value is string ? Enum.Parse(target, (string)value, true) : Enum.ToObject(target, value);
            if (target.IsArray && value is IList)
            {
                var items = (IList)value;
                var array = Array.CreateInstance(target.GetElementType(), items.Count);
                for (var i = 0; i < items.Count; i++) array.SetValue(ConvertTo(items[i], target.GetElementType()), i);
                return array;
            }
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}
