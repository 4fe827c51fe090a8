/*
 * Reads MozooInvoiceModel records from a caller-supplied context and commits its pending changes
 * through Save.
 */
using SymeNia.Models;
using System.Collections.Generic;

namespace SymeNia.Repository
{
    public class MozooInvoiceRepository
    {
        private DbContextEf _db;

        public MozooInvoiceRepository(DbContextEf Db)
        {
            _db = Db;
        }

        /// <summary>
        /// Disposing here ends the injected context for every holder, so call it only once all
        /// users are finished.
        /// </summary>
        public void Dispose()
        {
            _db.Dispose();
        }

        public IEnumerable<MozooInvoiceModel> GetAll()
        {
            return _db.MozooInvoice;
        }

        public MozooInvoiceModel GetById(int id)
        {
            return _db.MozooInvoice.Find(id);
        }

        public void Save()
        {
            _db.SaveChanges();
        }
    }
}
