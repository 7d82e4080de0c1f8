namespace Qi_PC_Tool
{
    /// <summary>
    /// Setup page of a scale unit equipment module (table 4, SCALE_UNIT).
    /// </summary>
    public class ScaleEM : EquipmentModulePage
    {
        public ScaleEM() : this("")
        {
        }

        public ScaleEM(string id)
            : base("SCALE_UNIT", 603, "Scale_EM", new DatabaseRow.StandardColumn?[]
                { DatabaseRow.StandardColumn.data4, DatabaseRow.StandardColumn.data6, DatabaseRow.StandardColumn.data12, DatabaseRow.StandardColumn.data13 }, id)
        {
        }
    }
}
