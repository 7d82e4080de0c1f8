using System;
using System.Windows.Forms;

namespace Qi_PC_Tool
{
    /// <summary>
    /// Setup page of a material path (table 6, QI_SETUP): source equipment module (data4,
    /// required), destination (data3, an equipment module or OUT_OF_CLUSTER) and feed type
    /// (data2, 0 to 7).
    /// </summary>
    public class MaterialPath : BaseForm
    {
        private RefIDComboBox SourceComboBox;
        private RefIDComboBox DestinationComboBox;
        private ValueComboBox FeedTypeComboBox;
        private bool flowMeterFeedTypes = false;
        /// <summary>The general feed types, named as the Material Path List names them.</summary>
        private const string FEED_TYPE_CHOICES = "3388,3389,3390,3391,3392,3393,231,3781", FEED_TYPE_VALUES = "0,1,2,3,4,5,6,7";

        public MaterialPath() : this("")
        {
        }

        public MaterialPath(string id)
        {
            TableNumber = 6;
            RecordType = "QI_SETUP";
            RecordNumberMax = 999;
            helpBookmark = "Material_Path";
            this.Text = Language.getString(3385);
            SourceComboBox = AddField(3394, new RefIDComboBox());
            SourceComboBox.Name = "SourceComboBox";
            SourceComboBox.LoadIDList(4, "SCALE_UNIT,STORAGE_SCALE,FLOW_METER", true);
            SourceComboBox.SelectedIndexChanged += new EventHandler(SourceComboBox_SelectedIndexChanged);
            DestinationComboBox = AddField(3395, new RefIDComboBox());
            DestinationComboBox.Name = "DestinationComboBox";
            DestinationComboBox.LoadIDList(4, "SCALE_UNIT,STORAGE_SCALE,FLOW_METER", false, Language.getString(3833), "OUT_OF_CLUSTER");
            FeedTypeComboBox = AddField(3824, new ValueComboBox());
            FeedTypeComboBox.Name = "FeedTypeComboBox";
            FeedTypeComboBox.SetChoicesAndValues(FEED_TYPE_CHOICES, FEED_TYPE_VALUES);
            InitializePage(id);
        }

        public override void ResetPage()
        {
            base.ResetPage();
            foreach (RefIDComboBox box in new RefIDComboBox[] { SourceComboBox, DestinationComboBox })
            {
                box.SelectedIndex = -1;
                box.Text = "";
                box.invalidEntry = false;
            }
            FeedTypeComboBox.SelectedIndex = 0;
        }

        protected override void PopulatePage(DatabaseRow row)
        {
            SourceComboBox.SelectedIndex = SourceComboBox.GetIndex(row[DatabaseRow.StandardColumn.data4]);
            DestinationComboBox.SelectedIndex = DestinationComboBox.GetIndex(row[DatabaseRow.StandardColumn.data3]);
            FeedTypeComboBox.SelectedIndex = FeedTypeComboBox.GetIndex(row[DatabaseRow.StandardColumn.data2]);
        }

        /// <summary>
        /// A flow meter source has its own feed types, 1, 3 and 5, named as the Material Path
        /// List names them; any other source has the general ones.
        /// </summary>
        private void SourceComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool flowMeter = SourceComboBox.SelectedValue != "" && !LoadRow(4, SourceComboBox.SelectedValue, "FLOW_METER").end;
            if (flowMeter == flowMeterFeedTypes)
                return;
            flowMeterFeedTypes = flowMeter;
            if (flowMeter)
                FeedTypeComboBox.SetChoicesAndValues("3854,3855,3856", "1,3,5");
            else
                FeedTypeComboBox.SetChoicesAndValues(FEED_TYPE_CHOICES, FEED_TYPE_VALUES);
        }

        protected override bool StorePage(DatabaseRow row)
        {
            // The source is required; the destination may stay empty but not hold unmatched text.
            if (SourceComboBox.invalidEntry || SourceComboBox.SelectedIndex == -1 || DestinationComboBox.invalidEntry)
            {
                MessageBox.Show(Language.getString(727), Language.getString(728));
                return false;
            }
            row[DatabaseRow.StandardColumn.data4] = SourceComboBox.SelectedValue;
            row[DatabaseRow.StandardColumn.data3] = DestinationComboBox.SelectedValue;
            row[DatabaseRow.StandardColumn.data2] = FeedTypeComboBox.SelectedValue;
            return true;
        }
    }
}
