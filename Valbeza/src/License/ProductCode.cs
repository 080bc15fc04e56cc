namespace Valbeza.License
{
    /// <summary>
    /// The code that names a purchased product (its sales order number); kept trimmed and in upper
    /// case, as the licence service and the licence configuration compare it.
    /// </summary>
    public class ProductCode
    {
        private readonly string _code;

        public ProductCode(string code)
        {
            _code = code.Trim().ToUpperInvariant();
        }

        public override string ToString()
        {
            return _code;
        }
    }
}
