using System;
using System.Windows;
using Engine;
using Valbeza.Controls.Core;

namespace Valbeza.Controls
{
    /// <summary>A document's calculation options and its folder, handed on to its worksheet's engine.</summary>
    public class CalculationOptions : DocCalculationOptions
    {
        public static readonly DependencyProperty NumberOfWorkerThreadsProperty = DependencyProperty.Register(
            "NumberOfWorkerThreads", typeof(int), typeof(CalculationOptions),
            new PropertyMetadata(0, (d, e) => ((CalculationOptions)d).ApplyToEngine()));

        private readonly Func<IEngine> _engine;
        private readonly IDocCalculationVariables _variables;
        private bool _isCalculationsEnabled = true;

        /// <summary>engine: the worksheet's engine once it exists, else null.</summary>
        public CalculationOptions(Func<IEngine> engine, IDocCalculationVariables variables)
        {
            _engine = engine;
            _variables = variables;
        }

        public int NumberOfWorkerThreads
        {
            get { return (int)GetValue(NumberOfWorkerThreadsProperty); }
            set { SetValue(NumberOfWorkerThreadsProperty, value); }
        }

        /// <summary>Automatic calculation of the engine.</summary>
        public override bool IsCalculationsEnabled
        {
            get { return _isCalculationsEnabled; }
            set { _isCalculationsEnabled = value; ApplyToEngine(); }
        }

        /// <summary>The engine takes the options once it exists (the worksheet makes it for its first region); the document's folder is its CWD.</summary>
        public void ApplyToEngine()
        {
            IEngine engine = _engine();
            if (engine == null)
                return;
            if (_variables.CurrentWorkingDirectory != null)
                engine.SetOption("CWD", _variables.CurrentWorkingDirectory);
            engine.SetAutoCalc(_isCalculationsEnabled);
            if (NumberOfWorkerThreads > 0)
                engine.SetNumThreads(NumberOfWorkerThreads);
        }
    }
}
