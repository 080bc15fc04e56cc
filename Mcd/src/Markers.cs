/*
 * Defines one marker type per argument policy, flag and menu category. Each type is sealed, holds
 * a single shared instance in singleton and prints its own class name. A marker can therefore be
 * recognised by its type or by comparison with that instance, and shown by name.
 */
using System;

namespace McdRun
{
    // Markers of menufunc: argument policies, flags and menu categories of the built-ins.
    [Serializable] public sealed class StdArgs { public static readonly StdArgs singleton = new StdArgs(); private StdArgs() { } public override string ToString() { return "StdArgs"; } }
    /// <summary>
    /// The private constructor stops other code from creating more instances, so singleton is the
    /// value to pass. The string in ToString repeats the class name by hand, so renaming a class
    /// means changing that string too.
    /// </summary>
    [Serializable] public sealed class VarArgs { public static readonly VarArgs singleton = new VarArgs(); private VarArgs() { } public override string ToString() { return "VarArgs"; } }
    [Serializable] public sealed class Free { public static readonly Free singleton = new Free(); private Free() { } public override string ToString() { return "Free"; } }
    [Serializable] public sealed class IgnoreVectorization { public static readonly IgnoreVectorization singleton = new IgnoreVectorization(); private IgnoreVectorization() { } public override string ToString() { return "IgnoreVectorization"; } }
    [Serializable] public sealed class Undocumented { public static readonly Undocumented singleton = new Undocumented(); private Undocumented() { } public override string ToString() { return "Undocumented"; } }
    [Serializable] public sealed class Deprecated { public static readonly Deprecated singleton = new Deprecated(); private Deprecated() { } public override string ToString() { return "Deprecated"; } }
    [Serializable] public sealed class DevOnly { public static readonly DevOnly singleton = new DevOnly(); private DevOnly() { } public override string ToString() { return "DevOnly"; } }
    [Serializable] public sealed class Plotting { public static readonly Plotting singleton = new Plotting(); private Plotting() { } public override string ToString() { return "Plotting"; } }
    [Serializable] public sealed class BesselFns { public static readonly BesselFns singleton = new BesselFns(); private BesselFns() { } public override string ToString() { return "BesselFns"; } }
    [Serializable] public sealed class ComplexNumbersFns { public static readonly ComplexNumbersFns singleton = new ComplexNumbersFns(); private ComplexNumbersFns() { } public override string ToString() { return "ComplexNumbersFns"; } }
    [Serializable] public sealed class CurveFittingFns { public static readonly CurveFittingFns singleton = new CurveFittingFns(); private CurveFittingFns() { } public override string ToString() { return "CurveFittingFns"; } }
    [Serializable] public sealed class DataAnalysisFns { public static readonly DataAnalysisFns singleton = new DataAnalysisFns(); private DataAnalysisFns() { } public override string ToString() { return "DataAnalysisFns"; } }
    [Serializable] public sealed class DiffEqFns { public static readonly DiffEqFns singleton = new DiffEqFns(); private DiffEqFns() { } public override string ToString() { return "DiffEqFns"; } }
    [Serializable] public sealed class DOEFns { public static readonly DOEFns singleton = new DOEFns(); private DOEFns() { } public override string ToString() { return "DOEFns"; } }
    [Serializable] public sealed class ExpTypeFns { public static readonly ExpTypeFns singleton = new ExpTypeFns(); private ExpTypeFns() { } public override string ToString() { return "ExpTypeFns"; } }
    [Serializable] public sealed class FileFns { public static readonly FileFns singleton = new FileFns(); private FileFns() { } public override string ToString() { return "FileFns"; } }
    [Serializable] public sealed class FinanceFns { public static readonly FinanceFns singleton = new FinanceFns(); private FinanceFns() { } public override string ToString() { return "FinanceFns"; } }
    [Serializable] public sealed class FourierTransformFns { public static readonly FourierTransformFns singleton = new FourierTransformFns(); private FourierTransformFns() { } public override string ToString() { return "FourierTransformFns"; } }
    [Serializable] public sealed class GraphingFns { public static readonly GraphingFns singleton = new GraphingFns(); private GraphingFns() { } public override string ToString() { return "GraphingFns"; } }
    [Serializable] public sealed class HyperbolicFns { public static readonly HyperbolicFns singleton = new HyperbolicFns(); private HyperbolicFns() { } public override string ToString() { return "HyperbolicFns"; } }
    [Serializable] public sealed class ImageFns { public static readonly ImageFns singleton = new ImageFns(); private ImageFns() { } public override string ToString() { return "ImageFns"; } }
    [Serializable] public sealed class InterpolationFns { public static readonly InterpolationFns singleton = new InterpolationFns(); private InterpolationFns() { } public override string ToString() { return "InterpolationFns"; } }
    [Serializable] public sealed class LogFns { public static readonly LogFns singleton = new LogFns(); private LogFns() { } public override string ToString() { return "LogFns"; } }
    [Serializable] public sealed class NumberTheoryFns { public static readonly NumberTheoryFns singleton = new NumberTheoryFns(); private NumberTheoryFns() { } public override string ToString() { return "NumberTheoryFns"; } }
    [Serializable] public sealed class PiecewiseFns { public static readonly PiecewiseFns singleton = new PiecewiseFns(); private PiecewiseFns() { } public override string ToString() { return "PiecewiseFns"; } }
    [Serializable] public sealed class ProbDensityFns { public static readonly ProbDensityFns singleton = new ProbDensityFns(); private ProbDensityFns() { } public override string ToString() { return "ProbDensityFns"; } }
    [Serializable] public sealed class ProbDistribFns { public static readonly ProbDistribFns singleton = new ProbDistribFns(); private ProbDistribFns() { } public override string ToString() { return "ProbDistribFns"; } }
    [Serializable] public sealed class RandomNumbersFns { public static readonly RandomNumbersFns singleton = new RandomNumbersFns(); private RandomNumbersFns() { } public override string ToString() { return "RandomNumbersFns"; } }
    [Serializable] public sealed class SignalProcessingFns { public static readonly SignalProcessingFns singleton = new SignalProcessingFns(); private SignalProcessingFns() { } public override string ToString() { return "SignalProcessingFns"; } }
    [Serializable] public sealed class SolvingFns { public static readonly SolvingFns singleton = new SolvingFns(); private SolvingFns() { } public override string ToString() { return "SolvingFns"; } }
    [Serializable] public sealed class SortingFns { public static readonly SortingFns singleton = new SortingFns(); private SortingFns() { } public override string ToString() { return "SortingFns"; } }
    [Serializable] public sealed class SpecialFns { public static readonly SpecialFns singleton = new SpecialFns(); private SpecialFns() { } public override string ToString() { return "SpecialFns"; } }
    [Serializable] public sealed class StatisticsFns { public static readonly StatisticsFns singleton = new StatisticsFns(); private StatisticsFns() { } public override string ToString() { return "StatisticsFns"; } }
    [Serializable] public sealed class StringFns { public static readonly StringFns singleton = new StringFns(); private StringFns() { } public override string ToString() { return "StringFns"; } }
    [Serializable] public sealed class SymbolicsFns { public static readonly SymbolicsFns singleton = new SymbolicsFns(); private SymbolicsFns() { } public override string ToString() { return "SymbolicsFns"; } }
    [Serializable] public sealed class TrigFns { public static readonly TrigFns singleton = new TrigFns(); private TrigFns() { } public override string ToString() { return "TrigFns"; } }
    [Serializable] public sealed class TruncationFns { public static readonly TruncationFns singleton = new TruncationFns(); private TruncationFns() { } public override string ToString() { return "TruncationFns"; } }
    [Serializable] public sealed class VectorFns { public static readonly VectorFns singleton = new VectorFns(); private VectorFns() { } public override string ToString() { return "VectorFns"; } }
    [Serializable] public sealed class WaveletsFns { public static readonly WaveletsFns singleton = new WaveletsFns(); private WaveletsFns() { } public override string ToString() { return "WaveletsFns"; } }
}
