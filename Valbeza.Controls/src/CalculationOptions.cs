using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Worksheet;

namespace Valbeza.Controls
{
    /// <summary>A document's calculation options, handed on to its worksheet's engine.</summary>
    public class CalculationOptions : DocCalculationOptions
    {
        public static readonly DependencyProperty NumberOfWorkerThreadsProperty = DependencyProperty.Register(
            "NumberOfWorkerThreads", typeof(int), typeof(CalculationOptions),
            new PropertyMetadata(0, (d, e) => ((CalculationOptions)d).ApplyToEngine()));

        private readonly WorksheetControl _worksheet;
        private bool _isCalculationsEnabled = true;

        public CalculationOptions(WorksheetControl worksheet)
        {
            _worksheet = worksheet;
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

        /// <summary>The engine takes the options once it exists; AddRegion makes it.</summary>
        public void ApplyToEngine()
        {
            if (!_worksheet.HasEngine)
                return;
            _worksheet.Engine.SetAutoCalc(_isCalculationsEnabled);
            if (NumberOfWorkerThreads > 0)
                _worksheet.Engine.SetNumThreads(NumberOfWorkerThreads);
        }
    }
}
