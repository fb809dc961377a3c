/*
 * Works with the file storage service through FileUpload.FileUpload: it checks an upload size,
 * uploads a disk file in chunks or a byte array in one call, and deletes by URL. Each method runs
 * its blocking calls inside Task.Factory.StartNew and sends UserInfo.Current's id, token and time
 * with every request. It stores the reply's token and time before the next request. A nonzero code
 * throws CustomerException, which reaches the caller at the await.
 */
using Helpers;
using Models.BaseModels;
using Newtonsoft.Json;
using Services.Interfaces;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Services.Services
{
    public class FileUploadService
    {
        public async Task<bool> CanUploadAsync(long size)
        {
            var task = Task.Factory.StartNew<bool>(() =>
            {
                var svc = new FileUpload.FileUpload();

                var par = new FileUpload.CanUploadParamsModel
                {
                    userid = UserInfo.Current.UserId,
                    token = UserInfo.Current.Token,
                    time = UserInfo.Current.Time,
                    TotalSize = size
                };
                // Only the user id and size are logged; the token and time stay out of the log.
                Log4NetHelper.Info("CanUploadAsync:" + JsonConvert.SerializeObject(new { par.userid, par.TotalSize }));
               

                var ret = svc.CanUpload(par);
                if (ret.code != 0)
                    throw new CustomerException(ret.msg);

                UserInfo.Current.Token = ret.token;
                UserInfo.Current.Time = ret.time;

                // A zero code can still refuse the upload; data is then false and the reason
                // arrives in Tag.
                if (ret.data)
                    return true;
                else
                    throw new CustomerException(ret.Tag.ToString());
            });

            await task;

            if (task.IsCompleted)
                return task.Result;
            else
                return false;
        }

        public async Task<string> SaveFileAsync(string filename, int type)
        {
            if (!System.IO.File.Exists(filename))
                throw new System.IO.FileNotFoundException();

            var task = Task.Factory.StartNew<string>(() =>
            {
                var fileInfo = new System.IO.FileInfo(filename);
                var stream = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                var svc = new FileUpload.FileUpload();

                long total = stream.Length;

                // Chunks are 1 MiB, and a smaller file is read as one buffer of its exact size. An
                // empty file reads 0 bytes, sends nothing and yields just the base address.
                int chunk = 1048576;
                if (total < chunk)
                    chunk = (int)total;

                byte[] bs = new byte[chunk];

                string fileno = "";

                int length = stream.Read(bs, 0, chunk);

                while (length > 0)
                {
                    // A short final chunk is trimmed so the last request carries no stale bytes
                    // from the previous read.
                    if (length < chunk)
                        bs = bs.Take(length).ToArray();

                    total -= length;

                    var par = new FileUpload.UploadFileModel
                    {
                        userid = UserInfo.Current.UserId,
                        token = UserInfo.Current.Token,
                        time = UserInfo.Current.Time,
                        UploadType = type,
                        FileName = fileno,
                        Extension = fileInfo.Extension,
                        Bytes = bs
                    };

                    // The first request has an empty FileName, and the number the service returns
                    // is sent with every later chunk. For example, 2,621,440 bytes go out as
                    // 1,048,576, then 1,048,576, then 524,288, with total falling to 1,572,864,
                    // 524,288 and 0.
                    var ret = svc.SaveFile(par);
                    if (ret.code != 0)
                        throw new CustomerException(ret.msg);

                    UserInfo.Current.Token = ret.token;
                    UserInfo.Current.Time = ret.time;

                    if (string.IsNullOrEmpty(fileno))
                        fileno = ret.data;

                    // The final read asks only for the remaining bytes, which keeps length below
                    // chunk and triggers the trim above.
                    if (total <= 0)
                        break;
                    else if (total >= length)
                        length = stream.Read(bs, 0, chunk);
                    else
                        length = stream.Read(bs, 0, (int)total);
                }
                stream.Close();
                // Backslashes become slashes so the number can be appended to FileUploadBaseUrl;
                // DeleteFileAsync reverses both steps.
                fileno = fileno.Replace("\\", "/");
                return fileno;
            });

            await task;

            if (task.IsCompleted)
            {
                var url = ApiConfig.FileUploadBaseUrl + task.Result;
                return url;
            }
            else
                return "";
        }

        public async Task<string> SaveFileBytesAsync(string ext,string filename, byte[] bs, int type)
        {
            var task = Task.Factory.StartNew<string>(() =>
            {
                var svc = new FileUpload.FileUpload();

                var par = new FileUpload.UploadFileModel
                {
                    userid = UserInfo.Current.UserId,
                    token = UserInfo.Current.Token,
                    time = UserInfo.Current.Time,
                    UploadType = type,
                    FileName = filename,
                    Extension = ext,
                    Bytes = bs
                };

                var ret = svc.SaveFile(par);
                if (ret.code != 0)
                    throw new CustomerException(ret.msg);

                UserInfo.Current.Token = ret.token;
                UserInfo.Current.Time = ret.time;

                // The service's data is returned as is, without the base address that
                // SaveFileAsync adds.
                return ret.data;
            });

            await task;

            if (task.IsCompleted)
            {
                return task.Result;
                
            }
            else
                return "";
        }

        public async Task<bool> DeleteFileAsync(string url)
        {
            var task = Task.Factory.StartNew(() =>
            {
                var svc = new FileUpload.FileUpload();
                // For example, base plus "a/b.png" becomes "a\b.png".
                var fileno = url.Replace(ApiConfig.FileUploadBaseUrl, "").Replace("/", "\\");

                var par = new FileUpload.UploadFileModel
                {
                    userid = UserInfo.Current.UserId,
                    token = UserInfo.Current.Token,
                    time = UserInfo.Current.Time,
                    FileName = fileno
                };

                var ret = svc.DeleteFile(par);
                if (ret.code != 0)
                    throw new CustomerException(ret.msg);

                UserInfo.Current.Token = ret.token;
                UserInfo.Current.Time = ret.time;
            });

            await task;

            return task.IsCompleted;
        }
    }
}
