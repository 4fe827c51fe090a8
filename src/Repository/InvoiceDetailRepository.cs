/*
 * Reads and changes invoice detail rows through an Entity Framework context passed in by the
 * caller. Insert, Update and the delete methods only mark entities in the context's change
 * tracker. Nothing reaches the database until Save calls SaveChanges, so callers stage changes and
 * then save once. GetByIDInvoice joins each detail row to its Kala row, giving view models that
 * mix the line's amounts with the product's tax settings. Dispose disposes the context, so the
 * repository must not be disposed while others still use that context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SymeNia.Models;
using SymeNia.ViewModels;
using System.Data.Entity;

namespace SymeNia.Repository
{
    public class InvoiceDetailRepository : IDisposable
    {
        /// <summary>
        /// Shared by every method; its change tracker holds staged changes until Save.
        /// </summary>
        readonly DbContextEf _db;

        public InvoiceDetailRepository(DbContextEf db)
        {
            this._db = db;
        }

        public List<InvoiceDetailViewModel> GetByIDInvoice(int idinvoice)
        {
            // This is an inner join on IDKala = Kala.Code, so detail rows with no matching Kala
            // are left out. Rates such as NerkhMaliat come from the Kala row, while amounts come
            // from the detail row. The query runs once, at ToList.
            return (from invdet in _db.InvoiceDetail
                    join kala in _db.Kala on invdet.IDKala equals kala.Code
                    where invdet.IDInvoice == idinvoice
                    select new InvoiceDetailViewModel
                    {
                        ID = invdet.ID,
                        IDInvoice = invdet.IDInvoice,
                        Radif = invdet.Radif,
                        IDKala = invdet.IDKala,
                        KalaName = kala.KalaName,
                        KalaIdTax = kala.TaxId,
                        Vahed = kala.vahedModel.VahedName,
                        VahedId = kala.Vahed,
                        Tedad = invdet.Tedad,
                        VaznKhales = invdet.VaznKhales,
                        Mablagh = invdet.Mablagh,
                        MizanArz = invdet.MizanArz,
                        NoeArz = invdet.NoeArz,
                        NerkhArzBaRial = invdet.NerkhArzBaRial,
                        ArzeshArzi = invdet.ArzeshArzi,
                        ArzeshRiali = invdet.ArzeshRiali,
                        MabGhablTakhfif = invdet.MabGhablTakhfif,
                        MabTakhfif = invdet.MabTakhfif,
                        MabBaadTakhfif = invdet.MabBaadTakhfif,
                        NerkhMaliat = kala.NerkhArzesh,
                        MabMaliat = invdet.MabMaliat,
                        MozooSaierMaliat = kala.MozooSaierMaliat,
                        NerkhSaierMaliat = kala.NerkhSaierMaliat,
                        MabSaierMaliat = invdet.MabSaierMaliat,
                        MozooSaierVojooh = kala.MozooVojooh,
                        NerkhSaierVojooh = kala.NerkhVojooh,
                        MabSaierVojooh = invdet.MabSaierVojooh,
                        OjratSakht = invdet.OjratSakht,
                        SoodForooshande = invdet.SoodForooshande,
                        HagholAmal = invdet.HagholAmal,
                        SumOjrat = invdet.SumOjrat,
                        Naghd = invdet.Naghd,
                        SumMaliatAzPardakht = invdet.SumMaliatAzPardakht,
                        HagholAmalId = invdet.HagholAmalId,
                        SumMablagh = invdet.SumMablagh,
                        DiffBuySellArz = invdet.DiffBuySellArz
                    }).ToList();
        }

        public int GetCount()
        {
            return _db.InvoiceDetail.Count();
        }

        public bool Delete(InvoiceDetailModel invdet)
        {
            try
            {
                // Setting Deleted attaches a detached entity and marks it for removal on Save. Any
                // exception, such as another instance with the same key already being tracked, is
                // turned into false.
                _db.Entry(invdet).State = System.Data.Entity.EntityState.Deleted;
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
                // Find looks at tracked entities before querying, so null means no row has this
                // id.
                InvoiceDetailModel _model = GetById(id);
                if (_model == null)
                    return false;
                return Delete(_model);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool DeleteByIdInvoice(int idinvoice)
        {
            try
            {
                // Loads every detail of the invoice so that each one can be marked. An invoice
                // with no details still returns true.
                List<InvoiceDetailModel> items = (from d in _db.InvoiceDetail
                                                  where d.IDInvoice == idinvoice
                                                  select d
                ).ToList();

                foreach (InvoiceDetailModel i in items)
                {
                    Delete(i);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose()
        {
            // This ends the context for every other holder of it too.
            _db.Dispose();
        }

        public IEnumerable<InvoiceDetailModel> GetAll()
        {
            // Loads the whole table into memory.
            return _db.InvoiceDetail.ToList();
        }

        public InvoiceDetailModel GetById(int id)
        {
            return _db.InvoiceDetail.Find(id);
        }

        public bool Insert(InvoiceDetailModel invdet)
        {
            try
            {
                // Marks the entity as Added; it is written only by Save.
                _db.InvoiceDetail.Add(invdet);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Save()
        {
            // Writes all staged inserts, updates and deletes in one call. Exceptions from it are
            // not caught here.
            _db.SaveChanges();
        }

        public bool Update(InvoiceDetailModel invdet)
        {
            try
            {
                // Local searches only tracked entities and does not query the database. A tracked
                // copy with the same ID must be detached first, because marking invdet as Modified
                // while that copy is tracked throws.
                var local = _db.Set<InvoiceDetailModel>().Local.FirstOrDefault(c => c.ID == invdet.ID);
                if (local != null)
                {
                    _db.Entry(local).State = System.Data.Entity.EntityState.Detached;
                }
                // Modified flags every property, so all columns of the row are written on Save.
                _db.Entry(invdet).State = System.Data.Entity.EntityState.Modified;

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
