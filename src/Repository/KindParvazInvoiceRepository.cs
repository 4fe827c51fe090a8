/*
 * Reads KindParvazInvoiceModel records from a caller-supplied context; Save commits and Dispose
 * releases that same context.
 */
using SymeNia.Models;
using System.Collections.Generic;

namespace SymeNia.Repository
{
    public class KindParvazInvoiceRepository
    {
        private DbContextEf _db;

        public KindParvazInvoiceRepository(DbContextEf Db)
        {
            _db = Db;
        }

        public void Dispose()
        {
            _db.Dispose();
        }

        public IEnumerable<KindParvazInvoiceModel> GetAll()
        {
            // Because the result is typed as IEnumerable, LINQ that a caller chains onto it runs
            // in memory after all rows are loaded.
            return _db.KindParvazInvoice;
        }

        public KindParvazInvoiceModel GetById(int id)
        {
            return _db.KindParvazInvoice.Find(id);
        }

        public void Save()
        {
            _db.SaveChanges();
        }
    }
}
