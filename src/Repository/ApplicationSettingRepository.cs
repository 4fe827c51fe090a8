/*
 * Stages create, update and delete operations on application setting rows in a shared Entity
 * Framework context, and reads rows by id, by key or as a whole set. Insert, Update, Delete and
 * DeleteById only change entity state in the change tracker. Nothing reaches the database until
 * Save calls SaveChanges, so callers can stage several changes and then save once. Any exception
 * thrown while staging is caught and reported as false instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SymeNia.Models;

namespace SymeNia.Repository
{
    public class ApplicationSettingRepository
    {
        private readonly DbContextEf _db;

        /// <summary>
        /// The context passed in is stored as given, and Dispose disposes that same instance, so
        /// any other holder of it loses it too.
        /// </summary>
        public ApplicationSettingRepository(DbContextEf Db)
        {
            _db = Db;
        }

        public bool Delete(ApplicationSettingModel app)
        {
            try
            {
                // Setting Deleted attaches a detached entity if needed; the row is only removed
                // when Save runs.
                _db.Entry(app).State = System.Data.Entity.EntityState.Deleted;
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public bool DeleteById(int id)
        {
            try
            {
                // Find returns null for an unknown id, and Delete then fails inside its own try
                // block and returns false.
                var p = GetById(id);
                return Delete(p);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public void Dispose()
        {
            _db.Dispose();
        }

        public IEnumerable<ApplicationSettingModel> GetAll()
        {
            // This returns the live DbSet, so every enumeration runs a new database query.
            return _db.ApplicationSetting;
        }

        public ApplicationSettingModel GetById(int id)
        {
            return _db.ApplicationSetting.Find(id);
        }

        public ApplicationSettingModel GetByKey(string key)
        {
            // If several rows share a key, the first one returned is used; if none match, the
            // result is null.
            return _db.ApplicationSetting.Where(a => a.Key == key).FirstOrDefault();
        }

        public bool Insert(ApplicationSettingModel app)
        {
            try
            {
                _db.ApplicationSetting.Add(app);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public void Save()
        {
            _db.SaveChanges();
        }

        public bool Update(ApplicationSettingModel app)
        {
            try
            {
                // Detaching an already tracked instance with the same ID keeps the context from
                // holding two objects with one key, which would make the state change fail.
                // Modified then marks every property to be written on Save.
                var local = _db.Set<ApplicationSettingModel>().Local.FirstOrDefault(c => c.ID == app.ID);
                if (local != null)
                    _db.Entry(local).State = System.Data.Entity.EntityState.Detached;

                _db.Entry(app).State = System.Data.Entity.EntityState.Modified;
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
