/*
 * Checks a product key against a user name and logs failures to a file under the roaming
 * application-data folder. ValidateKey Base32-decodes the first 16 dash-free key characters, reads
 * quantity and version digits from them, and rebuilds the expected key from the name, those digits
 * and a salt via SHA-1. It returns 0 on a match, 3 on a mismatch whose decoded major version
 * differs from the running assembly's, and 1 otherwise.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Diagnostics;

namespace CrystalDelivery
{
    class License
    {
        const string publicKey = "LICENSE_KEY_SALT_PLACEHOLDER";
        int majorVersion;
        int minorVersion;
        int quantity;

        TextWriterTraceListener td = new TextWriterTraceListener(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Crystal Delivery\\" + "error.log");

        /// <summary>
        /// Validates the key.
        /// </summary>
        public int ValidateKey(string key, string name)
        {
            try
            {
                var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                key = key.Replace("-", "");
                string hKey = key.Substring(0, 16);

                string hashKey = key.Substring(16, 14);

                byte[] inp ;


                inp = Base32Encoding.ToBytes(hKey);

                string keystr = System.Text.Encoding.UTF8.GetString(inp);

                // Sixteen Base32 characters decode to 10 bytes; positions 4-5, 6-7 and 8-9 of the
                // decoded text hold two-digit quantity, major and minor values.
                string quantityString = keystr.Substring(4, 2);
                string majorVersionString = keystr.Substring(6, 2);
                string minorVersionString = keystr.Substring(8, 2);

                // These fields keep the parsed values even when validation fails; a non-numeric
                // pair leaves 0.
                Int32.TryParse(quantityString, out quantity);
                Int32.TryParse(majorVersionString, out majorVersion);
                Int32.TryParse(minorVersionString, out minorVersion);

                string val = "{" + name + "}{" + quantityString + "}{" + majorVersionString + "}{" + minorVersionString + "}" + publicKey;
                string cleanedKey = val;


                ASCIIEncoding encoding = new ASCIIEncoding();
                byte[] hash;
                byte[] sendBytes;

                sendBytes = encoding.GetBytes(cleanedKey);

                SHA1Managed csp = new SHA1Managed();
                string sha1 = "";
                hash = csp.ComputeHash(sendBytes);
                foreach (byte x in hash)
                {
                    sha1 += String.Format("{0:x2}", x);
                }

                string justTheAuthKey = hKey + sha1.ToUpper();

                // 16 Base32 characters plus 40 hex characters make 56; dropping 26 leaves 30, so
                // only a 30-character dash-free key can match.
                justTheAuthKey = justTheAuthKey.Substring(0, justTheAuthKey.Length - 26);
                if (justTheAuthKey == key)
                {
                    return 0;
                }
                else if (majorVersion != version.Major)
                {
                    return 3;
                }
                return 1;
            }
            catch (Exception ex)
            {
                // Keys shorter than 30 characters throw in Substring and end here, returning 1.
                logError(ex, "ValidateKey");
                return 1;
            }
        }

        public void SetProperty(string name, string value) { }

        public void logError(Exception ex, string method)
        {
            var d1 = DateTime.Now;
            td.WriteLine(ex.Message, d1.ToString("MM/dd/yyyy hh:mm tt", System.Globalization.CultureInfo.InvariantCulture) + " " + method + " Error ");
            td.Flush();
            td.Close();
        }
    }
}
