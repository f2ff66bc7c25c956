/*
 * Holds one entry of an update list: its description, name, remote and local paths, target version
 * and size, plus a previously installed version, a must-update flag and download byte counters.
 * The constructor fixes the identifying values, and later code can change only the version, flag,
 * size and counters. The counters are public fields that are also exposed through matching
 * properties.
 */
using System;

namespace NorlaLin
{
    public class UpdateList
    {
       
        /// <summary>
        /// Public, so the description can be changed directly even though Desc has no setter.
        /// </summary>
        public string _desc;
        
        private string _Name;
        private string _RemotePath;
        private string _version;
        private string _oldversion;
        private bool _bUpdate;
        private string _LocolPath;
        private Int64 _size;
        private bool _Reboot;            //是否重启
        public Int64 _TotalGetBytes;      //总共下载字节数
        public Int64 _GetBytes;           //已经下载字节

        public string Desc
        {
            get
            {
                return _desc;
            }
        }

        public string Name
        {
            get
            {
                return _Name;
            }
        }
    
        public string RemotePath
        {
            get
            {
                return _RemotePath;
            }
        }
        public string Version
        {
            get
            {
                return _version;
            }
        }

        /// <summary>
        /// Starts null and is set after construction, unlike Version, which the constructor fixes.
        /// </summary>
        public string OldVersion
        {
            get
            {
                return _oldversion;
            }
            set
            {
                _oldversion = value;
            }
        }

        /// <summary>
        /// Defaults to false until a caller sets it.
        /// </summary>
        public bool MustUpdate
        {
            get
            {
                return _bUpdate;
            }
            set
            {
                _bUpdate = value;
            }
        }

        public string LocolPath
        {
            get
            {
                return _LocolPath;
            }
        }

        /// <summary>
        /// Starts at the constructor's lsize but can be replaced later.
        /// </summary>
        public Int64 Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
            }
        }

        public bool Reboot
        {
            get
            {
                return _Reboot;
            }
        }

        public Int64 TotalGetBytes
        {
            get
            {
                return _TotalGetBytes;
            }
            set
            {
                _TotalGetBytes = value;
            }
        }

        public Int64 GetBytes
        {
            get
            {
                return _GetBytes;
            }
            set
            {
                _GetBytes = value;
            }
        }


        /// <summary>
        /// Arguments come in this order: description, name, remote path, local path, version, size,
        /// so version follows local path. Every string is trimmed, so a null string argument throws
        /// a NullReferenceException. OldVersion, MustUpdate and both byte counters keep their
        /// defaults of null, false and 0.
        /// </summary>
        public UpdateList(string strDesc, string strname, string strRemotePath, string strLocolPath, string strversion,Int64 lsize)
        {
            _desc = strDesc.Trim();
            _Name = strname.Trim();
            _RemotePath = strRemotePath.Trim();
            _version = strversion.Trim();
            _size = lsize;
            _LocolPath = strLocolPath.Trim();

        }
    }
}
