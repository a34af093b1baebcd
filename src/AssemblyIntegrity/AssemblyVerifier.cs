using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms;

namespace AssemblyIntegrity
{
	internal class AssemblyVerifier
    {
        [System.Reflection.Obfuscation]
        public static void VerifyProtection(bool throwOnError)
        {
            // Only the file name of the main module is compared, so the folder the host runs from
            // does not matter. The name is lowered before comparing, so any casing passes.
            string processName = Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);
            if (!processName.ToLower().Equals("ninjatrader.exe"))
            {
                ReportViolation(throwOnError);
            }

            Type attributeType = typeof(AssemblyProductAttribute);
            Object[] attributes = GetEntryAttributes(attributeType, throwOnError);
            // The cast holds because GetCustomAttributes with a type argument returns an array of
            // that type. An empty array never reaches the index, because GetEntryAttributes has
            // already thrown for it.
            if (!((AssemblyProductAttribute[])attributes)[0].Product.ToLower().Contains("ninjatrader"))
            {
                ReportViolation(throwOnError);
            }

            attributeType = typeof(AssemblyCompanyAttribute);
            attributes = GetEntryAttributes(attributeType, throwOnError);
            if (!((AssemblyCompanyAttribute[])attributes)[0].Company.ToLower().Contains("ninjatrader"))
            {
                ReportViolation(throwOnError);
            }

            attributeType = typeof(AssemblyCopyrightAttribute);
            attributes = GetEntryAttributes(attributeType, throwOnError);
            if (!((AssemblyCopyrightAttribute[])attributes)[0].Copyright.ToLower().Contains("ninjatrader"))
            {
                ReportViolation(throwOnError);
            }
        }

        private static Object[] GetEntryAttributes(Type attributeType, bool throwOnError)
        {
            Assembly thisAssembly = Assembly.GetEntryAssembly();
            Object[] attributes = thisAssembly.GetCustomAttributes(attributeType, true);
            if (attributes == null || attributes.Length == 0)
            {
                ReportViolation(throwOnError);
            }

            return attributes;
        }

        private static void ReportViolation(bool throwOnError)
        {
            string assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            string errorMsg = string.Format("Assembly '{0}' was protected using CliSecure for NinjaTrader, it can only be executed by a NinjaTrader executable.", assemblyName);
            // Either way the method throws. throwOnError only decides whether a message box is
            // shown to the user before the exception.
            if (throwOnError)
            {
                throw new Exception(errorMsg);
            }

            MessageBox.Show(errorMsg);
            throw new Exception(errorMsg);
        }
	}
}
