namespace Valbeza.PersistentDataObjects
{
  /// <summary>
  /// Eight trace drawing styles for 2D plots, LineTrace as default.
  /// </summary>
  public enum Mathcad14TraceStyles
  {
    LineTrace,
    DotTrace,
    ErrorTrace,
    BarTrace,
    StepTrace,
    DrawTrace,
    StemTrace,
    SolidBarTrace
  }
}
