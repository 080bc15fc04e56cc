namespace Valbeza.License
{
    /// <summary>The kind of licence held; None while no licence was granted.</summary>
    public enum LicenseType
    {
        None,
        Trial,
        Commercial,
        Subscription,
        PrimeEducation,
        PRIME_MC,
    }

    /// <summary>Whether a floating licence is borrowed to this machine.</summary>
    public enum LicenseBorrowStatus
    {
        NotBorrowed,
        Borrowed,
    }
}
