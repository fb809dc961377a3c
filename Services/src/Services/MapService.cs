/*
 * Fetches one page of map search results from a remote API and reports the overall result count
 * through a ref parameter. MapData packs the search terms and paging values into a dictionary, and
 * GetMapData posts it and unpacks the reply.
 */
using Helpers;
using Models.BaseModels;
using Models.ViewModels;
using Services.Interfaces;
using System.Collections.Generic;

namespace Services.Services
{
    public class MapService : IMap
    {
        public List<MapDataViewModel> MapData(ref long total,string type, string city, string key, int page = 1, int pagesize = 50)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("city", city);
            dic.Add("keywords", key);
            dic.Add("type", type);
            // Paging values go out as strings: with the defaults, "list" is "50" and "p" is "1".
            dic.Add("list", pagesize.ToString());
            dic.Add("p", page.ToString());
            return GetMapData(ref total,dic);
        }

        private  List<MapDataViewModel> GetMapData(ref long total, Dictionary<string, string> dic)
        {
            string apiurl = "http://api.contacts.example/member5/public/index.php/api/map/map";
            ApiReturnModel<List<MapDataViewModel>> rmodel = RequestHelper.PostRequestParamsDic<ApiReturnModel<List<MapDataViewModel>>>(apiurl, dic);
            // Throwing here happens before total is assigned, so on failure the caller's total
            // keeps the value it had.
            if (rmodel.code != 0)
                throw new CustomerException(rmodel.msg);
            total = rmodel.total;
            return rmodel.data;
        }
    }
}
