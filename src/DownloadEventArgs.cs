/*
 * Carries the UpdateList describing one update file to download event handlers.
 */
using System;

namespace NorlaLin
{
    public class DownloadEventArgs : EventArgs
    {
        public readonly UpdateList Update; //Update的文件信息

        public DownloadEventArgs(UpdateList downloadUpdate)
        {
            this.Update = downloadUpdate;
        }
    }
}
