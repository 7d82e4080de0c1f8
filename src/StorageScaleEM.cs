namespace Qi_PC_Tool
{
    /// <summary>
    /// Setup page of a storage scale equipment module (table 4, STORAGE_SCALE).
    /// </summary>
    public class StorageScaleEM : EquipmentModulePage
    {
        public StorageScaleEM() : this("")
        {
        }

        public StorageScaleEM(string id)
            : base("STORAGE_SCALE", 3367, "Storage_Scale_EM", new DatabaseRow.StandardColumn?[]
                { null, DatabaseRow.StandardColumn.data4, null, DatabaseRow.StandardColumn.data13 }, id)
        {
        }
    }
}
