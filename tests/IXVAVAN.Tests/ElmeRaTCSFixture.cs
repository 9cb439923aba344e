namespace IXVAVAN.Tests
{
    using System.Data.SqlClient;
    using System.Linq;
    using IXVAVAN.LIB;

    /// <summary>
    /// Points MSSQL at the SQL Server stand-in (stubs/SqlServer/start) and loads one small data set
    /// for the process keys SMC and INJECTION.
    /// </summary>
    public class ElmeRaTCSFixture
    {
        public const string Team = "동성TCS(중장비본부)";

        public ElmeRaTCSFixture()
        {
            MSSQL.connectionString = "server = 127.0.0.1; uid = ixvavan; pwd = ixvavan; database = ElmeRaTCS; Connect Timeout = 5;";
            using (var conn = new SqlConnection(MSSQL.connectionString))
            {
                conn.Open();
                foreach (var table in new[] { "MoldCode_Scan", "Mold_Scan", "Mold_Info" })
                {
                    new SqlCommand("DELETE FROM dbo." + table, conn).ExecuteNonQuery();
                }

                // Oid, Parent_Oid, Code, Code_Name, Depth, Mold_No, Mold_Main_Oid: a storage process
                // with a filled and an empty slot, and the equipment EDIMS01 with a mounted mold on
                // its SMC and its INJECTION line.
                var scan = "MoldCode_Scan (Oid, Parent_Oid, Code, Code_Name, Depth, Mold_No, Mold_Main_Oid)";
                Insert(conn, scan, "P1", "", "P1", "SMC", "A", "", "");
                Insert(conn, scan, "P1-S1", "P1", "A", "A", "B", "", "");
                Insert(conn, scan, "P1-S1-L1", "P1-S1", "01", "01", "C", "", "");
                Insert(conn, scan, "P1-S1-L1-1", "P1-S1-L1", "1", "A-01-1", "D", "M1", "O1");
                Insert(conn, scan, "P1-S1-L1-2", "P1-S1-L1", "2", "A-01-2", "D", "", "");
                Insert(conn, scan, "EDIMS01", "", "EDIMS01", "사용설비", "A", "", "");
                Insert(conn, scan, "EDIMS01-S", "EDIMS01", "EDIMS01", "EDIMS01", "B", "", "");
                Insert(conn, scan, "EDIMS01-SMC", "EDIMS01-S", "SMC", "SMC", "C", "", "");
                Insert(conn, scan, "EDIMS01-SMC-1", "EDIMS01-SMC", "A-1", "SMC-A-1", "D", "M2", "O2");
                Insert(conn, scan, "EDIMS01-INJECTION", "EDIMS01-S", "사출", "사출", "C", "", "");
                Insert(conn, scan, "EDIMS01-INJECTION-1", "EDIMS01-INJECTION", "B-1", "사출-B-1", "D", "I1", "OI1");

                var moldScan = "Mold_Scan (Mold_No, Model, Part_Name)";
                Insert(conn, moldScan, "M1", "MODEL-1", "PART 1");
                Insert(conn, moldScan, "M2", "MODEL-2", "PART 2");
                Insert(conn, moldScan, "I1", "MODEL-I1", "PART I1");

                // M1 is scanned into storage, M2 and I1 are mounted, M3, M5 and I2 are neither; M9
                // belongs to another team.
                var info = "Mold_Info (Oid, Mold_No, Model, Part_Name, Team_Name, Process_Code_Name)";
                Insert(conn, info, "O1", "M1", "MODEL-1", "PART 1", Team, "SMC");
                Insert(conn, info, "O2", "M2", "MODEL-2", "PART 2", Team, "SMC");
                Insert(conn, info, "O5", "M5", "MODEL-5", "PART 5", Team, "SMC");
                Insert(conn, info, "O3", "M3", "MODEL-3", "PART 3", Team, "SMC");
                Insert(conn, info, "O9", "M9", "MODEL-9", "PART 9", "다른 팀", "SMC");
                Insert(conn, info, "OI1", "I1", "MODEL-I1", "PART I1", Team, "INJECTION");
                Insert(conn, info, "OI2", "I2", "MODEL-I2", "PART I2", Team, "INJECTION");
            }
        }

        static void Insert(SqlConnection conn, string table, params string[] values)
        {
            var names = Enumerable.Range(0, values.Length).Select(i => "@p" + i).ToArray();
            var cmd = new SqlCommand("INSERT INTO dbo." + table + " VALUES (" + string.Join(", ", names) + ")", conn);
            for (int i = 0; i < values.Length; i++)
            {
                cmd.Parameters.AddWithValue(names[i], values[i]);
            }
            cmd.ExecuteNonQuery();
        }
    }
}
