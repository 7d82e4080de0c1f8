using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Qi_PC_Tool
{
    /// <summary>
    /// Setup page of an equipment module (table 4): node (data2), device number (data3), the
    /// control modules the grid shows in rows 5 to 8 (Auto Weigh-In, Auto Weigh-Out, Man.
    /// Weigh-In, Man. Weigh-Out), each in the slot its type keeps it in, and the bridge slot.
    /// </summary>
    public class EquipmentModulePage : BaseForm
    {
        private static readonly string[] cmNames = { "AutoWeighInComboBox", "AutoWeighOutComboBox", "ManWeighInComboBox", "ManWeighOutComboBox" };

        private SmartTextBox NodeTextBox;
        private SmartTextBox DeviceTextBox;
        /// <summary>The control module boxes, each saved in the slot of the same position.</summary>
        private List<RefIDComboBox> cmBoxes = new List<RefIDComboBox>();
        private List<DatabaseRow.StandardColumn> cmSlots = new List<DatabaseRow.StandardColumn>();

        /// <summary>
        /// cmSlots holds, for grid rows 5 to 8, the slot of that control module, or null where the
        /// type has none.
        /// </summary>
        protected EquipmentModulePage(string recordType, int typeString, string bookmark, DatabaseRow.StandardColumn?[] cmSlots, string id)
        {
            TableNumber = 4;
            RecordType = recordType;
            RecordNumberMax = 198;
            helpBookmark = bookmark;
            this.Text = Language.getString(3363) + " - " + Language.getString(typeString);
            NodeTextBox = AddField(2964, new SmartTextBox());
            NodeTextBox.Name = "NodeTextBox";
            NodeTextBox.Set_NUMERIC_STRING(3);
            DeviceTextBox = AddField(3368, new SmartTextBox());
            DeviceTextBox.Name = "DeviceTextBox";
            DeviceTextBox.Set_NUMERIC_STRING(3);
            for (int i = 0; i < cmSlots.Length; i++)
            {
                if (cmSlots[i] == null)
                    continue;
                RefIDComboBox box = AddField(3371 + i, new RefIDComboBox());
                box.Name = cmNames[i];
                box.LoadIDList(5, "SCALE_CONTROL,FLOW_METER,OPERATOR_ACTION", false);
                this.cmBoxes.Add(box);
                this.cmSlots.Add(cmSlots[i].Value);
            }
            AddBridgeFields();
            InitializePage(id);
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

        protected override void PopulatePage(DatabaseRow row)
        {
            NodeTextBox.Text = row[DatabaseRow.StandardColumn.data2];
            DeviceTextBox.Text = row[DatabaseRow.StandardColumn.data3];
            for (int i = 0; i < cmBoxes.Count; i++)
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
            for (int i = 0; i < cmBoxes.Count; i++)
                row[cmSlots[i]] = cmBoxes[i].SelectedValue;
            return true;
        }
    }
}
