using SymeNia.Models;
using System.Linq;
using Xunit;

namespace SymeNia.Tests
{
    public class CustomerTests
    {
        public CustomerTests()
        {
            TestDatabase.Fresh();
            // AppSetting.DbName is static, so it is set for every test to make each one open the
            // Default database.
            AppSetting.DbName = "Default";
        }

        private static void AddCustomers()
        {
            // ID equals Code here. Bahar (502) is the only inactive customer and the only one of
            // Kind 2.
            TestDatabase.Execute("Default", "INSERT INTO Customer (ID, Code, CharName, CustomerName, Kind, NationalCode, CodeEghtesadi, Tell, Address, Status) VALUES " +
                "(501, 501, 'A', 'Arash Karimi', 1, '0011223344', '7001234', '021-5', 'Tehran', 1)," +
                "(502, 502, 'B', 'Bahar Textiles', 2, '0022334455', '7002345', '021-6', 'Tabriz', 0)," +
                "(503, 503, 'C', 'Cyrus Rahimi', 1, '0033445566', '7003456', '021-7', 'Shiraz', 1)");
        }

        [Fact]
        public void NextCodeStartsAtOneAndFollowsTheHighest()
        {
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                // GetMaxCode gives the next free code: 1 on an empty table, and 504 once the codes
                // go up to 503.
                Assert.Equal(1, unitOfWork.CustomerRepository.GetMaxCode());
            }
            AddCustomers();
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                var repository = unitOfWork.CustomerRepository;
                Assert.Equal(504, repository.GetMaxCode());
                // CheckCode and CheckNationalCode return true when the value is already taken.
                Assert.True(repository.CheckCode(502));
                Assert.False(repository.CheckCode(504));
                Assert.True(repository.CheckNationalCode("0033445566"));
                Assert.False(repository.CheckNationalCode("0099999999"));
            }
        }

        [Fact]
        public void ListsFilterByNameCodeAndEconomicCodeWithStatusTabs()
        {
            AddCustomers();
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                var repository = unitOfWork.CustomerRepository;
                // The newest code comes first. The third argument picks the status: -1 all, 1
                // active, 0 inactive.
                Assert.Equal(new long[] { 503, 502, 501 }, repository.GetAllForList(0, 20, -1).Select(c => c.Code));
                Assert.Equal(new long[] { 503, 501 }, repository.GetAllForList(0, 20, 1).Select(c => c.Code));
                Assert.Equal(new long[] { 502 }, repository.GetAllForList(0, 20, 0).Select(c => c.Code));
                Assert.Equal(new long[] { 502 }, repository.GetAllForList(1, 1, -1).Select(c => c.Code));
                var bahar = repository.GetAllForList(0, 20, 0).Single();
                Assert.Equal("حقوقی", bahar.KindName);
                Assert.Equal("غیرفعال", bahar.StatusName);

                Assert.Equal(501, repository.GetByFilter("Karimi", 0, 20, -1).Single().Code);
                Assert.Equal(503, repository.GetByFilter("503", 0, 20, -1).Single().Code);
                // "7002" occurs only in Bahar's economic code, so the filter reaches that column
                // as well.
                Assert.Equal(502, repository.GetByFilter("7002", 0, 20, -1).Single().Code);
                Assert.Empty(repository.GetByFilter("7002", 0, 20, 1));
                Assert.Equal(new long[] { 503, 501 }, repository.GetByFilter("700", 0, 20, 1).Select(c => c.Code));
                // Expected counts: all 3; inactive 1; active matching 700 2; matching Karimi 1.
                Assert.Equal(new[] { 3, 1, 2, 1 }, new[] { repository.GetCountForList("", -1), repository.GetCountForList("", 0), repository.GetCountForList("700", 1), repository.GetCountForList("Karimi", -1) });
            }
        }

        [Fact]
        public void InvoiceLookupsSeeActiveCustomersAndTheirUse()
        {
            AddCustomers();
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                Assert.False(unitOfWork.CustomerRepository.CheckUseInInvoice(501));
            }
            // Adds one invoice of customer 501, linked to it by CustomerCode.
            TestDatabase.Execute("Default", "INSERT INTO Invoice (ID, Radif, CustomerCode, Code, Kind, Olgoo, Mozoo, Tasvie, Status) VALUES (1, 1, 501, 1, 1, 1, 1, 1, 3)");
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                var repository = unitOfWork.CustomerRepository;
                Assert.True(repository.CheckUseInInvoice(501));
                Assert.False(repository.CheckUseInInvoice(503));

                // Only active customers are offered for invoices. The codes are sorted here
                // because the repository's order is not checked.
                Assert.Equal(new long[] { 501, 503 }, repository.GetForInvoice().Select(c => c.Code).OrderBy(c => c));

                var print = repository.GetForPrint(502);
                Assert.Equal(502, print.Code);
                Assert.Equal("Bahar Textiles", print.CustomerName);
                Assert.Equal("0022334455", print.NationalCode);
                Assert.Equal("حقوقی", print.KindName);
                Assert.Equal("Tabriz", print.Address);
                Assert.Null(repository.GetForPrint(999));
            }
        }
    }
}
