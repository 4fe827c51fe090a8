/*
 * Holds three shapes of item data as nested classes with no logic. ForInvice is a short
 * Display-labelled form, and ForList is a list row with styling strings and status. ForExportExcel
 * is the full set with DisplayName captions, including the value-added and other levy rates. The
 * outer class carries no state.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace SymeNia.ViewModels
{
    public class KalaViewModel
    {
        public KalaViewModel()
        {

        }

        /// <summary>
        /// Vahed here is the unit as a string, while ForExportExcel stores Vahed as an int code
        /// with VahedName beside it, so the two cannot be copied across by property name alone.
        /// </summary>
        public class ForInvice
        {
            [Display(Name = "نام کالا")]
            public string KalaName { get; set; }


            [Display(Name = "کد حسابداری")]
            public long Code { get; set; }


            [Display(Name = "شناسه")]
            public string TaxId { get; set; }


            [Display(Name = "واحد")]
            public string Vahed { get; set; }
        }

        /// <summary>
        /// Exposes the unit only as VahedName and has no Kind, unlike ForExportExcel.
        /// </summary>
        public class ForList
        {
            public long ID { get; set; }
            public long Code { get; set; }
            public string CharName { get; set; }
            public string BgColor { get; set; }
            public string TaxId { get; set; }
            public string KalaName { get; set; }
            public string VahedName { get; set; }
            public string StatusName { get; set; }
            public int Status { get; set; }

        }

        public class ForExportExcel
        {
            [DisplayName("کد")]
            public long ID { get; set; }

            [DisplayName("شناسه کالا/خدمت")]
            public string TaxId { get; set; }

            [DisplayName("نام کالا/خدمت")]
            public string KalaName { get; set; }

            [DisplayName("کد حسابداری")]
            public long Code { get; set; }

            [DisplayName("نوع")]
            public int Kind { get; set; }

            [DisplayName("نام نوع")]
            public string KindName { get; set; }

            [DisplayName("کد واحد")]
            public int Vahed { get; set; }

            [DisplayName("نام واحد")]
            public string VahedName { get; set; }

            /// <summary>
            /// Rates are doubles; nothing here limits their range or says whether they are
            /// fractions or percentages.
            /// </summary>
            [DisplayName("نرخ ارزش افزوده")]
            public double NerkhArzesh { get; set; }

            [DisplayName("نرخ سایر وجوه")]
            public double NerkhVojooh { get; set; }

            [DisplayName("موضوع سایر وجوه")]
            public string MozooVojooh { get; set; }

            [DisplayName("موضوع سایر مالیات")]
            public string MozooSaierMaliat { get; set; }

            [DisplayName("نرخ سایر مالیات")]
            public double NerkhSaierMaliat { get; set; }

            [DisplayName("کد وضعیت")]
            public int Status { get; set; }

            [DisplayName("نام وضعیت")]
            public string StatusName { get; set; }
        }
    }
}
