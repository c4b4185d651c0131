using System;
using System.IO;

namespace Zalralix.Data
{
    /// <summary>
    /// The usage log: one tab-separated line per event (start, stop, tab, module, update...) in the
    /// log file that its config names.
    /// </summary>
    public class ZalralixLog : IDisposable
    {
        static ZalralixLog instance;
        static readonly object instanceLock = new object();

        public static ZalralixLog getInstance()
        {
            lock (instanceLock)
                return instance ?? (instance = new ZalralixLog());
        }

        ZalralixLogConfig config = new ZalralixLogConfig("Player", "", "");
        public ZalralixLogConfig Config
        {
            get { return config; }
            set { config = value; }
        }

        public void writeToLogFile(string eventName, string objectName, string value, string extra)
        {
            string line = string.Join("\t", DateTime.Now.ToString("s"), config.SchoolName ?? "", eventName, objectName, value, extra);
            lock (instanceLock)
                File.AppendAllText(config.LogFile, line + Environment.NewLine);
        }

        public void Dispose()
        {
            lock (instanceLock)
                if (instance == this)
                    instance = null;
        }
    }

    /// <summary>
    /// Where the usage log goes and what it carries: the data source names the log file.
    /// </summary>
    public class ZalralixLogConfig
    {
        readonly string dataSource;
        readonly string parameter;

        public ZalralixLogConfig(string dataSource, string parameter, string extra)
        {
            this.dataSource = dataSource;
            this.parameter = parameter;
        }

        public string SchoolName { get; set; }
        public string Parameter { get { return parameter; } }

        internal string LogFile
        {
            get { return Path.Combine(ImgPersistance.StoreFolder(ImgPersistance.MachinePrivateStore), dataSource + ".log"); }
        }

        public string FilesizeMB
        {
            get
            {
                FileInfo file = new FileInfo(LogFile);
                return (file.Exists ? file.Length / 1048576.0 : 0).ToString("0.00");
            }
        }
    }
}
