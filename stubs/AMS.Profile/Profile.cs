// Stand-in for the AMS.Profile library (Alvaro Mendez's settings-file library), which no package registry
// serves. It holds only what OdraWrapper and Mavigator call: the XML profile, read from
// <profile><section name=".."><entry name="..">value</entry></section></profile>.
using System.Collections;
using System.Xml;

namespace AMS.Profile
{
	public abstract class Profile
	{
		public abstract bool HasSection(string section);
		public abstract string GetValue(string section, string entry, string defaultValue);
		public abstract string[] GetEntryNames(string section);
	}

	public class Xml : Profile
	{
		private XmlDocument document = new XmlDocument();

		public Xml(string fileName)
		{
			// This stub loads the file once here, so a missing file throws at construction. The
			// AMS.Profile Xml class reads the file when values are requested and returns the
			// default if the file does not exist.
			document.Load(fileName);
		}

		private XmlElement Section(string section)
		{
			foreach (XmlElement element in document.DocumentElement.SelectNodes("section"))
				if (element.GetAttribute("name") == section)
					return element;
			return null;
		}

		public override bool HasSection(string section)
		{
			return Section(section) != null;
		}

		public override string GetValue(string section, string entry, string defaultValue)
		{
			XmlElement element = Section(section);
			if (element != null)
				foreach (XmlElement item in element.SelectNodes("entry"))
					if (item.GetAttribute("name") == entry)
						return item.InnerText;
			return defaultValue;
		}

		public override string[] GetEntryNames(string section)
		{
			XmlElement element = Section(section);
			if (element == null)
				return null;
			ArrayList names = new ArrayList();
			foreach (XmlElement item in element.SelectNodes("entry"))
				names.Add(item.GetAttribute("name"));
			return (string[])names.ToArray(typeof(string));
		}
	}
}
