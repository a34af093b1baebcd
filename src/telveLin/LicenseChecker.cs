/*
 * Keeps a process-wide table of license statuses keyed by product ID and exposes the machine's
 * hardware ID. A single instance is created lazily through Instance, using double-checked locking.
 * Its constructor reads the hardware ID once and starts a timer. RegisterProduct adds products as
 * Pending, and CheckLicense returns the stored status, or Valid for IDs that were never
 * registered.
 */
using System;
using System.Text;
using System.Threading;
using System.Security.Cryptography;
using NinjaTrader.Data;
using NinjaTrader.Cbi;
using telveLin.HardwareID;

namespace telveLin
{
    public partial class LicenseChecker
    {
        #region Variables
        /// <summary>
        /// volatile, so a thread that checks for null outside the lock sees a fully constructed
        /// instance.
        /// </summary>
        private static volatile LicenseChecker instance;
        private static object syncRoot = new Object();

        private Timer checker;
        private String fHWID;

        private System.Collections.Generic.Dictionary<int, LicenseStatus> fProducts;
        private static object dictLock = new Object();
        #endregion

        private LicenseChecker()
        {
            fHWID = telveLin.HardwareID.sbHardwareId.Value();
            fProducts = new System.Collections.Generic.Dictionary<int, LicenseStatus>();
            // Calls CheckWebLicense five minutes after construction and then every hour; the field
            // keeps a reference to the timer so it is not collected.
            checker = new Timer(new TimerCallback(CheckWebLicense), null, TimeSpan.FromMinutes(5), TimeSpan.FromHours(1));
        }

        public String HWID
        {
            get
            {
                return fHWID;
            }
        }

        public string MD5hwid
        {
            get
            {
                return GetMD5Hash(fHWID);
            }
        }

        public static LicenseChecker Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new LicenseChecker();
                    }
                }

                return instance;
            }
        }

        public void RegisterProduct(int ProductId)
        {
            if (!fProducts.ContainsKey(ProductId))
                fProducts.Add(ProductId, LicenseStatus.Pending);
        }

        /// <summary>
        /// Unregistered IDs count as Valid, so a caller can only get Pending or Invalid after
        /// calling RegisterProduct.
        /// </summary>
        public LicenseStatus CheckLicense(int ProductId)
        {
            if (fProducts.ContainsKey(ProductId))
                return fProducts[ProductId];
            else
                return LicenseStatus.Valid;
            
        }
			
		private string GetMD5Hash(string str)
		{
            // Hashes the ASCII bytes of the string and writes each byte as two lowercase hex
            // digits, giving a 32-character string for the 16-byte MD5 digest.
            MD5 md5 = new MD5CryptoServiceProvider();
            ASCIIEncoding encoder = new ASCIIEncoding();

            String res = String.Empty;
            foreach (byte b in md5.ComputeHash(encoder.GetBytes(str)))
                res += b.ToString("x2");

            return res;
		}
    }
}
