/*
 * Groups three shapes of customer data as nested classes with no logic. ForInvice is a short form
 * with Display-labelled fields. ForList adds identifiers, styling strings, and type and status
 * codes next to their names. ForExportExcel carries the fullest field set with DisplayName
 * captions. The outer class holds no state, so only the nested types carry data.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace SymeNia.ViewModels
{
    public class CustomerViewModel
    {
        public CustomerViewModel()
        {

        }

        /// <summary>
        /// Display(Name) comes from DataAnnotations, unlike the DisplayName attribute that
        /// ForExportExcel uses, so code reading captions must look for the matching attribute.
        /// </summary>
        public class ForInvice
        {
            [Display(Name = "نام طرف حساب")]
            public string CustomerName { get; set; }


            [Display(Name = "کد حسابداری")]
            public long Code { get; set; }


            [Display(Name = "تلفن")]
            public string Tell { get; set; }


            [Display(Name = "آدرس")]
            public string Address { get; set; }
        }

        /// <summary>
        /// Has no attributes, so consumers see raw property names; Kind and Status are numeric
        /// codes stored beside KindName and StatusName, and nothing here keeps each pair in step.
        /// </summary>
        public class ForList
        {
            public long ID { get; set; }
            public long Code { get; set; }
            public string CharName { get; set; }
            public string BgColor { get; set; }
            public string CustomerName { get; set; }
            public int Kind { get; set; }
            public string KindName { get; set; }
            public string NationalCode { get; set; }
            public string CodeEghtesadi { get; set; }
            public string CodePosti { get; set; }
            public string Tell { get; set; }
            public int Status { get; set; }
            public string StatusName { get; set; }

        }

        /// <summary>
        /// Adds Address, CodeShobe and PassportId beyond ForList, and drops CharName and BgColor.
        /// </summary>
        public class ForExportExcel
        {
            [DisplayName("کد")]
            public long ID { get; set; }

            [DisplayName("کد حسابداری")]
            public long Code { get; set; }

            [DisplayName("نام طرف حساب")]
            public string CustomerName { get; set; }

            [DisplayName("کد نوع")]
            public int Kind { get; set; }

            [DisplayName("نام نوع")]
            public string KindName { get; set; }

            [DisplayName("شناسه ملی")]
            public string NationalCode { get; set; }

            [DisplayName("کد اقتصادی")]
            public string CodeEghtesadi { get; set; }

            [DisplayName("کد پستی")]
            public string CodePosti { get; set; }

            [DisplayName("تلفن")]
            public string Tell { get; set; }

            [DisplayName("آدرس")]
            public string Address { get; set; }

            [DisplayName("کد شعبه")]
            public string CodeShobe { get; set; }

            [DisplayName("شماره گذرنامه")]
            public string PassportId { get; set; }

            [DisplayName("کد وضعیت")]
            public int Status { get; set; }

            [DisplayName("نام وضعیت")]
            public string StatusName { get; set; }

        }
    }
}
