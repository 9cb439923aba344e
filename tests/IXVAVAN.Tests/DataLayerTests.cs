namespace IXVAVAN.Tests
{
    using System.Linq;
    using IXVAVAN.LIB;
    using Xunit;

    public class DataLayerTests : IClassFixture<ElmeRaTCSFixture>
    {
        // The eight slot columns over the location tree, the mold of a slot joined where there is
        // one (NULL model and part name for an empty slot).
        const string SlotQuery = @"SELECT aa.Code, bb.Code, cc.Code, dd.Code, bb.Code + '-' + cc.Code + '-' + dd.Code,
                                          dd.Mold_No, ss.Model, ss.Part_Name
                                   FROM dbo.MoldCode_Scan AS cc
                                   JOIN dbo.MoldCode_Scan AS dd ON cc.Oid = dd.Parent_Oid
                                   JOIN dbo.MoldCode_Scan AS bb ON cc.Parent_Oid = bb.Oid
                                   JOIN dbo.MoldCode_Scan AS aa ON bb.Parent_Oid = aa.Oid
                                   LEFT JOIN dbo.Mold_Scan AS ss ON ss.Mold_No = dd.Mold_No";

        /// <summary>
        /// For SMC, the team registers M1, M2, M3 and M5 (M9 belongs to another team), M2 is
        /// mounted and M1 is in storage, so place is 4 - 1 - 1 = 2.
        /// </summary>
        [Fact]
        public void StatusCountsFollowTheDataOfEachProcessKey()
        {
            // Place = registered - scanned outside EDIMS01 - mounted.
            Assert.Equal(new[] { "4", "1", "2" },
                new[] { MSSQL.GetMoldListCount("SMC"), MSSQL.GetMoldUseCount("SMC"), MSSQL.GetMoldUsePlace("SMC") });
            // For INJECTION, I1 and I2 are registered, I1 is mounted and nothing is in storage, so
            // place is 2 - 0 - 1 = 1.
            Assert.Equal(new[] { "2", "1", "1" },
                new[] { MSSQL.GetMoldListCount("INJECTION"), MSSQL.GetMoldUseCount("INJECTION"), MSSQL.GetMoldUsePlace("INJECTION") });
        }

        [Fact]
        public void UnregisteredMoldsAreTheRegisteredNeitherScannedElsewhereNorMounted()
        {
            var items = MSSQL.GetMoldItems("SMC");

            // The expected order puts M3 before M5, although O5 was inserted before O3.
            Assert.Equal(new[] { "M3|MODEL-3|PART 3", "M5|MODEL-5|PART 5" },
                items.Select(m => m.Mold_No + "|" + m.Model + "|" + m.Part_Name));
            // I2 is the only INJECTION mold that is neither in storage nor mounted.
            Assert.Equal(new[] { "I2" }, MSSQL.GetMoldItems("INJECTION").Select(m => m.Mold_No));
        }

        [Fact]
        public void MountedMoldsCarryTheirLocationModelAndPartName()
        {
            // With one pooled connection, the second list opens only if the first gave it back.
            var saved = MSSQL.connectionString;
            MSSQL.connectionString = saved + "Max Pool Size = 1;";
            try
            {
                // The first list is discarded; the call only has to return its connection to the
                // pool.
                MSSQL.GetMoldUseItems("INJECTION");
                var items = MSSQL.GetMoldUseItems("INJECTION");

                Assert.Equal(new[] { "사출-B-1|I1|MODEL-I1|PART I1" },
                    items.Select(m => m.Code_Name + "|" + m.Mold_No + "|" + m.Model + "|" + m.Part_Name));
            }
            finally
            {
                MSSQL.connectionString = saved;
            }
        }

        [Fact]
        public void SlotRowsMapTheEightColumnsByPositionWithEmptyTextForNull()
        {
            // Only the four depth-D slots have three ancestors. Ordered by Oid, the two EDIMS01
            // slots come first, so rows 2 and 3 are the storage slots A-01-1 and A-01-2.
            var rows = MSSQL.GetMoldInfo(SlotQuery + " ORDER BY dd.Oid");

            Assert.Equal(4, rows.Count);
            var filled = rows[2];
            Assert.Equal(new[] { "P1", "A", "01", "1", "A-01-1", "M1", "MODEL-1", "PART 1" },
                new[] { filled.process, filled.sector, filled.line, filled.lev, filled.position, filled.mold_no, filled.model, filled.part_nm });
            var empty = rows[3];
            // The empty slot's Mold_No is stored as empty text, so the join finds no mold. Model
            // and Part_Name then come back NULL, and the mapping turns them into empty text.
            Assert.Equal(new[] { "A-01-2", "", "", "" }, new[] { empty.position, empty.mold_no, empty.model, empty.part_nm });
        }

        [Fact]
        public void SlotQueryWithNoRowsGivesAnEmptyListAndARejectedOneGivesNull()
        {
            Assert.Empty(MSSQL.GetMoldInfo(SlotQuery + " WHERE 1 = 0"));
            Assert.Null(MSSQL.GetMoldInfo("SELECT no_such_column FROM dbo.Mold_Scan"));
        }
    }
}
