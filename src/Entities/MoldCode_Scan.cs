/*
 * Holds one mold scan row as eight text fields, filled column by column from a query result by
 * MSSQL.GetMoldInfo.
 */
namespace IXVAVAN.Entities
{
    public class MoldCode_Scan
    {
        public string process { get; set; }
        public string sector { get; set; }
        public string line { get; set; }
        public string lev { get; set; }
        public string position { get; set; }
        public string mold_no { get; set; }
        public string model { get; set; }
        public string part_nm { get; set; }
    }
}
