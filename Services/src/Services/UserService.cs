/*
 * Wraps account operations as form posts to one member endpoint and tells them apart only by the
 * "type" entry in each request dictionary. Every method builds a fresh dictionary, hands it to
 * RequestHelper.PostRequestParamsDic and reads a reply whose code is zero on success. All methods
 * except CanRegister turn a non-zero code into a CustomerException carrying the reply's msg, while
 * CanRegister folds it into a boolean. The class itself keeps no state between calls.
 */
using Models.BaseModels;
using Models.ViewModels;
using Services.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Services.Services
{
    public class UserService : IUser
    {
        /// <summary>
        /// The method only returns or throws, and nothing from a successful reply is used beyond
        /// its code.
        /// </summary>
        public void RequestValidCodeByEmail(string email)
        {
            string apiurl = "http://api.contacts.example/member/index.php/Client";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("type", "validcode");
            dic.Add("email", email);
            BaseApiReturnModel rmodel = RequestHelper.PostRequestParamsDic<BaseApiReturnModel>(apiurl, dic);
            if (rmodel.code != 0)
                throw new CustomerException(rmodel.msg);
        }
        /// <summary>
        /// This method is not part of IUser, so callers need the concrete type. Any non-zero code
        /// yields false rather than an exception, whatever msg says.
        /// </summary>
        public bool CanRegister(string username)
        {
            string apiurl = "http://api.contacts.example/member/index.php/Client";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("type", "QueryUnique");
            dic.Add("username", username);
            BaseApiReturnModel rmodel = RequestHelper.PostRequestParamsDic<BaseApiReturnModel>(apiurl, dic);
           
            return rmodel.code == 0;

        }
        /// <summary>
        /// The password and code strings are sent unchanged, with no local validation before the
        /// post.
        /// </summary>
        public void RegistUser(string email, string phone, string pwd, string code)
        {
            string apiurl = "http://api.contacts.example/member/index.php/Client";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("type", "register");
            dic.Add("email", email);
            dic.Add("phone", phone);
            dic.Add("password", pwd);
            dic.Add("code", code);
            BaseApiReturnModel rmodel = RequestHelper.PostRequestParamsDic<BaseApiReturnModel>(apiurl, dic);
            if (rmodel.code != 0)
                throw new CustomerException(rmodel.msg);
        }
        /// <summary>
        /// On code 0 the reply's data is returned as it is, and none of its fields are checked
        /// locally.
        /// </summary>
        public UserViewModel Login(string username, string pwd)
        {
            string apiurl = "http://api.contacts.example/member/index.php/Client";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("type", "login");
            dic.Add("username", username);
            dic.Add("password", pwd);
            ApiReturnModel<UserViewModel> rmodel = RequestHelper.PostRequestParamsDic<ApiReturnModel<UserViewModel>>(apiurl, dic);
            if (rmodel.code != 0)
                throw new CustomerException(rmodel.msg);
            return rmodel.data;
        }

        /// <summary>
        /// The request has the same shape as RegistUser without the phone entry and uses type
        /// "forget"; a non-zero code aborts with CustomerException.
        /// </summary>
        public void ForgetPwd(string email, string pwd, string code)
        {
            string apiurl = "http://api.contacts.example/member/index.php/Client";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("type", "forget");
            dic.Add("email", email);
            dic.Add("password", pwd);
            dic.Add("code", code);
            BaseApiReturnModel rmodel = RequestHelper.PostRequestParamsDic<BaseApiReturnModel>(apiurl, dic);
            if (rmodel.code != 0)
                throw new CustomerException(rmodel.msg);
        }

        /// <summary>
        /// The int id is sent as its decimal string, so 42 becomes "42".
        /// </summary>
        public void ActiveCard(int id, string cardpwd)
        {
            string apiurl = "http://api.contacts.example/member/index.php/Client";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("type", "card");
            dic.Add("id", id.ToString());
            dic.Add("cardpwd", cardpwd);
            BaseApiReturnModel rmodel = RequestHelper.PostRequestParamsDic<BaseApiReturnModel>(apiurl, dic);
            if (rmodel.code != 0)
                throw new CustomerException(rmodel.msg);
        }

        /// <summary>
        /// On success the reply's data string is returned. A null list makes Select throw
        /// ArgumentNullException before any request is made.
        /// </summary>
        public string PushContactList(List<ContactViewModel> list)
        {
            string apiurl = "http://api.contacts.example/member/index.php/Client";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Each contact is projected onto the server's field names: Corporation becomes company
            // and Phone becomes mobile, and other ContactViewModel members are dropped.
            var templist = list.Select(x => new
            {
                name = x.Name,
                company = x.Corporation,
                mobile = x.Phone,
                email = x.Email
            }).ToList();
            // The list is serialised as one JSON array string: one contact gives
            // [{"name":..,"company":..,"mobile":..,"email":..}], and an empty list gives "[]".
            dic.Add("list", Newtonsoft.Json.JsonConvert.SerializeObject(templist));
            dic.Add("type", "PhoneInsert");
            ApiReturnModel<string> rmodel = RequestHelper.PostRequestParamsDic<ApiReturnModel<string>>(apiurl, dic);
            if (rmodel.code != 0)
                throw new CustomerException(rmodel.msg);
            return rmodel.data;
        }
    }
}
