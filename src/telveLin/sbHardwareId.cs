using System;

namespace telveLin.HardwareID
{
    /// <summary>
    /// A key made from what identifies this machine to .NET on Windows and Mono alike; it is the
    /// same on every call.
    /// </summary>
    public static class sbHardwareId
    {
        public static string Value()
        {
            return (Environment.MachineName + "-" + Environment.ProcessorCount + "-" +
                Environment.OSVersion.Platform).ToUpperInvariant();
        }
    }
}
