using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.Windows.Forms;
using TerminalStandIn;

namespace Qi_PC_Tool.Tests
{
    /// <summary>
    /// Helpers of the equipment module and material path page tests: rows put straight into the
    /// stand-in, the main window's grid, and the list windows' row click, printout and Escape.
    /// </summary>
    internal static class PageTestSupport
    {
        private static int entryIDs = 0;

        /// <summary>A row of the stand-in's table with every slot empty but its IDs and type.</summary>
        public static DataRow AddRow(TerminalServer terminal, int table, string shortID, string type)
        {
            DataTable rows = terminal.Table(table);
            DataRow row = rows.NewRow();
            foreach (DataColumn column in rows.Columns)
                row[column] = "";
            row["entryID"] = "t" + (++entryIDs).ToString();
            row["shortID"] = shortID;
            row["Data1"] = type;
            rows.Rows.Add(row);
            return row;
        }

        /// <summary>Presses the page's Save button; returns what the message boxes said.</summary>
        public static List<string> Save(BaseForm page)
        {
            return Ui.Run(() => Ui.Find<Button>(page, "buttonSave").PerformClick());
        }

        public static Button Cell(Form1 form, int column, int row)
        {
            return Ui.Find<Button>(Ui.Find<Panel>(form, "panel1"), "button_" + column + "_" + row);
        }

        /// <summary>Closes the main window and connects the pages again, as the fixture left them.</summary>
        public static void CloseMainWindow(Form1 form)
        {
            Ui.Close(form);
            SDserver.ConnectToSD("127.0.0.1");
            BaseForm.master = true;
        }

        /// <summary>A click on a list's row, as its grid reports it to the list.</summary>
        public static void ClickRow(Form list, int row)
        {
            DataGrid grid = Ui.Find<DataGrid>(list, "dataGrid1");
            grid.CurrentCell = new DataGridCell(row, 0);
            Rectangle cell = grid.GetCellBounds(row, 0);
            list.GetType().GetMethod("dataGrid1_MouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(list, new object[] { grid, new MouseEventArgs(MouseButtons.Left, 1, cell.X + 2, cell.Y + 2, 0) });
        }

        /// <summary>
        /// Prints the document the list's Print menu set up onto a bitmap, page by page as a print
        /// job does, and returns the page count. Mono cannot run PrintDocument.Print without an
        /// installed printer, so the tests cancel the Print dialog and print this way.
        /// </summary>
        public static int PrintPages(Form list)
        {
            PrintDocument document = Ui.Field<PrintDocument>(list, "docToPrint");
            MethodInfo printPage = typeof(PrintDocument).GetMethod("OnPrintPage", BindingFlags.NonPublic | BindingFlags.Instance);
            using (Bitmap paper = new Bitmap(850, 1100))
            using (Graphics graphics = Graphics.FromImage(paper))
            {
                int pages = 0;
                PrintPageEventArgs e;
                do
                {
                    e = new PrintPageEventArgs(graphics, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), null);
                    printPage.Invoke(document, new object[] { e });
                    pages++;
                } while (e.HasMorePages);
                return pages;
            }
        }

        public static void PressEscape(Form list)
        {
            typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { new KeyEventArgs(Keys.Escape) });
        }
    }
}
