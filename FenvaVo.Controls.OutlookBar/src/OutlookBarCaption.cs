/*
 * A Label-derived caption for an outlook-style bar that paints itself in one of three modes chosen
 * by flags: a standard caption drawn entirely by the shared VisualManager, a separator with an
 * empty painting hook, or a bar-style label whose background and two-pixel border are painted
 * through VisualManager. When AutoWidth is on and the parent is a Panel, it follows the parent's
 * SizeChanged and stretches to the parent's width at X = 0, unless docked. It subscribes to
 * GlobalNotifier's LocaleChanged in its constructor and unsubscribes in Dispose, taking new Text
 * from locale XML entries that match its Name. A companion designer gives new instances a default
 * size.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using FenvaVo.Shared;
using FenvaVo.Visualization;

namespace FenvaVo.Controls.OutlookBar
{
	/// <summary>
	/// Summary description for OutlookBarCaption.
	/// </summary>
	[Description("Provides FenvaVo OutloolBarCaption control.")]
	[LicenseProvider(typeof(DORVANEXLicenseProvider))]
	[Designer(typeof(OutlookBarCaptionDesigner))]
	[ToolboxBitmap(typeof(OutlookBarCaption))]

	public class OutlookBarCaption : Label
	{
        /// <summary>
        /// Initializes a new instance of OutlookBarCaption.
        /// </summary>
        public OutlookBarCaption()
		{
            // bInitialized becomes true only after every step has succeeded, so the finally block
            // can tell an exception apart from a normal exit.
            bool bInitialized = false;
            try
            {
                // License validation runs first; if it throws, none of the setup below runs and
                // the finally block disposes the base control.
                m_license = LicenseManager.Validate(typeof(OutlookBarCaption), this);
                if (string.Empty != null)
                {
                    ObjectName.OutlookBarCaptionName = typeof(OutlookBarCaption).Name;
                }
                TextAlign = ContentAlignment.MiddleLeft;
                // AutoSize is off so that the width can be driven by AdjustWidthToParent instead
                // of by the length of the text.
                AutoSize = false;

                // The field is set directly, not through AutoWidth, because there is no Parent yet
                // to subscribe to; the subscription happens later in OnParentChanged.
                m_autoWidth = true;
                IsStandardCaption = false;
                IsSeparator = false;
                // The notifier holds a reference to this control through this handler until
                // Dispose removes it.
                GlobalNotifier.GetInstance().LocaleChanged += new LocaleChangedEventHandler(OnLocaleChanged);
                GC.KeepAlive(this);
                bInitialized = true;

            }
            finally
            {
                if (!bInitialized)
                {
                    // If constructor raised an exception,
                    // dispose of default-initialized member
                    // fields to clean up and avoid leaks.
                    base.Dispose(true);
                }
            }
		}

        /// <summary>
        /// Turning AutoWidth on subscribes to the parent's SizeChanged only when the parent is a
        /// Panel, and turning it off removes that handler. The setter does not resize the control;
        /// the width changes on the next parent resize or parent change.
        /// </summary>
        public bool AutoWidth
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_autoWidth; }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                bool bTrue = true;
                if (value == bTrue)
                {
                    m_autoWidth = true;
                    if (Parent is Panel)
                    {
                        Parent.SizeChanged += new EventHandler(OnParentSizeChanged);
                    }
                }
                else
                {
                    m_autoWidth = false;
                    if (Parent is Panel)
                    {
                        // A new delegate with the same target and method compares equal to the one
                        // added earlier, so this removes that handler.
                        Parent.SizeChanged -= new EventHandler(OnParentSizeChanged);
                    }
                }
                GC.KeepAlive(this);
            }
        }


        /// <summary>
        /// OnPaint checks this flag first, so it wins over IsSeparator when both are true.
        /// </summary>
        public bool IsStandardCaption
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_isStandardCaption; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_isStandardCaption = value; }
        }
        /// <summary>
        /// Selects the separator path in OnPaint; this class draws nothing there, so only the
        /// background is painted unless a subclass overrides OnPaintSeparator.
        /// </summary>
        public bool IsSeparator
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_isSeparator; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_isSeparator = value; }
        }
		// change width
		public void AdjustWidthToParent()
		{
            // Docked captions are left alone because Dock already sets their bounds. Example: a
            // parent 200 wide with the caption at (10, 50) and size 150x20 gives (0, 50) and
            // 200x20; Y and height are kept, and the parent's outer Size is used.
            if ((null != Parent) && (DockStyle.None == Dock))
            {
                Point pt = Location;
                pt = new Point(0, pt.Y);
                Location = pt;
                Size size = Size;
                Size szParent = Parent.Size;
                size = new Size(szParent.Width, size.Height);
                Size = size;
            }
			GC.KeepAlive(this);
		}

        //////////////////////////////////////////////
		// diable background drawing for control
		//////////////////////////////////////////////
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // These styles are applied once the handle exists: background and text are both
            // painted from WM_PAINT through OnPaintBackground and OnPaint, and double buffering
            // draws them off-screen first.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
        }

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);

			// On attachment to a Panel, the caption subscribes to the Panel's size changes and
			// sizes itself at once.
			if(AutoWidth && Parent != null && Parent is Panel)
			{
				Parent.SizeChanged +=new EventHandler(OnParentSizeChanged);
				AdjustWidthToParent();
			}
		}

		protected void OnParentSizeChanged(object sender, EventArgs e)
		{
			// AutoWidth is checked again so that a raised event does nothing while auto width is
			// off.
			if(AutoWidth)
				AdjustWidthToParent();
		}

        protected override void OnPaint(PaintEventArgs e)
        {
            if (IsStandardCaption)
                OnPaintStandardCaption(e);
            else if (IsSeparator)
                OnPaintSeparator(e);
            else
            {
                // ForeColor is taken from the current visual data on each paint, so base.OnPaint
                // draws the text in the theme's bar text color.
                ForeColor = VisualManager.GetInstance().VisualData.ClrBarText;
                base.OnPaint(e);
                // The definition describes a horizontal, docked, non-customizing toolbar with
                // two-pixel borders on every side, so the visual manager frames the caption like a
                // regular bar.
                DrawBarBorderDef def = new DrawBarBorderDef(e.Graphics, ClientRectangle, this);
                def.LeftBorder = 2;
                def.RightBorder = 2;
                def.TopBorder = 2;
                def.BottomBorder = 2;
                def.IsHorizontal = true;
                def.IsDialogControl = false;
                def.IsRegularToolbarMode = true;
                def.IsFloating = false;
                def.FillAsRegularControlBar = false;
                def.IsQuickCustomizeMode = false;
                def.IgnoreCustomizeMode = false;
                def.IsCustomizeMode = false;
                def.ImageSize = new Size(16, 16);
                def.ButtonSize = new Size(22, 22);
                // The inner rectangle is the client area inset by 2 on each side; a 150x20 control
                // gives X=2, Y=2, 146x16.
                Rectangle rect = ClientRectangle;
                rect.Width -= 4;
                rect.Height -= 4;
                rect.X += 2;
                rect.Y += 2;
                def.InternalClientRect = rect;

                VisualManager.GetInstance().OnDrawBarBorder(def);
                GC.KeepAlive(this);
            }
        }

        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            // The background is filled with the same bar settings and inner rectangle as the
            // border drawn in OnPaint.
            ControlVisualDef def = new ControlVisualDef(e.Graphics, ClientRectangle, this);
            def.IsHorizontal = true;
            def.IsDialogControl = false;
            def.IsRegularToolbarMode = true;
            def.IsFloating = false;
            def.FillAsRegularControlBar = false;
            def.IsQuickCustomizeMode = false;
            def.IgnoreCustomizeMode = true;	// true, because of background color must be as the same as parent's
            def.IsCustomizeMode = false;
            def.ImageSize = new Size(16, 16);
            def.ButtonSize = new Size(22, 22);
            Rectangle rect = ClientRectangle;
            rect.Width -= 4;
            rect.Height -= 4;
            rect.X += 2;
            rect.Y += 2;
            def.InternalClientRect = rect;
            VisualManager.GetInstance().OnFillBarBackground(def);
            GC.KeepAlive(this);
        }

        protected virtual void OnPaintStandardCaption(PaintEventArgs e)
        {
            // In this mode base.OnPaint is not called, so Label's own text drawing is skipped; the
            // visual manager gets the client rectangle and the current Text.
            Rectangle rc = ClientRectangle;
            string sText = Text;
            DrawOutlookCaptionDef drawDef = new DrawOutlookCaptionDef(e.Graphics, rc, this);
            drawDef.Text = sText;
            VisualManager.GetInstance().OnDrawOutlookBarCaption(drawDef);
            GC.KeepAlive(this);
        }
        protected virtual void OnPaintSeparator(PaintEventArgs e)
        {
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removing the handler drops the notifier's reference taken in the constructor, so
                // the notifier stops calling this control after disposal.
                GlobalNotifier.GetInstance().LocaleChanged -= new LocaleChangedEventHandler(OnLocaleChanged);
            }
            base.Dispose(disposing);
        }
        protected virtual void OnLocaleChanged(object sender, LocaleChangedEventArgs e)
        {
            // allow to localize the text
            System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(new System.IO.StringReader(e.LocaleXML));
            // A null XmlResolver keeps the reader from resolving external resources named in the
            // locale XML.
            reader.XmlResolver = null;
            reader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
            reader.MoveToContent();
            // Expected shape: <root><OutlookBarCaption
            // Name="cap1"><Text>Mail</Text></OutlookBarCaption></root> sets Text to "Mail" on the
            // caption whose Name is cap1; all name comparisons are case-sensitive.
            if (0 == System.String.Compare(reader.Name, "root"))
            {
                if (reader.Read())
                {
                    bool bFound = false;
                    do
                    {
                        if (0 == System.String.Compare(reader.Name, "OutlookBarCaption"))
                        {
                            string name = reader.GetAttribute("Name");
                            if (0 == System.String.Compare(this.Name, name))
                            {
                                // With whitespace skipped, this single Read lands on the entry's
                                // first child, which must be the Text element.
                                reader.Read();
                                if (0 == System.String.Compare(reader.Name, "Text"))
                                {
                                    bFound = true;
                                    break;
                                }
                            }
                        }
                    }
                    while (reader.Read());

                    // If no matching entry is found, Text keeps its current value.
                    if (bFound)
                        this.Text = reader.ReadElementString();
                }
            }
            GC.KeepAlive(this);
        }

        #region 	private attribute
        public static int nTopBorder = 3;
		private System.ComponentModel.License m_license = null;
		#endregion

		#region private member

        private bool m_autoWidth;
        private bool m_isStandardCaption;
        private bool m_isSeparator;

        #endregion
    }

	/// <summary>
	/// The designer sizes a newly created caption to 150x20 and lets it be moved and resized from
	/// all four edges.
	/// </summary>
	public class OutlookBarCaptionDesigner : ControlDesigner
	{
		public override void InitializeNewComponent(System.Collections.IDictionary defaultValues)
		{
			base.InitializeNewComponent (defaultValues);

			OutlookBarCaption cap = Control as OutlookBarCaption;
			if (cap != null)
			{
				// Set default size
				cap.AutoSize = false;
				Size defSize = new Size(150, 20);
				cap.Size = defSize;

			}
			GC.KeepAlive(this);
		}

		public override void Initialize(IComponent iComponent)
		{
			base.Initialize(iComponent);

		}

		public override SelectionRules SelectionRules
		{
			get 
			{ 
				return 	SelectionRules.Visible
					|	SelectionRules.Moveable 
					|	SelectionRules.TopSizeable 
					|	SelectionRules.BottomSizeable  
					|	SelectionRules.LeftSizeable
					|	SelectionRules.RightSizeable;
			}
		}
	}
}
