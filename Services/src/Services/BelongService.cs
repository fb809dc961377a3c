/*
 * Looks up phone number location data. Each method joins BelongBaseUrl with its PhoneArea path and
 * fills only the PhoneAreaParamsModel fields its query needs. It posts them with
 * RequestHelper.PostRequest and returns the reply's data. A nonzero reply code becomes a
 * CustomerException carrying the server's message, while HTTP failures already throw inside
 * RequestHelper.
 */
using Services.Interfaces;
using System.Collections.Generic;
using Newtonsoft.Json;
using Models.ViewModels;
using Models.ParamsModels;
using Models.BaseModels;

namespace Services.Services
{
    public class BelongService : IBelong
    {
        public PhoneAreaViewModel SearchBelongByNumber(string num)
        {
            var url = ApiConfig.BelongBaseUrl + ApiConfig.PhoneAreaByNumber;

            var par = new PhoneAreaParamsModel
            {
                Number = num
            };

            var ret = RequestHelper.PostRequest<ApiReturnModel<PhoneAreaViewModel>>(url, par);

            if (ret.code != 0)
                throw new CustomerException(ret.msg);

            return ret.data;
        }

        /// <summary>
        /// The whole list goes in one request, and the returned list comes back as the server built
        /// it, with its own order and count.
        /// </summary>
        public  List<PhoneAreaViewModel> SearchBelongByNumbers(List<string> nums)
        {
            var url = ApiConfig.BelongBaseUrl + ApiConfig.PhoneAreasByNumbers;

            var par = new PhoneAreaParamsModel
            {
                NumberList = nums
            };

            var ret = RequestHelper.PostRequest<ApiReturnModel<List<PhoneAreaViewModel>>>(url, par);

            if (ret.code != 0)
                throw new CustomerException(ret.msg);

            return ret.data;
        }

        /// <summary>
        /// Only the three filter fields are set; the number fields stay unset.
        /// </summary>
        public  List<PhoneAreaViewModel> GetNumberSegments(string province, string city, string isp)
        {
            var url = ApiConfig.BelongBaseUrl + ApiConfig.GetNumberSegments;

            var par = new PhoneAreaParamsModel
            {
                Province = province,
                City = city,
                Isp = isp
            };

            var ret = RequestHelper.PostRequest<ApiReturnModel<List<PhoneAreaViewModel>>>(url, par);

            if (ret.code != 0)
                throw new CustomerException(ret.msg);

            return ret.data;
        }
    }
}
