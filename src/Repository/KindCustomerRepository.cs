/*
 * Gives read access to KindCustomerModel records through a context passed in by the caller, which
 * Dispose then releases.
 */
using SymeNia.Models;
using System.Collections.Generic;

namespace SymeNia.Repository
{
    public class KindCustomerRepository
    {
        private DbContextEf _db;

        public KindCustomerRepository(DbContextEf Db)
        {
            _db = Db;
        }

        public void Dispose()
        {
            _db.Dispose();
        }

        public IEnumerable<KindCustomerModel> GetAll()
        {
            // The set is returned without being loaded into a list, so each enumeration queries
            // the store again.
            return _db.KindCustomer;
        }

        public KindCustomerModel GetById(int id)
        {
            return _db.KindCustomer.Find(id);
        }

        public void Save()
        {
        }
    }
}
