/*
 * Holds one record of a standard table as 20 string slots and moves it to and from the controller
 * through Form1.sds. A row is filled by one of the GetFirstRow or GetOrderedRow lookups, whose
 * response string goes to parseRow, or built up through the indexers and properties. Every setter
 * that changes a slot marks its dirty flag and clears the end flag. Save then either edits the
 * changed fields of a row that already has an index, or sends the whole row as a SETROW command
 * when slot 0 is empty. Setting a limit, tolerance or percent through the Target indexer also
 * recomputes the two related fields from the target.
 */
using System;
using System.Windows.Forms;

namespace Qi_PC_Tool
{
    public partial class DatabaseRow
    {
        //CONSTANTS
        protected const int ROWSIZE = 20;

        /// <summary>
        /// Each member's value, 0 to 16, is passed to the int indexer as is, so data1 lands in slot
        /// 3 and data17 in slot 19.
        /// </summary>
        public enum StandardColumn
        {
            data1,
            data2,
            data3,
            data4,
            data5,
            data6,
            data7,
            data8,
            data9,
            data10,
            data11,
            data12,
            data13,
            data14,
            data15,
            data16,
            data17
        }
        /// <summary>
        /// Shares slots with StandardColumn: target is slot 3, the same slot as data1, and
        /// posPercent is slot 12.
        /// </summary>
        public enum Target
        {
            target,
            units,
            negTarget,
            posTarget,
            fineFeed,
            spill,
            negTolerance,
            posTolerance,
            negPercent,
            posPercent,
        }

        //MEMBER VARIABLES
        private bool endOfData;
        private int m_table;
        protected string[] m_data = new string[ROWSIZE];
        /// <summary>
        /// Runs parallel to m_data. A flag is set only when a setter actually changes its slot, and
        /// Save and ChangesMade read the flags.
        /// </summary>
        private bool[] dirty = new bool[ROWSIZE];

        //CONSTRUCTORS/DESTRUCTORS
        private void Initialize()
        {
            // A fresh row counts as past the end of the data until a setter changes one of its
            // slots.
            endOfData = true;
            for (int i = 0; i < ROWSIZE; i++)
            {
                m_data[i] = "";
                dirty[i] = false;
            }
        }
        public DatabaseRow()
        {
            Initialize();
        }
        public DatabaseRow(int table)
        {
            Initialize();
            GetFirstRow(table);
        }
        public DatabaseRow(int table, string shortID)
        {
            Initialize();
            GetFirstRow(table, shortID);
        }
        /// <summary>
        /// The third argument only selects this overload over the shortID one; its value is not
        /// read.
        /// </summary>
        public DatabaseRow(int table, string entryID, int neverUsed)
        {
            Initialize();
            GetFirstRow_EntryID(table, entryID);
        }


        //METHODES
        public string this[StandardColumn field]
        {
            get { return this[(int)field]; }
            set { this[(int)field] = value; }
        }
        public string this[Target field]
        {
            get { return this[(int)field]; }
            set
            {
                this[(int)field] = value;//record the change
                // With no target yet there is nothing to work the dependent fields out from.
                if (this[Target.target] == "") return;
                //make renu-calculations
                if (field == Target.posPercent)
                {
                    // Dependent fields are written through the int indexer, not this one, so they
                    // don't start another recomputation. Example: target 100 with posPercent 5
                    // gives posTolerance 5 and posTarget 105.
                    double target = Convert.ToDouble(this[Target.target]);
                    double percentPos = Convert.ToDouble(value);
                    this[(int)Target.posTolerance] = ((target * percentPos) / 100.0).ToString();
                    this[(int)Target.posTarget] = (target * (1 + (percentPos / 100.0))).ToString();
                }
                else if (field == Target.negPercent)
                {
                    double target = Convert.ToDouble(this[Target.target]);
                    double percentNeg = Convert.ToDouble(value);
                    this[(int)Target.negTolerance] = ((target * percentNeg) / 100.0).ToString();
                    this[(int)Target.negTarget] = (target * (1 - (percentNeg / 100.0))).ToString();
                }
                else if (field == Target.posTarget)
                {
                    double target = Convert.ToDouble(this[Target.target]);
                    double posTarget = Convert.ToDouble(value);
                    this[(int)Target.posTolerance] = (posTarget - target).ToString();
                    this[(int)Target.posPercent] = ((posTarget - target) / target * 100.0).ToString();
                }
                else if (field == Target.negTarget)
                {
                    // Example: target 100 with negTarget 90 gives negTolerance 10 and negPercent
                    // 10. With a target of 0 the percent division gives Infinity or NaN as a
                    // double, and that is stored as its string.
                    double target = Convert.ToDouble(this[Target.target]);
                    double negTarget = Convert.ToDouble(value);
                    this[(int)Target.negTolerance] = (target - negTarget).ToString();
                    this[(int)Target.negPercent] = ((target - negTarget) / target * 100.0).ToString();
                }
                else if (field == Target.posTolerance)
                {
                    double target = Convert.ToDouble(this[Target.target]);
                    double posTolerance = Convert.ToDouble(value);
                    this[(int)Target.posTarget] = (target + posTolerance).ToString();
                    this[(int)Target.posPercent] = (100.0 * posTolerance / target).ToString();
                }
                else if (field == Target.negTolerance)
                {
                    double target = Convert.ToDouble(this[Target.target]);
                    double negTolerance = Convert.ToDouble(value);
                    this[(int)Target.negTarget] = (target - negTolerance).ToString();
                    this[(int)Target.negPercent] = (100.0 * negTolerance / target).ToString();
                }
                else if (field == Target.target)
                {
                    double newTarget = Convert.ToDouble(value);
                }
            }
        }
        public string this[int index]
        {
            get
            {
                // Valid indexes run from 0 to 16 and are shifted by 3, past the index, shortID and
                // description slots. Any other index reads as null, while the setter below makes
                // no such check.
                if (index < 0 || (ROWSIZE - 3) <= index)
                    return null;
                else
                    return m_data[index + 3];
            }
            set
            {
                if (m_data[index + 3] != value)//if the value isn't changing then don't erroneously set the "dirty" flag.
                {
                    dirty[index + 3] = true;
                    m_data[index + 3] = value;
                    endOfData = false;
                }
            }
        }
        public string description
        {
            get
            {
                return m_data[2];
            }
            set
            {
                if (m_data[2] != value)
                {
                    m_data[2] = value;
                    dirty[2] = true;
                    endOfData = false;
                }
            }
        }
        public string shortID
        {
            get
            {
                return m_data[1];
            }
            set
            {
                if (m_data[1] != value)
                {
                    m_data[1] = value;
                    dirty[1] = true;
                    endOfData = false;
                }
            }
        }
        public string index
        {
            get
            {
                return m_data[0];
            }
        }
        /// <summary>
        /// Starts true and turns false when any setter changes a slot. ToString and ChangesMade
        /// treat a true value as an empty row.
        /// </summary>
        public bool end
        {
            get
            {
                return endOfData;
            }
        }

        /// <summary>
        /// Doesn't set m_table, so a later Save() still writes to the table of the earlier lookup.
        /// </summary>
        public void getNextRow()
        {
            string rowstr = Form1.sds.GetNextStandardRow();
            parseRow(rowstr);
        }
        public void GetOrderedRow(int table, object orderCol, bool ASC)
        {
            string rowstr = Form1.sds.GetFirstStandardRow_(table);
            m_table = table;
            parseRow(rowstr);
        }
        public void GetOrderedRow(int table, string shortID, object orderCol, bool ASC)
        {
            string rowstr = Form1.sds.GetFirstStandardRow_(table, shortID);
            m_table = table;
            parseRow(rowstr);
        }
        public void GetOrderedRow_EntryID(int table, string entryID, object orderCol, bool ASC)
        {
            string rowstr = Form1.sds.GetFirstStandardRow_EntryID(table, entryID);
            m_table = table;
            parseRow(rowstr);
        }
        public void GetFirstRow(int table)
        {
            string rowstr = Form1.sds.GetFirstStandardRow_(table);
            m_table = table;
            parseRow(rowstr);
        }
        public void GetFirstRow(int table, string shortID)
        {
            string rowstr = Form1.sds.GetFirstStandardRow_(table, shortID);
            m_table = table;
            parseRow(rowstr);
        }

        public void GetFirstRow_EntryID(int table, string entryID)
        {
            string rowstr = Form1.sds.GetFirstStandardRow_EntryID(table, entryID);
            m_table = table;
            parseRow(rowstr);
        }

        public void GetFirstRow(int table, string sql_where, string sql_order_by)
        {
            string rowstr = Form1.sds.GetFirstStandardRow_(table, sql_where, sql_order_by);
            m_table = table;
            parseRow(rowstr);
        }

        public static void delete(int table, string shortID)
        {
            Form1.sds.DeleteStandardRow(table, shortID);
        }
        public static void delete_EntryID(int table, string entryID)
        {
            Form1.sds.DeleteStandardRow_EntryID(table, entryID);
        }
        public static bool RowExists(int table, string shortID)
        {
            // The response is split on '~' and its second part is compared. END_OF_DATA there
            // means no row has that shortID.
            if ("END_OF_DATA" == Form1.sds.GetFirstStandardRow_(table, shortID).Split('~')[1]) return false;
            return true;
        }
        public virtual bool InsertStandardRow(int table)
        {
            // Only a null shortID stops the insert; the empty string left by Initialize gets
            // through.
            if (shortID == null)
            {
                MessageBox.Show(Language.getString(1698), Language.getString(2442));
                return false;
            }
            string command = "SETROW " + table.ToString();

            // Fields 1 to 19 are sent each quoted, a double quote in a value doubled, and slot 0
            // is left for the controller to assign.
            for (int i = 1; i != ROWSIZE; i++)
            {
                // Example: a value a"b is sent as "a""b", so the command reads like SETROW 3,
                // "id", "desc", ... and ends in a carriage return.
                command += ", \"" + (m_data[i] ?? "").Replace("\"", "\"\"") + "\"";
            }
            command += "\r";
            string resp = Form1.sds.SendCommandGetResponse(command);
            // Success means the text after the first '~', up to its first newline, is exactly
            // SUCCESS. Anything else returns false.
            if (resp.Split('~')[1].Split('\n')[0] != "SUCCESS")
                return false;
            return true;
        }
        public void Save()
        {
            Save(m_table);
        }
        public void Save(int table)
        {
            // A non-empty slot 0 means the controller already holds this row, so its fields are
            // edited one by one; otherwise the whole row is inserted.
            if (m_data[0] != "" && m_data[0] != null)
            {
                for (int i = 2; i != ROWSIZE; i++)
                {
                    // Slot 1, the shortID, is never edited here. Saving to a table other than the
                    // one loaded writes every field from slot 2 up, dirty or not.
                    if (dirty[i] || table != m_table)
                    {
                        Form1.sds.EditStandardItem(table, m_data[0], i, m_data[i]);
                    }
                }
            }
            else
            {
                InsertStandardRow(table);
            }
        }
        public override string ToString()
        {
            string retVal = "";
            // An ended row gives an empty string; otherwise all 20 slots are joined, each followed
            // by a comma, the trailing one included.
            if (!end)
            {
                for (int i = 0; i < ROWSIZE; i++)
                {
                    retVal += m_data[i] + ",";
                }
            }
            return retVal;
        }
        public bool ChangesMade()
        {
            bool retVal = false;
            // Dirty flags on a row whose end flag is true are ignored, so such a row reports no
            // changes.
            if (!end)
            {
                for (int i = 0; i < ROWSIZE; i++)
                {
                    if (dirty[i])
                    {
                        retVal = true;
                        break;
                    }
                }
            }
            return retVal;
        }
    }
}
