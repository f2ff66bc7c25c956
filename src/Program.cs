using System;
using System.Linq;
using System.Windows.Forms;
using System.Data.SqlClient;
namespace NorlaLin
{
    static class Program
    {
   
        static System.Threading.Mutex mutex;     //定义互斥量
         [STAThread]
        static void Main()
        {
            // 程序检测到有没呢的东西auto ，就自己进去做事情

            string[] cmdArgs = Environment.GetCommandLineArgs();

            // Only an argument "auto" after the program's own path (the Run entry's "APP.exe auto")
            // switches on unattended mode.
            if(cmdArgs.Skip(1).Contains("auto"))
            {
                Common.isAuto = 1;
            }
            
               // Blocks until the main cost window closes.
               Application.Run(new frmCost_Apps());
        }
    }
}
