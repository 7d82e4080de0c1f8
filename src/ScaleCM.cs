using System;

namespace Qi_PC_Tool
{
    /// <summary>
    /// Setup page of a scale control module (table 5, SCALE_CONTROL). data4 holds the fine feed
    /// output, or "SCLBRD" when the scale board drives the fine feed, and then data11 holds the
    /// GIW/LIW selector output. data10 holds the fast feed type and data8 its output.
    /// </summary>
    public class ScaleCM : BaseForm
    {
        private const string SCALE_BOARD = "SCLBRD";

        private ValueComboBox FineFeedSourceComboBox;
        private OutputComboBox FineFeedOutputComboBox;
        private OutputComboBox SelectorOutputComboBox;
        private ValueComboBox FastFeedTypeComboBox;
        private OutputComboBox FastFeedOutputComboBox;

        public ScaleCM() : this("")
        {
        }

        public ScaleCM(string id)
        {
            TableNumber = 5;
            RecordType = "SCALE_CONTROL";
            RecordNumberMax = 999;
            helpBookmark = "Scale_CM";
            this.Text = Language.getString(3354) + " - " + Language.getString(603);

            // FW EXT has the value "", so a data4 that holds an output (or nothing) selects it.
            FineFeedSourceComboBox = AddField(3472, new ValueComboBox());
            FineFeedSourceComboBox.Name = "FineFeedSourceComboBox";
            FineFeedSourceComboBox.SetChoicesAndValues("3359,3360", "," + SCALE_BOARD);
            FineFeedOutputComboBox = AddField(3358, new OutputComboBox());
            FineFeedOutputComboBox.Name = "FineFeedOutputComboBox";
            FineFeedOutputComboBox.OutputComboBoxPopulateChoicesAndValues();
            SelectorOutputComboBox = AddField(3361, new OutputComboBox());
            SelectorOutputComboBox.Name = "SelectorOutputComboBox";
            SelectorOutputComboBox.OutputComboBoxPopulateChoicesAndValues();
            FastFeedTypeComboBox = AddField(3356, new ValueComboBox());
            FastFeedTypeComboBox.Name = "FastFeedTypeComboBox";
            FastFeedTypeComboBox.SetChoicesAndValues("23,235,798", "None,Independent,Concurrent");
            FastFeedOutputComboBox = AddField(3357, new OutputComboBox());
            FastFeedOutputComboBox.Name = "FastFeedOutputComboBox";
            FastFeedOutputComboBox.OutputComboBoxPopulateChoicesAndValues();
            InitializePage(id);
        }

        public override void ResetPage()
        {
            base.ResetPage();
            FineFeedSourceComboBox.SelectedIndex = 0;
            FineFeedOutputComboBox.SelectedIndex = 0;
            SelectorOutputComboBox.SelectedIndex = 0;
            FastFeedTypeComboBox.SelectedIndex = 0;
            FastFeedOutputComboBox.SelectedIndex = 0;
        }

        protected override void PopulatePage(DatabaseRow row)
        {
            string fineFeed = row[DatabaseRow.StandardColumn.data4];
            FineFeedSourceComboBox.SelectedIndex = Math.Max(0, FineFeedSourceComboBox.GetIndex(fineFeed));
            FineFeedOutputComboBox.SelectedIndex = Math.Max(0, FineFeedOutputComboBox.GetIndex(fineFeed));
            SelectorOutputComboBox.SelectedIndex = Math.Max(0, SelectorOutputComboBox.GetIndex(row[DatabaseRow.StandardColumn.data11]));
            FastFeedTypeComboBox.SelectedIndex = Math.Max(0, FastFeedTypeComboBox.GetIndex(row[DatabaseRow.StandardColumn.data10]));
            FastFeedOutputComboBox.SelectedIndex = Math.Max(0, FastFeedOutputComboBox.GetIndex(row[DatabaseRow.StandardColumn.data8]));
        }

        /// <summary>
        /// With the scale board as source, data4 gets "SCLBRD" and data11 the selector output;
        /// otherwise data4 gets the fine feed output and data11 is cleared.
        /// </summary>
        protected override bool StorePage(DatabaseRow row)
        {
            if (FineFeedSourceComboBox.SelectedValue == SCALE_BOARD)
            {
                row[DatabaseRow.StandardColumn.data4] = SCALE_BOARD;
                row[DatabaseRow.StandardColumn.data11] = SelectorOutputComboBox.SelectedValue;
            }
            else
            {
                row[DatabaseRow.StandardColumn.data4] = FineFeedOutputComboBox.SelectedValue;
                row[DatabaseRow.StandardColumn.data11] = "";
            }
            row[DatabaseRow.StandardColumn.data10] = FastFeedTypeComboBox.SelectedValue;
            row[DatabaseRow.StandardColumn.data8] = FastFeedOutputComboBox.SelectedValue;
            return true;
        }
    }
}
