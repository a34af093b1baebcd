namespace telveLin
{
    /// <summary>
    /// A registered product is Pending until the licence server answers, then Valid or Invalid.
    /// </summary>
    public enum LicenseStatus { Valid, Invalid, Pending }
}
