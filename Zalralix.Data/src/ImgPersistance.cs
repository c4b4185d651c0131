/*
 * Holds one lazily created session object that reads saved state from a binary file in the
 * user-private store, settles the language, restores any saved login and, when no products were
 * saved, fetches the catalogue from the server. Callers reach it only through Instance, and the
 * first access runs Initialise, which may show the language form and an updating window. The
 * product list is shared state guarded by locking the list itself; AllProducts hands out array
 * snapshots and Merge is the single path that adds or updates entries, for both catalogue and
 * account updates. WriteChangesToFile writes language, products and optionally the account back to
 * the same file, and three named folders under application data serve as file stores.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using Zalralix.Languages;
using Zalralix.Resources;

namespace Zalralix.Data
{
    /// <summary>
    /// The session and persistence singleton: the language, the login state, the catalogue of
    /// products, the file stores under the user's application data, and the state saved between
    /// runs. It is the only place that opens the login, proxy, language and updating forms and
    /// that creates Product objects.
    /// </summary>
    public class ImgPersistance
    {
        /// <summary>
        /// These names become folder names under application data; StoreFolder creates the folder
        /// on first use.
        /// </summary>
        internal const string MachinePrivateStore = "MachinePrivate";
        internal const string UserPrivateStore = "UserPrivate";
        internal const string MachinePublicStore = "MachinePublic";
        /// <summary>
        /// Lives in the user-private store; Initialise reads it and WriteChangesToFile overwrites
        /// it.
        /// </summary>
        const string SettingsFile = "settings.dat";

        /// <summary>What WriteChangesToFile keeps for the next run.</summary>
        [Serializable]
        class SavedState
        {
            /// <summary>
            /// A null Language makes Initialise ask the user again; a null User means no account is
            /// restored.
            /// </summary>
            public string Language;
            public Account User;
            public Product[] Products;
        }

        /// <summary>The account that is logged in, as the login form found it.</summary>
        [Serializable]
        class Account
        {
            /// <summary>
            /// Password is null when the account was saved without it, and Initialise derives
            /// storePassword and loggedIn from that.
            /// </summary>
            public string ID, Name, Email, Salt, Password;

            public Account WithoutPassword()
            {
                // Only the copy loses its password; the live user object keeps it for the running
                // session.
                Account copy = (Account)MemberwiseClone();
                copy.Password = null;
                return copy;
            }
        }

        static ImgPersistance instance;
        static readonly object instanceLock = new object();

        public static ImgPersistance Instance
        {
            get
            {
                ImgPersistance current = instance;
                if (current != null)
                    return current;
                // Threads that found no instance wait here, and the inner check lets only the
                // first one construct and initialise it.
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        // Set before Initialise, whose server calls read the instance back.
                        instance = new ImgPersistance();
                        instance.Initialise();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Everything but the currency symbol is invariant, so "12.50" parses as 12.5 on any
        /// machine culture.
        /// </summary>
        static readonly NumberFormatInfo numberFormat = CreateNumberFormat();
        static NumberFormatInfo CreateNumberFormat()
        {
            NumberFormatInfo format = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            format.CurrencySymbol = ResourceManager.GetCurrency();
            return format;
        }

        /// <summary>Parses the server's numbers and formats prices in the distributor's currency.</summary>
        public static IFormatProvider NumberFormat { get { return numberFormat; } }

        /// <summary>
        /// Reads false before Instance has ever been created, and never creates it.
        /// </summary>
        public static bool UserLoggedIn { get { return instance != null && instance.loggedIn; } }

        /// <summary>A saved login whose password was not kept: the account is known but not proven.</summary>
        public static bool UserLoggedInWithoutPassword { get { return instance != null && instance.loggedInWithoutPassword; } }

        /// <summary>
        /// A failure while reporting is swallowed, so reporting never throws out of the caller's
        /// own error handling.
        /// </summary>
        public static void ReportError(Exception e)
        {
            try
            {
                ImgDBConnection.ReportError(e.ToString());
            }
            catch { }
        }

        /// <summary>True for the methods of this class, lambdas and nested classes included.</summary>
        public static bool IsMethodOwned(MethodBase method)
        {
            // Walking outward through declaring types makes closure classes count too: a lambda's
            // class nested in ImgPersistance has DeclaringType ImgPersistance and yields true. A
            // null method yields false.
            for (Type t = method == null ? null : method.DeclaringType; t != null; t = t.DeclaringType)
                if (t == typeof(ImgPersistance))
                    return true;
            return false;
        }

        /// <summary>
        /// Starts with no ID, password or salt; Initialise replaces it when a user was saved, and
        /// ShowLogin on a successful login.
        /// </summary>
        ImgDBConnection connection = new ImgDBConnection(null, null, null);
        readonly List<Product> products = new List<Product>();
        /// <summary>
        /// Exposed through QueryCache; this class itself never adds to it.
        /// </summary>
        readonly Dictionary<string, string> queryCache = new Dictionary<string, string>();
        /// <summary>
        /// Stays null until the first GetAuthorDetails call fills it.
        /// </summary>
        Dictionary<string, string[]> authors;
        IWebProxy proxy = WebRequest.DefaultWebProxy;
        string server = ResourceManager.GetHomeURL();
        /// <summary>
        /// An empty account lets UserID and UserName read null before anyone logs in.
        /// </summary>
        Account user = new Account();
        bool storeUser, storePassword, userSubscription, loggedIn, loggedInWithoutPassword;

        ImgPersistance()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Initialise()
        {
            // Product's static constructor only lets this class start it.
            RuntimeHelpers.RunClassConstructor(typeof(Product).TypeHandle);
            SavedState state = null;
            // Any failure to read or deserialise, such as a corrupt file, is treated as having no
            // saved state, so startup proceeds as on a first run.
            try
            {
                if (PrivateFileExists(SettingsFile))
                    using (Stream file = OpenPrivateFile(SettingsFile))
                        state = (SavedState)new BinaryFormatter().Deserialize(file);
            }
            catch
            {
                state = null;
            }

            ResourceLanguage.Initalise();
            string language = state == null ? null : state.Language;
            if (language == null)
            {
                // The form picks the only language itself, and warns and closes when there is none.
                LanguageForm form = new LanguageForm();
                if (!form.IsDisposed)
                    form.ShowDialog();
                form.Dispose();
                language = form.SelectedLanguage;
                // Set only on the path with no saved language; with no languages installed it
                // becomes true and language may stay null.
                CancelInitalise = ResourceLanguage.AllLanguages.Length == 0;
            }
            ResourceLanguage.CurrentLanguage = language;

            if (state != null && state.User != null)
            {
                user = state.User;
                storeUser = true;
                storePassword = user.Password != null;
                connection = new ImgDBConnection(user.ID, user.Password, user.Salt);
                // The server is asked only when a password was kept; a missing or rejected
                // password leaves the account known but marked as logged in without password.
                loggedIn = user.Password != null && connection.Login();
                loggedInWithoutPassword = !loggedIn;
            }
            if (state != null && state.Products != null)
                products.AddRange(state.Products);

            // A null web address from the server keeps the home address from resources.
            server = connection.GetWebUrl() ?? server;

            // The Updating window is disposed in finally, so it closes even when a fetch throws.
            if (products.Count == 0)
            {
                Updating updating = new Updating();
                updating.Show();
                try
                {
                    UpdateAllProducts();
                    UpdateAccountProducts();
                }
                finally
                {
                    updating.Dispose();
                }
            }
        }

        #region Session

        /// <summary>The web site's base address, ending in "/".</summary>
        public string Server { get { return server; } }
        public IWebProxy Proxy { get { return proxy; } }
        public Dictionary<string, string> QueryCache { get { return queryCache; } }
        public string UserID { get { return user.ID; } }
        public string UserName { get { return user.Name; } }
        public bool UserSubscription { get { return userSubscription; } }
        public bool CancelInitalise { get; private set; }
        public double EngineVersion { get { return Properties.Settings.Default.EngineVersion; } }

        /// <summary>Identifies this machine to the server, which limits the machines an account uses.</summary>
        public string UserUnqiueHash
        {
            get
            {
                using (SHA1 sha = SHA1.Create())
                    return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName))).Replace("-", "").ToLowerInvariant();
            }
        }

        public string GetVersionFromRegistry()
        {
            // Null when the key or the value is missing, or when the value is not a string.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Zalralix"))
                return key == null ? null : key.GetValue("Version") as string;
        }

        public bool UserLogin()
        {
            return ShowLogin(false, null);
        }

        public void SignUp()
        {
            ShowLogin(true, null);
        }

        /// <summary>Asks again for the password of the account that is logged in.</summary>
        public bool ValidateAccount()
        {
            return ShowLogin(false, user.ID);
        }

        /// <summary>
        /// Shared by login, sign-up and re-validation. When requiredUser is given and a different
        /// account logs in, it returns false and the current session is left unchanged. On success
        /// the connection and user are replaced before owned products are marked.
        /// </summary>
        bool ShowLogin(bool createAccount, string requiredUser)
        {
            using (CreateAccount form = new CreateAccount(false))
            {
                if (createAccount)
                    form.CreateNewAccount();
                form.ShowDialog();
                if (form.UserCanceled || form.DBConnection == null)
                    return false;
                if (requiredUser != null && form.UserID != requiredUser)
                    return false;
                connection = form.DBConnection;
                user = new Account { ID = form.UserID, Name = form.UserName, Email = form.UserEmail, Salt = form.UserSalt, Password = form.UserPassword };
                storeUser = form.UserStoreAll;
                storePassword = form.UserStorePassword;
                userSubscription = form.UserSubscription;
                loggedIn = true;
                loggedInWithoutPassword = false;
            }
            UpdateAccountProducts();
            return true;
        }

        /// <summary>Asks for a proxy after the server answered 407; false when the user cancels.</summary>
        public bool SetProxy(bool showReason)
        {
            using (ProxySetup form = new ProxySetup(connection, showReason))
            {
                form.ShowDialog();
                if (form.Canceled)
                    return false;
                // An empty address reverts to the default proxy; the true argument bypasses the
                // proxy for local addresses.
                proxy = form.Proxy.Length > 0
                    ? new WebProxy(form.Proxy, true, null, new NetworkCredential(form.UserName, form.Password, form.Domain))
                    : WebRequest.DefaultWebProxy;
                return true;
            }
        }

        #endregion

        #region Catalogue

        public Product[] AllProducts
        {
            get
            {
                // The same lock Merge holds, so callers get a consistent copy they can iterate
                // while a merge runs.
                lock (products)
                    return products.ToArray();
            }
        }

        /// <summary>Reads the catalogue into AllProducts; returns the products that were not there.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Product[] UpdateAllProducts()
        {
            string error;
            Product[] catalogue = connection.GetAllProductsMetadata(false, out error);
            // A null catalogue returns an empty array and leaves the list as it was.
            return catalogue == null ? new Product[0] : Merge(catalogue);
        }

        /// <summary>Marks the products the account owns; returns those that became owned.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Product[] UpdateAccountProducts()
        {
            if (!loggedIn)
                return new Product[0];
            string error;
            // Each row pairs a UID with its key; a repeated UID keeps the last key.
            string[][] owned = connection.GetUserProducts(user.Password, out error);
            if (owned == null)
                return new Product[0];
            Dictionary<string, string> keys = new Dictionary<string, string>();
            foreach (string[] pair in owned)
                keys[pair[0]] = pair[1];
            List<Product> account = new List<Product>();
            // Every product is copied and merged back, owned ones carrying their key, so
            // MergeProduct decides whether anything changed; the live objects are not touched
            // here.
            foreach (Product p in AllProducts)
            {
                Product copy = new Product(p);
                string key;
                if (keys.TryGetValue(p.UID, out key))
                    copy.CDKey = key;
                account.Add(copy);
            }
            return Merge(account);
        }

        Product[] Merge(IEnumerable<Product> incoming)
        {
            List<Product> changed = new List<Product>();
            lock (products)
            {
                foreach (Product p in incoming)
                {
                    // IndexOf compares with Product's Equals, so what counts as the same product
                    // is decided by Product. The changed list holds the kept instances, not the
                    // incoming ones.
                    int i = products.IndexOf(p);
                    if (i < 0)
                    {
                        products.Add(p);
                        changed.Add(p);
                    }
                    else if (products[i].MergeProduct(p))
                        changed.Add(products[i]);
                }
            }
            return changed.ToArray();
        }

        public bool GetVideoDetails()
        {
            return SetAvailability(connection.GetVideoSupportedProducts(), (p, on) => p.VideoAvaliable = on);
        }

        public void GetLessonDetails()
        {
            SetAvailability(connection.GetLessonSupportedProducts(), (p, on) => p.LessonAvaliable = on);
        }

        public void GetWorksheetDetails()
        {
            SetAvailability(connection.GetWorksheetSupportedProducts(), (p, on) => p.WorksheetAvaliable = on);
        }

        /// <summary>
        /// A null list means the server call gave nothing: flags stay as they were and false is
        /// returned; otherwise every product is switched on or off.
        /// </summary>
        bool SetAvailability(string[] uids, Action<Product, bool> set)
        {
            if (uids == null)
                return false;
            foreach (Product p in AllProducts)
                set(p, Array.IndexOf(uids, p.UID) >= 0);
            return true;
        }

        public void GetAuthorDetails(string author, out string name, out string url)
        {
            if (authors == null)
            {
                Dictionary<string, string[]> read = new Dictionary<string, string[]>();
                string[] triples = connection.GetAuthors() ?? new string[0];
                // The answer is a flat run of ID, name and address; a trailing incomplete group is
                // skipped, so 7 entries give two authors. The result is cached once, an empty one
                // included.
                for (int i = 0; i + 2 < triples.Length; i += 3)
                    read[triples[i]] = new string[] { triples[i + 1], triples[i + 2] };
                authors = read;
            }
            string[] details;
            // A null author is looked up as an empty string; an unknown author gives null name and
            // address.
            authors.TryGetValue(author ?? "", out details);
            name = details == null ? null : details[0];
            url = details == null ? null : details[1];
        }

        public void AddAllModulesToUser()
        {
            connection.ADD_ALL_MODULES_TO_USER(user.ID);
        }

        public string GetDownloadURL(string uid)
        {
            return connection.GetDownloadURL(uid);
        }

        public string GetModuleKey(string uid, Version version)
        {
            return connection.GetModuleKey(uid, version);
        }

        public string GetLanguageFile(string uid, Version version)
        {
            return connection.GetLanguageFile(uid, version);
        }

        #endregion

        #region Saved state

        /// <summary>Keeps the product images and lets go of open modules before the program ends.</summary>
        public void Closing()
        {
            foreach (Product p in AllProducts)
            {
                p.SaveImages();
                p.DisposeModuleStream();
            }
        }

        public void DeleteSettingsFile()
        {
            DeletePrivateFile(SettingsFile);
        }

        public void WriteChangesToFile()
        {
            // Language and products are always written; the account only when storeUser is set,
            // and its password only when storePassword is set too.
            SavedState state = new SavedState { Language = ResourceLanguage.CurrentLanguage, Products = AllProducts };
            if (storeUser)
                state.User = storePassword ? user : user.WithoutPassword();
            // Copies are prepared, so that the rows and downloads keep the live products' downloads.
            for (int i = 0; i < state.Products.Length; i++)
                state.Products[i] = state.Products[i].SerializableCopy();
            // Create truncates an existing settings file, so the previous contents are replaced
            // whole.
            using (Stream file = CreatePrivateFile(SettingsFile))
                new BinaryFormatter().Serialize(file, state);
        }

        #endregion

        #region File stores

        internal static string StoreFolder(string store)
        {
            // Each store is a subfolder of the program's folder under the roaming application
            // data; CreateDirectory does nothing when it already exists.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Zalralix", store);
            Directory.CreateDirectory(folder);
            return folder;
        }

        static bool Exists(string store, string name)
        {
            return File.Exists(Path.Combine(StoreFolder(store), name));
        }

        static Stream Open(string store, string name)
        {
            // Sharing read, write and delete lets other handles change or remove the file while
            // this stream is open.
            return new FileStream(Path.Combine(StoreFolder(store), name), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        }

        /// <summary>Creates or truncates, also while the file is open for reading elsewhere.</summary>
        static Stream Create(string store, string name)
        {
            string path = Path.Combine(StoreFolder(store), name);
            // The name may contain subfolders, as from CreateMachinePublicFileInDirectory, so the
            // file's own folder is created first.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete);
        }

        static void Delete(string store, string name)
        {
            File.Delete(Path.Combine(StoreFolder(store), name));
        }

        public bool PrivateMachineFileExists(string name) { return Exists(MachinePrivateStore, name); }
        public Stream OpenMachinePrivateFile(string name) { return Open(MachinePrivateStore, name); }
        public Stream CreateMachinePrivateFile(string name) { return Create(MachinePrivateStore, name); }
        public void DeleteMachinePrivateFile(string name) { Delete(MachinePrivateStore, name); }

        public bool PrivateFileExists(string name) { return Exists(UserPrivateStore, name); }
        public Stream OpenPrivateFile(string name) { return Open(UserPrivateStore, name); }
        public Stream CreatePrivateFile(string name) { return Create(UserPrivateStore, name); }
        public void DeletePrivateFile(string name) { Delete(UserPrivateStore, name); }

        public bool PublicMachineFileExists(string name) { return Exists(MachinePublicStore, name); }
        public Stream OpenMachinePublicFile(string name) { return Open(MachinePublicStore, name); }
        public Stream CreateMachinePublicFile(string name) { return Create(MachinePublicStore, name); }
        public void DeleteMachinePublicFile(string name) { Delete(MachinePublicStore, name); }
        /// <summary>
        /// The directory is taken relative to the machine-public store folder.
        /// </summary>
        public Stream CreateMachinePublicFileInDirectory(string name, string directory) { return Create(MachinePublicStore, Path.Combine(directory, name)); }

        #endregion
    }
}
