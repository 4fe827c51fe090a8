/*
 * Handles User rows over a context that is passed in, with the same Insert, Update and Delete
 * pattern that only sets state and is written by Save. It also has a login check that takes only a
 * password.
 */
using SymeNia.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SymeNia.Repository
{
    public class UserRepository
    {
        private DbContextEf _db;

        public UserRepository(DbContextEf Db)
        {
            _db = Db;
        }

        public bool Login(string pass)
        {
            // AsEnumerable loads every user into memory, so Utilities.CheckPassword runs on each
            // stored Password in turn. The result is true as soon as any user matches, and it does
            // not say which user matched.
            return _db.User.AsEnumerable().Any(u => Utilities.CheckPassword(pass, u.Password));

        }

        public int GetCount()
        {
            return _db.User.Count();
        }

        public bool Delete(UserModel user)
        {
            try
            {
                // Marks the entity Deleted, and attaches it if needed; the row is removed only on
                // Save.
                _db.Entry(user).State = System.Data.Entity.EntityState.Deleted;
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
                var user = GetById(id);
                return Delete(user);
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

        public IEnumerable<UserModel> GetAll()
        {
            // Returns the DbSet itself, so every enumeration queries again while the context is
            // alive.
            return _db.User;
        }

        public UserModel GetById(int id)
        {
            return _db.User.Find(id);
        }

        public bool Insert(UserModel user)
        {
            try
            {
                _db.User.Add(user);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Save()
        {
            // Writes all pending Added, Modified and Deleted changes in one SaveChanges call;
            // database exceptions are not caught here.
            _db.SaveChanges();
        }

        public bool Update(UserModel user)
        {
            try
            {
                // Detaches a tracked user with the same ID so attaching this instance as Modified
                // does not clash on the key.
                var local = _db.Set<UserModel>()
                    .Local
                    .FirstOrDefault(c => c.ID == user.ID);

                if (local != null)
                {
                    _db.Entry(local).State = System.Data.Entity.EntityState.Detached;
                }

                _db.Entry(user).State = System.Data.Entity.EntityState.Modified;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
