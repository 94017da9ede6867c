/*
 * An ArrayList that also carries a settable integer collapse count, which starts at zero.
 */
using System.Collections;
using System.Reflection;

namespace FenvaVo.ControlBars.Ribbon;
#region SubClasses

	/// <summary>
	/// Marks the inherited indexer as the default member for reflection-based access.
	/// </summary>
	[DefaultMember("Item")]
	internal class CollapsibleGroup : ArrayList
	{
		private int collapseCount;
		public CollapsibleGroup()
		{
			CollapseCount = 0;
		}

		#region Public Properties

		public int CollapseCount
		{
			get { return collapseCount; }
			set { collapseCount = value; }
		}

		#endregion
	}
	#endregion
