/*
 * Holds a name, a path and an arbitrary data object describing one recent document. Shorter
 * constructors leave the path and the data null. The class is marked Serializable so instances can
 * go through binary serialization.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Xml.Serialization;
using FenvaVo.ControlBars.Ribbon;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars.Ribbon
{
	[Serializable]
	public class RecentDocumentDef
	{
		public string Name;
		public string Path;
		public object Data;

		public RecentDocumentDef(string name, string path, object data)
		{
			Name = name;
			Path = path;
			Data = data;
		}

		public RecentDocumentDef(string name, string path)
		{
			Name = name;
			Path = path;
		}

		public RecentDocumentDef(string name)
		{
			Name = name;
		}
	}
}
