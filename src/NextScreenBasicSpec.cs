/*
 * Reads two on/off feature settings from an XML file in the program folder. It walks down three
 * levels: a top node named NextScreen, then a basicspec child, then the setting elements inside
 * it. It returns false when the file or any level is missing, and true otherwise. The properties
 * default to false and keep their previous values for settings the file does not contain.
 */
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Windows.Forms;

namespace Ralvanex.NextScreen
{
	public class NextScreenBasicSpec
	{
		private bool calendar;

		private bool defaultScheduleUsedFirst;

		public bool Calendar
		{
			get { return calendar; }
		}

		public bool DefaultScheduleUsedFirst
		{
			get { return defaultScheduleUsedFirst; }
		}

		public NextScreenBasicSpec()
		{
			this.calendar = false;
			this.defaultScheduleUsedFirst = false;
		}

		public bool GetFromXml()
		{
			string fileName = Application.StartupPath + @"\Application.xml";
			return this.GetFromXml(fileName);
		}

		public bool GetFromXml(string fileName)
		{
			bool result = false;
			if (File.Exists(fileName) == false)
			{
				return false;
			}

			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, external entities and DTDs are not fetched; malformed XML still
			// makes Load throw, and nothing here catches it.
			xmlDoc.XmlResolver = null;
			xmlDoc.Load(fileName);
			XPathNavigator navigator = xmlDoc.CreateNavigator();
			if (navigator.MoveToFirstChild() == false)
			{
				return false;
			}

			// The top level is matched by Name, which skips the XML declaration and comments;
			// deeper levels are matched by LocalName, so a prefix there is ignored.
			do
			{
				if (navigator.Name == "NextScreen")
				{
					result = true;
					break;
				}
			} while (navigator.MoveToNext() == true);

			if (result == false)
			{
				return false;
			}

			if (navigator.MoveToFirstChild() == false)
			{
				return false;
			}

			result = false;
			do
			{
				if (navigator.LocalName == "basicspec")
				{
					result = true;
					break;
				}
			} while (navigator.MoveToNext() == true);

			if (result == false)
			{
				return false;
			}

			if (navigator.MoveToFirstChild() == false)
			{
				return false;
			}

			do
			{
				if (navigator.LocalName == "calendar")
				{
					string val = navigator.Value;
					// Only the exact text "true" turns a setting on; "True" or "1" set it to
					// false.
					this.calendar = (val == "true") ? true : false;
					result = true;
				}

				if (navigator.LocalName == "defaultscheduleusedfirst")
				{
					string val = navigator.Value;
					this.defaultScheduleUsedFirst = (val == "true") ? true : false;
					result = true;
				}
			} while (navigator.MoveToNext() == true);

			if (result == false)
			{
				return false;
			}

			return result;
		}//method;,
	}//class;,
}//namespace;
