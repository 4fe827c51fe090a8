/*
 * Static helpers shared across the application: defaults for empty text, conversions between
 * Persian-calendar and Gregorian dates and their text forms, a reversible number encoding,
 * DisplayName lookup, input checks, version text, PBKDF2 password hashing and random strings. The
 * date helpers share one text form, year/MM/dd then HH:mm:ss after a space. winDatePicker writes
 * that form, and ConvertToMiladiWithTimeText and DateWithTimeFormated read it back.
 */
namespace SymeNia
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO.Compression;
    using System.Linq;
    using System.Management;
    using System.Net.NetworkInformation;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Windows;
    using System.Windows.Controls;
    using Label = System.Windows.Controls.Label;
    using MessageBox = System.Windows.MessageBox;
    public static class Utilities
    {
        /// <summary>
        /// Trims first, so whitespace-only input also becomes "0" and a non-empty result comes back
        /// trimmed. A null string throws NullReferenceException at Trim. OneIfEmpty and
        /// VahedCodeIfEmpty follow the same steps, each with its own default.
        /// </summary>
        public static string ZeroIfEmpty(this string txt)
        {
            //txt type allways is string
            txt = txt.Trim();
            if (!string.IsNullOrEmpty(txt))
            {
                return txt;
            }
            else return "0";
        }
        public static string OneIfEmpty(this string txt)
        {
            //txt type allways is string
            txt = txt.Trim();
            if (!string.IsNullOrEmpty(txt))
            {
                return txt;
            }
            else return "1";
        }
        public static string VahedCodeIfEmpty(this string txt)
        {
            //txt type allways is string
            txt = txt.Trim();
            if (!string.IsNullOrEmpty(txt))
            {
                return txt;
            }
            else return "1627";
        }
        /// <summary>
        /// Reads the DateTime's year, month, day and time fields as Persian-calendar values and
        /// returns the Gregorian DateTime they name. The input must already hold Persian numbers,
        /// as ConvertToShamsi produces.
        /// </summary>
        public static DateTime ConvertToMiladi(this DateTime date)
        {
            PersianCalendar pc = new PersianCalendar();
            return pc.ToDateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, date.Millisecond);
        }
        /// <summary>
        /// Expects year/month/day with no time part, and takes the time from the current clock.
        /// Fewer than three parts, or parts that are not numbers, throw, and IsDatePersia relies on
        /// that.
        /// </summary>
        public static DateTime ConvertToMiladiText(string persianDate)
        {
            string[] dr = persianDate.Split('/');

            PersianCalendar pc = new PersianCalendar();
            return pc.ToDateTime(int.Parse(dr[0]),
                int.Parse(dr[1]),
                int.Parse(dr[2]), DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond);
        }

        /// <summary>
        /// Builds text from the Persian date and parses it back with DateTime.Parse, so the
        /// result's fields hold Persian numbers, and the parse follows the current culture.
        /// </summary>
        public static DateTime ConvertToShamsi(this DateTime date)
        {
            PersianCalendar pc = new PersianCalendar();
            int year = pc.GetYear(date);
            int month = pc.GetMonth(date);
            int day = pc.GetDayOfMonth(date);
            return DateTime.Parse(year.ToString() + "/" + month.ToString("00") + "/" + day.ToString("00") + " " + date.Hour.ToString("00") + ":" + date.Minute.ToString("00") + ":" + date.Second.ToString("00"));
        }
        /// <summary>
        /// Month, day and time are padded to two digits, so month 3 and day 5 become 03 and 05; the
        /// year is written unpadded.
        /// </summary>
        public static string ConvertToShamsiText(this DateTime date)
        {
            PersianCalendar pc = new PersianCalendar();
            int year = pc.GetYear(date);
            int month = pc.GetMonth(date);
            int day = pc.GetDayOfMonth(date);
            return year.ToString() + "/" + month.ToString("00") + "/" + day.ToString("00") + " " + date.Hour.ToString("00") + ":" + date.Minute.ToString("00") + ":" + date.Second.ToString("00");
        }
        /// <summary>
        /// Null or empty input becomes the year-1 default. Otherwise a single space must separate
        /// the date from the time, and the time needs three colon parts, or Split indexing or
        /// int.Parse throws. Milliseconds are always 0.
        /// </summary>
        public static DateTime ConvertToMiladiWithTimeText(string persianDateAndTime)
        {
            if (persianDateAndTime == "" || persianDateAndTime == null)
            {
                persianDateAndTime = "0001/01/01 00:00:00";
            }
            var firstSplit = persianDateAndTime.Split(' ');
            string[] dr = firstSplit[0].Split('/');
            string[] tm = firstSplit[1].Split(':');

            PersianCalendar pc = new PersianCalendar();
            return pc.ToDateTime(int.Parse(dr[0]),
                int.Parse(dr[1]),
                int.Parse(dr[2]), int.Parse(tm[0]), int.Parse(tm[1]), int.Parse(tm[2]), 0);
        }


        /// <summary>
        /// XORs the number with a random key from 1 to 99 and appends the key as two digits: number
        /// 10 with key 7 gives 13, so the result is "1307". DecryptNumber splits off the last two
        /// digits and XORs again to get 10 back.
        /// </summary>
        public static string EncryptNumber(int number)
        {
            Random random = new Random();
            int key = random.Next(1, 100);
            int n = number ^ key;
            return Convert.ToString(n) + key.ToString("00");
        }

        public static int DecryptNumber(string encryptedString)
        {

            int encryptedInt = Convert.ToInt32(encryptedString.Substring(0, (encryptedString.Length - 2)));
            int key = Convert.ToInt32(encryptedString.Substring((encryptedString.Length - 2)));

            int n = encryptedInt ^ key;
            return n;

        }
        /// <summary>
        /// Looks the property up on typeof(T), the compile-time type, so a property declared only
        /// on a subclass is not found. A missing property or a missing attribute returns
        /// propertyName itself.
        /// </summary>
        public static String GetDisplayName<T>(this T model, string propertyName)
        {
            var property = typeof(T).GetProperty(propertyName);
            if (property == null) return propertyName;

            var pbAttribute = property.GetCustomAttribute<DisplayNameAttribute>();
            if (pbAttribute == null) return propertyName;

            return pbAttribute.DisplayName;


        }
        public static bool IsNumeric(object value)
        {
            if (value == null)
            {
                value = "";
            }
            decimal result;
            return decimal.TryParse(value.ToString(), out result);
        }
        /// <summary>
        /// The date counts as valid when ConvertToMiladiText succeeds. Its result is printed and
        /// parsed again, and any exception, such as from a bad month or day, returns false.
        /// </summary>
        public static bool IsDatePersia(object value)
        {
            bool isDatePersia;
            try
            {
                if (value == null)
                {
                    value = "";
                }
                DateTime result;
                isDatePersia = DateTime.TryParse(Utilities.ConvertToMiladiText(value.ToString()).ToString(), out result);
            }
            catch (Exception)
            {
                isDatePersia = false;
            }

            return isDatePersia;
        }
        public static string DateFormated(string value)
        {
            string[] dr = value.Split('/');
            return int.Parse(dr[0]).ToString("0000") + "/" + int.Parse(dr[1]).ToString("00") + "/" + int.Parse(dr[2]).ToString("00") + " " + DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00");
        }
        public static string DateWithTimeFormated(string dateAndTime)
        {
            if (dateAndTime == "" || dateAndTime == null)
            {
                dateAndTime = "0001/01/01 00:00:00";
            }
            var firstSplit = dateAndTime.Split(' ');
            string[] dr = firstSplit[0].Split('/');
            string[] tm = firstSplit[1].Split(':');
            return int.Parse(dr[0]).ToString("0000") + "/" + int.Parse(dr[1]).ToString("00") + "/" + int.Parse(dr[2]).ToString("00") + " " + int.Parse(tm[0]).ToString("00") + ":" + int.Parse(tm[1]).ToString("00") + ":" + int.Parse(tm[2]).ToString("00");
        }
        public static bool CheckVersionForUpdate(string version)
        {
            return false;
        }
        public static string GetVersionApp()
        {
            Version currentVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            return string.Format("{0}.{1}.{2}.{3}", currentVersion.Major, currentVersion.Minor, currentVersion.Build, currentVersion.Revision);
        }
        public static string GetSerialApp()
        {

            return "B4A";

        }
        // The user's password is kept as "pbkdf2$salt$hash" (PBKDF2-SHA256, base64); a password saved before as plain text still opens.
        public static string HashPassword(string password)
        {
            // A fresh 16-byte salt on each call means the same password hashes differently each
            // time; CheckPassword reads the salt back out of the stored string.
            byte[] salt = RandomNumberGenerator.GetBytes(16);
            byte[] hash = Rfc2898DeriveBytes.Pbkdf2(password, salt, 100000, HashAlgorithmName.SHA256, 32);
            return "pbkdf2$" + Convert.ToBase64String(salt) + "$" + Convert.ToBase64String(hash);
        }
        /// <summary>
        /// Anything that is not three $-separated parts starting with pbkdf2 is compared as plain
        /// text. The iteration count, SHA-256 and 32-byte length must match HashPassword.
        /// FixedTimeEquals returns false when the lengths differ, and bad base64 throws
        /// FormatException.
        /// </summary>
        public static bool CheckPassword(string password, string stored)
        {
            string[] parts = (stored ?? "").Split('$');
            if (parts.Length != 3 || parts[0] != "pbkdf2")
                return stored == password;
            byte[] hash = Rfc2898DeriveBytes.Pbkdf2(password, Convert.FromBase64String(parts[1]), 100000, HashAlgorithmName.SHA256, 32);
            return CryptographicOperations.FixedTimeEquals(hash, Convert.FromBase64String(parts[2]));
        }
        /// <summary>
        /// Draws from 26 capital letters and 10 digits. A length of 0 gives an empty string, and a
        /// negative length throws.
        /// </summary>
        public static string RandomString(int length)
        {
            Random random = new Random();
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            return new string(Enumerable.Repeat(chars, length).Select(s => s[random.Next(s.Length)]).ToArray());
        }
    }

}
