/*
 * Downloads the product's package on a background thread started by the constructor: it reads the
 * package URL into memory, then writes the whole package to the machine-private store. A static
 * counter tracks running downloads across all instances. The static TerminateDownload flag cancels
 * every running download at its next read. Completed or Failed is set before the final event.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace Zalralix.Data
{
    /// <summary>
    /// Downloads one product's package into &lt;uid&gt;.mod in the machine-private store on a worker
    /// thread, raising ProgressUpdated (sender: this package) as it goes and once at the end.
    /// </summary>
    public class ModulePackage
    {
        /// <summary>
        /// Incremented in the constructor and decremented in finally, so failed and cancelled
        /// downloads are counted down too.
        /// </summary>
        static int downloads;
        public static bool DownloadInProgress { get { return downloads > 0; } }
        public static bool TerminateDownload { get; set; }

        readonly Product product;
        public Product Product { get { return product; } }
        public bool Completed { get; private set; }
        public bool Failed { get; private set; }
        public int DownloadPercent { get; private set; }

        public event EventHandler ProgressUpdated;

        public ModulePackage(Product product)
        {
            this.product = product;
            // Counted before the thread starts, so DownloadInProgress is already true when the
            // constructor returns.
            Interlocked.Increment(ref downloads);
            new Thread(Download) { IsBackground = true }.Start();
        }

        void Download()
        {
            // Product attaches its handler under this lock right after construction.
            lock (product) { }
            Connection.UsingConnection();
            try
            {
                MemoryStream data = new MemoryStream();
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(product.PackageURL);
                request.Proxy = ImgPersistance.Instance.Proxy;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    byte[] buffer = new byte[16384];
                    int read;
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (TerminateDownload)
                            throw new OperationCanceledException();
                        data.Write(buffer, 0, read);
                        // With a ContentLength of 200000, after two full 16384-byte reads this
                        // gives 32768 × 100 / 200000 = 16. When the length is unknown, it stays 0
                        // and no progress is raised until the end.
                        int percent = response.ContentLength > 0 ? (int)(data.Length * 100 / response.ContentLength) : 0;
                        // 100 is held back so it is reported only after the file is written.
                        if (percent != DownloadPercent && percent < 100)
                        {
                            DownloadPercent = percent;
                            Raise();
                        }
                    }
                }
                // Nothing is written until the whole body has arrived, so a cancelled or failed
                // download creates no file here.
                using (Stream file = ImgPersistance.Instance.CreateMachinePrivateFile(product.UID + ".mod"))
                    data.WriteTo(file);
                DownloadPercent = 100;
                Completed = true;
            }
            catch (Exception e)
            {
                HttpWebResponse response = e is WebException ? ((WebException)e).Response as HttpWebResponse : null;
                // A 407 from the proxy changes the proxy setting, but this download still counts
                // as failed.
                if (response != null && response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                    ImgPersistance.Instance.SetProxy(true);
                Failed = true;
            }
            finally
            {
                Connection.NoLongerUsingConnection();
                Interlocked.Decrement(ref downloads);
            }
            // Raised after finally, so handlers already see the counter decremented and the
            // connection released.
            Raise();
        }

        void Raise()
        {
            EventHandler handler = ProgressUpdated;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
