using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;

namespace telveLin
{
    public partial class LicenseChecker
    {
        /// <summary>
        /// The timer's callback: asks the licence server about each registered product.
        /// </summary>
        private void CheckWebLicense(object state)
        {
            lock (dictLock)
            {
                foreach (int id in new List<int>(fProducts.Keys))
                    fProducts[id] = AskLicenseServer(id);
            }
        }

        /// <summary>
        /// Only the answer VALID makes a product Valid; any other answer, an error or no
        /// LicenseServer setting makes it Invalid.
        /// </summary>
        private LicenseStatus AskLicenseServer(int ProductId)
        {
            string server = ConfigurationManager.AppSettings["LicenseServer"];
            if (String.IsNullOrEmpty(server))
                return LicenseStatus.Invalid;
            try
            {
                using (WebClient client = new WebClient())
                {
                    if (client.DownloadString(server + "?hwid=" + MD5hwid + "&product=" + ProductId).Trim() == "VALID")
                        return LicenseStatus.Valid;
                }
            }
            catch (Exception)
            {
            }
            return LicenseStatus.Invalid;
        }
    }
}
