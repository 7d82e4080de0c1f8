using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TerminalStandIn;

namespace Qi_PC_Tool.Tests
{
    /// <summary>
    /// Drives the program's windows the way a user does: modal dialogs are answered while an
    /// action runs, controls are found by name and left or entered as focus would.
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// Runs action. Each modal window that opens meanwhile is handed to handle, which returns
        /// true once it has closed it; otherwise a message box is answered with its first button
        /// and any other window is closed. Returns what each window said: a message box's text,
        /// another window's type name.
        /// </summary>
        public static List<string> Run(Action action, Func<Form, bool> handle = null)
        {
            List<string> seen = new List<string>();
            HashSet<Form> handled = new HashSet<Form>();
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!form.Modal || !form.Visible || handled.Contains(form))
                        continue;
                    handled.Add(form);
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    seen.Add(text != null ? (string)text.GetValue(form) : form.GetType().Name);
                    if (handle == null || !handle(form))
                        Answer(form, text != null ? FirstButton(form) : DialogResult.Cancel);
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return seen;
        }

        public static void Answer(Form form, DialogResult result)
        {
            form.DialogResult = result;
            form.Close();
        }

        private static DialogResult FirstButton(Form messageBox)
        {
            MessageBoxButtons buttons = (MessageBoxButtons)messageBox.GetType().GetField("msgbox_buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(messageBox);
            if (buttons == MessageBoxButtons.YesNo || buttons == MessageBoxButtons.YesNoCancel)
                return DialogResult.Yes;
            return DialogResult.OK;
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true).Single();
        }

        /// <summary>A private field of a window, such as a menu item.</summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        public static void Enter(Control control)
        {
            Raise(control, "OnEnter");
        }

        public static void Leave(Control control)
        {
            Raise(control, "OnLeave");
        }

        /// <summary>Types text into a box as a user does: enter, type, leave.</summary>
        public static void Type(Control control, string text)
        {
            Enter(control);
            control.Text = text;
            Leave(control);
        }

        /// <summary>Picks an item of a drop-down as a user does: enter, choose, leave.</summary>
        public static void Choose(ComboBox box, int index)
        {
            Enter(box);
            box.SelectedIndex = index;
            Leave(box);
        }

        private static void Raise(Control control, string method)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>Lets queued window messages and timers run for a while.</summary>
        public static void Pump(int milliseconds)
        {
            DateTime until = DateTime.Now.AddMilliseconds(milliseconds);
            do
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            } while (DateTime.Now < until);
        }

        /// <summary>
        /// Starts the program's main window as Main does, shown, with its grid built; the settings
        /// file is removed first so each test starts from a clean address list.
        /// </summary>
        public static Form1 MainWindow()
        {
            File.Delete(Application.ExecutablePath + ".Settings");
            return StartMainWindow();
        }

        /// <summary>Starts the main window again over the settings file already there.</summary>
        public static Form1 StartMainWindow()
        {
            Form1 form = new Form1();
            form.Show();
            Panel grid = Find<Panel>(form, "panel1");
            for (int i = 0; i < 600 && grid.Controls.Count == 0; i++)
                Pump(20);
            return form;
        }

        /// <summary>Types the stand-in's address and presses Connect.</summary>
        public static List<string> Connect(Form1 form)
        {
            Find<ComboBox>(form, "cbIP").Text = "127.0.0.1";
            return Run(() => Find<Button>(form, "btnConnect").PerformClick());
        }

        /// <summary>Closes the main window without a sync question and drops the connection.</summary>
        public static void Close(Form form)
        {
            Form1.CM_or_EM_Changed = false;
            Form1.DYNAMIC_WEIGHING_Changed = false;
            Run(() => form.Close());
            form.Dispose();
            Form1.sds.DisconnectFromRemoteSDserver();
            Common.FormStack.Clear();
        }
    }

    /// <summary>
    /// The terminal stand-in on 127.0.0.1 at the port the program connects to, fresh for each
    /// test class that uses it.
    /// </summary>
    public class TerminalFixture : IDisposable
    {
        public TerminalServer Terminal;

        public TerminalFixture()
        {
            Terminal = new TerminalServer("127.0.0.1", SDserver.Port);
            Terminal.Start();
        }

        public virtual void Dispose()
        {
            Terminal.Stop();
        }
    }

    /// <summary>
    /// The stand-in with the program connected to it as master, as the main window leaves things
    /// after Connect on a master terminal; for the setup pages and library calls.
    /// </summary>
    public class ConnectedFixture : TerminalFixture
    {
        public ConnectedFixture()
        {
            Form1.sds = new SDserver();
            Common.MAKE_SELECTION = Language.getString(3822);
            SDserver.ConnectToSD("127.0.0.1");
            BaseForm.master = true;
        }

        public override void Dispose()
        {
            Form1.sds.DisconnectFromRemoteSDserver();
            Common.FormStack.Clear();
            base.Dispose();
        }
    }
}
