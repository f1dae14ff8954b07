/*
 * Holds per-device page selections by serial number and page number; dirty flags stay out of JSON
 * and XML output and are combined over the list.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FSRadio
{
	[Serializable]
	public class ActivePages
	{
		public List<DeviceActivePage> Pages { get; private set; }
		public ActivePages() => Pages = new List<DeviceActivePage>();
		
		[JsonIgnore, XmlIgnore]
		public bool IsDirty
		{
			// True as soon as one page is dirty; an empty list reads as clean.
			get
			{
				foreach(var activePage in Pages)
					if(activePage.IsDirty)
						return true;

				return false;
			}
			set
			{
				foreach(var activePage in Pages)
					activePage.IsDirty = value;
			}
		}
	}

	[Serializable]
	public class DeviceActivePage
	{
		public string SerialNumber { get; set; }

		public uint Page { get; set; }

		[JsonIgnore, XmlIgnore]
		public bool IsDirty { get; set; }
	}
}
