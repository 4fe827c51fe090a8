using SymeNia.Models;
using System.Linq;
using Xunit;

namespace SymeNia.Tests
{
    public class KalaTests
    {
        public KalaTests()
        {
            TestDatabase.Fresh();
            AppSetting.DbName = "Default";
        }

        /// <summary>
        /// 301 and 303 are active (Status 1) and 302 is not. ID equals Code in each row.
        /// </summary>
        private static void AddKalas()
        {
            TestDatabase.Execute("Default", "INSERT INTO Kala (ID, Code, CharName, BgColor, TaxId, KalaName, Kind, Vahed, NerkhArzesh, NerkhVojooh, NerkhSaierMaliat, Status) VALUES " +
                "(301, 301, 'R', '#333333', '2720000111111', 'Rice 10kg', 1, 164, 10, 0, 0, 1)," +
                "(302, 302, 'S', '#333333', '2720000222222', 'Sugar box', 1, 1613, 10, 0, 0, 0)," +
                "(303, 303, 'T', '#333333', '2720000333333', 'Tea pack', 1, 1628, 10, 0, 0, 1)");
        }

        [Fact]
        public void SavedKalaIsFoundAndListedAndItsCodeIsTaken()
        {
            long code;
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                // GetMaxCode gives the next free code: 1 on an empty table, 2 after code 1 is
                // added, and 304 after codes 301 to 303.
                code = unitOfWork.KalaRepository.GetMaxCode();
                Assert.Equal(1, code);
                // CheckCode is true when the code is already taken.
                Assert.False(unitOfWork.KalaRepository.CheckCode(code));
                var model = new KalaModel
                {
                    Code = code,
                    KalaName = "Saffron 1g",
                    CharName = "S",
                    BgColor = "#F44336",
                    TaxId = "2720000444444",
                    Kind = 1,
                    Vahed = 1622,
                    NerkhArzesh = 10,
                    Status = 1
                };
                // ID is kept equal to Code.
                model.ID = model.Code;
                unitOfWork.KalaRepository.Insert(model);
                unitOfWork.KalaRepository.Save();
            }
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                Assert.Equal("Saffron 1g", unitOfWork.KalaRepository.GetByCode(code).KalaName);
                // The arguments are skip, take and status, with -1 for every status.
                var listed = unitOfWork.KalaRepository.GetAllForList(0, 20, -1).Single();
                Assert.Equal("گرم", listed.VahedName);
                Assert.Equal("فعال", listed.StatusName);
                Assert.True(unitOfWork.KalaRepository.CheckCode(code));
                Assert.Equal(2, unitOfWork.KalaRepository.GetMaxCode());
            }
        }

        [Fact]
        public void ListsFilterByNameAndCodeWithStatusTabs()
        {
            AddKalas();
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                var repository = unitOfWork.KalaRepository;
                Assert.Equal(304, repository.GetMaxCode());
                // Lists run from the highest code down.
                Assert.Equal(new long[] { 303, 302, 301 }, repository.GetAllForList(0, 20, -1).Select(k => k.Code));
                Assert.Equal(new long[] { 303, 301 }, repository.GetAllForList(0, 20, 1).Select(k => k.Code));
                Assert.Equal(new long[] { 302 }, repository.GetAllForList(0, 20, 0).Select(k => k.Code));
                // Skipping 1 and taking 1 gives the second item, 302.
                Assert.Equal(new long[] { 302 }, repository.GetAllForList(1, 1, -1).Select(k => k.Code));

                Assert.Equal(302, repository.GetByFilterForList("Sugar", 0, 20, -1).Single().Code);
                Assert.Equal(303, repository.GetByFilterForList("303", 0, 20, -1).Single().Code);
                Assert.Empty(repository.GetByFilterForList("Sugar", 0, 20, 1));
                // The text matches part of the name or the code. "30" matches all three, so the
                // status alone narrows the result.
                Assert.Equal(new long[] { 302 }, repository.GetByFilterForList("30", 0, 20, 0).Select(k => k.Code));
                // The active matches are 303 and 301, and skipping one leaves 301.
                Assert.Equal(new long[] { 301 }, repository.GetByFilterForList("30", 1, 5, 1).Select(k => k.Code));
                // Counts use the same text and status rules as the lists: all 3, 2 active, 302
                // alone for "30" at status 0, and none for an inactive "Sugar" under status 1.
                Assert.Equal(new[] { 3, 2, 1, 0 }, new[] { repository.GetCountForList("", -1), repository.GetCountForList("", 1), repository.GetCountForList("30", 0), repository.GetCountForList("Sugar", 1) });

                // Only active Kala are offered for invoice rows, and Vahed is given as a name.
                var forInvoice = repository.GetAllForInvoiceDetail().OrderBy(k => k.Code).ToList();
                Assert.Equal(new long[] { 301, 303 }, forInvoice.Select(k => k.Code));
                Assert.Equal("کیلوگرم", forInvoice[0].Vahed);
            }
        }

        [Fact]
        public void KalaUsedInAnInvoiceIsReportedAndOthersUpdateAndDelete()
        {
            AddKalas();
            // A detail row that refers to Kala 301 makes it count as in use.
            TestDatabase.Execute("Default", "INSERT INTO InvoiceDetail (ID, IDInvoice, Radif, IDKala) VALUES (1, 1, 1, 301)");
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                Assert.True(unitOfWork.KalaRepository.CheckUseInInvoice(301));
                Assert.False(unitOfWork.KalaRepository.CheckUseInInvoice(303));

                var model = new KalaModel { ID = 303, Code = 303, KalaName = "Green tea", CharName = "G", Kind = 1, Vahed = 1627, Status = 0 };
                // The model has no BgColor of its own. It is copied from the stored row so the
                // colour is kept after the update.
                model.BgColor = unitOfWork.KalaRepository.GetById(303).BgColor;
                Assert.True(unitOfWork.KalaRepository.Update(model));
                unitOfWork.KalaRepository.Save();

                Assert.True(unitOfWork.KalaRepository.DeleteById(302));
                // A missing ID reports false.
                Assert.False(unitOfWork.KalaRepository.DeleteById(999));
                unitOfWork.KalaRepository.Save();
            }
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                var updated = unitOfWork.KalaRepository.GetById(303);
                Assert.Equal("Green tea", updated.KalaName);
                Assert.Equal(1627, updated.Vahed);
                Assert.Equal(0, updated.Status);
                Assert.Equal("#333333", updated.BgColor);
                Assert.Null(unitOfWork.KalaRepository.GetById(302));
                Assert.Equal(2, unitOfWork.KalaRepository.GetCount());
            }
        }
    }
}
