namespace Valbeza.License
{
    /// <summary>
    /// How a licence source is given: the zero value, TrialUse, means none is configured.
    /// </summary>
    public enum LicenseUriType
    {
        TrialUse,
        /// <summary>port@host of a licence server.</summary>
        Server,
        /// <summary>Path of a licence file.</summary>
        File,
        /// <summary>A licence source string taken as written.</summary>
        Source,
        Hostname,
        Lservdat,
        Enterprise,
        SourceList
    }
}
