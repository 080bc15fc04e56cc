namespace Spirit
{
    /// <summary>
    /// Container providing two objects (parameters). To avoid code restrictions, objects aren't of a specific class.
    /// </summary>
    public class TwoParametersObject
    {
        readonly object _parameterOne;
        readonly object _parameterTwo;

        public TwoParametersObject(object parameterOneToInsert, object parameterTwoToInsert)
        {
            _parameterOne = parameterOneToInsert;
            _parameterTwo = parameterTwoToInsert;
        }

        public object ParameterOne
        {
            get { return _parameterOne; }
        }

        public object ParameterTwo
        {
            get { return _parameterTwo; }
        }

        /// <summary>
        /// Returns null when the value is not a string, instead of throwing or converting it.
        /// </summary>
        public string GetParameterOneAsString()
        {
            return ParameterOne as string;
        }

        public string GetParameterTwoAsString()
        {
            return ParameterTwo as string;
        }
    }
}
