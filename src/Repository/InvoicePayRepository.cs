/*
 * Wraps an Entity Framework 6 context to read, add, change and remove invoice payment rows.
 * Insert, Update and the delete methods only mark entities in the context's change tracker.
 * Nothing reaches the database until Save calls SaveChanges, so callers queue changes and then
 * call Save. The repository disposes the context it was given.
 */
using SymeNia.Models;
using SymeNia.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SymeNia.Repository
{
    public class InvoicePayRepository : IDisposable
    {
        private readonly DbContextEf _db;

        public InvoicePayRepository(DbContextEf db)
        {
            _db = db;
        }

        public List<InvoicePayViewModel> GetByIDInvoice(int invoiceid)
        {
            // The Select is translated into the database query, so KindPardakhtName is read from
            // the related payment-kind row without loading whole entities.
            return _db.InvoicePay.Where(ip => ip.IDInvoice == invoiceid)
                .Select(ip => new InvoicePayViewModel()
                {
                    ID = ip.ID,
                    Radif = ip.Radif,
                    NumSwich = ip.NumSwich,
                    NumPazirande = ip.NumPazirande,
                    NumPayane = ip.NumPayane,
                    KindPardakht = ip.KindPardakht,
                    KindPardakhtName = ip.kindPardakhtModel.KindName,
                    NumPeygiri = ip.NumPeygiri,
                    NumKart = ip.NumKart,
                    NationalCode = ip.NationalCode,
                    DatePay = ip.DatePay,
                    SumPay = ip.SumPay
                })
                .ToList();
        }

        public int GetCount()
        {
            return _db.InvoicePay.Count();
        }

        public bool Delete(InvoicePayModel invpay)
        {
            try
            {
                // Setting Deleted also attaches a detached entity; the row is removed only at
                // Save.
                _db.Entry(invpay).State = System.Data.Entity.EntityState.Deleted;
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
                var delinvpay = GetById(id);
                // Find yields null for an unknown id, which is reported as false rather than as an
                // exception.
                if (delinvpay == null) return false;
                return Delete(delinvpay);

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
                var delinvpays = _db.InvoicePay.Where(d => d.IDInvoice == idinvoice).ToList();
                foreach (var delinvpay in delinvpays)
                {
                    // The result of each Delete is not checked, and an invoice with no payments
                    // still returns true.
                    Delete(delinvpay);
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
            _db.Dispose();
        }

        public IEnumerable<InvoicePayModel> GetAll()
        {
            return _db.InvoicePay.ToList();
        }

        public InvoicePayModel GetById(int id)
        {
            // Find returns an already tracked entity before querying the database.
            return _db.InvoicePay.Find(id);
        }

        public bool Insert(InvoicePayModel invpay)
        {
            try
            {
                _db.InvoicePay.Add(invpay);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Save()
        {
            // Writes all pending adds, updates and deletes in one call; unlike the other methods,
            // exceptions from it propagate.
            _db.SaveChanges();
        }

        public bool Update(InvoicePayModel invpay)
        {
            try
            {
                // Local holds only tracked entities. After GetById(5), marking a different ID 5
                // instance as Modified would clash, so the tracked copy is detached first.
                var local = _db.Set<InvoicePayModel>()
                    .Local
                    .FirstOrDefault(c => c.ID == invpay.ID);

                if (local != null)
                {
                    _db.Entry(local).State = System.Data.Entity.EntityState.Detached;
                }

                // Modified makes Save update every column from invpay.
                _db.Entry(invpay).State = System.Data.Entity.EntityState.Modified;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
