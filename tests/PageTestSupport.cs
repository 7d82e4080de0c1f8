using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TerminalStandIn;
using Xunit;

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
        /// Presses the list's Print and OK in the Print dialog; returns the pages its own Print
        /// drew, once that one job has completed on the printer stand-in (stubs/printer.sh).
        /// </summary>
        public static int Print(Form list)
        {
            int pages = 0;
            string[] jobs = CompletedJobs();
            Ui.Field<PrintDocument>(list, "docToPrint").PrintPage += delegate { pages++; };
            Assert.Contains("DialogForm", Ui.Run(() => Ui.Field<MenuItem>(list, "menuItem_Print").PerformClick(), dialog =>
            {
                if (dialog != list)
                    ((Button)dialog.AcceptButton).PerformClick();
                return true;
            }));
            for (int i = 0; i < 100 && !CompletedJobs().Except(jobs).Any(); i++)
                Ui.Pump(100);
            Assert.Single(CompletedJobs().Except(jobs));
            return pages;
        }

        private static string[] CompletedJobs()
        {
            Process lpstat = Process.Start(new ProcessStartInfo("lpstat", "-W completed -o Stand-in") { UseShellExecute = false, RedirectStandardOutput = true });
            return lpstat.StandardOutput.ReadToEnd().Split('\n');
        }

        /// <summary>A key pressed where the list's focus is, handed on as the message loop does.</summary>
        public static void PressKey(Form list, Keys key)
        {
            Control focused = list.ActiveControl;
            Message down = Message.Create(focused.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
            if (focused.PreProcessControlMessage(ref down) != PreProcessControlState.MessageProcessed)
                typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(focused, new object[] { down });
        }

        public static void PressEscape(Form list)
        {
            typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { new KeyEventArgs(Keys.Escape) });
        }
    }
}
