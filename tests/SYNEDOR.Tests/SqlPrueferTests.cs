/*
 * Tests SqlPruefer.IstSqlErlaubt: only a single plain SELECT passes, while a second chained
 * statement, data- or schema-changing keywords, EXEC, and empty input are all rejected.
 */
using Xunit;

namespace SYNEDOR.Tests
{
    public class SqlPrueferTests
    {
        [Fact]
        public void EinfachesSelectIstErlaubt()
        {
            Assert.True(SqlPruefer.IstSqlErlaubt("SELECT Name, Wert FROM Kunden WHERE Ort = 'Berlin'"));
        }

        /// <summary>
        /// Mixed case and a CR LF between keywords must not slip past the check.
        /// </summary>
        [Theory]
        [InlineData("SELECT * FROM Kunden; SELECT 1")]
        [InlineData("drop table Kunden")]
        [InlineData("Update Kunden SET Name = ''")]
        [InlineData("TRUNCATE table Kunden")]
        [InlineData("insert into Kunden VALUES (1)")]
        [InlineData("ALTER table Kunden ADD x int")]
        [InlineData("Create table Kunden (x int)")]
        [InlineData("Drop\r\ntable Kunden")]
        [InlineData("EXEC sp_who")]
        public void VerbotenerBestandteilWirdAbgelehnt(string statement)
        {
            Assert.False(SqlPruefer.IstSqlErlaubt(statement));
        }

        /// <summary>
        /// Null and empty input must both be rejected.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("")]
        public void LeeresStatementWirdAbgelehnt(string statement)
        {
            Assert.False(SqlPruefer.IstSqlErlaubt(statement));
        }
    }
}
