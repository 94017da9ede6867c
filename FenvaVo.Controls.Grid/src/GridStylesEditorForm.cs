/*
 * Builds a modal editor for a grid's visual style, with a property grid on top of two sample grids
 * that show the style being edited. The form load handler copies the target grid's style into the
 * first preview grid. The second preview grid shares that same style object, and the property grid
 * edits it directly. The buttons then save the style to a SOAP XML file, load it back through a
 * type-restricting binder, replace it with a fresh style, restore the style captured at load, or
 * copy it back onto the target grid. The second grid is filled once with mail-like sample rows,
 * grouping and an alternate row style, so the edited style can be seen on a populated, grouped
 * grid.
 */
using System;
using System.ComponentModel.Design;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Soap;

namespace FenvaVo.Controls.Grid
{
	public class GridStylesEditorForm : System.Windows.Forms.Form
	{
		#region Designer members

        /// <summary>
        /// Designer host passed by the two-argument constructor; it is stored but not read by the
        /// code here.
        /// </summary>
        protected IDesignerHost m_host;

        private System.Windows.Forms.PropertyGrid propGrid;
        private GridControl gridControl1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnSaveStyle;
        private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnLoad;
		private System.Windows.Forms.Button btnApplyGrid;
		private System.Windows.Forms.Button btnReset;
		private System.Windows.Forms.SplitContainer splitContainer1;
        private GridControl gridControl2;
    
		protected GridCellVisualStyle visualStyleRight;
		protected GridCellVisualStyle visualStyleWrap;

        /// <summary>
        /// Receives one string per sample row from AddNewRow; created in the load handler before
        /// FillReportGrid runs.
        /// </summary>
        protected ArrayList m_descripstions;
		private System.Windows.Forms.Button btnRestToOrign;
		/// <summary>
		/// Grid whose style is edited. It is touched only when the form loads and when the style is
		/// applied, and only the two-argument constructor sets it, so the load handler needs that
		/// constructor.
		/// </summary>
		protected GridControl m_gridControl;
        /// <summary>
        /// Copy of the target grid's style taken at load; "Reset" clones it again each time, so the
        /// snapshot itself is never edited.
        /// </summary>
        protected GridVisualStyleDef m_orgGridStyle;
		/// <summary>
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.Container components = null;

		public GridStylesEditorForm(GridControl grid, IDesignerHost host)
		{
			// The flag stays false if InitializeComponent throws, and the finally block then
			// disposes the partly built form before the exception leaves the constructor.
			bool result = false;
			try
			{
				m_gridControl = grid;
				m_host = host;
                InitializeComponent();
                result = true;
			}
			finally
			{
				if (!result)
				{
					base.Dispose(true);
				}
			}
		}

		public GridStylesEditorForm()
		{
			bool result = false;
			try
			{
                InitializeComponent();
                result = true;
			}
			finally
			{
				if (!result)
				{
					base.Dispose(true);
				}
			}
		}

		#endregion

		/// <summary>
		/// Disposes the container only on an explicit dispose; when called from a finalizer
		/// (disposing false) it goes straight to the base class.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					if (components != null)
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
		
		void InitializeComponent()
        {
            this.propGrid = new System.Windows.Forms.PropertyGrid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnApplyGrid = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.btnLoad = new System.Windows.Forms.Button();
            this.btnSaveStyle = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.gridControl1 = new FenvaVo.Controls.Grid.GridControl();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.gridControl2 = new FenvaVo.Controls.Grid.GridControl();
            this.btnRestToOrign = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl2)).BeginInit();
            this.SuspendLayout();
            // 
            // propGrid
            // 
            this.propGrid.CommandsVisibleIfAvailable = false;
            this.propGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propGrid.Location = new System.Drawing.Point(15, 288);
            this.propGrid.Name = "propGrid";
            this.propGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propGrid.Size = new System.Drawing.Size(800, 367);
            this.propGrid.TabIndex = 0;
            this.propGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propGrid_PropertyValueChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnRestToOrign);
            this.panel1.Controls.Add(this.btnApplyGrid);
            this.panel1.Controls.Add(this.btnReset);
            this.panel1.Controls.Add(this.btnLoad);
            this.panel1.Controls.Add(this.btnSaveStyle);
            this.panel1.Controls.Add(this.btnClose);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(15, 655);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(800, 36);
            this.panel1.TabIndex = 2;
            // 
            // btnApplyGrid
            // 
            this.btnApplyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApplyGrid.Location = new System.Drawing.Point(562, 12);
            this.btnApplyGrid.Name = "btnApplyGrid";
            this.btnApplyGrid.Size = new System.Drawing.Size(109, 24);
            this.btnApplyGrid.TabIndex = 4;
            this.btnApplyGrid.Text = "Apply Style To Grid";
            this.btnApplyGrid.UseVisualStyleBackColor = true;
            this.btnApplyGrid.Click += new System.EventHandler(this.btnApplyGrid_Click);
            // 
            // btnReset
            // 
            this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnReset.Location = new System.Drawing.Point(0, 12);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(109, 24);
            this.btnReset.TabIndex = 3;
            this.btnReset.Text = "New Style";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnLoad
            // 
            this.btnLoad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLoad.Location = new System.Drawing.Point(309, 12);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(109, 24);
            this.btnLoad.TabIndex = 2;
            this.btnLoad.Text = "Load Style";
            this.btnLoad.UseVisualStyleBackColor = true;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // btnSaveStyle
            // 
            this.btnSaveStyle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSaveStyle.Location = new System.Drawing.Point(437, 12);
            this.btnSaveStyle.Name = "btnSaveStyle";
            this.btnSaveStyle.Size = new System.Drawing.Size(109, 24);
            this.btnSaveStyle.TabIndex = 1;
            this.btnSaveStyle.Text = "Save Style To File";
            this.btnSaveStyle.UseVisualStyleBackColor = true;
            this.btnSaveStyle.Click += new System.EventHandler(this.btnSaveStyle_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(691, 12);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(109, 24);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // gridControl1
            // 
            this.gridControl1.AllowDrop = true;
            this.gridControl1.AllowUserToAddRows = false;
            this.gridControl1.AlphaSelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(194)))), ((int)(((byte)(202)))), ((int)(((byte)(228)))));
            this.gridControl1.AutoSizeColumnMode = FenvaVo.Controls.Grid.GridAutoSizeColumnMode.None;
            this.gridControl1.BeginEditType = FenvaVo.Controls.Grid.BeginEditType.FirstClickOnActive;
            this.gridControl1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(178)))), ((int)(((byte)(208)))), ((int)(((byte)(246)))));
            this.gridControl1.CustomCursors = FenvaVo.Controls.Grid.CustomCursorType.SelectRow;
            this.gridControl1.DefaultGroupBoxText = "Drag a column header here to group by that column";
            this.gridControl1.DeleteHandlerType = FenvaVo.Controls.Grid.DeleteKeyHandlerType.BeginEdit;
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.EnterHandlerType = FenvaVo.Controls.Grid.EnterKeyHandlerType.MoveSelectionDown;
            this.gridControl1.FocusedItemAppearance = FenvaVo.Controls.Grid.GridFocusedItemAppearance.Standard;
            this.gridControl1.GridAreaBkColor = System.Drawing.SystemColors.Window;
            this.gridControl1.InactiveSelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(223)))));
            this.gridControl1.InitialNumberOfColumns = 10;
            this.gridControl1.InitialNumberOfRows = 10;
            this.gridControl1.IsPrintMode = false;
            this.gridControl1.Location = new System.Drawing.Point(0, 0);
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.OperationMode = FenvaVo.Controls.Grid.ContentOperationMode.RepositionData;
            this.gridControl1.PrintGridLinesPen = null;
            this.gridControl1.PrintRange = null;
            this.gridControl1.RegularSelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(179)))), ((int)(((byte)(200)))), ((int)(((byte)(232)))));
            this.gridControl1.RowHeightMode = FenvaVo.Controls.Grid.RowHeightType.Variable;
            this.gridControl1.SelectionBorderAppearance = FenvaVo.Controls.Grid.GridSelectionBorderAppearance.NoBorder;
            this.gridControl1.SelectionBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(189)))), ((int)(((byte)(105)))));
            this.gridControl1.SelectionFillStyle = FenvaVo.Controls.Grid.GridSelectionFillStyle.AlphaBlended;
            this.gridControl1.SelectionType = FenvaVo.Controls.Grid.GridSelectionType.Cell;
            this.gridControl1.Size = new System.Drawing.Size(388, 273);
            this.gridControl1.TabIndex = 1;
            this.gridControl1.Text = "gridControl1";
            this.gridControl1.TotalPreviewWidth = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitContainer1.Location = new System.Drawing.Point(15, 15);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.gridControl1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.gridControl2);
            this.splitContainer1.Size = new System.Drawing.Size(800, 273);
            this.splitContainer1.SplitterDistance = 388;
            this.splitContainer1.TabIndex = 3;
            // 
            // gridControl2
            // 
            this.gridControl2.AllowDrop = true;
            this.gridControl2.AllowUserToAddRows = false;
            this.gridControl2.AlphaSelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(194)))), ((int)(((byte)(202)))), ((int)(((byte)(228)))));
            this.gridControl2.AutoSizeColumnMode = FenvaVo.Controls.Grid.GridAutoSizeColumnMode.None;
            this.gridControl2.BeginEditType = FenvaVo.Controls.Grid.BeginEditType.FirstClickOnActive;
            this.gridControl2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(178)))), ((int)(((byte)(208)))), ((int)(((byte)(246)))));
            this.gridControl2.CustomCursors = FenvaVo.Controls.Grid.CustomCursorType.SelectRow;
            this.gridControl2.DefaultGroupBoxText = "Drag a column header here to group by that column";
            this.gridControl2.DeleteHandlerType = FenvaVo.Controls.Grid.DeleteKeyHandlerType.BeginEdit;
            this.gridControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl2.EnterHandlerType = FenvaVo.Controls.Grid.EnterKeyHandlerType.MoveSelectionDown;
            this.gridControl2.FocusedItemAppearance = FenvaVo.Controls.Grid.GridFocusedItemAppearance.Standard;
            this.gridControl2.GridAreaBkColor = System.Drawing.SystemColors.Window;
            this.gridControl2.HeaderClickAction = FenvaVo.Controls.Grid.GridColumnHeaderClickAction.SortOrDrag;
            this.gridControl2.InactiveSelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(223)))));
            this.gridControl2.IsPrintMode = false;
            this.gridControl2.Location = new System.Drawing.Point(0, 0);
            this.gridControl2.Name = "gridControl2";
            this.gridControl2.OperationMode = FenvaVo.Controls.Grid.ContentOperationMode.RepositionData;
            this.gridControl2.PrintGridLinesPen = null;
            this.gridControl2.PrintRange = null;
            this.gridControl2.RegularSelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(179)))), ((int)(((byte)(200)))), ((int)(((byte)(232)))));
            this.gridControl2.RowHeightMode = FenvaVo.Controls.Grid.RowHeightType.Variable;
            this.gridControl2.SelectionBorderAppearance = FenvaVo.Controls.Grid.GridSelectionBorderAppearance.NoBorder;
            this.gridControl2.SelectionBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(189)))), ((int)(((byte)(105)))));
            this.gridControl2.SelectionFillStyle = FenvaVo.Controls.Grid.GridSelectionFillStyle.AlphaBlended;
            this.gridControl2.SelectionType = FenvaVo.Controls.Grid.GridSelectionType.Row;
            this.gridControl2.Size = new System.Drawing.Size(408, 273);
            this.gridControl2.TabIndex = 0;
            this.gridControl2.Text = "gridControl2";
            this.gridControl2.TotalPreviewWidth = 0;
            // 
            // btnRestToOrign
            // 
            this.btnRestToOrign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRestToOrign.Location = new System.Drawing.Point(125, 12);
            this.btnRestToOrign.Name = "btnRestToOrign";
            this.btnRestToOrign.Size = new System.Drawing.Size(109, 24);
            this.btnRestToOrign.TabIndex = 4;
            this.btnRestToOrign.Text = "Reset";
            this.btnRestToOrign.UseVisualStyleBackColor = true;
            this.btnRestToOrign.Click += new System.EventHandler(this.btnRestToOrign_Click);
            // 
            // GridStylesEditorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(830, 706);
            this.Controls.Add(this.propGrid);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel1);
            this.Name = "GridStylesEditorForm";
            this.Padding = new System.Windows.Forms.Padding(15);
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Edit Grid Style";
            this.Load += new System.EventHandler(this.GridStylesEditorForm_Load);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl2)).EndInit();
            this.ResumeLayout(false);
        }

		#region Event handlers

        private void GridStylesEditorForm_Load(object sender, System.EventArgs e)
        {
            // Sets the minimum size here, when the form loads, rather than in the designer code.
            this.MinimumSize = new Size(785, 650);

            m_orgGridStyle = m_gridControl.GridVisualStyle.Clone() as GridVisualStyleDef;

			visualStyleRight = new GridCellVisualStyle();
			visualStyleWrap = new GridCellVisualStyle();

            m_descripstions = new ArrayList();
            // A clone, so edits in the property grid do not reach the target grid until "Apply
            // Style To Grid" copies them over.
            this.gridControl1.GridVisualStyle = m_gridControl.GridVisualStyle.Clone() as GridVisualStyleDef;
            
            this.gridControl1.BeginEditType = BeginEditType.ReadOnly;
            // Both preview grids hold the same style instance, so one property edit changes both;
            // the property-changed handler therefore relays out both of them.
            this.gridControl2.GridVisualStyle = this.gridControl1.GridVisualStyle;
            this.propGrid.SelectedObject = this.gridControl1.GridVisualStyle;

            // Needs m_descripstions, which was created above, because AddNewRow inserts into it.
            FillReportGrid();
        }

        private void btnSaveStyle_Click(object sender, System.EventArgs e)
        {
            // Create a SaveFileDialog to request a path and file name to save to.
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();

            // Initialize the SaveFileDialog to specify the XML extension for the file.
            saveFileDialog1.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
            saveFileDialog1.FilterIndex = 1;

            // Determine whether the user selected a file name from the 
            // saveFileDialog.
            if(saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Stream myStream;
                SoapFormatter sf = new SoapFormatter();
                // Simple assembly format writes type names with the assembly name but no version,
                // culture or key, so a file stays readable after the assembly version changes.
                sf.AssemblyFormat = FormatterAssemblyStyle.Simple;

                // FileMode.Create replaces any existing file at the chosen path.
                myStream = new FileStream(
                    saveFileDialog1.FileName,
                    FileMode.Create,
                    FileAccess.Write, FileShare.Write);

                try
                {
                    this.gridControl1.SerializeVisualStyles(sf,myStream);
                }
                catch(Exception myEx)
                {
                    MessageBox.Show(myEx.Message);
                }

                // Runs after a caught serialization error as well, so the file handle is released
                // even when the save failed.
                myStream.Close();
            }
        }

        private void btnClose_Click(object sender, System.EventArgs e)
        {
            if(MessageBox.Show("Are you sure you want to close editor?", "Closing GridStylesEditor",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                this.Close();
            }
        }

        private void propGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // Property edits change sizes as well as colors, so layout is recomputed before each
            // repaint.
            this.gridControl1.AdjustLayout();
            this.gridControl1.Invalidate();

            this.gridControl2.AdjustLayout();
            this.gridControl2.Invalidate();
        }

        private void btnLoad_Click(object sender, System.EventArgs e)
        {
            // Create an OpenFileDialog to request a file to open.
            OpenFileDialog openFile1 = new OpenFileDialog();

            // Initialize the OpenFileDialog to look for XML files.
            openFile1.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
            openFile1.FilterIndex = 1;

            // Determine whether the user selected a file from the OpenFileDialog.
            if(openFile1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Stream myStream; ;
                SoapFormatter sf = new SoapFormatter();

                sf.AssemblyFormat = FormatterAssemblyStyle.Simple;
                // Limits which types the style file may name. Any other type makes the binder
                // throw, and the catch below shows that as a message.
                sf.Binder = new StyleFileBinder();

                myStream = new FileStream(
                    openFile1.FileName,
                    
                    FileMode.Open,
                    FileAccess.Read, FileShare.Read);

                try
                {

                    // Loads into the first preview grid only; the second grid is then pointed at
                    // the first grid's style so the two stay shared.
                    this.gridControl1.DeserializeVisualStyles(sf,myStream);

                    this.gridControl1.AdjustLayout();
                    this.gridControl1.Invalidate();
                    
                    this.gridControl2.Visible = false;
                    this.gridControl2.GridVisualStyle = this.gridControl1.GridVisualStyle;
                    this.gridControl2.AdjustLayout();
                    this.gridControl2.Visible = true;
                    this.gridControl2.Invalidate();

                    // Clearing first makes the property grid rebuild its rows from the loaded
                    // style rather than keeping its previous view.
                    this.propGrid.SelectedObject = null;
                    this.propGrid.SelectedObject = this.gridControl1.GridVisualStyle;
                }
                catch(Exception myEx)
                {
                    MessageBox.Show(myEx.Message);
                }

                myStream.Close();
            }
        }

        private void btnApplyGrid_Click(object sender, System.EventArgs e)
        {
            // Cloned so later edits in the editor do not change the target grid after the style
            // has been applied.
            this.m_gridControl.GridVisualStyle = this.gridControl1.GridVisualStyle.Clone() as GridVisualStyleDef;
            this.m_gridControl.AdjustLayout();
            this.m_gridControl.Invalidate();
        }

		private void btnReset_Click(object sender, System.EventArgs e)
		{
            if (MessageBox.Show("Are you sure you want to edit new style and lose the changes made\r\n to current style??", "Edit New Styles",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                this.gridControl1.Visible = false;

                this.propGrid.SelectedObject = null;
                // Only the preview style is replaced; m_orgGridStyle is left as it was, so "Reset"
                // can still bring back the style captured at load.
                this.gridControl1.GridVisualStyle = new GridVisualStyleDef();
                this.gridControl1.ResetVisualStyles();
                // Fills the group box font of the fresh style with the target grid's control font.
                this.gridControl1.GridVisualStyle.GroupBoxFont = m_gridControl.Font;

                this.propGrid.SelectedObject = null;
                this.propGrid.SelectedObject = this.gridControl1.GridVisualStyle;

                this.gridControl1.Visible = true;
                this.gridControl1.AdjustLayout();
                this.gridControl1.Invalidate();

                this.gridControl2.Visible = false;
                // Re-shares the new style object with the second grid; otherwise it would keep
                // showing the style that was just replaced.
                this.gridControl2.GridVisualStyle = this.gridControl1.GridVisualStyle;
                this.gridControl2.AdjustLayout();
                this.gridControl2.Visible = true;
                this.gridControl2.Invalidate();
            }

        }
        #endregion

        #region Private helper functions

        /// <summary>
        /// The index argument is not read. DataIndex is set from the current column count, so the
        /// first column added gets 0, the next gets 1, and so on, in the order of calls.
        /// </summary>
        private void AddColumn(bool isFixedSize, string name, int width, int index)
        {
            GridColumn newColumn = new GridColumn();

            newColumn.Width = width;
            newColumn.ColumnName = name;
            newColumn.DataIndex = this.gridControl2.ColumnCollection.Count;
            newColumn.IsFixedSize = isFixedSize;
            newColumn.ReadOnly = true;
            
            this.gridControl2.ColumnCollection.Add(newColumn);
        }

        /// <summary>
        /// Row indexes must arrive as 0, 1, 2 and so on into an empty grid, because AddCell finds
        /// the row by rowIndex in RowCollection. The name, subject and description go into columns
        /// 3, 4 and 5 (From, Subject, To).
        /// </summary>
        private void AddNewRow(int rowIndex, ArrayList names, ArrayList subjects, ArrayList descriptions)
        {
            GridDataRow newRow = new GridDataRow();

            this.gridControl2.GridControlData.RowCollection.Add(newRow);

            // Cell layout is recomputed after the row is added and before its items are filled in
            // by AddCell.
            this.gridControl2.RecalcCellRects();


            this.AddCell(GridDataType.Standard, (string)names[rowIndex], 3, rowIndex);

            string fullSubject = (string)subjects[rowIndex];
            this.AddCell(GridDataType.Standard, fullSubject, 4, rowIndex);

            this.AddCell(GridDataType.Standard, (string)descriptions[rowIndex], 5, rowIndex);

            m_descripstions.Insert(rowIndex, (string)(descriptions[0]));

        }

        private void AddCell(GridDataType type, object itemData, int indexColumn, int indexRow)
        {
            GridDataRow row;
            
            // The row lookup is outside the try block, so a bad row index throws to the caller
            // instead of showing a message.
            row = (GridDataRow)this.gridControl2.GridControlData.RowCollection[indexRow];

            try
            {
                row.ItemCollection[indexColumn].DataType = type;
                row.ItemCollection[indexColumn].ItemData = itemData;
            }
            catch (Exception ex)
            {
                int i = indexRow;
                int cn = indexColumn;
                // The message shows the column index and then the row index after the exception
                // text.
                MessageBox.Show(ex.ToString() + "\n " + cn.ToString() + " " + i.ToString());
            }
        }

        /// <summary>
        /// Must run only once per form: it appends columns and rows, so a second call would add
        /// twelve more columns, with data indexes 12 to 23, and ten more rows.
        /// </summary>
        private void FillReportGrid()

        {
            this.gridControl2.HeaderClickAction = GridColumnHeaderClickAction.SortOrDrag;
                        
            this.AddColumn(true, "Importance", 20, 0);
			this.AddColumn(true, "Icon", 20, 1);
			this.AddColumn(true, "Attachment", 20, 2);

			// Twelve columns in all, indexed 0 to 11. Index 3 is From, 4 Subject, 9 Size and 11
			// Flag Status; the code below uses these positions.
			this.AddColumn(false, "From", 150, -1);
			this.AddColumn(false, "Subject", 150, -1);
			this.AddColumn(false, "To", 140, -1);
			this.AddColumn(false, "CC", 120, -1);
			this.AddColumn(false, "Created", 130, -1);
			this.AddColumn(false, "Received", 130, -1);
			this.AddColumn(false, "Size", 80, -1);
			this.AddColumn(false, "Categories", 80, -1);

			this.AddColumn(true, "Flag Status", 20, 3);

			// The font is cloned so the two row styles do not share one font; if the row font is
			// null, the alternate font becomes null too.
			this.gridControl2.AlternateRowVisualStyle.Font = (Font)this.gridControl2.RowVisualStyle.Font?.Clone();
            this.gridControl2.RowVisualStyle.ContentAlignment = GridContentAlignmentFlags.Top;
            this.gridControl2.AlternateRowVisualStyle.ContentAlignment = this.gridControl2.RowVisualStyle.ContentAlignment;            

            GridCellVisualStyle tmp2;

            // Column 9 is "Size". A new cell style is used when it has none, and a clone
            // otherwise, so no existing style object is changed in place.
            if (((GridColumn)this.gridControl2.ColumnCollection[9]).VisualStyle == null)
                tmp2 = new GridCellVisualStyle();
            else
                tmp2 = (GridCellVisualStyle)((GridColumn)this.gridControl2.ColumnCollection[9]).VisualStyle.Clone();

            // Clears the Left flag before setting Right. For example, Top|Left becomes Top|Right,
            // and no value ends up with both horizontal flags.
            tmp2.ContentAlignment &= (~GridContentAlignmentFlags.Left);
            tmp2.ContentAlignment |= GridContentAlignmentFlags.Right;
            // Format string for the Size column; {0:D} formats an integer as plain decimal digits,
            // so 42 shows as "42 Kb".
            tmp2.Format = "{0:D} Kb";
            ((GridColumn)this.gridControl2.ColumnCollection[9]).VisualStyle = tmp2;

            ArrayList first_names = new ArrayList();
            ArrayList f_names = new ArrayList();
            ArrayList subjects = new ArrayList();

            first_names.Add("John Smith");
            first_names.Add("Support Team");
            first_names.Add("Peter Brown");
            first_names.Add("Matt Johnson");
            first_names.Add("Customer Service");
            first_names.Add("Webmaster");
            first_names.Add("Support Team");
            first_names.Add("Peter Brown");
            first_names.Add("Matt Johnson");
            first_names.Add("Customer Service");

            subjects.Add("Important information");
            subjects.Add("Customer Newsletter");
            subjects.Add("Question");
            subjects.Add("Business proposal");
            subjects.Add("Request more info about your products");
            subjects.Add("Thank you!");
            subjects.Add("Your application has been approved");
            subjects.Add("Please read this message");
            subjects.Add("Question");
            subjects.Add("Business proposal");
            
            f_names.Add("We have been trying to contact you since friday about your records - please confirm some details below");
            f_names.Add("Hi, how are you? Hope, everthing is going well. ");
            f_names.Add("Standard Disclaimer: This message is confidential.");
            f_names.Add("I wish to express to you my sincere appreciation for your note of congratulation.");
            f_names.Add("It was a pleasure meeting with you on (date) to discuss our marketing plan.");

            f_names.Add("We have been trying to contact you since friday about your records - please confirm some details below");
            f_names.Add("Hi, how are you? Hope, everthing is going well. ");
            f_names.Add("Standard Disclaimer: This message is confidential.");
            f_names.Add("I wish to express to you my sincere appreciation for your note of congratulation.");
            f_names.Add("It was a pleasure meeting with you on (date) to discuss our marketing plan.");
           

            // Loops ten times because each of the three lists has exactly ten entries; a shorter
            // list would throw inside AddNewRow.
            for (int i = 0; i < 10; ++i)
            {
                this.AddNewRow(i, first_names, subjects, f_names);
            }


            this.gridControl2.UseAlternateVisualStyle = true;
            // Groups the rows by From (column 3) and then by Subject (column 4), so the preview
            // shows group headers styled by the edited style.
            this.gridControl2.AddGroupByColumn(((GridColumn)this.gridControl2.ColumnCollection[3]),true);
            this.gridControl2.AddGroupByColumn(((GridColumn)this.gridControl2.ColumnCollection[4]),true);
            this.gridControl2.ShowGroupBox = true;
            this.gridControl2.RecalcCellRects();
            this.gridControl2.Invalidate();
        }
		#endregion

		private void btnRestToOrign_Click(object sender, System.EventArgs e)
		{
			if (MessageBox.Show("Are you sure you want to reset the changes made\r\n to current style?", "Reset Styles",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
			{
				this.gridControl1.Visible = false;

				this.propGrid.SelectedObject = null;
				// A clone, so further edits after a reset never change the snapshot; pressing
				// "Reset" again restores the style captured at load.
				this.gridControl1.GridVisualStyle = m_orgGridStyle.Clone() as GridVisualStyleDef;

				this.propGrid.SelectedObject = null;
				this.propGrid.SelectedObject = this.gridControl1.GridVisualStyle;

				this.gridControl1.Visible = true;
				this.gridControl1.AdjustLayout();
				this.gridControl1.Invalidate();

				this.gridControl2.Visible = false;
				this.gridControl2.GridVisualStyle = this.gridControl1.GridVisualStyle;
				this.gridControl2.AdjustLayout();
				this.gridControl2.Visible = true;
				this.gridControl2.Invalidate();
			}
		}

		/// <summary>
		/// Admits only the types a saved GridVisualStyleDef holds, so a style file names no other type to create.
		/// </summary>
		private sealed class StyleFileBinder : System.Runtime.Serialization.SerializationBinder
		{
			/// <summary>
			/// GridCellBorderStyle[] and object[] are listed apart from their element types because
			/// an array type has its own full name, which the binder compares.
			/// </summary>
			private static readonly Type[] s_types = { typeof(GridVisualStyleDef), typeof(GridCellVisualStyle),
				typeof(SelectAllCellVisualStyle), typeof(ExpandBoxVisualStyle), typeof(FilterButtonVisualStyle),
				typeof(GridElementColor), typeof(GridElementFillMode), typeof(GridCellBorderStyle), typeof(GridCellBorderStyle[]),
				typeof(CellBorderStyle), typeof(GridContentAlignmentFlags), typeof(GridTextWrapMode), typeof(TextFormatFlags),
				typeof(Padding), typeof(Color), typeof(Font), typeof(FontStyle), typeof(GraphicsUnit), typeof(ArrayList), typeof(object[]) };

			/// <summary>
			/// Matches on the full type name alone and ignores the assembly name. For example,
			/// "System.Drawing.Color" binds to Color from any assembly name, and a name not in the
			/// list throws SerializationException.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				foreach (Type type in s_types)
				{
					if (type.FullName == typeName)
						return type;
				}
				throw new System.Runtime.Serialization.SerializationException("A grid style file does not hold the type " + typeName + ".");
			}
		}
	}
}
