/*
 * Gives read access to StatusModel records through a caller-supplied context, with Save committing
 * its changes.
 */
using SymeNia.Models;
using System.Collections.Generic;

namespace SymeNia.Repository
{
    public class StatusRepository
    {
        private DbContextEf _db;

        public StatusRepository(DbContextEf Db)
        {
            _db = Db;
        }

        public void Dispose()
        {
            _db.Dispose();
        }

        public IEnumerable<StatusModel> GetAll()
        {
            return _db.Status;
        }

        public StatusModel GetById(int id)
        {
            // Returns null when no record has this key, so callers must check the result.
            return _db.Status.Find(id);
        }

        public void Save()
        {
            _db.SaveChanges();
        }
    }
}
