/*
 * Checks the data layer against a running server: public files on the machine, account creation
 * and login, the product catalogue, store downloads and purchases, module installation, saving and
 * restoring state, and proxy handling. Every fact works through the shared ImgPersistance
 * singleton, so a login, the catalogue and saved settings carry over between facts. Accounts are
 * made fresh with a random address and logged in through the real login form, driven by a timer.
 * Store actions are posted as the browser would post them, and the account's products are
 * refreshed afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Zalralix.Data;

namespace Zalralix.Tests
{
    /// <summary>The data layer against the server stand-in that run-tests.sh starts.</summary>
    public class DataTests
    {
        /// <summary>
        /// The one password given to every account these facts create, and typed into the login
        /// form.
        /// </summary>
        internal const string Password = "Abc123";
        static ImgPersistance Data { get { return ImgPersistance.Instance; } }

        internal static string NewAccount(out string uid)
        {
            // Twelve characters from a new GUID keep each address unique across facts and runs;
            // uid goes back to the caller, error only feeds the assertion message, and salt is not
            // used.
            string email = "t" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@school.test", error, salt;
            Assert.True(new ImgDBConnection(null, null, null).CreateNewUser(email, Password, "Test School", out error, out uid, out salt), error);
            return email;
        }

        /// <summary>Logs a new account in through the login form, filled and clicked once it shows.</summary>
        static string LogIn(out bool loggedIn)
        {
            string uid, email = NewAccount(out uid);
            // The 50 ms timer ticks only while UserLogin runs a message loop for the login form.
            // It disposes itself on the first tick that finds the form visible, so the form is
            // filled and submitted once.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.OfType<CreateAccount>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                timer.Dispose();
                form.Controls.Find("R_Email", true)[0].Text = email;
                form.Controls.Find("R_Password", true)[0].Text = Password;
                // The skinned button can't take focus, so PerformClick would not click it.
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form.Controls.Find("OK", true)[0], new object[] { EventArgs.Empty });
            };
            timer.Start();
            loggedIn = Data.UserLogin();
            return uid;
        }

        static Product Find(string name)
        {
            // Single fails the fact if the name is missing or occurs twice.
            return Data.AllProducts.Single(p => p.Name == name);
        }

        /// <summary>What the front end's browser posts to the store page.</summary>
        internal static void Store(string method, Product p)
        {
            // The post carries the product UID and the current user ID, and the account's products
            // are refreshed afterwards so Owned reflects the store's answer.
            using (WebClient web = new WebClient())
                web.UploadString(Data.Server, "lang=eng&method=" + method + "&product=" + p.UID + "&user=" + Data.UserID + "&ivpw=0&version=1");
            Data.UpdateAccountProducts();
        }

        [Fact]
        public void CreateTruncatesAPublicFileThatIsOpenForReading()
        {
            using (Stream s = Data.CreateMachinePublicFile("pub_test.dat"))
                s.Write(new byte[] { 1, 2, 3 }, 0, 3);
            // The reader stays open while Create opens the same file again. Create must truncate
            // in place, so the reader sees a length of 1 instead of 3.
            using (Stream read = Data.OpenMachinePublicFile("pub_test.dat"))
            using (Stream write = Data.CreateMachinePublicFile("pub_test.dat"))
            {
                write.WriteByte(9);
                write.Flush();
                Assert.Equal(1, read.Length);
            }
            Data.DeleteMachinePublicFile("pub_test.dat");
            Assert.False(Data.PublicMachineFileExists("pub_test.dat"));
        }

        [Fact]
        public void AnAccountIsCreatedOnceForAnEmail()
        {
            string uid, error, uid2, salt, email = NewAccount(out uid);
            // A user ID is 36 characters, the length of a GUID written with hyphens.
            Assert.Equal(36, uid.Length);
            // A second account for the same address is refused, and the error names the address.
            Assert.False(new ImgDBConnection(null, null, null).CreateNewUser(email, Password, "Other", out error, out uid2, out salt));
            Assert.Contains(email, error);
        }

        [Fact]
        public void TheLoginFormLogsTheAccountIn()
        {
            bool loggedIn;
            string uid = LogIn(out loggedIn);
            // A password login sets UserLoggedIn and leaves UserLoggedInWithoutPassword false; the
            // ID and school name come from the new account.
            Assert.True(loggedIn && ImgPersistance.UserLoggedIn && !ImgPersistance.UserLoggedInWithoutPassword);
            Assert.Equal(uid, Data.UserID);
            Assert.Equal("Test School", Data.UserName);
        }

        [Fact]
        public void AWrongPasswordIsRefused()
        {
            string uid, error, email = NewAccount(out uid);
            ImgDBConnection connection = new ImgDBConnection(null, null, null);
            // The salt is found for an existing address, but the ident lookup with a wrong
            // password returns null and leaves the connection without a UserID.
            Assert.NotNull(connection.RecoverUserSalt(email, out error));
            Assert.Null(connection.RecoverUserIdent(email, "Wrong123", 0, out error));
            Assert.Null(connection.UserID);
        }

        [Fact]
        public void AQueryThatFailedIsAskedAgainOnceTheServerAnswers()
        {
            // The query cache is cleared and the server pointed at port 1 on localhost, where
            // nothing listens, so the first query fails, and finally restores the address even if
            // the assertion throws. The second call must reach the server again, so a failed
            // answer must not have been cached.
            string server = ImgDBConnection.db_server;
            Data.QueryCache.Clear();
            ImgDBConnection.db_server = "http://localhost:1/";
            try
            {
                Assert.False(Data.GetVideoDetails());
            }
            finally
            {
                ImgDBConnection.db_server = server;
            }
            Assert.True(Data.GetVideoDetails());
            Assert.True(Find("Volcanoes").VideoAvaliable);
        }

        [Fact]
        public void TheCatalogueIsReadIntoProducts()
        {
            Data.UpdateAllProducts();
            // Four products are expected. The checks cover decimal price, a four-part version, the
            // date, the category and author, and the three flags.
            Assert.Equal(4, Data.AllProducts.Length);
            Product volcanoes = Find("Volcanoes");
            Assert.Equal(4.99m, volcanoes.Price);
            Assert.Equal(new Version(2, 0, 1, 0), volcanoes.MetadataVersion);
            Assert.Equal(new DateTime(2014, 11, 20), volcanoes.Date);
            Assert.Equal("Earth Science", volcanoes.CategoryMinor);
            Assert.Equal("Lorrevex Learning", volcanoes.GetAuthorName());
            Assert.True(volcanoes.VideoAvaliable && !volcanoes.LessonAvaliable && volcanoes.Official);
            // Paddles is read into the AndroidVersion enum, and the hardware entry is flagged with
            // ProductIsHardware.
            Assert.Equal(AndroidVersion.ICE_CREAM_SANDWICH, Find("Human Heart").Paddles);
            Assert.True(Find("BUILD data").ProductIsHardware);
        }

        [Fact]
        public void AFreeModuleInstallsWithItsProgressButGetsNoKey()
        {
            bool loggedIn;
            LogIn(out loggedIn);
            Product solar = Find("Solar System");
            // Deleting the download folder makes the install start from nothing, so progress has
            // to climb to 100.
            solar.DeleteDownloadDirectory();
            Store("download", solar);
            Assert.True(solar.Owned);

            List<int> progress = new List<int>();
            ManualResetEvent done = new ManualResetEvent(false);
            ModulePackage package = solar.InstallModule;
            package.ProgressUpdated += (s, e) => { progress.Add(package.DownloadPercent); if (package.Completed || package.Failed) done.Set(); };
            Assert.True(done.WaitOne(20000));
            Assert.True(package.Completed && solar.ModuleInstalled);
            // More than two updates ending at 100 shows the download reported its progress in
            // steps, and the installed version must equal the catalogue's metadata version.
            Assert.True(progress.Count > 2 && progress.Last() == 100);
            Assert.Equal(solar.MetadataVersion, solar.InstalledVersion);

            // A free module gets no product key, so no module stream is given for the user.
            Assert.False(solar.ValidProductKeyInstalled());
            Assert.Null(solar.GetModuleStream(Data.UserID));
        }

        [Fact]
        public void SavingTheStateLeavesARunningDownloadToItsProduct()
        {
            bool loggedIn;
            LogIn(out loggedIn);
            Product solar = Find("Solar System");
            solar.DeleteDownloadDirectory();
            Store("download", solar);
            ManualResetEvent done = new ManualResetEvent(false);
            ModulePackage package = solar.InstallModule;
            package.ProgressUpdated += (s, e) => { if (package.Completed || package.Failed) done.Set(); };
            // The package may have finished before the handler was attached, so its state is
            // checked once more to avoid waiting for an event that never comes.
            if (package.Completed || package.Failed)
                done.Set();
            // the list refresh saves on its worker thread while the rows read the download
            Thread saving = new Thread(() => { while (!done.WaitOne(0)) Data.WriteChangesToFile(); }) { IsBackground = true };
            saving.Start();
            // The test thread keeps reading InstallModule while the saving loop runs, and each
            // read must return the same package object. DeleteSettingsFile then removes what the
            // loop wrote.
            while (saving.IsAlive)
                Assert.Same(package, solar.InstallModule);
            Data.DeleteSettingsFile();
            Assert.True(package.Completed);
            Assert.Equal(solar.MetadataVersion, solar.InstalledVersion);
        }

        [Fact]
        public void APaidProductIsNeverOwned()
        {
            bool loggedIn;
            LogIn(out loggedIn);
            Product volcanoes = Find("Volcanoes");
            Store("purchase", volcanoes);
            Store("download", volcanoes);
            // Purchasing and then downloading through the store doesn't make a priced product
            // owned, so there is no install package and no download URL.
            Assert.False(volcanoes.Owned);
            Assert.Null(volcanoes.InstallModule);
            Assert.Null(Data.GetDownloadURL(volcanoes.UID));
        }

        [Fact]
        public void TheSavedStateRestoresTheAccountAndCatalogueWithoutThePassword()
        {
            bool loggedIn;
            string uid = LogIn(out loggedIn);
            Data.WriteChangesToFile();
            // Activator with nonPublic true builds a second ImgPersistance, and its private
            // Initialise loads the state just written. The settings file is deleted before the
            // assertions run.
            ImgPersistance restored = (ImgPersistance)Activator.CreateInstance(typeof(ImgPersistance), true);
            typeof(ImgPersistance).GetMethod("Initialise", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(restored, null);
            Data.DeleteSettingsFile();
            Assert.Equal(uid, restored.UserID);
            // The restored catalogue must list the same product UIDs in the same order.
            Assert.Equal(Data.AllProducts.Select(p => p.UID), restored.AllProducts.Select(p => p.UID));
        }

        /// <summary>A system proxy for every address; a WebProxy never proxies the loopback address of the server stand-in.</summary>
        class Asking : IWebProxy
        {
            readonly Uri address;
            public Asking(Uri address) { this.address = address; }
            public ICredentials Credentials { get; set; }
            /// <summary>
            /// Every destination, loopback included, goes to the one proxy address, and IsBypassed
            /// exempts no host.
            /// </summary>
            public Uri GetProxy(Uri destination) { return address; }
            public bool IsBypassed(Uri host) { return false; }
        }

        [Fact]
        public void AProxyAskedForAtTheFirstCallOfAStartIsCheckedAtTheHomeServer()
        {
            // a system proxy that answers every request with 407
            TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            // Each connection is read up to the blank line that ends the headers and answered with
            // 407 and a close. Stopping the listener makes AcceptTcpClient throw SocketException,
            // which ends the thread.
            new Thread(() =>
            {
                try
                {
                    while (true)
                        using (TcpClient client = proxy.AcceptTcpClient())
                        {
                            StreamReader request = new StreamReader(client.GetStream());
                            while (request.ReadLine().Length > 0) { }
                            byte[] reply = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 407 Proxy Authentication Required\r\nProxy-Authenticate: Basic realm=\"x\"\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                            client.GetStream().Write(reply, 0, reply.Length);
                        }
                }
                catch (SocketException) { }
            }) { IsBackground = true }.Start();
            // Saving the singleton's private static field and setting it to null makes the next
            // Instance access run start-up again under the asking proxy. The finally block
            // restores the instance and the system proxy and stops the listener.
            FieldInfo instance = typeof(ImgPersistance).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
            object running = instance.GetValue(null);
            IWebProxy system = WebRequest.DefaultWebProxy;
            string reason = null;
            try
            {
                WebRequest.DefaultWebProxy = new Asking(new Uri("http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port));
                instance.SetValue(null, null);
                // the proxy typed in bypasses local addresses, so the check reaches the server directly
                List<string> messages = FrontendTests.Answering(() => Assert.NotNull(ImgPersistance.Instance), form =>
                {
                    reason = form.Controls.Find("proxyTextWarning", true)[0].Text;
                    FrontendTests.FillIn(form, "ProxyText", "http://127.0.0.1:1");
                    FrontendTests.Click(form.Controls.Find("OK", true)[0]);
                    if (form.Visible)
                        FrontendTests.Click(form.Controls.Find("Cancel", true)[0]);
                });
                // Answering's returned list must be empty.
                Assert.Empty(messages);
                Assert.Equal("A proxy server is needed to reach the internet.", reason);
                // The warning explains why a proxy is needed, and the instance ends up holding a
                // WebProxy instead of the system proxy.
                Assert.IsType<WebProxy>(ImgPersistance.Instance.Proxy);
            }
            finally
            {
                WebRequest.DefaultWebProxy = system;
                instance.SetValue(null, running);
                proxy.Stop();
            }
        }
    }
}
