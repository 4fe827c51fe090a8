using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace SymeNia
{
    /// <summary>
    /// Creates or upgrades the SQLite files under the Databases folder next to the executable.
    /// Maindb holds users, application settings and the company list. Each company has its own file
    /// named after Company.DbName. Construction does all the file and schema work. It throws if any
    /// statement fails.
    /// </summary>
    public class FirstInitDatabase
    {
        /// <summary>
        /// Points at whichever database the constructor last created. It is assigned only when
        /// Maindb or Default is created, so OpenConnection and CloseConnection need one of those
        /// branches to have run first.
        /// </summary>
        public SQLiteConnection myConnection;
        public FirstInitDatabase()
        {
            // Paths are built from the application base directory, not the current working
            // directory, so they stay the same however the process is started.
            var programpath = AppDomain.CurrentDomain.BaseDirectory;
            string maindbPath = System.IO.Path.Combine(programpath, "Databases\\Maindb.sqlite3");
            string defaultdbPath = System.IO.Path.Combine(programpath, "Databases\\Default.sqlite3");

            // Maindb is handled first because UpdateCompanyDb reads the Company table from it. Its
            // company list also includes the "Default" entry seeded by InitFirstMain.
            if (!File.Exists(maindbPath))
            {
                // Once this file exists, later runs take the UpdateMainDb branch even if
                // InitFirstMain failed partway. They never retry the full initialisation.
                SQLiteConnection.CreateFile(maindbPath);
                myConnection = new SQLiteConnection("Data Source=" + maindbPath);
                OpenConnection();
                InitFirstMain();
                CloseConnection();
            }
            else 
            {
                UpdateMainDb();
            }

            // If Default.sqlite3 is created in this run, UpdateCompanyDb is skipped for every
            // company file until the next start.
            if (!File.Exists(defaultdbPath))
            {
                SQLiteConnection.CreateFile(defaultdbPath);
                myConnection = new SQLiteConnection("Data Source=" + defaultdbPath);
                OpenConnection();
                InitFirstDefault();
                CloseConnection();
            }
            else
                UpdateCompanyDb();
        }

        /// <summary>
        /// Opening is skipped when the connection is already open, so calling this twice has no
        /// effect.
        /// </summary>
        public void OpenConnection()
        {
            if (myConnection.State != ConnectionState.Open)
            {
                myConnection.Open();
            }
        }

        /// <summary>
        /// Any state other than Closed is closed, so calling this on an already closed connection
        /// has no effect.
        /// </summary>
        public void CloseConnection()
        {
            if (myConnection.State != System.Data.ConnectionState.Closed)
            {
                myConnection.Close();
            }
        }

        /// <summary>
        /// Returns the DbName of every Company row in Maindb, in the order SQLite returns them.
        /// Each name becomes the file name of one company database. For example, "Default" maps to
        /// Databases\Default.sqlite3.
        /// </summary>
        public static List<string> GetDbNames()
        {
            var programpath = AppDomain.CurrentDomain.BaseDirectory;
            string maindbPath = System.IO.Path.Combine(programpath, "Databases\\Maindb.sqlite3");
            var result = new List<string>();
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + maindbPath))
            {
                // A new connection is opened here rather than using myConnection, so this static
                // method works without an instance.
                conn.Open();
                using (var command = conn.CreateCommand())
                {
                    command.CommandText = "SELECT DbName FROM Company";
                    command.CommandType = CommandType.Text;
                    var reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        result.Add(Convert.ToString(reader["DbName"]));
                    }
                }
                conn.Close();
            }
            return result;
        }

        /// <summary>
        /// Brings every company database listed in Maindb up to the current schema and seed rows.
        /// Every step is guarded by IF NOT EXISTS, NOT EXISTS or a column check, so it can run on
        /// every start without duplicating rows or columns. Each listed file must already contain
        /// the StatusInvoice, Invoice and InvoiceDetail tables. Otherwise the first statement that
        /// uses a missing table throws and the remaining companies are not processed.
        /// </summary>
        public void UpdateCompanyDb()
        {
            var companiesDbList = GetDbNames();
            var programpath = AppDomain.CurrentDomain.BaseDirectory;
            foreach (var item in companiesDbList)
            {
                // The path is built the same way as in the constructor, so the "Default" company
                // resolves to the same Default.sqlite3 file.
                string itemDbPath = System.IO.Path.Combine(programpath, "Databases\\" + item + ".sqlite3");
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + itemDbPath))
                {
                    conn.Open();
                    using (var command = conn.CreateCommand())
                    {
                        // Adds status 3 only when no row with ID 3 exists. An existing row 3 keeps
                        // its current StatusName.
                        command.CommandText = "INSERT INTO StatusInvoice (ID,StatusName) SELECT @ID,@StatusName WHERE NOT EXISTS (SELECT 1 FROM StatusInvoice WHERE ID = 3) ";
                        command.Parameters.AddWithValue("@ID", 3);
                        command.Parameters.AddWithValue("@StatusName", "ارسال نشده");
                        command.ExecuteNonQuery();

                        // The Setting table is created here before rows are inserted into it. The
                        // company file may not have it yet.
                        command.CommandText = " CREATE TABLE IF NOT EXISTS Setting (ID INTEGER NOT NULL,Key TEXT,Value TEXT,PRIMARY KEY(\"ID\")); ";
                        command.ExecuteNonQuery();
                        // Each setting row is added only if its ID is absent. Values already
                        // stored under IDs 1 to 3 are never overwritten.
                        command.CommandText = "INSERT INTO Setting (ID,Key,Value) SELECT 1,'invoice_radif_start','1' WHERE NOT EXISTS (SELECT 1 FROM Setting WHERE ID = 1) ";
                        command.ExecuteNonQuery();
                        command.CommandText = "INSERT INTO Setting (ID,Key,Value) SELECT 2,'invoice_Kind','2' WHERE NOT EXISTS (SELECT 1 FROM Setting WHERE ID = 2) ";
                        command.ExecuteNonQuery();
                        command.CommandText = "INSERT INTO Setting (ID,Key,Value) SELECT 3,'invoice_Olgoo','3' WHERE NOT EXISTS (SELECT 1 FROM Setting WHERE ID = 3) ";
                        command.ExecuteNonQuery();

                        command.CommandText = "PRAGMA table_info(Invoice)";
                        var invoiceReader = command.ExecuteReader();
                        bool hasSabtGharardadId = false;
                        bool hasStatusTaxSite = false;
                        // The loop does not stop early because two different columns are being
                        // looked for.
                        while (invoiceReader.Read())
                        {
                            string columnName = invoiceReader.GetString(1);
                            if (columnName.Equals("SabtGharardadId", StringComparison.OrdinalIgnoreCase))
                            {
                                hasSabtGharardadId = true;
                            }
                            if (columnName.Equals("StatusTaxSite", StringComparison.OrdinalIgnoreCase))
                            {
                                hasStatusTaxSite = true;
                            }
                        }
                        // The reader is closed before the same command object is reused for ALTER
                        // TABLE.
                        invoiceReader.Close();
                        if (!hasSabtGharardadId)
                        {
                            // These two columns also appear in the Invoice definition in
                            // InitFirstDefault. New and upgraded files end up with the same
                            // columns, so both places have to change together.
                            command.CommandText = "ALTER TABLE Invoice ADD COLUMN SabtGharardadId TEXT";
                            command.ExecuteNonQuery();
                        }
                        if (!hasStatusTaxSite)
                        {
                            command.CommandText = "ALTER TABLE Invoice ADD COLUMN StatusTaxSite TEXT";
                            command.ExecuteNonQuery();
                        }

                        command.CommandText = "PRAGMA table_info(InvoiceDetail)";
                        var detailReader = command.ExecuteReader();
                        bool hasDiffBuySellArz = false;
                        while (detailReader.Read())
                        {
                            if (detailReader.GetString(1).Equals("DiffBuySellArz", StringComparison.OrdinalIgnoreCase))
                            {
                                hasDiffBuySellArz = true;
                                // Only one column is looked for, so the scan stops at the first
                                // match.
                                break;
                            }
                        }
                        detailReader.Close();
                        if (!hasDiffBuySellArz)
                        {
                            // This column is also part of the InvoiceDetail definition in
                            // InitFirstDefault. Keep the two definitions matching.
                            command.CommandText = "ALTER TABLE InvoiceDetail ADD COLUMN DiffBuySellArz REAL";
                            command.ExecuteNonQuery();
                            // ALTER TABLE leaves the new column NULL on existing rows. This sets
                            // those rows to 0, because ifnull(x,0) = 0 matches both NULL and 0. It
                            // runs only in the same pass that adds the column.
                            command.CommandText = "Update InvoiceDetail SET DiffBuySellArz = 0 WHERE ifnull(DiffBuySellArz,0) = 0";
                            command.ExecuteNonQuery();
                        }
                    }
                    conn.Close();
                }
            }            
        }

        /// <summary>
        /// Makes sure Maindb has the ApplicationSetting row with ID 7 and key StoreState, the same
        /// row InitFirstMain seeds. The guard checks only the ID. An existing row 7 is left as it
        /// is, whatever its Key or Value.
        /// </summary>
        public void UpdateMainDb()
        {
            var programpath = AppDomain.CurrentDomain.BaseDirectory;
            string maindbPath = System.IO.Path.Combine(programpath, "Databases\\Maindb.sqlite3");
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + maindbPath))
            {
                conn.Open();
                using (var command = conn.CreateCommand())
                {
                    command.CommandText = "INSERT INTO ApplicationSetting (ID,Key,Value) SELECT @ID,@Key,@Value WHERE NOT EXISTS (SELECT 1 FROM ApplicationSetting WHERE ID = 7) ";
                    command.Parameters.AddWithValue("@ID", 7);
                    command.Parameters.AddWithValue("@Key", "StoreState");
                    command.Parameters.AddWithValue("@Value", "afs1asd2v40xsl2hjgbd");
                    command.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Builds the Maindb schema and seeds it with the default company, the admin user, the two
        /// Status rows and application settings 1 to 7. The caller must open myConnection on the
        /// new Maindb first.
        /// </summary>
        public void InitFirstMain()
        {
            // Several statements are sent in one command text and run by a single ExecuteNonQuery.
            // The parameters below belong only to the final INSERT INTO Company.
            string ssql = @"CREATE TABLE IF NOT EXISTS User (ID INTEGER NOT NULL, UserName TEXT NOT NULL, Password TEXT NOT NULL,PRIMARY KEY(""ID"" AUTOINCREMENT)); " +

                        @" CREATE TABLE IF NOT EXISTS Status (
                        ID INTEGER NOT NULL,
                        StatusName TEXT,PRIMARY KEY(""ID"")); " +

                        @" CREATE TABLE IF NOT EXISTS ApplicationSetting (
                        ID INTEGER NOT NULL,
                        Key TEXT,
                        Value TEXT,PRIMARY KEY(""ID"")); " +

                        @"CREATE TABLE IF NOT EXISTS Company (
                    ID INTEGER NOT NULL,
                    CompanyName TEXT,
                    CharName TEXT,
                    BgColor TEXT,
                    CodeEghtesadi TEXT,
                    IdTax TEXT,
                    PvKey TEXT,
                    PubKey TEXT,
                    PubKeyOrg TEXT,
                    PostalCode TEXT,
                    Address TEXT,
                    Tell TEXT,
                    CodeShobe TEXT,
                    SabtGharardadId TEXT,
                    CodeGomrokEzhar TEXT,
                    DbName TEXT,
                    Status INTEGER,FOREIGN KEY(Status) REFERENCES Status(ID),PRIMARY KEY(""ID"" AUTOINCREMENT)); "+

                    @" INSERT INTO Company (CompanyName,CharName,Status,BgColor,DbName) VALUES (@CompanyName,@CharName,@Status,@BgColor,@DbName)";
             

            // The Company row refers to Status 1 before any Status rows exist. This works only
            // because the connection string does not turn on foreign key enforcement, which SQLite
            // leaves off by default.
            SQLiteCommand cmddefault = new SQLiteCommand(ssql, myConnection);
            cmddefault.Parameters.AddWithValue("@CompanyName", "شرکت پیشفرض");
            cmddefault.Parameters.AddWithValue("@CharName", "ش");
            cmddefault.Parameters.AddWithValue("@Status", 1);
            cmddefault.Parameters.AddWithValue("@BgColor", "LightSeaGreen");
            // DbName "Default" is what ties this company to the Default.sqlite3 file that the
            // constructor creates next.
            cmddefault.Parameters.AddWithValue("@DbName", "Default");
            try
            {
                // Company.ID is AUTOINCREMENT, so in a fresh file this first company gets ID 1.
                cmddefault.ExecuteNonQuery();

                SQLiteCommand newUserAdmin = new SQLiteCommand(@" INSERT INTO User (UserName,Password)" +
                    @" VALUES (@UserName,@Password) ", myConnection);
                newUserAdmin.Parameters.AddWithValue("@UserName", "مدیر سیستم");
                // The stored password is whatever Utilities.HashPassword returns for the argument,
                // not the argument itself.
                newUserAdmin.Parameters.AddWithValue("@Password", Utilities.HashPassword("8"));
                newUserAdmin.ExecuteNonQuery();

                List<Status> Statuss = new List<Status>();
                // IDs are passed as strings. The INTEGER column's type affinity stores text that
                // looks like an integer, such as "1", as the integer 1.
                Statuss.Add(new Status { ID = "1",StatusName = "فعال" });
                Statuss.Add(new Status { ID = "0", StatusName = "غیرفعال" });
                foreach (var itemLib in Statuss)
                {
                    SQLiteCommand libprop = new SQLiteCommand(@" INSERT INTO Status (ID,StatusName)" +
                        @" VALUES (@ID,@StatusName) ", myConnection);
                    libprop.Parameters.AddWithValue("@ID",itemLib.ID);
                    libprop.Parameters.AddWithValue("@StatusName", itemLib.StatusName);
                    libprop.ExecuteNonQuery();
                }

                // The IDs are fixed because other code looks rows up by ID. UpdateMainDb, for
                // example, checks ID 7 for StoreState. Keep each ID paired with the same Key.
                List<ApplicationSetting> libasetting = new List<ApplicationSetting>()
                {
                    new ApplicationSetting{ID = "1",Key = "maximize_mainwindow",VAlue="true"},
                    new ApplicationSetting{ID = "2",Key = "tax_baseurl",VAlue="https://tp.tax.gov.ir/req/api/"},
                    new ApplicationSetting{ID = "3",Key = "tax_apiversion",VAlue="v1"},
                    new ApplicationSetting{ID = "4",Key = "tax_clienttype",VAlue="self_tsp"},
                    new ApplicationSetting{ID = "5",Key = "application_run",VAlue="2424"},
                    new ApplicationSetting{ID = "6",Key = "invoice_radif_start",VAlue="1"},
                    new ApplicationSetting{ID = "7",Key = "StoreState",VAlue="afs1asd2v40xsl2hjgbd"}
                };
                foreach (var libsetting in libasetting)
                {
                    SQLiteCommand setting_sqliteprop = new SQLiteCommand(@" INSERT INTO ApplicationSetting (ID,Key,Value)" +
                        @" VALUES (@ID,@Key,@Value) ", myConnection);
                    setting_sqliteprop.Parameters.AddWithValue("@ID", libsetting.ID);
                    setting_sqliteprop.Parameters.AddWithValue("@Key", libsetting.Key);
                    setting_sqliteprop.Parameters.AddWithValue("@Value", libsetting.VAlue);
                    setting_sqliteprop.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Builds the full company schema in the Default database and seeds every lookup table. The
        /// caller must open myConnection on the new file first. Only the schema step is inside try.
        /// A failure while seeding propagates with the connection still open.
        /// </summary>
        public void InitFirstDefault()
        {
            // Several links use Code rather than ID. Invoice.CustomerCode refers to Customer.Code,
            // InvoiceDetail.IDKala to Kala.Code and Invoice.Olgoo to OlgooInvoice.Code. Values
            // stored in those columns are codes, not row IDs.
            string ssql = @" CREATE TABLE IF NOT EXISTS Vahed (
                        ID INTEGER NOT NULL,
                        VahedName TEXT,PRIMARY KEY(""ID"")); " +

                        @" CREATE TABLE IF NOT EXISTS KindKala (
                        ID INTEGER NOT NULL,
                        KindName TEXT,PRIMARY KEY(""ID"")); " +

                        @" CREATE TABLE IF NOT EXISTS Status (
                        ID INTEGER NOT NULL,
                        StatusName TEXT,PRIMARY KEY(""ID"")); " +

                        @" CREATE TABLE IF NOT EXISTS Kala (
                            ID INTEGER NOT NULL,
                            Code INTEGER,
                            CharName TEXT,
                            BgColor TEXT,
                            TaxId TEXT,
                            KalaName TEXT,
                            Kind INTEGER,
                            Vahed INTEGER,
                            NerkhArzesh REAL,
                            NerkhVojooh REAL,
                            MozooVojooh TEXT,
                            MozooSaierMaliat TEXT,
                            NerkhSaierMaliat REAL,
                            Status INTEGER,
                            FOREIGN KEY (Vahed) REFERENCES Vahed(ID),
                            FOREIGN KEY (Kind) REFERENCES KindKala(ID),
                            FOREIGN KEY (Status) REFERENCES Status(ID),PRIMARY KEY(""ID""));" +

                        @" CREATE TABLE IF NOT EXISTS KindCustomer (
                        ID INTEGER NOT NULL,
                        KindName TEXT,PRIMARY KEY(""ID""));" +

                        @" CREATE TABLE IF NOT EXISTS Customer (
                        ID INTEGER NOT NULL,
                        Code INTEGER,
                        CharName TEXT,
                        BgColor TEXT,
                        CustomerName TEXT,
                        Kind INTEGER,
                        NationalCode TEXT,
                        CodeEghtesadi TEXT,
                        CodePosti TEXT,
                        Tell TEXT,
                        Address TEXT,
                        CodeShobe TEXT,
                        PassportId TEXT,
                        Status INTEGER,
                        FOREIGN KEY (Kind) REFERENCES KindCustomer(ID),FOREIGN KEY(Status) REFERENCES Status(ID),PRIMARY KEY(""ID"")); " +

                        @" CREATE TABLE IF NOT EXISTS KindInvoice (
                        ID INTEGER NOT NULL,
                        KindName TEXT,PRIMARY KEY(""ID""));" +

                        @" CREATE TABLE IF NOT EXISTS OlgooInvoice (
                        ID INTEGER NOT NULL,
                        IDKind INTEGER NOT NULL,
                        Code INTEGER NOT NULL,
                        OlgooName TEXT,
                        FOREIGN KEY (IDKind) REFERENCES KindInvoice(ID),PRIMARY KEY(""ID"")); " +

                        @" CREATE TABLE IF NOT EXISTS MozooInvoice (
                        ID INTEGER NOT NULL,
                        MozooName TEXT,PRIMARY KEY(""ID"")); " +

                        @" CREATE TABLE IF NOT EXISTS KindTasvieInvoice (
                        ID INTEGER NOT NULL,
                        KindTasvieName TEXT,PRIMARY KEY(""ID"")); " +

                        @" CREATE TABLE IF NOT EXISTS KindParvazInvoice (
                        ID INTEGER NOT NULL,
                        ParvazName TEXT,PRIMARY KEY(""ID"")); " +

                        @" CREATE TABLE IF NOT EXISTS StatusInvoice (
                        ID INTEGER NOT NULL,
                        StatusName TEXT,PRIMARY KEY(""ID"")); " +

                        @" CREATE TABLE IF NOT EXISTS KindPardakht (
                        ID INTEGER NOT NULL,
                        KindName TEXT,PRIMARY KEY(""ID""));" +

                        @" CREATE TABLE IF NOT EXISTS Invoice (
                        ID INTEGER NOT NULL,
                        Radif INTEGER NOT NULL,
                        CustomerCode INTEGER,
                        Code INTEGER,
                        Marja TEXT,
                        SabtGharardadId TEXT,
                        DateSodoorInvoice TEXT,
                        DateIjadInvoice TEXT,
                        DateSodoorInvoiceMiladi TEXT,
                        DateIjadInvoiceMiladi TEXT,
                        Kind INTEGER,
                        Olgoo INTEGER,
                        Mozoo INTEGER,
                        Tasvie INTEGER,
                        KindParvaz INTEGER,
                        Tax17 REAL,
                        CodeParvaneGomroki TEXT,
                        ShomareGhabz TEXT,
                        SumMabGhablTakhfif REAL,
                        SumTakhfif REAL,
                        SumMabBaadTakhfif REAL,
                        SumMaliat REAL,
                        SumSaierMaliat REAL,
                        SumInvoice REAL,
                        SumNaghd REAL,
                        SumNesie REAL,
                        SumMaliatAzPardakht REAL,
                        KootazhId TEXT,
                        KootazhDate TEXT,
                        SumVaznKhales REAL,
                        SumArzeshRiali REAL,
                        SumArzeshArzi REAL,
                        Status INTEGER,
                        TaxId TEXT,
                        RefrenceId TEXT,
                        UId TEXT,
                        StatusTaxSite TEXT,
                        FOREIGN KEY (CustomerCode) REFERENCES Customer(Code),
                        FOREIGN KEY (Status) REFERENCES StatusInvoice(ID),
                        FOREIGN KEY (Kind) REFERENCES KindInvoice(ID),
                        FOREIGN KEY (Olgoo) REFERENCES OlgooInvoice(Code),
                        FOREIGN KEY (KindParvaz) REFERENCES KindParvazInvoice(ID),
                        FOREIGN KEY (Mozoo) REFERENCES MozooInvoice(ID),FOREIGN KEY(Tasvie) REFERENCES KindTasvieInvoice(ID),PRIMARY KEY(""ID"")); " +

                        @" CREATE TABLE IF NOT EXISTS InvoiceDetail (
                        ID INTEGER NOT NULL,
                        IDInvoice INTEGER NOT NULL,
                        Radif INTEGER NOT NULL,
                        IDKala INTEGER,
                        Tedad REAL,
                        VaznKhales REAL,
                        Mablagh REAL,
                        MizanArz REAL,
                        NoeArz TEXT,
                        NerkhArzBaRial REAL,
                        ArzeshRiali REAL,
                        ArzeshArzi REAL,
                        MabGhablTakhfif REAL,
                        MabTakhfif REAL,
                        MabBaadTakhfif REAL,
                        MabMaliat REAL,
                        MabSaierMaliat REAL,
                        MabSaierVojooh REAL,
                        OjratSakht REAL,
                        SoodForooshande REAL,
                        HagholAmal REAL,
                        SumOjrat REAL,
                        Naghd REAL,
                        SumMaliatAzPardakht REAL,
                        HagholAmalId TEXT,
                        SumMablagh REAL,
                        DiffBuySellArz REAL,
                        FOREIGN KEY (IDInvoice) REFERENCES Invoice(ID),FOREIGN KEY(IDKala) REFERENCES Kala(Code),PRIMARY KEY(""ID"")); " +

                        @" CREATE TABLE IF NOT EXISTS InvoicePay (
                        ID INTEGER NOT NULL,
                        IDInvoice INTEGER NOT NULL,
                        Radif INTEGER NOT NULL,
                        NumSwich TEXT,
                        NumPazirande TEXT,
                        NumPayane TEXT,
                        KindPardakht INTEGER,
                        NumPeygiri TEXT,
                        NumKart TEXT,
                        NationalCode TEXT,
                        DatePay TEXT,
                        SumPay REAL,
                        FOREIGN KEY(KindPardakht) REFERENCES KindPardakht(ID),FOREIGN KEY(IDInvoice) REFERENCES Invoice(ID),PRIMARY KEY(""ID"")); " +

                        @" CREATE TABLE IF NOT EXISTS Setting (
                        ID INTEGER NOT NULL,
                        Key TEXT,
                        Value TEXT,PRIMARY KEY(""ID""));";

            SQLiteCommand cmddefault = new SQLiteCommand(ssql, myConnection);            
            try
            {
                cmddefault.ExecuteNonQuery();
            }
            catch (Exception)
            {
                // The connection is closed before rethrowing, so a failed schema build does not
                // leave Default.sqlite3 held open.
                CloseConnection();
                throw;
            }

            //ایجاد لیست واحد ها
            List<Vahed> Vaheds = new List<Vahed>();
            // Vahed.ID is the primary key, so every ID in this list must be unique. A repeat would
            // make its INSERT throw and stop the seeding that follows.
            Vaheds.Add(new Vahed { ID = "1627", VahedName = "عدد" });
            Vaheds.Add(new Vahed { ID = "1624", VahedName = "کارتن" });
            Vaheds.Add(new Vahed { ID = "164", VahedName = "کیلوگرم" });
            Vaheds.Add(new Vahed { ID = "1613", VahedName = "جعبه" });
            Vaheds.Add(new Vahed { ID = "1618", VahedName = "توپ" });
            Vaheds.Add(new Vahed { ID = "1619", VahedName = "ست" });
            Vaheds.Add(new Vahed { ID = "1620", VahedName = "دست" });
            Vaheds.Add(new Vahed { ID = "1628", VahedName = "بسته" });
            Vaheds.Add(new Vahed { ID = "1654", VahedName = "ورق" });
            Vaheds.Add(new Vahed { ID = "1646", VahedName = "شاخه" });
            Vaheds.Add(new Vahed { ID = "1644", VahedName = "قوطی" });
            Vaheds.Add(new Vahed { ID = "1617", VahedName = "جلد" });
            Vaheds.Add(new Vahed { ID = "1629", VahedName = "پاکت" });
            Vaheds.Add(new Vahed { ID = "1631", VahedName = "دستگاه" });
            Vaheds.Add(new Vahed { ID = "16114", VahedName = "قطعه" });
            Vaheds.Add(new Vahed { ID = "16115", VahedName = "سانتي متر" });
            Vaheds.Add(new Vahed { ID = "16116", VahedName = "سانتي متر مربع" });
            Vaheds.Add(new Vahed { ID = "1640", VahedName = "تخته" });
            Vaheds.Add(new Vahed { ID = "1641", VahedName = "رول" });
            Vaheds.Add(new Vahed { ID = "1642", VahedName = "طاقه" });
            Vaheds.Add(new Vahed { ID = "1643", VahedName = "جفت" });
            Vaheds.Add(new Vahed { ID = "1645", VahedName = "مترمربع" });
            Vaheds.Add(new Vahed { ID = "1611", VahedName = "لنگه" });
            Vaheds.Add(new Vahed { ID = "1612", VahedName = "عدل" });
            Vaheds.Add(new Vahed { ID = "1649", VahedName = "پالت" });
            Vaheds.Add(new Vahed { ID = "1661", VahedName = "دوجین" });
            Vaheds.Add(new Vahed { ID = "1668", VahedName = "رینگ(حلقه)" });
            Vaheds.Add(new Vahed { ID = "1673", VahedName = "قراص" });
            Vaheds.Add(new Vahed { ID = "1694", VahedName = "قراصه (bundle)" });
            Vaheds.Add(new Vahed { ID = "1637", VahedName = "لیتر" });
            Vaheds.Add(new Vahed { ID = "1650", VahedName = "ساشه" });
            Vaheds.Add(new Vahed { ID = "1683", VahedName = "کپسول" });
            Vaheds.Add(new Vahed { ID = "1656", VahedName = "بندیل" });
            Vaheds.Add(new Vahed { ID = "1630", VahedName = "حلقه(رول)" });
            Vaheds.Add(new Vahed { ID = "163", VahedName = "قالب" });
            Vaheds.Add(new Vahed { ID = "1660", VahedName = "شانه" });
            Vaheds.Add(new Vahed { ID = "1647", VahedName = "مترمکعب" });
            Vaheds.Add(new Vahed { ID = "1689", VahedName = "ثوب" });
            Vaheds.Add(new Vahed { ID = "1690", VahedName = "نیم دوجین" });
            Vaheds.Add(new Vahed { ID = "1635", VahedName = "قرقره" });
            Vaheds.Add(new Vahed { ID = "1638", VahedName = "بطری" });
            Vaheds.Add(new Vahed { ID = "161", VahedName = "برگ" });
            Vaheds.Add(new Vahed { ID = "1625", VahedName = "سطل" });
            Vaheds.Add(new Vahed { ID = "162", VahedName = "تیوب" });
            Vaheds.Add(new Vahed { ID = "165", VahedName = "متر" });
            Vaheds.Add(new Vahed { ID = "1610", VahedName = "کلاف" });
            Vaheds.Add(new Vahed { ID = "1615", VahedName = "کیسه" });
            Vaheds.Add(new Vahed { ID = "1680", VahedName = "طغرا" });
            Vaheds.Add(new Vahed { ID = "1639", VahedName = "بشکه" });
            Vaheds.Add(new Vahed { ID = "1614", VahedName = "گالن" });
            Vaheds.Add(new Vahed { ID = "1687", VahedName = "فاقد بسته بندی" });
            Vaheds.Add(new Vahed { ID = "1693", VahedName = "کارتن (master case)" });
            Vaheds.Add(new Vahed { ID = "166", VahedName = "صفحه" });
            Vaheds.Add(new Vahed { ID = "1666", VahedName = "مخزن" });
            Vaheds.Add(new Vahed { ID = "1626", VahedName = "تانکر" });
            Vaheds.Add(new Vahed { ID = "1648", VahedName = "دبه" });
            Vaheds.Add(new Vahed { ID = "1684", VahedName = "سبد" });
            Vaheds.Add(new Vahed { ID = "169", VahedName = "تن" });
            Vaheds.Add(new Vahed { ID = "1651", VahedName = "بانکه" });
            Vaheds.Add(new Vahed { ID = "1633", VahedName = "سیلندر" });
            Vaheds.Add(new Vahed { ID = "1679", VahedName = "فوت مربع" });
            Vaheds.Add(new Vahed { ID = "168", VahedName = "حلب" });
            Vaheds.Add(new Vahed { ID = "1665", VahedName = "شیت" });
            Vaheds.Add(new Vahed { ID = "1659", VahedName = "چلیک" });
            Vaheds.Add(new Vahed { ID = "1636", VahedName = "جام" });
            Vaheds.Add(new Vahed { ID = "1622", VahedName = "گرم" });
            Vaheds.Add(new Vahed { ID = "1616", VahedName = "نخ" });
            Vaheds.Add(new Vahed { ID = "1652", VahedName = "شعله" });
            Vaheds.Add(new Vahed { ID = "1678", VahedName = "قیراط" });
            Vaheds.Add(new Vahed { ID = "16100", VahedName = "میلی لیتر" });
            Vaheds.Add(new Vahed { ID = "16101", VahedName = "میلی متر" });
            Vaheds.Add(new Vahed { ID = "16102", VahedName = "میلی گرم" });
            Vaheds.Add(new Vahed { ID = "16103", VahedName = "ساعت" });
            Vaheds.Add(new Vahed { ID = "16104", VahedName = "روز" });
            Vaheds.Add(new Vahed { ID = "16105", VahedName = "تن کیلومتر" });
            Vaheds.Add(new Vahed { ID = "1669", VahedName = "تن کیلووات ساعت" });
            Vaheds.Add(new Vahed { ID = "1676", VahedName = "نفر" });
            Vaheds.Add(new Vahed { ID = "16110", VahedName = "ثانیه" });
            Vaheds.Add(new Vahed { ID = "16111", VahedName = "دقیقه" });
            Vaheds.Add(new Vahed { ID = "16112", VahedName = "ماه" });
            Vaheds.Add(new Vahed { ID = "16113", VahedName = "سال" });
            Vaheds.Add(new Vahed { ID = "1632", VahedName = "فروند" });
            Vaheds.Add(new Vahed { ID = "1653", VahedName = "واحد" });
            Vaheds.Add(new Vahed { ID = "16108", VahedName = "لیوان" });
            Vaheds.Add(new Vahed { ID = "16117", VahedName = "نوبت" });
            Vaheds.Add(new Vahed { ID = "16118", VahedName = "مگاوات ساعت" });
            Vaheds.Add(new Vahed { ID = "16119", VahedName = "گیگا بایت بر ثانیه" });
            Vaheds.Add(new Vahed { ID = "1681", VahedName = "ویال" });
            Vaheds.Add(new Vahed { ID = "1667", VahedName = "حلقه(دیسك)" });
            Vaheds.Add(new Vahed { ID = "16120", VahedName = "نسخه(جلد)" });
            Vaheds.Add(new Vahed { ID = "16121", VahedName = "نفر - ساعت" });
            Vaheds.Add(new Vahed { ID = "16122", VahedName = "کیلومتر" });
            foreach (var item in Vaheds)
            {
                SQLiteCommand cmddefault1 = new SQLiteCommand(@" INSERT INTO Vahed (ID,VahedName)" +
                        @" VALUES (@ID,@VahedName) ", myConnection);
                cmddefault1.Parameters.AddWithValue("@ID", item.ID);
                cmddefault1.Parameters.AddWithValue("@VahedName", item.VahedName);
                cmddefault1.ExecuteNonQuery();
            }

            //ایجاد لیست دسته کالا
            List<KindKala> KindKalas = new List<KindKala>();
            KindKalas.Add(new KindKala { ID = "1", KindName = "کالای عمومی" });
            KindKalas.Add(new KindKala { ID = "2", KindName = "قرارداد پیمانکاری" });
            KindKalas.Add(new KindKala { ID = "3", KindName = "صورتحساب طلا،جواهر و پلاتین" });
            KindKalas.Add(new KindKala { ID = "4", KindName = "قبوض خدماتی" });
            KindKalas.Add(new KindKala { ID = "5", KindName = "بلیط هواپیما" });
            foreach (var item in KindKalas)
            {
                SQLiteCommand cmddefault1 = new SQLiteCommand(@" INSERT INTO KindKala (ID,KindName)" +
                        @" VALUES (@ID,@KindName) ", myConnection);
                cmddefault1.Parameters.AddWithValue("@ID", item.ID);
                cmddefault1.Parameters.AddWithValue("@KindName", item.KindName);
                cmddefault1.ExecuteNonQuery();
            }

            //ایجاد لیست وضعیت
            List<Status> Statuss = new List<Status>();
            Statuss.Add(new Status { ID = "1", StatusName = "فعال" });
            Statuss.Add(new Status { ID = "0", StatusName = "غیرفعال" });
            foreach (var item in Statuss)
            {
                SQLiteCommand cmddefault1 = new SQLiteCommand(@" INSERT INTO Status (ID,StatusName)" +
                        @" VALUES (@ID,@StatusName) ", myConnection);
                cmddefault1.Parameters.AddWithValue("@ID", item.ID);
                cmddefault1.Parameters.AddWithValue("@StatusName", item.StatusName);
                cmddefault1.ExecuteNonQuery();
            }

            //ایجاد لیست نوع مشتری
            List<KindCustomer> KindCustomers = new List<KindCustomer>();
            KindCustomers.Add(new KindCustomer { ID = "1", KindName = "حقیقی" });
            KindCustomers.Add(new KindCustomer { ID = "2", KindName = "حقوقی" });
            KindCustomers.Add(new KindCustomer { ID = "3", KindName = "مشارکت مدنی" });
            KindCustomers.Add(new KindCustomer { ID = "4", KindName = "اتباع غیر ایرانی" });
            KindCustomers.Add(new KindCustomer { ID = "5", KindName = "مصرف کننده نهایی" });
            foreach (var item in KindCustomers)
            {
                SQLiteCommand cmddefault1 = new SQLiteCommand(@" INSERT INTO KindCustomer (ID,KindName)" +
                        @" VALUES (@ID,@KindName) ", myConnection);
                cmddefault1.Parameters.AddWithValue("@ID", item.ID);
                cmddefault1.Parameters.AddWithValue("@KindName", item.KindName);
                cmddefault1.ExecuteNonQuery();
            }

            //ایجاد لیست نوع فاکتور
            List<KindInvoice> KindInvoices = new List<KindInvoice>();
            KindInvoices.Add(new KindInvoice { ID = "1", KindName = "نوع اول (با اطلاعات خریدار)" });
            KindInvoices.Add(new KindInvoice { ID = "2", KindName = "نوع دوم (بدون اطلاعات خریدار)" });
            KindInvoices.Add(new KindInvoice { ID = "3", KindName = "نوع سوم(رسید پرداخت)" });
            foreach (var item in KindInvoices)
            {
                SQLiteCommand cmddefault1 = new SQLiteCommand(@" INSERT INTO KindInvoice (ID,KindName)" +
                        @" VALUES (@ID,@KindName) ", myConnection);
                cmddefault1.Parameters.AddWithValue("@ID", item.ID);
                cmddefault1.Parameters.AddWithValue("@KindName", item.KindName);
                cmddefault1.ExecuteNonQuery();
            }

            //ایجاد لیست الگوی فاکتور
            List<OlgooInvoice> OlgooInvoices = new List<OlgooInvoice>();
            // Code is unique only within an IDKind. Code 1 appears as ID 1 under kind 1 and as ID
            // 8 under kind 2. An Olgoo value on an invoice identifies one row only together with
            // the invoice Kind.
            OlgooInvoices.Add(new OlgooInvoice { ID = "1", Code = "1", IDKind = "1", OlgooName = "فروش" });
            OlgooInvoices.Add(new OlgooInvoice { ID = "2", Code = "2", IDKind = "1", OlgooName = "فروش ارزی" });
            OlgooInvoices.Add(new OlgooInvoice { ID = "3", Code = "3", IDKind = "1", OlgooName = "صورتحساب طلا،جواهر و پلاتین" });
            OlgooInvoices.Add(new OlgooInvoice { ID = "4", Code = "4", IDKind = "1", OlgooName = "قرارداد پیمانکاری" });
            OlgooInvoices.Add(new OlgooInvoice { ID = "5", Code = "5", IDKind = "1", OlgooName = "قبوض خدماتی" });
            OlgooInvoices.Add(new OlgooInvoice { ID = "6", Code = "6", IDKind = "1", OlgooName = "بلیط هواپیما" });
            OlgooInvoices.Add(new OlgooInvoice { ID = "7", Code = "7", IDKind = "1", OlgooName = "صادرات" });
            OlgooInvoices.Add(new OlgooInvoice { ID = "8", Code = "1", IDKind = "2", OlgooName = "فروش" });
            OlgooInvoices.Add(new OlgooInvoice { ID = "9", Code = "3", IDKind = "2", OlgooName = "صورتحساب طلا،جواهر و پلاتین" });
            foreach (var item in OlgooInvoices)
            {
                SQLiteCommand cmddefault1 = new SQLiteCommand(@" INSERT INTO OlgooInvoice (ID,OlgooName,IDKind,Code)" +
                        @" VALUES (@ID,@OlgooName,@IDKind,@Code) ", myConnection);
                cmddefault1.Parameters.AddWithValue("@ID", item.ID);
                cmddefault1.Parameters.AddWithValue("@IDKind", item.IDKind);
                cmddefault1.Parameters.AddWithValue("@Code", item.Code);
                cmddefault1.Parameters.AddWithValue("@OlgooName", item.OlgooName);
                cmddefault1.ExecuteNonQuery();
            }

            //ایجاد لیست الگوی مرجوعی
            List<MozooInvoice> MozooInvoices = new List<MozooInvoice>();
            MozooInvoices.Add(new MozooInvoice { ID = "1", MozooName = "اصلی (فروش)" });
            MozooInvoices.Add(new MozooInvoice { ID = "2", MozooName = "اصلاحی" });
            MozooInvoices.Add(new MozooInvoice { ID = "3", MozooName = "ابطالی" });
            MozooInvoices.Add(new MozooInvoice { ID = "4", MozooName = "برگشت از فروش" });
            foreach (var item in MozooInvoices)
            {
                SQLiteCommand cmddefault1 = new SQLiteCommand(@" INSERT INTO MozooInvoice (ID,MozooName)" +
                        @" VALUES (@ID,@MozooName) ", myConnection);
                cmddefault1.Parameters.AddWithValue("@ID", item.ID);
                cmddefault1.Parameters.AddWithValue("@MozooName", item.MozooName);
                cmddefault1.ExecuteNonQuery();
            }

           //ایجاد لیست الگوی تسویه
            List<TasvieInvoice> TasvieInvoices = new List<TasvieInvoice>();
            TasvieInvoices.Add(new TasvieInvoice { ID = "1", TasvieName = "نقد" });
            TasvieInvoices.Add(new TasvieInvoice { ID = "2", TasvieName = "نسیه" });
            TasvieInvoices.Add(new TasvieInvoice { ID = "3", TasvieName = "نقد/نسیه" });
            foreach (var item in TasvieInvoices)
            {
                SQLiteCommand cmddefault1 = new SQLiteCommand(@" INSERT INTO KindTasvieInvoice (ID,KindTasvieName)" +
                        @" VALUES (@ID,@KindTasvieName) ", myConnection);
                cmddefault1.Parameters.AddWithValue("@ID", item.ID);
                cmddefault1.Parameters.AddWithValue("@KindTasvieName", item.TasvieName);
                cmddefault1.ExecuteNonQuery();
            }

            //ایجاد لیست الگوی نوع پرواز
            List<KindParvaz> KindParvazs = new List<KindParvaz>();
            KindParvazs.Add(new KindParvaz { ID = "1", ParvazName = "پرواز داخلی" });
            KindParvazs.Add(new KindParvaz { ID = "2", ParvazName = "پرواز خارجی" });
            foreach (var item in KindParvazs)
            {
                SQLiteCommand cmddefault1 = new SQLiteCommand(@" INSERT INTO KindParvazInvoice (ID,ParvazName)" +
                        @" VALUES (@ID,@ParvazName) ", myConnection);
                cmddefault1.Parameters.AddWithValue("@ID", item.ID);
                cmddefault1.Parameters.AddWithValue("@ParvazName", item.ParvazName);
                cmddefault1.ExecuteNonQuery();
            }

            //ایجاد لیست نوع پرداخت
            List<KindPardakht> KindPardakhts = new List<KindPardakht>();
            KindPardakhts.Add(new KindPardakht { ID = "1", KindName = "چک" });
            KindPardakhts.Add(new KindPardakht { ID = "2", KindName = "تهاتر" });
            KindPardakhts.Add(new KindPardakht { ID = "3", KindName = "وجه نقد" });
            KindPardakhts.Add(new KindPardakht { ID = "4", KindName = "pos" });
            KindPardakhts.Add(new KindPardakht { ID = "5", KindName = "درگاه پرداخت اینترنتی" });
            KindPardakhts.Add(new KindPardakht { ID = "6", KindName = "کارت به کارت" });
            KindPardakhts.Add(new KindPardakht { ID = "7", KindName = "انتقال به حساب" });
            KindPardakhts.Add(new KindPardakht { ID = "8", KindName = "سایر" });
            foreach (var item in KindPardakhts)
            {
                SQLiteCommand cmddefault1 = new SQLiteCommand(@" INSERT INTO KindPardakht (ID,KindName)" +
                        @" VALUES (@ID,@KindName) ", myConnection);
                cmddefault1.Parameters.AddWithValue("@ID", item.ID);
                cmddefault1.Parameters.AddWithValue("@KindName", item.KindName);
                cmddefault1.ExecuteNonQuery();
            }

            //ایجاد لیست وضعیت فاکتور
            List<StatusInvoice> StatusInvoices = new List<StatusInvoice>();
            // IDs 0 to 3 are seeded here. UpdateCompanyDb adds ID 3 to files that lack it, so both
            // paths end up with row 3.
            StatusInvoices.Add(new StatusInvoice { ID = "0", StatusName = "نامشخص" });
            StatusInvoices.Add(new StatusInvoice { ID = "1", StatusName = "رد شده" });
            StatusInvoices.Add(new StatusInvoice { ID = "2", StatusName = "تایید شده" });
            StatusInvoices.Add(new StatusInvoice { ID = "3", StatusName = "ارسال نشده" });
            foreach (var item in StatusInvoices)
            {
                SQLiteCommand cmddefault1 = new SQLiteCommand(@" INSERT INTO StatusInvoice (ID,StatusName)" +
                        @" VALUES (@ID,@StatusName) ", myConnection);
                cmddefault1.Parameters.AddWithValue("@ID", item.ID);
                cmddefault1.Parameters.AddWithValue("@StatusName", item.StatusName);
                cmddefault1.ExecuteNonQuery();
            }

            //مقدار دهی اولیه به جدول تنظیمات برنامه
            List<Setting> settings = new List<Setting>();
            // Setting IDs 1 to 3 are the same IDs whose presence UpdateCompanyDb checks. A row
            // created here is never replaced by that update.
            settings.Add(new Setting { ID = 1, Key = "invoice_radif_start", VAlue = "1" });
            settings.Add(new Setting { ID = 2, Key = "invoice_Kind", VAlue = "1" });
            settings.Add(new Setting { ID = 3, Key = "invoice_Olgoo", VAlue = "1" });
            foreach (var item in settings)
            {
                SQLiteCommand cmddefault1 = new SQLiteCommand(@" INSERT INTO Setting (ID,Key,Value)" +
                        @" VALUES (@ID,@Key,@Value) ", myConnection);
                cmddefault1.Parameters.AddWithValue("@ID", item.ID);
                cmddefault1.Parameters.AddWithValue("@Key", item.Key);
                cmddefault1.Parameters.AddWithValue("@Value", item.VAlue);
                cmddefault1.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Holds one seed row for the Vahed table. ID is a string and relies on the column's
        /// integer affinity when stored.
        /// </summary>
        class Vahed
        {
            public string ID { get; set; }
            public string VahedName { get; set; }
        }

        class KindKala
        {
            public string ID { get; set; }
            public string KindName { get; set; }
        }

        class Status
        {
            public string ID { get; set; }
            public string StatusName { get; set; }
        }

        class ApplicationSetting
        {
            public string ID { get; set; }
            public string Key { get; set; }
            public string VAlue { get; set; }
        }

        /// <summary>
        /// Unlike the other seed holders, ID here is an int, so it is bound as an integer directly.
        /// </summary>
        class Setting
        {
            public int ID { get; set; }
            public string Key { get; set; }
            public string VAlue { get; set; }
        }

        class KindCustomer
        {
            public string ID { get; set; }
            public string KindName { get; set; }
        }

        class KindInvoice
        {
            public string ID { get; set; }
            public string KindName { get; set; }
        }

        /// <summary>
        /// Holds one seed row for OlgooInvoice. IDKind refers to KindInvoice.ID, and Code is
        /// repeated across different kinds.
        /// </summary>
        class OlgooInvoice
        {
            public string ID { get; set; }
            public string IDKind { get; set; }
            public string Code { get; set; }
            public string OlgooName { get; set; }
        }

        class MozooInvoice
        {
            public string ID { get; set; }
            public string MozooName { get; set; }
        }

        /// <summary>
        /// Holds one seed row written to the KindTasvieInvoice table. TasvieName fills the
        /// KindTasvieName column.
        /// </summary>
        class TasvieInvoice
        {
            public string ID { get; set; }
            public string TasvieName { get; set; }
        }

        /// <summary>
        /// Holds one seed row written to the KindParvazInvoice table.
        /// </summary>
        class KindParvaz
        {
            public string ID { get; set; }
            public string ParvazName { get; set; }
        }

        class KindPardakht
        {
            public string ID { get; set; }
            public string KindName { get; set; }
        }

        class StatusInvoice
        {
            public string ID { get; set; }
            public string StatusName { get; set; }
        }
    }
}
