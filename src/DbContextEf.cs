using SymeNia.Models;
using System;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.SQLite;
using System.Data.SQLite.EF6;
using System.IO;

namespace SymeNia
{
    public class SQLiteConfiguration : DbConfiguration
    {
        public SQLiteConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
        }
    }

    [DbConfigurationType(typeof(SQLiteConfiguration))]
    public class DbContextEf : DbContext
    {
        static DbContextEf()
        {
            Database.SetInitializer<DbContextEf>(null);
        }

        public DbContextEf(string dbName)
            : base(new SQLiteConnection("Data Source=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Databases\\" + dbName + ".sqlite3")), true)
        {
        }

        public DbSet<KalaModel> Kala { get; set; }
        public DbSet<CompanyModel> Company { get; set; }
        public DbSet<CustomerModel> Customer { get; set; }
        public DbSet<UserModel> User { get; set; }
        public DbSet<VahedModel> Vahed { get; set; }
        public DbSet<KindKalaModel> KindKala { get; set; }
        public DbSet<StatusModel> Status { get; set; }
        public DbSet<KindCustomerModel> KindCustomer { get; set; }
        public DbSet<KindInvoiceModel> KindInvoice { get; set; }
        public DbSet<OlgooInvoiceModel> OlgooInvoice { get; set; }
        public DbSet<MozooInvoiceModel> MozooInvoice { get; set; }
        public DbSet<KindTasvieInvoiceModel> KindTasvieInvoice { get; set; }
        public DbSet<KindParvazInvoiceModel> KindParvazInvoice { get; set; }
        public DbSet<KindPardakhtModel> KindPardakht { get; set; }
        public DbSet<InvoiceModel> Invoice { get; set; }
        public DbSet<InvoiceDetailModel> InvoiceDetail { get; set; }
        public DbSet<InvoicePayModel> InvoicePay { get; set; }
        public DbSet<StatusInvoiceModel> StatusInvoice { get; set; }
        public DbSet<ApplicationSettingModel> ApplicationSetting { get; set; }
        public DbSet<SettingModel> Setting { get; set; }
    }
}
