namespace Helpers
{
    using System;

    /// <summary>
    /// Holds the signed-in user's profile and session fields in one instance per process, which is
    /// shared through Current.
    /// </summary>
    public class UserInfo
    {
        private static UserInfo _user = null;

        public static UserInfo Current
        {
            get
            {
                // The instance is created on first access and then returned on every later call,
                // so any code that sets its fields changes what all other callers see.
                if (_user == null)
                    _user = new UserInfo();

                return _user;
            }
        }

        public int UserId { get; set; }

        public string UserName { get; set; }

        public string UserKey { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public int Status { get; set; }

        public int IsVip { get; set; }

        public DateTime RegisterTime { get; set; }

        public DateTime? VipAddTime { get; set; }
        
        public DateTime? VipEndTime { get; set; }

        public string Token { get; set; }

        public long Time { get; set; }
    }
}
