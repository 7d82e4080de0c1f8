/*
 * Shows a read-only grid of the scale-control, flow-meter and operator-action records read through
 * DatabaseRow from table 5, one row per record. Each kind fills only the columns it uses and
 * leaves the rest blank. The constructor sizes the column styles to their headers, then fills the
 * table, which is sorted by number. A click on a row opens the editor dialog for that record's
 * kind and refills the grid if Form1.EquipmentTableChanged became true meanwhile. Printing pages
 * through the sorted view, with totalTableRows and tableRowIndex carried from one PrintPage call
 * to the next.
 */
namespace Qi_PC_Tool
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data;
	using System.Data.OleDb;
	using System.Resources;

	/// <summary>
	/// Summary description for ControlModuleTable.
	/// </summary>
	public class ControlModuleTable : System.Windows.Forms.Form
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

		/// <summary>
		/// One PrintDocument is reused for every print job, so menuItem_Print_Click must keep
		/// exactly one PrintPage handler attached to it.
		/// </summary>
		private System.Drawing.Printing.PrintDocument docToPrint = new System.Drawing.Printing.PrintDocument();
		private System.Drawing.Font printFont;
		private System.Drawing.Font printFontBold;
		/// <summary>
		/// Rows still to print; it counts down across PrintPage calls, and HasMorePages is derived
		/// from it.
		/// </summary>
		private int totalTableRows = 0;
		/// <summary>
		/// Position in dataTable1.DefaultView of the next row to print; it persists between pages
		/// so each page resumes where the last one stopped.
		/// </summary>
		private int tableRowIndex  = 0;
		private System.Data.DataColumn dataColumn6;
		private System.Data.DataColumn dataColumn7;
		private System.Data.DataColumn dataColumn8;
		private System.Data.DataColumn dataColumn9;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Used only to turn stored output codes into display text through GetDisplayString.
		/// </summary>
		private OutputComboBox OutputCB;

		private System.Data.DataColumn dataColumn10;
		/// <summary>
		/// Used only to turn stored input codes into display text through GetDisplayString.
		/// </summary>
		private InputComboBox InputCB;

		public ControlModuleTable()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Set after InitializeComponent so the localized title replaces the designer title;
			// the printout's title line also prints this.Text.
			this.Text = Language.getString(3847);		
		    // Both combo boxes are filled before populateTable, which calls GetDisplayString on
		    // them for every row.
		    OutputCB= new OutputComboBox();
			OutputCB.OutputComboBoxPopulateChoicesAndValues();

			InputCB= new InputComboBox();
			InputCB.InputComboBoxPopulateChoicesAndValues();

			// Must run before populateTable, which reads TableStyles[0] to hide each column's
			// TextBox.
			setColumnParameters();
			populateTable();
			// Keys that move the current cell would fail in an empty list under Mono.
			dataGrid1.PreviewKeyDown += new PreviewKeyDownEventHandler(dataGrid1_PreviewKeyDown);

            this.Cursor = Cursors.Default;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ControlModuleTable_Closing);
			// Paired with Common.PopForm in ControlModuleTable_Closing.
			Common.PushForm(this);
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ControlModuleTable));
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
																																 this.dataColumn10});
			this.dataTable1.TableName = "Table1";
			// 
			// dataColumn1
			// 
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
			this.dataColumn4.Caption = "Fast Feed Type";
			this.dataColumn4.ColumnName = "FastFeedType";
			this.dataColumn4.ReadOnly = true;
			// 
			// dataColumn5
			// 
			this.dataColumn5.Caption = "Fast Feed FCE Out";
			this.dataColumn5.ColumnName = "FastFeedFCEOut";
			this.dataColumn5.MaxLength = 25;
			this.dataColumn5.ReadOnly = true;
			// 
			// dataColumn6
			// 
			this.dataColumn6.Caption = "Fine Feed FCE Source";
			this.dataColumn6.ColumnName = "FineFeedFCESource";
			// 
			// dataColumn7
			// 
			this.dataColumn7.Caption = "Fine Feed FCE Out";
			this.dataColumn7.ColumnName = "FineFeedFCEOut";
			// 
			// dataColumn8
			// 
			this.dataColumn8.Caption = "GIW/LIW Selector Out";
			this.dataColumn8.ColumnName = "GIWLIWSelectorOut";
			// 
			// dataColumn9
			// 
			this.dataColumn9.Caption = "Enable Manual Weigh";
			this.dataColumn9.ColumnName = "EnableManualWeigh";
			// 
			// dataColumn10
			// 
			this.dataColumn10.Caption = "Hand Add Ack. In";
			this.dataColumn10.ColumnName = "HandAddAckIn";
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
			// ControlModuleTable
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(776, 528);
			this.Controls.Add(this.dataGrid1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "ControlModuleTable";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Control Module  List";
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ControlModuleTable_KeyUp);
			((System.ComponentModel.ISupportInitialize)(this.dataView1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataTable1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		

		/// <summary>
		/// set the table style for the grid with columns and column widths
		/// for displaying the equipment table 
		/// </summary>
		/// 
		private void setColumnParameters()
		{
			// The style applies only while MappingName matches dataTable1.TableName, set to
			// "Table1" in InitializeComponent.
			DataGridTableStyle tableStyle = new DataGridTableStyle();
			tableStyle.MappingName = "Table1";
			tableStyle.AlternatingBackColor = SystemColors.ActiveBorder;
			
			// Used only to measure header text, and disposed at the end of the method.
			Graphics	graphics = CreateGraphics();
			SizeF		size;

			// Each width is the measured text width, truncated, plus 25. For example, a header
			// measuring 48.6 gives 48 + 25 = 73. The 200 passed to MeasureString caps the layout
			// width, so longer text wraps instead of widening the column.
			int measureColWidth = 25;
			DataGridColumnStyle numberColumn = new DataGridTextBoxColumn();
			// The first two columns take their names from the table by index; the rest use literal
			// names that must match the ColumnName values set in InitializeComponent.
			numberColumn.MappingName = dataTable1.Columns[0].ColumnName;
			numberColumn.HeaderText  = Language.getString(3840);	// Number
			size = graphics.MeasureString(numberColumn.HeaderText, dataGrid1.Font, 200);
			numberColumn.Width       = (int)size.Width + measureColWidth;
			numberColumn.ReadOnly    = true;
			tableStyle.GridColumnStyles.Add(numberColumn);

			DataGridColumnStyle descriptionColumn = new DataGridTextBoxColumn();
			descriptionColumn.MappingName = dataTable1.Columns[1].ColumnName; // Description
			descriptionColumn.HeaderText  = Language.getString(499);
			size = graphics.MeasureString(descriptionColumn.HeaderText, dataGrid1.Font, 200);
			descriptionColumn.Width       = (int)size.Width + measureColWidth;
			descriptionColumn.ReadOnly    = true;
			tableStyle.GridColumnStyles.Add(descriptionColumn);

			DataGridColumnStyle typeColumn = new DataGridTextBoxColumn();
			typeColumn.MappingName = "Type";
			typeColumn.HeaderText  = Language.getString(952);
			// need to find longest of the header and the type names
			SizeF tempsize;
			// The Type column is sized to the widest of its header and the three labels that
			// populateTable writes into Type, so every label fits.
			size = graphics.MeasureString(Language.getString(952), dataGrid1.Font, 200);
			tempsize = graphics.MeasureString(Language.getString(603), dataGrid1.Font, 200);
			if(tempsize.Width > size.Width)
				size = tempsize;
			tempsize = graphics.MeasureString(Language.getString(3158), dataGrid1.Font, 200);
			if(tempsize.Width > size.Width)
				size = tempsize;
			tempsize = graphics.MeasureString(Language.getString(3781), dataGrid1.Font, 200);
			if(tempsize.Width > size.Width)
				size = tempsize;

			typeColumn.Width       = (int)size.Width + measureColWidth;
			typeColumn.ReadOnly    = true;
			tableStyle.GridColumnStyles.Add(typeColumn);

			DataGridColumnStyle fastFeedTypeColumn = new DataGridTextBoxColumn();
			fastFeedTypeColumn.MappingName = "FastFeedType";
			fastFeedTypeColumn.HeaderText  = Language.getString(3356);
			size = graphics.MeasureString(fastFeedTypeColumn.HeaderText, dataGrid1.Font, 200);
			fastFeedTypeColumn.Width       = (int)size.Width + measureColWidth;
			fastFeedTypeColumn.ReadOnly    = true;
			tableStyle.GridColumnStyles.Add(fastFeedTypeColumn);			

			DataGridColumnStyle fastFeedCEOutColumn = new DataGridTextBoxColumn();
			fastFeedCEOutColumn.MappingName = "FastFeedFCEOut";
			fastFeedCEOutColumn.HeaderText  = Language.getString(3357);
			size = graphics.MeasureString(fastFeedCEOutColumn.HeaderText, dataGrid1.Font, 200);
			fastFeedCEOutColumn.Width       = (int)size.Width + measureColWidth;
			fastFeedCEOutColumn.ReadOnly    = true;
			tableStyle.GridColumnStyles.Add(fastFeedCEOutColumn);
					
			DataGridColumnStyle fineFeedSourceColumn = new DataGridTextBoxColumn();
			fineFeedSourceColumn.MappingName = "FineFeedFCESource";
			fineFeedSourceColumn.HeaderText  = Language.getString(3472);
			size = graphics.MeasureString(fineFeedSourceColumn.HeaderText, dataGrid1.Font, 200);
			fineFeedSourceColumn.Width       = (int)size.Width + measureColWidth;
			fineFeedSourceColumn.ReadOnly    = true;
			tableStyle.GridColumnStyles.Add(fineFeedSourceColumn);	

			DataGridColumnStyle fineFeedCEOutColumn = new DataGridTextBoxColumn();
			fineFeedCEOutColumn.MappingName = "FineFeedFCEOut";
			fineFeedCEOutColumn.HeaderText  = Language.getString(3358);
			size = graphics.MeasureString(fineFeedCEOutColumn.HeaderText, dataGrid1.Font, 200);
			fineFeedCEOutColumn.Width       = (int)size.Width + measureColWidth;
			fineFeedCEOutColumn.ReadOnly    = true;
			tableStyle.GridColumnStyles.Add(fineFeedCEOutColumn);

			DataGridColumnStyle giwLiwCEOutColumn = new DataGridTextBoxColumn();
			giwLiwCEOutColumn.MappingName = "GIWLIWSelectorOut";
			giwLiwCEOutColumn.HeaderText  = Language.getString(3361);
			size = graphics.MeasureString(giwLiwCEOutColumn.HeaderText, dataGrid1.Font, 200);
			giwLiwCEOutColumn.Width       = (int)size.Width + measureColWidth;
			giwLiwCEOutColumn.ReadOnly    = true;
			tableStyle.GridColumnStyles.Add(giwLiwCEOutColumn);

			DataGridColumnStyle enableManualWeighColumn = new DataGridTextBoxColumn();
			enableManualWeighColumn.MappingName = "EnableManualWeigh";
			enableManualWeighColumn.HeaderText  = Language.getString(3812);
			size = graphics.MeasureString(enableManualWeighColumn.HeaderText, dataGrid1.Font, 200);
			enableManualWeighColumn.Width       = (int)size.Width + measureColWidth;
			enableManualWeighColumn.ReadOnly    = true;
			tableStyle.GridColumnStyles.Add(enableManualWeighColumn);

			DataGridColumnStyle handAddAckColumn = new DataGridTextBoxColumn();
			handAddAckColumn.MappingName = "HandAddAckIn";
			handAddAckColumn.HeaderText  = Language.getString(3362);
			size = graphics.MeasureString(handAddAckColumn.HeaderText, dataGrid1.Font, 200);
			handAddAckColumn.Width       = (int)size.Width + measureColWidth;
			handAddAckColumn.ReadOnly    = true;
			tableStyle.GridColumnStyles.Add(handAddAckColumn);

			dataGrid1.TableStyles.Add(tableStyle);
			graphics.Dispose();		
		}

		/// <summary>
		/// Fill the datagrid table with the database data
		/// </summary>
		private void populateTable()
		{
			// Unbound while filling: Mono's DataGrid rebuilds its rows only when DataSource is set.
			dataGrid1.DataSource = null;
			DataRow row;
			DatabaseRow DR = new DatabaseRow();
			
			// get the scale cms
			DR.GetFirstRow(5, "Data1='SCALE_CONTROL'", "shortID ASC");
			while (!DR.end)
			{
				row = dataTable1.NewRow();
				row["Number"]		= DR.shortID;
				row["Description"]	= DR.description;
				row["Type"] = Language.getString(603);

				bool showOutput = false;
				// For scale rows, data10 holds the fast feed mode. Only Independent and Concurrent
				// show the output from data8; None shows a localized word; any other value leaves
				// both columns blank.
				string tstr = DR[DatabaseRow.StandardColumn.data10];
				if(tstr == "None")
					row["FastFeedType"] = Language.getString(23);
				else if(tstr == "Independent")
				{
					row["FastFeedType"] = Language.getString(235);
					showOutput = true;
				}
				else if(tstr == "Concurrent")
				{
					row["FastFeedType"] = Language.getString(798);
					showOutput = true;
				}
				else
					row["FastFeedType"] = "";

				if (showOutput)
					row["FastFeedFCEOut"] = OutputCB.GetDisplayString(DR[DatabaseRow.StandardColumn.data8]);
				else
					row["FastFeedFCEOut"] = "";
							
				// fine
				tstr = DR[DatabaseRow.StandardColumn.data4];
				// SCLBRD means the fine feed comes from the scale board, and the GIW/LIW selector
				// output is read from data11. Any other value in data4 is itself taken as the
				// fine-feed output code and shown through OutputCB, with the selector left blank.
				if(tstr == "SCLBRD")
				{
					row["FineFeedFCESource"] = Language.getString(3360); // Scale Board
					row["FineFeedFCEOut"] = "";
					row["GIWLIWSelectorOut"] = OutputCB.GetDisplayString(DR[DatabaseRow.StandardColumn.data11]);
				}
				else
				{
					row["FineFeedFCESource"] = Language.getString(3359);//FW EXT
					row["FineFeedFCEOut"] = OutputCB.GetDisplayString(tstr);
					row["GIWLIWSelectorOut"] = "";
				}

				// Columns that this kind does not use are set to empty text, so the grid and the
				// printout show blanks.
				row["EnableManualWeigh"] = "";
		
				row["HandAddAckIn"] = "";
		
				dataTable1.Rows.Add(row);
				DR.getNextRow();
			}

			// flow meters
			DR.GetFirstRow(5, "Data1='FLOW_METER'", "shortID ASC");
			while (!DR.end)
			{
				row = dataTable1.NewRow();
				row["Number"]		= DR.shortID;
				row["Description"]	= DR.description;
				row["Type"] = Language.getString(3158);

				bool showOutput = false;
				// Flow meters keep the fast feed mode in data11 and its output in data10, the
				// reverse of the scale layout. data9 holds the manual weigh input, and the fine
				// feed columns stay blank.
				string tstr = DR[DatabaseRow.StandardColumn.data11];
				if(tstr == "None")
					row["FastFeedType"] = Language.getString(23);
				else if(tstr == "Independent")
				{
					row["FastFeedType"] = Language.getString(235);
					showOutput = true;
				}
				else if(tstr == "Concurrent")
				{
					row["FastFeedType"] = Language.getString(798);
					showOutput = true;
				}
				else
					row["FastFeedType"] = "";

				if (showOutput)
					row["FastFeedFCEOut"] = OutputCB.GetDisplayString(DR[DatabaseRow.StandardColumn.data10]);
				else
					row["FastFeedFCEOut"] = "";
							
				// fine
				tstr = DR[DatabaseRow.StandardColumn.data9];
				row["EnableManualWeigh"] = InputCB.GetDisplayString(tstr);
				row["FineFeedFCESource"] = "";
				row["FineFeedFCEOut"] = "";
				row["GIWLIWSelectorOut"] = "";		
				row["HandAddAckIn"] = "";
		
				dataTable1.Rows.Add(row);
				DR.getNextRow();
			}
			// operator actions
			DR.GetFirstRow(5, "Data1='OPERATOR_ACTION'", "shortID ASC");
			while (!DR.end)
			{
				row = dataTable1.NewRow();
				row["Number"]		= DR.shortID;
				row["Description"]	= DR.description;
				row["Type"] = Language.getString(3781);
				// Operator actions fill only HandAddAckIn, read from data6 as an input code.
				row["HandAddAckIn"] = InputCB.GetDisplayString(DR[DatabaseRow.StandardColumn.data6]);
				row["FastFeedType"] = "";
				row["FastFeedFCEOut"] = "";
				row["FineFeedFCESource"] = "";
				row["FineFeedFCEOut"] = "";
				row["GIWLIWSelectorOut"] = "";		
				row["EnableManualWeigh"] = "";
				dataTable1.Rows.Add(row);
				DR.getNextRow();
			}
			// Make it sorted by number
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
		/// Used to bring up the control module form and to respond to a
		/// mouse click on a row in the grid control.
		/// </summary>
		///
		private void dataGrid1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DataGrid.HitTestInfo		hitTestInfo;

			hitTestInfo = dataGrid1.HitTest(e.X,e.Y);
			// HitTest gives Row -1 for the headers, the caption or empty space, so only clicks on
			// a data row open an editor.
			if(hitTestInfo.Row >= 0)
			{
				DataGrid me = (DataGrid) sender;
				// The row index refers to the sorted DefaultView, which is what the grid displays,
				// not to dataTable1.Rows.
				int dataTableRow = me.CurrentCell.RowNumber;
				this.Cursor = Cursors.WaitCursor;
				// Cleared before the editor opens and checked after it closes; the table is
				// refilled only if it became true in between.
				Form1.EquipmentTableChanged = false;

				// The cast is to short because the Number column is typed Int16, and unboxing
				// needs that exact type.
				short number = (short) dataTable1.DefaultView[dataTableRow]["Number"];
				string tstr = number.ToString();
				
				
				DatabaseRow DR = new DatabaseRow();
				// The filter limits the lookup to the three kinds this grid lists and reads only
				// the first match.
				DR.GetFirstRow(5, "shortID='" +tstr + "' AND ((Data1='SCALE_CONTROL') OR (Data1='FLOW_METER') OR (Data1='OPERATOR_ACTION'))", "");

				// If no record matches, no editor opens, but the refill check below still runs.
				if (!DR.end)
				{
					// now see which type it is and call the appropriate cm editor
					if(DR[DatabaseRow.StandardColumn.data1] == "SCALE_CONTROL")
					{
						// Each editor gets the number as text, runs modally, and is disposed once
						// it closes.
						ScaleCM scalecm = new ScaleCM(tstr);
						scalecm.ShowDialog();
						scalecm.Dispose();
					}
					else if(DR[DatabaseRow.StandardColumn.data1] == "FLOW_METER")
					{
						FlowMeterCM fmcm = new FlowMeterCM(tstr);
						fmcm.ShowDialog();
						fmcm.Dispose();
					}
					else if(DR[DatabaseRow.StandardColumn.data1] == "OPERATOR_ACTION")
					{
						OperatorActionsCM opcm = new OperatorActionsCM(tstr);
						opcm.ShowDialog();
						opcm.Dispose();
					}
				
				}
				if (Form1.EquipmentTableChanged)
				{
					// Cleared first because populateTable only appends; without this, every row
					// would appear twice.
					dataTable1.Clear();
					populateTable();
				}

				this.Cursor = Cursors.Default;
			}
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// The help topic key for this form.
			Common.getHelp("Control_Modules");
		}

		#region Print the equipment grid
		/// <summary>
		/// event handler for the MenuItem_Print handler.
		/// opens the dialog box to get the device to print
		/// to, then calls "docToPrint.Print()" which events
		/// print_PrintPage(object sender, PrintPageEventArgs ev)
		/// </summary>
		private void menuItem_Print_Click(object sender, System.EventArgs e)
		{
			// The fonts live only for this print job. Print runs the PrintPage calls before it
			// returns, so disposing them afterwards is after the last page.
			printFont = new Font("Arial", 10);
			printFontBold = new Font("Arial", 10, FontStyle.Bold);

			printDialog1.Document            = docToPrint;
			// Removing and then adding keeps exactly one handler attached, however many times
			// Print is chosen.
			docToPrint.PrintPage            -= new System.Drawing.Printing.PrintPageEventHandler(docToPrint_PrintPage);
			docToPrint.PrintPage            += new System.Drawing.Printing.PrintPageEventHandler(docToPrint_PrintPage);
			// Both counters are reset on every Print choice, so each job starts at the first
			// sorted row.
			totalTableRows 					 = dataTable1.Rows.Count;
			tableRowIndex  					 = 0;

			DialogResult dialogResult         = printDialog1.ShowDialog();
			if(dialogResult == DialogResult.OK)
			{
				docToPrint.Print();
			}
			printFont.Dispose();
			printFontBold.Dispose();
		}

		/// <summary>
		/// Called by system and prints entire output to the printer
		/// based on the contents of the DocumentToPrint object.
		/// </summary>	
		private void docToPrint_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs ev)
		{
			float linesPerPage =0;
			float topofPrintable = 0;
			int index = 0;

			// Fixed widths, in the same units as MarginBounds, in the order the columns are
			// printed; together they span 895.
			float[] colWidth = new float[] {
											   65,//Number
											   100,//Description
											   85,//Type
											   100,//Fast Feed Type
											   80,//Fast Feed FCE Out
											   100,//Fine Feed FCE Source
											   80,//Fine Feed FCE Out
											   95,//GIW/LIW Selector Out
											   110, //Enable Manual Weigh
											   80 //Hand Add Ack. In
										   };

			// left holds running offsets from the margin: left[0] is the margin, left[1] is margin
			// + 65, left[2] is margin + 165, and so on.
			float[]   left = new float[colWidth.Length];
			float x = ev.MarginBounds.Left;
			for(int i = 0 ; i < colWidth.Length ; i++)
			{
				left[i] = x;
				x +=  colWidth[i];
			}
			float y = ev.MarginBounds.Top;
			string str = null;

			// Calculate the number of lines per page.
			linesPerPage = ev.MarginBounds.Height / printFont.GetHeight(ev.Graphics);
			// index counts line slots on this page and restarts at 0 on each call. Every page
			// therefore repeats the title (slots 0–1), the headings (slots 2–3) and the rule (slot
			// 4), then prints data from slot 5. With no rows, nothing is drawn and HasMorePages
			// keeps its default.
			while( index < linesPerPage && totalTableRows > 0)
			{
				topofPrintable =  y + index * printFont.GetHeight(ev.Graphics);
				if(index == 0)
				{	
					// The first line is the title.
					ev.Graphics.DrawString(this.Text, printFontBold, Brushes.Black, left[0], topofPrintable);
					index += 2;
				}
				else if(index == 2)
				{
					// The second line is the column headings.
					str   = Language.getString(3840);
					// Heading rectangles are two lines high and one column wide, so long headings
					// wrap onto a second line instead of running into the next column.
					RectangleF  rect = new RectangleF(left[0],topofPrintable, colWidth[0], 2 * printFont.GetHeight(ev.Graphics));
					ev.Graphics.DrawString(str, printFontBold, Brushes.Black, rect);

					str   = Language.getString(499); 
					rect = new RectangleF(left[1],topofPrintable, colWidth[1], 2 * printFont.GetHeight(ev.Graphics));
					ev.Graphics.DrawString(str, printFontBold, Brushes.Black, rect);

					str   = Language.getString(952); 
					rect = new RectangleF(left[2],topofPrintable, colWidth[2], 2 * printFont.GetHeight(ev.Graphics));
					ev.Graphics.DrawString(str, printFontBold, Brushes.Black, rect);

					str   = Language.getString(3356); 
					rect = new RectangleF(left[3],topofPrintable, colWidth[3], 2 * printFont.GetHeight(ev.Graphics));
					ev.Graphics.DrawString(str, printFontBold, Brushes.Black, rect);

					str   = Language.getString(3357); 
					rect = new RectangleF(left[4],topofPrintable, colWidth[4], 2 * printFont.GetHeight(ev.Graphics));
					ev.Graphics.DrawString(str, printFontBold, Brushes.Black, rect);

					str   = Language.getString(3472); 
					rect = new RectangleF(left[5],topofPrintable, colWidth[5], 2 * printFont.GetHeight(ev.Graphics));
					ev.Graphics.DrawString(str, printFontBold, Brushes.Black, rect);

					str   = Language.getString(3358); 
					rect = new RectangleF(left[6],topofPrintable, colWidth[6], 2 * printFont.GetHeight(ev.Graphics));
					ev.Graphics.DrawString(str, printFontBold, Brushes.Black, rect);

					str   = Language.getString(3361); 
					rect = new RectangleF(left[7],topofPrintable, colWidth[7], 2 * printFont.GetHeight(ev.Graphics));
					ev.Graphics.DrawString(str, printFontBold, Brushes.Black, rect);

					str   = Language.getString(3812); 
					rect = new RectangleF(left[8],topofPrintable, colWidth[8], 2 * printFont.GetHeight(ev.Graphics));
					ev.Graphics.DrawString(str, printFontBold, Brushes.Black, rect);

					str   = Language.getString(3362); 
					rect = new RectangleF(left[9],topofPrintable, colWidth[9], 2 * printFont.GetHeight(ev.Graphics));
					ev.Graphics.DrawString(str, printFontBold, Brushes.Black, rect);

					index += 2;
				}
				else if(index == 4)
				{
					// The third line is lines under the column headings.
					Pen		pen  = new Pen(Color.Black, 1);
					for(int i = 0 ; i < colWidth.Length ; i++)
					{
						// Each rule stops 5 short of its column's width, leaving a gap between
						// columns.
						ev.Graphics.DrawLine(pen, left[i],topofPrintable,
													left[i]+colWidth[i] - 5,topofPrintable);
					}
					pen.Dispose();
					index++;
				}
				else
				{
					// Every other line is a piece of data from the table.
					DataRowView dataRow = dataTable1.DefaultView[tableRowIndex];
					
					str = dataRow["Number"].ToString();	//Number
					// Data rectangles are one line high, so text longer than its column is cut off
					// at the rectangle.
					RectangleF rect = new RectangleF(left[0], topofPrintable, colWidth[0], printFont.GetHeight(ev.Graphics));
					ev.Graphics.DrawString(str, printFont, Brushes.Black, rect);

					str = dataRow["Description"].ToString();//Description
					rect = new RectangleF(left[1], topofPrintable, colWidth[1], printFont.GetHeight(ev.Graphics));
					ev.Graphics.DrawString(str, printFont, Brushes.Black, rect);

					str = dataRow["Type"].ToString();//Type
					rect = new RectangleF(left[2], topofPrintable, colWidth[2], printFont.GetHeight(ev.Graphics));
					ev.Graphics.DrawString(str, printFont, Brushes.Black, rect);

					str = dataRow["FastFeedType"].ToString();//Fasst Feed Type
					rect = new RectangleF(left[3], topofPrintable, colWidth[3], printFont.GetHeight(ev.Graphics));
					ev.Graphics.DrawString(str, printFont, Brushes.Black, rect);

					str = dataRow["FastFeedFCEOut"].ToString();//Fast Feed FCE out
					rect = new RectangleF(left[4], topofPrintable, colWidth[4], printFont.GetHeight(ev.Graphics));
					ev.Graphics.DrawString(str, printFont, Brushes.Black, rect);
					str = dataRow["FineFeedFCESource"].ToString();//Fine Feed FCE Sourcee
					rect = new RectangleF(left[5], topofPrintable, colWidth[5], printFont.GetHeight(ev.Graphics));
					ev.Graphics.DrawString(str, printFont, Brushes.Black, rect);

					str = dataRow["FineFeedFCEOut"].ToString();//FIne feed FCE out
					rect = new RectangleF(left[6], topofPrintable, colWidth[6], printFont.GetHeight(ev.Graphics));
					ev.Graphics.DrawString(str, printFont, Brushes.Black, rect);
				
					str = dataRow["GIWLIWSelectorOut"].ToString();//GIW/LIW selector Out
					rect = new RectangleF(left[7], topofPrintable, colWidth[7], printFont.GetHeight(ev.Graphics));
					ev.Graphics.DrawString(str, printFont, Brushes.Black, rect);

					str = dataRow["EnableManualWeigh"].ToString();//Enable manual weigh
					rect = new RectangleF(left[8], topofPrintable, colWidth[8], printFont.GetHeight(ev.Graphics));
					ev.Graphics.DrawString(str, printFont, Brushes.Black, rect);

					str = dataRow["HandAddAckIn"].ToString();//Hand add Ack In
					rect = new RectangleF(left[9], topofPrintable, colWidth[9], printFont.GetHeight(ev.Graphics));
					ev.Graphics.DrawString(str, printFont, Brushes.Black, rect);
					
					index++;
					tableRowIndex++;
					// Only data lines consume rows; title, heading and rule slots leave both
					// counters alone.
					totalTableRows--;
				}
				// Set on every pass, so the value from the last line drawn decides whether
				// PrintPage is called again.
				if(totalTableRows > 0)
					ev.HasMorePages = true;
				else
					ev.HasMorePages = false;
			}
		}
		#endregion

		/// <summary>
		/// Acts only while the table has no rows; otherwise the grid treats keys as usual.
		/// </summary>
		private void dataGrid1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Taken as input, the key does not move to a cell that an empty list lacks.
			if (dataTable1.Rows.Count == 0)
				e.IsInputKey = true;
		}

		/// <summary>
		/// KeyPreview is on, so Escape reaches the form even while the grid has focus.
		/// </summary>
		private void ControlModuleTable_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				e.Handled = true;
				Close();
			}
		}

		private void ControlModuleTable_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// sender is this form, the one pushed in the constructor.
			Common.PopForm(sender);
		}
	}
}
