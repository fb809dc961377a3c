/*
 * Tests the service clients through the HTTP proxy that StandInFixture sets. UserService is
 * covered for sign-up, login, password reset, card activation and contact upload. MapService is
 * covered for filtering and paging, and BelongService for number lookups. QRCodeService and
 * FileUploadService are covered for storing, appending, reading and deleting files. StandIn.Mail
 * supplies the code sent to an address, StandIn.Cards holds accepted cards, and StandIn.Quota sets
 * the storage limit. All three classes share one collection, so they run one at a time against the
 * shared UserInfo.Current.
 */
using Helpers;
using Models.BaseModels;
using Models.Enums;
using Models.ViewModels;
using Server;
using Services;
using Services.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    [Collection("stand-in")]
    public class UserServiceTests
    {
        /// <summary>
        /// Shared by every NewUser call and incremented atomically, so each call gets its own
        /// number.
        /// </summary>
        static int _next;
        readonly UserService _users = new UserService();

        /// <summary>Signs a new user up and in, and keeps its id as the host program does.</summary>
        internal static UserViewModel NewUser(string pwd = "secret")
        {
            var users = new UserService();
            int n = Interlocked.Increment(ref _next);
            // The counter plus eight GUID hex digits keeps addresses unique across runs.
            string email = "user" + n + "." + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            users.RequestValidCodeByEmail(email);
            // The phone is "1370000" and n padded to four digits, so n = 7 gives "13700000007";
            // the code is read from StandIn.Mail after the request.
            users.RegistUser(email, "1370000" + n.ToString("D4"), pwd, StandIn.Mail[email]);
            var user = users.Login(email, pwd);
            // Later service calls rely on the user id left in UserInfo.Current.
            UserInfo.Current.UserId = user.id;
            return user;
        }

        [Fact]
        public void SignUp_WithTheMailedCode()
        {
            string email = "new." + Guid.NewGuid().ToString("N") + "@example.com";
            _users.RequestValidCodeByEmail(email);
            // CanRegister is true before registration and false after it.
            Assert.True(_users.CanRegister(email));

            _users.RegistUser(email, "13600000000", "pw1", StandIn.Mail[email]);

            Assert.False(_users.CanRegister(email));
            Assert.Equal("13600000000", _users.Login(email, "pw1").phone);
        }

        [Fact]
        public void SignIn_KeepsTheReplysTokenAndTime()
        {
            var user = NewUser();

            // Logging in by phone number has to reach the same account as logging in by email.
            var again = _users.Login(user.phone, "secret");

            Assert.Equal(user.id, again.id);
            Assert.Equal(again.token, UserInfo.Current.Token);
            // The stored time is Unix seconds and has to fall within 60 seconds of now.
            Assert.InRange(UserInfo.Current.Time, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 60);
        }

        [Fact]
        public void ForgetPwd_SetsTheNewPassword()
        {
            var user = NewUser("old");
            _users.RequestValidCodeByEmail(user.email);

            _users.ForgetPwd(user.email, "new", StandIn.Mail[user.email]);

            Assert.Equal(user.id, _users.Login(user.email, "new").id);
            // The old password is refused afterwards with the server's message.
            Assert.Equal("用户名或密码错误", Assert.Throws<CustomerException>(() => _users.Login(user.email, "old")).Message);
        }

        [Fact]
        public void WrongCode_ThrowsTheServersMessage()
        {
            var user = NewUser();
            _users.RequestValidCodeByEmail(user.email);
            // The chosen code always differs from the mailed one.
            string wrong = StandIn.Mail[user.email] == "000000" ? "111111" : "000000";

            Assert.Equal("验证码不正确", Assert.Throws<CustomerException>(() => _users.ForgetPwd(user.email, "x", wrong)).Message);
        }

        [Fact]
        public void ActiveCard_RefusedWhileUnpaid_AcceptedWithACardTheServerHolds()
        {
            var user = NewUser();
            // The id in UserInfo.Current is cleared, so activation has to work from the user id
            // argument.
            UserInfo.Current.UserId = 0;
            // The card is refused while StandIn.Cards does not yet hold it.
            Assert.Equal("卡密无效", Assert.Throws<CustomerException>(() => _users.ActiveCard(user.id, "CARD-TEST-1")).Message);

            StandIn.Cards.Add("CARD-TEST-1");
            _users.ActiveCard(user.id, "CARD-TEST-1");

            // The object returned earlier keeps vip 0; only a new login shows 1.
            Assert.Equal(0, user.vip);
            Assert.Equal(1, _users.Login(user.email, "secret").vip);
        }

        [Fact]
        public void PushContactList_KeepsTheList()
        {
            NewUser();
            var list = new List<ContactViewModel>
            {
                new ContactViewModel { Name = "张三", Corporation = "甲公司", Phone = "13800000001", Email = "a@example.com" },
                new ContactViewModel { Name = "李四", Corporation = "乙公司", Phone = "13800000002", Email = "b@example.com" }
            };

            // The reply is the number of contacts stored, as a string.
            Assert.Equal("2", _users.PushContactList(list));
        }
    }

    [Collection("stand-in")]
    public class MapAndBelongTests
    {
        [Fact]
        public void MapData_FiltersPagesAndCounts()
        {
            var map = new MapService();
            long total = 0;
            // total receives the number of matches, 3, and pages of size 2 give 2 items, then 1,
            // with no shared ids.
            var page1 = map.MapData(ref total, "0", "上海", "", 1, 2);
            Assert.Equal(3, total);
            var page2 = map.MapData(ref total, "0", "上海", "", 2, 2);
            Assert.Equal(2, page1.Count);
            Assert.Single(page2);
            Assert.Empty(page1.Select(p => p.id).Intersect(page2.Select(p => p.id)));

            // The platform is passed as the enum's integer in text form; the city is empty and the
            // keyword filters.
            var cafes = map.MapData(ref total, ((int)MapPlatformEnums.Gaode).ToString(), "", "咖啡");
            Assert.Equal(1, total);
            Assert.Equal("衡山路咖啡", cafes.Single().shop_name);
        }

        [Fact]
        public void SearchBelong_OneAndSeveralNumbers()
        {
            var belong = new BelongService();
            var one = belong.SearchBelongByNumber("13926501234");
            Assert.Equal(new[] { "广东", "深圳", "移动" }, new[] { one.Province, one.City, one.Isp });

            var several = belong.SearchBelongByNumbers(new List<string> { "13801001234", "18957001234" });
            // Results come back in the order of the numbers given.
            Assert.Equal(new[] { "北京", "杭州" }, several.Select(a => a.City));
        }

        [Fact]
        public void SearchBelong_UnknownNumberThrows()
        {
            // An unknown number throws instead of returning an empty result.
            Assert.Throws<CustomerException>(() => new BelongService().SearchBelongByNumber("10000000000"));
        }

        [Fact]
        public void GetNumberSegments_OfARegionAndCarrier()
        {
            var segments = new BelongService().GetNumberSegments("广东", "深圳", "联通");
            // The segments are sorted before comparing, so the order the server returns them in
            // does not matter.
            Assert.Equal(new[] { "1302650", "1862650" }, segments.Select(s => s.Number).OrderBy(n => n));
        }
    }

    [Collection("stand-in")]
    public class QrAndFileTests
    {
        readonly QRCodeService _qr = new QRCodeService();

        string Read(string dataUri)
        {
            return _qr.AnalyseQrImage(Utils.GetBytesFromBase64(dataUri));
        }

        [Fact]
        public void QrCodes_MadeAndReadBack()
        {
            string uri = _qr.GenerateQrCodeForString("你好，QR 123");
            // The first four bytes are the PNG signature.
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, Utils.GetBytesFromBase64(uri).Take(4));
            Assert.Equal("你好，QR 123", Read(uri));

            // The decoded contact text has to contain the name, phone and email fields.
            string card = Read(_qr.GenerateQrCodeForCard("张", "三", "13800000000", "甲公司", "经理", "z@example.com"));
            Assert.Contains("N:张;三", card);
            Assert.Contains("TEL:13800000000", card);
            Assert.Contains("EMAIL:z@example.com", card);

            string link = ApiConfig.FileUploadBaseUrl + "files/1/setup.zip";
            Assert.Equal(link, Read(_qr.GenerateDownloadQrCodeForFile(link)));
        }

        [Fact]
        public async Task AnalyseQrImage_FromTheUrlOfAStoredImage()
        {
            byte[] png = Utils.GetBytesFromBase64(_qr.GenerateQrCodeForString("stored code"));
            string name = await new FileUploadService().SaveFileBytesAsync(".png", "", png, 1);

            // AnalyseQrImage also accepts the URL of an image and reads the image from there.
            Assert.Equal("stored code", _qr.AnalyseQrImage(ApiConfig.FileUploadBaseUrl + name.Replace("\\", "/")));
        }

        [Fact]
        public async Task Files_StoredInChunksReadAndDeleted()
        {
            UserServiceTests.NewUser();
            var svc = new FileUploadService();
            // A fresh user has room for 1 KiB.
            Assert.True(await svc.CanUploadAsync(1024));

            // 1,600,000 random bytes from seed 3 give repeatable content large enough to be sent
            // in several chunks.
            byte[] content = new byte[1600000];
            new Random(3).NextBytes(content);
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bin");
            File.WriteAllBytes(file, content);
            string url = await svc.SaveFileAsync(file, 1);
            Assert.StartsWith(ApiConfig.FileUploadBaseUrl, url);
            Assert.Equal(content, new WebClient().DownloadData(url));

            string name = await svc.SaveFileBytesAsync(".txt", "", Encoding.UTF8.GetBytes("abc"), 1);
            // Passing back the returned name appends to that file, so the same name returns and
            // the content becomes "abcdef".
            Assert.Equal(name, await svc.SaveFileBytesAsync(".txt", name, Encoding.UTF8.GetBytes("def"), 1));
            Assert.Equal("abcdef", new WebClient().DownloadString(ApiConfig.FileUploadBaseUrl + name.Replace("\\", "/")));

            Assert.True(await svc.DeleteFileAsync(url));
            // After deletion the file can no longer be fetched, and deleting it a second time
            // throws CustomerException.
            Assert.Throws<WebException>(() => new WebClient().DownloadData(url));
            await Assert.ThrowsAsync<CustomerException>(() => svc.DeleteFileAsync(url));
        }

        [Fact]
        public async Task CanUpload_PastTheQuotaThrowsTheReason()
        {
            // One byte over the quota is refused, and the message gives the reason.
            var ex = await Assert.ThrowsAsync<CustomerException>(() => new FileUploadService().CanUploadAsync(StandIn.Quota + 1));
            Assert.Contains("存储空间不足", ex.Message);
        }
    }
}
