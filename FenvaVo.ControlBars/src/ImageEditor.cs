/*
 * Provides a fixed-size dialog for editing a bitmap. The work is done by an editing area, a
 * 20-colour palette and a nine-button tool bar, which OnLoad places inside designer-made panels.
 * Tool clicks go through OnExecuteCommand. Drawing tools go to CurrentTool, which keeps
 * m_currentTool, the checked button and the editing-area cursor in step. Copy, paste and clear are
 * passed straight to the editing area. While the form lives, an Application.Idle handler enables
 * or disables the paste button, and Dispose removes that handler and the command handler before
 * releasing the child controls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Globalization;
using System.Threading;
using System.Resources;

using FenvaVo.Shared;
using FenvaVo.Shared.Win32;
using FenvaVo.Shared.Localization;
using FenvaVo.Visualization;
using FenvaVo.Controls.Shared;

namespace FenvaVo.ControlBars
{
	public partial class ImageEditor : System.Windows.Forms.Form
	{
		/// <summary>
		/// Holds no bitmap of its own; reads and writes go straight to the editing area, so callers
		/// see its live bitmap.
		/// </summary>
		public Bitmap EditedImage
		{
			get
			{
			    Bitmap _Result;
				_Result = this.m_imageEditorArea.EditedImage;
				return _Result;
			}
			set
			{
				this.m_imageEditorArea.EditedImage = value;
			}
		}

		/// <summary>
		/// Forwards to the colour palette, so the value is whatever swatch the palette reports as
		/// selected.
		/// </summary>
		public Color SelectedColor
		{
			get
			{
			    Color _Result;
				_Result = this.m_colorBar.SelectedColor;
				return _Result;
			}
			set
			{
				this.m_colorBar.SelectedColor = value;
			}
		}

		public ImageEditMode CurrentTool
		{
			get
			{
				return this.m_currentTool;
			}
			// Does nothing when the value equals the current tool. Otherwise it unchecks the old
			// button before storing the new mode, then checks the new button and swaps the cursor,
			// so at most one tool button stays checked.
			set
			{
			    ImageEditMode prevMode;
   				prevMode = this.m_currentTool;
   				if (value != prevMode)
   				{
   					this.SetCurrentTool(prevMode, false);
   					this.m_currentTool = value;
   					this.SetCurrentTool(value, true);
   					this.SetImageAreaCursor(this.m_currentTool);
   				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
   			// base.OnLoad raises the Load event, so ImageEditor_Load sets the localized captions
   			// before the rest of this method runs.
   			base.OnLoad(e);
   
   			// Close current popup menu ...
   			if (Toolbar.CurrentPopupMenu != null)
   				Toolbar.CurrentPopupMenu.CloseChain(null, false);
   
   			// Resetting to ModeUndefined means the later CurrentTool = ModePen assignment differs
   			// from the stored value. That makes the setter check the pen button and set its
   			// cursor; unchecking ModeUndefined is ignored by SetCurrentTool.
   			this.m_currentTool = ImageEditMode.ModeUndefined;
   			m_imageEditorArea.Parent = m_panelPicture;
   			m_imageEditorArea.Dock = DockStyle.Fill;
   			m_imageEditorArea.Visible = true;
   
   			this.m_colorBar.Parent = m_panelColor;
   			// Five columns for the twenty fixed swatches added below gives a grid of four rows.
   			this.m_colorBar.Columns = 5;
   			this.m_colorBar.Dock = DockStyle.Fill;
   			this.m_colorBar.PreferredObjectSize = GlobalVisualSettings.Scale(new Size(18, 18));
   			this.m_colorBar.AutoSize = true;
   			this.m_colorBar.HighlightMode = CommandPanelHighlightMode.Color;
   
   			this.m_colorBar.ItemCollection.Add(new ColorObject(Color.FromArgb(0, 0, 0), ColorObjectStyle.Fixed));
   			this.m_colorBar.ItemCollection.Add(new ColorObject(Color.FromArgb(128, 0, 0), ColorObjectStyle.Fixed));
   			this.m_colorBar.ItemCollection.Add(new ColorObject(Color.FromArgb(0, 128, 0), ColorObjectStyle.Fixed));
   			this.m_colorBar.ItemCollection.Add(new ColorObject(Color.FromArgb(128, 128, 0), ColorObjectStyle.Fixed));
   			this.m_colorBar.ItemCollection.Add(new ColorObject(Color.FromArgb(0, 0, 128), ColorObjectStyle.Fixed));
   			this.m_colorBar.ItemCollection.Add(new ColorObject(Color.FromArgb(128, 0, 128), ColorObjectStyle.Fixed));
   			this.m_colorBar.ItemCollection.Add(new ColorObject(Color.FromArgb(0, 128, 128), ColorObjectStyle.Fixed));
   			this.m_colorBar.ItemCollection.Add(new ColorObject(Color.FromArgb(192, 192, 192), ColorObjectStyle.Fixed));
   			this.m_colorBar.ItemCollection.Add(new ColorObject(Color.FromArgb(192, 220, 192), ColorObjectStyle.Fixed));
   			this.m_colorBar.ItemCollection.Add(new ColorObject(Color.FromArgb(166, 202, 240), ColorObjectStyle.Fixed));
   			this.m_colorBar.ItemCollection.Add(new ColorObject(Color.FromArgb(255, 251, 240), ColorObjectStyle.Fixed));
   			this.m_colorBar.ItemCollection.Add(new ColorObject(Color.FromArgb(160, 160, 164), ColorObjectStyle.Fixed));
   			this.m_colorBar.ItemCollection.Add(new ColorObject(Color.FromArgb(128, 128, 128), ColorObjectStyle.Fixed));
   			this.m_colorBar.ItemCollection.Add(new ColorObject(Color.FromArgb(255, 0, 0), ColorObjectStyle.Fixed));
   			this.m_colorBar.ItemCollection.Add(new ColorObject(Color.FromArgb(0, 255, 0), ColorObjectStyle.Fixed));
   			this.m_colorBar.ItemCollection.Add(new ColorObject(Color.FromArgb(255, 255, 0), ColorObjectStyle.Fixed));
   			this.m_colorBar.ItemCollection.Add(new ColorObject(Color.FromArgb(0, 0, 255), ColorObjectStyle.Fixed));
   			this.m_colorBar.ItemCollection.Add(new ColorObject(Color.FromArgb(255, 0, 255), ColorObjectStyle.Fixed));
   			this.m_colorBar.ItemCollection.Add(new ColorObject(Color.FromArgb(0, 255, 255), ColorObjectStyle.Fixed));
   			this.m_colorBar.ItemCollection.Add(new ColorObject(Color.FromArgb(255, 255, 255), ColorObjectStyle.Fixed));
   			this.m_colorBar.IsDialogControl = true;
   			this.m_colorBar.Padding = new Padding(4, 4, 0, 0);
   			this.m_colorBar.ObjectAreaPadding = new Padding(6, 4, 0, 0);
   			// Margin is a struct, so it is copied, changed and assigned back; changing
   			// this.m_colorBar.Margin.Left directly would not compile.
   			Padding colorBarMargin = this.m_colorBar.Margin;
   			colorBarMargin.Left = 4;
   			colorBarMargin.Top = 4;
   			colorBarMargin.Right = 4;
   			this.m_colorBar.Margin = colorBarMargin;
   			this.m_colorBar.EnableOtherButton = true;
   			this.m_colorBar.AdjustLayout();
   
   			// AddStrip splits the resource bitmap into 16-pixel-wide cells, so a strip 144 pixels
   			// wide yields the nine tool images indexed 0 to 8.
   			this.m_ImageEditorToolsImages.ImageSize = new Size(16, 15);
   			Assembly assem = Assembly.GetExecutingAssembly();
   			if (assem != null)
   			{
   				System.Resources.ResourceManager toolImageResMgr = new ResourceManager("FenvaVoControlBars.Images", assem);
   				Bitmap toolImage = (toolImageResMgr.GetObject("palette-pro32") as Bitmap);
   				if (toolImage != null)
   				{
   					// Pixels of exactly RGB 192,192,192 in the strip become transparent in every
   					// cut image.
   					toolImage.MakeTransparent(Color.FromArgb(192, 192, 192));
   					this.m_ImageEditorToolsImages.Images.AddStrip(toolImage);
   				}
   			}
   
   			this.m_ToolsToolBar.Parent = this;
   			this.m_ToolsToolBar.Columns = 3;
   			this.m_ToolsToolBar.VisualStyle = VisualStyle.Office;
   			// Button IDs run 0 to 8 and are cast to ImageEditMode elsewhere, so the loop index
   			// doubles as the tool's enum value.
   			for (int imageEditorTool = 0; imageEditorTool < 9; imageEditorTool++)
   			{
   				ToolbarButton toolbarButton = new ToolbarButton();
   
   				toolbarButton.HashedCommand = false;
   				toolbarButton.ID = imageEditorTool;
   				toolbarButton.CustomImage = this.m_ImageEditorToolsImages.Images[imageEditorTool];
   				toolbarButton.IsDialogControl = true;
   				this.m_ToolsToolBar.ItemCollection.Add(toolbarButton);
   				this.SetToolText(toolbarButton);
   
   				// The separator is inserted into ItemCollection right after the ModeEllipse
   				// button. Buttons up to that one keep an index equal to their ID, while later ones
   				// sit one position higher. OnIdle therefore looks up the paste button by ID with
   				// ObjectFromID.
   				if (imageEditorTool == (int)ImageEditMode.ModeEllipse)
   				{
   					toolbarButton = new ToolbarButton();
   					toolbarButton.IsSeparator = true;
   					toolbarButton.IsHorizontal = true;
   					toolbarButton.IsDialogControl = true;
   					this.m_ToolsToolBar.ItemCollection.Add(toolbarButton);
   				}
   			}
   			this.m_ToolsToolBar.ExecuteCommand += new ExecuteCommandEventHandler(this.OnExecuteCommand);
   			Rectangle panelClientRect;
   			Rectangle toolbarClientRect;
   			panelClientRect = this.m_panelTools.ClientRectangle;
   			this.m_ToolsToolBar.ObjectAreaPadding = new Padding(20, 14, 14, 15);
   			this.m_ToolsToolBar.Parent = m_panelTools;
   			this.m_ToolsToolBar.Location = panelClientRect.Location;
   			this.m_ToolsToolBar.Size = panelClientRect.Size;
   			m_panelTools.Visible = true;
   			// AdjustLayout sizes the toolbar to its buttons, so its client rectangle is read again
   			// only after this call.
   			this.m_ToolsToolBar.AdjustLayout();
   			panelClientRect = this.m_panelTools.ClientRectangle;
   			toolbarClientRect = this.m_ToolsToolBar.ClientRectangle;
   			Point dlgLocation;
   			dlgLocation = new Point();
   			// Centres the toolbar in the panel. For example, a panel client width of 105 and a
   			// toolbar width of 81 give X = (105 - 81) / 2 = 12. If the toolbar is wider than the
   			// panel, the offset is negative.
   			dlgLocation.X = (panelClientRect.Width - toolbarClientRect.Width) / 2;
     			dlgLocation.Y = (panelClientRect.Height - toolbarClientRect.Height) / 2;
   			this.m_ToolsToolBar.Location = dlgLocation;
   			this.m_ToolsToolBar.Visible = true;
   			// Application.Idle is a static event, so this subscription keeps the form reachable
   			// until Dispose removes it.
   			Application.Idle += new EventHandler(this.OnIdle);
   			if (assem != null)
   			{
   				System.Resources.ResourceManager imageCursorResMgr = new ResourceManager("FenvaVoControlBars.Cursors", assem);
   				// Each cursor stays null if the resource is missing or is not a Cursor, and
   				// SetImageAreaCursor assigns it as is.
   				this.m_penCursor = (imageCursorResMgr.GetObject("pen-pro.cur") as System.Windows.Forms.Cursor);
   				this.m_fillCursor = (imageCursorResMgr.GetObject("fill-pro.cur") as System.Windows.Forms.Cursor);
   				this.m_colorCursor = (imageCursorResMgr.GetObject("color-pro.cur") as System.Windows.Forms.Cursor);
   				this.m_lineCursor = (imageCursorResMgr.GetObject("line-pro.cur") as System.Windows.Forms.Cursor);
   				this.m_rectCursor = (imageCursorResMgr.GetObject("rect-pro.cur") as System.Windows.Forms.Cursor);
   				this.m_ellipseCursor = (imageCursorResMgr.GetObject("ellipse-pro.cur") as System.Windows.Forms.Cursor);
   			}
   			this.CurrentTool = ImageEditMode.ModePen;
   			this.SelectedColor = Color.FromArgb(0, 0, 0);
   			// Runs after CurrentTool and SelectedColor are set, so the preview reflects the
   			// initial bitmap.
   			this.UpdatePreviewImage();
   			this.Focus();
		}

		public void UpdatePreviewImage()
		{
		    System.Drawing.Graphics g;
			// Paints directly on the preview panel's surface, so the picture is not kept when the
			// panel repaints itself and must be redrawn by calling this method again.
			g = this.m_pictureBoxPreview.CreateGraphics();
			if (this.m_imageEditorArea.EditedImage != null)
			{
				System.Drawing.SolidBrush bkBrush;
				System.Drawing.Rectangle controlRect;
				System.Drawing.Rectangle imageRect;
				bkBrush = new System.Drawing.SolidBrush(this.m_pictureBoxPreview.BackColor);
				try 
				{
					// The fill uses the form's client rectangle, but the graphics come from the
					// preview panel and are clipped to it, so the whole panel gets its back
					// colour.
					controlRect = this.ClientRectangle;
					imageRect = this.m_pictureBoxPreview.ClientRectangle;
					g.FillRectangle(bkBrush, controlRect);
					// Shrinks the target by 2 pixels on each side: the 44x46 designer panel gets a
					// 40x42 image, stretched to fit whatever the bitmap size.
					imageRect.Inflate(-2, -2);
					g.DrawImage(this.m_imageEditorArea.EditedImage, imageRect);
				}
				finally
				{
					bkBrush.Dispose();
				}
			}
			// The graphics object is disposed on both paths, including when there is no bitmap and
			// nothing was drawn.
			if (g != null)
				g.Dispose();
		}

		public void SetCurrentTool(ImageEditMode mode, bool set)
		{
			// Returns early when the toolbar has no items yet, which is the case before OnLoad
			// fills it.
			if (this.m_ToolsToolBar.ItemCollection.Count == 0)
				return;
			if (mode != ImageEditMode.ModeUndefined)
			{
				// Indexes ItemCollection by the mode's numeric value, which matches the button's
				// ID only for modes up to ModeEllipse, the ones placed before the separator.
				ToolbarButton pButton = (this.m_ToolsToolBar.ItemCollection[(int)mode] as ToolbarButton);
				if (pButton != null)
					pButton.Checked = set;
			}
			return;
		}

		public void SetImageAreaCursor(ImageEditMode mode)
		{
			switch (mode)
			{
				case ImageEditMode.ModePen:
					this.m_imageEditorArea.Cursor = this.m_penCursor;
					break;
				case ImageEditMode.ModeFill:
					this.m_imageEditorArea.Cursor = this.m_fillCursor;
					break;
				case ImageEditMode.ModePick:
					this.m_imageEditorArea.Cursor = this.m_colorCursor;
					break;
				case ImageEditMode.ModeLine:
					this.m_imageEditorArea.Cursor = this.m_lineCursor;
					break;
				case ImageEditMode.ModeSquare:
					this.m_imageEditorArea.Cursor = this.m_rectCursor;
					break;
				case ImageEditMode.ModeEllipse:
					this.m_imageEditorArea.Cursor = this.m_ellipseCursor;
					break;
				// Copy, paste, clear, ModeUndefined and any other value fall back to the standard
				// arrow.
				default:
					this.m_imageEditorArea.Cursor = System.Windows.Forms.Cursors.Arrow;
					break;
			}
			return;
		}

		/// <summary>
		/// Virtual so a derived dialog can supply other captions. IDs with no case leave the
		/// button's text untouched.
		/// </summary>
		public virtual void SetToolText(ToolbarButton button)
		{
			switch ((ImageEditMode)button.ID)
			{
				case ImageEditMode.ModePen:
				  button.Text = "Pencil";
	              button.ToolTipText = "Pencil Tool";
				  break;
			  case ImageEditMode.ModeFill:
				  button.Text = "Fill";
			      button.ToolTipText = "Fill Tool";
				  break;
			  case ImageEditMode.ModePick:
				  button.Text = "Select Color";
				  button.ToolTipText = "Select Color Tool";
				  break;
			  case ImageEditMode.ModeLine:
				  button.Text = "Line";
				  button.ToolTipText = "Line Tool";
				  break;
			  case ImageEditMode.ModeSquare:
				  button.Text = "Rectangle";
				  button.ToolTipText = "Rectangle Tool";
				  break;
			  case ImageEditMode.ModeEllipse:
				  button.Text = "Ellipse";
				  button.ToolTipText = "Ellipse Tool";
				  break;
			  case ImageEditMode.ModeCopy:
				  button.Text = "Copy" ;
	              button.ToolTipText = "Copy Tool";
				  break;
			  case ImageEditMode.ModePaste:
				  button.Text = "Paste";
				  button.ToolTipText = "Paste Tool"; 
				  break;
			  case ImageEditMode.ModeClear:
				  button.Text = "Clear";
				  button.ToolTipText = "Clear Tool";
				  break;
			}
			return;
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// Runs on both showing and hiding. Reading Handle creates the window handle if it does
			// not exist yet, and the guard keeps that from happening while the form is being torn
			// down.
			if (!this.IsDisposed && !this.Disposing)
			{
				// Sends a non-client left-button-down message to the form itself with wParam 2 and
				// lParam 0.
				Win32API.SendMessage(this.Handle, WM_NCLBUTTONDOWN, 2, 0);
			}
			return;
		}

		private void OnExecuteCommand(object sender, ExecuteCommandEventArgs e)
		{
			ImageEditMode imageEditMode = (ImageEditMode)e.CommandID;
			// Compares numeric values, so every command ID at or below ModeEllipse is treated as a
			// drawing tool and becomes the current tool; later IDs are one-shot actions that leave
			// the current tool unchanged.
			if ((int)imageEditMode <= (int)ImageEditMode.ModeEllipse)
			{
				this.CurrentTool = imageEditMode;
				return;
			}
			switch (imageEditMode)
			{
				case ImageEditMode.ModeCopy:
					{
						this.m_imageEditorArea.CopyImage();
						break;
					}
				case ImageEditMode.ModePaste:
					{
						this.m_imageEditorArea.PasteImage();
						break;
					}
			}
			// Any ID that is not copy, paste or clear falls through the switch and this test and
			// is ignored.
			if (imageEditMode == ImageEditMode.ModeClear)
			{
				this.m_imageEditorArea.ClearImage();
			}
		}

        private void OnIdle(object sender, EventArgs e)
		{
		    ToolbarButton pButtonPaste;
			// Runs on every idle pass of the message loop, so the paste button follows clipboard
			// contents without any clipboard-change notification.
			pButtonPaste = (this.m_ToolsToolBar.ObjectFromID((int)ImageEditMode.ModePaste) as ToolbarButton);
			if (pButtonPaste != null)
			{
				// Only the plain bitmap clipboard format counts; other image formats leave paste
				// disabled.
				pButtonPaste.Enabled = Win32API.IsClipboardFormatAvailable((int)ClipboardFormats.CF_BITMAP) != 0;
			}
		}

		private void ImageEditor_Shown(object sender, EventArgs e)
		{
		    
		}

		private void ImageEditor_Load(object sender, EventArgs e)
		{
			CultureInfo culture;
			// Uses the thread's CurrentCulture, not CurrentUICulture, to pick the strings.
			culture = Thread.CurrentThread.CurrentCulture;
			this.Text = LocalizeManager.GetResourceFormString("ID_CTRLBARS_IMAGEDIT_CAPTION"
  			                                                 ,culture);
			this.buttonCancel.Text = LocalizeManager.GetResourceFormString("ID_CTRLBARS_IMAGEDIT_CANCEL_BTN"
  			                                                              ,culture);
			this.label2.Text = LocalizeManager.GetResourceFormString("ID_CTRLBARS_IMAGEDIT_COLORS_TXT"
  			                                                        ,culture);
			this.buttonOK.Text = LocalizeManager.GetResourceFormString("ID_CTRLBARS_IMAGEDIT_OK_BTN"
  			                                                          ,culture);
			this.label1.Text = LocalizeManager.GetResourceFormString("ID_CTRLBARS_IMAGEDIT_PIC_TXT"
  			                                                        ,culture);
			this.label3.Text = LocalizeManager.GetResourceFormString("ID_CTRLBARS_IMAGEDIT_TOOLS_TXT"
  			                                                        ,culture);
			this.groupBox1.Text = LocalizeManager.GetResourceFormString("ID_CTRLBARS_IMAGEDIT_PREVIEW_TXT"
  			                                                           ,culture);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_panelPicture = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.m_panelColor = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.m_panelTools = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.m_pictureBoxPreview = new System.Windows.Forms.Panel();
			this.label4 = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_panelPicture
			// 
			this.m_panelPicture.Location = new System.Drawing.Point(16, 32);
			this.m_panelPicture.Name = "m_panelPicture";
			this.m_panelPicture.Size = new System.Drawing.Size(168, 176);
			this.m_panelPicture.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(15, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(43, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Picture:";
			// 
			// m_panelColor
			// 
			this.m_panelColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_panelColor.Location = new System.Drawing.Point(191, 32);
			this.m_panelColor.Name = "m_panelColor";
			this.m_panelColor.Size = new System.Drawing.Size(109, 113);
			this.m_panelColor.TabIndex = 2;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(190, 9);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(39, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "Colors:";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(190, 148);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(36, 13);
			this.label3.TabIndex = 4;
			this.label3.Text = "Tools:";
			// 
			// m_panelTools
			// 
			this.m_panelTools.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_panelTools.Location = new System.Drawing.Point(191, 164);
			this.m_panelTools.Name = "m_panelTools";
			this.m_panelTools.Size = new System.Drawing.Size(109, 103);
			this.m_panelTools.TabIndex = 5;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.m_pictureBoxPreview);
			this.groupBox1.Location = new System.Drawing.Point(16, 214);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(60, 71);
			this.groupBox1.TabIndex = 6;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Preview";
			// 
			// m_pictureBoxPreview
			// 
			this.m_pictureBoxPreview.Location = new System.Drawing.Point(8, 19);
			this.m_pictureBoxPreview.Name = "m_pictureBoxPreview";
			this.m_pictureBoxPreview.Size = new System.Drawing.Size(44, 46);
			this.m_pictureBoxPreview.TabIndex = 0;
			// 
			// label4
			// 
			this.label4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label4.Location = new System.Drawing.Point(16, 290);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(283, 3);
			this.label4.TabIndex = 7;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(225, 297);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 8;
			this.buttonCancel.Text = "Cancel";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(144, 297);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 9;
			this.buttonOK.Text = "OK";
			// 
			// ImageEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(312, 332);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.m_panelTools);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.m_panelColor);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_panelPicture);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ImageEditor";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "ImageEditor";
			this.Shown += new System.EventHandler(this.ImageEditor_Shown);
			this.Load += new System.EventHandler(this.ImageEditor_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Windows Form Designer generated code

   		/// <summary>
   		/// Detaches both handlers first so no idle or command callback reaches a half-disposed
   		/// form. The nested try/finally blocks ensure an exception from one Dispose still lets the
   		/// base form, image list, palette, toolbar and editing area each be disposed, in that
   		/// order.
   		/// </summary>
   		protected override void Dispose(bool disposing)
   		{
   			if (disposing)
   			{
   				try
   				{
   					this.m_ToolsToolBar.ExecuteCommand -= new ExecuteCommandEventHandler(this.OnExecuteCommand);
   					Application.Idle -= new EventHandler(this.OnIdle);
   				}
   				finally
   				{
   					try
   					{
   						base.Dispose(true);
   					}
   					finally
   					{
   						try
   						{
   							this.m_ImageEditorToolsImages.Dispose();
   						}
   						finally
   						{
   							try
   							{
   								this.m_colorBar.Dispose();
   							}
   							finally
   							{
   								try
   								{
   									this.m_ToolsToolBar.Dispose();
   								}
   								finally
   								{
   									this.m_imageEditorArea.Dispose();
   								}
   							}
   						}
   					}
   				}
   			}
   			else
   			{
   				// On the finalizer path only the base is called; the managed children are not
   				// touched.
   				base.Dispose(false);
   			}
   		}

		#endregion

		#region 프로젝트에서 추가된 코드입니다. - FenvaVoControlBars

			#region 내부 멤버 정의입니다.

			/// <summary>
			/// Message ID sent to the form's own handle by OnVisibleChanged.
			/// </summary>
			private const int WM_NCLBUTTONDOWN = 0xA1;

			/// <summary>
			/// Owns the bitmap returned by EditedImage and performs copy, paste and clear; it is
			/// disposed last in Dispose.
			/// </summary>
			private readonly ImageEditorArea m_imageEditorArea;
			/// <summary>
			/// Only the CurrentTool setter and OnLoad write this field, so it always matches the
			/// one checked tool button once loading is done.
			/// </summary>
			private ImageEditMode m_currentTool;
			/// <summary>
			/// Hosts the nine tool buttons and one separator, and raises ExecuteCommand with the
			/// button ID.
			/// </summary>
			private readonly ToolsPanel m_ToolsToolBar;
			private readonly FenvaVo.Controls.Shared.ColorPanel m_colorBar;
			/// <summary>
			/// Holds the tool images cut from the resource strip; the button at ID n gets image n.
			/// </summary>
			private readonly ImageList m_ImageEditorToolsImages;
			/// <summary>
			/// These six cursors are loaded once in OnLoad and chosen by SetImageAreaCursor per
			/// drawing mode; any left null are assigned as null.
			/// </summary>
			private System.Windows.Forms.Cursor m_penCursor;
			private System.Windows.Forms.Cursor m_fillCursor;
			private System.Windows.Forms.Cursor m_colorCursor;
			private System.Windows.Forms.Cursor m_lineCursor;
			private System.Windows.Forms.Cursor m_rectCursor;
			private System.Windows.Forms.Cursor m_ellipseCursor;
		    private System.Windows.Forms.Panel m_panelPicture;
		    
			#endregion

		#endregion

  	    private System.Windows.Forms.Label label1;
  	    private System.Windows.Forms.Panel m_panelColor;
  	    private System.Windows.Forms.Label label2;
  	    private System.Windows.Forms.Label label3;
  	    private System.Windows.Forms.Panel m_panelTools;
  	    private System.Windows.Forms.GroupBox groupBox1;
  	    /// <summary>
  	    /// A plain Panel, not a PictureBox, so the preview exists only as what UpdatePreviewImage
  	    /// paints on it.
  	    /// </summary>
  	    private System.Windows.Forms.Panel m_pictureBoxPreview;
  	    /// <summary>
  	    /// Sized 283x3 with a Fixed3D border, so it appears as a horizontal rule above the OK and
  	    /// Cancel buttons.
  	    /// </summary>
  	    private System.Windows.Forms.Label label4;
  	    private System.Windows.Forms.Button buttonCancel;
  	    private System.Windows.Forms.Button buttonOK;
  	    private System.ComponentModel.Container components;
	}
}
