/*
 * Reads and writes company rows through the Entity Framework context held in _db. The query
 * methods project rows into view-model shapes for paged lists, Excel export and printing, and take
 * StatusName from the related status row. They materialize with ToList or FirstOrDefault, so each
 * query runs before the method returns. Insert, Update and Delete only change the context's
 * tracking state, and nothing reaches the database until Save is called. The repository disposes
 * the context it was given.
 */
using SymeNia.Models;
using SymeNia.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SymeNia.Repository
{
    public class CompanyRepository : IDisposable
    {
        /// <summary>
        /// The caller supplies this context, but Dispose disposes it, so the repository owns it
        /// after construction.
        /// </summary>
        readonly DbContextEf _db;
        public CompanyRepository(DbContextEf db)
        {
            _db = db;
        }

        /// <summary>
        /// Returns a page of companies whose CompanyName, IdTax or CodeEghtesadi contains
        /// filtertxt, and a status of -1 turns the status filter off. Rows are sorted by ID
        /// descending before Skip/Take, so skip 20 with take 10 returns the 21st to 30th newest
        /// matches.
        /// </summary>
        public IEnumerable<CompanyViewModel.ForList> GetByFilter(string filtertxt , int skip , int take , int status)
        {
            return _db.Company.Where(c => (c.CompanyName.Contains(filtertxt) || c.IdTax.Contains(filtertxt) || c.CodeEghtesadi.Contains(filtertxt)) && (status == -1 || c.Status == status)).OrderByDescending(c => c.ID).Skip(skip).Take(take).Select(c => new CompanyViewModel.ForList
            {
                ID = c.ID,
                BgColor = c.BgColor,
                CharName = c.CharName,
                CodeEghtesadi = c.CodeEghtesadi,
                CompanyName = c.CompanyName,
                DbName = c.DbName,
                IdTax = c.IdTax,
                Tell = c.Tell,
                Status = c.Status,
                StatusName = c.statusModel.StatusName
            }).ToList();
        }
        /// <summary>
        /// Counts rows with the same status test so a caller can size its pages. An empty filtertxt
        /// skips the text test entirely.
        /// </summary>
        public int GetCountForList(string filtertxt, int status)
        {
            return _db.Company.Count(c => (filtertxt == "" || c.CompanyName.Contains(filtertxt) || c.IdTax.Contains(filtertxt) || c.CodeEghtesadi.Contains(filtertxt)) && (status == -1 || c.Status == status));
        }
        /// <summary>
        /// Uses the same status test, ordering and paging as GetByFilter, but has no text filter.
        /// </summary>
        public IEnumerable<CompanyViewModel.ForList> GetAllForList(int skip , int take , int status)
        {
            return _db.Company.Where(c => (status == -1 || c.Status == status)).OrderByDescending(c => c.ID).Skip(skip).Take(take).Select(c => new CompanyViewModel.ForList
            {
                ID = c.ID,
                BgColor = c.BgColor,
                CharName = c.CharName,
                CodeEghtesadi = c.CodeEghtesadi,
                CompanyName = c.CompanyName,
                DbName = c.DbName,
                IdTax = c.IdTax,
                Tell = c.Tell,
                Status = c.Status,
                StatusName = c.statusModel.StatusName
            }).ToList();
        }

        /// <summary>
        /// Loads every company in the export shape, with no paging, including PvKey.
        /// </summary>
        public IEnumerable<CompanyViewModel.ForExportExcel> GetAllForExportExcel()
        {
            return _db.Company.Select(c => new CompanyViewModel.ForExportExcel
            {
                ID = c.ID,
                CompanyName = c.CompanyName,
                IdTax = c.IdTax,
                SabtGharardadId = c.SabtGharardadId,
                CodeGomrokEzhar = c.CodeGomrokEzhar,
                CodeEghtesadi = c.CodeEghtesadi,
                PostalCode = c.PostalCode,
                Tell = c.Tell,
                Address = c.Address,
                CodeShobe = c.CodeShobe,
                PvKey = c.PvKey,
                Status = c.Status,
                StatusName = c.statusModel.StatusName
            }).ToList();
        }

        /// <summary>
        /// Returns the first company with the given DbName in the export shape, or null when no row
        /// matches.
        /// </summary>
        public CompanyViewModel.ForExportExcel GetForPrint(string dbname)
        {
            return _db.Company.Where(c => c.DbName == dbname).Select(c => new CompanyViewModel.ForExportExcel
            {
                ID = c.ID,
                CompanyName = c.CompanyName,
                IdTax = c.IdTax,
                SabtGharardadId = c.SabtGharardadId,
                CodeGomrokEzhar = c.CodeGomrokEzhar,
                CodeEghtesadi = c.CodeEghtesadi,
                PostalCode = c.PostalCode,
                Tell = c.Tell,
                Address = c.Address,
                CodeShobe = c.CodeShobe,
                PvKey = c.PvKey,
                Status = c.Status,
                StatusName = c.statusModel.StatusName
            }).FirstOrDefault();
        }

        public int GetCount()
        {
            return _db.Company.Count();
        }
        #region Interface

        /// <summary>
        /// Only marks the entity Deleted in the context, and the row is removed by the next Save.
        /// If changing the state throws, the exception is swallowed and false is returned.
        /// </summary>
        public bool Delete(CompanyModel com)
        {
            try
            {
                _db.Entry(com).State = System.Data.Entity.EntityState.Deleted;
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
                // Find returns null for an unknown id, which is reported as false rather than as
                // an exception.
                CompanyModel com = GetById(id);
                if (com == null)
                    return false;
                return Delete(com);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Disposes the shared context, so it cannot be used for further queries afterwards.
        /// </summary>
        public void Dispose()
        {
            _db.Dispose();
        }

        /// <summary>
        /// Active means Status equal to 1 in this query.
        /// </summary>
        public IEnumerable<CompanyModel> GetActiveAll()
        {
            return _db.Company.Where(c => c.Status == 1).ToList();
        }

        public CompanyModel GetByDbName(string dbname)
        {
            return _db.Company.FirstOrDefault(c => c.DbName == dbname);
        }

        public IEnumerable<CompanyModel> GetAll()
        {
            return _db.Company.ToList();
        }

        public CompanyModel GetById(int id)
        {
            return _db.Company.Find(id);
        }

        /// <summary>
        /// Queues the entity for insertion, and it is written on Save.
        /// </summary>
        public bool Insert(CompanyModel com)
        {
            try
            {
                _db.Company.Add(com);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Commits every pending insert, update and delete. Unlike the other write methods, this
        /// one does not catch errors.
        /// </summary>
        public void Save()
        {
            _db.SaveChanges();
        }

        public bool Update(CompanyModel com)
        {
            try
            {

                // The context cannot track two instances with the same key, so any tracked copy is
                // detached before com is marked Modified. A Modified entity has all its properties
                // written on Save.
                var local = _db.Set<CompanyModel>().Local.FirstOrDefault(c => c.ID == com.ID);
                if (local != null)
                {
                    _db.Entry(local).State = System.Data.Entity.EntityState.Detached;
                }
                _db.Entry(com).State = System.Data.Entity.EntityState.Modified;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
    }
}
