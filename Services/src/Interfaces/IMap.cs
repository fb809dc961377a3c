/*
 * Declares a paged map search that also hands back the total hit count through a ref parameter.
 */
using Models.ViewModels;
using System.Collections.Generic;

namespace Services.Interfaces
{
    public interface IMap
    {
        List<MapDataViewModel> MapData(ref long total, string type, string city, string key, int page = 1, int pagesize = 50);
    }
}
