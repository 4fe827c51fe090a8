/*
 * Gives create, read, update and delete access to Setting rows over a context that is passed in,
 * and disposes that context in Dispose. Insert, Update and Delete only set tracking state and
 * return false if that throws. Save calls SaveChanges to write the changes.
 */
using SymeNia.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SymeNia.Repository
{
    public class SettingRepository
    {
        private DbContextEf _db;

        public SettingRepository(DbContextEf Db)
        {
            _db = Db;
        }

        public bool Delete(SettingModel setting)
        {
            try
            {
                // Marks the entity Deleted, and attaches it if it is not tracked. The row is
                // removed only on Save.
                _db.Entry(setting).State = System.Data.Entity.EntityState.Deleted;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool DeleteById(int id)
        {
            try
            {
                var setting = GetById(id);
                return Delete(setting);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose()
        {
            _db.Dispose();
        }

        public IEnumerable<SettingModel> GetAll()
        {
            // Returns the DbSet itself, not a list, so each enumeration runs a fresh query and
            // needs the context still open.
            return _db.Setting;
        }

        public SettingModel GetById(int id)
        {
            // Find checks tracked entities before it queries, and gives null for an unknown ID.
            return _db.Setting.Find(id);
        }

        public SettingModel GetByKey(string key)
        {
            // Returns the first setting whose Key equals the given string, or null if there is
            // none.
            return _db.Setting.Where(a => a.Key == key).FirstOrDefault();
        }

        public bool Insert(SettingModel setting)
        {
            try
            {
                _db.Setting.Add(setting);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Save()
        {
            _db.SaveChanges();
        }

        public bool Update(SettingModel setting)
        {
            try
            {
                // Detaches any tracked copy with the same ID so the given object can be attached
                // as Modified; its columns are written on Save.
                var local = _db.Set<SettingModel>()
                    .Local
                    .FirstOrDefault(c => c.ID == setting.ID);

                if (local != null)
                {
                    _db.Entry(local).State = System.Data.Entity.EntityState.Detached;
                }

                _db.Entry(setting).State = System.Data.Entity.EntityState.Modified;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
