namespace Qi_PC_Tool
{
    /// <summary>
    /// The half of DatabaseRow that reads the terminal's row replies.
    /// </summary>
    public partial class DatabaseRow
    {
        /// <summary>
        /// Table numbers: 4 (FIXED) equipment modules, 5 control modules, 6 material paths.
        /// </summary>
        public enum DataCategory
        {
            FIXED = 4
        }

        /// <summary>
        /// A reply whose first field is END_OF_DATA leaves the row empty with end true; otherwise
        /// its 20 fields fill the slots (entry ID, shortID, description, data1..data17), with no
        /// dirty flags and end false.
        /// </summary>
        private void parseRow(string row)
        {
            string[] fields = row.Split('~');
            Initialize();
            if (fields[1] == "END_OF_DATA") return;
            for (int i = 0; i < ROWSIZE; i++)
            {
                m_data[i] = fields[i + 1];
            }
            endOfData = false;
        }
    }
}
