/*
 * General helpers for checking e-mail and phone strings, working out the application folder,
 * decoding base64 with a header, and storing saved logins. SaveLogin keeps a list of UserModel
 * records in userlogin.dat in the application folder. The list is read and written through
 * SerializeHelper, and each password is encrypted with DPAPI before it is stored.
 */
namespace Helpers
{
    using Models.BaseModels;
    using Models.Models;
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.RegularExpressions;

    public class Utils
    {
        public static string StartMode = "";

        public static bool IsEmail(string email)
        {
            // Requires one "@" and a domain that ends in letters. The local part may hold only
            // letters, digits and dots and may be empty, so "@a.com" matches.
            string pattern = @"^[a-zA-Z\d\.]*@[a-zA-Z\d]+\.[a-zA-Z\d\.]*[a-zA-Z]+$";
            Regex reg = new Regex(pattern);
            return reg.IsMatch(email);
        }

        public static string GetCurrentDirectory()
        {
            string folder = System.AppDomain.CurrentDomain.BaseDirectory;

            // Turns every slash into a backslash and leaves exactly one trailing backslash, so
            // "C:/app/" becomes "C:\app\".
            folder = folder.Replace("/", @"\").TrimEnd(new char[] { '\\' }) + @"\";

            return folder;
        }

        public static List<string> MobileNumberHeaders = new List<string>() { "130", "131", "132", "133", "134", "135", "136", "137", "138", "139", "141", "145", "146", "147", "149", "150", "151", "152", "153", "155", "156", "157", "158", "159", "165", "166", "167", "170", "171", "172", "173", "174", "175", "176", "177", "178", "180", "181", "182", "183", "184", "185", "186", "187", "188", "189", "191", "198", "199" };

        /// <summary>
        /// Only the length of 11 and the first three characters are checked against
        /// MobileNumberHeaders; "13812345678" passes and "12012345678" does not.
        /// </summary>
        public static bool IsMobilePhone(string phone)
        {
            if (string.IsNullOrEmpty(phone))
                return false;
            if (phone.Length != 11)
                return false;

            string head = phone.Substring(0, 3);
            return MobileNumberHeaders.Contains(head);
        }

        public static byte[] GetBytesFromBase64(string base64)
        {
            if (string.IsNullOrEmpty(base64))
                throw new CustomerException("参数不合法，base64编码不可能为空");

            // IndexOf returns -1 when there is no comma, so a missing comma and a comma before
            // index 12 both throw; the text after the first comma is what gets decoded.
            int i = base64.IndexOf(",");
            if (i < 12)
                throw new CustomerException("不是合法的base64编码");

            var val = base64.Substring(i + 1);
            // Convert.FromBase64String throws FormatException if the remaining text is not valid
            // base64.
            byte[] bs = Convert.FromBase64String(val);
            return bs;
        }

        public static void WriteToFile(string filename, byte[] bs)
        {
            // FileMode.Create overwrites any existing file with the given bytes.
            FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None);
            fs.Write(bs, 0, bs.Length);

            fs.Close();
            fs.Dispose();
        }


        /// <summary>
        /// Stores or updates a login in userlogin.dat. Any exception is caught and discarded, so
        /// the method returns normally even when nothing was saved.
        /// </summary>
        public static void SaveLogin(string username, string password)
        {
            try
            {
                string filename = Path.Combine(GetCurrentDirectory(), "userlogin.dat");
                // 密码只以当前用户的 DPAPI 密文保存，用 ProtectedData.Unprotect 读回
                password = Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(password), null, DataProtectionScope.CurrentUser));
                List<UserModel> ls = new List<UserModel>();
                if (File.Exists(filename))
                    ls = SerializeHelper.BinaryDeserialize<List<UserModel>>(filename);

                // Names are compared with ordinal ==, so names that differ only in case are kept
                // as separate entries.
                UserModel user = ls.FirstOrDefault(x => x.UserName == username);
                if (user == null)
                    ls.Add(new UserModel() { Id = ls.Count,UserName = username, Password = password });
                else
                {
                    user.Password = password;

                    // An existing user is moved to the front and every Id is renumbered. With
                    // users A, B and C, saving C gives the order C, A, B with Ids 0, 1 and 2.
                    ls.Remove(user);
                    ls.Insert(0, user);

                    int index = 0;
                    foreach (var item in ls)
                        item.Id = index++;
                }

                SerializeHelper.BinarySerialize(filename, ls);
            }
            catch(Exception)
            {
            }
        }

    }
}
