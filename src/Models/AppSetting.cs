/*
 * Process-wide static settings: the selected database name, mode flags and the tax-service token
 * that RequestTheToken keeps available.
 */
using System;
using TaxCollectData.Library.Business;
using TaxCollectData.Library.Dto.Content;

namespace SymeNia.Models
{
    public static class AppSetting
    {
        public static string DbName { set; get; }
        public static bool ConnectToTax { set; get; }
        public static bool Demo { set; get; }
        public static bool IsStore { set; get; }
        public static TokenModel TokenTax { set; get; }

        /// <summary>
        /// Discards a token whose ExpiresIn is below 300, then requests a new one if none is left.
        /// For example, ExpiresIn 250 triggers a request, while 600 returns true with no call. Any
        /// exception leaves TokenTax null and returns false.
        /// </summary>
        public static bool RequestTheToken()
        {
            if (AppSetting.TokenTax != null && AppSetting.TokenTax.ExpiresIn < 300)
            {
                AppSetting.TokenTax = null;
            }
            if (AppSetting.TokenTax == null)
            {
                try
                {
                    AppSetting.TokenTax = TaxApiService.Instance.TaxApis.RequestToken();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
                return true;
        }
    }
}
