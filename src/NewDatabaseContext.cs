/*
 * Creates and seeds a SQLite database file named after the caller's argument under the
 * application's Databases folder, and gives open and close control over one shared connection. The
 * constructor builds the file path. Only when that file is absent does it create the file, open
 * the connection and run InitFirstDefault, then close again. InitFirstDefault first executes one
 * batched CREATE TABLE IF NOT EXISTS script, then fills each lookup table from a list of private
 * row objects, with one parameterized INSERT per row, and ends with three Setting rows. Every
 * command is bound to the myConnection field, so the connection must be open before
 * InitFirstDefault runs. Callers working with an already existing database must call
 * OpenConnection themselves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;


namespace SymeNia
{
    
    /// <summary>
    /// Holds one SQLiteConnection for the life of the object. After construction that connection is
    /// closed whether the file was new or already existed, so each use of it starts with
    /// OpenConnection and is paired with CloseConnection.
    /// </summary>
    public class NewDatabaseContext
    {
 
        /// <summary>
        /// Every method here reads this field. When the constructor replaces it, OpenConnection,
        /// CloseConnection and all seeding commands use the replacement.
        /// </summary>
        SQLiteConnection myConnection;

      /// <summary>
      /// databaseName becomes the file stem: for "shop" the path is BaseDirectory joined with
      /// Databases\shop.sqlite3. The constructor touches the disk only when that file is missing;
      /// otherwise it just builds a closed connection to it.
      /// </summary>
      public  NewDatabaseContext(string databaseName)
        {
             
                // Path.Combine joins the base directory with a relative part that already contains
                // a backslash, so the folder separator is the Windows one. A databaseName carrying
                // its own path segments changes which folder the file lands in.
                string path = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Databases\\" + databaseName + ".sqlite3");


                // The connection is built before the existence check so the field is set on both
                // branches. Constructing it does not open the file; that waits for OpenConnection.
                myConnection = new SQLiteConnection("Data Source=" + path);

                // This existence test is the only thing that decides whether seeding runs. A file
                // that already exists, even an empty or half-seeded one, skips both table creation
                // and all inserts.
                if (!System.IO.File.Exists(path))
                {
                 
                    // CreateFile leaves an empty file at the path. From then on, File.Exists
                    // reports true, so the next construction with the same name goes straight past
                    // this block.
                    SQLiteConnection.CreateFile(path);
                    // A fresh connection object for the same path. It starts in the Closed state,
                    // which the following OpenConnection call changes.
                    myConnection = new SQLiteConnection("Data Source=" + path);

                    // InitFirstDefault requires an open connection, because every command it
                    // builds is bound to myConnection and executed straight away.
                    OpenConnection();
                    InitFirstDefault();
                    // Closing here leaves a new database in the same closed state as an existing
                    // one, so callers can treat both alike. If InitFirstDefault throws, this line
                    // is skipped and the exception leaves the constructor.
                    CloseConnection();

                }
              





        }
        /// <summary>
        /// Can be called any number of times: it opens only when the state is something other than
        /// Open, so a second call on an already open connection does nothing.
        /// </summary>
        public void OpenConnection()
        {
            // Any state other than Open, including Closed and Broken, leads to an Open attempt,
            // and any exception from Open reaches the caller unchanged.
            if (myConnection.State != ConnectionState.Open)
            {

                myConnection.Open();
            }

        }

        /// <summary>
        /// Mirror of OpenConnection. It closes only when the state is not already Closed, so
        /// calling it twice, or on a connection that was never opened, does nothing.
        /// </summary>
        public void CloseConnection()
        {
            // An Open or Broken connection both take this branch and get closed.
            if (myConnection.State != ConnectionState.Closed)
            {
                myConnection.Close();
            }
        }
        /// <summary>
        /// Expects myConnection to be open. It creates all tables, then inserts the fixed lookup
        /// rows table by table, then three Setting rows. Table creation can be repeated because of
        /// IF NOT EXISTS, but the inserts are plain INSERTs with explicit IDs. A second run on the
        /// same file therefore stops at the first Vahed row, whose ID already exists, and nothing
        /// after it is inserted.
        /// </summary>
        public void InitFirstDefault()
        {

            // One command text holds every CREATE TABLE statement, separated by semicolons; the
            // \r\n pieces are only whitespace in the SQL. Each table keys on an INTEGER ID through
            // a PRIMARY KEY("ID") constraint. Every table is created after the tables named in its
            // FOREIGN KEY clauses. Most references point at a lookup table's ID, but Invoice
            // points at Customer and OlgooInvoice through their Code columns, and InvoiceDetail
            // points at Kala through Code.
            SQLiteCommand command = new SQLiteCommand(" CREATE TABLE IF NOT EXISTS Vahed (\r\n" +
                "                        ID INTEGER NOT NULL,\r\n" +
                "                        VahedName TEXT,PRIMARY KEY(\"ID\"));  CREATE TABLE IF NOT EXISTS KindKala (\r\n" +
                "                        ID INTEGER NOT NULL,\r\n" +
                "                        KindName TEXT,PRIMARY KEY(\"ID\"));  CREATE TABLE IF NOT EXISTS Status (\r\n" +
                "                        ID INTEGER NOT NULL,\r\n" +
                "                        StatusName TEXT,PRIMARY KEY(\"ID\"));  CREATE TABLE IF NOT EXISTS Kala (\r\n" +
                "                            ID INTEGER NOT NULL,\r\n" +
                "                            Code INTEGER,\r\n" +
                "                            CharName TEXT,\r\n" +
                "                            BgColor TEXT,\r\n" +
                "                            TaxId TEXT,\r\n" +
                "                            KalaName TEXT,\r\n" +
                "                            Kind INTEGER,\r\n" +
                "                            Vahed INTEGER,\r\n" +
                "                            NerkhArzesh REAL,\r\n" +
                "                            NerkhVojooh REAL,\r\n" +
                "                            MozooVojooh TEXT,\r\n" +
                "                            MozooSaierMaliat TEXT,\r\n" +
                "                            NerkhSaierMaliat REAL,\r\n" +
                "                            Status INTEGER,\r\n" +
                "                            FOREIGN KEY (Vahed) REFERENCES Vahed(ID),\r\n" +
                "                            FOREIGN KEY (Kind) REFERENCES KindKala(ID),\r\n" +
                "                            FOREIGN KEY (Status) REFERENCES Status(ID),PRIMARY KEY(\"ID\"));  CREATE TABLE IF NOT EXISTS KindCustomer (\r\n" +
                "                        ID INTEGER NOT NULL,\r\n" +
                "                        KindName TEXT,PRIMARY KEY(\"ID\"));  CREATE TABLE IF NOT EXISTS Customer (\r\n" +
                "                        ID INTEGER NOT NULL,\r\n" +
                "                        Code INTEGER,\r\n" +
                "                        CharName TEXT,\r\n" +
                "                        BgColor TEXT,\r\n" +
                "                        CustomerName TEXT,\r\n" +
                "                        Kind INTEGER,\r\n" +
                "                        NationalCode TEXT,\r\n" +
                "                        CodeEghtesadi TEXT,\r\n" +
                "                        CodePosti TEXT,\r\n" +
                "                        Tell TEXT,\r\n" +
                "                        Address TEXT,\r\n" +
                "                        CodeShobe TEXT,\r\n" +
                "                        PassportId TEXT,\r\n" +
                "                        Status INTEGER,\r\n" +
                "                        FOREIGN KEY (Kind) REFERENCES KindCustomer(ID),FOREIGN KEY(Status) REFERENCES Status(ID),PRIMARY KEY(\"ID\"));  CREATE TABLE IF NOT EXISTS KindInvoice (\r\n" +
                "                        ID INTEGER NOT NULL,\r\n" +
                "                        KindName TEXT,PRIMARY KEY(\"ID\"));  CREATE TABLE IF NOT EXISTS OlgooInvoice (\r\n" +
                "                        ID INTEGER NOT NULL,\r\n" +
                "                        IDKind INTEGER NOT NULL,\r\n" +
                "                        Code INTEGER NOT NULL,\r\n" +
                "                        OlgooName TEXT,\r\n" +
                "                        FOREIGN KEY (IDKind) REFERENCES KindInvoice(ID),PRIMARY KEY(\"ID\"));  CREATE TABLE IF NOT EXISTS MozooInvoice (\r\n" +
                "                        ID INTEGER NOT NULL,\r\n" +
                "                        MozooName TEXT,PRIMARY KEY(\"ID\"));  CREATE TABLE IF NOT EXISTS KindTasvieInvoice (\r\n" +
                "                        ID INTEGER NOT NULL,\r\n" +
                "                        KindTasvieName TEXT,PRIMARY KEY(\"ID\"));  CREATE TABLE IF NOT EXISTS KindParvazInvoice (\r\n" +
                "                        ID INTEGER NOT NULL,\r\n" +
                "                        ParvazName TEXT,PRIMARY KEY(\"ID\"));  CREATE TABLE IF NOT EXISTS StatusInvoice (\r\n" +
                "                        ID INTEGER NOT NULL,\r\n" +
                "                        StatusName TEXT,PRIMARY KEY(\"ID\"));  CREATE TABLE IF NOT EXISTS KindPardakht (\r\n" +
                "                        ID INTEGER NOT NULL,\r\n" +
                "                        KindName TEXT,PRIMARY KEY(\"ID\"));  CREATE TABLE IF NOT EXISTS Invoice (\r\n" +
                "                        ID INTEGER NOT NULL,\r\n" +
                "                        Radif INTEGER NOT NULL,\r\n" +
                "                        CustomerCode INTEGER,\r\n" +
                "                        Code INTEGER,\r\n" +
                "                        Marja TEXT,\r\n" +
                "                        SabtGharardadId TEXT,\r\n" +
                "                        DateSodoorInvoice TEXT,\r\n" +
                "                        DateIjadInvoice TEXT,\r\n" +
                "                        DateSodoorInvoiceMiladi TEXT,\r\n" +
                "                        DateIjadInvoiceMiladi TEXT,\r\n" +
                "                        Kind INTEGER,\r\n" +
                "                        Olgoo INTEGER,\r\n" +
                "                        Mozoo INTEGER,\r\n" +
                "                        Tasvie INTEGER,\r\n" +
                "                        KindParvaz INTEGER,\r\n" +
                "                        Tax17 REAL,\r\n" +
                "                        CodeParvaneGomroki TEXT,\r\n" +
                "                        ShomareGhabz TEXT,\r\n" +
                "                        SumMabGhablTakhfif REAL,\r\n" +
                "                        SumTakhfif REAL,\r\n" +
                "                        SumMabBaadTakhfif REAL,\r\n" +
                "                        SumMaliat REAL,\r\n" +
                "                        SumSaierMaliat REAL,\r\n" +
                "                        SumInvoice REAL,\r\n" +
                "                        SumNaghd REAL,\r\n" +
                "                        SumNesie REAL,\r\n" +
                "                        SumMaliatAzPardakht REAL,\r\n" +
                "                        KootazhId TEXT,\r\n" +
                "                        KootazhDate TEXT,\r\n" +
                "                        SumVaznKhales REAL,\r\n" +
                "                        SumArzeshRiali REAL,\r\n" +
                "                        SumArzeshArzi REAL,\r\n" +
                "                        Status INTEGER,\r\n" +
                "                        TaxId TEXT,\r\n" +
                "                        RefrenceId TEXT,\r\n" +
                "                        UId TEXT,\r\n" +
                "                        StatusTaxSite TEXT,\r\n" +
                "                        FOREIGN KEY (CustomerCode) REFERENCES Customer(Code),\r\n" +
                "                        FOREIGN KEY (Status) REFERENCES StatusInvoice(ID),\r\n" +
                "                        FOREIGN KEY (Kind) REFERENCES KindInvoice(ID),\r\n" +
                "                        FOREIGN KEY (Olgoo) REFERENCES OlgooInvoice(Code),\r\n" +
                "                        FOREIGN KEY (KindParvaz) REFERENCES KindParvazInvoice(ID),\r\n" +
                "                        FOREIGN KEY (Mozoo) REFERENCES MozooInvoice(ID),FOREIGN KEY(Tasvie) REFERENCES KindTasvieInvoice(ID),PRIMARY KEY(\"ID\"));  CREATE TABLE IF NOT EXISTS InvoiceDetail (\r\n" +
                "                        ID INTEGER NOT NULL,\r\n" +
                "                        IDInvoice INTEGER NOT NULL,\r\n" +
                "                        Radif INTEGER NOT NULL,\r\n" +
                "                        IDKala INTEGER,\r\n" +
                "                        Tedad REAL,\r\n" +
                "                        VaznKhales REAL,\r\n" +
                "                        Mablagh REAL,\r\n" +
                "                        MizanArz REAL,\r\n" +
                "                        NoeArz TEXT,\r\n" +
                "                        NerkhArzBaRial REAL,\r\n" +
                "                        ArzeshRiali REAL,\r\n" +
                "                        ArzeshArzi REAL,\r\n" +
                "                        MabGhablTakhfif REAL,\r\n" +
                "                        MabTakhfif REAL,\r\n" +
                "                        MabBaadTakhfif REAL,\r\n" +
                "                        MabMaliat REAL,\r\n" +
                "                        MabSaierMaliat REAL,\r\n" +
                "                        MabSaierVojooh REAL,\r\n" +
                "                        OjratSakht REAL,\r\n" +
                "                        SoodForooshande REAL,\r\n" +
                "                        HagholAmal REAL,\r\n" +
                "                        SumOjrat REAL,\r\n" +
                "                        Naghd REAL,\r\n" +
                "                        SumMaliatAzPardakht REAL,\r\n" +
                "                        HagholAmalId TEXT,\r\n" +
                "                        SumMablagh REAL,\r\n" +
                "                        DiffBuySellArz REAL,\r\n" +
                "                        FOREIGN KEY (IDInvoice) REFERENCES Invoice(ID),FOREIGN KEY(IDKala) REFERENCES Kala(Code),PRIMARY KEY(\"ID\"));  CREATE TABLE IF NOT EXISTS InvoicePay (\r\n" +
                "                        ID INTEGER NOT NULL,\r\n" +
                "                        IDInvoice INTEGER NOT NULL,\r\n" +
                "                        Radif INTEGER NOT NULL,\r\n" +
                "                        NumSwich TEXT,\r\n" +
                "                        NumPazirande TEXT,\r\n" +
                "                        NumPayane TEXT,\r\n" +
                "                        KindPardakht INTEGER,\r\n" +
                "                        NumPeygiri TEXT,\r\n" +
                "                        NumKart TEXT,\r\n" +
                "                        NationalCode TEXT,\r\n" +
                "                        DatePay TEXT,\r\n" +
                "                        SumPay REAL,\r\n" +
                "                        FOREIGN KEY(KindPardakht) REFERENCES KindPardakht(ID),FOREIGN KEY(IDInvoice) REFERENCES Invoice(ID),PRIMARY KEY(\"ID\"));  CREATE TABLE IF NOT EXISTS Setting (\r\n" +
                "                        ID INTEGER NOT NULL,\r\n" +
                "                        Key TEXT,\r\n" +
                "                        Value TEXT,PRIMARY KEY(\"ID\")); ", myConnection);



            // Only the schema step is wrapped, so a failure here closes the connection before the
            // exception travels up.
            try
            {
                command.ExecuteNonQuery();

            }
            catch (Exception)
            {
                // Closing before rethrowing means the constructor's failure path does not leave
                // the connection open, even though its own CloseConnection call is skipped.
                CloseConnection();
                // A bare throw keeps the original exception and its stack trace for the caller.
                throw;
            }




            // Rows for the Vahed table. IDs are written as strings but go into an INTEGER primary
            // key column, where SQLite's type affinity stores integer-looking text such as "1627"
            // as the integer 1627. Each ID in this list appears once. A repeated ID would make its
            // INSERT fail on the primary key partway through seeding.
            List<Vahed> tabdilVahed = new List<Vahed>();

            tabdilVahed.Add(new Vahed()
            {
                ID = "1627",
                VahedName = "عدد",

            });

            tabdilVahed.Add(new Vahed()
            {
                ID = "1624",
                VahedName = "کارتن",

            });

            tabdilVahed.Add(new Vahed()
            {
                ID = "164",
                VahedName = "کیلوگرم",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1613",
                VahedName = "جعبه",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1618",
                VahedName = "توپ",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1619",
                VahedName = "ست",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1620",
                VahedName = "دست",

            });

            tabdilVahed.Add(new Vahed()
            {
                ID = "1628",
                VahedName = "بسته",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1654",
                VahedName = "ورق",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1646",
                VahedName = "شاخه",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1644",
                VahedName = "قوطی",

            });

            tabdilVahed.Add(new Vahed()
            {
                ID = "1617",
                VahedName = "جلد",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1629",
                VahedName = "پاکت",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1631",
                VahedName = "دستگاه",

            });
            // IDs in this list vary in length, from three digits to five. Since they are stored as
            // integers, they compare by numeric value, not by text.
            tabdilVahed.Add(new Vahed()
            {
                ID = "16114",
                VahedName = "قطعه",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "16115",
                VahedName = "سانتي متر",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "16116",
                VahedName = "سانتي متر مربع",

            });

            tabdilVahed.Add(new Vahed()
            {
                ID = "1640",
                VahedName = "تخته",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1641",
                VahedName = "رول",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1642",
                VahedName = "طاقه",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1643",
                VahedName = "جفت",

            });

            tabdilVahed.Add(new Vahed()
            {
                ID = "1645",
                VahedName = "مترمربع",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1611",
                VahedName = "لنگه",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1612",
                VahedName = "عدل",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1649",
                VahedName = "پالت",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1661",
                VahedName = "دوجین",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1668",
                VahedName = "رینگ(حلقه)",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1673",
                VahedName = "قراص",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1694",
                VahedName = "قراصه (bundle)",

            });

            tabdilVahed.Add(new Vahed()
            {
                ID = "1637",
                VahedName = "لیتر",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1650",
                VahedName = "ساشه",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1683",
                VahedName = "کپسول",

            });

            tabdilVahed.Add(new Vahed()
            {
                ID = "1656",
                VahedName = "بندیل",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1630",
                VahedName = "حلقه(رول)",

            });

            tabdilVahed.Add(new Vahed()
            {
                ID = "163",
                VahedName = "قالب",

            });

            tabdilVahed.Add(new Vahed()
            {
                ID = "1660",
                VahedName = "شانه",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1647",
                VahedName = "مترمکعب",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1689",
                VahedName = "ثوب",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1690",
                VahedName = "نیم دوجین",

            });

            tabdilVahed.Add(new Vahed()
            {
                ID = "1635",
                VahedName = "قرقره",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1638",
                VahedName = "بطری",

            });

            // Because the IDs are stored as integers, reading this table ordered by ID puts 161,
            // 162 and 163 before 1610, not in the order they are added here.
            tabdilVahed.Add(new Vahed()
            {
                ID = "161",
                VahedName = "برگ",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1625",
                VahedName = "سطل",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "162",
                VahedName = "تیوب",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "165",
                VahedName = "متر",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1610",
                VahedName = "کلاف",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1615",
                VahedName = "کیسه",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1680",
                VahedName = "طغرا",

            });

            tabdilVahed.Add(new Vahed()
            {
                ID = "1639",
                VahedName = "بشکه",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1614",
                VahedName = "گالن",

            });

            tabdilVahed.Add(new Vahed()
            {
                ID = "1687",
                VahedName = "فاقد بسته بندی",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1693",
                VahedName = "کارتن (master case)",

            });

            tabdilVahed.Add(new Vahed()
            {
                ID = "166",
                VahedName = "صفحه",

            });

            tabdilVahed.Add(new Vahed()
            {
                ID = "1666",
                VahedName = "مخزن",

            });

            tabdilVahed.Add(new Vahed()
            {
                ID = "1626",
                VahedName = "تانکر",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1648",
                VahedName = "دبه",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1684",
                VahedName = "سبد",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "169",
                VahedName = "تن",

            });

            tabdilVahed.Add(new Vahed()
            {
                ID = "1651",
                VahedName = "بانکه",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1633",
                VahedName = "سیلندر",

            });

            tabdilVahed.Add(new Vahed()
            {
                ID = "1679",
                VahedName = "فوت مربع",

            });

            tabdilVahed.Add(new Vahed()
            {
                ID = "168",
                VahedName = "حلب",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1665",
                VahedName = "شیت",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1659",
                VahedName = "چلیک",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1636",
                VahedName = "جام",

            });

            tabdilVahed.Add(new Vahed()
            {
                ID = "1622",
                VahedName = "گرم",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1616",
                VahedName = "نخ",

            });

            tabdilVahed.Add(new Vahed()
            {
                ID = "1652",
                VahedName = "شعله",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1678",
                VahedName = "قیراط",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "16100",
                VahedName = "میلی لیتر",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "16101",
                VahedName = "میلی متر",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "16102",
                VahedName = "میلی گرم",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "16103",
                VahedName = "ساعت",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "16104",
                VahedName = "روز",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "16105",
                VahedName = "تن کیلومتر",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1669",
                VahedName = "تن کیلووات ساعت",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1676",
                VahedName = "نفر",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "16110",
                VahedName = "ثانیه",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "16111",
                VahedName = "دقیقه",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "16112",
                VahedName = "ماه",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "16113",
                VahedName = "سال",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1632",
                VahedName = "فروند",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1653",
                VahedName = "واحد",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "16108",
                VahedName = "لیوان",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "16117",
                VahedName = "نوبت",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "16118",
                VahedName = "مگاوات ساعت",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "16119",
                VahedName = "گیگا بایت بر ثانیه",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1681",
                VahedName = "ویال",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "1667",
                VahedName = "حلقه(دیسك)",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "16120",
                VahedName = "نسخه(جلد)",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "16121",
                VahedName = "نفر - ساعت",

            });
            tabdilVahed.Add(new Vahed()
            {
                ID = "16122",
                VahedName = "کیلومتر",

            });
          

            // One command per row, each bound to the shared connection. No transaction wraps the
            // loop, so each INSERT commits on its own in SQLite's autocommit mode. If one fails,
            // the rows before it stay in the file, and the exception leaves InitFirstDefault with
            // the connection still open, since only the CREATE step above has a catch.
            foreach (var item in tabdilVahed)
            {
                // Named parameters keep the values out of the SQL text. Names with parentheses or
                // other punctuation, like several entries above, therefore need no escaping.
                SQLiteCommand command1 = new SQLiteCommand(" INSERT INTO Vahed (ID,VahedName) VALUES (@ID,@VahedName) ", myConnection);

                // AddWithValue picks the parameter type from the .NET value. A string ID is bound
                // as text and depends on the column affinity to become an integer.
                command1.Parameters.AddWithValue("@ID", item.ID);
                command1.Parameters.AddWithValue("@VahedName", item.VahedName);
              
                // The affected-row count that ExecuteNonQuery returns is ignored here. A duplicate
                // key shows up as an exception instead.
                command1.ExecuteNonQuery();
            }



            // KindKala rows with IDs 1 through 5. Kala.Kind names this table's ID in its FOREIGN
            // KEY clause.
            List<KindKala> KindKalas = new List<KindKala>();
            KindKalas.Add(new KindKala()
            {
                ID = "1",
                KindName = "کالای عمومی",

            });

            KindKalas.Add(new KindKala()
            {
                ID = "2",
                KindName = "قرارداد پیمانکاری",

            });
            KindKalas.Add(new KindKala()
            {
                ID = "3",
                KindName = "صورتحساب طلا،جواهر و پلاتین",

            });
            KindKalas.Add(new KindKala()
            {
                ID = "4",
                KindName = "قبوض خدماتی",

            });
            KindKalas.Add(new KindKala()
            {
                ID = "5",
                KindName = "بلیط هواپیما",

            });


            // Same pattern as the Vahed loop: a new command for each row, parameters bound by
            // name, and no surrounding transaction.
            foreach (var item in KindKalas)
            {
                SQLiteCommand command1 = new SQLiteCommand(" INSERT INTO KindKala (ID,KindName) VALUES (@ID,@KindName) ", myConnection);

                command1.Parameters.AddWithValue("@ID", item.ID);
                command1.Parameters.AddWithValue("@KindName", item.KindName);
             
                command1.ExecuteNonQuery();
            }



            // Status gets two rows, with ID 1 added before ID 0. Insertion order does not matter
            // because each row carries its own key. Both Kala.Status and Customer.Status reference
            // this table.
            List<Status> Statuss = new List<Status>();
            Statuss.Add(new Status()
            {
                ID = "1",
                StatusName = "فعال",

            });

            Statuss.Add(new Status()
            {
                ID = "0",
                StatusName = "غیرفعال",

            });


            // Binds each Status row by name. The string IDs "1" and "0" end up as the integers 1
            // and 0.
            foreach (var item in Statuss)
            {
                SQLiteCommand command1 = new SQLiteCommand(" INSERT INTO Status (ID,StatusName) VALUES (@ID,@StatusName) ", myConnection);

                command1.Parameters.AddWithValue("@ID", item.ID);
                command1.Parameters.AddWithValue("@StatusName", item.StatusName);
             
                command1.ExecuteNonQuery();
            }



            // KindCustomer rows with IDs 1 through 5, named by the FOREIGN KEY on Customer.Kind.
            List<KindCustomer> KindCustomers = new List<KindCustomer>();
            KindCustomers.Add(new KindCustomer()
            {
                ID = "1",
                KindName = "حقیقی",

            });

            KindCustomers.Add(new KindCustomer()
            {
                ID = "2",
                KindName = "حقوقی",

            });
            KindCustomers.Add(new KindCustomer()
            {
                ID = "3",
                KindName = "مشارکت مدنی",

            });
            KindCustomers.Add(new KindCustomer()
            {
                ID = "4",
                KindName = "اتباع غیر ایرانی",

            });
            KindCustomers.Add(new KindCustomer()
            {
                ID = "5",
                KindName = "مصرف کننده نهایی",

            });


            // Same per-row insert pattern. These rows must be present for any Customer.Kind value
            // in 1 to 5 to resolve once foreign keys are checked.
            foreach (var item in KindCustomers)
            {
                SQLiteCommand command1 = new SQLiteCommand(" INSERT INTO KindCustomer (ID,KindName) VALUES (@ID,@KindName) ", myConnection);

                command1.Parameters.AddWithValue("@ID", item.ID);
                command1.Parameters.AddWithValue("@KindName", item.KindName);
             
                command1.ExecuteNonQuery();
            }




            // KindInvoice rows with IDs 1 through 3. OlgooInvoice.IDKind and Invoice.Kind refer to
            // them. Inserting these before OlgooInvoice keeps the IDKind values 1 and 2 used below
            // pointing at existing rows.
            List<KindInvoice> KindInvoices = new List<KindInvoice>();
            KindInvoices.Add(new KindInvoice()
            {
                ID = "1",
                KindName = "نوع اول (با اطلاعات خریدار)",

            });

            KindInvoices.Add(new KindInvoice()
            {
                ID = "2",
                KindName = "نوع دوم (بدون اطلاعات خریدار)",

            });

            KindInvoices.Add(new KindInvoice()
            {
                ID = "3",
                KindName = "نوع سوم(رسید پرداخت)",

            });

            // Same insert pattern, run before the OlgooInvoice loop so that rows referenced by
            // IDKind already exist.
            foreach (var item in KindInvoices)
            {
                SQLiteCommand command1 = new SQLiteCommand(" INSERT INTO KindInvoice (ID,KindName) VALUES (@ID,@KindName) ", myConnection);

                command1.Parameters.AddWithValue("@ID", item.ID);
                command1.Parameters.AddWithValue("@KindName", item.KindName);
             
                command1.ExecuteNonQuery();
            }




            // Each OlgooInvoice row carries a unique ID and a Code that restarts within each
            // IDKind. IDs 1 to 7 use Codes 1 to 7 under IDKind 1, while ID 8 reuses Code 1 and ID
            // 9 reuses Code 3 under IDKind 2. Code alone can match more than one row (Code 1
            // matches IDs 1 and 8); only ID, or the pair of IDKind and Code, picks out one row.
            List<OlgooInvoice> OlgooInvoices = new List<OlgooInvoice>();
            OlgooInvoices.Add(new OlgooInvoice()
            {
                ID = "1",
                Code = "1",
                IDKind = "1",
                OlgooName = "فروش",

            });

            OlgooInvoices.Add(new OlgooInvoice()
            {
                ID = "2",
                Code = "2",
                IDKind = "1",
                OlgooName = "فروش ارزی",

            });
            OlgooInvoices.Add(new OlgooInvoice()
            {
                ID = "3",
                Code = "3",
                IDKind = "1",
                OlgooName = "صورتحساب طلا،جواهر و پلاتین",

            });
            OlgooInvoices.Add(new OlgooInvoice()
            {
                ID = "4",
                Code = "4",
                IDKind = "1",
                OlgooName = "قرارداد پیمانکاری",

            });
            OlgooInvoices.Add(new OlgooInvoice()
            {
                ID = "5",
                Code = "5",
                IDKind = "1",
                OlgooName = "قبوض خدماتی",

            });
            OlgooInvoices.Add(new OlgooInvoice()
            {
                ID = "6",
                Code = "6",
                IDKind = "1",
                OlgooName = "بلیط هواپیما",

            });
            OlgooInvoices.Add(new OlgooInvoice()
            {
                ID = "7",
                Code = "7",
                IDKind = "1",
                OlgooName = "صادرات",

            });
            // First row under IDKind 2. Its Code 1 repeats the Code of the row with ID 1.
            OlgooInvoices.Add(new OlgooInvoice()
            {
                ID = "8",
                Code = "1",
                IDKind = "2",
                OlgooName = "فروش",

            });
            // Its Code 3 repeats that of ID 3, with a different IDKind and the same name text.
            OlgooInvoices.Add(new OlgooInvoice()
            {
                ID = "9",
                Code = "3",
                IDKind = "2",
                OlgooName = "صورتحساب طلا،جواهر و پلاتین",

            });


            foreach (var item in OlgooInvoices)
            {
                // The column list is ordered differently from the parameter bindings below.
                // Binding is by name, so the order has no effect.
                SQLiteCommand command1 = new SQLiteCommand(" INSERT INTO OlgooInvoice (ID,OlgooName,IDKind,Code) VALUES (@ID,@OlgooName,@IDKind,@Code) ", myConnection);

                command1.Parameters.AddWithValue("@ID", item.ID);
                command1.Parameters.AddWithValue("@IDKind", item.IDKind);
                // Code and IDKind fill NOT NULL columns, so a row object whose Code or IDKind is
                // null would fail here.
                command1.Parameters.AddWithValue("@Code", item.Code);
                command1.Parameters.AddWithValue("@OlgooName", item.OlgooName);
               
                command1.ExecuteNonQuery();
            }




            // MozooInvoice rows with IDs 1 through 4, referenced by Invoice.Mozoo.
            List<MozooInvoice> MozooInvoices = new List<MozooInvoice>();
            MozooInvoices.Add(new MozooInvoice()
            {
                ID = "1",
                MozooName = "اصلی (فروش)",

            });

            MozooInvoices.Add(new MozooInvoice()
            {
                ID = "2",
                MozooName = "اصلاحی",

            });
            MozooInvoices.Add(new MozooInvoice()
            {
                ID = "3",
                MozooName = "ابطالی",

            });
            MozooInvoices.Add(new MozooInvoice()
            {
                ID = "4",
                MozooName = "برگشت از فروش",

            });


            // Same per-row insert pattern, with no transaction, so rows already inserted stay if a
            // later one fails.
            foreach (var item in MozooInvoices)
            {
                SQLiteCommand command1 = new SQLiteCommand(" INSERT INTO MozooInvoice (ID,MozooName) VALUES (@ID,@MozooName) ", myConnection);

                command1.Parameters.AddWithValue("@ID", item.ID);
                command1.Parameters.AddWithValue("@MozooName", item.MozooName);
             
                command1.ExecuteNonQuery();
            }




            // Built from the TasvieInvoice class but inserted into the KindTasvieInvoice table.
            // The property TasvieName fills the KindTasvieName column.
            List<TasvieInvoice> TasvieInvoices = new List<TasvieInvoice>();
            TasvieInvoices.Add(new TasvieInvoice()
            {
                ID = "1",
                TasvieName = "نقد",

            });

            TasvieInvoices.Add(new TasvieInvoice()
            {
                ID = "2",
                TasvieName = "نسیه",

            });
            TasvieInvoices.Add(new TasvieInvoice()
            {
                ID = "3",
                TasvieName = "نقد/نسیه",

            });


            foreach (var item in TasvieInvoices)
            {
                // The table, column and parameter names differ from the class and property names.
                // The link between them exists only in this statement and the binding below.
                SQLiteCommand command1 = new SQLiteCommand(" INSERT INTO KindTasvieInvoice (ID,KindTasvieName) VALUES (@ID,@KindTasvieName) ", myConnection);

                command1.Parameters.AddWithValue("@ID", item.ID);
                command1.Parameters.AddWithValue("@KindTasvieName", item.TasvieName);
             
                command1.ExecuteNonQuery();
            }



            // KindParvaz rows go into the KindParvazInvoice table, referenced by
            // Invoice.KindParvaz. There are two rows, with IDs 1 and 2.
            List<KindParvaz> KindParvazs = new List<KindParvaz>();
            KindParvazs.Add(new KindParvaz()
            {
                ID = "1",
                ParvazName = "پرواز داخلی",

            });

            KindParvazs.Add(new KindParvaz()
            {
                ID = "2",
                ParvazName = "پرواز خارجی",

            });

            // Inserts into KindParvazInvoice, whose name differs from the row class, following the
            // same per-row pattern.
            foreach (var item in KindParvazs)
            {
                SQLiteCommand command1 = new SQLiteCommand(" INSERT INTO KindParvazInvoice (ID,ParvazName) VALUES (@ID,@ParvazName) ", myConnection);

                command1.Parameters.AddWithValue("@ID", item.ID);
                command1.Parameters.AddWithValue("@ParvazName", item.ParvazName);
             
                command1.ExecuteNonQuery();
            }



            // KindPardakht rows with IDs 1 through 8, referenced by InvoicePay.KindPardakht. ID
            // 4's name is plain Latin text, the only one in this list.
            List<KindPardakht> KindPardakhts = new List<KindPardakht>();
            KindPardakhts.Add(new KindPardakht()
            {
                ID = "1",
                KindName = "چک",

            });

            KindPardakhts.Add(new KindPardakht()
            {
                ID = "2",
                KindName = "تهاتر",

            });
            KindPardakhts.Add(new KindPardakht()
            {
                ID = "3",
                KindName = "وجه نقد",

            });
            KindPardakhts.Add(new KindPardakht()
            {
                ID = "4",
                KindName = "pos",

            });
            KindPardakhts.Add(new KindPardakht()
            {
                ID = "5",
                KindName = "درگاه پرداخت اینترنتی",

            });
            KindPardakhts.Add(new KindPardakht()
            {
                ID = "6",
                KindName = "کارت به کارت",

            });
            KindPardakhts.Add(new KindPardakht()
            {
                ID = "7",
                KindName = "انتقال به حساب",

            });
            KindPardakhts.Add(new KindPardakht()
            {
                ID = "8",
                KindName = "سایر",

            });


            // Same per-row insert. A duplicate of any of IDs 1 to 8 would stop the loop at that
            // row.
            foreach (var item in KindPardakhts)
            {
                SQLiteCommand command1 = new SQLiteCommand(" INSERT INTO KindPardakht (ID,KindName) VALUES (@ID,@KindName) ", myConnection);

                command1.Parameters.AddWithValue("@ID", item.ID);
                command1.Parameters.AddWithValue("@KindName", item.KindName);
             
                command1.ExecuteNonQuery();
            }



            // Like Status, this list includes ID 0. The IDs run 0 through 3 and are referenced by
            // Invoice.Status.
            List<StatusInvoice> StatusInvoices = new List<StatusInvoice>();
            StatusInvoices.Add(new StatusInvoice()
            {
                ID = "0",
                StatusName = "نامشخص",

            });

            StatusInvoices.Add(new StatusInvoice()
            {
                ID = "1",
                StatusName = "رد شده",

            });
            StatusInvoices.Add(new StatusInvoice()
            {
                ID = "2",
                StatusName = "تایید شده",

            });
            StatusInvoices.Add(new StatusInvoice()
            {
                ID = "3",
                StatusName = "ارسال نشده",

            });


            // Same insert pattern. The string "0" is stored as the integer 0 under the column's
            // INTEGER affinity.
            foreach (var item in StatusInvoices)
            {
                SQLiteCommand command1 = new SQLiteCommand(" INSERT INTO StatusInvoice (ID,StatusName) VALUES (@ID,@StatusName) ", myConnection);

                command1.Parameters.AddWithValue("@ID", item.ID);
                command1.Parameters.AddWithValue("@StatusName", item.StatusName);
             
                command1.ExecuteNonQuery();
            }




            // Three Setting rows with keys invoice_radif_start, invoice_Kind and invoice_Olgoo,
            // each holding the text "1". The Key column is not declared unique, so only the
            // explicit IDs 1, 2 and 3 keep the rows apart.
            List<Setting> settings = new List<Setting>();
            settings.Add(new Setting()
            {
                ID = 1,
                Key = "invoice_radif_start",
                VAlue = "1"

            });

            settings.Add(new Setting()
            {
                ID = 2,
                Key = "invoice_Kind",
                VAlue = "1"

            });
            settings.Add(new Setting()
            {
                ID = 3,
                Key = "invoice_Olgoo",
                VAlue = "1"

            });




            // Last step of seeding. Once it finishes, every lookup table and the Setting table
            // hold their fixed rows, and the constructor closes the connection.
            foreach (var item in settings)
            {
                SQLiteCommand command1 = new SQLiteCommand(" INSERT INTO Setting (ID,Key,Value) VALUES (@ID,@Key,@Value) ", myConnection);

                // Setting.ID is an int, so @ID is bound as an integer rather than as text as in
                // the loops above.
                command1.Parameters.AddWithValue("@ID", item.ID);
                command1.Parameters.AddWithValue("@Key", item.Key);
                // The property is spelled VAlue while the column and parameter are Value. This
                // line is the only place where that mapping is made.
                command1.Parameters.AddWithValue("@Value", item.VAlue);
              
                command1.ExecuteNonQuery();

            }

        }
        /// <summary>
        /// Row holder for the Vahed seed list, used only inside InitFirstDefault to pair an ID with
        /// its name before insertion.
        /// </summary>
        private class Vahed
        {
            public string ID { get; set; }

            public string VahedName { get; set; }
        }
        /// <summary>
        /// Row holder for KindKala seeding. ID is a string that becomes an integer key in the
        /// table.
        /// </summary>
        private class KindKala
        {
            public string ID { get; set; }

            public string KindName { get; set; }
        }
        /// <summary>
        /// Row holder for Status seeding, with the same string-ID shape as the other lookup rows.
        /// </summary>
        private class Status
        {
            public string ID { get; set; }

            public string StatusName { get; set; }
        }

        private class ApplicationSetting
        {
            public string ID { get; set; }

            public string Key { get; set; }
            public string VAlue { get; set; }
        }
        /// <summary>
        /// Row holder for the Setting inserts. It is the only row class whose ID is declared as
        /// int.
        /// </summary>
        private class Setting
        {
            public int ID { get; set; }

            public string Key { get; set; }
            public string VAlue { get; set; }
        }

        /// <summary>
        /// Row holder for KindCustomer seeding.
        /// </summary>
        private class KindCustomer
        {
            public string ID { get; set; }

            public string KindName { get; set; }
        }

        /// <summary>
        /// Row holder for KindInvoice seeding. Its IDs are the values that OlgooInvoice.IDKind
        /// uses.
        /// </summary>
        private class KindInvoice
        {
            public string ID { get; set; }

            public string KindName { get; set; }
        }
        /// <summary>
        /// Row holder for OlgooInvoice seeding. IDKind and Code are strings here but fill INTEGER
        /// NOT NULL columns. A null value would fail the NOT NULL check, and text that does not
        /// look like an integer would be stored as text.
        /// </summary>
        private class OlgooInvoice
        {
            public string ID { get; set; }

            public string IDKind { get; set; }
            public string Code { get; set; }
            public string OlgooName { get; set; }
        }
        /// <summary>
        /// Row holder for MozooInvoice seeding.
        /// </summary>
        private class MozooInvoice
        {
            public string ID { get; set; }

            public string MozooName { get; set; }
        }
        /// <summary>
        /// Row holder for the KindTasvieInvoice table. Its class and property names differ from the
        /// table and column it fills.
        /// </summary>
        private class TasvieInvoice
        {
            public string ID { get; set; }

            public string TasvieName { get; set; }
        }
        /// <summary>
        /// Row holder for the KindParvazInvoice table, filled through the ParvazName column.
        /// </summary>
        private class KindParvaz
        {
            public string ID { get; set; }

            public string ParvazName { get; set; }
        }
        /// <summary>
        /// Row holder for KindPardakht seeding.
        /// </summary>
        private class KindPardakht
        {
            public string ID { get; set; }

            public string KindName { get; set; }
        }
        /// <summary>
        /// Row holder for StatusInvoice seeding. Its IDs start at 0.
        /// </summary>
        private class StatusInvoice
        {
            public string ID { get; set; }

            public string StatusName { get; set; }
        }
    }


}
