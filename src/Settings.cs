/*
 * Builds a two-table DataSet by hand: the constructor creates one Main and one Language table and
 * adds both to Tables, and the Main and Language properties return those same instances. Each
 * table overrides GetRowType and NewRowFromBuilder so that NewRow yields its typed row, which the
 * New...Row methods cast and the Add...Row methods append.
 */
using System;
using System.Data;

namespace Qi_PC_Tool
{
    /// <summary>
    /// Typed DataSet for the settings file (<exe>.Settings): the address list (Main) and the chosen
    /// language (Language), with only the members Form1 uses.
    /// </summary>
    public class Settings : DataSet
    {
        private MainDataTable tableMain;
        private LanguageDataTable tableLanguage;

        public Settings()
        {
            this.DataSetName = "Settings";
            tableMain = new MainDataTable();
            tableLanguage = new LanguageDataTable();
            this.Tables.Add(tableMain);
            this.Tables.Add(tableLanguage);
        }

        public MainDataTable Main
        {
            get { return tableMain; }
        }

        public LanguageDataTable Language
        {
            get { return tableLanguage; }
        }

        public class MainDataTable : DataTable
        {
            public MainDataTable() : base("Main")
            {
                DataColumn column = new DataColumn("IPaddress", typeof(string));
                this.Columns.Add(column);
                // Rows.Find in btnDeleteIP and the duplicate check in addIP rely on this key.
                this.PrimaryKey = new DataColumn[] { column };
            }

            public MainRow NewMainRow()
            {
                // The cast holds because NewRowFromBuilder returns a MainRow; the row stays
                // detached until AddMainRow.
                return (MainRow)NewRow();
            }

            public void AddMainRow(MainRow row)
            {
                // Adding an IPaddress already present breaks the primary key and throws
                // ConstraintException.
                Rows.Add(row);
            }

            protected override Type GetRowType()
            {
                return typeof(MainRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Returning MainRow here is what lets the cast in NewMainRow succeed.
                return new MainRow(builder);
            }
        }

        public class MainRow : DataRow
        {
            internal MainRow(DataRowBuilder rb) : base(rb)
            {
            }

            public string IPaddress
            {
                // The cast throws on DBNull, which a new row holds until IPaddress is set.
                get { return (string)this["IPaddress"]; }
                set { this["IPaddress"] = value; }
            }
        }

        public class LanguageDataTable : DataTable
        {
            public LanguageDataTable() : base("Language")
            {
                // No key is set here, so duplicate rows are accepted.
                this.Columns.Add(new DataColumn("LangVal", typeof(int)));
            }

            public LanguageRow this[int index]
            {
                // Throws IndexOutOfRangeException when index is past the last row, for example
                // index 0 on an empty table.
                get { return (LanguageRow)Rows[index]; }
            }

            public LanguageRow NewLanguageRow()
            {
                return (LanguageRow)NewRow();
            }

            public void AddLanguageRow(LanguageRow row)
            {
                Rows.Add(row);
            }

            protected override Type GetRowType()
            {
                return typeof(LanguageRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // Returning LanguageRow here is what the casts in NewLanguageRow and the indexer
                // depend on.
                return new LanguageRow(builder);
            }
        }

        public class LanguageRow : DataRow
        {
            internal LanguageRow(DataRowBuilder rb) : base(rb)
            {
            }

            public int LangVal
            {
                // Unboxing throws on DBNull, so check IsLangValNull first when the column may be
                // empty.
                get { return (int)this["LangVal"]; }
                set { this["LangVal"] = value; }
            }

            public bool IsLangValNull()
            {
                return IsNull("LangVal");
            }
        }
    }
}
