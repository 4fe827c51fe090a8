/*
 * Reads KindPardakhtModel records from a caller-supplied context and saves that context's pending
 * changes.
 */
using SymeNia.Models;
using System.Collections.Generic;

namespace SymeNia.Repository
{
    public class KindPardakhtRepository
    {
        private DbContextEf _db;

        public KindPardakhtRepository(DbContextEf Db)
        {
            _db = Db;
        }

        public void Dispose()
        {
            _db.Dispose();
        }

        public IEnumerable<KindPardakhtModel> GetAll()
        {
            return _db.KindPardakht;
        }

        public KindPardakhtModel GetById(int id)
        {
            return _db.KindPardakht.Find(id);
        }

        public void Save()
        {
            // Commits every change the shared context tracks, including changes made through other
            // repositories that hold the same context.
            _db.SaveChanges();
        }
    }
}
