/*
 * Builds the setup page for a flow meter control module on top of BaseForm, with three drop-downs
 * for fast feed type, fast feed output and manual weigh input. BaseForm's Save, Recall and Delete
 * flow fills these boxes from a table 5 row, and writes them back to it, through the PopulatePage
 * and StorePage overrides.
 */
using System;

namespace Qi_PC_Tool
{
    /// <summary>
    /// Setup page of a flow meter control module (table 5, FLOW_METER): fast feed type in data11,
    /// its output in data10 and the enable manual weigh input in data9.
    /// </summary>
    public class FlowMeterCM : BaseForm
    {
        private ValueComboBox FastFeedTypeComboBox;
        private OutputComboBox FastFeedOutputComboBox;
        private InputComboBox ManualWeighInputComboBox;

        /// <summary>
        /// Opens the page with no record selected.
        /// </summary>
        public FlowMeterCM() : this("")
        {
        }

        public FlowMeterCM(string id)
        {
            TableNumber = 5;
            RecordType = "FLOW_METER";
            RecordNumberMax = 999;
            helpBookmark = "Flow_Meter_CM";
            this.Text = Language.getString(3354) + " - " + Language.getString(3158);

            FastFeedTypeComboBox = AddField(3356, new ValueComboBox());
            FastFeedTypeComboBox.Name = "FastFeedTypeComboBox";
            // Choices are string numbers shown in order, and the value at the same position is the
            // one saved, so index 0 stores None.
            FastFeedTypeComboBox.SetChoicesAndValues("23,235,798", "None,Independent,Concurrent");
            FastFeedOutputComboBox = AddField(3357, new OutputComboBox());
            FastFeedOutputComboBox.Name = "FastFeedOutputComboBox";
            FastFeedOutputComboBox.OutputComboBoxPopulateChoicesAndValues();
            ManualWeighInputComboBox = AddField(3812, new InputComboBox());
            ManualWeighInputComboBox.Name = "ManualWeighInputComboBox";
            ManualWeighInputComboBox.InputComboBoxPopulateChoicesAndValues();
            // Must come after every AddField call, because it sizes the form from the fields added
            // and resets these boxes.
            InitializePage(id);
        }

        public override void ResetPage()
        {
            base.ResetPage();
            FastFeedTypeComboBox.SelectedIndex = 0;
            FastFeedOutputComboBox.SelectedIndex = 0;
            ManualWeighInputComboBox.SelectedIndex = 0;
        }

        protected override void PopulatePage(DatabaseRow row)
        {
            // GetIndex gives -1 for a stored value that is not in the list, such as a blank
            // data11, and Math.Max turns that into index 0, the None entry.
            FastFeedTypeComboBox.SelectedIndex = Math.Max(0, FastFeedTypeComboBox.GetIndex(row[DatabaseRow.StandardColumn.data11]));
            FastFeedOutputComboBox.SelectedIndex = Math.Max(0, FastFeedOutputComboBox.GetIndex(row[DatabaseRow.StandardColumn.data10]));
            ManualWeighInputComboBox.SelectedIndex = Math.Max(0, ManualWeighInputComboBox.GetIndex(row[DatabaseRow.StandardColumn.data9]));
        }

        protected override bool StorePage(DatabaseRow row)
        {
            row[DatabaseRow.StandardColumn.data11] = FastFeedTypeComboBox.SelectedValue;
            row[DatabaseRow.StandardColumn.data10] = FastFeedOutputComboBox.SelectedValue;
            row[DatabaseRow.StandardColumn.data9] = ManualWeighInputComboBox.SelectedValue;
            return true;
        }
    }
}
