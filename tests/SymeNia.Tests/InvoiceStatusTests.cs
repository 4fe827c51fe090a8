using SymeNia.Models;
using System.Linq;
using Xunit;

namespace SymeNia.Tests
{
    public class InvoiceStatusTests
    {
        public InvoiceStatusTests()
        {
            TestDatabase.Fresh();
            AppSetting.DbName = "Default";
        }

        /// <summary>
        /// Inserts all invoices through one Save and returns their IDs in argument order. The IDs
        /// are read after Save has assigned them.
        /// </summary>
        private static int[] Add(params (string dateIjad, string reference, int status)[] invoices)
        {
            using (var db = new UnitOfWork(AppSetting.DbName))
            {
                var models = invoices.Select(i => new InvoiceModel
                {
                    DateIjadInvoice = i.dateIjad, RefrenceId = i.reference, Status = i.status,
                    Kind = 1, Olgoo = 1, Mozoo = 1, Tasvie = 1, KindParvaz = 1
                }).ToList();
                models.ForEach(m => db.InvoiceRepository.Insert(m));
                db.InvoiceRepository.Save();
                return models.Select(m => m.ID).ToArray();
            }
        }

        /// <summary>
        /// Reads through a new UnitOfWork, so the values come from the database and not from the
        /// unit that changed them.
        /// </summary>
        private static int[] Statuses(params int[] ids)
        {
            using (var db = new UnitOfWork(AppSetting.DbName))
            {
                return ids.Select(id => db.InvoiceRepository.GetById(id).Status).ToArray();
            }
        }

        [Fact]
        public void StatusCheckStoresTheAnswerOnTheInvoiceWithThatReference()
        {
            int[] ids = Add(("1403/05/10 09:00:00", "R1", 0), ("1403/05/10 09:10:00", "R2", 0));

            using (var unit = new UnitOfWork(AppSetting.DbName))
            {
                InvoiceModel invoice = unit.InvoiceRepository.GetByRefrence("R2");
                invoice.Status = 1;
                unit.InvoiceRepository.Update(invoice);
                unit.InvoiceRepository.Save();
                // An unknown reference gives null rather than throwing.
                Assert.Null(unit.InvoiceRepository.GetByRefrence("R9"));
            }

            Assert.Equal(new[] { 0, 1 }, Statuses(ids));
        }

        [Fact]
        public void InquiryByDateAcceptsThatDaysInvoicesThenAppliesEachAnswer()
        {
            int[] ids = Add(("1403/05/10 09:00:00", "R1", 0), ("1403/05/10 18:30:00", "R2", 0),
                ("1403/05/10 20:00:00", "R3", 0), ("1403/05/11 08:00:00", "R4", 0));

            using (var uw = new UnitOfWork(AppSetting.DbName))
            {
                // Matches on the day part of DateIjadInvoice, so R4 on the next day is left out.
                var inquiry = uw.InvoiceRepository.GetByDateIjad("1403/05/10");
                Assert.Equal(ids.Take(3), inquiry.Select(i => i.ID).OrderBy(i => i));
                // No Save is called here, yet the final statuses show these calls take effect. The
                // day's invoices become 2, then R2 and R3 are set to 1 and 0.
                uw.InvoiceRepository.UpdateStatusToOk("1403/05/10");
                uw.InvoiceRepository.UpdateStatusByReference("R2", 1);
                uw.InvoiceRepository.UpdateStatusByReference("R3", 0);
            }

            Assert.Equal(new[] { 2, 1, 0, 0 }, Statuses(ids));
        }

        [Fact]
        public void StatusImportSkipsATaxIdThatIsNotInThisCompany()
        {
            Add(("1403/05/10 09:00:00", "R1", 0));

            using (var uw = new UnitOfWork(AppSetting.DbName))
            {
                // A tax id with no invoice in this company's database gives null.
                Assert.Null(uw.InvoiceRepository.GetByTaxId("A11111049D9800000000011"));
            }
        }
    }
}
