/*
 * Windows Forms controls for a record-editing form whose top-level control must be a BaseForm,
 * since every handler casts TopLevelControl to it. Each control takes a baseline on Enter and
 * compares it on Leave, adding one to BaseForm.changesMade when the value moved. MainIDComboBox
 * chooses the record ID: it checks range and duplicates, then resets or fills the page through
 * BaseForm and publishes mainChoice. The other combo boxes pair localized display items with a
 * parallel value array. BridgeTerminalComboBox flags a terminal change and rebuilds the form's
 * slot lists, which BridgeSlotComboBox reloads on its next Enter.
 */
using System;
using System.Windows.Forms;

namespace Qi_PC_Tool
{
    public class MainIDComboBox : ComboBox
    {
        /// <summary>
        /// Selection and text as of the last leave that was either accepted or rejected; the check
        /// further down compares against them so that an unchanged choice does not reset the page.
        /// </summary>
        private int LastIndex = -1;
        private string LastText = Common.MAKE_SELECTION;

		public MainIDComboBox()
        {
			this.Text = LastText;
			this.Leave += new EventHandler (MainIDComboBox_Leave);
			this.SelectedValueChanged += new EventHandler (MainIDComboBox_SelectedValueChanged);
			this.Focus ();
		}

		/// <summary>
		/// Fills the list with the shortIDs of rows in the form's table whose data1 equals the
		/// form's RecordType. CONVERT(float,shortID) sorts them numerically, so "10" comes after
		/// "9" rather than after "1".
		/// </summary>
		public void LoadIDList() 
        {
            Text = Common.MAKE_SELECTION;
			LastText = Common.MAKE_SELECTION;
			BaseForm tl = (BaseForm) this.TopLevelControl;
			DatabaseRow dbr = new DatabaseRow ();
			dbr.GetFirstRow (tl.TableNumber, "data1 = '" + tl.RecordType + "'", "CONVERT(float,shortID) ASC");
			this.BeginUpdate ();
			Items.Clear ();
			while (!dbr.end) 
            {
				Items.Add (dbr.shortID);
				dbr.getNextRow ();
			}
			this.EndUpdate ();
			
		}

        /// <summary>
        /// Runs on Leave and on every selection change. It normalises the text, checks range and
        /// duplicates, and either rejects with a page reset or accepts, setting mainChoice. The
        /// early return lets a click on the form's cancel button go through without a validation
        /// message.
        /// </summary>
        public void MainIDComboBox_Leave(object sender, EventArgs e)
        {
            BaseForm tl = (BaseForm)this.TopLevelControl;
            if (tl.mouseOverCancelButton)
                return;

			// Cleared first so that every rejecting path leaves mainChoice empty; only the
			// accepting paths further down set it again.
			tl.mainChoice = "";
			string oldText = this.Text;
			// Spaces around the ID and leading zeros are dropped so " 007 " matches the list entry
			// "7" in FindStringExact and in the duplicate queries. An all-zero entry becomes empty
			// and then fails the range check.
			string newText = oldText.Trim().TrimStart('0');
			if (newText != this.Text)
                this.Text = newText;

			// Text that is not a list item: the prompt text means nothing was chosen, and when
			// RecordNumberMax is above -1 the text must be an integer from 1 to that maximum. With
			// a maximum of 50, "51" and "abc" are both rejected, and "000" arrives here as "" and
			// fails the parse.
			if (this.SelectedIndex == -1) 
            {
				bool reset = false;
				if (this.Text == Common.MAKE_SELECTION) 
                {
					MessageBox.Show(tl.GetSelectionError (), Language.getString(728));
					reset = true;
				}
                else if (tl.RecordNumberMax > -1) 
                {
					int nrow = 0;
					try 
                    {
						// Non-numeric text and values beyond Int32 throw here and are treated as
						// out of range.
						nrow = Int32.Parse (this.Text);
					} 
                    catch 
                    {
						reset = true;
					}
					int      nmax  = tl.RecordNumberMax;
					string nmstr = nmax.ToString ();

					if (reset) 
                    {
						MessageBox.Show (Language.getString(1378) + " 1 - " + nmstr, Language.getString(728));
					}
                    else if (nrow > tl.RecordNumberMax || nrow <= 0) 
                    {
						MessageBox.Show (Language.getString(1378) + " 1 - " + nmstr, Language.getString(728));
						reset = true;
					}
				}


				// A rejected entry clears the page and disables recall and save. The rejected
				// index and text are stored, so an identical later leave skips straight to
				// publishing mainChoice.
				if (reset) 
                {
					tl.ResetPage ();
					tl.changesMade = 0;
					tl.DefaultRecallEnabled = false;
					tl.DefaultSaveEnabled = false;
					this.Focus ();
					LastIndex = this.SelectedIndex;
					LastText = this.Text;
					return;
				}
			}
			// Typed text that equals a list item exactly is selected. This way an existing record
			// is loaded instead of being tested, and refused, as a duplicate by the next block.
			if (this.SelectedIndex == -1)  // This must be called before the next bit
            {
				int idx = this.FindStringExact (this.Text);
				if (idx != -1)
					this.SelectedIndex = idx;
			}
			// What remains is a new ID. It is refused if the same shortID already exists in a way
			// that clashes with this record type; types not named below are not checked.
			if (this.SelectedIndex == -1)   // This must be called after the previous bit
            {
				bool iserror = false;
				if (tl.TableNumber == 5) 
                {
					DatabaseRow dbr = new DatabaseRow ();
					// Quotes are doubled so the typed ID stays a single SQL string literal.
					dbr.GetFirstRow (5, "shortID = '" + this.Text.Replace("'", "''") + "'", "");  // Checks that a default is not created for an existing record.
					if (!dbr.end) 
						iserror = true;
				} 
                else if (tl.TableNumber == 4) 
                {
					// In table 4 some record types may share a shortID. Each branch lists the
					// data1 values that may coexist with the current type, and any other row with
					// that shortID is a clash.
					string dtype = tl.RecordType;

					// These two types clash with every table-4 row of the same shortID.
					if (dtype == "CUSTOM_EQUIPMENT" || dtype == "OPERATOR_HOLD") 
                    {
						DatabaseRow dbr = new DatabaseRow ();
						dbr.GetFirstRow (4, "shortID = '" + this.Text.Replace("'", "''") + "'", "");
						if (!dbr.end) 
							iserror = true;
					}
                    else if (dtype == "SCALE_UNIT") 
                    {
						DatabaseRow dbr = new DatabaseRow ();
						// A scale unit may share its ID with the statistics, dynamic weighing and
						// bridge slot rows of the same unit.
						dbr.GetFirstRow (4, "shortID = '" + this.Text.Replace("'", "''") + "' AND data1 <> 'UNIT_STATISTICS' AND data1 <> 'DYNAMIC_WEIGHING' AND data1 <> 'PLC_BRIDGE_SLOT'", "");
						if (!dbr.end) 
							iserror = true;
					} 
                    else if (dtype == "UNIT_STATISTICS") 
                    {
						DatabaseRow dbr = new DatabaseRow ();
						dbr.GetFirstRow (4, "shortID = '" + this.Text.Replace("'", "''") + "' AND data1 <> 'SCALE_UNIT' AND data1 <> 'DYNAMIC_WEIGHING' AND data1 <> 'PLC_BRIDGE_SLOT'", "");
						if (!dbr.end) 
							iserror = true;
					} 
                    else if (dtype == "DYNAMIC_WEIGHING") 
                    {
						DatabaseRow dbr = new DatabaseRow ();
                        // Like the scale unit case, except that a flow meter row may also share
                        // the ID, and the scale unit row takes the place of the statistics row.
                        dbr.GetFirstRow(4, "shortID = '" + this.Text.Replace("'", "''") + "' AND data1 <> 'SCALE_UNIT' AND data1 <> 'UNIT_STATISTICS' AND data1 <> 'PLC_BRIDGE_SLOT' AND data1 <> 'FLOW_METER'", "");
						if (!dbr.end) 
							iserror = true;
					} 
                    else if (dtype == "PLC_BRIDGE_SLOT") 
                    {
						DatabaseRow dbr = new DatabaseRow ();
						// Reversed test: a bridge slot clashes only with custom equipment or
						// operator hold rows and may share an ID with any other type.
						dbr.GetFirstRow (4, "shortID = '" + this.Text.Replace("'", "''") + "' AND (data1 = 'CUSTOM_EQUIPMENT' OR data1 = 'OPERATOR_HOLD')", "");
						if (!dbr.end) 
							iserror = true;
					}
                    else if (dtype == "FLOW_METER")
                    {
                        DatabaseRow dbr = new DatabaseRow();
                        dbr.GetFirstRow(4, "shortID = '" + this.Text.Replace("'", "''") + "' AND data1 <> 'DYNAMIC_WEIGHING' AND data1 <> 'PLC_BRIDGE_SLOT'", "");
                        if (!dbr.end)
                            iserror = true;
                    }
                    else if (dtype == "STORAGE_SCALE")
                    {
                        DatabaseRow dbr = new DatabaseRow();
                        // Storage scales and tanks (below) may share an ID only with a bridge
                        // slot.
                        dbr.GetFirstRow(4, "shortID = '" + this.Text.Replace("'", "''") + "' AND data1 <> 'PLC_BRIDGE_SLOT'", "");
                        if (!dbr.end)
                            iserror = true;
                    }
                    else if (dtype == "STORAGE_TANK")
                    {
                        DatabaseRow dbr = new DatabaseRow();
                        dbr.GetFirstRow(4, "shortID = '" + this.Text.Replace("'", "''") + "' AND data1 <> 'PLC_BRIDGE_SLOT'", "");
                        if (!dbr.end)
                            iserror = true;
                    }

                }
                else if (tl.TableNumber == 6) 
                {
					DatabaseRow dbr = new DatabaseRow ();
					dbr.GetFirstRow (6, "shortID = '" + this.Text.Replace("'", "''") + "'", "");  // Checks that a meter is not created for an existing meter record.
					if (!dbr.end) 
						iserror = true;
				}

				// A duplicate gets the same page reset as an out-of-range entry, with a different
				// message.
				if (iserror) 
                {
					MessageBox.Show (Language.getString(1458), Language.getString(728));
					tl.ResetPage ();
					tl.changesMade = 0;
					tl.DefaultRecallEnabled = false;
					tl.DefaultSaveEnabled = false;
					this.Focus ();
					LastIndex = this.SelectedIndex;
					LastText = this.Text;
					return;
				}
			}

			// This handler runs from both SelectedValueChanged and Leave, so one choice can reach
			// it twice. Returning here keeps the page, and any edits on it, intact.
			if (LastIndex == this.SelectedIndex && LastText == this.Text) 
            {
				tl.mainChoice = this.Text;
				return;
			}

			// New choice: the page is cleared and recall enabled. Only an existing list item is
			// loaded with PopulatePage and enables save. A new ID leaves an empty page with save
			// disabled.
			tl.ResetPage ();
			tl.changesMade = 0;
			tl.DefaultRecallEnabled = true;
			tl.DefaultSaveEnabled = false;
			if (this.SelectedIndex != -1) 
            {
				tl.PopulatePage();
				tl.DefaultSaveEnabled = true;
			}
            tl.mainChoice = this.Text;
            LastIndex = this.SelectedIndex;
			LastText = this.Text;
		}

		/// <summary>
		/// Returns the box to its initial state. The list is reloaded and the prompt text shown,
		/// the stored state is cleared so the next leave counts as a change, and the page and its
		/// buttons are reset.
		/// </summary>
		public void Reset()
        {
			LoadIDList ();
			LastText = Common.MAKE_SELECTION;
			this.Text = LastText;
			LastIndex = -1;
			this.SelectedIndex = LastIndex;
			BaseForm tl = (BaseForm) this.TopLevelControl;
			tl.ResetPage();
			tl.changesMade = 0;
			tl.DefaultRecallEnabled = false;
			tl.DefaultSaveEnabled = false;
			this.Focus ();
		}

		/// <summary>
		/// Choosing from the list validates and loads at once instead of waiting for focus to
		/// leave.
		/// </summary>
		private void MainIDComboBox_SelectedValueChanged(object sender, EventArgs e) 
        {
			MainIDComboBox_Leave (sender, e);
		}


    }

    public class RefIDComboBox : ComboBox
    {
        /// <summary>
        /// Arguments of the last accepted LoadIDList call; a rejected call leaves them unchanged.
        /// </summary>
        private int tableNumber;
        private string recordType;
        private bool required;
        /// <summary>
        /// Parallel to Items: m_values[i] is the raw shortID behind the padded display text
        /// Items[i], with the special value at index 0 when a special choice was given.
        /// </summary>
        private string[] m_values;
        private int lastIndex = -1;
        /// <summary>
        /// Set by Leave when the text matches no item; cleared at the start of every leave.
        /// </summary>
        public bool invalidEntry = false;

        public RefIDComboBox()
        {
            this.DropDownWidth = 200;
            this.Leave += new EventHandler(RefIDComboBox_Leave);
            this.Enter += new EventHandler(RefIDComboBox_Enter);
        }

        /// <summary>
        /// Same as the full overload with no extra leading choice.
        /// </summary>
        public void LoadIDList(int tableNumber, string recordType, bool required)
        {
            LoadIDList(tableNumber, recordType, required, "", "");
        }

		/// <summary>
		/// Ignores a table number outside 0 to 9 or an empty record type, keeping the current list.
		/// The record type may list several types separated by commas: "A, B" becomes "data1 = 'A'
		/// OR data1 = 'B'", and Substring drops the trailing " OR ".
		/// </summary>
		public void LoadIDList(int tableNumber, string recordType, bool required, string specialChoice, string specialValue)
        {
            if ((tableNumber < 0) || (tableNumber > 9))
                return;
            if (recordType == null || recordType.Length == 0)
                return;

            this.tableNumber = tableNumber;
            this.recordType = recordType;
            this.required = required;

            string[] typelist = this.recordType.Split(',');
            string where = "";
            foreach (string typename in typelist)
                where = where + "data1 = '" + typename.Trim() + "' OR ";
            where = where.Substring(0, where.Length - 4);

            DatabaseRow dbr = new DatabaseRow();
			dbr.GetFirstRow (this.tableNumber, where, "CONVERT(float,shortID) ASC");

			string values = "";
			this.BeginUpdate();
			// A reload replaces the list, so Items stays in step with the new m_values.
			this.Items.Clear();
			// The special choice, if any, goes first so its value lines up with index 0 of
			// m_values.
			if (specialChoice != "") 
            {
				this.Items.Add(specialChoice);
				values = values + specialValue + ",";
			}

			while (!dbr.end)
            {
				// Spacing between ID and description: after PadRight(3), a one-character ID gets 6
				// more spaces, two characters get 5 and longer IDs get 4. "7" is shown as "7"
				// followed by 8 spaces, then the description.
				string space;
				if (dbr.shortID.Trim().Length == 1)
					space = new string(' ', 6);
				else
					if (dbr.shortID.Trim().Length == 2)
						space = new string(' ', 5);
					else
						space = new string(' ', 4);
				string displayText = dbr.shortID.PadRight(3, ' ') + space + dbr.description; 
				this.Items.Add(displayText);
				values = values + dbr.shortID + ",";
				dbr.getNextRow();
			}
			this.EndUpdate();

            // The trailing comma is removed before splitting. With no rows and no special choice,
            // m_values ends up holding one empty string.
            values = values.TrimEnd(',');
			this.m_values = values.Split(',');
            this.SelectedIndex = -1;
        }

        /// <summary>
        /// Maps a raw value back to its index by linear search; an empty value returns -1 without
        /// searching.
        /// </summary>
        public int GetIndex(string strValue)
        {
            int i = -1;
            if (strValue.Length == 0)
                return i;
            for (int j = 0; j < m_values.Length; j++)
            {
                if (m_values[j] == strValue)
                {
                    i = j;
                    break;
                }
            }
            return i;
        }


        /// <summary>
        /// Returns the raw shortID of the selected item, or "" when nothing is selected.
        /// </summary>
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

        /// <summary>
        /// The change is counted against the index saved on Enter, before the lookup below. Typed
        /// text is then matched against raw shortIDs, not display text, so typing "12" selects the
        /// item shown as "12" plus spaces and its description. Unmatched text is an error; empty
        /// text is allowed only when the box is not required.
        /// </summary>
        private void RefIDComboBox_Leave(object sender, System.EventArgs e)
        {
            invalidEntry = false;
            if (this.SelectedIndex != lastIndex)
            {
                BaseForm tl = (BaseForm)this.TopLevelControl;
                tl.changesMade += 1;
            }
            if (this.SelectedIndex == -1)
            {
                int idx = GetIndex(this.Text);
                if (idx != -1)
                    this.SelectedIndex = idx;
            }
            if (this.SelectedIndex != -1)
                return;
            if (required)
            {
                MessageBox.Show(Language.getString(727), Language.getString(728));
                invalidEntry = true;
                this.Focus();
                return;
            }
            if (this.Text != "")
            {
                MessageBox.Show(Language.getString(727), Language.getString(728));
                invalidEntry = true;
                this.Focus();
            }

        }

        /// <summary>
        /// Baseline for the change count in Leave.
        /// </summary>
        private void RefIDComboBox_Enter(object sender, EventArgs e)
        {
            lastIndex = SelectedIndex;
        }

    }

    public class ValueComboBox : ComboBox
    {
        private string[] m_values;
        private int lastIndex = -1;

        public ValueComboBox()
        {
            // DropDownList allows only list items, so SelectedIndex always reflects what the user
            // sees.
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Enter += new EventHandler(ValueComboBox_Enter);
            this.Leave += new EventHandler(ValueComboBox_Leave);
        }

        /// <summary>
        /// The order matters: the value setter accepts values only when their count equals the
        /// items the choice setter just built.
        /// </summary>
        public void SetChoicesAndValues(string choices, string values)
        {
            choiceList = choices;
            valueList = values;
        }

        /// <summary>
        /// Each comma-separated entry is a Language string number. A non-number shows a message and
        /// stops, keeping the items added so far. "12,x,14" leaves one item, so a three-value list
        /// is then rejected.
        /// </summary>
        private string choiceList
        {
            set
            {
                string[] ChoiceList = value.Split(',');
                this.Items.Clear();
                int lang_code;
                foreach (string lang_as_string in ChoiceList)
                {
                    try
                    {
                        lang_code = Int32.Parse(lang_as_string);
                        this.Items.Add(Language.getString(lang_code));
                    }
                    catch
                    {
                        MessageBox.Show("Invalid choiceList.", "Programmer Error");
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// On a count mismatch m_values keeps its previous array and the selection is not changed;
        /// on a match the first item is selected.
        /// </summary>
        private string valueList
        {
            set
            {
                string[] ValueList = value.Split(',');
                if (ValueList.Length == this.Items.Count)
                {
                    this.m_values = ValueList;
                    this.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Falls back to SelectedText when no item is selected.
        /// </summary>
        public string SelectedValue
        {
            get
            {
                if (this.SelectedIndex == -1)
                    return SelectedText;
                else
                    return m_values[this.SelectedIndex];
            }
        }

        /// <summary>
        /// Linear search of the value array; returns -1 when absent. It needs SetChoicesAndValues
        /// to have stored values first.
        /// </summary>
        public int GetIndex(string strValue)
        {
            int i = -1;
            for (int j = 0; j < m_values.Length; j++)
            {
                if (m_values[j] == strValue)
                {
                    i = j;
                    break;
                }
            }
            return i;
        }

        private void ValueComboBox_Enter(object sender, System.EventArgs e)
        {
            lastIndex = this.SelectedIndex;
        }

        /// <summary>
        /// Counts a change only when the index differs from the one saved on Enter.
        /// </summary>
        private void ValueComboBox_Leave(object sender, System.EventArgs e)
        {
            if (this.SelectedIndex != lastIndex)
            {
                BaseForm tl = (BaseForm)this.TopLevelControl;
                tl.changesMade += 1;
            }
        }
    }

    public class BridgeTerminalComboBox : ComboBox
    {
        private string[] m_values;
        private int lastIndex = -1;

        public BridgeTerminalComboBox()
        {
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Enter += new EventHandler(BridgeTerminalComboBox_Enter);
            this.Leave += new EventHandler(BridgeTerminalComboBox_Leave);
        }

        public void SetChoicesAndValues(string choices, string values)
        {
            choiceList = choices;
            valueList = values;
        }

        private string choiceList
        {
            set
            {
                string[] ChoiceList = value.Split(',');
                this.Items.Clear();
                int lang_code;
                foreach (string lang_as_string in ChoiceList)
                {
                    try
                    {
                        lang_code = Int32.Parse(lang_as_string);
                        this.Items.Add(Language.getString(lang_code));
                    }
                    catch
                    {
                        MessageBox.Show("Invalid choiceList.", "Programmer Error");
                        break;
                    }
                }
            }
        }

        private string valueList
        {
            set
            {
                string[] ValueList = value.Split(',');
                if (ValueList.Length == this.Items.Count)
                {
                    this.m_values = ValueList;
                    this.SelectedIndex = 0;
                }
            }
        }

        public string SelectedValue
        {
            get
            {
                if (this.SelectedIndex == -1)
                    return SelectedText;
                else
                    return m_values[this.SelectedIndex];
            }
        }

        public int GetIndex(string strValue)
        {
            int i = -1;
            for (int j = 0; j < m_values.Length; j++)
            {
                if (m_values[j] == strValue)
                {
                    i = j;
                    break;
                }
            }
            return i;
        }

        private void BridgeTerminalComboBox_Enter(object sender, System.EventArgs e)
        {
            lastIndex = this.SelectedIndex;
        }

        /// <summary>
        /// A changed terminal is counted and flagged, and the form rebuilds its slot choices from
        /// the new terminal value and the current main ID. BridgeSlotComboBox reads those lists on
        /// its next Enter and clears the flag there.
        /// </summary>
        private void BridgeTerminalComboBox_Leave(object sender, System.EventArgs e)
        {
            BaseForm tl = (BaseForm)this.TopLevelControl;
            if (this.SelectedIndex != lastIndex)
            {
                tl.changesMade += 1;
                tl.bridgeTerminalNumberChanged = true;
                tl.populateAssemblySlotValuesAndChoices(this.SelectedValue, tl.mainChoice);
            }
            else
            {
                tl.bridgeTerminalNumberChanged = false;
            }
        }
    }

	public class BridgeSlotComboBox : ComboBox
	{
		private string[] m_values;
		private int lastIndex = -1;
		private int onEntryIndex = -1;

		public BridgeSlotComboBox ()
		{
			this.DropDownStyle = ComboBoxStyle.DropDownList;
			this.Enter += new EventHandler (BridgeSlotComboBox_Enter);
			this.Leave += new EventHandler (BridgeSlotComboBox_Leave);
		}

		/// <summary>
		/// Empty choices clear the items but keep the previous value array.
		/// </summary>
		public void SetChoicesAndValues(string choices, string values) 
        {
			if (choices.Length > 0) 
            {
				this.choiceList = choices;
				this.valueList = values;
			} 
            else 
            {
				this.Items.Clear ();
			}
		}

		private string choiceList {
			set 
            {
				string[] ChoiceList = value.Split (',');
				this.Items.Clear ();
				int lang_code;
				foreach (string lang_as_string in ChoiceList) 
                {
					try 
                    {
						lang_code = Int32.Parse (lang_as_string);
						this.Items.Add (Language.getString (lang_code));
					} 
                    catch 
                    {
						MessageBox.Show ("Invalid choiceList.", "Programmer Error");
						break;
					}
				}
			}
		}

		private string valueList {
			set 
            {
				string[] ValueList = value.Split (',');
				if (ValueList.Length == this.Items.Count) 
                {
					this.m_values = ValueList;
					this.SelectedIndex = 0;
				}
			}
		}

		public string SelectedValue 
        {
			get 
            {
				if (this.SelectedIndex == -1)
					return this.SelectedText;
				else
					return m_values [this.SelectedIndex];
			}
		}

		public int GetIndex(string strValue)
        {
			int i = -1;
			for (int j = 0; j < m_values.Length; j++) 
            {
				if (m_values [j] == strValue) 
                {
					i = j;
					break;
				}
			}
			return i;
		}

		/// <summary>
		/// The slot list is rebuilt from the form on every entry, and the value setter selects
		/// index 0. The entry index is saved before that so it can be restored when the terminal is
		/// unchanged. After a terminal change the selection stays at the first slot.
		/// </summary>
		private void BridgeSlotComboBox_Enter(object sender, System.EventArgs e) 
        {
			BaseForm tl = (BaseForm)this.TopLevelControl;
			this.onEntryIndex = this.SelectedIndex;  // Saves selectedindex onentry 
			this.SetChoicesAndValues (tl.assemblySlotChoices, tl.assemblySlotValues);
			if (tl.bridgeTerminalNumberChanged == false) 
            {
				this.SelectedIndex = this.onEntryIndex;
			}
			// The reset is done once: a slot chosen after it is kept on the next entry.
			tl.bridgeTerminalNumberChanged = false;
			// The baseline is taken after the reload, so the automatic move to the first slot is
			// not counted as an edit of this box.
			this.lastIndex = this.SelectedIndex;
		}

		private void BridgeSlotComboBox_Leave(object sender, System.EventArgs e) 
        {
			if (this.SelectedIndex != lastIndex) 
            {
				BaseForm tl = (BaseForm)this.TopLevelControl;
				tl.changesMade += 1;
			}
		}
	}

	public class SmartTextBox : TextBox
	{
		/// <summary>
		/// NUMERIC_STRING and NUMERIC_ANY both need only a parseable number; NUMERIC_RANGE also
		/// checks the bounds and the decimal places.
		/// </summary>
		public enum vtypes {ALPHA_STRING, NUMERIC_STRING, NUMERIC_ANY, NUMERIC_RANGE}
		private vtypes m_type;
		private double m_Min;
		private double m_Max;
		private int m_DPlaces;
		private bool m_required = false;
		private bool m_allow_variable = false;
		private string lastText = "";

        /// <summary>
        /// Defaults to free text of at most 20 characters until one of the Set_ methods is called.
        /// </summary>
        public SmartTextBox()
        {
            m_type = vtypes.ALPHA_STRING;
            this.MaxLength = 20;
            this.Leave += new EventHandler(SmartTextBox_Leave);
            this.Enter += new EventHandler(SmartTextBox_Enter);
            this.GotFocus += new EventHandler(SmartTextBox_GotFocus);
        }

        public void Set_ALPHA_STRING(int MaxLen)
        {
            m_type = vtypes.ALPHA_STRING;
            this.MaxLength = MaxLen;
        }

        public void Set_NUMERIC_STRING(int MaxLen)
        {
            m_type = vtypes.NUMERIC_STRING;
            this.MaxLength = MaxLen;
        }

        public void Set_NUMERIC_ANY()
        {
            m_type = vtypes.NUMERIC_ANY;
        }

        /// <summary>
        /// Min and Max are inclusive. DPlaces is the largest number of digits allowed after '.',
        /// and with 0 no decimal point is accepted.
        /// </summary>
        public void Set_NUMERIC_RANGE(double Min, double Max, int DPlaces)
        {
            m_type = vtypes.NUMERIC_RANGE;
            m_Min = Min;
            m_Max = Max;
            m_DPlaces = DPlaces;
        }

        public bool required
        { get { return m_required; } set { m_required = value; } }
        public bool allow_variable
        { get { return m_allow_variable; } set { m_allow_variable = value; } }

        /// <summary>
        /// Empty text passes when the box is not required, and text starting with "%" passes for
        /// every type when variables are allowed. Otherwise the check depends on the type. A
        /// failure shows a message and returns focus to the box, but the change has already been
        /// counted.
        /// </summary>
        private void SmartTextBox_Leave(object sender, System.EventArgs e)
        {
            if (this.Text != lastText)
            {
                BaseForm tl = (BaseForm)this.TopLevelControl;
                tl.changesMade += 1;
            }
            if (!required && this.Text == "")
            {
                return;
            }
            if (allow_variable && this.Text.StartsWith("%"))
                return;
            if (m_type == vtypes.NUMERIC_STRING || m_type == vtypes.NUMERIC_ANY)
            {
                try
                {
                    // Only whether the text parses matters; the value is discarded.
                    Single.Parse(this.Text);
                }
                catch
                {
                    MessageBox.Show(Language.getString(727), Language.getString(728));
                    this.Focus();
                    this.SelectAll();
                }
                return;
            }
            if (m_type == vtypes.ALPHA_STRING && this.Text == "")
            {
                // Only a required box gets here empty.
                MessageBox.Show(Language.getString(727), Language.getString(728));
                this.Focus();
                return;
            }
            // Only NUMERIC_RANGE goes on to the range test.
            if (m_type != vtypes.NUMERIC_RANGE)
            {
                return;
            }
            if (!this.TestNumericRange(this.Text))
            {
                this.Focus();
                this.SelectAll();
            }

        }

        /// <summary>
        /// The bounds are formatted with DPlaces decimals for the message: Min 0, Max 100 and
        /// DPlaces 1 show "0.0 - 100.0". Unparseable and out-of-range entries get the same message.
        /// The digits after '.' are then counted: "3.25" with DPlaces 1 has two and fails with
        /// message 1379.
        /// </summary>
        private bool TestNumericRange(string entry)
        {
            string P = "{0:F" + m_DPlaces.ToString() + "}";
            string Min = String.Format(P, m_Min);
            string Max = String.Format(P, m_Max);
            double Entry;
            try
            {
                Entry = double.Parse(entry);
            }
            catch
            {
                MessageBox.Show(Language.getString(1378) + " " + Min + " - " + Max, Language.getString(728));
                return false;
            }
            if (Entry < m_Min || Entry > m_Max)
            {
                MessageBox.Show(Language.getString(1378) + " " + Min + " - " + Max, Language.getString(728));
                return false;
            }
            int pos = entry.IndexOf('.');
            if (pos != -1)
            {
                string fraction = entry.Substring(pos + 1);
                if (fraction.Length > m_DPlaces || m_DPlaces == 0)
                {
                    MessageBox.Show(Language.getString(1379), Language.getString(728));
                    return false;
                }
            }
            return true;

        }

        /// <summary>
        /// Baseline text for the change count in Leave.
        /// </summary>
        private void SmartTextBox_Enter(object sender, EventArgs e)
        {
            lastText = this.Text;
        }

        /// <summary>
        /// Selecting all on focus lets typing replace the whole value.
        /// </summary>
        private void SmartTextBox_GotFocus(object sender, System.EventArgs e)
        {
            this.SelectAll();
        }
    }

    public class SmartCheckBox : CheckBox
    {
        private bool lastCheckedState;

        public SmartCheckBox()
        {
            this.Enter += new EventHandler(SmartCheckBox_Enter);
            this.Leave += new EventHandler(SmartCheckBox_Leave);
        }

        private void SmartCheckBox_Enter(object sender, EventArgs e)
        {
            lastCheckedState = this.Checked;
        }

        /// <summary>
        /// Counts a change only when the final state differs from the one on Enter, so toggling
        /// twice in one visit counts nothing.
        /// </summary>
        private void SmartCheckBox_Leave(object sender, EventArgs e)
        {
            if (this.Checked != lastCheckedState)
            {
                BaseForm tl = (BaseForm)this.TopLevelControl;
                tl.changesMade += 1;
            }
        }

    }

}
