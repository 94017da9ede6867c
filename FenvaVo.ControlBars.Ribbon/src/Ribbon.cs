/*
 * Two components hold ribbon customization data, and neither fills or reads its own collections.
 * RibbonCustomizeGroup keeps a group name, a CommandsList collection, a separate CommandRefs list
 * and a separator flag. RibbonGroupManager keeps a collection of groups, a main-menu group name
 * that defaults to "Main Menu", and an initialized flag that starts false. Both constructors use
 * the same guard: if a step throws, the base component is disposed before the exception
 * propagates.
 */
namespace FenvaVo.ControlBars.Ribbon
{
	#region Using directives
	using FenvaVo.Shared;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing.Drawing2D;
	using System.Drawing.Text;
	using System.Resources;
	using System.Windows.Forms;
	#endregion

	#region RibbonCustomizeGroup

	[ToolboxItem(false), DesignTimeVisible(false)]
	public class RibbonCustomizeGroup : Component
	{
		#region Private fields
		private string m_groupName;
		private CollectionWithEvents m_listCommands;
		private ArrayList m_listCommandRefs;
		private bool m_bIsSeparator;
		#endregion

		#region Constructor
		public RibbonCustomizeGroup()
		{
			// Stays false unless every assignment below completes, so the finally block disposes
			// the component only when construction failed.
			bool bInitialized = false;
			try
			{
				m_listCommands = new CollectionWithEvents();
				m_listCommandRefs = new ArrayList();
				this.IsSeparator = false;
				bInitialized = true;
			}
			finally
			{
				if (!bInitialized)
				{
					base.Dispose(true);
				}
			}
		}
		#endregion
		#region Public properties
		public string GroupName
		{
			get
			{
				return m_groupName;
			}
			set
			{
				m_groupName = value;
			}
		}

		/// <summary> 
		/// The collection of 'commands to customize' objects.
		/// </summary>
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("FenvaVo")]
		public CollectionWithEvents CommandsList
		{
			// No setter exists, so callers change this one instance instead of replacing it.
			get
			{
				return m_listCommands;
			}

		}
		#endregion

		/// <summary>
		/// Returns null until GroupName has been assigned, since the constructor never sets it.
		/// </summary>
		public override string ToString()
		{
			return GroupName;
		}

		#region Internal properties
		/// <summary>
		/// A separate list from CommandsList, and nothing in this class keeps the two in step.
		/// </summary>
		[Browsable(false)]
		public ArrayList CommandRefs
		{
			get
			{
				return m_listCommandRefs;
			}
		}

		[Browsable(false)]
		public bool IsSeparator
		{
			get
			{
				return m_bIsSeparator;
			}
			set
			{
				m_bIsSeparator = value;
			}
		}
		#endregion

	}

	#endregion

	#region RibbonGroupManager
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class RibbonGroupManager : Component
	{
		#region Private variables
		private CollectionWithEvents m_listGroups;
		private bool m_bRibbonGroupsInitialized;
		#endregion

		#region Public variables
		/// <summary> 
		/// Name of 'Main menu commands' group.
		/// </summary>
		[Category("FenvaVo"), Description("Specifies name of group, which contains commands from Main Menu.")]
		public string MainMenuName;
		#endregion

		#region Constructor, dispose
		public RibbonGroupManager()
		{
			bool bInitialized = false;
			try
			{
				m_listGroups = new CollectionWithEvents();
				// This class never sets the flag to true, so it changes only through the public
				// setter.
				this.RibbonGroupsInitialized = false;
				this.MainMenuName = "Main Menu";
				bInitialized = true;
			}
			finally
			{
				if (!bInitialized)
				{
					base.Dispose(true);
				}
			}
		}
		#endregion

		#region Public properties
		/// <summary> 
		/// The collection of 'customize groups' objects.
		/// </summary>
		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("FenvaVo")]
		public CollectionWithEvents CustomizeGroups
		{
			get
			{
				return m_listGroups;
			}
		}
		#endregion

		#region Internal properties
		[Browsable(false)]
		public bool RibbonGroupsInitialized
		{
			get
			{
				return m_bRibbonGroupsInitialized;
			}
			set
			{
				m_bRibbonGroupsInitialized = value;
			}
		}
		#endregion
	}
	#endregion
}
