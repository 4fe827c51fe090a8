/*
 * Reads KindTasvieInvoiceModel records from a caller-supplied context and commits its pending
 * changes through Save.
 */
using SymeNia.Models;
using System.Collections.Generic;

namespace SymeNia.Repository
{
    public class KindTasvieInvoiceRepository
    {
        private DbContextEf _db;

        public KindTasvieInvoiceRepository(DbContextEf Db)
        {
            _db = Db;
        }

        public void Dispose()
        {
            _db.Dispose();
        }

        public IEnumerable<KindTasvieInvoiceModel> GetAll()
        {
            return _db.KindTasvieInvoice;
        }

        public KindTasvieInvoiceModel GetById(int id)
        {
            // Find can return an entity the context already tracks without querying, and returns
            // null when the key is absent.
            return _db.KindTasvieInvoice.Find(id);
        }

        public void Save()
        {
            _db.SaveChanges();
        }
    }
}
