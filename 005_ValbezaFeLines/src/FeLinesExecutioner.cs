using System;
using System.Collections.Generic;
using System.Windows.Threading;
using IronRuby;

namespace Valbeza.FeLines
{
    /// <summary>
    /// Runs the scripts' Ruby on the UI thread of the application under test, one statement (or
    /// snippet) at a time, in a scope that holds the runner's globals and the included files'
    /// methods. A statement that outlasts the timeout is abandoned; after MaxTimeouts of them the
    /// runner aborts the test.
    /// </summary>
    public class FeLinesExecutioner : IFeLinesExecutioner
    {
        public const int StatementTimeoutSeconds = 300;
        public const int MaxTimeouts = 3;
        public const string TimeoutMessageFormat = "The statement did not finish within {0} seconds.";

        private readonly Func<Dispatcher> _clientDispatcherGetter;
        private readonly IResponseHandler _responseHandler;
        private readonly RubyEngine _engine = Ruby.CreateEngine();
        private readonly Dictionary<string, object> _globals = new Dictionary<string, object>();
        private readonly List<string> _includedFiles = new List<string>();
        private RubyScope _scope;
        private int _timeouts;

        public FeLinesExecutioner(Func<Dispatcher> clientDispatcherGetter, IResponseHandler responseHandler)
        {
            _clientDispatcherGetter = clientDispatcherGetter;
            _responseHandler = responseHandler;
            _scope = _engine.CreateScope();
        }

        public bool AbortedOnTimeoutsCount
        {
            get { return _timeouts >= MaxTimeouts; }
        }

        public bool NoTimeout { get; set; }

        /// <summary>Runs the file now and again in each new scope.</summary>
        public void IncludeFile(string filePath)
        {
            _includedFiles.Add(filePath);
            RunIncludedFile(filePath);
        }

        public void DefineGlobalVariable(string variableName, object value)
        {
            _globals[variableName] = value;
            _scope.SetVariable(variableName, value);
        }

        /// <summary>
        /// The short names felines lists, for this scope and each later one: a type by its name
        /// (LineStyle::Solid), a class of constants by its name and Constants
        /// (NumberFormatConstants::X).
        /// </summary>
        public void DefineConstants(IEnumerable<Type> types, IEnumerable<Type> typesWithConstants)
        {
            foreach (var type in types)
            {
                DefineGlobalVariable(type.Name, type);
            }
            foreach (var type in typesWithConstants)
            {
                DefineGlobalVariable(type.IsEnum ? type.Name : type.Name + "Constants", type);
            }
        }

        /// <summary>False only for code that further lines would complete; code with errors is valid, and fails when run.</summary>
        public bool IsCodeValid(string code)
        {
            return _engine.IsComplete(code);
        }

        public object ProcessCode(string code)
        {
            return ProcessCode(code, -1);
        }

        /// <summary>The code's value, or the exception it raised.</summary>
        public object ProcessCode(string code, int currentLineNumber)
        {
            if (currentLineNumber >= 0)
            {
                code = string.Format(FeLinesRunner.SetLineNumberPrefixFormat, currentLineNumber, code);
            }
            return Run(() => _engine.Execute(code, _scope));
        }

        /// <summary>A fresh scope: the globals defined so far and the included files, without the last test's variables; no timeouts counted yet.</summary>
        public void InitializeScriptScope()
        {
            _timeouts = 0;
            _scope = _engine.CreateScope();
            foreach (var global in _globals)
            {
                _scope.SetVariable(global.Key, global.Value);
            }
            foreach (var file in _includedFiles)
            {
                RunIncludedFile(file);
            }
        }

        private void RunIncludedFile(string filePath)
        {
            var result = Run(() => _engine.ExecuteFile(filePath, _scope));
            var exception = result as Exception;
            if (exception != null)
            {
                throw new InvalidOperationException(string.Format("{0}: {1}", filePath, exception.Message), exception);
            }
        }

        /// <summary>
        /// On the UI thread where there is one (the controls may only be touched there), else here.
        /// </summary>
        private object Run(Func<object> work)
        {
            Func<object> guarded = () =>
            {
                try
                {
                    return work();
                }
                catch (Exception e)
                {
                    return e;
                }
            };

            var dispatcher = _clientDispatcherGetter != null ? _clientDispatcherGetter() : null;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                return guarded();
            }

            var operation = dispatcher.BeginInvoke(DispatcherPriority.Normal, guarded);
            var status = NoTimeout ? operation.Wait() : operation.Wait(TimeSpan.FromSeconds(StatementTimeoutSeconds));
            if (status != DispatcherOperationStatus.Completed)
            {
                operation.Abort();
                _timeouts++;
                var message = string.Format(TimeoutMessageFormat, StatementTimeoutSeconds);
                _responseHandler.ShowError(message);
                return new TimeoutException(message);
            }
            return operation.Result;
        }
    }
}
