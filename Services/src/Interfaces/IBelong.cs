/*
 * Declares lookups that map one number string, or a list of them, to PhoneAreaViewModel results.
 */
using Models.ViewModels;
using System.Collections.Generic;

namespace Services.Interfaces
{
    public interface IBelong
    {
        PhoneAreaViewModel SearchBelongByNumber(string num);
        List<PhoneAreaViewModel> SearchBelongByNumbers(List<string> nums);
    }
}
