using SymeNia.Models;
using System;
using System.Linq;
using Xunit;

namespace SymeNia.Tests
{
    /// <summary>
    /// Each test starts from TestDatabase.Fresh(). xUnit builds a new instance for every test, so
    /// no test sees rows that another one added.
    /// </summary>
    public class CompanyTests
    {
        public CompanyTests()
        {
            TestDatabase.Fresh();
        }

        private static void AddCompanies()
        {
            // IDs start at 2 because the fresh Maindb already holds an active company with ID 1,
            // and the counts below include it. Bistoon (3) is the only inactive company.
            TestDatabase.Execute("Maindb", "INSERT INTO Company (ID, CompanyName, CharName, IdTax, CodeEghtesadi, Tell, DbName, Status) VALUES " +
                "(2, 'Alborz Trading', 'A', 'TAXA11', '10101', '021-1', 'Alborz', 1)," +
                "(3, 'Bistoon Steel', 'B', 'TAXB22', '20202', '021-2', 'Bistoon', 0)," +
                "(4, 'Caspian Foods', 'C', 'TAXC33', '30303', '021-3', 'Caspian', 1)");
        }

        [Fact]
        public void AddedCompanyGetsItsOwnSeededDatabaseAndIsListed()
        {
            var model = new CompanyModel
            {
                CompanyName = "Damavand Co",
                CharName = "D",
                BgColor = "#F44336",
                CodeEghtesadi = "40404",
                IdTax = "TAXD44",
                PostalCode = "1234567890",
                Tell = "021-4",
                Status = 1
            };
            string dbName;
            using (var unitOfWork = new UnitOfWork("Maindb"))
            {
                // The name is the current time to the millisecond. It is drawn again while a
                // company already uses it, so two companies never share a database.
                do
                {
                    dbName = "Company" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
                }
                while (unitOfWork.CompanyRepository.GetByDbName(dbName) != null);
                model.DbName = dbName;
                unitOfWork.CompanyRepository.Insert(model);
                unitOfWork.CompanyRepository.Save();
                // This object is kept only for its side effect: the checks below expect the new
                // database to exist and hold the seed data after this call.
                new NewDatabaseContext(dbName);
            }

            using (var company = new UnitOfWork(dbName))
            using (var first = new UnitOfWork("Default"))
            {
                // Units and invoice patterns are compared with Default's counts rather than fixed
                // numbers, so the check holds whatever Default contains.
                Assert.Equal(first.VahedRepository.GetAll().Count(), company.VahedRepository.GetAll().Count());
                Assert.Equal("عدد", company.VahedRepository.GetById(1627).VahedName);
                Assert.Equal(5, company.KindKalaRepository.GetAll().Count());
                Assert.Equal(2, company.StatusRepository.GetAll().Count());
                Assert.Equal(first.OlgooInvoiceRepository.GetAll().Count(), company.OlgooInvoiceRepository.GetAll().Count());
                Assert.Equal(4, company.StatusInvoiceRepository.GetAll().Count());
                Assert.Equal("1", company.SettingRepository.GetByKey("invoice_radif_start").Value);
                Assert.NotNull(company.SettingRepository.GetByKey("invoice_Kind"));
                Assert.NotNull(company.SettingRepository.GetByKey("invoice_Olgoo"));
            }
            using (var unitOfWork = new UnitOfWork("Maindb"))
            {
                // -1 lists every status. The newest company comes first because the list runs by
                // ID descending.
                var listed = unitOfWork.CompanyRepository.GetAllForList(0, 20, -1).First();
                Assert.Equal(dbName, listed.DbName);
                Assert.Equal("فعال", listed.StatusName);
                Assert.Contains(unitOfWork.CompanyRepository.GetActiveAll(), c => c.DbName == dbName);
            }
        }

        [Fact]
        public void ListsPageFilterAndSplitByStatus()
        {
            AddCompanies();
            using (var unitOfWork = new UnitOfWork("Maindb"))
            {
                var repository = unitOfWork.CompanyRepository;
                Assert.Equal(4, repository.GetCount());
                Assert.Equal(new[] { 4, 3, 2, 1 }, repository.GetAllForList(0, 20, -1).Select(c => c.ID));
                Assert.Equal(new[] { 4, 2, 1 }, repository.GetAllForList(0, 20, 1).Select(c => c.ID));
                Assert.Equal(new[] { 3 }, repository.GetAllForList(0, 20, 0).Select(c => c.ID));
                // The first argument is the number of rows skipped and the second is the page
                // size: skipping 1 of 4,3,2,1 and taking 2 gives 3,2.
                Assert.Equal(new[] { 3, 2 }, repository.GetAllForList(1, 2, -1).Select(c => c.ID));
                Assert.Equal("غیرفعال", repository.GetAllForList(0, 20, 0).Single().StatusName);

                // The filter matches the name, the tax id or the economic code.
                Assert.Equal(2, repository.GetByFilter("Alborz", 0, 20, -1).Single().ID);
                Assert.Equal(3, repository.GetByFilter("TAXB", 0, 20, -1).Single().ID);
                Assert.Equal(4, repository.GetByFilter("30303", 0, 20, -1).Single().ID);
                Assert.Empty(repository.GetByFilter("TAXB", 0, 20, 1));
                Assert.Equal(new[] { 4, 2 }, repository.GetByFilter("TAX", 0, 20, 1).Select(c => c.ID));
                Assert.Equal(new[] { 3 }, repository.GetByFilter("TAX", 1, 1, -1).Select(c => c.ID));
                // Expected counts: all 4; inactive 1; active matching TAX 2, since company 1 does
                // not match; active matching TAXB 0, since Bistoon is inactive.
                Assert.Equal(new[] { 4, 1, 2, 0 }, new[] { repository.GetCountForList("", -1), repository.GetCountForList("", 0), repository.GetCountForList("TAX", 1), repository.GetCountForList("TAXB", 1) });
            }
        }

        [Fact]
        public void FindsPrintsAndDeletesByDatabaseName()
        {
            AddCompanies();
            using (var unitOfWork = new UnitOfWork("Maindb"))
            {
                var print = unitOfWork.CompanyRepository.GetForPrint("Bistoon");
                Assert.Equal("Bistoon Steel", print.CompanyName);
                Assert.Equal("TAXB22", print.IdTax);
                Assert.Equal("20202", print.CodeEghtesadi);
                Assert.Equal("غیرفعال", print.StatusName);
                Assert.Null(unitOfWork.CompanyRepository.GetForPrint("Nowhere"));
                Assert.Equal(4, unitOfWork.CompanyRepository.GetByDbName("Caspian").ID);
                Assert.Null(unitOfWork.CompanyRepository.GetByDbName("Nowhere"));

                // DeleteById returns false for an unknown ID. The removal is checked below in a
                // new unit of work, after Save.
                Assert.True(unitOfWork.CompanyRepository.DeleteById(3));
                Assert.False(unitOfWork.CompanyRepository.DeleteById(99));
                unitOfWork.CompanyRepository.Save();
            }
            using (var unitOfWork = new UnitOfWork("Maindb"))
            {
                Assert.Null(unitOfWork.CompanyRepository.GetByDbName("Bistoon"));
                Assert.Equal(3, unitOfWork.CompanyRepository.GetCount());
            }
        }
    }
}
