using SymeNia.Models;
using System.Linq;
using Xunit;

namespace SymeNia.Tests
{
    public class InvoiceTests
    {
        public InvoiceTests()
        {
            TestDatabase.Fresh();
            AppSetting.DbName = "Default";
            // Kala IDs (1, 2) differ from their Codes (701, 702). The rows below use Codes, so
            // their lookups show that IDKala is matched against Code.
            TestDatabase.Execute("Default",
                "INSERT INTO Customer (ID, Code, CustomerName, Kind, Status) VALUES (1, 501, 'شرکت نوین', 1, 1), (2, 502, 'سارا کریمی', 1, 1);" +
                "INSERT INTO Kala (ID, Code, KalaName, TaxId, Kind, Vahed, NerkhArzesh, NerkhVojooh, NerkhSaierMaliat, Status) VALUES " +
                "(1, 701, 'برنج', '2710000138624', 1, 164, 10, 0, 0, 1), (2, 702, 'چای', '2710000138631', 1, 1627, 9, 0, 0, 1);");
        }

        /// <summary>
        /// Mozoo is 2 when a Marja tax id is given, and 1 otherwise. SumInvoice 1090 matches the
        /// rows used with it, 1000 + 90.
        /// </summary>
        private static InvoiceModel Header(long customerCode, long code, string taxId, int status = 0, string marja = null)
        {
            return new InvoiceModel
            {
                CustomerCode = customerCode, Code = code, TaxId = taxId, Status = status, Marja = marja,
                Kind = 1, Olgoo = 1, Mozoo = marja == null ? 1 : 2, Tasvie = 1, KindParvaz = 1,
                DateSodoorInvoice = "1403/05/10 09:00:00", DateIjadInvoice = "1403/05/10 09:05:00", SumInvoice = 1090
            };
        }

        /// <summary>
        /// Tedad is 1, so Mablagh and SumMablagh are the same amount.
        /// </summary>
        private static InvoiceDetailModel Row(int radif, long kalaCode, double sum)
        {
            return new InvoiceDetailModel { Radif = radif, IDKala = kalaCode, Tedad = 1, Mablagh = sum, SumMablagh = sum };
        }

        // As AddInvoice.SaveToDatabaseInvoice: idInvoice 0 saves a new invoice, else replaces the invoice's rows and payments.
        private static int Save(int idInvoice, InvoiceModel invoice, InvoiceDetailModel[] rows, params InvoicePayModel[] pays)
        {
            using (var db = new UnitOfWork(AppSetting.DbName))
            {
                // Only a new invoice takes the next Radif. An edit keeps the Radif already on the
                // model.
                if (idInvoice == 0)
                    invoice.Radif = (int)db.InvoiceRepository.GetMaxRadif();
                else
                {
                    // Old rows and payments are deleted first, so the new lists replace them
                    // instead of adding to them.
                    db.InvoiceDetailRepository.DeleteByIdInvoice(idInvoice);
                    db.InvoiceDetailRepository.Save();
                    db.InvoicePayRepository.DeleteByIdInvoice(idInvoice);
                    db.InvoicePayRepository.Save();
                }
                if (idInvoice == 0)
                    db.InvoiceRepository.Insert(invoice);
                else
                {
                    // The ID makes Update target the stored invoice instead of adding one.
                    invoice.ID = idInvoice;
                    db.InvoiceRepository.Update(invoice);
                }
                // Saved before the rows so that invoice.ID is set for them to reference.
                db.InvoiceRepository.Save();
                foreach (var row in rows)
                {
                    row.IDInvoice = invoice.ID;
                    db.InvoiceDetailRepository.Insert(row);
                    db.InvoiceDetailRepository.Save();
                }
                foreach (var pay in pays)
                {
                    pay.IDInvoice = invoice.ID;
                    db.InvoicePayRepository.Insert(pay);
                    db.InvoicePayRepository.Save();
                }
                return invoice.ID;
            }
        }

        [Fact]
        public void SavedInvoiceIsListedAndPrintedWithItsRowsAndPayment()
        {
            int id = Save(0, Header(501, 1001, "A11111TAX0000000000001"),
                new[] { Row(1, 701, 1000), Row(2, 702, 90) },
                new InvoicePayModel { Radif = 1, KindPardakht = 3, DatePay = "1403/05/10", SumPay = 1090 });

            using (var db = new UnitOfWork(AppSetting.DbName))
            {
                var listed = db.InvoiceRepository.GetAllForList().Single();
                Assert.Equal(id, listed.ID);
                Assert.Equal("شرکت نوین", listed.CustomerName);
                // Status 0 is listed under this name.
                Assert.Equal("نامشخص", listed.StatusName);

                var print = db.InvoiceRepository.GetForPrint(id);
                Assert.Equal(501, print.CustomerCode);
                Assert.Equal("A11111TAX0000000000001", print.TaxId);
                Assert.Equal("اصلی (فروش)", print.MozooName);

                // Vahed and NerkhMaliat come from the Kala row. NerkhMaliat is its NerkhArzesh, 10
                // and 9.
                var rows = db.InvoiceDetailRepository.GetByIDInvoice(id).OrderBy(r => r.Radif).ToList();
                Assert.Equal(new[] { "برنج", "چای" }, rows.Select(r => r.KalaName));
                Assert.Equal(new[] { "کیلوگرم", "عدد" }, rows.Select(r => r.Vahed));
                Assert.Equal(new[] { 10.0, 9.0 }, rows.Select(r => r.NerkhMaliat));

                var pay = db.InvoicePayRepository.GetByIDInvoice(id).Single();
                // KindPardakht 3 is listed by this name.
                Assert.Equal("وجه نقد", pay.KindPardakhtName);
                Assert.Equal(1090, pay.SumPay);
            }
        }

        [Fact]
        public void EditReplacesOnlyThatInvoicesRowsAndPayments()
        {
            int first = Save(0, Header(501, 1001, "TAX-1"), new[] { Row(1, 701, 1000), Row(2, 702, 90) },
                new InvoicePayModel { Radif = 1, KindPardakht = 3, SumPay = 1090 });
            int second = Save(0, Header(502, 1002, "TAX-2"), new[] { Row(1, 702, 50) },
                new InvoicePayModel { Radif = 1, KindPardakht = 4, SumPay = 50 });
            int radif;
            using (var db = new UnitOfWork(AppSetting.DbName))
            {
                radif = db.InvoiceRepository.GetById(first).Radif;
            }

            // Built fresh, so only what is set here is stored. Radif is copied so the edit does
            // not renumber the invoice.
            var edited = Header(501, 1001, "TAX-1");
            edited.Radif = radif;
            edited.SumInvoice = 500;
            // No payments are passed, so the first invoice ends with none. The second invoice's
            // rows and payments must stay as they were.
            Save(first, edited, new[] { Row(1, 702, 500) });

            using (var db = new UnitOfWork(AppSetting.DbName))
            {
                // Still two invoices, because the edit updated in place.
                Assert.Equal(2, db.InvoiceRepository.GetCount());
                Assert.Equal(500, db.InvoiceRepository.GetById(first).SumInvoice);
                Assert.Equal(radif, db.InvoiceRepository.GetById(first).Radif);
                Assert.Equal("چای", db.InvoiceDetailRepository.GetByIDInvoice(first).Single().KalaName);
                Assert.Empty(db.InvoicePayRepository.GetByIDInvoice(first));
                Assert.Single(db.InvoiceDetailRepository.GetByIDInvoice(second));
                Assert.Equal(50, db.InvoicePayRepository.GetByIDInvoice(second).Single().SumPay);
            }
        }

        [Fact]
        public void ListJoinsOnCustomerCodeAndFiltersByTextAndStatus()
        {
            // The third invoice's customer 999 does not exist. The join on CustomerCode leaves it
            // out of every list and count below.
            int a = Save(0, Header(501, 1001, "AAA1", status: 2), new InvoiceDetailModel[0]);
            int b = Save(0, Header(502, 2002, "BBB2", status: 1), new InvoiceDetailModel[0]);
            Save(0, Header(999, 3003, "CCC3", status: 2), new InvoiceDetailModel[0]);

            using (var db = new UnitOfWork(AppSetting.DbName))
            {
                var repo = db.InvoiceRepository;
                // Newest first. The first number is how many to skip, so (1, 10) drops b.
                Assert.Equal(new[] { b, a }, repo.GetAllForList().Select(i => i.ID));
                Assert.Equal(new[] { a }, repo.GetAllForList(1, 10).Select(i => i.ID));
                Assert.Equal(new[] { a }, repo.GetAllForList(status: 2).Select(i => i.ID));

                // The text matches the invoice code, part of the tax id or part of the customer's
                // name.
                Assert.Equal(new[] { b }, repo.GetByFilterForList("2002").Select(i => i.ID));
                Assert.Equal(new[] { a }, repo.GetByFilterForList("AA").Select(i => i.ID));
                Assert.Equal(new[] { b }, repo.GetByFilterForList("کریمی").Select(i => i.ID));
                Assert.Empty(repo.GetByFilterForList("CCC3"));
                // An empty text matches all rows. A status still narrows the result even when the
                // text matches.
                Assert.Equal(new[] { b }, repo.GetByFilterForList("", status: 1).Select(i => i.ID));
                Assert.Empty(repo.GetByFilterForList("AAA1", status: 1));
                // -1 means any status. The counts follow the same rows the list returns.
                Assert.Equal(new[] { 2, 1, 1, 0 }, new[] { repo.GetCountForList("", -1), repo.GetCountForList("", 2), repo.GetCountForList("کریمی", -1), repo.GetCountForList("CCC3", -1) });
            }
        }

        [Fact]
        public void NewInvoicesAreNumberedFromTheRadifStartSetting()
        {
            // The next Radif starts from this setting, so the invoices get 100, then 101.
            TestDatabase.Execute("Default", "UPDATE Setting SET Value = '100' WHERE Key = 'invoice_radif_start'");

            int first = Save(0, Header(501, 1001, "TAX-1"), new InvoiceDetailModel[0]);
            int second = Save(0, Header(501, 1002, "TAX-2"), new InvoiceDetailModel[0]);

            using (var db = new UnitOfWork(AppSetting.DbName))
            {
                Assert.Equal(new[] { 100, 101 }, new[] { first, second }.Select(id => db.InvoiceRepository.GetById(id).Radif));
            }
        }

        [Fact]
        public void UseInMarjaTellsWhetherAnInvoiceCorrectsThatTaxId()
        {
            Save(0, Header(501, 1001, "TAX-1"), new InvoiceDetailModel[0]);
            Save(0, Header(501, 1002, "TAX-2", marja: "TAX-1"), new InvoiceDetailModel[0]);

            using (var db = new UnitOfWork(AppSetting.DbName))
            {
                // True for a tax id that another invoice names as its Marja, and false for one
                // that no invoice names.
                Assert.True(db.InvoiceRepository.UseInMarja("TAX-1"));
                Assert.False(db.InvoiceRepository.UseInMarja("TAX-2"));
            }
        }
    }
}
