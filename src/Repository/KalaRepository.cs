/*
 * Reads and writes product rows in the Kala set through an Entity Framework 6 context that is
 * passed in, and disposes that context in Dispose. Queries run at once and return lists or single
 * entities. Several queries project into view-model shapes for paged lists, invoice lines and
 * Excel export. Insert, Update and the Delete methods only change tracking state. Nothing reaches
 * the database until Save calls SaveChanges, so callers must call Save after them.
 */
using SymeNia.Models;
using SymeNia.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using static SymeNia.ViewModels.KalaViewModel;

namespace SymeNia.Repository
{
    public class KalaRepository : IDisposable
    {
        private readonly DbContextEf _db;

        public KalaRepository(DbContextEf db)
        {
            _db = db;
        }

        /// <summary>
        /// Returns the next free code, not the maximum. The cast to long? makes Max give null on an
        /// empty table, which becomes 0, so the first code is 1. With codes 5 and 9 stored, it
        /// returns 10.
        /// </summary>
        public long GetMaxCode()
        {
            var max = _db.Kala.Max(c => (long?)c.Code) ?? 0;
            return max + 1;
        }

        /// <summary>
        /// True when any product already has this code, whatever its status.
        /// </summary>
        public bool CheckCode(long code)
        {
            return _db.Kala.Any(c => c.Code == code);
        }

        /// <summary>
        /// Looks for invoice lines whose IDKala equals the given value, so true means an invoice
        /// refers to the product.
        /// </summary>
        public bool CheckUseInInvoice(long code)
        {
            return _db.InvoiceDetail.Any(c => c.IDKala == code);
        }

        public IEnumerable<KalaModel> GetByFilter(string filtertxt)
        {
            // Matches the text against the name or the digits of the code, and keeps only rows
            // with status 1.
            return _db.Kala.Where(c => (c.KalaName.Contains(filtertxt) || c.Code.ToString().Contains(filtertxt)) && c.Status == 1).ToList();
        }

        /// <summary>
        /// Pages the filtered list newest first by ID, and a status of -1 turns the status test
        /// off. Skip and Take apply after the ordering, so skip 20 with take 10 gives rows 21 to
        /// 30. StatusName and VahedName are read through navigation properties inside the same
        /// query.
        /// </summary>
        public IEnumerable<ForList> GetByFilterForList(string filtertxt, int skip, int take, int status)
        {
            return _db.Kala.Where(c => (c.KalaName.Contains(filtertxt) || c.Code.ToString().Contains(filtertxt) || c.ID.ToString().Contains(filtertxt)) && (status == -1 || c.Status == status)).OrderByDescending(c => c.ID).Skip(skip).Take(take).Select(c => new ForList()
            {
                BgColor = c.BgColor,
                CharName = c.CharName,
                ID = c.ID,
                Code = c.Code,
                KalaName = c.KalaName,
                Status = c.Status,
                TaxId = c.TaxId,
                StatusName = c.statusModel.StatusName,
                VahedName = c.vahedModel.VahedName
            }).ToList();
        }

        public int GetCountForList(string filtertxt, int status)
        {
            // Counts with the same name, code and ID match and the same status -1 rule as
            // GetByFilterForList, so a pager can work out how many pages there are.
            return _db.Kala.Count(c => (filtertxt == "" || c.KalaName.Contains(filtertxt) || c.Code.ToString().Contains(filtertxt) || c.ID.ToString().Contains(filtertxt)) && (status == -1 || c.Status == status));
        }

        public IEnumerable<ForList> GetAllForList(int skip, int take , int status)
        {
            // Uses the same ordering, paging and status -1 rule as GetByFilterForList, with no
            // text filter.
            return _db.Kala.Where(k => (status == -1) || (k.Status==status)).OrderByDescending(k => k.ID).Skip(skip).Take(take).Select(k => new ForList()
            {
                BgColor = k.BgColor,
                CharName = k.CharName,
                ID = k.ID,
                Code = k.Code,
                KalaName = k.KalaName,
                Status = k.Status,
                TaxId = k.TaxId,
                StatusName = k.statusModel.StatusName,
                VahedName = k.vahedModel.VahedName
            }).ToList();
        }

        public IEnumerable<ForInvice> GetAllForInvoiceDetail()
        {
            // Offers only status 1 products for invoice lines, with the unit name read through the
            // navigation property.
            return _db.Kala.Where(k => k.Status == 1).Select(k => new ForInvice()
            {
                KalaName = k.KalaName,
                Code = k.Code,
                TaxId=k.TaxId,
                Vahed = k.vahedModel.VahedName
            }).ToList();
        }

        public int GetCount()
        {
            return _db.Kala.Count();
        }

        public bool Delete(KalaModel kala)
        {
            try
            {
                // Marks the entity Deleted, and attaches it first if the context is not tracking
                // it. The row is removed only on Save.
                _db.Entry(kala).State = System.Data.Entity.EntityState.Deleted;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool DeleteById(long id)
        {
            try
            {
                var kala = GetById(id);
                // An unknown ID returns false without changing any tracking state.
                if (kala == null) return false;
                return Delete(kala);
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

        public IEnumerable<ForExportExcel> GetAllForExportExcel()
        {
            // Exports every product regardless of status, with the kind, unit and status names
            // taken from the related rows.
            return _db.Kala.Select(k => new ForExportExcel()
            {
                ID = k.ID,
                Code = k.Code,
                TaxId=k.TaxId,
                KalaName = k.KalaName,
                Kind = k.Kind,
                KindName=k.kindkalaModel.KindName,
                Vahed = k.Vahed,
                VahedName = k.vahedModel.VahedName,
                NerkhArzesh = k.NerkhArzesh,
                NerkhVojooh=k.NerkhVojooh,
                MozooVojooh = k.MozooVojooh,
                MozooSaierMaliat = k.MozooSaierMaliat,
                NerkhSaierMaliat = k.NerkhSaierMaliat,
                Status = k.Status,
                StatusName = k.statusModel.StatusName,
            }).ToList();
        }

        public IEnumerable<KalaModel> GetAll()
        {
            return _db.Kala.ToList();
        }

        public IEnumerable<KalaModel> GetAllActive()
        {
            return _db.Kala.Where(k=>k.Status==1).ToList();
        }

        public KalaModel GetById(long id)
        {
            // Find returns an instance the context already tracks if one is loaded, and otherwise
            // queries by key. It returns null when no row exists.
            return _db.Kala.Find(id);
        }

        public KalaModel GetByCode(long code)
        {
            // Returns the first product with this code, or null if there is none.
            return _db.Kala.FirstOrDefault(k => k.Code == code);
        }

        public bool Insert(KalaModel kala)
        {
            try
            {

                // Only marks the entity Added; it is inserted on Save.
                _db.Kala.Add(kala);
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

        public bool Update(KalaModel kala)
        {
            try
            {
                // Looks for an instance with the same ID that is already tracked, without querying
                // the database.
                var local = _db.Set<KalaModel>()
                    .Local
                    .FirstOrDefault(k => k.ID == kala.ID);

                if (local != null)
                {
                    // Detaching it first matters because the context cannot track two objects with
                    // one key when kala is attached below.
                    _db.Entry(local).State = System.Data.Entity.EntityState.Detached;
                }

                // Attaches kala and marks it Modified, so Save writes its columns from this
                // object.
                _db.Entry(kala).State = System.Data.Entity.EntityState.Modified;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
