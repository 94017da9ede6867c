using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenvaVo.Shared;

namespace FenvaVo.ControlBars
{
	/// <summary>
	/// One pane of a StatusBarControl: its text, image list, width rules and colours. The status
	/// bar lays the panes out (Rect) and raises PropertyChanged through its pane collection to
	/// repaint or re-layout when a property changes.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class StatusBarPaneInfo : Component, INotifyPropertyChanged
	{
		private int m_id;
		private string m_text = "";
		private string m_defaultPanelText = "";
		private bool m_defaultMessagePanel;
		private bool m_stretch;
		private int m_minPaneWidth;
		private ImageList m_images;
		private int m_currFrame;
		private StatusBarPanelStyle m_panelStyle = StatusBarPanelStyle.Text;
		private bool m_disabled;
		private Color m_backColor = Color.Empty;
		private Color m_textColor = Color.Empty;
		private bool m_hasBorders = true;
		private Rectangle m_rect = Rectangle.Empty;
		private StringFormat m_textFormat;
		private int m_currProgress;
		private int m_totalProgress;
		private bool m_progressText;
		private Color m_progressColor = Color.Empty;
		private Color m_progressDestColor = Color.Empty;
		private Color m_progressTextColor = Color.Empty;
		private Font m_font;

		public event PropertyChangedEventHandler PropertyChanged;

		public StatusBarPaneInfo()
		{
			m_textFormat = new StringFormat(StringFormatFlags.NoWrap);
			m_textFormat.LineAlignment = StringAlignment.Center;
			m_textFormat.Trimming = StringTrimming.EllipsisCharacter;
		}

		public StatusBarPaneInfo(string text) : this()
		{
			m_text = text == null ? "" : text;
		}

		[Browsable(false)]
		public int ID
		{
			get { return m_id; }
			set { m_id = value; }
		}

		[Category("Appearance")]
		[DefaultValue("")]
		[Localizable(true)]
		public string Text
		{
			get { return m_text; }
			set
			{
				string text = value == null ? "" : value;
				if (text != m_text)
				{
					m_text = text;
					OnPropertyChanged("Text");
				}
			}
		}

		/// <summary>
		/// Text the default message pane shows while no message is set.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue("")]
		[Localizable(true)]
		public string DefaultPanelText
		{
			get { return m_defaultPanelText; }
			set
			{
				m_defaultPanelText = value == null ? "" : value;
				OnPropertyChanged("DefaultPanelText");
			}
		}

		/// <summary>
		/// Gets or sets whether StatusBarControl.SetMessageString writes into this pane.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(false)]
		public bool DefaultMessagePanel
		{
			get { return m_defaultMessagePanel; }
			set
			{
				m_defaultMessagePanel = value;
				OnPropertyChanged("DefaultMessagePanel");
			}
		}

		/// <summary>
		/// Gets or sets whether the pane takes the width the other panes leave.
		/// </summary>
		[Category("Layout")]
		[DefaultValue(false)]
		public bool Stretch
		{
			get { return m_stretch; }
			set
			{
				if (m_stretch != value)
				{
					m_stretch = value;
					OnPropertyChanged("Stretch");
				}
			}
		}

		/// <summary>
		/// Gets or sets the smallest width of the pane in pixels.
		/// </summary>
		[Category("Layout")]
		[DefaultValue(0)]
		public int MinPaneWidth
		{
			get { return m_minPaneWidth; }
			set
			{
				if (m_minPaneWidth != value)
				{
					m_minPaneWidth = Math.Max(0, value);
					OnPropertyChanged("MinPaneWidth");
				}
			}
		}

		/// <summary>
		/// Gets or sets the images of the pane; CurrFrame selects the one shown.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(null)]
		public ImageList Images
		{
			get { return m_images; }
			set
			{
				m_images = value;
				OnPropertyChanged("Image");
			}
		}

		[Category("Appearance")]
		[DefaultValue(0)]
		public int CurrFrame
		{
			get { return m_currFrame; }
			set
			{
				m_currFrame = value;
				OnPropertyChanged("CurrFrame");
			}
		}

		[Category("Appearance")]
		[DefaultValue(StatusBarPanelStyle.Text)]
		public StatusBarPanelStyle PanelStyle
		{
			get { return m_panelStyle; }
			set
			{
				m_panelStyle = value;
				OnPropertyChanged("PanelStyle");
			}
		}

		[Category("Behavior")]
		[DefaultValue(false)]
		public bool Disabled
		{
			get { return m_disabled; }
			set
			{
				m_disabled = value;
				OnPropertyChanged("Disabled");
			}
		}

		[Category("Appearance")]
		public Color BackColor
		{
			get { return m_backColor; }
			set
			{
				m_backColor = value;
				OnPropertyChanged("BackColor");
			}
		}

		[Category("Appearance")]
		public Color TextColor
		{
			get { return m_textColor; }
			set
			{
				m_textColor = value;
				OnPropertyChanged("TextColor");
			}
		}

		[Category("Appearance")]
		[DefaultValue(true)]
		public bool HasBorders
		{
			get { return m_hasBorders; }
			set
			{
				m_hasBorders = value;
				OnPropertyChanged("HasBorders");
			}
		}

		/// <summary>
		/// Gets or sets the value of the progress bar drawn in the pane while TotalProgress is
		/// positive.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(0)]
		public int CurrProgress
		{
			get { return m_currProgress; }
			set
			{
				m_currProgress = value;
				OnPropertyChanged("CurrProgress");
			}
		}

		[Category("Behavior")]
		[DefaultValue(0)]
		public int TotalProgress
		{
			get { return m_totalProgress; }
			set
			{
				m_totalProgress = value;
				OnPropertyChanged("TotalProgress");
			}
		}

		[Category("Behavior")]
		[DefaultValue(false)]
		public bool ProgressText
		{
			get { return m_progressText; }
			set
			{
				m_progressText = value;
				OnPropertyChanged("ProgressText");
			}
		}

		[Category("Appearance")]
		public Color ProgressColor
		{
			get { return m_progressColor; }
			set { m_progressColor = value; OnPropertyChanged("ProgressColor"); }
		}

		[Category("Appearance")]
		public Color ProgressDestColor
		{
			get { return m_progressDestColor; }
			set { m_progressDestColor = value; OnPropertyChanged("ProgressDestColor"); }
		}

		[Category("Appearance")]
		public Color ProgressTextColor
		{
			get { return m_progressTextColor; }
			set { m_progressTextColor = value; OnPropertyChanged("ProgressTextColor"); }
		}

		/// <summary>
		/// Gets the format the pane text is drawn with.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public StringFormat TextFormat
		{
			get { return m_textFormat; }
		}

		/// <summary>
		/// Gets or sets the pane's place in the status bar; StatusBarControl.RecalcLayout sets it.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Rectangle Rect
		{
			get { return m_rect; }
			set { m_rect = value; }
		}

		/// <summary>
		/// Gets the width of one image of the pane, 0 without images.
		/// </summary>
		[Browsable(false)]
		public int ImageWidth
		{
			get
			{
				if (m_images == null || m_images.Images.Count == 0)
				{
					return 0;
				}
				return m_images.ImageSize.Width;
			}
		}

		/// <summary>
		/// Gets the width of the pane text (or of the default text of an empty default message
		/// pane) in the status bar font.
		/// </summary>
		[Browsable(false)]
		public int TextWidth
		{
			get
			{
				string text = m_text;
				if (text.Length == 0 && m_defaultMessagePanel)
				{
					text = m_defaultPanelText;
				}
				if (text.Length == 0)
				{
					return 0;
				}
				Font font = m_font != null ? m_font : Control.DefaultFont;
				return TextRenderer.MeasureText(text, font).Width;
			}
		}

		/// <summary>
		/// Sets the font the pane text is measured with; the owning pane collection passes the
		/// status bar font.
		/// </summary>
		internal Font MeasureFont
		{
			set { m_font = value; }
		}

		/// <summary>
		/// Fills the data the visual manager draws the pane from.
		/// </summary>
		public void GetPaneData(ref StatusBarPaneData data)
		{
			data.Rect = m_rect;
			data.HasBorders = m_hasBorders;
			data.Popout = false;
			data.Stretch = m_stretch;
			data.Disabled = m_disabled;
			data.ClrText = m_textColor;
			data.CurrProgress = m_currProgress;
			data.TotalProgress = m_totalProgress;
			data.ProgressText = m_progressText;
			data.ClrProgress = m_progressColor;
			data.ClrProgressDest = m_progressDestColor;
			data.ClrProgressText = m_progressTextColor;
			data.TextFormat = m_textFormat;
		}

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public override string ToString()
		{
			return m_text;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_textFormat != null)
			{
				m_textFormat.Dispose();
				m_textFormat = null;
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// The panes of a StatusBarControl, in display order. A pane added without an ID gets the
	/// control's next pane ID.
	/// </summary>
	public class StatusBarPaneCollection : CollectionWithEvents
	{
		private readonly StatusBarControl m_owner;

		public StatusBarPaneCollection(StatusBarControl owner)
		{
			m_owner = owner;
		}

		public new StatusBarPaneInfo this[int index]
		{
			get
			{
				StatusBarPaneInfo pane = (StatusBarPaneInfo)base[index];
				if (m_owner != null)
				{
					pane.MeasureFont = m_owner.Font;
				}
				return pane;
			}
			set { base[index] = value; }
		}

		public int Add(StatusBarPaneInfo pane)
		{
			if (m_owner != null && pane.ID == 0)
			{
				pane.ID = ++m_owner.NextPaneID;
			}
			return base.Add(pane);
		}

		public void AddRange(StatusBarPaneInfo[] panes)
		{
			for (int i = 0; i < panes.Length; i++)
			{
				Add(panes[i]);
			}
		}

		public void Insert(int index, StatusBarPaneInfo pane)
		{
			if (m_owner != null && pane.ID == 0)
			{
				pane.ID = ++m_owner.NextPaneID;
			}
			base.Insert(index, pane);
		}

		public void Remove(StatusBarPaneInfo pane)
		{
			base.Remove(pane);
		}

		public StatusBarPaneInfo FindByID(int id)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].ID == id)
				{
					return this[i];
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Data of the StatusBarControl.StatusBarPaneDoubleClick event: the pane that was double
	/// clicked.
	/// </summary>
	public class StatusBarPaneEventArgs : EventArgs
	{
		private readonly StatusBarPaneInfo m_pane;

		public StatusBarPaneEventArgs(StatusBarPaneInfo pane)
		{
			m_pane = pane;
		}

		public StatusBarPaneInfo Pane
		{
			get { return m_pane; }
		}
	}

	public delegate void StatusBarPaneDoubleClickHandler(object sender, StatusBarPaneEventArgs e);
}
