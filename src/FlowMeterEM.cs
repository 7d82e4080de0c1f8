namespace Qi_PC_Tool
{
    /// <summary>
    /// Setup page of a flow meter equipment module (table 4, FLOW_METER).
    /// </summary>
    public class FlowMeterEM : EquipmentModulePage
    {
        public FlowMeterEM() : this("")
        {
        }

        public FlowMeterEM(string id)
            : base("FLOW_METER", 3158, "Flow_Meter_EM", new DatabaseRow.StandardColumn?[]
                { null, DatabaseRow.StandardColumn.data4, null, DatabaseRow.StandardColumn.data6 }, id)
        {
        }
    }
}
