/*
 * Declares account operations: requesting a code for an email address, registering, logging in to
 * get a UserViewModel, and resetting a password.
 */
using Models.ViewModels;

namespace Services.Interfaces
{
    public interface IUser
    {
        void RequestValidCodeByEmail(string email);
        void RegistUser(string email, string phone, string pwd, string code);
        UserViewModel Login(string username, string pwd);
        void ForgetPwd(string email, string pwd, string code);
    }
}
