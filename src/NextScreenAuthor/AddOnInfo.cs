/*
 * Reads two on/off add-on flags from an XML configuration file when constructed and exposes them
 * read-only. A missing file falls back to "Application.xml". If that cannot be loaded either, both
 * flags stay false. Each flag is read on its own, so a missing or malformed element affects only
 * that flag.
 */
using System.Xml;
using System.Windows.Forms;
using System.Xml.XPath;
using System.IO;

namespace Ralvanex.NextScreen.NextScreenAuthor
{
    public class AddOnInfo
    {
        private bool emgTelop = false;
        private bool zanseki = false;

        public AddOnInfo()
        {
            Constractor("");
        }

        public AddOnInfo(string configFile)
        {
            Constractor(configFile);
        }

        private void Constractor(string configFile)
        {
            if (File.Exists(configFile) == false)
            {
                // The parameterless constructor passes an empty path, which File.Exists rejects,
                // so it always uses this default.
                configFile = "Application.xml";
            }

            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(configFile);
            }
            catch
            {
                emgTelop = false;
                zanseki = false;
                return;
            }

            try
            {
                // An absent element makes SelectSingleNode return null; the exception from
                // CreateNavigator is caught and the flag stays false.
                XmlNode et = doc.SelectSingleNode("/NextScreen/addon/emgtelop");
                XPathNavigator nav = et.CreateNavigator();
                // Only the exact text "true" enables the flag; "True" or "1" do not.
                emgTelop = (nav.Value == "true") ? true : false;
            }
            catch
            {
                emgTelop = false;
            }

            try
            {
                XmlNode zs = doc.SelectSingleNode("/NextScreen/addon/zanseki");
                XPathNavigator nav = zs.CreateNavigator();
                zanseki = (nav.Value == "true") ? true : false;
            }
            catch
            {
                zanseki = false;
            }
        }

        public bool EmgTelop
        {
            get
            {
                return emgTelop;
            }
        }

        public bool Zanseki
        {
            get
            {
                return zanseki;
            }
        }
    }
}
