/*
 * Reads mold records and counts from SQL Server through one static class that shares a connection
 * string read from the application settings. Every method opens its own connection, runs one or
 * more queries, copies each row into strings or list items, and closes the connection again. All
 * methods except GetMoldUseItems catch any exception and return null, so callers must tell null
 * apart from an empty string or empty list. GetMoldItems and GetMoldUsePlace both start from one
 * process's molds in Mold_Info and take away located and mounted scans: the first as lists, the
 * second as counts.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using IXVAVAN.Entities;

namespace IXVAVAN.LIB
{
    public static class MSSQL
    {
        /// <summary>
        /// Read from the appSettings entry once, when the class is first used. It is public and not
        /// readonly, so any caller can replace it, and every later call then uses the new value.
        /// </summary>
        public static string connectionString = System.Configuration.ConfigurationManager.AppSettings["ElmeRaTCS"];
        /// <summary>
        /// Runs the caller's SQL text as given and maps each row by column position, so the query
        /// must return at least eight columns in the order process, sector, line, lev, position,
        /// mold number, model, part name. No rows gives an empty list.
        /// </summary>
        public static List<MoldCode_Scan> GetMoldInfo(string query)
        {
            try
            {
                SqlConnection conn = new SqlConnection(connectionString);
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandText = query;

                conn.Open();

                var result = new List<MoldCode_Scan>();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        MoldCode_Scan data = new MoldCode_Scan();
                        // ToString on a DBNull column yields an empty string, so NULL columns
                        // arrive as "" rather than null.
                        data.process = reader[0].ToString();        // 공정
                        data.sector = reader[1].ToString();         // SECTOR
                        data.line = reader[2].ToString();           // LINE
                        data.lev = reader[3].ToString();           // LEV
                        data.position = reader[4].ToString();      // POSITION
                        data.mold_no = reader[5].ToString();        // MOLD NO
                        data.model = reader[6].ToString();         // MODEL
                        data.part_nm = reader[7].ToString();       // PART NO

                        result.Add(data);
                    }
                }
                // Reached only on success; if Open or ExecuteReader throws, the catch below
                // returns without this Close.
                conn.Close();

                return result;
            }
            catch
            {
                // Any failure, whether connecting, running the query or reading a column index the
                // query lacks, is swallowed and reported only as null.
                return null;
            }
        }

        /// <summary>
        /// Counts the Mold_Info rows for the fixed team name and the given process code name, and
        /// returns the count as a string, for example "12". It returns "" if no row comes back and
        /// null on any error.
        /// </summary>
        public static string GetMoldListCount(string process)
        {
            try
            {
                SqlConnection conn = new SqlConnection(connectionString);
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandText = @"
                                                     SELECT COUNT(*) 
                                                     FROM dbo.Mold_Info 
                                                     WHERE 
                                                         Team_Name ='동성TCS(중장비본부)' 
                                                         AND Process_Code_Name = @process";
                // A null process is sent as an empty string, so it counts only rows whose
                // Process_Code_Name is exactly ''.
                cmd.Parameters.AddWithValue("@process", process ?? string.Empty);

                conn.Open();

                var result = string.Empty;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    // COUNT(*) returns exactly one row, so the loop runs once; had there been
                    // several rows, only the last would be kept.
                    while (reader.Read())
                    {
                        result = reader[0].ToString();
                    }
                }
                conn.Close();

                return result;

            }
            catch { return null; }
        }

        /// <summary>
        /// Returns total molds minus located scans minus mounted scans as one number. For example,
        /// 10 Mold_Info rows, 3 joined scan rows whose Parent_Oid lacks EDIMS01, and 2 depth-D
        /// scans with EDIMS01 and the process in Parent_Oid give "7". The second term counts joined
        /// scan rows, so a mold with two such scans subtracts 2. The third term does not filter by
        /// team.
        /// </summary>
        public static string GetMoldUsePlace(string process)
        {
            try
            {
                SqlConnection conn = new SqlConnection(connectionString);
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandText = @"SELECT 
                                                      (
                                                          SELECT COUNT(*) 
                                                          FROM dbo.Mold_Info 
                                                          WHERE 
                                                              Team_Name = '동성TCS(중장비본부)' 
                                                              AND Process_Code_Name = @process
                                                      )
                                                      -
                                                      (
                                                          SELECT COUNT(*) 
                                                              FROM dbo.Mold_Info a
                                                          JOIN dbo.MoldCode_Scan b
                                                          ON a.Oid = b.Mold_Main_Oid
                                                          WHERE 
                                                              a.Team_Name = '동성TCS(중장비본부)' 
                                                              AND a.Process_Code_Name = @process 
                                                              AND Parent_Oid NOT LIKE '%EDIMS01%'
                                                      )
                                                      -
                                                      (
                                                          SELECT COUNT(*) 
                                                          FROM dbo.MoldCode_Scan 
                                                          WHERE 
                                                              Depth = 'D' 
                                                              AND Mold_Main_Oid !='' 
                                                              AND Parent_Oid LIKE '%EDIMS01%' 
                                                              AND Parent_Oid LIKE '%' + @process + '%'
                                                      )";
                // In the third subquery @process sits inside LIKE, so % or _ in the process text
                // act as wildcards there, and an empty process matches every Parent_Oid that
                // contains EDIMS01.
                cmd.Parameters.AddWithValue("@process", process ?? string.Empty);

                conn.Open();

                var result = string.Empty;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result = reader[0].ToString();
                    }
                }
                conn.Close();

                return result;

            }
            catch { return null; }
        }

        /// <summary>
        /// Returns the third term of GetMoldUsePlace alone: scans at depth D with a non-empty
        /// Mold_Main_Oid whose Parent_Oid contains both EDIMS01 and the process text. The count
        /// comes back as a string, "" if no row and null on error.
        /// </summary>
        public static string GetMoldUseCount(string process)
        {
            try
            {
                SqlConnection conn = new SqlConnection(connectionString);
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandText = @"
                                                     SELECT COUNT(*) 
                                                     FROM dbo.MoldCode_Scan 
                                                     WHERE 
                                                         Depth = 'D' 
                                                         AND Mold_Main_Oid !='' 
                                                         AND Parent_Oid LIKE '%EDIMS01%' 
                                                         AND Parent_Oid LIKE '%' + @process + '%'";
                cmd.Parameters.AddWithValue("@process", process ?? string.Empty);

                conn.Open();

                var result = string.Empty;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result = reader[0].ToString();
                    }
                }
                conn.Close();

                return result;

            }
            catch { return null; }
        }

        /// <summary>
        /// Builds the molds of a process that are neither located nor mounted. It loads all
        /// Mold_Info rows ordered by Mold_No, loads two exclusion lists by the same filters as
        /// GetMoldUsePlace, then removes every item whose Mold_No appears in either list.
        /// </summary>
        public static List<MoldItem> GetMoldItems(string process)
        {
            try
            {
                var result = new List<MoldItem>();
                var result_located = new List<MoldItem>();
                var result_mounted = new List<MoldItem>();

                SqlConnection conn = new SqlConnection(connectionString);
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                // The parameter is added once, before any command text, and stays on the command,
                // so all three queries below share the same @process value.
                cmd.Parameters.AddWithValue("@process", process ?? string.Empty);

                cmd.CommandText = @"
                                                     SELECT Mold_No, Model, Part_Name
                                                     FROM dbo.Mold_Info 
                                                     WHERE 
                                                         Team_Name = '동성TCS(중장비본부)' 
                                                         AND Process_Code_Name = @process
                                                     ORDER BY Mold_No";
                // The connection is opened and closed around each query; a closed SqlConnection
                // can be opened again with the same connection string.
                conn.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        MoldItem data = new MoldItem();
                        data.Mold_No = reader[0].ToString();
                        data.Model = reader[1].ToString();
                        data.Part_Name = reader[2].ToString();

                        result.Add(data);
                    }
                }
                conn.Close();

                // Located molds: Mold_Info rows of this team and process that have a scan row
                // joined by Oid whose Parent_Oid lacks EDIMS01. Only Mold_No and Model are read,
                // and Mold_No is all that the filtering uses.
                cmd.CommandText = @"
                                                     SELECT a.Mold_No, a.Model
                                                     FROM dbo.Mold_Info a
                                                     JOIN dbo.MoldCode_Scan b
                                                     ON a.Oid = b.Mold_Main_Oid
                                                     WHERE 
                                                         a.Team_Name = '동성TCS(중장비본부)' 
                                                         AND a.Process_Code_Name = @process
                                                         AND Parent_Oid NOT LIKE '%EDIMS01%'
                                                     ORDER BY a.Mold_No";
                conn.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        MoldItem data = new MoldItem();
                        data.Mold_No = reader[0].ToString();
                        data.Model = reader[1].ToString();

                        result_located.Add(data);
                    }
                }
                conn.Close();

                // Mounted molds: depth-D scans whose Parent_Oid contains EDIMS01 and the process
                // text. As with the count query, the team is not checked here.
                cmd.CommandText = @"
                                                     SELECT Mold_No 
                                                     FROM dbo.MoldCode_Scan 
                                                     WHERE 
                                                         Depth = 'D' 
                                                         AND Mold_Main_Oid !='' 
                                                         AND Parent_Oid LIKE '%EDIMS01%' 
                                                         AND Parent_Oid LIKE '%' + @process + '%'
                                                     ORDER BY Mold_No";
                conn.Open();
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        MoldItem data = new MoldItem();
                        data.Mold_No = reader[0].ToString();

                        result_mounted.Add(data);
                    }
                }
                conn.Close();

                // Removing at i shifts the next item into slot i, so i is stepped back to test
                // that item too. With result A,B,C and located B: at i=1 B is removed, i goes to 0
                // and then back to 1, so C is still tested.
                for (int i = 0; i < result.Count; i++)
                {
                    for (int j = 0; j < result_located.Count; j++)
                    {
                        // Plain string equality, so it is case-sensitive and exact; trailing
                        // spaces or different case keep an item in the result.
                        if (result[i].Mold_No == result_located[j].Mold_No)
                        {
                            result.RemoveAt(i);
                            i--;
                            break;
                        }
                    }
                }

                // The second pass runs on the list already reduced by the located pass, with the
                // same index step-back rule.
                for (int i = 0; i < result.Count; i++)
                {
                    for (int j = 0; j < result_mounted.Count; j++)
                    {
                        if (result[i].Mold_No == result_mounted[j].Mold_No)
                        {
                            result.RemoveAt(i);
                            i--;
                            break;
                        }
                    }
                }

                return result;

            }
            catch { return null; }
        }

        /// <summary>
        /// Lists mounted scans with their model and part name. Unlike the other methods it has no
        /// try/catch, so connection and query errors reach the caller, and no rows gives an empty
        /// list.
        /// </summary>
        public static List<MoldItem> GetMoldUseItems(string process)
        {
            var result = new List<MoldItem>();

            SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = conn;

            // The join is on Mold_No, not on Oid, so a mold number held by several Mold_Info rows
            // yields one output row per match, and a scan with no matching Mold_Info row is
            // dropped.
            cmd.CommandText = @"
                                                 SELECT  a.Code_Name, a.Mold_No, b.Model, b.Part_Name
                                                 FROM dbo.MoldCode_Scan a
                                                 JOIN dbo.Mold_Info b
                                                 on a.Mold_No=b.Mold_No
                                                 WHERE 
                                                     a.Depth = 'D' 
                                                     AND a.Mold_Main_Oid !='' 
                                                     AND a.Parent_Oid LIKE '%EDIMS01%' 
                                                     AND a.Parent_Oid LIKE '%' + @process + '%'
                                                 ORDER BY a.Mold_No";
            cmd.Parameters.AddWithValue("@process", process ?? string.Empty);
            conn.Open();
            using (SqlDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    MoldItem data = new MoldItem();
                    // Code_Name comes from the scan table (alias a), while Model and Part_Name
                    // come from Mold_Info (alias b).
                    data.Code_Name = reader[0].ToString();
                    data.Mold_No = reader[1].ToString();
                    data.Model = reader[2].ToString();
                    data.Part_Name = reader[3].ToString();

                    result.Add(data);
                }
            }
            conn.Close();

            return result;
        }
    }
}
