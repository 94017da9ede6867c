using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;

using FenvaVo.Controls.Shared;
using FenvaVo.Shared.Serialization;
using FenvaVo.Visualization;
using FenvaVo.Shared;
using FenvaVo.ControlBars;

/// <summary>
/// The namespace of graphic library.
///</summary>

namespace FenvaVo.Controls.BackstageView
{
	///<summary>
	///Represents Backstage tab like the picture below:
	///<img src="Backstage_BackstageSmartPanelDesigner.bmp"/>
	///Typical use:
	///<img src="Backstage_FullView.bmp"/>
	///</summary>
	[ToolboxItem(true)]
	[Designer(typeof(FenvaVo.Controls.BackstageView.BackstageTabControlDesigner))]
	[Description("Provides FenvaVo BackstageTabControl and other user interface elements.")]
	[System.Drawing.ToolboxBitmap(typeof(FenvaVo.Controls.BackstageView.BackstageTabControl))]

	public class BackstageTabControl : CommandPanel
	{
		#region constructors

		///<summary>
		///Default ctor.
		///</summary>
		public BackstageTabControl()
		:base()
		{
			bool bRes = false;

			
			try
			{
				HighlightMode = CommandPanelHighlightMode.Button;
				this.AlwaysSelectOnMouseUp = true;
				this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
				// Fully transparent white background, permitted by the
				// SupportsTransparentBackColor style set just above.
				this.BackColor = Color.FromArgb(0, Color.White);

				GC.KeepAlive(this);

				bRes = true;
			}
			finally
			{
				// If any setup step throws, the half-built control is disposed before the
				// exception leaves the constructor.
				if(!bRes)
					Dispose(true);
			}
		}

		#endregion

		#region attributes

		private readonly CollectionWithEvents m_tabs = new CollectionWithEvents();
		private BackstageTabButton m_selectedTab;
		private BackstageTabButton m_hotTab;

		private bool m_ignoreRibbonCommands;

		private FenvaVo.ControlBars.CommandBar m_ribbonControl = null;

		///<summary>
		///Height of non highlighted element of the left list.
		///</summary>
		public static int PageHeight		= 36;
		///<summary>
		///Left margin of the left list elements.
		///</summary>
		public static int LeftMargint		= 30;
		///<summary>
		///Height of highlighted element of the left list.
		///</summary>
		public static int MinHeight         = 45;

		#endregion

		#region properties

		///<summary>
		///Gets the collection storing the component elements.
		///</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public override FenvaVo.Shared.CollectionWithEvents ItemCollection
		{
			get
			{
				return m_tabs;
			}
		}

		///<summary>Returns the current selected button.
		///</summary>
		[Browsable(false)]
		public BackstageTabButton SelectedElement
		{
			get
			{
				return m_selectedTab;
			}
			set
			{
				m_selectedTab = value;
			}
		}

		///<summary>
		///Returns the ribbon handled by BBackstageTab.
		///</summary>
		[Browsable(false)]
		public FenvaVo.ControlBars.CommandBar ParentRibbon
		{
			get
			{
				return m_ribbonControl;
			}
			set
			{
				m_ribbonControl = value;
			}
		}

		#endregion

		#region operations

		///<summary>
		///Raises the Paint event.
		///</summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			Rectangle rect = this.ClientRectangle;
			FillTabsArea(e.Graphics, rect);

			int tabsWidth = GetMinTabsWidth();

			//draw right border
			Rectangle r = this.ClientRectangle;
			// The divider between the left list and the page sits at the list width, inset 10
			// pixels top and bottom and 2 pixels from the right edge.
			r.Width = tabsWidth;
			r.Inflate(0, -10);

			Pen bCloseLinePen = new System.Drawing.Pen(System.Drawing.Color.LightGray);

			Rectangle r2 = r;
			r2.Inflate(-2, 0);
			Point topright = new Point(r2.Right, r2.Bottom);
			Point topLeft = new Point(r2.Right, r2.Top);
			e.Graphics.DrawLine(bCloseLinePen, topLeft, topright);

			base.OnPaint(e);
		}

		///<summary>
		///Called by the Infrastructure to paint the left list.
		///</summary>
		protected virtual void FillTabsArea(System.Drawing.Graphics graphics, Rectangle rectTabs)
		{
			Brush back = new SolidBrush( VisualManager.GetInstance().GetBackstageTabPanelBackColor() );

			//draw right background of the BackstageTabButton
			int minTabsWidth = GetMinTabsWidth();
			// The list background is painted 5 pixels wider than the list itself.
			rectTabs.Width = minTabsWidth + 5;
			graphics.FillRectangle(back, rectTabs);	

			GC.KeepAlive(this);
		}

		///<summary>
		///Raises  MouseDown event.
		///</summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			if(e.Button == MouseButtons.Left)
			{
				Point pt = new Point(e.X, e.Y);

				BackstageTabButton tabClicked = ObjectFromPoint(pt) as BackstageTabButton;
				if(tabClicked != null)
				{
					// Clicking a separator changes nothing; only page buttons change the
					// selection.
					if (!tabClicked.IsSeparator)
					{
						BackstageTabButton oldTab = m_selectedTab;
						if (oldTab != null)
						{
							oldTab.Checked = false;
						}

						tabClicked.Checked = true;
						m_selectedTab = tabClicked;
						// The layout is rebuilt so that only the newly selected page is shown.
						this.AdjustLayout();
						this.Refresh();
					}
				}
			}
		}

		///<summary>
		///Returns The max width of BackstageSmatPanel in the tab pages
		///</summary>
		protected virtual int GetMinTabsWidth()
		{
			// Fixed width of the left list; the page area starts at this x position.
			return 300;
		}

		///<summary>
		///Add a tab for the command control.
		///</summary>
		public void AddTab(BackstageTabButton tabButton)
		{
			tabButton.Parent = this;
			this.ItemCollection.Add(tabButton);
			// A button with no page gets a new empty page, but that page is not parented and the
			// button does not become selected.
			if (tabButton.SubPanel == null)
			{
				BackstageTabPanel tab = new BackstageTabPanel();
				tabButton.SubPanel = tab;
			}
			else
			{
				// A button that already has a page makes it a child of this control and becomes
				// the selected tab.
				tabButton.SubPanel.Parent = this;
				m_selectedTab = tabButton;
			}
		}

		///<summary>
		///Adjusts the visual layout of elements on this control.
		///</summary>
		public override void AdjustLayout()
		{
			//get the left margin for all tabs
			int minTabsWidth = GetMinTabsWidth();

			int itemsCount = this.ItemCollection.Count;
			BackstageTabButton tabButton;

			Rectangle rect = base.ClientRectangle;
			rect.Width = minTabsWidth;

			// Each button is as wide as the list minus the left margin and one pixel. Example: 300
			// - 30 - 1 = 269.
			int itemWidth = minTabsWidth - BackstageTabControl.LeftMargint - 1;
			int itemHight = MinHeight;

			Point startPoint = new Point(BackstageTabControl.LeftMargint, 0);
			for (int i=0; i < itemsCount; ++i)
			{
				tabButton = (BackstageTabButton)this.ItemCollection[i];
				// Every page except the selected one is hidden and its button unchecked;
				// separators have no page, so they are skipped.
				if(tabButton.SubPanel!=null)
				if(!tabButton.Equals(SelectedElement))
				{
					tabButton.SubPanel.Visible = false;
					tabButton.Checked = false;
				}
				
				// Page buttons are MinHeight (45) tall and separators 40, stacked from the top in
				// collection order.
				if (!tabButton.IsSeparator)
				{
					Size size = new Size(itemWidth, itemHight);
					Rectangle rectButton = new Rectangle(startPoint, size);
					tabButton.Bounds =	rectButton;
					startPoint.Y = startPoint.Y + itemHight;
				}
				else
				{
					Size size = new Size(itemWidth, 40);
					Rectangle rectButton = new Rectangle(startPoint, size);
					tabButton.Bounds =	rectButton;
					startPoint.Y = startPoint.Y + 40;
				}
			}
			
			if(SelectedElement != null)
			{
				if(SelectedElement.SubPanel !=null)
				{
					// The selected page is sized only once the handle exists; before that it keeps
					// its old bounds and visibility.
					if(IsHandleCreated == true)
					{
						Rectangle rect2 = base.ClientRectangle;
						Point pt = new Point(minTabsWidth, 0);
						rect2.Location = pt;
						// The page fills the rest of the client area to the right of the list.
						// Example: client width 1000 gives a 700 wide page at x 300.
						rect2.Width = base.ClientRectangle.Width - minTabsWidth;

						SelectedElement.SubPanel.Visible = true;
						SelectedElement.SubPanel.Bounds = rect2;
					}
				}
			}

			GC.KeepAlive(this);
		}
		#endregion
	}
}
