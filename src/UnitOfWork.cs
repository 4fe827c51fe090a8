/*
 * Gives callers one entry point to the repositories over a single database. The constructor opens
 * one DbContextEf for the given database name. Each repository property builds its repository
 * around that same context on first read, caches it and returns the cached object from then on, so
 * every repository taken from one unit works on one context. Dispose releases that context, so a
 * unit suits one piece of work inside a using block, as in the login window.
 */
using SymeNia.Repository;

namespace SymeNia
{
    public class UnitOfWork : System.IDisposable
    {
        /// <summary>
        /// Set only by the constructor and shared by every repository this unit creates; Dispose is
        /// the one place it is released.
        /// </summary>
        private DbContextEf _db;

        private KalaRepository _kalaRepository;

        private CompanyRepository _companyRepository;

        private CustomerRepository _customerRepository;

        private UserRepository _userRepository;

        private VahedRepository _vahedRepository;

        private KindKalaRepository _kindKalaRepository;

        private StatusRepository _statusRepository;

        private KindCustomerRepository _kindCustomerRepository;

        private KindInvoiceRepository _kindInvoiceRepository;

        private OlgooInvoiceRepository _OlgooInvoiceRepository;

        private MozooInvoiceRepository _mozooInvoiceRepository;

        private KindTasvieInvoiceRepository _kindTasvieInvoiceRepository;

        private KindParvazInvoiceRepository _kindParvazInvoiceRepository;

        private KindPardakhtRepository _kindPardakhtRepository;

        private InvoiceRepository _invoiceRepository;

        private InvoiceDetailRepository _invoiceDetailRepository;

        private InvoicePayRepository _invoicePayRepository;

        private StatusInvoiceRepository _statusInvoiceRepository;

        private ApplicationSettingRepository _applicationSettingRepository;

        private SettingRepository _settingRepository;


        /// <summary>
        /// No repository is built here, so a unit only ever creates the repositories its callers
        /// actually read.
        /// </summary>
        public UnitOfWork(string dbName)
        {
            // Whatever the DbContextEf constructor throws for dbName propagates from here, so the
            // caller is left with no unit to dispose.
            _db = new DbContextEf(dbName);
        }

        /// <summary>
        /// The first read creates KalaRepository over _db and stores it, and later reads return
        /// that same object, so any state the repository keeps lives as long as the unit. Every
        /// repository property below uses the same null-check-then-create pattern.
        /// </summary>
        public KalaRepository KalaRepository
        {
            get
            {
                if (_kalaRepository == null)
                {
                    _kalaRepository = new KalaRepository(_db);
                }
                return _kalaRepository;
            }
        }


        public CompanyRepository CompanyRepository
        {
            get
            {
                if (_companyRepository == null)
                {
                    _companyRepository = new CompanyRepository(_db);
                }
                return _companyRepository;
            }
        }
        public CustomerRepository CustomerRepository
        {
            get
            {
                if (_customerRepository == null)
                {
                    _customerRepository = new CustomerRepository(_db);
                }
                return _customerRepository;
            }
        }

        /// <summary>
        /// windowLogin reads this through a unit opened on "Maindb" to check the typed password.
        /// </summary>
        public UserRepository UserRepository
        {
            get
            {
                if (_userRepository == null)
                {
                    _userRepository = new UserRepository(_db);
                }
                return _userRepository;
            }
        }

        public VahedRepository VahedRepository
        {
            get
            {
                if (_vahedRepository == null)
                {
                    _vahedRepository = new VahedRepository(_db);
                }
                return _vahedRepository;
            }
        }

        /// <summary>
        /// Like the other repositories here, this one is built from the shared context alone and
        /// needs no other setup from the unit.
        /// </summary>
        public KindKalaRepository KindKalaRepository
        {
            get
            {
                if (_kindKalaRepository == null)
                {
                    _kindKalaRepository = new KindKalaRepository(_db);
                }
                return _kindKalaRepository;
            }
        }

        public StatusRepository StatusRepository
        {
            get
            {
                if (_statusRepository == null)
                {
                    _statusRepository = new StatusRepository(_db);
                }
                return _statusRepository;
            }
        }

        public KindCustomerRepository KindCustomerRepository
        {
            get
            {
                if (_kindCustomerRepository == null)
                {
                    _kindCustomerRepository = new KindCustomerRepository(_db);
                }
                return _kindCustomerRepository;
            }
        }
        public KindInvoiceRepository KindInvoiceRepository
        {
            get
            {
                if (_kindInvoiceRepository == null)
                {
                    _kindInvoiceRepository = new KindInvoiceRepository(_db);
                }
                return _kindInvoiceRepository;
            }
        }

        /// <summary>
        /// The cache field behind this property is spelled _OlgooInvoiceRepository, with a capital
        /// O, unlike the other fields.
        /// </summary>
        public OlgooInvoiceRepository OlgooInvoiceRepository
        {
            get
            {
                if (_OlgooInvoiceRepository == null)
                {
                    _OlgooInvoiceRepository = new OlgooInvoiceRepository(_db);
                }
                return _OlgooInvoiceRepository;
            }
        }
        public MozooInvoiceRepository MozooInvoiceRepository
        {
            get
            {
                if (_mozooInvoiceRepository == null)
                {
                    _mozooInvoiceRepository = new MozooInvoiceRepository(_db);
                }
                return _mozooInvoiceRepository;
            }
        }

        public KindTasvieInvoiceRepository KindTasvieInvoiceRepository
        {
            get
            {
                if (_kindTasvieInvoiceRepository == null)
                {
                    _kindTasvieInvoiceRepository = new KindTasvieInvoiceRepository(_db);
                }
                return _kindTasvieInvoiceRepository;
            }
        }

        /// <summary>
        /// Repositories are handed out as concrete classes, not interfaces, so callers depend on
        /// each repository class directly.
        /// </summary>
        public KindParvazInvoiceRepository KindParvazInvoiceRepository
        {
            get
            {
                if (_kindParvazInvoiceRepository == null)
                {
                    _kindParvazInvoiceRepository = new KindParvazInvoiceRepository(_db);
                }
                return _kindParvazInvoiceRepository;
            }
        }

        public KindPardakhtRepository KindPardakhtRepository
        {
            get
            {
                if (_kindPardakhtRepository == null)
                {
                    _kindPardakhtRepository = new KindPardakhtRepository(_db);
                }
                return _kindPardakhtRepository;
            }
        }
        /// <summary>
        /// InvoiceRepository, InvoiceDetailRepository and InvoicePayRepository are separate
        /// objects, but they share _db, so work done through them in one unit goes through the same
        /// context instance.
        /// </summary>
        public InvoiceRepository InvoiceRepository
        {
            get
            {
                if (_invoiceRepository == null)
                {
                    _invoiceRepository = new InvoiceRepository(_db);
                }
                return _invoiceRepository;
            }
        }
        public InvoiceDetailRepository InvoiceDetailRepository
        {
            get
            {
                if (_invoiceDetailRepository == null)
                {
                    _invoiceDetailRepository = new InvoiceDetailRepository(_db);
                }
                return _invoiceDetailRepository;
            }
        }
        
        public InvoicePayRepository InvoicePayRepository
        {
            get
            {
                if (_invoicePayRepository == null)
                {
                    _invoicePayRepository = new InvoicePayRepository(_db);
                }
                return _invoicePayRepository;
            }
        }
        public StatusInvoiceRepository StatusInvoiceRepository
        {
            get
            {
                if (_statusInvoiceRepository == null)
                {
                    _statusInvoiceRepository = new StatusInvoiceRepository(_db);
                }
                return _statusInvoiceRepository;
            }
        }

        /// <summary>
        /// ApplicationSettingRepository and SettingRepository are two distinct repositories, and
        /// reading one never creates the other.
        /// </summary>
        public ApplicationSettingRepository ApplicationSettingRepository
        {
            get
            {
                if (_applicationSettingRepository == null)
                {
                    _applicationSettingRepository = new ApplicationSettingRepository(_db);
                }
                return _applicationSettingRepository;
            }
        }

        /// <summary>
        /// Its first reader creates it, and the field is never reset for the life of the unit.
        /// </summary>
        public SettingRepository SettingRepository
        {
            get
            {
                if (_settingRepository == null)
                {
                    _settingRepository = new SettingRepository(_db);
                }
                return _settingRepository;
            }
        }

        /// <summary>
        /// Only the context is disposed and the cached repositories are not cleared, so a property
        /// read after Dispose returns a repository, cached or newly built, over the disposed
        /// context. Use the unit no further once it is disposed.
        /// </summary>
        public void Dispose()
        {
            _db.Dispose();
        }

    }
}
