namespace Valbeza.Services
{
    /// <summary>A service that the program registers; IsConnected tells whether it is hooked up to its user interface.</summary>
    public interface IService
    {
        bool IsConnected { get; set; }
    }
}
