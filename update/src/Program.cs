/*
 * Applies an update package from the console. The first argument names a zip file in the download
 * folder beside the executable. That zip is extracted into the folder one level above, and the
 * program then counts down five seconds before exiting.
 */
using System;
using System.IO;
using System.Threading;

namespace update
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("开始执行升级程序……");
            Thread.Sleep(1000);
            Console.WriteLine("正在验证升级程序，请稍候……");
            Thread.Sleep(1000);
            
            if (args.Length == 0)
            {
                Console.WriteLine("没有传递必要的参数");
            }
            else
            {
                string file = args[0];
                string folder = Utils.GetCurrentDirectory();

                file = Path.Combine(folder, "download", file);

                if(!File.Exists(file))
                {
                    Console.WriteLine("升级文件不存在");
                }
                else if (!file.ToLower().EndsWith(".zip"))
                {
                    Console.WriteLine("升级文件格式不正确");
                }
                else
                {
                    string updateFolder = "\\update";
                    folder = folder.Substring(0, folder.Length - updateFolder.Length);
                    CompressHelper.UnZip(file, folder);
                    Console.WriteLine("升级完成！");
                }
            }
            Console.WriteLine("5秒后自动退出……");
            Console.Write("5 ");
            Thread.Sleep(1000);
            Console.Write("4 ");
            Thread.Sleep(1000);
            Console.Write("3 ");
            Thread.Sleep(1000);
            Console.Write("2 ");
            Thread.Sleep(1000);
            Console.Write("1 ");
            Thread.Sleep(1000);
        }
    }
}
