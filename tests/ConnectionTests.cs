/*
 * Exercises the main window's connection to a TerminalServer on the local host, and the
 * DatabaseRow reads and writes that travel through SDserver. ConnectionTests share one
 * TerminalServer from the TerminalFixture. Each test therefore seeds the tables and keys it reads,
 * and puts back any key it changes in a finally block. Window tests build Form1, connect it and
 * drive its controls through the Ui and PageTestSupport helpers. They then check the terminal's
 * keys, tables or trigger list, and always close the window in finally. LoginTests starts its own
 * TerminalServer, which needs a user and password, on SDserver.Port, so it does not take the class
 * fixture.
 */
using System;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Linq;
using System.Windows.Forms;
using TerminalStandIn;
using Xunit;
using static Qi_PC_Tool.Tests.PageTestSupport;

namespace Qi_PC_Tool.Tests
{
    /// <summary>
    /// Connecting to the terminal from the main window, and DatabaseRow's calls through SDserver.
    /// </summary>
    public class ConnectionTests : IClassFixture<TerminalFixture>
    {
        /// <summary>
        /// Shared by every test in the class, so tables and keys set by one test stay visible to
        /// the next unless a test resets them.
        /// </summary>
        private readonly TerminalServer terminal;

        public ConnectionTests(TerminalFixture fixture)
        {
            terminal = fixture.Terminal;
        }

        [Fact]
        public void ConnectShowsTheTerminalAndLoadsTheGridAndDisconnectClearsIt()
        {
            // Clears table 4 so that only the two rows added below feed the grid, whatever earlier
            // tests left there.
            terminal.Table(4).Rows.Clear();
            // Set before connecting and set back to 0 in the finally block, so later tests on the
            // shared terminal do not inherit 3.
            terminal["xt0102"] = "3";
            // ID 2 gets a SCALE_UNIT row with Data2, Data3, Data4 = 1, 7, 11, and a
            // PLC_BRIDGE_SLOT row with Data2, Data3 = 3, 4.
            DataRow unit = AddRow(terminal, 4, "2", "SCALE_UNIT");
            unit["Data2"] = "1";
            unit["Data3"] = "7";
            unit["Data4"] = "11";
            DataRow bridge = AddRow(terminal, 4, "2", "PLC_BRIDGE_SLOT");
            bridge["Data2"] = "3";
            bridge["Data3"] = "4";
            Form1 form = Ui.MainWindow();
            try
            {
                // What Connect returns lists what popped up during the connect, so empty means the
                // connect raised no message.
                Assert.Empty(Ui.Connect(form));
                Assert.Equal("Terminal", Ui.Find<Label>(form, "lblTerminalName").Text);
                Assert.Equal("1", Ui.Find<Label>(form, "lblNodeNumber").Text);
                // Grid column 2 shows ID 2. Rows 3, 4 and 5 take the SCALE_UNIT row's Data3, Data2
                // and Data4 (7, 1, 11), and rows 9 and 10 take the bridge row's Data2 and Data3
                // (3, 4).
                Assert.Equal(new[] { "7", "1", "11", "3", "4" }, new[] { 3, 4, 5, 9, 10 }.Select(row => Cell(form, 2, row).Text));
                Assert.True(Cell(form, 2, 2).Enabled);
                Assert.Equal(Color.Green, Cell(form, 3, 1).BackColor);
                Assert.NotEqual(Color.Green, Cell(form, 4, 1).BackColor);

                // After disconnect, a cell that was filled on connect is emptied and disabled, and
                // the Connect button is usable again.
                Ui.Run(() => Ui.Find<Button>(form, "btnDisconnect").PerformClick());
                Assert.Equal("", Cell(form, 2, 3).Text);
                Assert.False(Cell(form, 2, 3).Enabled);
                Assert.True(Ui.Find<Button>(form, "btnConnect").Enabled);
            }
            finally
            {
                // Restores the key even when an assertion fails, because the terminal is shared by
                // the whole class.
                terminal["xt0102"] = "0";
                Ui.Close(form);
            }
        }

        [Fact]
        public void MasterAndShortFeedBoxesWriteTheTerminalsFlags()
        {
            // bx0111 starts at 1 so the master box loads checked and enabled. bx0165 starts at 0
            // so the short feed click below can be seen writing 1.
            terminal["bx0111"] = "1";
            terminal["bx0165"] = "0";
            Form1 form = Ui.MainWindow();
            try
            {
                Ui.Connect(form);
                CheckBox master = Ui.Find<CheckBox>(form, "checkBox_Master");
                CheckBox shortFeed = Ui.Find<CheckBox>(form, "checkBox_ShortFeedEnabled");
                Assert.True(master.Checked && master.Enabled && shortFeed.Enabled);
                // Each click writes its key on the terminal at once, with no save step. Unchecking
                // master also disables the short feed box.
                Click(master);
                Assert.Equal("0", terminal["bx0111"]);
                Assert.False(shortFeed.Enabled);
                Click(master);
                Assert.Equal("1", terminal["bx0111"]);
                Click(shortFeed);
                Assert.Equal("1", terminal["bx0165"]);
            }
            finally
            {
                Ui.Close(form);
            }
        }

        [Fact]
        public void SynchronizeMenusRunTheirTriggers()
        {
            // Empties the recorded triggers so the assertion sees only the two fired by the menus,
            // in click order: Sync All, then Sync Dynamic.
            terminal.Triggers.Clear();
            Form1 form = Ui.MainWindow();
            try
            {
                Ui.Connect(form);
                Ui.Run(() => Ui.Field<MenuItem>(form, "menuItem_File_Sync_All").PerformClick());
                Ui.Run(() => Ui.Field<MenuItem>(form, "menuItem_File_Sync_Dynamic").PerformClick());
                Assert.Equal(new[] { "xg0101", "xg0106" }, terminal.Triggers);
            }
            finally
            {
                Ui.Close(form);
            }
        }

        [Fact]
        public void ConnectedWindowPollsTheTerminal()
        {
            Form1 form = Ui.MainWindow();
            try
            {
                Ui.Connect(form);
                // Takes the poll count after connecting, then lets the message loop run with
                // Pump(2500). A higher count afterwards shows the connected window keeps polling
                // without any user action.
                int polls = terminal.Polls;
                Ui.Pump(2500);
                Assert.True(terminal.Polls > polls);
            }
            finally
            {
                Ui.Close(form);
            }
        }

        [Fact]
        public void DatabaseRowStoresReadsEditsAndDeletesRowsOnTheTerminal()
        {
            Form1.sds = new SDserver();
            Assert.True(SDserver.ConnectToSD("127.0.0.1"));
            try
            {
                terminal.Table(5).Rows.Clear();
                // Stores two SCALE_CONTROL rows, IDs 10 and 7, into the cleared table 5 with
                // InsertStandardRow. Each call reports success.
                Assert.True(NewRow("10", "SCALE_CONTROL", "a", "b").InsertStandardRow(5));
                Assert.True(NewRow("7", "SCALE_CONTROL", "c", "d").InsertStandardRow(5));
                Assert.True(DatabaseRow.RowExists(5, "7"));
                Assert.False(DatabaseRow.RowExists(5, "8"));

                DatabaseRow row = new DatabaseRow(5, "7");
                // A row loaded by short ID starts with end false and no pending changes.
                Assert.False(row.end || row.ChangesMade());
                Assert.Equal("c", row[DatabaseRow.StandardColumn.data2]);
                row.description = "first";
                row[DatabaseRow.StandardColumn.data4] = "x";
                // Save writes the description and data4 edits. Reading the row back by its index
                // through the three-argument constructor shows both values reached the terminal.
                row.Save();
                DatabaseRow saved = new DatabaseRow(5, row.index, 0);
                Assert.Equal(new[] { "7", "first", "x" }, new[] { saved.shortID, saved.description, saved[DatabaseRow.StandardColumn.data4] });

                // GetFirstRow applies the filter and getNextRow walks its matches. Only the set of
                // IDs is checked, not their order, and the step after the last match sets end.
                row.GetFirstRow(5, "data1 = 'SCALE_CONTROL'", "");
                string first = row.shortID;
                row.getNextRow();
                Assert.Equal(new[] { "10", "7" }, new[] { first, row.shortID }.OrderBy(id => id));
                row.getNextRow();
                Assert.True(row.end);
                // With no start ID and true, the row read is ID 10. Starting from 7 with false,
                // the row read is 7's and carries the saved description. Starting from 10's entry
                // ID with true, the row read is 10 again.
                row.GetOrderedRow(5, null, true);
                Assert.Equal("10", row.shortID);
                // Keeps ID 10's entry ID for the entry-ID lookup and delete further down.
                string entryID = row.index;
                row.GetOrderedRow(5, "7", null, false);
                Assert.Equal("first", row.description);
                row.GetOrderedRow_EntryID(5, entryID, null, true);
                Assert.Equal("10", row.shortID);

                // delete removes a row by short ID and delete_EntryID by entry ID. Reading by the
                // deleted entry ID then sets end.
                DatabaseRow.delete(5, "7");
                Assert.False(DatabaseRow.RowExists(5, "7"));
                DatabaseRow.delete_EntryID(5, entryID);
                Assert.True(new DatabaseRow(5, entryID, 0).end);
            }
            finally
            {
                // Disconnects even if an assertion fails, so the checks after the try run without
                // a connection.
                Form1.sds.DisconnectFromRemoteSDserver();
            }
            // Without a connection these calls still return: RowExists gives false, a table read
            // sets end and ReadSharedData gives an empty string.
            Assert.False(DatabaseRow.RowExists(5, "10"));
            Assert.True(new DatabaseRow(5).end);
            Assert.Equal("", Form1.sds.ReadSharedData("xs0106", true));
        }

        [Fact]
        public void TriggerThatDoesNotClearGives999AndNoTerminalGivesAMessage()
        {
            Form1.sds = new SDserver();
            Assert.True(SDserver.ConnectToSD("127.0.0.1"));
            // The same key is passed as both trigger and status. The test expects the result 999.
            Assert.Equal(999, Form1.sds.SetTriggerGetStatus("xg0199", "xg0199"));
            bool connected = true;
            // Nothing listens on 127.0.0.2. Running the connect inside Ui.Run captures the one
            // message it shows, and the false result is kept for the next assertion.
            Assert.Equal(new[] { "3788:0 127.0.0.2" }, Ui.Run(() => connected = SDserver.ConnectToSD("127.0.0.2")));
            Assert.False(connected);
        }

        /// <summary>An unsaved row: shortID, type (data1), data2, data3.</summary>
        private static DatabaseRow NewRow(string shortID, string type, string data2, string data3)
        {
            DatabaseRow row = new DatabaseRow();
            row.shortID = shortID;
            row[DatabaseRow.StandardColumn.data1] = type;
            row[DatabaseRow.StandardColumn.data2] = data2;
            row[DatabaseRow.StandardColumn.data3] = data3;
            return row;
        }

        /// <summary>A user's click on a check box (CheckBox has no PerformClick).</summary>
        private static void Click(CheckBox box)
        {
            // Control's OnClick is protected, so it is invoked through reflection. The virtual
            // call reaches CheckBox's override, which toggles Checked when AutoCheck is on and
            // then raises Click, as a mouse click does.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
        }
    }

    /// <summary>A terminal that asks for a login, on the same port once the fixture's is closed.</summary>
    public class LoginTests
    {
        [Fact]
        public void LoginIsAskedAgainPrefilledAfterARefusalAndCancelGivesUp()
        {
            // This terminal accepts only user op with password 123, so the first answer below,
            // with password bad, is refused.
            TerminalServer terminal = new TerminalServer("127.0.0.1", SDserver.Port, "op", "123");
            terminal.Start();
            Form1 form = Ui.MainWindow();
            Button connect = Ui.Find<Button>(form, "btnConnect");
            Ui.Find<ComboBox>(form, "cbIP").Text = "127.0.0.1";
            try
            {
                string[] prefilled = null;
                // The callback answers every login dialog. An empty password marks the first ask,
                // which gets op and bad. A filled password marks the second ask, whose prefilled
                // values are kept before the right password is typed.
                Ui.Run(() => connect.PerformClick(), dialog =>
                {
                    TextBox user = Ui.Find<TextBox>(dialog, "textBoxUser");
                    TextBox password = Ui.Find<TextBox>(dialog, "textBoxPassword");
                    if (password.Text == "")
                    {
                        user.Text = "op";
                        password.Text = "bad";
                    }
                    else
                    {
                        prefilled = new[] { user.Text, password.Text };
                        password.Text = "123";
                    }
                    Ui.Find<Button>(dialog, "buttonOK").PerformClick();
                    return true;
                });
                // The second dialog opened already holding the refused user and password.
                Assert.Equal(new[] { "op", "bad" }, prefilled);
                Assert.Equal("Terminal", Ui.Find<Label>(form, "lblTerminalName").Text);

                Ui.Run(() => Ui.Find<Button>(form, "btnDisconnect").PerformClick());
                // The address is entered again after disconnecting, before the second attempt.
                Ui.Find<ComboBox>(form, "cbIP").Text = "127.0.0.1";
                Ui.Run(() => connect.PerformClick(), dialog =>
                {
                    // Cancelling the login ends the attempt: Connect is enabled again and no
                    // terminal name is shown.
                    Ui.Find<Button>(dialog, "buttonCancel").PerformClick();
                    return true;
                });
                Assert.True(connect.Enabled);
                Assert.Equal("", Ui.Find<Label>(form, "lblTerminalName").Text);
            }
            finally
            {
                Ui.Close(form);
                // Stops this test's own terminal only after the window using it is closed.
                terminal.Stop();
            }
        }
    }
}
