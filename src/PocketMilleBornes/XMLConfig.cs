/*
 * Holds named settings read from an XML stream and writes them back. The reading constructor
 * collects the text of every option or data element, keyed by its name attribute, into a
 * Hashtable. getString and getInt look names up with a fallback, setOption adds or replaces an
 * entry, and Save writes all entries as option elements under an options root.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Xml;

namespace PocketMilleBornes
{
	public class XMLConfig
	{
		public class Option
		{
			public const int DEF_INT = 0;
			private String name;
			private Object val;

			public Option (String name, Object val)
			{
				this.name = name;
				this.val = val;
			}
			public String Name
			{
				get { return name; }
			}
			public Object Value
			{
				get { return val; }
			}
			public String asString()
			{
				if (null == val)
					return null;
				return val.ToString();
			}
			/// <summary>
			/// An int is returned as is, and anything else is parsed from its text; a null or
			/// unparsable value yields DEF_INT, so getInt's default applies only to missing names.
			/// </summary>
			public int asInt()
			{
				try
				{
					if (val is int)
						return ((int)val);
					return Int32.Parse(val.ToString());
				}
				catch (Exception)
				{
					return DEF_INT;
				}
			}
			public override String ToString()
			{
				return name + "->" + val;
			}
		}

		Hashtable options = new Hashtable ();
		public Option this[String optName]
		{
			get
			{
				return (Option)options[optName];
			}
		}

		public XMLConfig()
		{
		}
		public XMLConfig(Stream inStream) : this()
		{
			// DTDs are ignored and no resolver is set, so no external resources are loaded while
			// reading.
			XmlTextReader reader = new XmlTextReader(inStream);
			reader.DtdProcessing = DtdProcessing.Ignore;
			reader.XmlResolver = null;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.Name == "option" || reader.Name == "data")
					{
						String name = reader.GetAttribute("name");
						String val = reader.ReadString();
						Option option = new Option(name, val);
						// Hashtable.Add throws on a repeated or missing name, which aborts the
						// load.
						options.Add(name, option);
					}
				}
			}
			reader.Close();
		}
		public void Clear()
		{
			options.Clear();
		}
		public String getString(String name)
		{
			return getString(name, null);
		}
		public String getString(String name, String def)
		{
			Option opt = (Option)options[name];
			if (null == opt)
				return def;
			return opt.asString();
		}
		public int getInt(String name)
		{
			return getInt(name, 0);
		}
		public int getInt(String name, int def)
		{
			Option opt = (Option)options[name];
			if (null == opt)
				return def;
			return opt.asInt();
		}
		public void setOption (String name, Object val)
		{
			options[name] = new Option(name, val);
		}
		
		public void Save(Stream outStream)
		{
			XmlTextWriter w = new XmlTextWriter(outStream, Encoding.UTF8);
			w.WriteStartDocument ();
			w.Formatting = Formatting.Indented;
			w.WriteStartElement ("options");
			// Entries come out in Hashtable order, which is not insertion order.
			foreach (Option o in this.options.Values)
			{
				w.WriteStartElement ("option");
				w.WriteAttributeString ("name", o.Name);
				w.WriteString (o.asString());
				w.WriteEndElement ();
			}
			w.WriteEndElement ();
			w.WriteEndDocument ();
			// Closes the caller's stream as well, so the caller cannot write to it after Save.
			w.Close();
			outStream.Close();
		}
	}
}
