// Stand-in for an application delivered by the portal's download center (packed under the app's
// own exe name): when started it appends "NAME ARGS" to $STUB_CALLS (default /tmp/stub_calls.log).
using System;
using System.IO;

namespace DemoApp
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string log = Environment.GetEnvironmentVariable("STUB_CALLS");
            string name = Path.GetFileName(typeof(Program).Assembly.Location);
            File.AppendAllText(string.IsNullOrEmpty(log) ? "/tmp/stub_calls.log" : log, name + " " + string.Join(" ", args) + Environment.NewLine);
            return 0;
        }
    }
}
