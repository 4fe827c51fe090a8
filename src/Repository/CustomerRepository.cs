/*
 * Reads and writes customer rows through the Entity Framework context in _db, and adds lookups for
 * code allocation, uniqueness checks and invoice references. The query methods project customers
 * into invoice, list and export shapes, taking KindName and StatusName from related rows through
 * navigation properties. Insert, Update and Delete only set tracking state and take effect on
 * Save. When they fail, they show a modal error dialog containing the exception message and then
 * return false. This means the data layer opens UI windows itself.
 */
using SymeNia.Models;
using SymeNia.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using SymeNia.MainPages;

namespace SymeNia.Repository
{
    public class CustomerRepository : IDisposable
    {
        /// <summary>
        /// The caller supplies this context, and Dispose disposes it.
        /// </summary>
        readonly DbContextEf _db;
        public CustomerRepository(DbContextEf db)
        {
            _db = db;
        }

        public int GetCount()
        {
            return _db.Customer.Count();
        }

        /// <summary>
        /// Returns only customers with Status 1, and only the four fields the invoice shape
        /// carries. ID is not included.
        /// </summary>
        public IEnumerable<CustomerViewModel.ForInvice> GetForInvoice()
        {
            return _db.Customer.Where(c => c.Status == 1).Select(c => new CustomerViewModel.ForInvice
            {
                CustomerName = c.CustomerName,
                Code = c.Code,
                Tell = c.Tell,
                Address = c.Address
            }).ToList();
        }

        /// <summary>
        /// Returns a page of customers sorted by ID descending, and a status of -1 turns the status
        /// filter off.
        /// </summary>
        public IEnumerable<CustomerViewModel.ForList> GetAllForList(int skip , int take , int status)
        {
            return _db.Customer.Where(c => status == -1 || c.Status == status).OrderByDescending(c => c.ID).Skip(skip).Take(take).Select(c => new CustomerViewModel.ForList
            {
                ID = c.ID,
                BgColor = c.BgColor,
                CharName = c.CharName,
                CustomerName = c.CustomerName,
                Code = c.Code,
                CodeEghtesadi = c.CodeEghtesadi,
                CodePosti = c.CodePosti,
                Kind = c.Kind,
                KindName = c.kindCustomerModel.KindName,
                NationalCode = c.NationalCode,
                Tell = c.Tell,
                Status = c.Status,
                StatusName = c.statusModel.StatusName
            }).ToList();
        }

        /// <summary>
        /// Matches filtertxt against CustomerName and CodeEghtesadi, and against ID and Code
        /// converted to text. A filter of "12" therefore finds ID 112 or Code 1203. Rows are sorted
        /// newest ID first before Skip/Take.
        /// </summary>
        public IEnumerable<CustomerViewModel.ForList> GetByFilter(string filtertxt, int skip , int take , int status)
        {
            return _db.Customer.Where(c => (c.CustomerName.Contains(filtertxt) || c.ID.ToString().Contains(filtertxt) || c.CodeEghtesadi.Contains(filtertxt) || c.Code.ToString().Contains(filtertxt)) && (status == -1 || c.Status == status)).OrderByDescending(c => c.ID).Skip(skip).Take(take).Select(c => new CustomerViewModel.ForList
            {
                ID = c.ID,
                BgColor = c.BgColor,
                CharName = c.CharName,
                CustomerName = c.CustomerName,
                Code = c.Code,
                CodeEghtesadi = c.CodeEghtesadi,
                CodePosti = c.CodePosti,
                Kind = c.Kind,
                KindName = c.kindCustomerModel.KindName,
                NationalCode = c.NationalCode,
                Tell = c.Tell,
                Status = c.Status,
                StatusName = c.statusModel.StatusName
            }).ToList();
        }

        /// <summary>
        /// Counts rows with the same tests as GetByFilter. An empty filtertxt skips the text test,
        /// so every row that passes the status test is counted.
        /// </summary>
        public int GetCountForList(string filtertxt, int status)
        {
            return _db.Customer.Count(c => (filtertxt == "" || c.CustomerName.Contains(filtertxt) || c.ID.ToString().Contains(filtertxt) || c.CodeEghtesadi.Contains(filtertxt) || c.Code.ToString().Contains(filtertxt)) && (status == -1 || c.Status == status));
        }

        /// <summary>
        /// Loads every customer in the export shape, with no paging.
        /// </summary>
        public IEnumerable<CustomerViewModel.ForExportExcel> GetAllForExportExcel()
        {
            return _db.Customer.Select(c => new CustomerViewModel.ForExportExcel
            {
                ID = c.ID,
                Code = c.Code,
                CustomerName = c.CustomerName,
                Kind = c.Kind,
                KindName = c.kindCustomerModel.KindName,
                NationalCode = c.NationalCode,
                CodeEghtesadi = c.CodeEghtesadi,
                CodePosti = c.CodePosti,
                Tell = c.Tell,
                Address = c.Address,
                CodeShobe = c.CodeShobe,
                PassportId = c.PassportId,
                Status = c.Status,
                StatusName = c.statusModel.StatusName
            }).ToList();
        }

        /// <summary>
        /// Looks up by Code rather than ID, and returns null when no customer has that code.
        /// </summary>
        public CustomerViewModel.ForExportExcel GetForPrint(long code)
        {
            return _db.Customer.Where(c => c.Code == code).Select(c => new CustomerViewModel.ForExportExcel
            {
                ID = c.ID,
                Code = c.Code,
                CustomerName = c.CustomerName,
                Kind = c.Kind,
                KindName = c.kindCustomerModel.KindName,
                NationalCode = c.NationalCode,
                CodeEghtesadi = c.CodeEghtesadi,
                CodePosti = c.CodePosti,
                Tell = c.Tell,
                Address = c.Address,
                CodeShobe = c.CodeShobe,
                PassportId = c.PassportId,
                Status = c.Status,
                StatusName = c.statusModel.StatusName
            }).FirstOrDefault();
        }

        /// <summary>
        /// Returns the highest Code plus one. The cast to long? makes Max return null on an empty
        /// table, which becomes 0, so the first customer gets code 1. With a highest code of 57,
        /// the result is 58.
        /// </summary>
        public long GetMaxCode()
        {
            long code = _db.Customer.Max(c => (long?)c.Code) ?? 0;
            return code + 1;
        }
        /// <summary>
        /// True when any customer already has this Code.
        /// </summary>
        public bool CheckCode(long code)
        {
            return _db.Customer.Any(c => c.Code == code);
        }
        /// <summary>
        /// True when any customer already has this exact NationalCode string.
        /// </summary>
        public bool CheckNationalCode(string nationalcode)
        {
            return _db.Customer.Any(c => c.NationalCode == nationalcode);
        }
        /// <summary>
        /// Queries the Invoice set, not Customer, and returns true when any invoice's CustomerCode
        /// equals code.
        /// </summary>
        public bool CheckUseInInvoice(long code)
        {
            return _db.Invoice.Any(i => i.CustomerCode == code);
        }

        #region Interface

        /// <summary>
        /// Only marks the entity Deleted, and the row is removed by the next Save.
        /// </summary>
        public bool Delete(CustomerModel cus)
        {
            try
            {
                _db.Entry(cus).State = System.Data.Entity.EntityState.Deleted;
                return true;
            }
            catch (Exception w)
            {
                // ShowDialog blocks until the user closes the message, and only then is false
                // returned.
                new winMessageDialog(false, "خطا", "عملیات با خطا مواجه شد" + Environment.NewLine + w.Message, "error").ShowDialog();
                return false;
            }
        }

        /// <summary>
        /// An unknown id makes Find return null, which gives false without showing a dialog.
        /// </summary>
        public bool DeleteById(long id)
        {
            try
            {
                CustomerModel cus = GetById(id);
                if (cus == null)
                    return false;
                return Delete(cus);
            }
            catch (Exception w)
            {
                new winMessageDialog(false, "خطا", "عملیات با خطا مواجه شد" + Environment.NewLine + w.Message, "error").ShowDialog();
                return false;
            }
        }

        /// <summary>
        /// Disposes the shared context, so it cannot be used afterwards.
        /// </summary>
        public void Dispose()
        {
            _db.Dispose();
        }

        /// <summary>
        /// Active means Status equal to 1.
        /// </summary>
        public IEnumerable<CustomerModel> GetActiveAll()
        {
            return _db.Customer.Where(c => c.Status == 1).ToList();
        }

        public IEnumerable<CustomerModel> GetAll()
        {
            return _db.Customer.ToList();
        }
        /// <summary>
        /// Uses the same Status equal to 1 test as GetActiveAll.
        /// </summary>
        public IEnumerable<CustomerModel> GetAllActive()
        {
            return _db.Customer.Where(c => c.Status == 1).ToList();
        }

        /// <summary>
        /// Find looks up by primary key and returns an instance the context already tracks before
        /// it queries the database.
        /// </summary>
        public CustomerModel GetById(long id)
        {
            return _db.Customer.Find(id);
        }

        /// <summary>
        /// Returns the first customer with this Code, or null.
        /// </summary>
        public CustomerModel GetByCode(long code)
        {
            return _db.Customer.FirstOrDefault(c => c.Code == code);
        }

        /// <summary>
        /// Queues the entity for insertion, and it is written on Save.
        /// </summary>
        public bool Insert(CustomerModel cus)
        {
            try
            {
                _db.Customer.Add(cus);
                return true;
            }
            catch (Exception w)
            {
                new winMessageDialog(false, "خطا", "عملیات با خطا مواجه شد" + Environment.NewLine + w.Message, "error").ShowDialog();
                return false;
            }
        }

        /// <summary>
        /// Commits all pending changes. Errors are not caught here, so a failed save reaches the
        /// caller without a dialog.
        /// </summary>
        public void Save()
        {
            _db.SaveChanges();
        }

        public bool Update(CustomerModel cus)
        {
            try
            {
                // Any tracked instance with the same ID is detached first, because attaching cus
                // while another instance with its key is tracked would throw. Marking cus Modified
                // then writes all its properties on Save.
                var local = _db.Set<CustomerModel>().Local.FirstOrDefault(c => c.ID == cus.ID);
                if (local != null)
                {
                    _db.Entry(local).State = System.Data.Entity.EntityState.Detached;
                }
                _db.Entry(cus).State = System.Data.Entity.EntityState.Modified;
                return true;
            }
            catch (Exception w)
            {
                new winMessageDialog(false, "خطا", "عملیات با خطا مواجه شد" + Environment.NewLine + w.Message, "error").ShowDialog();
                return false;
            }
        }

        #endregion
    }
}
