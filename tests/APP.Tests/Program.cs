/*
 * Runs the xunit tests of this assembly in-process, one at a time, or only the types named on the
 * command line. It prints a PASS, SKIP or FAIL line for each test and a total, and returns exit
 * code 0 only when no test failed.
 */
using System;
using System.Threading;
using Xunit.Runners;

namespace APP.Tests
{
    /// <summary>
    /// 测试入口：测试程序与 APP.exe 及其运行时文件放在同一目录（Application.StartupPath），由 xunit 的 AssemblyRunner 运行全部测试。
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The tests create forms and controls on this thread, and Windows Forms expects a
        /// single-threaded apartment.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            int passed = 0, failed = 0, skipped = 0;
            var done = new ManualResetEvent(false);
            // 不释放 runner：Mono 下在 xunit 线程收尾时释放它会偶尔崩溃
            var runner = AssemblyRunner.WithoutAppDomain(typeof(Program).Assembly.Location);
            {
                runner.OnTestPassed = i => { passed++; Console.WriteLine("[PASS] " + i.TestDisplayName); };
                runner.OnTestSkipped = i => { skipped++; Console.WriteLine("[SKIP] " + i.TestDisplayName); };
                runner.OnTestFailed = i =>
                {
                    failed++;
                    Console.WriteLine("[FAIL] " + i.TestDisplayName + "\n  " + i.ExceptionMessage + "\n" + i.ExceptionStackTrace);
                };
                // The callbacks run on xunit's threads and only count and print, so Main must
                // block here until execution completes.
                runner.OnExecutionComplete = i => done.Set();
                runner.Start(new AssemblyRunnerStartOptions { TypesToRun = args, Parallel = false });
                done.WaitOne();
                // The runner can still be busy after OnExecutionComplete has fired, so the loop
                // polls every 100 ms until it reports Idle before the totals are printed.
                while (runner.Status != AssemblyRunnerStatus.Idle)
                {
                    Thread.Sleep(100);
                }
            }
            Console.WriteLine(passed + " passed, " + failed + " failed");
            return failed == 0 ? 0 : 1;
        }
    }
}
