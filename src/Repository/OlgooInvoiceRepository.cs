/*
 * Reads OlgooInvoiceModel records from a caller-supplied context, either all of them or only those
 * of one kind, and commits pending changes through Save.
 */
using SymeNia.Models;
using System.Collections.Generic;
using System.Linq;

namespace SymeNia.Repository
{
    public class OlgooInvoiceRepository
    {
        private DbContextEf _db;

        public OlgooInvoiceRepository(DbContextEf Db)
        {
            _db = Db;
        }

        public void Dispose()
        {
            _db.Dispose();
        }

        public IEnumerable<OlgooInvoiceModel> GetAll()
        {
            return _db.OlgooInvoice;
        }

        public IEnumerable<OlgooInvoiceModel> GetByKind(int kind)
        {
            // The filter is composed on the set, so the database applies it each time the result
            // is enumerated.
            return _db.OlgooInvoice.Where(o => o.IDKind == kind);
        }

        public OlgooInvoiceModel GetById(int id)
        {
            return _db.OlgooInvoice.Find(id);
        }

        public void Save()
        {
            _db.SaveChanges();
        }
    }
}
