using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FenvaVo.Controls.Shared;
using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// A colour picker button: shows the current colour under its image and drops the colour
	/// gallery (theme and standard colours, More Colors...).
	/// </summary>
	[Serializable]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	[DesignerSerializer(typeof(FenvaVo.ControlBars.Design.ColorButtonSerializer), typeof(CodeDomSerializer))]
	public class ColorButton : ColorGalleryButton
	{
		public ColorButton()
		{
		}
	}

	/// <summary>
	/// The font combo box of smart bars: its list holds the installed font families (each one
	/// can be refused through BeforeAddFont); choosing one sets ControlText to the font name.
	/// </summary>
	[Serializable]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class SmartFontComboBoxButton : SmartComboBoxButton
	{
		/// <summary>
		/// Raised for each font family before it is added to the list; Cancel leaves it out.
		/// </summary>
		public event BeforeAddFontEventHandler BeforeAddFont;

		public SmartFontComboBoxButton()
		{
			// The list is filled with the fonts by InitComplete.
			GalleryGroupItems.Clear();
		}

		protected SmartFontComboBoxButton(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			GalleryGroupItems.Clear();
		}

		/// <summary>
		/// Gets or sets the chosen font family name.
		/// </summary>
		[Browsable(false)]
		public string FontName
		{
			get { return ControlText; }
			set { ControlText = value; }
		}

		/// <summary>
		/// Fills the list with the installed font families (once).
		/// </summary>
		public override void InitComplete()
		{
			if (GalleryGroupItems.Count == 0)
			{
				GalleryGroup group = new GalleryGroup();
				group.GroupName = "";
				using (InstalledFontCollection fonts = new InstalledFontCollection())
				{
					FontFamily[] families = fonts.Families;
					for (int i = 0; i < families.Length; i++)
					{
						BeforeAddFontEventArgs e = new BeforeAddFontEventArgs(families[i]);
						OnBeforeAddFont(e);
						if (!e.Cancel)
						{
							group.GroupTextCollection.Add(families[i].Name);
						}
					}
				}
				GalleryGroupItems.Add(group);
			}
			base.InitComplete();
		}

		protected virtual void OnBeforeAddFont(BeforeAddFontEventArgs e)
		{
			BeforeAddFontEventHandler handler = BeforeAddFont;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		public override void CopyFrom(ToolbarButton button)
		{
			base.CopyFrom(button);
			SmartFontComboBoxButton source = button as SmartFontComboBoxButton;
			if (source != null && source != this)
			{
				BeforeAddFont = source.BeforeAddFont;
			}
		}
	}

	/// <summary>
	/// A hyperlink on a bar: underlined text in the link colour (the visited colour once it was
	/// clicked) without a button frame; clicking it raises ExecuteCommand.
	/// </summary>
	[Serializable]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class ToolbarLinkLabel : ToolbarMenuButton
	{
		private Color m_linkColor = Color.Empty;
		private Color m_visitedLinkColor = Color.Empty;
		private bool m_linkVisited;

		public ToolbarLinkLabel()
		{
			ExecuteCommand += new ExecuteCommandEventHandler(OnLinkClicked);
		}

		protected ToolbarLinkLabel(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			ExecuteCommand += new ExecuteCommandEventHandler(OnLinkClicked);
		}

		/// <summary>
		/// Gets or sets the colour of the link (empty: the system hot-track colour).
		/// </summary>
		[Category("FenvaVo")]
		public Color LinkColor
		{
			get { return m_linkColor; }
			set
			{
				m_linkColor = value;
				Redraw();
			}
		}

		[Category("FenvaVo")]
		public Color VisitedLinkColor
		{
			get { return m_visitedLinkColor; }
			set
			{
				m_visitedLinkColor = value;
				Redraw();
			}
		}

		/// <summary>
		/// Gets or sets whether the link was clicked.
		/// </summary>
		[Category("FenvaVo")]
		[DefaultValue(false)]
		public bool LinkVisited
		{
			get { return m_linkVisited; }
			set
			{
				m_linkVisited = value;
				Redraw();
			}
		}

		public override bool Popup
		{
			get { return false; }
		}

		public override bool ShowImage
		{
			get { return false; }
		}

		protected override bool IsDrawArrow()
		{
			return false;
		}

		private bool ShouldSerializeLinkColor()
		{
			return !m_linkColor.IsEmpty;
		}

		private bool ShouldSerializeVisitedLinkColor()
		{
			return !m_visitedLinkColor.IsEmpty;
		}

		private Color CurrentColor
		{
			get
			{
				if (!Enabled)
				{
					return SystemColors.GrayText;
				}
				if (m_linkVisited)
				{
					return m_visitedLinkColor.IsEmpty ? Color.Purple : m_visitedLinkColor;
				}
				return m_linkColor.IsEmpty ? SystemColors.HotTrack : m_linkColor;
			}
		}

		private void OnLinkClicked(object sender, ExecuteCommandEventArgs e)
		{
			LinkVisited = true;
		}

		public override void OnDraw(Graphics graphics, Rectangle rect)
		{
			if (!Visible || Hidden)
			{
				return;
			}
			if (ButtonMode == ToolBarButtonMode.Menu)
			{
				base.OnDraw(graphics, rect);
				return;
			}
			Font baseFont = VisualManager.GetInstance().VisualData.FontRegular;
			FontStyle style = baseFont.Style | FontStyle.Underline;
			using (Font font = new Font(baseFont, style))
			{
				TextRenderer.DrawText(graphics, Text, font, rect, CurrentColor,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
			}
			if (Highlighted && !DesignMode)
			{
				Rectangle focus = rect;
				focus.Inflate(-1, -1);
				ControlPaint.DrawFocusRectangle(graphics, focus);
			}
		}

		public override void CopyFrom(ToolbarButton srcButton)
		{
			base.CopyFrom(srcButton);
			ToolbarLinkLabel source = srcButton as ToolbarLinkLabel;
			if (source != null && source != this)
			{
				m_linkColor = source.m_linkColor;
				m_visitedLinkColor = source.m_visitedLinkColor;
				m_linkVisited = source.m_linkVisited;
			}
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("LinkVisited", m_linkVisited);
		}
	}
}

namespace FenvaVo.ControlBars.ControlBarControls
{
	/// <summary>
	/// The combo box a ToolbarComboBoxButton shows while it is edited: flat, and it knows its
	/// button; Escape gives the focus back to the bar.
	/// </summary>
	[ToolboxItem(false)]
	public class ToolbarComboBox : ComboBox
	{
		private readonly ToolbarComboBoxButton m_button;

		public ToolbarComboBox(ToolbarComboBoxButton button)
		{
			m_button = button;
			FlatStyle = FlatStyle.Flat;
			IntegralHeight = false;
		}

		/// <summary>
		/// Gets the button the combo box edits.
		/// </summary>
		public ToolbarComboBoxButton OwnerButton
		{
			get { return m_button; }
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Escape && m_button != null && m_button.IsEditing && !DroppedDown)
			{
				m_button.EndEdit(false);
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}
	}
}
