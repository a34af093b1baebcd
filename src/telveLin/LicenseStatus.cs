namespace telveLin
{
    /// <summary>
    /// Three states; nothing in these files assigns or reads them.
    /// </summary>
    public enum LicenseStatus { Valid, Invalid, Pending }
}
