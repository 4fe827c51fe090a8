/*
 * Two flat shapes of company data. ForList holds what a company list needs, including CharName,
 * BgColor and DbName, with the numeric Status beside its StatusName text. ForExportExcel holds a
 * fuller record, and each of its properties carries a DisplayName that Utilities.GetDisplayName
 * returns in place of the property name.
 */
using System.ComponentModel;

namespace SymeNia.ViewModels
{
    public class CompanyViewModel
    {
        public class ForList
        {
            public int ID { get; set; }
            public string CompanyName { get; set; }
            public string CharName { get; set; }
            public string BgColor { get; set; }
            public string CodeEghtesadi { get; set; }
            public string IdTax { get; set; }
            public string Tell { get; set; }
            public string DbName { get; set; }
            public int Status { get; set; }
            public string StatusName { get; set; }
        }
        /// <summary>
        /// Compared with ForList, it adds PvKey, PostalCode, Address, CodeShobe, SabtGharardadId
        /// and CodeGomrokEzhar and leaves out CharName, BgColor and DbName.
        /// </summary>
        public class ForExportExcel
        {
            [DisplayName("کد")]
            public int ID { get; set; }

            [DisplayName("نام شرکت")]
            public string CompanyName { get; set; }
            [DisplayName("کد اقتصادی")]
            public string CodeEghtesadi { get; set; }
            [DisplayName("شناسه یکتا حافظه مالیاتی")]
            public string IdTax { get; set; }
            [DisplayName("کلید خصوصی")]
            public string PvKey { get; set; }
            [DisplayName("کد پستی")]
            public string PostalCode { get; set; }
            [DisplayName("آدرس")]
            public string Address { get; set; }
            [DisplayName("تلفن")]
            public string Tell { get; set; }
            [DisplayName("کد شعبه")]
            public string CodeShobe { get; set; }
            [DisplayName("شناسه یکتا ثبت قرارداد")]
            public string SabtGharardadId { get; set; }
            [DisplayName("کد گمرک محل اظهار")]
            public string CodeGomrokEzhar { get; set; }

            [DisplayName("کد وضعیت")]
            public int Status { get; set; }
            [DisplayName("نام وضعیت")]
            public string StatusName { get; set; }
        }
    }
}
