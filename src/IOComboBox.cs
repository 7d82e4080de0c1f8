using System;
using System.Windows.Forms;

namespace Qi_PC_Tool
{
    /// <summary>
    /// Drop-down-only box of the terminal's discrete I/O points: "None" (value "") and then the
    /// addresses "0.slot.position" of slots 1 to 5, positions 1 to 4, shown as written. On a
    /// BaseForm a change counts as one unsaved change, as in ValueComboBox.
    /// </summary>
    public class DiscreteIOComboBox : ComboBox
    {
        private string[] m_values;
        private int lastIndex = -1;

        public DiscreteIOComboBox()
        {
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Enter += new EventHandler(DiscreteIOComboBox_Enter);
            this.Leave += new EventHandler(DiscreteIOComboBox_Leave);
        }

        protected void PopulateChoicesAndValues()
        {
            string values = "";
            this.Items.Clear();
            this.Items.Add(Language.getString(23));
            for (int slot = 1; slot <= 5; slot++)
            {
                for (int position = 1; position <= 4; position++)
                {
                    string address = "0." + slot.ToString() + "." + position.ToString();
                    this.Items.Add(address);
                    values += "," + address;
                }
            }
            m_values = values.Split(',');
            this.SelectedIndex = 0;
        }

        public string SelectedValue
        {
            get
            {
                if (this.SelectedIndex == -1)
                    return "";
                else
                    return m_values[this.SelectedIndex];
            }
        }

        public int GetIndex(string strValue)
        {
            return Array.IndexOf(m_values, strValue);
        }

        /// <summary>The item text of a stored value, "" when no item has it.</summary>
        public string GetDisplayString(string strValue)
        {
            int i = GetIndex(strValue);
            if (i == -1)
                return "";
            return (string)this.Items[i];
        }

        private void DiscreteIOComboBox_Enter(object sender, EventArgs e)
        {
            lastIndex = this.SelectedIndex;
        }

        private void DiscreteIOComboBox_Leave(object sender, EventArgs e)
        {
            BaseForm tl = this.TopLevelControl as BaseForm;
            if (tl != null && this.SelectedIndex != lastIndex)
            {
                tl.changesMade += 1;
            }
        }
    }

    /// <summary>The terminal's discrete outputs.</summary>
    public class OutputComboBox : DiscreteIOComboBox
    {
        public void OutputComboBoxPopulateChoicesAndValues()
        {
            PopulateChoicesAndValues();
        }
    }

    /// <summary>The terminal's discrete inputs.</summary>
    public class InputComboBox : DiscreteIOComboBox
    {
        public void InputComboBoxPopulateChoicesAndValues()
        {
            PopulateChoicesAndValues();
        }
    }
}
