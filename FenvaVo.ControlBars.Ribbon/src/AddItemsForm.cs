/*
 * A design-time dialog that collects text, a small and a large image, a transparent colour and
 * three collapse states, then asks the ribbon designer to add a command button built from them. On
 * load it fills the type list and creates a preview button through the designer host. The preview
 * seeds the fields, acts as the context object for the two image editors, and is destroyed when
 * the form closes. Each Add click creates a separate component of the chosen type through the
 * host, copies the field values into it and passes it to AddItemToGroup.
 */
namespace FenvaVo.ControlBars.Ribbon {
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.ComponentModel.Design;
	using FenvaVo.Design;
	using FenvaVo.Controls.BackstageView;
	using System.Drawing.Design;
	using System.ComponentModel;
	using System.Drawing;

	public class AddItemsForm : Form, IWindowsFormsEditorService, IServiceProviderEx {
		/// <summary>
		/// Creates every component this form makes, both the preview and each added item, and
		/// destroys the preview on close.
		/// </summary>
		IDesignerHost m_host;
		/// <summary>
		/// The preview button assigned in CreateNewDefaultItem; both image handlers and FormClosing
		/// use this same instance, and it is null until Load runs.
		/// </summary>
		ToolbarButton m_button;
		RibbonControlDesigner m_ribbonDesigner;

		private Label label8;
		private ComboBox comboCollapseState;
		private Label label9;
		private ComboBox comboMinCollapse;
		private Label label10;
		private ComboBox comboMaxCollapse;
		private ColorDialog colorDialog1;
		private Button btnChooseColor;
		private PictureBox picTranspColor;
		private GroupBox groupBox1;
		private GroupBox groupBox2;
		private GroupBox groupBox3;
		private Button btnClose;
		private Button button1;
		private ComboBox comboCmdTypes;
		private Label label1;
		private Label label2;
		private TextBox textBoxText;
		private TextBox textBoxMessageString;
		private Label label3;
		private TextBox textBoxToolTipText;
		private Label label4;
		private Label label5;
		private Label label6;
		private Label label7;
		private Button btnAddHiColorImage;
		private Button btnAddLargeImage;
		private PictureBox picHiColor;
		private PictureBox picLargeImage;
		private Container components;

		#region ctors

		/// <summary>
		/// The parameterless constructor leaves the host and designer null, so the Load handler and
		/// Add click need this one.
		/// </summary>
		public AddItemsForm(IDesignerHost host, RibbonControlDesigner designer) {
			m_host = host;
			m_ribbonDesigner = designer;
			InitializeComponent();
		}

		public AddItemsForm() {
			InitializeComponent();
		}

		#endregion

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the controls and wires their events. The three collapse combos get the same
		/// four items in the same order, and the index mappings in CreateNewDefaultItem and the Add
		/// click depend on that order. The Load, Add and Close handlers are also hooked up here.
		/// </summary>
		private void InitializeComponent() {
			this.comboCmdTypes = new ComboBox();
			this.label1 = new Label();
			this.label2 = new Label();
			this.textBoxText = new TextBox();
			this.textBoxMessageString = new TextBox();
			this.label3 = new Label();
			this.textBoxToolTipText = new TextBox();
			this.label4 = new Label();
			this.label5 = new Label();
			this.label6 = new Label();
			this.label7 = new Label();
			this.btnAddHiColorImage = new Button();
			this.btnAddLargeImage = new Button();
			this.picHiColor = new PictureBox();
			this.picLargeImage = new PictureBox();
			this.label8 = new Label();
			this.comboCollapseState = new ComboBox();
			this.label9 = new Label();
			this.comboMinCollapse = new ComboBox();
			this.label10 = new Label();
			this.comboMaxCollapse = new ComboBox();
			this.colorDialog1 = new ColorDialog();
			this.btnChooseColor = new Button();
			this.picTranspColor = new PictureBox();
			this.groupBox1 = new GroupBox();
			this.groupBox2 = new GroupBox();
			this.groupBox3 = new GroupBox();
			this.btnClose = new Button();
			this.button1 = new Button();
			((ISupportInitialize)(this.picHiColor)).BeginInit();
			((ISupportInitialize)(this.picLargeImage)).BeginInit();
			((ISupportInitialize)(this.picTranspColor)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// comboCmdTypes
			// 
			this.comboCmdTypes.CausesValidation = false;
			this.comboCmdTypes.FormattingEnabled = true;
			this.comboCmdTypes.Location = new Point(120, 13);
			this.comboCmdTypes.Name = "comboCmdTypes";
			this.comboCmdTypes.Size = new Size(181, 21);
			this.comboCmdTypes.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(21, 16);
			this.label1.Name = "label1";
			this.label1.Size = new Size(34, 13);
			this.label1.TabIndex = 3;
			this.label1.Text = "Type:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new Point(6, 22);
			this.label2.Name = "label2";
			this.label2.Size = new Size(31, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "Text:";
			// 
			// textBoxText
			// 
			this.textBoxText.Location = new Point(105, 19);
			this.textBoxText.Name = "textBoxText";
			this.textBoxText.Size = new Size(353, 20);
			this.textBoxText.TabIndex = 5;
			// 
			// textBoxMessageString
			// 
			this.textBoxMessageString.Location = new Point(105, 45);
			this.textBoxMessageString.Name = "textBoxMessageString";
			this.textBoxMessageString.Size = new Size(353, 20);
			this.textBoxMessageString.TabIndex = 7;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new Point(6, 48);
			this.label3.Name = "label3";
			this.label3.Size = new Size(80, 13);
			this.label3.TabIndex = 6;
			this.label3.Text = "MessageString:";
			// 
			// textBoxToolTipText
			// 
			this.textBoxToolTipText.Location = new Point(105, 71);
			this.textBoxToolTipText.Name = "textBoxToolTipText";
			this.textBoxToolTipText.Size = new Size(353, 20);
			this.textBoxToolTipText.TabIndex = 9;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new Point(6, 74);
			this.label4.Name = "label4";
			this.label4.Size = new Size(67, 13);
			this.label4.TabIndex = 8;
			this.label4.Text = "ToolTipText:";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new Point(6, 23);
			this.label5.Name = "label5";
			this.label5.Size = new Size(35, 13);
			this.label5.TabIndex = 10;
			this.label5.Text = "Small:";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new Point(6, 61);
			this.label6.Name = "label6";
			this.label6.Size = new Size(37, 13);
			this.label6.TabIndex = 11;
			this.label6.Text = "Large:";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new Point(5, 99);
			this.label7.Name = "label7";
			this.label7.Size = new Size(91, 13);
			this.label7.TabIndex = 12;
			this.label7.Text = "TransparentColor:";
			// 
			// btnAddHiColorImage
			// 
			this.btnAddHiColorImage.Location = new Point(143, 23);
			this.btnAddHiColorImage.Name = "btnAddHiColorImage";
			this.btnAddHiColorImage.Size = new Size(75, 23);
			this.btnAddHiColorImage.TabIndex = 13;
			this.btnAddHiColorImage.Text = "Browse...";
			this.btnAddHiColorImage.UseVisualStyleBackColor = true;
			this.btnAddHiColorImage.Click += new EventHandler(this.button3_Click);
			// 
			// btnAddLargeImage
			// 
			this.btnAddLargeImage.Location = new Point(143, 61);
			this.btnAddLargeImage.Name = "btnAddLargeImage";
			this.btnAddLargeImage.Size = new Size(75, 23);
			this.btnAddLargeImage.TabIndex = 14;
			this.btnAddLargeImage.Text = "Browse...";
			this.btnAddLargeImage.UseVisualStyleBackColor = true;
			this.btnAddLargeImage.Click += new EventHandler(this.btnAddLargeImage_Click);
			// 
			// picHiColor
			// 
			this.picHiColor.BorderStyle = BorderStyle.FixedSingle;
			this.picHiColor.Location = new Point(105, 23);
			this.picHiColor.Name = "picHiColor";
			this.picHiColor.Size = new Size(32, 32);
			this.picHiColor.SizeMode = PictureBoxSizeMode.CenterImage;
			this.picHiColor.TabIndex = 16;
			this.picHiColor.TabStop = false;
			// 
			// picLargeImage
			// 
			this.picLargeImage.BorderStyle = BorderStyle.FixedSingle;
			this.picLargeImage.Location = new Point(105, 61);
			this.picLargeImage.Name = "picLargeImage";
			this.picLargeImage.Size = new Size(32, 32);
			this.picLargeImage.SizeMode = PictureBoxSizeMode.CenterImage;
			this.picLargeImage.TabIndex = 17;
			this.picLargeImage.TabStop = false;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new Point(6, 37);
			this.label8.Name = "label8";
			this.label8.Size = new Size(50, 13);
			this.label8.TabIndex = 19;
			this.label8.Text = "Collapse:";
			// 
			// comboCollapseState
			// 
			this.comboCollapseState.CausesValidation = false;
			this.comboCollapseState.FormattingEnabled = true;
			this.comboCollapseState.Items.AddRange(new object[] {
				"None",
				"Small",
				"Intermediate",
				"Large"});
			this.comboCollapseState.Location = new Point(126, 34);
			this.comboCollapseState.Name = "comboCollapseState";
			this.comboCollapseState.Size = new Size(92, 21);
			this.comboCollapseState.TabIndex = 18;
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new Point(6, 64);
			this.label9.Name = "label9";
			this.label9.Size = new Size(104, 13);
			this.label9.TabIndex = 21;
			this.label9.Text = "MinAllowedCollapse:";
			// 
			// comboMinCollapse
			// 
			this.comboMinCollapse.CausesValidation = false;
			this.comboMinCollapse.FormattingEnabled = true;
			this.comboMinCollapse.Items.AddRange(new object[] {
				"None",
				"Small",
				"Intermediate",
				"Large"});
			this.comboMinCollapse.Location = new Point(126, 61);
			this.comboMinCollapse.Name = "comboMinCollapse";
			this.comboMinCollapse.Size = new Size(92, 21);
			this.comboMinCollapse.TabIndex = 20;
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new Point(6, 91);
			this.label10.Name = "label10";
			this.label10.Size = new Size(107, 13);
			this.label10.TabIndex = 23;
			this.label10.Text = "MaxAllowedCollapse:";
			// 
			// comboMaxCollapse
			// 
			this.comboMaxCollapse.CausesValidation = false;
			this.comboMaxCollapse.FormattingEnabled = true;
			this.comboMaxCollapse.Items.AddRange(new object[] {
				"None",
				"Small",
				"Intermediate",
				"Large"});
			this.comboMaxCollapse.Location = new Point(126, 88);
			this.comboMaxCollapse.Name = "comboMaxCollapse";
			this.comboMaxCollapse.Size = new Size(92, 21);
			this.comboMaxCollapse.TabIndex = 22;
			// 
			// btnChooseColor
			// 
			this.btnChooseColor.Location = new Point(142, 99);
			this.btnChooseColor.Name = "btnChooseColor";
			this.btnChooseColor.Size = new Size(75, 23);
			this.btnChooseColor.TabIndex = 24;
			this.btnChooseColor.Text = "Select...";
			this.btnChooseColor.UseVisualStyleBackColor = true;
			this.btnChooseColor.Click += new EventHandler(this.btnChooseColor_Click);
			// 
			// picTranspColor
			// 
			this.picTranspColor.BackColor = Color.Magenta;
			this.picTranspColor.BorderStyle = BorderStyle.FixedSingle;
			this.picTranspColor.Location = new Point(105, 99);
			this.picTranspColor.Name = "picTranspColor";
			this.picTranspColor.Size = new Size(32, 23);
			this.picTranspColor.TabIndex = 25;
			this.picTranspColor.TabStop = false;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.btnAddHiColorImage);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this.picTranspColor);
			this.groupBox1.Controls.Add(this.label6);
			this.groupBox1.Controls.Add(this.btnChooseColor);
			this.groupBox1.Controls.Add(this.label7);
			this.groupBox1.Controls.Add(this.btnAddLargeImage);
			this.groupBox1.Controls.Add(this.picHiColor);
			this.groupBox1.Controls.Add(this.picLargeImage);
			this.groupBox1.Location = new Point(15, 149);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(228, 133);
			this.groupBox1.TabIndex = 27;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Images";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label8);
			this.groupBox2.Controls.Add(this.comboCollapseState);
			this.groupBox2.Controls.Add(this.comboMinCollapse);
			this.groupBox2.Controls.Add(this.label10);
			this.groupBox2.Controls.Add(this.label9);
			this.groupBox2.Controls.Add(this.comboMaxCollapse);
			this.groupBox2.Location = new Point(255, 149);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new Size(228, 133);
			this.groupBox2.TabIndex = 28;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "State";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.textBoxText);
			this.groupBox3.Controls.Add(this.label2);
			this.groupBox3.Controls.Add(this.label3);
			this.groupBox3.Controls.Add(this.textBoxMessageString);
			this.groupBox3.Controls.Add(this.textBoxToolTipText);
			this.groupBox3.Controls.Add(this.label4);
			this.groupBox3.Location = new Point(15, 40);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new Size(468, 103);
			this.groupBox3.TabIndex = 29;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Text";
			// 
			// btnClose
			// 
			this.btnClose.Location = new Point(408, 306);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(75, 23);
			this.btnClose.TabIndex = 31;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new EventHandler(this.btnClose_Click);
			// 
			// button1
			// 
			this.button1.Location = new Point(327, 306);
			this.button1.Name = "button1";
			this.button1.Size = new Size(75, 23);
			this.button1.TabIndex = 30;
			this.button1.Text = "Add";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new EventHandler(this.button1_Click);
			// 
			// AddItemsForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(494, 338);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboCmdTypes);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddItemsForm";
			this.Padding = new Padding(15);
			this.ShowIcon = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Add New Item";
			this.FormClosing += new FormClosingEventHandler(this.AddItemsForm_FormClosing);
			this.Load += new EventHandler(this.AddItemsForm_Load);
			((ISupportInitialize)(this.picHiColor)).EndInit();
			((ISupportInitialize)(this.picLargeImage)).EndInit();
			((ISupportInitialize)(this.picTranspColor)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Returns this form as the editor service so that image editors opened from here can show
		/// their dialogs through ShowDialog.
		/// </summary>
		public virtual object GetServiceEx(Type serviceType) {
			if (serviceType == typeof(IWindowsFormsEditorService)) {
				return this;
			}
			return GetService(serviceType);
		}

		/// <summary>
		/// Shows the editor's dialog modally without an owner window and returns its result
		/// unchanged to the calling editor.
		/// </summary>
		public virtual DialogResult ShowDialog(Form dialog) {
			return dialog.ShowDialog();
		}
		public virtual void DropDownControl(Control control) {
			
		}

		public virtual void CloseDropDown() {
			
		}

		/// <summary>
		/// Creates a temporary button through the host to seed the text boxes and combos with its
		/// defaults; it is destroyed when the form closes.
		/// </summary>
		public void CreateNewDefaultItem() {
			ToolbarButton newbtn = m_host.CreateComponent(typeof(ToolbarButton)) as ToolbarButton;
			// Stored in m_button so the image handlers and the closing handler reach the same
			// preview instance.
			m_button = newbtn;
			textBoxToolTipText.Text = newbtn.ToolTipText;
			textBoxMessageString.Text = m_button.MessageString;
			textBoxText.Text = m_button.Text;
			// The combos list states in the order None, Small, Intermediate, Large, so the index
			// written here is the position of the button's current state.
			if (m_button.CollapseState == ToolbarButtonCollapseState.None) {
				comboCollapseState.SelectedIndex = 0;
			} else if(m_button.CollapseState == ToolbarButtonCollapseState.Small) {
				comboCollapseState.SelectedIndex = 1;
			} else if(m_button.CollapseState == ToolbarButtonCollapseState.Intermediate) {
				comboCollapseState.SelectedIndex = 2;
			} if(m_button.CollapseState == ToolbarButtonCollapseState.Large) {
				comboCollapseState.SelectedIndex = 3;
			}

			//min
			if (m_button.MinAllowedCollapseState == ToolbarButtonCollapseState.None) {
				comboMinCollapse.SelectedIndex = 0;
			} else if (m_button.MinAllowedCollapseState == ToolbarButtonCollapseState.Small) {
				comboMinCollapse.SelectedIndex = 1;
			} else if (m_button.MinAllowedCollapseState == ToolbarButtonCollapseState.Intermediate) {
				comboMinCollapse.SelectedIndex = 2;
			} if(m_button.MinAllowedCollapseState == ToolbarButtonCollapseState.Large) {
				comboMinCollapse.SelectedIndex = 3;
			}

			//max
			if (m_button.MaxAllowedCollapseState == ToolbarButtonCollapseState.None) {
				comboMaxCollapse.SelectedIndex = 0;
			} else if (m_button.MaxAllowedCollapseState == ToolbarButtonCollapseState.Small) {
				comboMaxCollapse.SelectedIndex = 1;
			} else if (m_button.MaxAllowedCollapseState == ToolbarButtonCollapseState.Intermediate) {
				comboMaxCollapse.SelectedIndex = 2;
			} if(m_button.MaxAllowedCollapseState == ToolbarButtonCollapseState.Large) {
				comboMaxCollapse.SelectedIndex = 3;
			}
		}

		/// <summary>
		/// The five names must match the exact strings compared in the Add click, or that entry
		/// maps to no type. Selecting index 0 makes ToolbarButton the default choice.
		/// </summary>
		public void FillButtonsCombo() {
			comboCmdTypes.Items.Add("ToolbarButton");
			comboCmdTypes.Items.Add("ToolbarMenuButton");
			comboCmdTypes.Items.Add("SmartComboBoxButton");
			comboCmdTypes.Items.Add("SmartEditBoxButton");
			comboCmdTypes.Items.Add("SmartFontComboBoxButton");
			comboCmdTypes.SelectedIndex = 0;
		}

		private void button3_Click(object sender, EventArgs e) {
			#region Background Image
			UITypeEditor ed = (UITypeEditor)TypeDescriptor.GetEditor(typeof(Image),
																	 typeof(UITypeEditor));
			// The context is bound to the preview button's LargeImage property descriptor, while
			// the picked image is stored as HiColorImage.
			TypeDescriptorContext context = new TypeDescriptorContext(m_button, this, TypeDescriptor.GetProperties(m_button)["LargeImage"]);
			// The editor's result is cast to Bitmap, so the editor is expected to return a Bitmap
			// or null.
			Bitmap img = (Bitmap)ed.EditValue(context, context,
								 m_button.LargeImage);
			// A null result means the editor was cancelled, so the previous image stays.
			if (img != null) {
				m_button.HiColorImage = img;
				picHiColor.Image = img;
			}

			#endregion
		}

		/// <summary>
		/// The type list must be filled before the preview item is created, and both need the
		/// designer host passed to the two-argument constructor.
		/// </summary>
		private void AddItemsForm_Load(object sender, EventArgs e) {
			FillButtonsCombo();
			CreateNewDefaultItem();
		}

		/// <summary>
		/// Builds one item from the current field values and hands it to the designer. The dialog
		/// stays open, so several items can be added in a row; each one takes whatever values the
		/// fields hold at that moment.
		/// </summary>
		private void button1_Click(object sender, EventArgs e) {
			ToolbarButton newBtn;
			Type commandType = null;
			// The chosen name maps to a type by exact match; a selection outside the five listed
			// names leaves commandType null.
			string selItem = comboCmdTypes.SelectedItem as string;
			if (string.Compare(selItem, "ToolbarButton") == 0) {
				commandType = typeof(ToolbarButton);
			} else if (string.Compare(selItem, "ToolbarMenuButton") == 0) {
				commandType = typeof(ToolbarMenuButton);
			} else if (string.Compare(selItem, "SmartComboBoxButton") == 0) {
				commandType = typeof(SmartComboBoxButton);
			} else if (string.Compare(selItem, "SmartEditBoxButton") == 0) {
				commandType = typeof(SmartEditBoxButton);
			} else if (string.Compare(selItem, "SmartFontComboBoxButton") == 0) {
				commandType = typeof(SmartFontComboBoxButton);
			}

			// A fresh component is created for each Add click, so the preview in m_button is never
			// itself added; images are taken from the picture boxes rather than from m_button.
			if (commandType == null) {
				return;
			}
			newBtn = m_host.CreateComponent(commandType) as ToolbarButton;
			// The text fields are copied exactly as typed, including empty strings.
			newBtn.Text = textBoxText.Text;
			newBtn.MessageString = textBoxMessageString.Text;
			newBtn.ToolTipText = textBoxToolTipText.Text;
			// CommandEntry is set to the same type used to create the component so the two stay in
			// step.
			newBtn.CommandEntry.CommandType = commandType;

			// Picture boxes left empty pass a null image to the new button.
			newBtn.HiColorImage = (Bitmap)picHiColor.Image;
			newBtn.LargeImage = (Bitmap)picLargeImage.Image;
			// The swatch's back colour is the stored transparent colour, and it starts as magenta.
			Color newTransparentColor = picTranspColor.BackColor;
			newBtn.TransparentColor = newTransparentColor ;
			// Combo index to state mapping must match the item order None, Small, Intermediate,
			// Large; an index of -1 leaves the default state from CreateComponent.
			if(comboCollapseState.SelectedIndex == 0) {
				newBtn.CollapseState = ToolbarButtonCollapseState.None;
			} else if(comboCollapseState.SelectedIndex == 1) {
				newBtn.CollapseState = ToolbarButtonCollapseState.Small;
			} else if(comboCollapseState.SelectedIndex == 2) {
				newBtn.CollapseState = ToolbarButtonCollapseState.Intermediate;
			} if(comboCollapseState.SelectedIndex == 3) {
				newBtn.CollapseState = ToolbarButtonCollapseState.Large;
			}

			//min
			if (comboMinCollapse.SelectedIndex == 0) {
				newBtn.MinAllowedCollapseState = ToolbarButtonCollapseState.None;
			} else if (comboMinCollapse.SelectedIndex == 1) {
				newBtn.MinAllowedCollapseState = ToolbarButtonCollapseState.Small;
			} else if (comboMinCollapse.SelectedIndex == 2) {
				newBtn.MinAllowedCollapseState = ToolbarButtonCollapseState.Intermediate;
			} if(comboMinCollapse.SelectedIndex == 3) {
				newBtn.MinAllowedCollapseState = ToolbarButtonCollapseState.Large;
			}

			//max
			if (comboMaxCollapse.SelectedIndex == 0) {
				newBtn.MaxAllowedCollapseState = ToolbarButtonCollapseState.None;
			} else if (comboMaxCollapse.SelectedIndex == 1) {
				newBtn.MaxAllowedCollapseState = ToolbarButtonCollapseState.Small;
			} else if (comboMaxCollapse.SelectedIndex == 2) {
				newBtn.MaxAllowedCollapseState = ToolbarButtonCollapseState.Intermediate;
			} if(comboMaxCollapse.SelectedIndex == 3) {
				newBtn.MaxAllowedCollapseState = ToolbarButtonCollapseState.Large;
			}

			// The new component is fully configured before the designer receives it; where it is
			// placed is decided by AddItemToGroup.
			m_ribbonDesigner.AddItemToGroup(newBtn);
		}

		private void btnClose_Click(object sender, EventArgs e) {
			Close();
		}

		private void btnChooseColor_Click(object sender, EventArgs e) {
			// Cancelling the colour dialog leaves the swatch unchanged, and so also the colour
			// that the next Add click uses.
			if (colorDialog1.ShowDialog(this) == DialogResult.OK) {
				Color newTransparentColor = colorDialog1.Color;
				picTranspColor.BackColor = newTransparentColor;
			}
		}

		/// <summary>
		/// Follows the same flow as the small-image handler, but stores the chosen image as the
		/// preview's LargeImage and shows it in picLargeImage. A null result keeps the previous
		/// image.
		/// </summary>
		private void btnAddLargeImage_Click(object sender, EventArgs e) {
			#region Background Image
			UITypeEditor ed = (UITypeEditor)TypeDescriptor.GetEditor(typeof(Image),
																	 typeof(UITypeEditor));
			TypeDescriptorContext context = new TypeDescriptorContext(m_button, this, TypeDescriptor.GetProperties(m_button)["LargeImage"]);
			Bitmap img = (Bitmap)ed.EditValue(context, context,
								 m_button.LargeImage);
			if (img != null) {
				m_button.LargeImage = img;
				picLargeImage.Image = img;
			}

			#endregion
		}

		/// <summary>
		/// The preview button from CreateNewDefaultItem exists only to back the image editors;
		/// destroying it here keeps it out of the designer host, and only buttons created by the
		/// Add click survive the dialog.
		/// </summary>
		private void AddItemsForm_FormClosing(object sender, FormClosingEventArgs e) {
			ToolbarButton button = m_button;
			// The null check covers a close that happens before CreateNewDefaultItem has assigned
			// the preview.
			if (button != null) {
				m_host.DestroyComponent(button);
			}
		}
	}
}
