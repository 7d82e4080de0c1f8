using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Qi_PC_Tool
{
    /// <summary>
    /// Client of the terminal's shared-data server. A command is one line ended by "\r"; the
    /// reply is a status code ("0" success) and fields, each ended by '~', the whole ended by
    /// "\r\n", so Split('~')[1] is the first field. Row replies carry the 20 DatabaseRow slots or
    /// the single field END_OF_DATA. When not connected, reads give "" and every other command
    /// gets NO_REPLY, which parses as END_OF_DATA, so no exception reaches the user.
    /// </summary>
    public class SDserver
    {
        //CONSTANTS
        public const int Port = 1701;
        private const int TIMEOUT = 5000;          //ms to connect or to wait for a reply
        private const int TRIGGER_TIMEOUT = 5000;  //ms for a trigger's status to clear
        private const string NO_REPLY = "1~END_OF_DATA~\r\n";

        //MEMBER VARIABLES
        private Socket client = null;
        private StateObj state;
        private Decoder decoder = Encoding.UTF8.GetDecoder();
        private ManualResetEvent replyDone = new ManualResetEvent(false);
        private string reply;

        /// <summary>
        /// Connects Form1.sds to the terminal at ip, logging in when the terminal asks. A refused
        /// login asks again with the last entries filled in; Cancel (empty user and password)
        /// gives up.
        /// </summary>
        public static bool ConnectToSD(string ip)
        {
            SDserver sds = Form1.sds;
            sds.DisconnectFromRemoteSDserver();
            string greeting = sds.Connect(ip);
            if (greeting == null)
            {
                MessageBox.Show(Language.getString(3788) + " " + ip, Language.getString(728));
                return false;
            }
            if (greeting.Split('~')[1] != "LOGIN") return true;
            string login = Form1.PassWord();
            while (Password.user != "" || Password.pass != "")
            {
                if (sds.SendCommandGetResponse("LOGIN " + login + "\r").StartsWith("0~")) return true;
                login = Form1.PassWord(Password.user, Password.pass);
            }
            sds.DisconnectFromRemoteSDserver();
            return false;
        }
        /// <summary>
        /// Opens the socket and returns the terminal's greeting ("0~READY~" or "0~LOGIN~"), or
        /// null when there is no connection.
        /// </summary>
        private string Connect(string ip)
        {
            try
            {
                client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                IAsyncResult ar = client.BeginConnect(ip, Port, null, null);
                if (!ar.AsyncWaitHandle.WaitOne(TIMEOUT))
                {
                    DisconnectFromRemoteSDserver();
                    return null;
                }
                client.EndConnect(ar);
                state = new StateObj();
                state.workSocket = client;
                state.buffer = new byte[StateObj.BufferSize];
                state.sb = new StringBuilder();
                return Transact(null);
            }
            catch (Exception)
            {
                DisconnectFromRemoteSDserver();
                return null;
            }
        }
        public void DisconnectFromRemoteSDserver()
        {
            if (client == null) return;
            try
            {
                client.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
            }
            client.Close();
            client = null;
        }
        /// <summary>
        /// Sends command (when not null) and waits for one reply. Returns null, dropping the
        /// connection, when it fails or no reply comes in time.
        /// </summary>
        private string Transact(string command)
        {
            if (client == null) return null;
            try
            {
                state.sb.Length = 0;
                reply = null;
                replyDone.Reset();
                if (command != null) client.Send(Encoding.UTF8.GetBytes(command));
                client.BeginReceive(state.buffer, 0, StateObj.BufferSize, 0, new AsyncCallback(ReceiveCallback), state);
                if (replyDone.WaitOne(TIMEOUT) && reply != null) return reply;
            }
            catch (Exception)
            {
            }
            DisconnectFromRemoteSDserver();
            return null;
        }
        private void ReceiveCallback(IAsyncResult ar)
        {
            StateObj so = (StateObj)ar.AsyncState;
            try
            {
                int count = so.workSocket.EndReceive(ar);
                if (count > 0)
                {
                    char[] chars = new char[StateObj.BufferSize];
                    so.sb.Append(chars, 0, decoder.GetChars(so.buffer, 0, count, chars, 0));
                    string text = so.sb.ToString();
                    if (!text.EndsWith("\r\n"))
                    {
                        so.workSocket.BeginReceive(so.buffer, 0, StateObj.BufferSize, 0, new AsyncCallback(ReceiveCallback), so);
                        return;
                    }
                    reply = text;
                }
            }
            catch (Exception)
            {
                //closed socket: reply stays null
            }
            replyDone.Set();
        }
        public string SendCommandGetResponse(string command)
        {
            return Transact(command) ?? NO_REPLY;
        }
        /// <summary>
        /// neverUsed is not part of the request; a failed read gives "".
        /// </summary>
        public string ReadSharedData(string name, bool neverUsed)
        {
            string resp = Transact("READ " + name + "\r");
            if (resp == null || !resp.StartsWith("0~")) return "";
            return resp.Split('~')[1];
        }
        public void SetSharedData(string name, string value)
        {
            Transact("WRITE " + name + " " + value + "\r");
        }
        /// <summary>
        /// Sets trigger to 1 and polls status until it reads "0". Returns 0, or 999 when it has
        /// not cleared within TRIGGER_TIMEOUT.
        /// </summary>
        public int SetTriggerGetStatus(string trigger, string status)
        {
            Transact("TRIGGER " + trigger + "\r");
            DateTime until = DateTime.Now.AddMilliseconds(TRIGGER_TIMEOUT);
            while (ReadSharedData(status, true) != "0")
            {
                if (DateTime.Now > until) return 999;
                Thread.Sleep(100);
            }
            return 0;
        }
        public string GetFirstStandardRow_(int table)
        {
            return SendCommandGetResponse("GETFIRST " + table + "\r");
        }
        public string GetFirstStandardRow_(int table, string shortID)
        {
            return SendCommandGetResponse("GETFIRST_SHORTID " + table + " " + shortID + "\r");
        }
        /// <summary>
        /// orderBy never holds '|', so the terminal splits at the first two: table, order, where.
        /// </summary>
        public string GetFirstStandardRow_(int table, string where, string orderBy)
        {
            return SendCommandGetResponse("GETFIRST_WHERE " + table + "|" + orderBy + "|" + where + "\r");
        }
        public string GetFirstStandardRow_EntryID(int table, string entryID)
        {
            return SendCommandGetResponse("GETFIRST_ENTRYID " + table + " " + entryID + "\r");
        }
        public string GetNextStandardRow()
        {
            return SendCommandGetResponse("GETNEXT\r");
        }
        public void DeleteStandardRow(int table, string shortID)
        {
            Transact("DELETE_SHORTID " + table + " " + shortID + "\r");
        }
        public void DeleteStandardRow_EntryID(int table, string entryID)
        {
            Transact("DELETE_ENTRYID " + table + " " + entryID + "\r");
        }
        /// <summary>
        /// slot is the DatabaseRow slot: 2 description, 3 and up data1 and up.
        /// </summary>
        public void EditStandardItem(int table, string entryID, int slot, string value)
        {
            Transact("EDIT " + table + " " + entryID + " " + slot + " " + value + "\r");
        }
    }
}
