using SymeNia.Models;
using Xunit;

namespace SymeNia.Tests
{
    public class DashboardTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test starts on fresh databases.
        /// </summary>
        public DashboardTests()
        {
            TestDatabase.Fresh();
            AppSetting.DbName = "Default";
        }

        [Fact]
        public void DashboardCountsInvoicesByStatusAndSubject()
        {
            // Status 2 counts as accepted (4 rows) and 1 as rejected (3 rows). By Mozoo, 1 appears
            // 4 times, 2 three times, 3 twice and 4 once, giving 4, 3, 2, 1.
            TestDatabase.Execute("Default", "INSERT INTO Invoice (ID, Radif, Status, Mozoo) VALUES " +
                "(1,1,2,1), (2,2,2,1), (3,3,2,1), (4,4,2,2), (5,5,1,1), (6,6,1,2), (7,7,1,3), (8,8,0,2), (9,9,0,3), (10,10,3,4)");

            using (var context = new UnitOfWork(AppSetting.DbName))
            {
                var repo = context.InvoiceRepository;
                Assert.Equal(new[] { 10, 4, 3 }, new[] { repo.GetCount(), repo.GetCountAccept(), repo.GetCountReject() });
                Assert.Equal(new[] { 4, 3, 2, 1 },
                    new[] { repo.GetCountForush(), repo.GetCountEslah(), repo.GetCountEbtal(), repo.GetCountBargasht() });
            }
        }
    }
}
