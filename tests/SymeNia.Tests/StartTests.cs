using SymeNia.Models;
using System.Linq;
using Xunit;

namespace SymeNia.Tests
{
    public class StartTests
    {
        public StartTests()
        {
            TestDatabase.Fresh();
        }

        [Fact]
        public void FirstStartCreatesMaindbAndDefaultCompany()
        {
            using (var unitOfWork = new UnitOfWork("Maindb"))
            {
                CompanyModel company = unitOfWork.CompanyRepository.GetAll().Single();
                Assert.Equal("Default", company.DbName);
                Assert.Equal(1, company.Status);
                Assert.Equal(2, unitOfWork.StatusRepository.GetAll().Count());
                // The initial password is stored hashed, yet Login("8") succeeds in the next test.
                Assert.NotEqual("8", unitOfWork.UserRepository.GetById(1).Password);
                Assert.Equal("true", unitOfWork.ApplicationSettingRepository.GetByKey("maximize_mainwindow").Value);
                Assert.NotNull(unitOfWork.ApplicationSettingRepository.GetByKey("StoreState"));
            }
            using (var unitOfWork = new UnitOfWork("Default"))
            {
                Assert.NotEmpty(unitOfWork.VahedRepository.GetAll());
                // The company database starts with four invoice statuses and a Radif start of 1.
                Assert.Equal(4, unitOfWork.StatusInvoiceRepository.GetAll().Count());
                Assert.Equal("1", unitOfWork.SettingRepository.GetByKey("invoice_radif_start").Value);
            }
        }

        [Fact]
        public void LoginAcceptsOnlyThePassword()
        {
            using (var unitOfWork = new UnitOfWork("Maindb"))
            {
                Assert.True(unitOfWork.UserRepository.Login("8"));
                Assert.False(unitOfWork.UserRepository.Login("9"));
            }
        }

        [Fact]
        public void SettingUpdatedFromAnotherCopyIsSaved()
        {
            using (var unitOfWork = new UnitOfWork("Maindb"))
            {
                var loaded = unitOfWork.ApplicationSettingRepository.GetByKey("maximize_mainwindow");
                // A separate object carrying the stored ID, rather than the loaded one, must still
                // update the row.
                var copy = new ApplicationSettingModel { ID = loaded.ID, Key = loaded.Key, Value = "false" };
                Assert.True(unitOfWork.ApplicationSettingRepository.Update(copy));
                unitOfWork.ApplicationSettingRepository.Save();
            }
            Assert.Equal("false", TestDatabase.Scalar("Maindb", "SELECT Value FROM ApplicationSetting WHERE Key = 'maximize_mainwindow'"));
        }

        [Fact]
        public void DeletingAMissingRowReportsFailure()
        {
            using (var unitOfWork = new UnitOfWork("Maindb"))
            {
                // Missing IDs give false in both databases.
                Assert.False(unitOfWork.UserRepository.DeleteById(99));
                Assert.False(unitOfWork.ApplicationSettingRepository.DeleteById(99));
            }
            using (var unitOfWork = new UnitOfWork("Default"))
            {
                Assert.False(unitOfWork.SettingRepository.DeleteById(99));
            }
        }

        [Fact]
        public void SecondStartUpdatesOlderDatabases()
        {
            TestDatabase.Execute("Maindb", "DELETE FROM ApplicationSetting WHERE ID = 7");
            // Mimics an older start: no Setting table, a missing status row, and Invoice and
            // InvoiceDetail cut down to a few columns.
            TestDatabase.Execute("Default", "DROP TABLE Setting; DELETE FROM StatusInvoice WHERE ID = 3;" +
                "CREATE TABLE InvoiceOld AS SELECT ID, Radif FROM Invoice; DROP TABLE Invoice; ALTER TABLE InvoiceOld RENAME TO Invoice;" +
                "CREATE TABLE DetailOld AS SELECT ID, IDInvoice, Radif FROM InvoiceDetail; DROP TABLE InvoiceDetail; ALTER TABLE DetailOld RENAME TO InvoiceDetail;");

            // Running the start again must restore the rows and tables and add the missing columns
            // without failing on what already exists.
            new FirstInitDatabase();

            Assert.Equal("StoreState", TestDatabase.Scalar("Maindb", "SELECT Key FROM ApplicationSetting WHERE ID = 7"));
            Assert.Equal(3L, TestDatabase.Scalar("Default", "SELECT COUNT(*) FROM Setting"));
            Assert.Equal(1L, TestDatabase.Scalar("Default", "SELECT COUNT(*) FROM StatusInvoice WHERE ID = 3"));
            Assert.Equal(1L, TestDatabase.Scalar("Default", "SELECT COUNT(*) FROM pragma_table_info('Invoice') WHERE name IN ('SabtGharardadId')"));
            Assert.Equal(1L, TestDatabase.Scalar("Default", "SELECT COUNT(*) FROM pragma_table_info('Invoice') WHERE name IN ('StatusTaxSite')"));
            Assert.Equal(1L, TestDatabase.Scalar("Default", "SELECT COUNT(*) FROM pragma_table_info('InvoiceDetail') WHERE name = 'DiffBuySellArz'"));
        }
    }
}
