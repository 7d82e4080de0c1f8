// Stands in for the weighing terminal's shared-data server (a device, not rebuilt): a TCP server
// speaking the wire format of src/SDserver.cs, holding shared data and tables 4, 5 and 6.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace TerminalStandIn
{
    /// <summary>
    /// One thread per client. A command is a line ended by "\r"; each reply is a status ("0"
    /// success, "1" failure) and fields each ended by '~', ended by "\r\n". The first reply is
    /// the greeting: READY, or LOGIN when started with a user and password.
    /// </summary>
    public class TerminalServer
    {
        /// <summary>Each trigger name set, in order.</summary>
        public List<string> Triggers = new List<string>();
        /// <summary>Reads of xd0131, the program's keep-alive poll.</summary>
        public int Polls;
        private TcpListener listener;
        private string user, password;
        private Dictionary<string, string> data = new Dictionary<string, string>();
        private Dictionary<int, DataTable> tables = new Dictionary<int, DataTable>();
        private List<TcpClient> clients = new List<TcpClient>();
        private int lastEntryID = 0;
        private object sync = new object();

        public TerminalServer(string address, int port) : this(address, port, null, null)
        {
        }
        public TerminalServer(string address, int port, string user, string password)
        {
            listener = new TcpListener(IPAddress.Parse(address), port);
            // The next server may take the port while closed connections still hold it.
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            this.user = user;
            this.password = password;
            data["xs0106"] = "Terminal";
            data["nc0124"] = "1";
            data["bx0111"] = "0";
            data["bx0165"] = "0";
            data["xt0102"] = "0";
            foreach (int number in new int[] { 4, 5, 6 })
            {
                DataTable table = new DataTable("Table" + number);
                table.Columns.Add("entryID");
                table.Columns.Add("shortID");
                table.Columns.Add("description");
                for (int i = 1; i <= 17; i++)
                    table.Columns.Add("Data" + i);
                tables[number] = table;
            }
        }

        /// <summary>Shared data; a name never set (xd0131, ns01nn, a trigger) reads "0".</summary>
        public string this[string name]
        {
            get { lock (sync) { string value; return data.TryGetValue(name, out value) ? value : "0"; } }
            set { lock (sync) { data[name] = value; } }
        }

        public DataTable Table(int number)
        {
            return tables[number];
        }

        public void Start()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            lock (sync)
            {
                foreach (TcpClient client in clients)
                    client.Close();
            }
        }

        /// <summary>
        /// args: address port [user password]. Runs until killed (not until stdin ends: a script's
        /// background job reads stdin from /dev/null).
        /// </summary>
        public static void Main(string[] args)
        {
            TerminalServer server = args.Length >= 4
                ? new TerminalServer(args[0], int.Parse(args[1]), args[2], args[3])
                : new TerminalServer(args[0], int.Parse(args[1]));
            server.Start();
            Thread.Sleep(Timeout.Infinite);
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                lock (sync) clients.Add(client);
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            List<string[]> cursor = new List<string[]>();
            int next = 0;
            bool loggedIn = user == null;
            try
            {
                Stream stream = client.GetStream();
                Write(stream, loggedIn ? "0~READY~" : "0~LOGIN~");
                string line;
                while ((line = ReadLine(stream)) != null)
                {
                    int space = line.IndexOf(' ');
                    string word = space < 0 ? line : line.Substring(0, space);
                    string rest = space < 0 ? "" : line.Substring(space + 1);
                    string answer;
                    if (word == "LOGIN")
                    {
                        loggedIn = loggedIn || rest == user + "," + password;
                        answer = loggedIn ? "0~SUCCESS~" : "1~REFUSED~";
                    }
                    else if (!loggedIn)
                        answer = "1~LOGIN~";
                    else if (word == "GETNEXT")
                        answer = Row(cursor, next++);
                    else if (word.StartsWith("GETFIRST"))
                    {
                        cursor = Query(word, rest);
                        next = 1;
                        answer = Row(cursor, 0);
                    }
                    else
                        answer = Answer(word, rest);
                    Write(stream, answer);
                }
            }
            catch (Exception)
            {
                //client gone or server stopped
            }
            client.Close();
        }

        private static string ReadLine(Stream stream)
        {
            List<byte> bytes = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) != '\r')
            {
                if (b < 0) return null;
                bytes.Add((byte)b);
            }
            return Encoding.UTF8.GetString(bytes.ToArray());
        }

        private static void Write(Stream stream, string reply)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(reply + "\r\n");
            stream.Write(bytes, 0, bytes.Length);
        }

        private static string Row(List<string[]> rows, int index)
        {
            if (index >= rows.Count) return "0~END_OF_DATA~";
            return "0~" + string.Join("~", rows[index]) + "~";
        }

        private string Answer(string word, string rest)
        {
            string[] args = rest.Split(new char[] { ' ' }, 2);
            if (word == "READ")
            {
                if (rest == "xd0131") Interlocked.Increment(ref Polls);
                return "0~" + this[rest] + "~";
            }
            if (word == "WRITE")
                this[args[0]] = args.Length > 1 ? args[1] : "";
            else if (word == "TRIGGER")
            {
                lock (sync) Triggers.Add(rest);
                this[rest] = "1";
                if (rest == "xg0101" || rest == "xg0106")
                    ThreadPool.QueueUserWorkItem(delegate { Thread.Sleep(200); this[rest] = "0"; });
            }
            else if (word == "SETROW")
                return Insert(rest);
            else if (word == "DELETE_SHORTID" || word == "DELETE_ENTRYID")
            {
                lock (sync)
                {
                    foreach (DataRow row in tables[int.Parse(args[0])].Rows.Cast<DataRow>().ToList())
                        if ((string)row[word == "DELETE_SHORTID" ? "shortID" : "entryID"] == args[1])
                            row.Delete();
                    tables[int.Parse(args[0])].AcceptChanges();
                }
            }
            else if (word == "EDIT")
            {
                // table entryID slot value; slot 2 is description, 3 and up Data1 and up.
                string[] edit = rest.Split(new char[] { ' ' }, 4);
                lock (sync)
                {
                    foreach (DataRow row in tables[int.Parse(edit[0])].Rows)
                        if ((string)row["entryID"] == edit[1])
                            row[int.Parse(edit[2])] = edit[3];
                }
            }
            else
                return "1~ERROR~";
            return "0~SUCCESS~";
        }

        /// <summary>
        /// SETROW table, "slot1", ... "slot19", a double quote in a value doubled: a new row with a
        /// new entry ID. An unknown table or another count of values answers ERROR.
        /// </summary>
        private string Insert(string rest)
        {
            int comma = rest.IndexOf(',');
            int number;
            if (comma < 0 || !int.TryParse(rest.Substring(0, comma), out number) || !tables.ContainsKey(number))
                return "1~ERROR~";
            string body = rest.Substring(comma + 1);
            string[] values = Regex.Matches(body, "\"((?:[^\"]|\"\")*)\"").Cast<Match>().Select(m => m.Groups[1].Value.Replace("\"\"", "\"")).ToArray();
            if (values.Length != 19)
                return "1~ERROR~";
            lock (sync)
            {
                lastEntryID++;
                tables[number].Rows.Add(new object[] { lastEntryID.ToString() }.Concat(values).ToArray());
            }
            return "0~SUCCESS~";
        }

        /// <summary>
        /// GETFIRST table | GETFIRST_SHORTID table id | GETFIRST_ENTRYID table id |
        /// GETFIRST_WHERE table|orderBy|where. Rows come as copies, so the cursor is unaffected by
        /// later changes; a where the DataTable cannot read gives no rows.
        /// </summary>
        private List<string[]> Query(string word, string rest)
        {
            string[] args = word == "GETFIRST_WHERE" ? rest.Split(new char[] { '|' }, 3) : rest.Split(new char[] { ' ' }, 2);
            string where = "", orderBy = "";
            if (word == "GETFIRST_WHERE")
            {
                orderBy = args[1];
                where = args[2];
            }
            DataTable table;
            if (!tables.TryGetValue(int.Parse(args[0]), out table))
                return new List<string[]>();
            // DataTable sorting cannot convert, so CONVERT(float,column) ordering is done here.
            Match convert = Regex.Match(orderBy, @"^\s*CONVERT\(\s*float\s*,\s*(\w+)\s*\)\s*(ASC|DESC)?\s*$", RegexOptions.IgnoreCase);
            lock (sync)
            {
                IEnumerable<DataRow> rows;
                try
                {
                    rows = table.Select(where, convert.Success ? "" : orderBy);
                }
                catch (Exception)
                {
                    return new List<string[]>();
                }
                if (word == "GETFIRST_SHORTID")
                    rows = rows.Where(r => (string)r["shortID"] == args[1]);
                if (word == "GETFIRST_ENTRYID")
                    rows = rows.Where(r => (string)r["entryID"] == args[1]);
                if (convert.Success)
                {
                    Func<DataRow, double> key = r =>
                    {
                        double value;
                        return double.TryParse((string)r[convert.Groups[1].Value], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : double.MinValue;
                    };
                    rows = convert.Groups[2].Value.ToUpper() == "DESC" ? rows.OrderByDescending(key) : rows.OrderBy(key);
                }
                return rows.Select(r => r.ItemArray.Select(o => (string)o).ToArray()).ToList();
            }
        }
    }
}
