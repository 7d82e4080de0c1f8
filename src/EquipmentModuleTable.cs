/*
 * Shows scale units, storage scales and flow meters from the fixed data category in a read-only
 * grid, and lets the user open the matching editor for a row or print the list. The constructor
 * builds the localized column styles first, then populateTable fills dataTable1 from two queries:
 * the equipment rows, then bridge-slot rows matched to them by shortID. A mouse-up on a row opens
 * the editor dialog for that row's type. The table is refilled only if Form1.EquipmentTableChanged
 * comes back true. The print menu resets totalTableRows and tableRowIndex, and the PrintPage
 * handler uses them up across pages.
 */
namespace Qi_PC_Tool
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data;
	using System.Drawing.Printing;

	/// <summary>
	/// Summary description for EquipmentModuleTable.
	/// </summary>
	public class EquipmentModuleTable : System.Windows.Forms.Form
	{
		private System.Data.DataView dataView1;
		private System.Data.DataSet dataSet1;
		private System.Windows.Forms.DataGrid dataGrid1;
		private System.Data.DataTable dataTable1;
		private System.Data.DataColumn dataColumn1;
		private System.Data.DataColumn dataColumn2;
		private System.Data.DataColumn dataColumn3;
		private System.Data.DataColumn dataColumn4;
		private System.Data.DataColumn dataColumn5;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem_Print;
		private System.Windows.Forms.PrintDialog printDialog1;
		private System.Drawing.Printing.PrintDocument docToPrint = new System.Drawing.Printing.PrintDocument();
		private System.Drawing.Font printFont;
		private System.Drawing.Font printFontBold;
		/// <summary>
		/// Rows still to print and the next DefaultView index to print; both persist across
		/// PrintPage calls so each page continues where the previous one stopped.
		/// </summary>
		private int totalTableRows = 0;
		private int tableRowIndex = 0;
		private System.Data.DataColumn dataColumn6;
		private System.Data.DataColumn dataColumn7;
		private System.Data.DataColumn dataColumn8;
		private System.Data.DataColumn dataColumn9;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Data.DataColumn dataColumn10;
		private System.Data.DataColumn dataColumn11;

		/// <summary>
		/// setColumnParameters must run before populateTable, because populateTable hides the text
		/// boxes of dataGrid1.TableStyles[0], which exists only after setColumnParameters adds it.
		/// </summary>
		public EquipmentModuleTable()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();							// Load the localized form resources from the resource file.
			// Replaces the designer title with the localized one; the printout uses this.Text as
			// its title.
			this.Text = Language.getString(3848);
			setColumnParameters();							// Set the column header text and other grid parameters.
			populateTable();								// Add the equipment data to the table.
			// Keys that move the current cell would fail in an empty list under Mono.
			dataGrid1.PreviewKeyDown += new PreviewKeyDownEventHandler(dataGrid1_PreviewKeyDown);
			this.Cursor = Cursors.Default;
			
			this.Closing += new CancelEventHandler(EquipmentModuleTable_Closing);
			// Paired with Common.PopForm in EquipmentModuleTable_Closing.
			Common.PushForm(this);							// register this form as needing to be closed on request.
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( EquipmentModuleTable ) );
			this.dataView1 = new System.Data.DataView();
			this.dataSet1 = new System.Data.DataSet();
			this.dataTable1 = new System.Data.DataTable();
			this.dataColumn1 = new System.Data.DataColumn();
			this.dataColumn2 = new System.Data.DataColumn();
			this.dataColumn3 = new System.Data.DataColumn();
			this.dataColumn4 = new System.Data.DataColumn();
			this.dataColumn5 = new System.Data.DataColumn();
			this.dataColumn6 = new System.Data.DataColumn();
			this.dataColumn7 = new System.Data.DataColumn();
			this.dataColumn8 = new System.Data.DataColumn();
			this.dataColumn9 = new System.Data.DataColumn();
			this.dataColumn10 = new System.Data.DataColumn();
			this.dataColumn11 = new System.Data.DataColumn();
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
																			  this.dataColumn5,
																			  this.dataColumn6,
																			  this.dataColumn7,
																			  this.dataColumn8,
																			  this.dataColumn9,
																			  this.dataColumn10,
																			  this.dataColumn11});
			this.dataTable1.Constraints.AddRange(new System.Data.Constraint[] {
																				 new System.Data.UniqueConstraint("Constraint1", new string[] {
																																				  "Number"}, true)});
			this.dataTable1.PrimaryKey = new System.Data.DataColumn[] {
																		  this.dataColumn1};
			this.dataTable1.TableName = "Table1";
			// 
			// dataColumn1
			// 
			this.dataColumn1.AllowDBNull = false;
			this.dataColumn1.Caption = "Number";
			this.dataColumn1.ColumnName = "Number";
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
			this.dataColumn3.Caption = "Type";
			this.dataColumn3.ColumnName = "Type";
			this.dataColumn3.ReadOnly = true;
			// 
			// dataColumn4
			// 
			this.dataColumn4.Caption = "Device Number";
			this.dataColumn4.ColumnName = "DeviceNumber";
			this.dataColumn4.DataType = typeof(object);
			this.dataColumn4.ReadOnly = true;
			// 
			// dataColumn5
			// 
			this.dataColumn5.Caption = "Node";
			this.dataColumn5.ColumnName = "Node";
			this.dataColumn5.DataType = typeof(object);
			this.dataColumn5.ReadOnly = true;
			// 
			// dataColumn6
			// 
			this.dataColumn6.Caption = "Auto Weigh-In CIM";
			this.dataColumn6.ColumnName = "AutoWeighInCIM";
			this.dataColumn6.DataType = typeof(object);
			// 
			// dataColumn7
			// 
			this.dataColumn7.Caption = "Auto Weigh-Out CIM";
			this.dataColumn7.ColumnName = "AutoWeighOutCIM";
			this.dataColumn7.DataType = typeof(object);
			// 
			// dataColumn8
			// 
			this.dataColumn8.Caption = "Man. Weigh-In CIM";
			this.dataColumn8.ColumnName = "ManWeighInCIM";
			this.dataColumn8.DataType = typeof(object);
			// 
			// dataColumn9
			// 
			this.dataColumn9.Caption = "Man. Weigh-Out CIM";
			this.dataColumn9.ColumnName = "ManWeighOutCIM";
			this.dataColumn9.DataType = typeof(object);
			// 
			// dataColumn10
			// 
			this.dataColumn10.Caption = "Bridge Terminal Number";
			this.dataColumn10.ColumnName = "BridgeTerminalNumber";
			this.dataColumn10.DataType = typeof(object);
			// 
			// dataColumn11
			// 
			this.dataColumn11.Caption = "Bridge Slot Number";
			this.dataColumn11.ColumnName = "BridgeSlotNumber";
			this.dataColumn11.DataType = typeof(object);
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
			// EquipmentModuleTable
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(776, 528);
			this.Controls.Add(this.dataGrid1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "EquipmentModuleTable";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Equipment Module  List";
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.EquipmentModuleTable_KeyUp);
			((System.ComponentModel.ISupportInitialize)(this.dataView1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataTable1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Methods
		/// <summary>
		/// Builds one table style whose column order and localized headers define the grid. Each
		/// width is the measured header width, wrapped at 200 pixels, plus 25; for example, a
		/// header measuring 60.4 pixels gives (int)60.4 + 25 = 85.
		/// </summary>
		private void setColumnParameters()
		{
			DataGridTableStyle dt = new DataGridTableStyle();	// Table parameters
			// Must equal dataTable1.TableName ("Table1"), or the grid ignores this style and falls
			// back to default columns.
			dt.MappingName = "Table1";
			dt.AlternatingBackColor = System.Drawing.SystemColors.ActiveBorder;

			// Used only for measuring text; disposed at the end of the method.
			Graphics g = this.CreateGraphics();
			SizeF s;
			DataGridColumnStyle dc;
			int extraPixels = 25;
            
			dc = new DataGridTextBoxColumn();
			dc.MappingName = "Number";
			dc.HeaderText = Language.getString(3840);
			s = g.MeasureString(dc.HeaderText, dataGrid1.Font, 200);
			dc.Width = (int)s.Width + extraPixels;
			dc.ReadOnly = true;
			dt.GridColumnStyles.Add(dc);

			dc = new DataGridTextBoxColumn();
			dc.MappingName = "Description";
			dc.HeaderText = Language.getString(499);
			s = g.MeasureString(dc.HeaderText, dataGrid1.Font, 200);
			dc.Width = (int)s.Width + extraPixels;
			dc.ReadOnly = true;
			dt.GridColumnStyles.Add(dc);

			// Type is sized to the widest of its header and the three type labels populateTable
			// writes (603, 3367, 3158), so every value fits, not just the header.
			dc = new DataGridTextBoxColumn();
			dc.MappingName = "Type";
			dc.HeaderText = Language.getString(952);
			SizeF s1 = g.MeasureString(Language.getString(952), dataGrid1.Font, 200);
			s = g.MeasureString(Language.getString(603), dataGrid1.Font, 200);
			if (s.Width > s1.Width)
				s1 = s;
			s = g.MeasureString(Language.getString(3367), dataGrid1.Font, 200);
			if (s.Width > s1.Width)
				s1 = s;
			s = g.MeasureString(Language.getString(3158), dataGrid1.Font, 200);
			if (s.Width > s1.Width)
				s1 = s;
			dc.Width = (int)s1.Width + extraPixels;
			dc.ReadOnly = true;
			dt.GridColumnStyles.Add(dc);

			dc = new DataGridTextBoxColumn();
			dc.MappingName = "DeviceNumber";
			dc.HeaderText = Language.getString(3368);
			s = g.MeasureString(dc.HeaderText, dataGrid1.Font, 200);
			dc.Width = (int)s.Width + extraPixels;
			dc.ReadOnly = true;
			dt.GridColumnStyles.Add(dc);

			dc = new DataGridTextBoxColumn();
			dc.MappingName = "Node";
			dc.HeaderText = Language.getString(2964);
			s = g.MeasureString(dc.HeaderText, dataGrid1.Font, 200);
			dc.Width = (int)s.Width + extraPixels;
			dc.ReadOnly = true;
			dt.GridColumnStyles.Add(dc);

			dc = new DataGridTextBoxColumn();
			dc.MappingName = "AutoWeighInCIM";
			dc.HeaderText = Language.getString(3371);
			s = g.MeasureString(dc.HeaderText, dataGrid1.Font, 200);
			dc.Width = (int)s.Width + extraPixels;
			dc.ReadOnly = true;
			dt.GridColumnStyles.Add(dc);

			dc = new DataGridTextBoxColumn();
			dc.MappingName = "AutoWeighOutCIM";
			dc.HeaderText = Language.getString(3372);
			s = g.MeasureString(dc.HeaderText, dataGrid1.Font, 200);
			dc.Width = (int)s.Width + extraPixels;
			dc.ReadOnly = true;
			dt.GridColumnStyles.Add(dc);

			dc = new DataGridTextBoxColumn();
			dc.MappingName = "ManWeighInCIM";
			dc.HeaderText = Language.getString(3373);
			s = g.MeasureString(dc.HeaderText, dataGrid1.Font, 200);
			dc.Width = (int)s.Width + extraPixels;
			dc.ReadOnly = true;
			dt.GridColumnStyles.Add(dc);

			dc = new DataGridTextBoxColumn();
			dc.MappingName = "ManWeighOutCIM";
			dc.HeaderText = Language.getString(3374);
			s = g.MeasureString(dc.HeaderText, dataGrid1.Font, 200);
			dc.Width = (int)s.Width + extraPixels;
			dc.ReadOnly = true;
			dt.GridColumnStyles.Add(dc);

			dc = new DataGridTextBoxColumn();
			dc.MappingName = "BridgeTerminalNumber";
			dc.HeaderText = Language.getString(3369);
			s = g.MeasureString(dc.HeaderText, dataGrid1.Font, 200);
			dc.Width = (int)s.Width + extraPixels;
			dc.ReadOnly = true;
			dt.GridColumnStyles.Add(dc);

			dc = new DataGridTextBoxColumn();
			dc.MappingName = "BridgeSlotNumber";
			dc.HeaderText = Language.getString(3370);
			s = g.MeasureString(dc.HeaderText, dataGrid1.Font, 200);
			dc.Width = (int)s.Width + extraPixels;
			dc.ReadOnly = true;
			dt.GridColumnStyles.Add(dc);

			dataGrid1.TableStyles.Add(dt);						// Associate these with the grid.
			g.Dispose();										// Release resources.
		}

		/// <summary>
		/// Fills one row per equipment record ordered by shortID, maps the type-specific data
		/// fields to the CIM columns, then adds bridge terminal and slot numbers from a second
		/// query.
		/// </summary>
		private void populateTable()
		{
			// Unbound while filling: Mono's DataGrid rebuilds its rows only when DataSource is set.
			dataGrid1.DataSource = null;
			DataRow dr;
			string device;
			DatabaseRow dbr = new DatabaseRow();
			// Only these three Data1 values are read, so the final else branches below apply to
			// FLOW_METER.
			dbr.GetFirstRow((byte)DatabaseRow.DataCategory.FIXED, "(Data1='SCALE_UNIT') OR (Data1='STORAGE_SCALE') OR (Data1='FLOW_METER')", "shortID ASC");
			while (!dbr.end)
			{
				dr = dataTable1.NewRow();
				dr["Number"] = dbr.shortID;
				dr["Description"] = dbr.description;
				// The device kind decides which raw data field feeds each CIM column.
				device = dbr[DatabaseRow.StandardColumn.data1];
				if (device == "SCALE_UNIT")
					dr["Type"] = Language.getString(603);
				else if (device == "STORAGE_SCALE")
					dr["Type"] = Language.getString(3367);
				else
					dr["Type"] = Language.getString(3158);

				// Device number comes from data3 and node from data2 for every kind; non-numeric
				// text shows as blank.
				dr["DeviceNumber"] = getValue(dbr[DatabaseRow.StandardColumn.data3]);

				dr["Node"] = getValue(dbr[DatabaseRow.StandardColumn.data2]);

				// Mapping by kind: SCALE_UNIT uses data4, data6, data12, data13 for auto in, auto
				// out, manual in and manual out; STORAGE_SCALE leaves both "in" columns blank and
				// uses data4 and data13; FLOW_METER leaves both "in" columns blank and uses data4
				// and data6.
				if (device == "SCALE_UNIT")
					dr["AutoWeighInCIM"] = getValue(dbr[DatabaseRow.StandardColumn.data4]);
				else
					dr["AutoWeighInCIM"] = "";

				if (device == "SCALE_UNIT")
					dr["AutoWeighOutCIM"] = getValue(dbr[DatabaseRow.StandardColumn.data6]);
				else
					dr["AutoWeighOutCIM"] = getValue(dbr[DatabaseRow.StandardColumn.data4]);

				if (device == "SCALE_UNIT")
					dr["ManWeighInCIM"] = getValue(dbr[DatabaseRow.StandardColumn.data12]);
				else
					dr["ManWeighInCIM"] = "";

				if (device == "SCALE_UNIT" || device == "STORAGE_SCALE")
					dr["ManWeighOutCIM"] = getValue(dbr[DatabaseRow.StandardColumn.data13]);
				else
					dr["ManWeighOutCIM"] = getValue(dbr[DatabaseRow.StandardColumn.data6]);

				// Number is the primary key with a unique constraint, so a second row with the
				// same shortID would make Rows.Add throw.
				dataTable1.Rows.Add(dr);
				dbr.getNextRow();
			}

			// Each bridge-slot record attaches to the equipment row with the same Number. Slot
			// records with no matching row are skipped, and equipment with no slot record keeps
			// DBNull in both bridge columns, which displays and prints as empty.
			DatabaseRow dbr2 = new DatabaseRow();
			dbr2.GetFirstRow((byte)DatabaseRow.DataCategory.FIXED,
				"Data1='PLC_BRIDGE_SLOT'", "shortID ASC");
			while (!dbr2.end)
			{
				// Find searches on the primary key column Number.
				dr = dataTable1.Rows.Find(dbr2.shortID);
				if (dr != null)
				{
					dr["BridgeTerminalNumber"] = getValue(dbr2[DatabaseRow.StandardColumn.data2]);
					dr["BridgeSlotNumber"] = getValue(dbr2[DatabaseRow.StandardColumn.data3]);
				}

				dbr2.getNextRow();
			}
			// The grid, the mouse-up lookup and the printout all read DefaultView, so this sort
			// keeps on-screen row numbers and printed order aligned with ascending Number.
			dataTable1.DefaultView.Sort = "Number ASC";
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
		/// Returns the parsed int boxed, or "" when parsing fails for any reason (null, non-numeric
		/// or out of range). For example, "12" gives 12 and "abc" gives "", so the object-typed
		/// columns show either a number or a blank.
		/// </summary>
		private object getValue(string str)
		{
			int i;

			try
			{
				i = Int32.Parse(str);
			}
			catch
			{
				return "";
			}
			return i;
		}
		#endregion

		#region Event handling
		/// <summary>
		/// Acts only when the click lands on a row (HitTest row 0 or more); header and empty-area
		/// clicks do nothing.
		/// </summary>
		private void dataGrid1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DataGrid.HitTestInfo hti = dataGrid1.HitTest(e.X, e.Y);
			if(hti.Row >= 0)
			{
				// Get some information
				DataGrid dg = (DataGrid)sender;
				// The row comes from the grid's current cell rather than the hit test; it indexes
				// the sorted DefaultView, which matches the grid's row order.
				int RowNum = dg.CurrentCell.RowNumber;
				this.Cursor = Cursors.WaitCursor;

				// Change the controlling variable so we will know if we need to update the table if the data has been changed.
				Form1.EquipmentTableChanged = false;

				// Cast to short because the Number column holds Int16.
				short number = (short)dataTable1.DefaultView[RowNum]["Number"];
				string strNumber = number.ToString();
				
				DatabaseRow dbr = new DatabaseRow();
				// Re-reads the record to learn its kind. If no record matches, no editor opens and
				// the refill check still runs.
				dbr.GetFirstRow((byte)DatabaseRow.DataCategory.FIXED,
					"shortID='" + strNumber + "' AND ((Data1='SCALE_UNIT') OR (Data1='STORAGE_SCALE') OR (Data1='FLOW_METER'))", "");
				if (!dbr.end)
				{
					if (dbr[DatabaseRow.StandardColumn.data1] == "SCALE_UNIT")
					{
					ScaleEM scaleEM = new ScaleEM(strNumber);
						scaleEM.ShowDialog();
						scaleEM.Dispose();
					}
					else if (dbr[DatabaseRow.StandardColumn.data1] == "STORAGE_SCALE")
					{
						StorageScaleEM scaleEM = new StorageScaleEM(strNumber);
						scaleEM.ShowDialog();
						scaleEM.Dispose();
					}
					else if (dbr[DatabaseRow.StandardColumn.data1] == "FLOW_METER")
					{
						FlowMeterEM fl = new FlowMeterEM(strNumber);
						fl.ShowDialog();
						fl.Dispose();
					}
				}

				// Clear must come before populateTable; otherwise re-adding existing Numbers would
				// break the unique constraint.
				if(Form1.EquipmentTableChanged)
				{
					dataTable1.Clear();
					populateTable();
				}
				this.Cursor = Cursors.Default;
			}
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// Opens the help topic for this list.
			Common.getHelp("Equipment_Modules");
		}
		// Print object selected.
		private void menuItem_Print_Click(object sender, System.EventArgs e)
		{
			// Fresh fonts for each print run; PrintPage draws with them, and they are disposed
			// after the dialog and any print started here return.
			printFont = new Font("Arial", 10);				// Text size and font for printing.
			printFontBold = new Font("Arial", 10, FontStyle.Bold);

			this.printDialog1.Document = this.docToPrint; 
			// docToPrint is reused. Removing before adding keeps exactly one PrintPage handler,
			// however many times Print is chosen.
			docToPrint.PrintPage -= new PrintPageEventHandler(docToPrint_PrintPage);
			docToPrint.PrintPage += new PrintPageEventHandler(docToPrint_PrintPage);

			// Reset on every run so a second printout starts again at the first row.
			totalTableRows = dataTable1.Rows.Count;			// Keep track of amount of data to print.
			tableRowIndex = 0;

			DialogResult result = printDialog1.ShowDialog();
			if (result == DialogResult.OK)
			{
				docToPrint.Print();
			}
			printFont.Dispose();
			printFontBold.Dispose();
		}
		
		// Actual printing occurs in this event handler.
		private void docToPrint_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			// Set some local variables
			float linesPerPage = 0;							// Printer parameters.
			float y = 0;
			int pageLine = 0;

			// One width per grid column in grid order, 890 units in total. Text is clipped to
			// these widths on paper.
			float[] cellSize = {65f, 100f, 100f, 80f, 65f, 80f, 80f, 80f, 80f, 80f, 80f};	// Column widths.

			float[] cellX = new Single[11];						// Position of columns.
			float x0 = e.MarginBounds.Left;
			// Running sum of widths: cellX[0] is the left margin, cellX[1] is margin + 65,
			// cellX[2] is margin + 165, and so on.
			for (int i = 0; i < 11; i++)
			{
				cellX[i] = x0;
				x0 += cellSize[i];
			}

			float yTop;
			yTop = e.MarginBounds.Top;
			string str	= null;

			// For example, a 900-unit margin height and a 15-unit line give 60. pageLine is local,
			// so each page starts at slot 0 and repeats the title and headings; only the row
			// counters carry over.
			linesPerPage = e.MarginBounds.Height / printFont.GetHeight(e.Graphics);	// Calculate the number of lines per page.

			// pageLine counts line slots on the current page. The title takes slots 0-1, the
			// headings 2-4 and the rule 5, and data starts at slot 6. With 60 lines per page, that
			// leaves 54 data rows on each page. If the table is empty, nothing is drawn.
			while(pageLine < linesPerPage && totalTableRows > 0)				// Print each row in grid.	
			{
				y = yTop + (pageLine * printFont.GetHeight(e.Graphics));
				if (pageLine == 0)  // Print title.
				{
					e.Graphics.DrawString(this.Text, printFontBold, Brushes.Black, cellX[0], y);
					pageLine += 2;
				}
				else if (pageLine == 2)	// Print headings.
				{
					// Header text
					str = Language.getString(3840);
					// Heading cells are three lines tall so wrapped headings fill slots 2 to 4
					// before the rule.
					RectangleF rect = new RectangleF(cellX[0], y, cellSize[0], 3 * printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFontBold, Brushes.Black,  rect);
					str = Language.getString(499);
					rect = new RectangleF(cellX[1], y, cellSize[1], 3 * printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFontBold, Brushes.Black,  rect);
					str = Language.getString(952);
					rect = new RectangleF(cellX[2], y, cellSize[2], 3 * printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFontBold, Brushes.Black,  rect);
					str = Language.getString(3368);
					rect = new RectangleF(cellX[3], y, cellSize[3], 3 * printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFontBold, Brushes.Black,  rect);
					str = Language.getString(2964);
					rect = new RectangleF(cellX[4], y, cellSize[4], 3 * printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFontBold, Brushes.Black,  rect);
					str = Language.getString(3371);
					rect = new RectangleF(cellX[5], y, cellSize[5], 3 * printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFontBold, Brushes.Black,  rect);
					str = Language.getString(3372);
					rect = new RectangleF(cellX[6], y, cellSize[6], 3 * printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFontBold, Brushes.Black,  rect);
					str = Language.getString(3373);
					rect = new RectangleF(cellX[7], y, cellSize[7], 3 * printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFontBold, Brushes.Black,  rect);
					str = Language.getString(3374);
					rect = new RectangleF(cellX[8], y, cellSize[8], 3 * printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFontBold, Brushes.Black,  rect);
					str = Language.getString(3369);
					rect = new RectangleF(cellX[9], y, cellSize[9], 3 * printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFontBold, Brushes.Black,  rect);
					str = Language.getString(3370);
					rect = new RectangleF(cellX[10], y, cellSize[10], 3 * printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFontBold, Brushes.Black,  rect);
					pageLine += 3;
				}
				else if (pageLine == 5)	// Print a line below the cells.
				{
					Pen linePen = new Pen(Color.Black, 1);
					for (int i = 0; i < 11; i++)
						e.Graphics.DrawLine(linePen, cellX[i], y, cellX[i]+cellSize[i] - 5, y);
					linePen.Dispose();

					pageLine += 1;
				}
				else	// Print information from the DataSet (grid).
				{
					// This prints the data in the DataSet.
					DataRowView row = dataTable1.DefaultView[tableRowIndex];
					// First print the number.
					str = row["Number"].ToString();
					// The rectangle is one line high, so any part of a value that would wrap to a
					// second line is cut off.
					RectangleF rect = new RectangleF(cellX[0], y, cellSize[0], printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFont, Brushes.Black,  rect);

					// Then print the description.
					str = row["Description"].ToString();
					rect = new RectangleF(cellX[1], y, cellSize[1], printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFont, Brushes.Black,  rect);

					// Print the Type
					str = row["Type"].ToString();
					rect = new RectangleF(cellX[2], y, cellSize[2], printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFont, Brushes.Black,  rect);

					// Print the device number
					str = row["DeviceNumber"].ToString();
					rect = new RectangleF(cellX[3], y, cellSize[3], printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFont, Brushes.Black,  rect);

					// Print the node number
					str = row["Node"].ToString();
					rect = new RectangleF(cellX[4], y, cellSize[4], printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFont, Brushes.Black,  rect);

					// Then print the Auto In
					str = row["AutoWeighInCIM"].ToString();
					rect = new RectangleF(cellX[5], y, cellSize[5], printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFont, Brushes.Black,  rect);

					// Then print the Auto Out
					str = row["AutoWeighOutCIM"].ToString();
					rect = new RectangleF(cellX[6], y, cellSize[6], printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFont, Brushes.Black,  rect);

					// Then print the man in
					str = row["ManWeighInCIM"].ToString();
					rect = new RectangleF(cellX[7], y, cellSize[7], printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFont, Brushes.Black,  rect);

					// Then print the man out
					str = row["ManWeighOutCIM"].ToString();
					rect = new RectangleF(cellX[8], y, cellSize[8], printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFont, Brushes.Black,  rect);

					// Then print the terminal number
					str = row["BridgeTerminalNumber"].ToString();
					rect = new RectangleF(cellX[9], y, cellSize[9], printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFont, Brushes.Black,  rect);

					// Then print the slot number
					str = row["BridgeSlotNumber"].ToString();
					rect = new RectangleF(cellX[10], y, cellSize[10], printFont.GetHeight(e.Graphics));
					e.Graphics.DrawString(str, printFont, Brushes.Black,  rect);

					// Advancing both counters and decrementing the remaining count here is what
					// lets the next page resume at the right row.
					pageLine += 1;
					tableRowIndex += 1;
					totalTableRows -= 1;
				}
				// If there are still rows to print, indicate more pages.
				if (totalTableRows > 0)
					e.HasMorePages = true;
				else
					e.HasMorePages = false;
			}
		}
		
		
		/// <summary>
		/// Checked on every key press, so normal cell navigation returns as soon as a refill adds
		/// rows.
		/// </summary>
		private void dataGrid1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Taken as input, the key does not move to a cell that an empty list lacks.
			if (dataTable1.Rows.Count == 0)
				e.IsInputKey = true;
		}

		/// <summary>
		/// KeyPreview is set, so the form gets Escape even while the grid has focus.
		/// </summary>
		private void EquipmentModuleTable_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)				// Escape ends the form.
			{
				e.Handled = true;
				Close();
			}
		}

		private void EquipmentModuleTable_Closing(object sender, CancelEventArgs e)
		{
			// Undoes the Common.PushForm registration made in the constructor.
			Common.PopForm(sender);							// Remove this form from the stack of forms to close.
		}
		#endregion
	}
}
