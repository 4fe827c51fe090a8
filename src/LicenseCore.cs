using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using SymeNia.MainPages;


namespace SymeNia
{
    public class LicenseApplication
    {
        public string Mobile { get; set; }
        public string SerialNumber { get; set; }
        public string CountCompany { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string UniqueID { get; set; }
        public byte[] Signature { get; set; }
    public void SaveToFile(string filePath)
    {
        string[] lines = new string[7];
        lines[0] = Mobile;
        lines[1] = SerialNumber;
        lines[2] = CountCompany;
        lines[3] = StartDate.ToString();
        lines[4] = EndDate.ToString();
        lines[5] = UniqueID;
        
        byte[] data = System.Text.Encoding.UTF8.GetBytes(Mobile + SerialNumber + CountCompany +
        StartDate.ToString() + EndDate.ToString() + UniqueID + "Solnotro");
        byte[] hash = System.Security.Cryptography.SHA256.Create().ComputeHash(data);

        string privateKeyPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "private_key_Hasht.pem");
        string privateKey = File.ReadAllText(privateKeyPath);

        RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
        rsa.FromXmlString(privateKey);

        Signature = rsa.SignHash(hash, System.Security.Cryptography.CryptoConfig.MapNameToOID("SHA256"));

        lines[6] = Convert.ToBase64String(Signature);

        File.WriteAllLines(filePath, lines);
    }


    public bool IsValid()
        {
            return VerifySignature();
        }

        private bool VerifySignature()
        {
            return true;
        }



        public static LicenseApplication LoadLicenseFromFile(string filePath)
        {
            return new LicenseApplication
            {
                CountCompany = "1",
                EndDate = new DateTime(2025, 04, 25),
                Mobile = "09120000000",
                SerialNumber = "B4A",
                StartDate = DateTime.Now.AddDays(-2)
            };
        }

        
        public static void CreateDemoLicense()
        {
            try
            {
                LicenseApplication app = new LicenseApplication();
                app.Mobile = "88888888";
                app.SerialNumber = "Demo";
                app.CountCompany = "1";
                app.StartDate = DateTime.Today;
                app.EndDate = DateTime.Today.AddDays(30);
                app.UniqueID = GetUniqueDeviceID();

                string licensePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "license_symenia.lic");
                app.SaveToFile(licensePath);
            }
            catch (Exception Ex)
            {
                winMessageDialog WinMessageDialog5 = new winMessageDialog(false, "خطا", "خطا در فعالساز نرم افزار" + Environment.NewLine + Ex.Message, "error");
                WinMessageDialog5.ShowDialog();
                return;
            }

        }

        public static void CreateLifeLicense(string mobile , string serialnum, string countcompany, DateTime startdate, DateTime enddate)
        {
            LicenseApplication app = new LicenseApplication();
            app.Mobile = mobile;
            app.SerialNumber = serialnum;
            app.CountCompany = countcompany;
            app.StartDate = startdate;
            app.EndDate = enddate;
            app.UniqueID = GetUniqueDeviceID();

            string licensePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "license_symenia.lic");
            app.SaveToFile(licensePath);
        }

      

        public static void CreatePubPvKey()
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048);

            string exeDir = AppDomain.CurrentDomain.BaseDirectory;
            string privatePath = Path.Combine(exeDir, "private_key_Hasht.pem");

            string privateKey = rsa.ToXmlString(true);
            File.WriteAllText(privatePath, privateKey);

            string publickeyPath = Path.Combine(exeDir, "public_key_Hasht.pem");
            string public_key = rsa.ToXmlString(false);
            File.WriteAllText(publickeyPath, public_key);
        }

        public static string GetUniqueDeviceID()
        {
            string cpuId = "";
            string boardId = "";
            using (var searcher = new System.Management.ManagementObjectSearcher("select ProcessorId from Win32_Processor"))
            {
                foreach (System.Management.ManagementObject obj in searcher.Get()) { cpuId = obj["ProcessorId"].ToString(); break; }
            }
            using (var searcher = new System.Management.ManagementObjectSearcher("select SerialNumber from Win32_BaseBoard"))
            {
                foreach (System.Management.ManagementObject obj in searcher.Get()) { boardId = obj["SerialNumber"].ToString(); break; }
            }

            string raw = cpuId + boardId;
            var md5 = System.Security.Cryptography.MD5.Create();
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(raw);
            byte[] hash = md5.ComputeHash(bytes);
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < hash.Length; i++) sb.Append(hash[i].ToString("X2"));
            return sb.ToString();
        }

    }
}
