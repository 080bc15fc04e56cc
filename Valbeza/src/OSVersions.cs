namespace Valbeza
{
    /// <summary>The operating systems the program tells apart.</summary>
    public enum OSVersions
    {
        Unknown,
        Windows2000,
        WindowsXP,
        WindowsVista,
        Windows7,
        Windows8,
        Windows10,
        /// <summary>Not Windows (a Unix system under Mono).</summary>
        Unix
    }
}
