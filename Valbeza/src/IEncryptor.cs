namespace Valbeza
{
    /// <summary>The encryption of protected worksheet content, as a service of the program (registered at start with the licence manager).</summary>
    public interface IEncryptor
    {
    }
}
