/*
 * Points the static MSSQL connection string at loopback port 1 with a two-second timeout, checks
 * that four queries give null, and then restores the string. Test parallelization is disabled
 * because the test classes swap this shared string.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IXVAVAN.Tests
{
    using IXVAVAN.LIB;

    public class UnreachableServerTests
    {
        [Fact]
        public void EveryQueryGivesNullWhenNoServerAnswers()
        {
            var saved = MSSQL.connectionString;
            MSSQL.connectionString = "server = 127.0.0.1,1; uid = ixvavan; pwd = ixvavan; database = ElmeRaTCS; Connect Timeout = 2;";
            try
            {
                Assert.Null(MSSQL.GetMoldInfo("SELECT 1"));
                Assert.Null(MSSQL.GetMoldListCount("SMC"));
                Assert.Null(MSSQL.GetMoldUsePlace("SMC"));
                Assert.Null(MSSQL.GetMoldUseCount("SMC"));
            }
            finally
            {
                MSSQL.connectionString = saved;
            }
        }
    }
}
