/*
 * Edits one record through BaseForm: the constructor sets the table, record type, record number
 * limit, help bookmark and title, adds a single input combo box, fills its choices, and only then
 * calls InitializePage with the given id. PopulatePage copies data6 into the combo box and
 * StorePage writes the selected value back.
 */
using System;

namespace Qi_PC_Tool
{
    /// <summary>
    /// Setup page of an operator actions control module (table 5, OPERATOR_ACTION): the hand add
    /// acknowledge input in data6.
    /// </summary>
    public class OperatorActionsCM : BaseForm
    {
        private InputComboBox HandAddAckInputComboBox;

        public OperatorActionsCM() : this("")
        {
        }

        public OperatorActionsCM(string id)
        {
            TableNumber = 5;
            RecordType = "OPERATOR_ACTION";
            RecordNumberMax = 999;
            helpBookmark = "Operator_Actions_CM";
            this.Text = Language.getString(3354) + " - " + Language.getString(3781);

            HandAddAckInputComboBox = AddField(3362, new InputComboBox());
            HandAddAckInputComboBox.Name = "HandAddAckInputComboBox";
            HandAddAckInputComboBox.InputComboBoxPopulateChoicesAndValues();
            InitializePage(id);
        }

        public override void ResetPage()
        {
            base.ResetPage();
            HandAddAckInputComboBox.SelectedIndex = 0;
        }

        protected override void PopulatePage(DatabaseRow row)
        {
            // A negative index from GetIndex is clamped to 0, so the page then shows the first
            // choice.
            HandAddAckInputComboBox.SelectedIndex = Math.Max(0, HandAddAckInputComboBox.GetIndex(row[DatabaseRow.StandardColumn.data6]));
        }

        protected override bool StorePage(DatabaseRow row)
        {
            row[DatabaseRow.StandardColumn.data6] = HandAddAckInputComboBox.SelectedValue;
            return true;
        }
    }
}
