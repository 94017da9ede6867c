using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace FenvaVo.Controls.BackstageView
{
    /// <summary>
    /// Represents a recent document item.
    /// </summary>
    [Serializable()]
    public class BackstageRecentDocumentDef
    {
        /// <summary>
        /// The name of the recent document.
        /// </summary>
        public string       Name;
        /// <summary>
        /// The description of the recent document.
        /// </summary>
        public string       Description;
        /// <summary>
        /// The path of the recent document.
        /// </summary>
        public string       Path;
        /// <summary>
        /// The data stored in the recent document.
        /// </summary>
        public object       Data;
        /// <summary>
        /// If the recent document is enabled or disable.
        /// </summary>
        public bool         Enabled;
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">
        /// The name of the recent document.
        /// </param>
        /// <param name="description">
        /// The description of the recent document.
        /// </param>
        /// <param name="path">
        /// The path of the recent document.
        /// </param>
        /// <param name="data">
        /// The data stored in the recent document.
        /// </param>
        /// <param name="enabled">
        /// If the recent document is enabled or disable.
        /// </param>
        public BackstageRecentDocumentDef(string name, string description, string path, object data, [MarshalAs(UnmanagedType.U1)] bool enabled)
        {
            // Data is stored by reference, just as it was passed in.
            Name = name;
            Description = description;
            Path = path;
            Data = data;
            Enabled = enabled;
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">
        /// The name of the recent document.
        /// </param>
        /// <param name="description">
        /// The description of the recent document.
        /// </param>
        /// <param name="path">
        /// The path of the recent document.
        /// </param>
        /// <param name="data">
        /// The data stored in the recent document.
        /// </param>
        public BackstageRecentDocumentDef(string name, string description, string path, object data)
        {
            Name = name;
            Description = description;
            Path = path;
            Data = data;
            // Documents are enabled unless a constructor taking an enabled flag says otherwise.
            Enabled = true;
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">
        /// The name of the recent document.
        /// </param>
        /// <param name="description">
        /// The description of the recent document.
        /// </param>
        /// <param name="path">
        /// The path of the recent document.
        /// </param>
        /// <param name="enabled">
        /// If the recent document is enabled or disable.
        /// </param>
        public BackstageRecentDocumentDef(string name, string description, string path, [MarshalAs(UnmanagedType.U1)] bool enabled)
        {
            Name = name;
            Description = description;
            Path = path;
            // Data is left null by this overload.
            Enabled = enabled;
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">
        /// The name of the recent document.
        /// </param>
        /// <param name="description">
        /// The description of the recent document.
        /// </param>
        /// <param name="path">
        /// The path of the recent document.
        /// </param>
        public BackstageRecentDocumentDef(string name, string description, string path)
        {
            Name = name;
            Description = description;
            Path = path;
            // Data is left null, and the document is enabled.
            Enabled = true;
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">
        /// The name of the recent document.
        /// </param>
        public BackstageRecentDocumentDef(string name)
        {
            // Description, Path and Data are left null; only the name is set and the document is
            // enabled.
            Name = name;
            Enabled = true;
        }
    }
}
