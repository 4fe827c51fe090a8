/*
 * Reads KindInvoiceModel records from a caller-supplied context and commits that context's pending
 * changes through Save.
 */
using SymeNia.Models;
using System.Collections.Generic;

namespace SymeNia.Repository
{
    public class KindInvoiceRepository
    {
        private DbContextEf _db;

        public KindInvoiceRepository(DbContextEf Db)
        {
            _db = Db;
        }

        /// <summary>
        /// Disposes the injected context itself, so no other holder of that context may use it
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            _db.Dispose();
        }

        public IEnumerable<KindInvoiceModel> GetAll()
        {
            return _db.KindInvoice;
        }

        public KindInvoiceModel GetById(int id)
        {
            return _db.KindInvoice.Find(id);
        }

        public void Save()
        {
            _db.SaveChanges();
        }
    }
}
