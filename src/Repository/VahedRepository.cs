/*
 * Reads VahedModel records from a caller-supplied context, either all of them or those whose name
 * begins with a given text, and commits pending changes through Save.
 */
using SymeNia.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SymeNia.Repository
{
    public class VahedRepository
    {
        private DbContextEf _db;

        public VahedRepository(DbContextEf Db)
        {
            _db = Db;
        }

        public void Dispose()
        {
            _db.Dispose();
        }

        public IEnumerable<VahedModel> GetByFilter(string filtertxt)
        {
            // The prefix test is composed on the set, so the database evaluates it each time the
            // result is enumerated.
            return _db.Vahed.Where(v => v.VahedName.StartsWith(filtertxt));
        }

        public IEnumerable<VahedModel> GetAll()
        {
            return _db.Vahed;
        }

        public VahedModel GetById(int id)
        {
            return _db.Vahed.Find(id);
        }

        public void Save()
        {
            _db.SaveChanges();
        }
    }
}
