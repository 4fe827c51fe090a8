/*
 * Gives read access to KindKalaModel records through a context passed in by the caller.
 */
using SymeNia.Models;
using System.Collections.Generic;

namespace SymeNia.Repository
{
    public class KindKalaRepository
    {
        private DbContextEf _db;

        public KindKalaRepository(DbContextEf Db)
        {
            _db = Db;
        }

        public void Dispose()
        {
            _db.Dispose();
        }

        public IEnumerable<KindKalaModel> GetAll()
        {
            return _db.KindKala;
        }

        public KindKalaModel GetById(int id)
        {
            // Returns null when no record has this key, so callers must check the result.
            return _db.KindKala.Find(id);
        }

        public void Save()
        {
        }
    }
}
