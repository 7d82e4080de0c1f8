using System;
using System.Windows.Forms;

namespace Qi_PC_Tool
{
    /// <summary>
    /// Setup page of a flow meter equipment module (table 4, FLOW_METER): node (data2), device
    /// number (data3), its control modules (data4, data6) and its bridge slot.
    /// </summary>
    public class FlowMeterEM : BaseForm
    {
        private SmartTextBox NodeTextBox;
        private SmartTextBox DeviceTextBox;
        /// <summary>The control module boxes, each saved in the slot of the same position.</summary>
        private RefIDComboBox[] cmBoxes;
        private DatabaseRow.StandardColumn[] cmSlots =
        {
            DatabaseRow.StandardColumn.data4,
            DatabaseRow.StandardColumn.data6
        };

        public FlowMeterEM() : this("")
        {
        }

        public FlowMeterEM(string id)
        {
            TableNumber = 4;
            RecordType = "FLOW_METER";
            RecordNumberMax = 198;
            helpBookmark = "Flow_Meter_EM";
            this.Text = Language.getString(3363) + " - " + Language.getString(3158);
            NodeTextBox = AddField(2964, new SmartTextBox());
            NodeTextBox.Name = "NodeTextBox";
            NodeTextBox.Set_NUMERIC_STRING(3);
            DeviceTextBox = AddField(3368, new SmartTextBox());
            DeviceTextBox.Name = "DeviceTextBox";
            DeviceTextBox.Set_NUMERIC_STRING(3);
            cmBoxes = new RefIDComboBox[]
            {
                AddCMField(3372, "AutoWeighOutComboBox"),
                AddCMField(3374, "ManWeighOutComboBox")
            };
            AddBridgeFields();
            InitializePage(id);
        }

        private RefIDComboBox AddCMField(int stringNumber, string name)
        {
            RefIDComboBox box = AddField(stringNumber, new RefIDComboBox());
            box.Name = name;
            box.LoadIDList(5, "SCALE_CONTROL,FLOW_METER,OPERATOR_ACTION", false);
            return box;
        }

        public override void ResetPage()
        {
            base.ResetPage();
            NodeTextBox.Text = "";
            DeviceTextBox.Text = "";
            foreach (RefIDComboBox box in cmBoxes)
            {
                box.SelectedIndex = -1;
                box.Text = "";
                box.invalidEntry = false;
            }
        }

        public override void PopulatePage()
        {
            base.PopulatePage();
            DatabaseRow row = LoadRecord(MainIDComboBox.Text);
            NodeTextBox.Text = row[DatabaseRow.StandardColumn.data2];
            DeviceTextBox.Text = row[DatabaseRow.StandardColumn.data3];
            for (int i = 0; i < cmBoxes.Length; i++)
                cmBoxes[i].SelectedIndex = cmBoxes[i].GetIndex(row[cmSlots[i]]);
        }

        protected override bool StorePage(DatabaseRow row)
        {
            foreach (RefIDComboBox box in cmBoxes)
            {
                if (box.invalidEntry)
                {
                    MessageBox.Show(Language.getString(727), Language.getString(728));
                    return false;
                }
            }
            row[DatabaseRow.StandardColumn.data2] = NodeTextBox.Text;
            row[DatabaseRow.StandardColumn.data3] = DeviceTextBox.Text;
            for (int i = 0; i < cmBoxes.Length; i++)
                row[cmSlots[i]] = cmBoxes[i].SelectedValue;
            return true;
        }
    }
}
