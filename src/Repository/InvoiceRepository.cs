/*
 * Reads and writes invoice rows through an Entity Framework 6 context, mostly joining each invoice
 * to the customer whose Code equals its CustomerCode to build export, print and paged list views.
 * Several list, count and export queries share one filter shape: a text filter matched as a
 * substring against Code, Radif, TaxId and customer name, plus a status value where -1 means no
 * status filter. Insert, Update and Delete only change tracking state on the shared context, so
 * nothing reaches the database until Save is called; UpdateStatusToOk and UpdateStatusByReference
 * save on their own. Disposing the repository also disposes the context it was given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using SymeNia.Models;
using SymeNia.ViewModels;

namespace SymeNia.Repository
{
    public class InvoiceRepository : IDisposable
    {
        /// <summary>
        /// Shared by every method, so entities tracked by one call stay tracked for later calls
        /// until Save or Dispose.
        /// </summary>
        private readonly DbContextEf _db;
        /// <summary>
        /// Takes ownership of the context: Dispose disposes it, so callers must not use the same
        /// context after disposing this repository.
        /// </summary>
        public InvoiceRepository(DbContextEf db)
        {
            _db = db;
        }

        /// <summary>
        /// Builds every invoice, newest ID first, for export; the inner join drops invoices with no
        /// customer whose Code matches their CustomerCode.
        /// </summary>
        public IEnumerable<InvoiceViewModel.ForExportExcel> GetAllForExportExcel()
        {
            // The lookup names such as KindName and StatusName are read through navigation
            // properties inside the projection, so they are fetched in the same SQL query rather
            // than loaded per row.
            return (from invoice in _db.Invoice
                        join customer in _db.Customer on invoice.CustomerCode equals customer.Code
                        orderby invoice.ID descending
                        select new InvoiceViewModel.ForExportExcel
                        {
                            ID = invoice.ID,
                            Radif = invoice.Radif,
                            CustomerCode = invoice.CustomerCode,
                            CustomerName = customer.CustomerName,
                            Code = invoice.Code,
                            Marja = invoice.Marja,
                            DateSodoorInvoice = invoice.DateSodoorInvoice,
                            DateIjadInvoice = invoice.DateIjadInvoice,
                            DateIjadInvoiceMiladi = invoice.DateIjadInvoiceMiladi,
                            DateSodoorInvoiceMiladi = invoice.DateSodoorInvoiceMiladi,
                            Kind = invoice.Kind,
                            KindName = invoice.kindInvoiceModel.KindName,
                            Olgoo = invoice.Olgoo,
                            OlgooName = invoice.olgooInvoiceModel.OlgooName,
                            Mozoo = invoice.Mozoo,
                            MozooName = invoice.mozooInvoiceModel.MozooName,
                            Tasvie = invoice.Tasvie,
                            TasvieName = invoice.kindTasvieInvoiceModel.KindTasvieName,
                            KindParvaz = invoice.KindParvaz,
                            ParvazName = invoice.kindParvazInvoiceModel.ParvazName,
                            Tax17 = invoice.Tax17,
                            SabtGharardadId = invoice.SabtGharardadId,
                            CodeParvaneGomroki = invoice.CodeParvaneGomroki,
                            ShomareGhabz = invoice.ShomareGhabz,
                            SumMabGhablTakhfif = invoice.SumMabGhablTakhfif,
                            SumTakhfif = invoice.SumTakhfif,
                            SumMabBaadTakhfif = invoice.SumMabBaadTakhfif,
                            SumMaliat = invoice.SumMaliat,
                            SumSaierMaliat = invoice.SumSaierMaliat,
                            SumInvoice = invoice.SumInvoice,
                            SumNaghd = invoice.SumNaghd,
                            SumNesie = invoice.SumNesie,
                            SumMaliatAzPardakht = invoice.SumMaliatAzPardakht,
                            KootazhDate = invoice.KootazhDate,
                            KootazhId = invoice.KootazhId,
                            SumVaznKhales = invoice.SumVaznKhales,
                            SumArzeshArzi = invoice.SumArzeshArzi,
                            SumArzeshRiali = invoice.SumArzeshRiali,
                            Status = invoice.Status,
                            StatusName = invoice.statusInvoiceModel.StatusName,
                            TaxId = invoice.TaxId,
                            RefrenceId = invoice.RefrenceId,
                            UId = invoice.UId
                        }).ToList();
        }

        /// <summary>
        /// Same projection as GetAllForExportExcel, narrowed by the optional text and status
        /// filters before sorting by ID descending and materialising.
        /// </summary>
        public IEnumerable<InvoiceViewModel.ForExportExcel> GetFilteredForExportExcel(string filtertxt,int status)
        {
            // Kept as an IQueryable so the Where clauses added below are composed into one SQL
            // query instead of filtering in memory.
            var list = (from invoice in _db.Invoice
                        join customer in _db.Customer on invoice.CustomerCode equals customer.Code
                        select new InvoiceViewModel.ForExportExcel
                        {
                            ID = invoice.ID,
                            Radif = invoice.Radif,
                            CustomerCode = invoice.CustomerCode,
                            CustomerName = customer.CustomerName,
                            Code = invoice.Code,
                            Marja = invoice.Marja,
                            DateSodoorInvoice = invoice.DateSodoorInvoice,
                            DateIjadInvoice = invoice.DateIjadInvoice,
                            DateIjadInvoiceMiladi = invoice.DateIjadInvoiceMiladi,
                            DateSodoorInvoiceMiladi = invoice.DateSodoorInvoiceMiladi,
                            Kind = invoice.Kind,
                            KindName = invoice.kindInvoiceModel.KindName,
                            Olgoo = invoice.Olgoo,
                            OlgooName = invoice.olgooInvoiceModel.OlgooName,
                            Mozoo = invoice.Mozoo,
                            MozooName = invoice.mozooInvoiceModel.MozooName,
                            Tasvie = invoice.Tasvie,
                            TasvieName = invoice.kindTasvieInvoiceModel.KindTasvieName,
                            KindParvaz = invoice.KindParvaz,
                            ParvazName = invoice.kindParvazInvoiceModel.ParvazName,
                            Tax17 = invoice.Tax17,
                            SabtGharardadId = invoice.SabtGharardadId,
                            CodeParvaneGomroki = invoice.CodeParvaneGomroki,
                            ShomareGhabz = invoice.ShomareGhabz,
                            SumMabGhablTakhfif = invoice.SumMabGhablTakhfif,
                            SumTakhfif = invoice.SumTakhfif,
                            SumMabBaadTakhfif = invoice.SumMabBaadTakhfif,
                            SumMaliat = invoice.SumMaliat,
                            SumSaierMaliat = invoice.SumSaierMaliat,
                            SumInvoice = invoice.SumInvoice,
                            SumNaghd = invoice.SumNaghd,
                            SumNesie = invoice.SumNesie,
                            SumMaliatAzPardakht = invoice.SumMaliatAzPardakht,
                            KootazhDate = invoice.KootazhDate,
                            KootazhId = invoice.KootazhId,
                            SumVaznKhales = invoice.SumVaznKhales,
                            SumArzeshArzi = invoice.SumArzeshArzi,
                            SumArzeshRiali = invoice.SumArzeshRiali,
                            Status = invoice.Status,
                            StatusName = invoice.statusInvoiceModel.StatusName,
                            TaxId = invoice.TaxId,
                            RefrenceId = invoice.RefrenceId,
                            UId = invoice.UId
                        });

            // Whitespace-only text is treated as no filter here, whereas GetByFilterForList and
            // GetCountForList only skip null or empty text.
            if (!string.IsNullOrWhiteSpace(filtertxt))
            {
                // Code and Radif are converted to text and matched by substring, so a filter of
                // "12" matches Code 3120 as well as 12; TaxId and CustomerName are only tested
                // when they have a value.
                list = list.Where(x => x.Code.ToString().Contains(filtertxt) || x.Radif.ToString().Contains(filtertxt) || (!string.IsNullOrEmpty(x.TaxId) && x.TaxId.Contains(filtertxt)) || (!string.IsNullOrEmpty(x.CustomerName) && x.CustomerName.Contains(filtertxt)));
            }
            // -1 is the sentinel for all statuses; any other value, including ones no invoice has,
            // filters by equality.
            if (status != -1)
            {
                list = list.Where(x => x.Status == status);
            }

            return list.OrderByDescending(x => x.ID).ToList();

        }

        /// <summary>
        /// Substring search over Code, TaxId and the customer's name, reached through the Customer
        /// navigation property rather than an explicit join; returns full tracked InvoiceModel
        /// entities.
        /// </summary>
        public IEnumerable<InvoiceModel> GetByFilter(string filtertxt)
        {
            return _db.Invoice.Where(i => i.Code.ToString().Contains(filtertxt) || i.TaxId.Contains(filtertxt) || i.Customer.CustomerName.Contains(filtertxt)).ToList();
        }

        /// <summary>
        /// Matches ID as text as well as Code and TaxId, and does not look at the customer.
        /// </summary>
        public IEnumerable<InvoiceModel> GetByFilterForMarja(string filtertxt)
        {
            return _db.Invoice.Where(i => i.ID.ToString().Contains(filtertxt) || i.Code.ToString().Contains(filtertxt) || i.TaxId.Contains(filtertxt)).ToList();
        }


        /// <summary>
        /// Returns one page of the list view; with skip 20 and take 10 it yields the 21st to 30th
        /// invoices in descending ID order after filtering.
        /// </summary>
        public IEnumerable<InvoiceListViewModel> GetByFilterForList(string filtertxt, int skip = 0, int take = 10,int status=-1)
        {
            // Inner join on CustomerCode = Code, so invoices without a matching customer never
            // appear in the list or its count.
            var list = _db.Invoice.Join(_db.Customer, (i => i.CustomerCode), (c => c.Code), (i, c) => new InvoiceListViewModel()
            {
                ID = i.ID,
                Radif = i.Radif,
                Code = i.Code,
                Kind = i.Kind,
                CustomerName = c.CustomerName,
                CustomerChar = c.CharName,
                CustomerColor = c.BgColor,
                DateSodoor = i.DateSodoorInvoice,
                SumInvoice = i.SumInvoice,
                TaxId = i.TaxId,
                RefrenceId = i.RefrenceId,
                Mozoo = i.mozooInvoiceModel.MozooName,
                IdMozoo = i.Mozoo,
                Status = i.Status,
                StatusName = i.statusInvoiceModel.StatusName,
                StatusTaxSite = i.StatusTaxSite

            });

            // Filter text is applied only when non-empty; the predicate mirrors GetCountForList so
            // the page contents and the total count agree.
            if (!string.IsNullOrEmpty(filtertxt))
            {
                list = list.Where(i => i.Code.ToString().Contains(filtertxt) || i.Radif.ToString().Contains(filtertxt) || i.TaxId.Contains(filtertxt) || i.CustomerName.Contains(filtertxt));
            }
            if (status != -1)
            {
                list = list.Where(i=>i.Status == status);
            }
          
            // Ordering must precede Skip and Take, since Entity Framework requires a sorted query
            // before paging.
            return list.OrderByDescending(i => i.ID).Skip(skip).Take(take).ToList();
        }
        
        /// <summary>
        /// Counts the rows GetByFilterForList would return before paging, for computing the number
        /// of pages; the join and both filters must be kept identical to that method.
        /// </summary>
        public int GetCountForList(string filtertxt, int status)
        {
            // Projects only the columns the filters need, which is enough for a count.
            var list = _db.Invoice.Join(_db.Customer, (i => i.CustomerCode), (c => c.Code), (i, c) => new { i.Code, i.Radif, i.TaxId, i.Status, c.CustomerName });
            if (!string.IsNullOrEmpty(filtertxt))
                list = list.Where(i => i.Code.ToString().Contains(filtertxt) || i.Radif.ToString().Contains(filtertxt) || i.TaxId.Contains(filtertxt) || i.CustomerName.Contains(filtertxt));
            if (status != -1)
                list = list.Where(i => i.Status == status);
            return list.Count();
        }

        /// <summary>
        /// Unfiltered text version of GetByFilterForList with the same projection, status sentinel
        /// and paging.
        /// </summary>
        public IEnumerable<InvoiceListViewModel> GetAllForList(int skip = 0, int take = 10,int status=-1)
        {
            var list = _db.Invoice.Join(_db.Customer, (i => i.CustomerCode), (c => c.Code), (i, c) => new InvoiceListViewModel()
            {
                ID = i.ID,
                Radif = i.Radif,
                Code = i.Code,
                Kind = i.Kind,
                CustomerName = c.CustomerName,
                CustomerChar = c.CharName,
                CustomerColor = c.BgColor,
                DateSodoor = i.DateSodoorInvoice,
                SumInvoice = i.SumInvoice,
                TaxId = i.TaxId,
                RefrenceId = i.RefrenceId,
                Mozoo = i.mozooInvoiceModel.MozooName,
                IdMozoo = i.Mozoo,
                Status = i.Status,
                StatusName = i.statusInvoiceModel.StatusName,
                StatusTaxSite = i.StatusTaxSite
            });

            if (status != -1)
                list = list.Where(i => i.Status == status);
            return list.OrderByDescending(i => i.ID).Skip(skip).Take(take).ToList();
        }

        /// <summary>
        /// Suggests the next Radif: one more than the largest existing Radif, or, when there are no
        /// invoices, the stored start value as it is. For example, a largest Radif of 41 gives 42.
        /// </summary>
        public long GetMaxRadif()
        {
            // Casting to long? makes Max return null on an empty table instead of throwing.
            var radif = _db.Invoice.Max(c => (long?)c.Radif);
            if (radif!=null)
            {
                return radif.Value + 1;
            }
            else
            {
                // The start value is read through a separate UnitOfWork opened on
                // AppSetting.DbName, disposed when this block ends.
                using (var uw =new UnitOfWork(AppSetting.DbName))
                {
                    // Missing setting yields 0; a present value that is not a valid long makes
                    // long.Parse throw.
                    var r = uw.SettingRepository.GetByKey("invoice_radif_start");
                    if (r!=null)
                    {
                        return long.Parse(r.Value);
                    }
                    return 0;
                }
            }
        }

        /// <summary>
        /// True when any invoice already uses this Radif.
        /// </summary>
        public bool CheckRadif(int radif)
        {
            var exist = _db.Invoice.Any(c => c.Radif == radif);
            if (exist)
                return true;
            return false;
        }

        /// <summary>
        /// True when any invoice's Marja equals the given tax id, meaning that tax id is referenced
        /// by another invoice.
        /// </summary>
        public bool UseInMarja(string taxid)
        {
            var exist = _db.Invoice.Any(c => c.Marja == taxid);
            if (exist)
                return true;
            return false;
        }
        /// <summary>
        /// Dashboard-style counts; each runs its own COUNT query against the current database
        /// state.
        /// </summary>
        public int GetCount()
        {
            return _db.Invoice.Count();
        }
        /// <summary>
        /// Counts Status 2, the same value UpdateStatusToOk writes.
        /// </summary>
        public int GetCountAccept()
        {
            return _db.Invoice.Count(i => i.Status == 2);
        }
        public int GetCountReject()
        {
            return _db.Invoice.Count(i => i.Status == 1);
        }
        /// <summary>
        /// The next four counters filter on the Mozoo id values 1 to 4 respectively.
        /// </summary>
        public int GetCountForush()
        {
            return _db.Invoice.Count(i => i.Mozoo == 1);
        }
        public int GetCountEslah()
        {
            return _db.Invoice.Count(i => i.Mozoo == 2);
        }
        public int GetCountEbtal()
        {
            return _db.Invoice.Count(i => i.Mozoo == 3);
        }
        public int GetCountBargasht()
        {
            return _db.Invoice.Count(i => i.Mozoo == 4);
        }

        /// <summary>
        /// Only marks the entity Deleted, attaching it if it was not tracked; the row is removed on
        /// the next Save. Returns false if the context rejects the state change.
        /// </summary>
        public bool Delete(InvoiceModel inv)
        {
            try
            {
                _db.Entry(inv).State = System.Data.Entity.EntityState.Deleted;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false both when no invoice has the id and when marking it fails; like Delete, it
        /// needs Save afterwards.
        /// </summary>
        public bool DeleteById(int id)
        {
            try
            {
                var inv = GetById(id);
                if (inv != null)
                    return Delete(inv);
                return false;
            }
            catch
            {
                return false;
            }
        }

        public void Dispose()
        {
            _db.Dispose();
        }

        /// <summary>
        /// Loads every invoice row as tracked entities without joining customers.
        /// </summary>
        public IEnumerable<InvoiceModel> GetAll()
        {
            return _db.Invoice.ToList();
        }

        /// <summary>
        /// Find returns an already tracked entity without a query if one with this key is in the
        /// context, otherwise queries; null when absent.
        /// </summary>
        public InvoiceModel GetById(int id)
        {
            return _db.Invoice.Find(id);
        }
        /// <summary>
        /// Returns the first match or null; which row comes first is not defined when several share
        /// a TaxId.
        /// </summary>
        public InvoiceModel GetByTaxId(string taxid)
        {
            return _db.Invoice.FirstOrDefault(i => i.TaxId == taxid);
        }
        public InvoiceModel GetByRefrence(string refr)
        {
            return _db.Invoice.FirstOrDefault(i => i.RefrenceId == refr);
        }

        /// <summary>
        /// Compares only the first ten characters of both strings, so values differing after the
        /// tenth character count as the same day; both strings need at least ten characters.
        /// </summary>
        public List<InvoiceModel> GetByDateIjad(string date)
        {
            return _db.Invoice.Where(i => i.DateIjadInvoice.Substring(0, 10) == date.Substring(0, 10)).ToList();
        }

        /// <summary>
        /// Sets Status 2 on every invoice whose DateIjadInvoice matches by the same ten-character
        /// prefix rule as GetByDateIjad, then saves immediately, also flushing any other pending
        /// changes on the shared context.
        /// </summary>
        public void UpdateStatusToOk(string date)
        {
            var invoicelist = _db.Invoice.Where(i => i.DateIjadInvoice.Substring(0, 10) == date.Substring(0, 10)).ToList();
            invoicelist.ForEach(i=>i.Status = 2);
            _db.SaveChanges();
        }

        /// <summary>
        /// Sets the given status on all invoices with this RefrenceId and saves at once; no match
        /// means nothing changes besides other pending work being saved.
        /// </summary>
        public void UpdateStatusByReference(string reference, int status)
        {
            var invoicelist = _db.Invoice.Where(i => i.RefrenceId == reference).ToList();
            invoicelist.ForEach(i => i.Status = status);
            _db.SaveChanges();
        }

        /// <summary>
        /// Adds the entity to the context only; the insert and any generated ID appear after Save.
        /// </summary>
        public bool Insert(InvoiceModel inv)
        {
            try
            {
                _db.Invoice.Add(inv);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Commits every pending Insert, Update and Delete made through this repository's context
        /// in one SaveChanges call.
        /// </summary>
        public void Save()
        {
            _db.SaveChanges();
        }

        /// <summary>
        /// Attaches a possibly detached invoice as Modified so all its columns are written on the
        /// next Save.
        /// </summary>
        public bool Update(InvoiceModel inv)
        {
            try
            {
                // Searches only entities already tracked by the context, not the database.
                var local = _db.Set<InvoiceModel>()
                    .Local
                    .FirstOrDefault(c => c.ID == inv.ID);

                // A tracked copy with the same ID must be detached first, because attaching a
                // second instance with the same key makes Entity Framework throw.
                if (local != null)
                {
                    _db.Entry(local).State = System.Data.Entity.EntityState.Detached;
                }
                _db.Entry(inv).State = System.Data.Entity.EntityState.Modified;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same projection as the export methods for one invoice; First throws if no invoice has
        /// this id or its customer is missing from the join.
        /// </summary>
        public InvoiceViewModel.ForExportExcel GetForPrint(int id)
        {
            return (from invoice in _db.Invoice
                        join customer in _db.Customer on invoice.CustomerCode equals customer.Code
                        where invoice.ID==id
                        select new InvoiceViewModel.ForExportExcel
                        {
                            ID = invoice.ID,
                            Radif = invoice.Radif,
                            CustomerCode = invoice.CustomerCode,
                            CustomerName = customer.CustomerName,
                            Code = invoice.Code,
                            Marja = invoice.Marja,
                            DateSodoorInvoice = invoice.DateSodoorInvoice,
                            DateIjadInvoice = invoice.DateIjadInvoice,
                            DateIjadInvoiceMiladi = invoice.DateIjadInvoiceMiladi,
                            DateSodoorInvoiceMiladi = invoice.DateSodoorInvoiceMiladi,
                            Kind = invoice.Kind,
                            KindName = invoice.kindInvoiceModel.KindName,
                            Olgoo = invoice.Olgoo,
                            OlgooName = invoice.olgooInvoiceModel.OlgooName,
                            Mozoo = invoice.Mozoo,
                            MozooName = invoice.mozooInvoiceModel.MozooName,
                            Tasvie = invoice.Tasvie,
                            TasvieName = invoice.kindTasvieInvoiceModel.KindTasvieName,
                            KindParvaz = invoice.KindParvaz,
                            ParvazName = invoice.kindParvazInvoiceModel.ParvazName,
                            Tax17 = invoice.Tax17,
                            SabtGharardadId = invoice.SabtGharardadId,
                            CodeParvaneGomroki = invoice.CodeParvaneGomroki,
                            ShomareGhabz = invoice.ShomareGhabz,
                            SumMabGhablTakhfif = invoice.SumMabGhablTakhfif,
                            SumTakhfif = invoice.SumTakhfif,
                            SumMabBaadTakhfif = invoice.SumMabBaadTakhfif,
                            SumMaliat = invoice.SumMaliat,
                            SumSaierMaliat = invoice.SumSaierMaliat,
                            SumInvoice = invoice.SumInvoice,
                            SumNaghd = invoice.SumNaghd,
                            SumNesie = invoice.SumNesie,
                            SumMaliatAzPardakht = invoice.SumMaliatAzPardakht,
                            KootazhDate = invoice.KootazhDate,
                            KootazhId = invoice.KootazhId,
                            SumVaznKhales = invoice.SumVaznKhales,
                            SumArzeshArzi = invoice.SumArzeshArzi,
                            SumArzeshRiali = invoice.SumArzeshRiali,
                            Status = invoice.Status,
                            StatusName = invoice.statusInvoiceModel.StatusName,
                            TaxId = invoice.TaxId,
                            RefrenceId = invoice.RefrenceId,
                            UId = invoice.UId
                        }).First();
        }

    }
}
