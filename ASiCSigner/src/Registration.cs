/*
 * Stores and checks a per-user license and a trial end date under HKCU\Software\<product
 * name>\<product version>. A license code is accepted when it matches the first 20 hex characters
 * of a SHA-1 hash over a counter from 0 to 2500 joined with a fixed lowercase app code. Every
 * stored value goes through Encrypt before it is written and through Decrypt when read. Both
 * derive the AES key and IV from the same password, so the two must stay in step.
 * GetExpirationDate writes a new trial date whenever the stored one is missing or can't be read.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ASiCSigner
{
    class Registration
    {
        /// <summary>
        /// Days added to the current time for a trial end date, both in the stored value and in the
        /// value returned when it can't be read.
        /// </summary>
        const int _DAYS_UNITL_EXPIRATION_ = 31;
        /// <summary>
        /// Public and static, so setting it true makes IsRegistered return true for every instance
        /// without touching the registry.
        /// </summary>
        public static bool _IS_DEFAULT_REGISTERED_ = false;
        private const string _APP_CODE_NAME_ = "ASiCSigner1";
        /// <summary>
        /// Registry value names for the encrypted expiration ticks, license code and user name.
        /// </summary>
        private const string _REGISTRATION_TIME_KEY_ = "configApp";
        private const string _REGISTRATION_LICENSE_KEY_ = "configSl";
        private const string _REGISTRATION_LICENSE_USER_ = "configSu";

        string _productName = String.Empty;
        string _productVersion = String.Empty;

        public string RegisteredTo { get; private set; }

        public Registration(string productName, string productVersion)
        {
            _productName = productName;
            _productVersion = productVersion;
            RegisteredTo = String.Empty;
        }

        /// <summary>
        /// The length check runs before Trim, so surrounding spaces count toward the 20 characters.
        /// The comparison ignores case. For example, i = 7 hashes "7asicsigner1". Any exception
        /// yields false.
        /// </summary>
        public bool IsValidLicenseCode(string licenseCode)
        {
            try
            {
                if (!String.IsNullOrEmpty(licenseCode) && licenseCode.Length == 20)
                {
                    for (int i = 0; i <= 2500; i++)
                    {
                        // The hash is recomputed on each pass, so a non-matching code costs 2501
                        // SHA-1 computations.
                        if (licenseCode.Trim().ToLower() == getLicenseCode(i.ToString() + _APP_CODE_NAME_.ToLower()).Substring(0, 20).ToLower())
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Any registry failure is swallowed and a date is still returned. That date is computed
        /// apart from the stored one, so the two can differ by a few ticks.
        /// </summary>
        private DateTime createExpirationDate()
        {
            try
            {
                RegistryKey newAppKey = Registry.CurrentUser.OpenSubKey("Software", true);
                newAppKey.CreateSubKey(_productName);
                RegistryKey appKey = newAppKey.OpenSubKey(_productName, true);
                appKey.CreateSubKey(_productVersion);
                RegistryKey productKey = appKey.OpenSubKey(_productVersion, true);
                productKey.SetValue(_REGISTRATION_TIME_KEY_, Encrypt(DateTime.Now.AddDays(_DAYS_UNITL_EXPIRATION_).Ticks.ToString()));
            }
            catch { }
            return DateTime.Now.AddDays(_DAYS_UNITL_EXPIRATION_);
        }

        /// <summary>
        /// A missing key leaves reg null, and the resulting exception is handled like a missing
        /// value, bad Base64, a decrypt failure or a parse failure. Each of these calls
        /// createExpirationDate, which overwrites the stored value with a fresh date.
        /// </summary>
        public DateTime GetExpirationDate()
        {
            var oDate = DateTime.Now.AddDays(_DAYS_UNITL_EXPIRATION_);
            try
            {
                RegistryKey reg = Registry.CurrentUser.OpenSubKey(@"Software\" + _productName + "\\" + _productVersion + "\\");
                oDate  = new DateTime(Int64.Parse(Decrypt(reg.GetValue(_REGISTRATION_TIME_KEY_).ToString())));
            }
            catch
            {
                oDate = createExpirationDate();
            }
            return oDate;
        }

        /// <summary>
        /// Reading this property also sets RegisteredTo. A missing user value makes Decrypt throw,
        /// which leaves RegisteredTo empty while registration still counts as valid.
        /// </summary>
        public bool IsRegistered
        {
            get
            {
                if (_IS_DEFAULT_REGISTERED_) return true;
                try
                {
                    using (RegistryKey reg = Registry.CurrentUser.OpenSubKey(@"Software\" + _productName + "\\" + _productVersion + "\\"))
                    {
                        if (reg != null && !String.IsNullOrEmpty((String)reg.GetValue(_REGISTRATION_LICENSE_KEY_)))
                        {
                            if (IsValidLicenseCode(Decrypt((String)reg.GetValue(_REGISTRATION_LICENSE_KEY_))))
                            {
                                try
                                {
                                    RegisteredTo = Decrypt((String)reg.GetValue(_REGISTRATION_LICENSE_USER_));
                                }
                                catch
                                {
                                    RegisteredTo = String.Empty;
                                }
                                return true;
                            }
                        }
                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The serial is validated before anything is written, so an invalid code is never stored.
        /// It is stored as given, without trimming.
        /// </summary>
        public bool RegisterLibrary(string serialNumber, string user)
        {
            try
            {
                if (!IsValidLicenseCode(serialNumber))
                {
                    return false;
                }

                RegistryKey newAppKey = Registry.CurrentUser.OpenSubKey("Software", true);
                newAppKey.CreateSubKey(_productName);
                RegistryKey appKey = newAppKey.OpenSubKey(_productName, true);
                appKey.CreateSubKey(_productVersion);
                RegistryKey productKey = appKey.OpenSubKey(_productVersion, true);
                productKey.SetValue(_REGISTRATION_LICENSE_KEY_, Encrypt(serialNumber));
                productKey.SetValue(_REGISTRATION_LICENSE_USER_, Encrypt(user));

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns 40 uppercase hex characters. The bytes come from the system's default code page.
        /// </summary>
        private string getLicenseCode(string source)
        {
            SHA1CryptoServiceProvider cryptoTransformSHA1 = new SHA1CryptoServiceProvider();
            byte[] res = cryptoTransformSHA1.ComputeHash(Encoding.Default.GetBytes(source));
            return BitConverter.ToString(res).Replace("-", String.Empty);
        }

        /// <summary>
        /// The key and then the IV are drawn in that order from one derivation object, matching
        /// Encrypt. Swapping the calls would change both values. Plain text is UTF-16, and
        /// exceptions reach the caller.
        /// </summary>
        private string Decrypt(string cipherText)
        {
            try
            {
                PasswordDeriveBytes pdb = new PasswordDeriveBytes(Txt.encryptionPassword, new byte[] { 0x00, 0x00 });
                byte[] cipherBytes = Convert.FromBase64String(cipherText);

                MemoryStream ms = new MemoryStream();

                AesCryptoServiceProvider RM = new AesCryptoServiceProvider();
                RM.Key = pdb.GetBytes(32);
                RM.IV = pdb.GetBytes(16);

                CryptoStream cs = new CryptoStream(ms, RM.CreateDecryptor(), CryptoStreamMode.Write);
                cs.Write(cipherBytes, 0, cipherBytes.Length);
                // Closing flushes the final padded block. Without it, ms would hold incomplete
                // output.
                cs.Close();

                string clearText = Encoding.Unicode.GetString(ms.ToArray());

                return clearText;
            }
            catch
            {
                throw;
            }
        }

        private string Encrypt(string clearText)
        {
            try
            {
                // Empty input returns an empty string rather than ciphertext.
                if (clearText == String.Empty) return String.Empty;
                PasswordDeriveBytes pdb = new PasswordDeriveBytes(Txt.encryptionPassword, new byte[] { 0x00, 0x00 });
                byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);

                MemoryStream ms = new MemoryStream();

                AesCryptoServiceProvider RM = new AesCryptoServiceProvider();
                RM.Key = pdb.GetBytes(32);
                RM.IV = pdb.GetBytes(16);

                CryptoStream cs = new CryptoStream(ms, RM.CreateEncryptor(), CryptoStreamMode.Write);
                cs.Write(clearBytes, 0, clearBytes.Length);
                cs.Close();
                return Convert.ToBase64String(ms.ToArray());
            }
            catch
            {
                throw;
            }
        }
    }
}
