/*
 * Hosts option pages taken from other forms: AddForm finds the first top-level Panel docked Fill
 * on a form, hides it, moves it into the right-hand page panel and records it with a name.
 * OnCreateControl copies the recorded entries into the owner-drawn list on the left and applies
 * SelectedOptionIndex. Changing the list selection shows the chosen panel and hides the one shown
 * before. Hover feedback is painted straight onto the list from the mouse handlers, while DrawItem
 * paints the selected, hot and disabled states through VisualManager. OK and Cancel raise
 * OkClicked and CancelClicked, and RibbonPropertyGrid makes two protected PropertyGrid features
 * public.
 */
namespace FenvaVo.ControlBars.Ribbon
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	using FenvaVo.Visualization;
	using FenvaVo.Shared.Localization;
	using VisualStyles = System.Windows.Forms.VisualStyles;

	using System.Globalization;
	using System.Threading;

	/// <summary> 
	/// Options dialog showing a list of pages and the selected page.
	/// </summary>
	public class RibbonOptionsDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Pages in the order they were added. Because OnCreateControl copies them into the list in
		/// that same order, a list index can be used directly as an index here.
		/// </summary>
		private readonly ArrayList m_optionPages;
		/// <summary>
		/// Index of the item currently painted as hovered, or -1 when none is.
		/// </summary>
		private int			m_lastHighlightedIndex;
		//---------------------------------------------------------------------
		protected class OptionItem 
		{
			public string			OptionName;
			/// <summary>
			/// The panel taken from the source form and now parented to _pagePanel; it is visible
			/// only while its entry is selected.
			/// </summary>
			public Panel	OptionControl;

			//-------------------------------------------------------------
			public OptionItem(Panel ctrl,string name)
				: base()
			{
				this.OptionName		= name;
				this.OptionControl	= ctrl;
			}
		}

		/// <summary>
		/// Inset of the item background on each side; item text is drawn 2 * ItemMargin = 4 px in
		/// from the item's left edge.
		/// </summary>
		private static int		ItemMargin=2;
		/// <summary>
		/// MeasureItem gives every list entry this fixed height.
		/// </summary>
		private static int		DefaultItemHeight=27;
		//-----------------------------------------------------------------------
		private System.Windows.Forms.Button _btnOK;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.ListBox _listPages;
		private System.Windows.Forms.Panel _pagePanel;
		
		private System.ComponentModel.Container components = null;

		//---------------------------------------------------------------------
		public RibbonOptionsDialog()
			: base()
		{
			//==============================
			m_optionPages			=new ArrayList();
			//==============================
			this.SelectedOptionIndex=0;
			// Starting at -1 means the first selection change shows a page without trying to hide
			// one.
			_prevSelectedIndex=-1;
			m_lastHighlightedIndex	=-1;
			InitializeComponent();
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			// A_0 is true when called through Dispose() and false when called from the finalizer;
			// only the true path releases components.
			if (A_0)
			{
				try
				{
					// The finally block makes sure base.Dispose(true) still runs if releasing
					// components throws.
					this.InternalDispose();
				}
				finally
				{
					base.Dispose(true);
				}

				return;
			}

			base.Dispose(false);
		}

		private void InternalDispose()
		{
			if (this.components != null)
			{
				this.components.Dispose();
			}

			// Keeps this instance reachable until this point; most methods below end with the same
			// call.
			GC.KeepAlive(this);
		}

		#region Windows Form Designer generated code
		//----------------------------------------------------
		private void InitializeComponent()
		{
			this._btnOK = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this._listPages = new System.Windows.Forms.ListBox();
			this._pagePanel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// _btnOK
			// 
			this._btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnOK.Location = new System.Drawing.Point(664, 593);
			this._btnOK.Name = "_btnOK";
			this._btnOK.Size = new System.Drawing.Size(75, 23);
			this._btnOK.TabIndex = 0;
			this._btnOK.Text = "OK";
			this._btnOK.UseVisualStyleBackColor = true;
			this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
			// 
			// _btnCancel
			// 
			this._btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.Location = new System.Drawing.Point(745, 593);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.Size = new System.Drawing.Size(75, 23);
			this._btnCancel.TabIndex = 1;
			this._btnCancel.Text = "Cancel";
			this._btnCancel.UseVisualStyleBackColor = true;
			this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
			// 
			// _listPages
			// 
			this._listPages.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left));
			this._listPages.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._listPages.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this._listPages.FormattingEnabled = true;
			this._listPages.IntegralHeight = false;
			this._listPages.Location = new System.Drawing.Point(7, 8);
			this._listPages.Name = "_listPages";
			this._listPages.Size = new System.Drawing.Size(125, 580);
			this._listPages.TabIndex = 2;
			this._listPages.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this._listPages_DrawItem);
			this._listPages.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this._listPages_MeasureItem);
			this._listPages.SelectedIndexChanged += new System.EventHandler(this._listPages_SelectedIndexChanged);
			this._listPages.MouseLeave += new System.EventHandler(this._listPages_MouseLeave);
			this._listPages.MouseMove += new System.Windows.Forms.MouseEventHandler(this._listPages_MouseMove);
			// 
			// _pagePanel
			// 
			this._pagePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._pagePanel.BackColor = System.Drawing.SystemColors.Window;
			this._pagePanel.Location = new System.Drawing.Point(139, 8);
			this._pagePanel.Name = "_pagePanel";
			this._pagePanel.Size = new System.Drawing.Size(679, 580);
			this._pagePanel.TabIndex = 3;
			// 
			// RibbonOptionsDialog
			// 
			this.AcceptButton = this._btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._btnCancel;
			this.ClientSize = new System.Drawing.Size(825, 622);
			this.Controls.Add(this._pagePanel);
			this.Controls.Add(this._listPages);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RibbonOptionsDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Options";
			this.Load += new System.EventHandler(this.RibbonOptionsDialog_Load);
			this.ResumeLayout(false);
		}
		#endregion		

		//-----------------------------------------------------------------------
		/// <summary> 
		/// Index of the selected page.
		/// </summary>
		public int SelectedOptionIndex { get; set; }
		// non-public fields
		//------------------
		private RibbonControl	_parentRibbon;

		/// <summary> 
		/// Ribbon reference.
		/// </summary>
		public RibbonControl ParentRibbon
		{
			get { return this._parentRibbon;}
			set { this._parentRibbon = value;}
		}
		//-------------------------------------------------------------------------------
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			//------------------------------------------
			SetStyle(ControlStyles.DoubleBuffer						,true);
			// Double buffering with all painting done in WM_PAINT reduces flicker while OnPaint
			// draws the frames around the child controls.
			SetStyle(ControlStyles.AllPaintingInWmPaint				,true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer			,true);
			SetStyle(ControlStyles.UserPaint						,true);
			//------------------------------------
			for(int i=0;i<this.m_optionPages.Count;i++)
			{
				OptionItem item=(OptionItem)m_optionPages[i];
				// The list is filled only here, so pages added after the control is created do not
				// appear. If SelectedOptionIndex is out of range, the list is left unselected and
				// the property is reset to 0.
				_listPages.Items.Add(item);
			}
			//-------------------------------
			if (this.SelectedOptionIndex>=0 &&
				this.SelectedOptionIndex<_listPages.Items.Count)
				_listPages.SelectedIndex=this.SelectedOptionIndex;
			else
				SelectedOptionIndex=0;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// frame around list
			Rectangle	rectSupport=this._pagePanel.Bounds;
			Rectangle	rectList=_listPages.Bounds;
			// Growing both rectangles by 1 px puts the frame just outside each control; for
			// example, the page panel at (139,8) with size 679x580 becomes (138,7) with size
			// 681x582.
			rectSupport.Inflate(1,1);
			rectList.Inflate(1,1);
			//--------------
			if(VisualStyles.VisualStyleRenderer.IsSupported)
			{
				// With visual styles, a themed text-box background is drawn behind each control,
				// and its 1 px rim shows as the border; otherwise VisualManager draws the border.
				VisualStyles.VisualStyleRenderer		visualStylesRendererText=
					new VisualStyles.VisualStyleRenderer (
					VisualStyles.VisualStyleElement.TextBox.TextEdit.Normal);
				//----------------------------------
				visualStylesRendererText.DrawBackground(
					e.Graphics,rectSupport);
				//---------------------------------------
				visualStylesRendererText.DrawBackground(
					e.Graphics,rectList);
			}
			else
			{				
				// support panel
				DrawObjectBorderDef drawBorder=
					new DrawObjectBorderDef(e.Graphics,
					rectSupport,
					_pagePanel);
				VisualManager.GetInstance().OnDrawObjectBorder(
					drawBorder);
				// page list
				DrawObjectBorderDef drawBorderList=
					new DrawObjectBorderDef(e.Graphics,
					rectList,
					_listPages);
				VisualManager.GetInstance().OnDrawObjectBorder(
					drawBorderList);
			}

			GC.KeepAlive(this);
		}

		//----------------------------------------------------
		/// <summary>
		/// Adds a form to this dialog.
		/// If the form does not containt an object derived from
		/// "System.Windows.Forms.Panel" with "DockStyle.Fill"
		/// it will not be added.
		/// </summary>
		public void AddForm(Form form,string optionName)
		{
			// Only the form's direct child controls are searched, and the first Panel with Dock
			// Fill is used. If none matches, nothing is added and the form is left as it was.
			Panel ctrl=null;
			// search the panel
			int i=0;
			// The guard makes the do-while behave like a plain while loop, so a form with no
			// controls skips the search.
			if (i<form.Controls.Count)
			{
				do
				{
					Panel candidate=form.Controls[i] as Panel;
					if (candidate!=null && candidate.Dock==DockStyle.Fill)
					{
						ctrl=candidate;
						break;
					}
				
					i=i+1;
				}
				while (i<form.Controls.Count);
			}

			// adds to list
			if (ctrl!=null)
			{
				// The page starts hidden until its entry is selected; setting Parent moves the
				// panel out of the source form's Controls.
				ctrl.Visible=false;
				ctrl.Parent=_pagePanel;
				OptionItem item=new OptionItem(ctrl,optionName);
				//-------------------------
				m_optionPages.Add(item);
				//-------------------------
				if(typeof(RibbonCustomizeForm).IsInstanceOfType(form)==true)
				{
					(form as RibbonCustomizeForm)?.InitializeCustomizePanel();
				}
			}

			GC.KeepAlive(this);
		}

		/// <remarks>
		/// The optionName is taken from "form.Text".
		/// </remarks>
		public void AddForm(Form form)
		{
			// The form's caption becomes the list entry text.
			this.AddForm(form,form.Text);
			GC.KeepAlive(this);
		}

		//--------------------------------------------------------------
		private int _prevSelectedIndex;

		/// <summary>
		/// Out-of-range indices are ignored. A valid index raises SelectedIndexChanged, which
		/// switches the visible panel; this has an effect only once OnCreateControl has filled the
		/// list.
		/// </summary>
		public void SelectPage(int index)
		{
			if (index>=0 && index<_listPages.Items.Count)
				_listPages.SelectedIndex=index;

			GC.KeepAlive(this);
		}

		//-------------------------------------------------------------------
		private void _listPages_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Repeated notifications for the same index do nothing, so the current panel is never
			// hidden by mistake.
			if (_listPages.SelectedIndex != _prevSelectedIndex)
			{
				((OptionItem)m_optionPages[_listPages.SelectedIndex]).OptionControl.Visible = true;
				// The new page is shown before the previous one is hidden, so the page area is
				// never left with no panel visible.
				int prevSelectedIndex = _prevSelectedIndex;
				if (prevSelectedIndex != -1)
				{
					((OptionItem)m_optionPages[prevSelectedIndex]).OptionControl.Visible = false;
				}
				_prevSelectedIndex=_listPages.SelectedIndex;
				GC.KeepAlive(this);
			}
		}

		private void _listPages_MeasureItem(object sender, System.Windows.Forms.MeasureItemEventArgs e)
		{
			e.ItemHeight=DefaultItemHeight;
			GC.KeepAlive(this);
		}

		private void _listPages_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			// e.Index doubles as an index into m_optionPages because both collections share the
			// same order.
			OptionItem item=(OptionItem)m_optionPages[e.Index];
			//--------------------------------------------------
			if ((e.State&DrawItemState.Selected)==0 &&
				(e.State&DrawItemState.HotLight)==0 &&
				(e.State&DrawItemState.Disabled)==0)
			{
				// fill back
				using (SolidBrush back=new SolidBrush(e.BackColor))
				{
					Rectangle rect=e.Bounds;
					e.Graphics.FillRectangle(back,rect);
				}
			}
			else if ((e.State&DrawItemState.HotLight)!=0 ||
				(e.State&DrawItemState.Selected)!=0 ||
				(e.State&DrawItemState.Disabled)!=0)
			{
				Rectangle rect=e.Bounds;
				// ItemMargin / -2d is -1.0, which truncates to -1, so the rectangle shrinks by 2
				// px on the left and right and by 1 px at the top and bottom; for example, a 27 px
				// tall item gets a 25 px tall background.
				rect.Inflate(-ItemMargin,(int)(ItemMargin/-2d));
				// fill background using VisualManager
				DrawButtonDef def=new DrawButtonDef(
					e.Graphics,rect,item);

				// A selected item is drawn as both pressed and checked.
				def.Pressed=((e.State&DrawItemState.Selected)!=0);
				def.Highlighted=((e.State&DrawItemState.HotLight)!=0);
				def.Checked=((e.State&DrawItemState.Selected)!=0);
				def.IsDisabled=((e.State & DrawItemState.Disabled) != 0);
				def.SmartMode=true;
				VisualManager.GetInstance().OnFillButtonInterior(def);
			}
			//--------------------------------------------------
			Rectangle textRect=e.Bounds;
			textRect.X=(ItemMargin*2)+textRect.X;
			Color text=this._listPages.ForeColor;
			DrawItemText(e.Graphics,item.OptionName,textRect,text);
			
			GC.KeepAlive(this);
		}
		//-------------------------------------------------------------------
		public event System.EventHandler OkClicked;
		public event System.EventHandler CancelClicked;

		/// <summary>
		/// Copying the delegate to a local first means a handler removed between the null check and
		/// the call cannot make the call fail.
		/// </summary>
		protected void OnOkClicked(object sender, System.EventArgs e)
		{
			System.EventHandler handler=OkClicked;
			if (handler!=null)
				handler(sender,e);
		}

		protected void OnCancelClicked(object sender, System.EventArgs e)
		{
			System.EventHandler handler=CancelClicked;
			if (handler!=null)
				handler(sender,e);
		}

		//-------------------------------------------------------------------
		// buttons
		private void _btnOK_Click(object sender, System.EventArgs e)
		{
			// The event is raised in addition to the DialogResult.OK that the designer assigned to
			// this button.
			this.OnOkClicked(this,new EventArgs());
		}

		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			this.OnCancelClicked(this,new EventArgs());
		}

		private void RibbonOptionsDialog_Load(object sender, System.EventArgs e)
		{
			// The designer's English texts are replaced at Load with resources for the current
			// thread culture.
			CultureInfo ci=Thread.CurrentThread.CurrentCulture;
			_btnOK.Text=LocalizeManager.GetResourceFormString("ID_OPTIONSFRM_OK_BUTTON",ci);
			_btnCancel.Text=LocalizeManager.GetResourceFormString("ID_OPTIONSFRM_CANCEL_BUTTON",ci);
			this.Text =LocalizeManager.GetResourceFormString("ID_OPTIONSFRM_FRM_CAPTION",ci);
			GC.KeepAlive(this);
		}

		//----------------------------------------------------
		private void _listPages_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// IndexFromPoint returns -1 when the pointer is not over any item.
			int index=_listPages.IndexFromPoint(e.X,e.Y);
			//----------------------
			if (m_lastHighlightedIndex!=index &&
				e.Button!=MouseButtons.Left)
			{
				// Repainting happens only when the hovered index changes and the left button is
				// not held. It draws through CreateGraphics rather than DrawItem, so it lasts only
				// until the list next repaints.
				Graphics gr=_listPages.CreateGraphics();
				Rectangle	rctn=new Rectangle();
				OptionItem	item;
				// erase previous one if any
				if (m_lastHighlightedIndex!=-1 &&
					m_lastHighlightedIndex!=_listPages.SelectedIndex)
				{
					// The selected item keeps its look; any other previously hovered item gets its
					// plain background and text back.
					item=(OptionItem)m_optionPages[m_lastHighlightedIndex];
					rctn=_listPages.GetItemRectangle(m_lastHighlightedIndex);
					Rectangle rctText=rctn;
					rctText.X=(ItemMargin*2)+rctText.X;
					rctn.Inflate(-ItemMargin,(int)(ItemMargin/-2d));
					using	(SolidBrush background=new SolidBrush(this._listPages.BackColor))
					{
						gr.FillRectangle(background,rctn);
						// font color
						Color	colorFont=this._listPages.ForeColor;
						DrawItemText(gr,item.OptionName,rctText,colorFont);
					}
				}
				// draw new one
				if(index!=-1)
				{
					rctn=_listPages.GetItemRectangle(index);
					Rectangle rctText=rctn;
					rctText.X=(ItemMargin*2)+rctText.X;
					item=(OptionItem)m_optionPages[index];
					rctn.Inflate(-ItemMargin,(int)(ItemMargin/-2d));
					// fill background using VisualManager
					DrawButtonDef def=new DrawButtonDef(
						gr,rctn,item);

					def.Pressed=false;
					def.Highlighted=true;
					// Hovering the selected item keeps its checked look and adds the highlight.
					def.Checked=(this._listPages.SelectedIndex==index);
					def.SmartMode=true;
					VisualManager.GetInstance().OnFillButtonInterior(def);
					Color foreColor=this._listPages.ForeColor;
					DrawItemText(gr,item.OptionName,rctText,foreColor);
				}
				//--------------------------------
				this.m_lastHighlightedIndex=index;
				// The Graphics from CreateGraphics is owned here and disposed after both repaints.
				gr?.Dispose();
				GC.KeepAlive(this);
			}
			else
			{
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Clears the hover look unless the item is selected. Unlike MouseMove, it fills the whole
		/// item rectangle rather than the inset one, and it always resets the tracked index to -1.
		/// </summary>
		private void _listPages_MouseLeave(object sender, System.EventArgs e)
		{
			if(m_lastHighlightedIndex!=-1 &&
				m_lastHighlightedIndex != this._listPages.SelectedIndex)
			{
				Graphics gr=this._listPages.CreateGraphics();
				OptionItem item=(OptionItem)m_optionPages[m_lastHighlightedIndex];
				// It was highlighted.
				Rectangle rectangle=_listPages.GetItemRectangle(m_lastHighlightedIndex);
				Rectangle rectText=rectangle;
				rectText.X=(ItemMargin*2)+rectText.X;
				using (SolidBrush background=new SolidBrush(this._listPages.BackColor))
				{
					gr.FillRectangle(background,rectangle);
					// font color
					Color foreColor=this._listPages.ForeColor;
					DrawItemText(gr,item.OptionName,rectText,foreColor);
					gr?.Dispose();
				}
			}
			//------------------
			m_lastHighlightedIndex=-1;
		}

		//-----------------------------------------------------------------
		private void DrawItemText(Graphics grph,string text,Rectangle rect,Color foreColor)
		{
			using	(SolidBrush foreBrush= new SolidBrush(foreColor))
			using	(StringFormat format=new StringFormat(StringFormatFlags.FitBlackBox))
			{
				// Text is centred vertically in the item and left-aligned by default.
				format.LineAlignment=StringAlignment.Center;
				grph.TextRenderingHint=
					System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
				// Every entry uses VisualManager's regular font, not the list box's own Font.
				grph.DrawString(text,VisualManager.GetInstance().VisualData.FontRegular,
					foreBrush,(RectangleF)rect,format);
			}

			GC.KeepAlive(this);
		}
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// A PropertyGrid derived class for use into RibbonBar
	/// </summary>
    [ToolboxItem(false)]
	public class RibbonPropertyGrid : PropertyGrid
	{
		//-------------------------------------------------------------------------------
		private System.ComponentModel.Container components = null;
		//-------------------------------------------------------------------------------
		public RibbonPropertyGrid()
			: base()
		{
			//==================================================
			InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

        /// <summary>
        /// Makes the protected ShowEventsButton of PropertyGrid callable from outside.
        /// </summary>
        public void ShowEvents([MarshalAs (UnmanagedType.U1)] bool show)
		{
			base.ShowEventsButton(show);
		}

		/// <summary>
		/// Public wrapper around the protected DrawFlatToolbar property.
		/// </summary>
		public bool DrawFlat
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return base.DrawFlatToolbar;}
			[param: MarshalAs(UnmanagedType.U1)]
			set { base.DrawFlatToolbar=value;}
		}
	}
}
