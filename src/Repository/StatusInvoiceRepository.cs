/*
 * Reads StatusInvoiceModel records from a caller-supplied context and commits its pending changes
 * through Save.
 */
using SymeNia.Models;
using System.Collections.Generic;

namespace SymeNia.Repository
{
    public class StatusInvoiceRepository
    {
        private DbContextEf _db;

        public StatusInvoiceRepository(DbContextEf Db)
        {
            _db = Db;
        }

        public void Dispose()
        {
            _db.Dispose();
        }

        public IEnumerable<StatusInvoiceModel> GetAll()
        {
            return _db.StatusInvoice;
        }

        public StatusInvoiceModel GetById(int id)
        {
            return _db.StatusInvoice.Find(id);
        }

        public void Save()
        {
            // Writes every change the shared context tracks, not only changes to these records.
            _db.SaveChanges();
        }
    }
}
