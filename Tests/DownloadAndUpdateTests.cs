/*
 * Tests downloading and unpacking updates. DownloadTests first store a file through
 * FileUploadService, then fetch it with DownloadHelper. They check the file size, the progress
 * events, a single completion, and the bytes written to disk. UpdateTests copy update.exe into a
 * fresh folder layout and run it under mono with a package name. They then check its console
 * messages and which files it unpacked.
 */
using Download;
using Download.Models;
using Services;
using Services.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Joining this collection makes the class share the StandInFixture, which sets the proxy
    /// before any request. Tests in one collection run one at a time.
    /// </summary>
    [Collection("stand-in")]
    public class DownloadTests
    {
        [Fact]
        public async Task DownloadHelper_WritesEachRangeAtItsOffset()
        {
            // The content is random with a fixed seed, so every run uses the same bytes. At
            // 2,500,000 bytes it is not a multiple of 1 MiB, so the last range is partial.
            byte[] content = new byte[2500000];
            new Random(5).NextBytes(content);
            string source = HelpersTests.NewFolder() + ".bin";
            File.WriteAllBytes(source, content);
            string url = await new FileUploadService().SaveFileAsync(source, 1);

            var counts = new List<long>();
            int completes = 0;
            var done = new TaskCompletionSource<DownloadCompleteEventArgs>();
            using (var helper = new DownloadHelper(url, HelpersTests.NewFolder()))
            {
                Assert.Equal(content.Length, helper.FileSize);
                helper.DownloadedBytes += (s, e) => counts.Add(e.DownloadedCount);
                helper.DownloadComplete += (s, e) => { completes++; done.TrySetResult(e); };

                helper.DownloadAsync();

                // If completion never fires, the 60-second delay wins the race and Assert.Same
                // fails instead of the test hanging.
                Assert.Same(done.Task, await Task.WhenAny(done.Task, Task.Delay(60000)));
                Assert.Equal(content.Length, (await done.Task).Total);
                // Progress is expected once per 1,048,576-byte range as a running total:
                // 1,048,576, then 2,097,152, then 2,500,000 after the last 402,848 bytes.
                Assert.Equal(new long[] { 1048576, 2097152, 2500000 }, counts);
                // Completion has to be raised exactly once, even though several ranges finish.
                Assert.Equal(1, completes);
                Assert.Equal(content, File.ReadAllBytes(helper.DownloadedFileName));
            }
        }

        /// <summary>A UI thread that is blocked: what is posted to it never runs.</summary>
        class BlockedUiContext : SynchronizationContext
        {
            /// <summary>
            /// The callback is dropped, so anything posted here never runs; a helper created on
            /// this thread must not wait for posted work, or the Join below times out.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
            }
        }

        [Fact]
        public async Task DownloadHelper_EmptyFileCompletes_AndAUiThreadCanMakeAHelper()
        {
            string name = await new FileUploadService().SaveFileBytesAsync(".txt", "", new byte[0], 1);
            // The stored name can contain backslashes, which are turned into URL slashes before it
            // is appended to the base URL.
            string url = ApiConfig.FileUploadBaseUrl + name.Replace("\\", "/");

            var made = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new BlockedUiContext());
                new DownloadHelper(url, HelpersTests.NewFolder()).Dispose();
            }) { IsBackground = true };
            made.Start();
            // False here means creating or disposing the helper hung on the blocked context.
            Assert.True(made.Join(30000));

            var done = new TaskCompletionSource<DownloadCompleteEventArgs>();
            using (var helper = new DownloadHelper(url, HelpersTests.NewFolder()))
            {
                helper.DownloadComplete += (s, e) => done.TrySetResult(e);
                helper.DownloadAsync();

                Assert.Same(done.Task, await Task.WhenAny(done.Task, Task.Delay(30000)));
                // A zero-length file still completes, with a Total of 0, IsComplete set, and an
                // empty file on disk.
                Assert.Equal(0, (await done.Task).Total);
                Assert.True(helper.IsComplete);
                Assert.Equal(0, new FileInfo(helper.DownloadedFileName).Length);
            }
        }

        [Fact]
        public void DownloadHelper_EmptyUrlOrOneWithoutASlashIsRefused()
        {
            // The constructor throws ArgumentException both for an empty URL and for one with no
            // '/'.
            Assert.Throws<ArgumentException>(() => new DownloadHelper("", HelpersTests.NewFolder()));
            Assert.Throws<ArgumentException>(() => new DownloadHelper("setup.zip", HelpersTests.NewFolder()));
        }
    }

    public class UpdateTests
    {
        /// <summary>A copy of update.exe in a folder named update, inside an app folder inside root.</summary>
        static string Layout(out string root)
        {
            // A new GUID folder per call keeps runs from seeing each other's files.
            root = Path.Combine(Path.GetTempPath(), "update-" + Guid.NewGuid().ToString("N"));
            string update = Path.Combine(root, "app", "update");
            Directory.CreateDirectory(Path.Combine(update, "download"));
            // The layout is root/app/update, with an empty download folder; update.exe and
            // SharpZipLib come from the test output folder.
            foreach (var f in new[] { "update.exe", "ICSharpCode.SharpZipLib.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, f), Path.Combine(update, f));
            return update;
        }

        static Process Run(string update, string arg = "")
        {
            // The path is quoted so spaces in the temp path survive, and the optional package name
            // follows it.
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(update, "update.exe") + "\" " + arg)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            // MONO_IOMAP lets Mono map Windows-style paths; LANG and the UTF-8 output encoding
            // keep the Chinese messages readable.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables["LANG"] = "C.UTF-8";
            return Process.Start(psi);
        }

        [Fact]
        public void Update_UnpacksIntoTheFolderAboveUpdate()
        {
            string root;
            string update = Layout(out root);
            // The third entry, "../escaped.txt", would land outside the app folder if its path
            // were followed.
            HelpersTests.WriteZip(Path.Combine(update, "download", "v2.zip"),
                "app.config", "new", "lib/plugins/p.txt", "plugin", "../escaped.txt", "bad");

            // ReadToEnd returns only when the process closes its output, so the files are in place
            // before the checks.
            string output = Run(update, "v2.zip").StandardOutput.ReadToEnd();

            Assert.Contains("升级完成", output);
            string app = Path.Combine(root, "app");
            Assert.Equal("new", File.ReadAllText(Path.Combine(app, "app.config")));
            Assert.Equal("plugin", File.ReadAllText(Path.Combine(app, "lib", "plugins", "p.txt")));
            // The entry that climbs out of the app folder must not be written next to it.
            Assert.False(File.Exists(Path.Combine(root, "escaped.txt")));
        }

        [Fact]
        public void Update_NoArgumentMissingPackageOrNotZip()
        {
            string root;
            string update = Layout(out root);
            File.WriteAllText(Path.Combine(update, "download", "v2.txt"), "x");

            // All three runs start at once, and each output is read to its end afterwards; the
            // runs cover no argument, a missing package, and a package that is not a zip.
            var runs = new[] { Run(update), Run(update, "none.zip"), Run(update, "v2.txt") };
            var outputs = runs.Select(p => p.StandardOutput.ReadToEnd()).ToArray();

            Assert.Contains("没有传递必要的参数", outputs[0]);
            Assert.Contains("升级文件不存在", outputs[1]);
            Assert.Contains("升级文件格式不正确", outputs[2]);
            // None of the three runs may report that the upgrade finished.
            Assert.DoesNotContain(outputs, o => o.Contains("升级完成"));
        }
    }
}
