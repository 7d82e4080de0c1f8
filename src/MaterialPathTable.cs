/*
 * Shows the material paths read from the database as a sorted, read-only grid, and lets the user
 * open, print or close them. The constructor builds the controls and applies the column style. It
 * then fills dataTable1 through populateTable, which turns raw fields into display values,
 * including a feed type text chosen by the type of the path's source unit. Clicking a row opens a
 * MaterialPath dialog on its MP# and refills the table if Form1.MaterialPathTableChanged comes
 * back set. Printing shares totalTableRows and tableRowIndex: menuItem_Print_Click resets them,
 * and docToPrint_PrintPage consumes them page by page.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Resources;

using System.Drawing.Printing;

namespace Qi_PC_Tool
{
	public class MaterialPathTable : System.Windows.Forms.Form
	{
		private System.Data.DataView dataView1;
		private System.Data.DataSet	dataSet1;
		private System.Windows.Forms.DataGrid dataGrid1;
		private System.Data.DataTable dataTable1;
		private System.Data.DataColumn dataColumn1;
		private System.Data.DataColumn dataColumn2;
		private System.Data.DataColumn dataColumn3;
		private System.Data.DataColumn dataColumn4;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem_Print;
		private System.Windows.Forms.PrintDialog printDialog1;
		/// <summary>
		/// Created once per form and reused by every print, so its PrintPage handler is detached
		/// and reattached before each print to keep it attached only once.
		/// </summary>
		private System.Drawing.Printing.PrintDocument docToPrint = new PrintDocument();
		/// <summary>
		/// The three print fonts are created and disposed inside menuItem_Print_Click, so they
		/// exist only while docToPrint.Print runs.
		/// </summary>
		private System.Drawing.Font printFont;
		private System.Drawing.Font printFontBold;
		private System.Drawing.Font printFontBoldUnderline;
		/// <summary>
		/// Rows still to print; set to the row count before a print and lowered by one per printed
		/// data row, so the count carries across pages.
		/// </summary>
		private int	totalTableRows		= 0;
		/// <summary>
		/// Index into dataTable1.DefaultView of the next row to print; because this and
		/// totalTableRows are fields, each PrintPage call continues where the last page stopped.
		/// </summary>
		private int	tableRowIndex		= 0;
		private System.Data.DataColumn dataColumn5;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		//*****************************************************************************
		//	Material Path Table Form Constructor:
		//*****************************************************************************
		public MaterialPathTable()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.Text = Language.getString(3823);	//	"Material Path Table"

			//
			// Customize the MaterialPathTable
			//
			setColumnParameters();
			// Runs after InitializeComponent and setColumnParameters, because it fills dataTable1
			// and rebinds dataGrid1, which the style already maps.
			populateTable();
			// Keys that move the current cell would fail in an empty list under Mono.
			dataGrid1.PreviewKeyDown += new PreviewKeyDownEventHandler(dataGrid1_PreviewKeyDown);

			//	Finish up:
			this.Cursor = Cursors.Default;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MaterialPathTable_Closing);
			// Paired with Common.PopForm in the Closing handler, so each form removes the entry it
			// added here.
			Common.PushForm(this);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// disposing is true for an explicit Dispose call, and only then are the designer
			// components released before the base form.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MaterialPathTable));
			this.dataView1 = new System.Data.DataView();
			this.dataSet1 = new System.Data.DataSet();
			this.dataTable1 = new System.Data.DataTable();
			this.dataColumn1 = new System.Data.DataColumn();
			this.dataColumn2 = new System.Data.DataColumn();
			this.dataColumn3 = new System.Data.DataColumn();
			this.dataColumn4 = new System.Data.DataColumn();
			this.dataColumn5 = new System.Data.DataColumn();
			this.dataGrid1 = new System.Windows.Forms.DataGrid();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem_Print = new System.Windows.Forms.MenuItem();
			this.printDialog1 = new System.Windows.Forms.PrintDialog();
			((System.ComponentModel.ISupportInitialize)(this.dataView1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataTable1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
			this.SuspendLayout();
			// 
			// dataSet1
			// 
			this.dataSet1.DataSetName = "NewDataSet";
			this.dataSet1.Locale = new System.Globalization.CultureInfo("en-US");
			this.dataSet1.Tables.AddRange(new System.Data.DataTable[] {
																		  this.dataTable1});
			// 
			// dataTable1
			// 
			this.dataTable1.Columns.AddRange(new System.Data.DataColumn[] {
																			  this.dataColumn1,
																			  this.dataColumn2,
																			  this.dataColumn3,
																			  this.dataColumn4,
																			  this.dataColumn5});
			this.dataTable1.TableName = "Table1";
			// 
			// dataColumn1
			// 
			this.dataColumn1.Caption = "MP #";
			this.dataColumn1.ColumnName = "MP#";
			this.dataColumn1.DataType = typeof(System.Int16);
			this.dataColumn1.ReadOnly = true;
			// 
			// dataColumn2
			// 
			this.dataColumn2.ColumnName = "Description";
			this.dataColumn2.MaxLength = 40;
			this.dataColumn2.ReadOnly = true;
			// 
			// dataColumn3
			// 
			this.dataColumn3.Caption = "Source EM";
			this.dataColumn3.ColumnName = "SourceEM";
			this.dataColumn3.DataType = typeof(object);
			this.dataColumn3.ReadOnly = true;
			// 
			// dataColumn4
			// 
			this.dataColumn4.Caption = "Destination EM";
			this.dataColumn4.ColumnName = "DestinationEM";
			this.dataColumn4.DataType = typeof(object);
			this.dataColumn4.ReadOnly = true;
			// 
			// dataColumn5
			// 
			this.dataColumn5.Caption = "Feed Type";
			this.dataColumn5.ColumnName = "FeedType";
			this.dataColumn5.MaxLength = 25;
			this.dataColumn5.ReadOnly = true;
			// 
			// dataGrid1
			// 
			this.dataGrid1.CaptionFont = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.dataGrid1.CaptionText = "Material Path List";
			this.dataGrid1.CaptionVisible = false;
			this.dataGrid1.DataMember = "";
			this.dataGrid1.DataSource = this.dataTable1;
			this.dataGrid1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid1.Location = new System.Drawing.Point(48, 16);
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.ReadOnly = true;
			this.dataGrid1.Size = new System.Drawing.Size(677, 500);
			this.dataGrid1.TabIndex = 0;
			this.dataGrid1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dataGrid1_MouseUp);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1,
																					  this.menuItem_Print});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.Text = "Help";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem_Print
			// 
			this.menuItem_Print.Index = 1;
			this.menuItem_Print.Text = "Print";
			this.menuItem_Print.Click += new System.EventHandler(this.menuItem_Print_Click);
			// 
			// MaterialPathTable
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(776, 528);
			this.Controls.Add(this.dataGrid1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "MaterialPathTable";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Material Path List";
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MaterialPathTable_KeyUp);
			((System.ComponentModel.ISupportInitialize)(this.dataView1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataTable1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		//*****************************************************************************
		//	Customize the MaterialPathTable:
		//*****************************************************************************
		private void setColumnParameters()
		{
			DataGridTextBoxColumn textCol;

			//	Table Style:
			DataGridTableStyle tableStyle = new DataGridTableStyle();
			// Must equal dataTable1.TableName, or the grid ignores this style; each column's
			// MappingName must likewise equal a ColumnName of dataTable1.
			tableStyle.MappingName = "Table1";
			tableStyle.AlternatingBackColor = SystemColors.ActiveBorder;

			//	MP#:
			textCol = new DataGridTextBoxColumn();
			textCol.MappingName = "MP#";
			textCol.HeaderText = Language.getString(3834);	//	"MP #"
			// Widths 60, 160, 120, 120 and 160 add up to 620 pixels, inside the grid's 677-pixel
			// width.
			textCol.Width = 60;
			textCol.ReadOnly = true;
			tableStyle.GridColumnStyles.Add(textCol);

			//	Description:
			textCol = new DataGridTextBoxColumn();
			textCol.MappingName = "Description";
			textCol.HeaderText = Language.getString(499);	//	"Description"
			textCol.Width = 160;
			textCol.ReadOnly = true;
			tableStyle.GridColumnStyles.Add(textCol);

			//	Source EM:
			textCol = new DataGridTextBoxColumn();
			textCol.MappingName = "SourceEM";
			textCol.HeaderText = Language.getString(3394);	//	"Source EM"
			textCol.Width = 120;
			textCol.ReadOnly = true;
			tableStyle.GridColumnStyles.Add(textCol);

			//	Destination EM:
			textCol = new DataGridTextBoxColumn();
			textCol.MappingName = "DestinationEM";
			textCol.HeaderText = Language.getString(3395);	//	"Destination EM"
			textCol.Width = 120;
			textCol.ReadOnly = true;
			tableStyle.GridColumnStyles.Add(textCol);

			//	Feed Type:
			textCol = new DataGridTextBoxColumn();
			textCol.MappingName = "FeedType";
			textCol.HeaderText = Language.getString(3824);	//	"Feed Type"
			textCol.Width = 160;
			textCol.ReadOnly = true;
			tableStyle.GridColumnStyles.Add(textCol);

			// Add the new TableStyle to the GridTableStylesCollection.
			dataGrid1.TableStyles.Add(tableStyle);
		}

		//*****************************************************************************
		//	Populate the Material Path Table:
		//*****************************************************************************
		private void populateTable()
		{
			// Unbound while filling: Mono's DataGrid rebuilds its rows only when DataSource is set.
			dataGrid1.DataSource = null;
			//	Copy the data from the Database:
			DataRow row;
			DatabaseRow db = new DatabaseRow();
			// Reads the rows whose Data1 is QI_SETUP in ascending shortID order; db.end becomes
			// true once the rows run out, so an empty result leaves the table empty.
			db.GetFirstRow(6, "Data1='QI_SETUP'", "shortID ASC");
			while (!db.end) {
				row = dataTable1.NewRow();
				row["MP#"]				= db.shortID;
				row["Description"]		= db.description;
				// getValue stores the unit number as an int, or an empty string when the field is
				// not numeric; the column's object type accepts both.
				row["SourceEM"]			= getValue(db[DatabaseRow.StandardColumn.data4]);
				// A destination of OUT_OF_CLUSTER is shown as a localized text instead of a unit
				// number.
				if (db[DatabaseRow.StandardColumn.data3] == "OUT_OF_CLUSTER")
					row["DestinationEM"] = Language.getString(3833);		//	"Inventory"
				else	
					row["DestinationEM"] = getValue(db[DatabaseRow.StandardColumn.data3]);
				// The raw feed type number is stored as text here and replaced by its display
				// string in the loop below.
				row["FeedType"]			= db[DatabaseRow.StandardColumn.data2];
				dataTable1.Rows.Add(row);
				db.getNextRow();
			}

			//	Convert the FeedType No. to the appropriate string:
			int[] feedType = new int[] {
				3388,
				3389,
				3390,
				3391,
				3392,
				3393,
				231,
				3781	};

			// For the Flow Meter only type, set the message to Weighted CW OR CW
			int[] flowMeterFeedType = new int[] {
				208,
				3854,
				208,
				3855,
				208,
				3856,
				208, 
				208	};

			// ReadOnly only blocks changes to rows already added to the table, so it is lifted
			// while the FeedType values are rewritten and restored afterwards.
			dataTable1.Columns["FeedType"].ReadOnly = false;
			foreach (DataRow itemRow in dataTable1.Rows) {
				int num;
				try {
					// A value that is not an integer, such as an empty field, leaves a blank feed
					// type.
					num = int.Parse(itemRow["FeedType"].ToString());
				} catch {
					itemRow["FeedType"] = "";
					continue;
					}

				// Finds the source unit of this path by its shortID, only to learn its type. If no
				// such unit exists, sourceType is empty and the general feedType list applies.
				db.GetFirstRow( 4, "shortID='" + itemRow["SourceEM"].ToString() + "' AND " +
					"((Data1='SCALE_UNIT') OR (Data1='STORAGE_SCALE') OR (Data1='FLOW_METER'))", "");

				string sourceType;
				if (!db.end) 
				    sourceType = db[ DatabaseRow.StandardColumn.data1 ];
				else
					sourceType = "";
		
				// A source unit of type FLOW_METER takes its text from flowMeterFeedType, any other
				// from feedType, both indexed by the same number, e.g. 3 picks flowMeterFeedType[3]
				// or feedType[3]. Numbers past the end of the array show blank.
				if (sourceType == "FLOW_METER")
				    itemRow["FeedType"] = (num < flowMeterFeedType.Length) ? Language.getString( flowMeterFeedType[num] ) : "";
				else
				    itemRow["FeedType"] = (num < feedType.Length) ? Language.getString( feedType[num] ) : "";
			}
			dataTable1.Columns["FeedType"].ReadOnly = true;

			//	Set the sorting criteria:
			dataTable1.DefaultView.Sort = "MP# ASC";
			// No new-row line: Mono's read-only DataGrid would edit row 0 of an empty list.
			dataTable1.DefaultView.AllowNew = false;
			// Bound again once the rows and the sort are in place.
			dataGrid1.DataSource = dataTable1;
			// Mono keeps the clicked cell's box shown and taking keys for a row that may be gone.
			foreach (DataGridTextBoxColumn column in dataGrid1.TableStyles[0].GridColumnStyles)
				column.TextBox.Hide();
			dataGrid1.Focus();
		}

		/// <summary>
		/// Parses a numeric field for display: "12" gives the boxed int 12, while "" or "A1" gives
		/// an empty string instead of throwing.
		/// </summary>
		private object getValue(string	str)
		{
			int num;
			try {
				num = Int32.Parse(str);
			}
			catch {
				return "";
			}
			return num;
		}

		//***************
		//	Event Control 
		//***************
		private void dataGrid1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DataGrid	 grd = (DataGrid)sender;
			DataGrid.HitTestInfo h;
			h = grd.HitTest(e.X, e.Y);

			// HitTest gives a row of -1 outside the data rows, for example on a column header, so
			// only a click on a row opens a dialog.
			if (h.Row >= 0) {
				// CurrentCell.RowNumber counts rows in the sorted view, so the MP# is read through
				// DefaultView rather than dataTable1.Rows to match the clicked row.
				int index = grd.CurrentCell.RowNumber;
				//	Change the cursor:
				this.Cursor = Cursors.WaitCursor;
				// Cleared before the dialog so that only changes made in this dialog trigger a
				// reload.
				Form1.MaterialPathTableChanged = false;
				// The cast to Int16 matches the DataType of the MP# column.
				Int16 mp = (Int16)dataTable1.DefaultView[index]["MP#"];
				MaterialPath mpForm = new MaterialPath(mp.ToString());
				mpForm.ShowDialog();
				mpForm.Dispose();
				if (Form1.MaterialPathTableChanged) {
					// populateTable only appends rows, so the old rows are cleared first to avoid
					// showing each path twice.
					dataTable1.Clear();
					populateTable();
				}
				this.Cursor = Cursors.Default;
			}
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
		   Common.getHelp("Material_Path_List");
		}

		private void menuItem_Print_Click(object sender, System.EventArgs e)
		{
			printFont = new Font("Arial", 10);
			printFontBold = new Font("Arial", 10, FontStyle.Bold);
			printFontBoldUnderline = new Font("Arial", 10, FontStyle.Bold | FontStyle.Underline);
			printDialog1.Document = docToPrint;
			// Removing before adding keeps exactly one handler attached, however often Print is
			// chosen.
			docToPrint.PrintPage -= new System.Drawing.Printing.PrintPageEventHandler(this.docToPrint_PrintPage);
			docToPrint.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.docToPrint_PrintPage);
			// Reset before every print dialog, so each print starts from the first sorted row.
			totalTableRows = dataTable1.Rows.Count;
			tableRowIndex = 0;
			DialogResult result = printDialog1.ShowDialog();
			// If the result is OK then print the document.
			if (result == DialogResult.OK) {
				docToPrint.Print();
			}
			// Disposed after Print returns, because the PrintPage calls that use the fonts run
			// within Print.
			printFont.Dispose();
			printFontBold.Dispose();
			printFontBoldUnderline.Dispose();
		}

		private void docToPrint_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			float linesPerPage = 0;
			float topOfPage = 0;
			int	count = 0;
			// Printed column widths in page units, 600 in all; with a left margin of 100 the loop
			// below sets the column edges at 100, 150, 300, 400 and 550.
			float[] colWidth = new float[]{50,150,100,150,150};
			float[] colPos = new float[5];
			float xPos;
			string curStr;
			RectangleF printRect;
			DataRowView	dataRow;
			float ypos;

			//	Column Positions:
			xPos = e.MarginBounds.Left;
			for (int i=0; i<5; i++) {
				colPos[i] = xPos;
				xPos += colWidth[i];
			}

			//	Line Positions:
			topOfPage = e.MarginBounds.Top;

			//	String to print:
			curStr = null;

			//	Determine how many rows we can print per page:
			linesPerPage = e.MarginBounds.Height / printFont.GetHeight(e.Graphics);
			while ((count < linesPerPage) && (totalTableRows > 0)) {
				//	Determine the line position:
				ypos = topOfPage + count * printFont.GetHeight(e.Graphics);
				//	Determine what specific line we are printing on:
				if (count == 0) {
					//	Title:
					e.Graphics.DrawString(this.Text, printFontBold, Brushes.Black, colPos[0], ypos);
					// Jumping from 0 to 2 leaves a blank line under the title.
					count = 2;
				}
				else if (count == 2) {
					//	Header:
					curStr = Language.getString(3834);		//	"MP #"
					printRect = new RectangleF(colPos[0], ypos, colWidth[0], printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(curStr, printFontBoldUnderline, Brushes.Black, printRect);
					curStr = Language.getString(499);		//	"Description"
					printRect = new RectangleF(colPos[1], ypos, colWidth[1], printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(curStr, printFontBoldUnderline, Brushes.Black, printRect);
					curStr = Language.getString(3394);		//	"Source EM"
					printRect = new RectangleF(colPos[2], ypos, colWidth[2], printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(curStr, printFontBoldUnderline, Brushes.Black, printRect);
					curStr = Language.getString(3395);		//	"Destination EM"
					printRect = new RectangleF(colPos[3], ypos, colWidth[3], printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(curStr, printFontBoldUnderline, Brushes.Black, printRect);
					curStr = Language.getString(3824);		//	"Feed Type"
					printRect = new RectangleF(colPos[4], ypos, colWidth[4], printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(curStr, printFontBoldUnderline, Brushes.Black, printRect);
					count++;
				}
				else {
					//	Data:
					dataRow = dataTable1.DefaultView[tableRowIndex];
					// Rows are read from DefaultView, so the printout follows the same MP# sort as
					// the grid.
					curStr = dataRow["MP#"].ToString();
					printRect = new RectangleF(colPos[0], ypos, colWidth[0], printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(curStr, printFont, Brushes.Black, printRect);
					curStr = dataRow["Description"].ToString();
					printRect = new RectangleF(colPos[1], ypos, colWidth[1], printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(curStr, printFont, Brushes.Black, printRect);
					curStr = dataRow["SourceEM"].ToString();
					printRect = new RectangleF(colPos[2], ypos, colWidth[2], printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(curStr, printFont, Brushes.Black, printRect);
					curStr = dataRow["DestinationEM"].ToString();
					printRect = new RectangleF(colPos[3], ypos, colWidth[3], printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(curStr, printFont, Brushes.Black, printRect);
					curStr = dataRow["FeedType"].ToString();
					printRect = new RectangleF(colPos[4], ypos, colWidth[4], printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(curStr, printFont, Brushes.Black, printRect);
					count++;
					tableRowIndex++;
					totalTableRows--;
				}
				// Set on every pass, so the last pass decides whether another page is requested;
				// that page resumes at tableRowIndex.
				if (totalTableRows > 0)
					e.HasMorePages = true;
				else
					e.HasMorePages = false;
			}
		} 

		/// <summary>
		/// Runs before the grid handles a key; when the table has rows it changes nothing.
		/// </summary>
		private void dataGrid1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Taken as input, the key does not move to a cell that an empty list lacks.
			if (dataTable1.Rows.Count == 0)
				e.IsInputKey = true;
		}

		private void MaterialPathTable_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			//	If the Escape key was pressed close the form:
			if (e.KeyCode == Keys.Escape) {
				// KeyPreview is set in InitializeComponent, so the form receives Escape even when
				// the grid has focus.
				e.Handled = true;
				this.Close();
			}
		}

		private void MaterialPathTable_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Removes the entry that Common.PushForm added in the constructor.
			Common.PopForm(sender);
		}
	}
}
