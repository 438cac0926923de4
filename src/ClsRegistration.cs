/*
 * Checks and stores a registration key tied to this machine's network adapter MAC address and an
 * expiry date. A key decrypts to text of the form "expiry|mac". The string overload of
 * FunPubIsRegistered throws on a key that is unreadable, for another machine, or expired. The
 * parameterless overload reads the stored key from RegKey.xml under the configured Path folder and
 * turns any failure into a message box and false. FunPubRegister runs the same checks but returns
 * codes, and writes the key into RegKey.xml only when it passes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Configuration;
using System.Xml.Linq;
using System.Management;

namespace FIUReporting
{
    class ClsRegistration
    {
        private string GetMACAddress()
        {
            //create out management class object using the
            //Win32_NetworkAdapterConfiguration class to get the attributes
            //of the network adapter
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            //create our ManagementObjectCollection to get the attributes with
            ManagementObjectCollection moc = mc.GetInstances();
            string MacAddress = string.Empty;
            //loop through all the objects we find
            foreach (ManagementObject mo in moc)
            {
                // Once a MAC is found, later adapters are still disposed but skipped, so the first
                // IP-enabled adapter wins; with none, the result stays empty.
                if (MacAddress == string.Empty)// only return MAC Address from first card
                {
                    //make sure this is a IP enabled device
                    if ((bool)mo["IPEnabled"] == true) MacAddress = mo["MacAddress"].ToString();
                }
                mo.Dispose();
            }
            // For example, "00:1A:2B" becomes "00-1A-2B", so comparisons use the dash form.
            MacAddress = MacAddress.Replace(":", "-");
            return MacAddress;
        }
        public bool FunPubIsRegistered()
        {
            try
            {
                XDocument VarXmlDocRegKey = XDocument.Load(AppDomain.CurrentDomain.BaseDirectory.ToString() + ConfigurationManager.AppSettings["Path"] + "RegKey.xml");
                return FunPubIsRegistered(VarXmlDocRegKey.Root.Value);
            }
            catch (Exception Ex)
            {
                // Load errors and the exceptions thrown by the string overload both end here.
                MessageBox.Show(Ex.Message);
                return false;
            }
        }
        public bool FunPubIsRegistered(string StrRegKey)
        {
            string strKeyValues = string.Empty;
            DateTime lDtExpiryDate = new DateTime();
            string strMcID = string.Empty;
            try
            {
                strKeyValues = EncryptDecrypt.Decrypt(StrRegKey, "REGISTRATION_KEY_PLACEHOLDER");
                // Any decrypt or date parse failure here is reported as an invalid key.
                lDtExpiryDate = DateTime.Parse(strKeyValues.Split('|')[0]);
                strMcID = strKeyValues.Split('|')[1];
            }
            catch
            {
                throw new Exception("Invalid Registration Key!!!");
            }
            if (strMcID != GetMACAddress())
            {
                throw new Exception("Registration not valid for current system!!!");
            }
            if (lDtExpiryDate < DateTime.Now)
            {
                throw new Exception("Registration Expired!!!");
            }
            // Both checks above already passed, so this yields true.
            return (strMcID == GetMACAddress() && lDtExpiryDate >= DateTime.Now);

        }
        public int FunPubRegister(string ParamRegVal)
        {
            string strKeyValues = string.Empty;
            DateTime lDtExpiryDate = new DateTime();
            try
            {
                strKeyValues = EncryptDecrypt.Decrypt(ParamRegVal, "REGISTRATION_KEY_PLACEHOLDER");
            }
            catch
            {
                return -1;
            }
            // -1 covers an undecryptable key, an unparsable date, or another machine's MAC.
            if (!DateTime.TryParse(strKeyValues.Split('|')[0], out lDtExpiryDate) || strKeyValues.Split('|')[1] != GetMACAddress())
            {
                return -1;
            }
            if (lDtExpiryDate <= DateTime.Now)
            {
                // -2 means expired; an expiry equal to now counts as expired here, while the check
                // overload accepts it.
                return -2;
            }
            string StrPath = AppDomain.CurrentDomain.BaseDirectory.ToString() + ConfigurationManager.AppSettings["Path"] + "RegKey.xml";
            XDocument VarXmlDoc = new XDocument();
            if (File.Exists(StrPath))
            {
                VarXmlDoc = XDocument.Load(AppDomain.CurrentDomain.BaseDirectory.ToString() + ConfigurationManager.AppSettings["Path"] + "RegKey.xml");
            }
            // With no file the document has no root, so a new RegVal root holds the key; otherwise
            // the existing root's value is replaced.
            if (VarXmlDoc.Root != null)
            {
                VarXmlDoc.Root.Value = ParamRegVal;
            }
            else
            {
                VarXmlDoc.Add(new XElement("RegVal", ParamRegVal));
            }
            VarXmlDoc.Save(StrPath);
            return 1;

        }
    }
}
