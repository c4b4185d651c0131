/*
 * Represents one catalogue product. It holds the product's metadata, decides where it sorts in
 * lists and merges fresh copies of its data into itself. For owned products it fetches and checks
 * a per-user RSA-signed key, opens the encrypted module file through that key and loads the module
 * assembly from the password-protected zip inside it. Shared state lives mostly in ImgPersistance:
 * files are named from the uid. The module key file also depends on the user ID and metadata
 * version. Images and language files are cached on disk and fetched on demand. Thumbnail and
 * picture downloads run on their own threads and report through the ImageDownloadedThumb and
 * ImageDownloaded events, with the image passed as sender.
 */
using System;
using System.Net;
using System.IO;
using System.Drawing;
using System.Threading;
using System.Reflection;
using System.Runtime.CompilerServices;
using ICSharpCode.SharpZipLib.Zip;
using System.IO.Compression;
using System.Diagnostics;
using System.Security.Cryptography;
using Zalralix.Toolkit.Stream;
using Zalralix.UI;
using System.Windows.Forms;
using Zalralix.Languages;

namespace Zalralix.Data
{
    /// <summary>
    /// This class holds the information about a product (uid may be empty for most dat).
    /// </summary>
    [Serializable]
    public class Product :  IComparable
    {
        /// <summary>
        /// Read by MergeProduct: while true, an incoming copy that is not owned can clear the
        /// ownership of a product that was owned, unless the user logged in without a password.
        /// </summary>
        internal static bool allowDowngrade = true;

        //fields
        private string packageURL;
        /// <summary>
        /// Used as the product's identity (Equals, GetHashCode) and as the stem of every cached
        /// file name: uid.mod, uid.version, uid.jpg, uid.thumb.jpg and uid.&lt;language&gt;.
        /// </summary>
        private string uid;
        private string name;
        private string description;
        private string category_major;
        private string category_minor;
        private string summary;
        /// <summary>
        /// Restriction, paddles, type and owner are plain integers. Type -1 marks hardware, and
        /// owner values 2, 1 and 0 map to Official, ThirdParty and UnsupportedThirdParty.
        /// </summary>
        private Int32 restriction;
        private Int32 paddles;
        private String author;
        private DateTime date;
        /// <summary>
        /// Null means "not yet known": the availability getters then ask ImgPersistance for
        /// details. MergeProduct resets only the video flag to null.
        /// </summary>
        private System.Nullable<bool> videoAvalaible;
        private System.Nullable<bool> lessonAvailable;
        private System.Nullable<bool> worksheetAvailable;
        /// <summary>
        /// Images and threads are not serializable. PrepareSerialize and SetNonSerializedValues
        /// clear these fields before serialization and restore them afterwards.
        /// </summary>
        [NonSerialized]
        private System.Drawing.Image thumb;
        [NonSerialized]
        private System.Drawing.Image picture;
        private Int32 type;
        private Int32 owner;
        private decimal price;
        private string cdkey;
        /// <summary>
        /// Ownership can be set to true only by CDKey, MergeProduct or the Owned getter when the
        /// user has a subscription. The Owned setter only accepts false.
        /// </summary>
        private bool owned;
        /// <summary>
        /// The metadata pair describes the catalogue's current release. The installed pair is
        /// copied from it once a module download completes, in downloadModule_ProgressUpdated.
        /// </summary>
        private double installedMinVersion;
        private double metadataMinVersion;
        private Version installedVersion;
        private Version metadataVersion;
        /// <summary>
        /// While non-null, a download is in progress, and BeginGetImageThumb and BeginGetImage
        /// won't start another. The thread methods set it back to null when they finish so a later
        /// call can retry.
        /// </summary>
        [NonSerialized]
        private System.Threading.Thread downloadThreadThumb;
        [NonSerialized]
        private System.Threading.Thread downloadThread;
        /// <summary>
        /// Cached download package. It is created lazily by InstallModule, kept across MergeProduct
        /// when already set, and cleared by ResetDownloadModule.
        /// </summary>
        [NonSerialized]
        private ModulePackage downloadModule;


        //events
        private System.EventHandler imageDownloadedThumb;
        /// <summary>
        /// Backing delegates for the two image events. They are not marked NonSerialized, so
        /// PrepareSerialize nulls them to keep subscribers out of the serialized graph.
        /// </summary>
        private System.EventHandler imageDownloaded;

        #region ctors
        /// <summary>
        /// This ctor is internal because it should only be created by persistance.
        /// It verifies that we are allowed to recieve it
        /// </summary>
        internal Product(
            string name,
            string desc,
            int type,
            int owner,
            decimal price,
            string uid,
            Version version,
            string summary,
            string catMajor,
            string catMinor,
            int restriction,
            int paddles,
            String author,
            string date,
            double moduleMetadataMinVersion)
        {

            // Parameters are copied straight into fields. MetadataMinVersion is set through its
            // property, which just stores the value.
            this.paddles = paddles;
            this.author = author;
            this.restriction = restriction;
            this.uid = uid;
            this.name = name;
            this.summary = summary;
            this.owner = owner;
            this.category_major = catMajor;
            this.category_minor = catMinor;
            this.description = desc;
            this.type = type;
            this.price = price;
            this.metadataVersion = version;
            this.MetadataMinVersion = moduleMetadataMinVersion;
            // Parsing with en-US fixes the field order (month before day) regardless of the
            // machine culture. An unparsable or null date is swallowed, leaving date at DateTime's
            // default minimum value.
            IFormatProvider provider = new System.Globalization.CultureInfo("en-US");
            try
            {
                this.date = DateTime.Parse(date, provider);
            }
            catch{}

            //Ensure we are called by the correct stack trace
            StackTrace stackTrace = new StackTrace();           // get call stack

            // Walks every frame of the current call stack and accepts the construction as soon as
            // any frame's method is reported as owned by ImgPersistance. If none is, the
            // half-built object is discarded by throwing ArgumentException.
            for (int i = 0; i < stackTrace.FrameCount; i++)
            {
                if (ImgPersistance.IsMethodOwned(stackTrace.GetFrame(i).GetMethod()))
                {
                    return;
                }
            }
            throw new ArgumentException();

        }

        /// <summary>
        /// Copy ctor
        /// </summary>
        /// <param name="toCopy"></param>
        internal Product(Product toCopy)
        {
            // Copies metadata plus the runtime-only fields (threads, stream, assembly, images,
            // event delegates), so the copy shares those objects with the original. Fields such as
            // packageURL, cdkey, owned, installedVersion and the three availability flags are not
            // copied and start at their defaults.
            this.paddles = toCopy.paddles;
            this.author = toCopy.author;
            this.restriction = toCopy.restriction;
            this.uid = toCopy.uid;
            this.name = toCopy.name;
            this.summary = toCopy.summary;
            this.owner = toCopy.owner;
            this.category_major = toCopy.category_major;
            this.category_minor = toCopy.category_minor;
            this.description = toCopy.description;
            this.type = toCopy.type;
            this.price = toCopy.price;
            this.metadataVersion = toCopy.metadataVersion;
            this.MetadataMinVersion = toCopy.MetadataMinVersion;           
            this.date = toCopy.date;
            this.downloadThread = toCopy.downloadThread;
            this.moduleStream = toCopy.moduleStream;
            this.moduleAssembly = toCopy.moduleAssembly;
            this.downloadThreadThumb = toCopy.downloadThreadThumb;
            this.downloadModule = toCopy.downloadModule;
            this.imageDownloaded = toCopy.imageDownloaded;
            this.imageDownloadedThumb = toCopy.imageDownloadedThumb;
            this.thumb = toCopy.thumb;
            this.picture = toCopy.picture;
            this.installedMinVersion = toCopy.installedMinVersion;


        }

        /// <summary>
        /// The type may only be initialized from the persistance layer.
        /// </summary>
        static Product()
        {
            // Same stack check as the main constructor, but in the static constructor. An
            // exception here surfaces as TypeInitializationException, and the Product type then
            // stays unusable for the rest of the application domain, so the first use of the type
            // must come through ImgPersistance.
            StackTrace stackTrace = new StackTrace();

            for (int i = 0; i < stackTrace.FrameCount; i++)
            {
                if (ImgPersistance.IsMethodOwned(stackTrace.GetFrame(i).GetMethod()))
                {
                    return;
                }
            }
            throw new ArgumentException();
        }

        #endregion


        #region Publics

        /// <summary>
        /// Overwrites this product's metadata with p's while keeping local runtime state: an
        /// existing thumbnail is kept when p has none, and an existing download package is kept.
        /// Returns true only when this product was not owned and p is owned, telling the caller the
        /// product list needs refreshing.
        /// </summary>
        internal bool MergeProduct(Product p)
        {

            bool refreshAddProductList;
            // Computed before any field changes, because owned is modified below.
            refreshAddProductList = !owned && p.owned;
            uid = p.uid;
            name = p.name;
            if (p.thumb != null)
                thumb = p.thumb;
            // Cleared rather than copied so the next VideoAvaliable read queries ImgPersistance
            // again. Lesson and worksheet flags are left as they were.
            videoAvalaible = null;
            price = p.price;
            description = p.description;
            type = p.type;
            summary = p.summary;
            owner = p.owner;
            category_minor = p.category_minor;
            category_major = p.category_major;
            restriction = p.restriction;
            paddles = p.paddles;
            packageURL = p.packageURL;
            author = p.author;
            if (downloadModule == null)
                downloadModule = p.downloadModule;
            metadataVersion = p.metadataVersion;
            MetadataMinVersion = p.MetadataMinVersion;
            // The cdkey is taken from p only when ownership is newly gained, so an existing key is
            // not replaced by p's.
            if (p.owned && !owned)//give preference to the incoming cdkey
                cdkey = p.cdkey;
            owned |= p.owned;
            // Ownership table, with this product owned and p not owned: owned stays true only if
            // downgrades are disabled or the user logged in without a password. Otherwise it
            // becomes false. In every other combination owned ends as the OR of both.
            if (!p.owned && owned && allowDowngrade && !ImgPersistance.UserLoggedInWithoutPassword)
            {
                owned = false;
            }

            return refreshAddProductList;

        }

        public bool VideoAvaliable {
            get
            {
                // A cached value wins. Otherwise the result is true only if GetVideoDetails
                // returns true and videoAvalaible has been given a true value by the time it
                // returns.
                if (videoAvalaible != null)
                    return videoAvalaible.Value;
                return ImgPersistance.Instance.GetVideoDetails() && videoAvalaible != null && videoAvalaible.Value;
            }
            
            internal set
            {
                videoAvalaible = value;
            }
        }


        public bool LessonAvaliable
        {
            get
            {
                // Users logged in without a password always see false, even when a cached value
                // exists.
                if (ImgPersistance.UserLoggedInWithoutPassword)
                    return false;
                if (lessonAvailable != null)
                    return lessonAvailable.Value;
                // Called for its side effect: after it returns, lessonAvailable is checked again,
                // and a value that is still null counts as false.
                ImgPersistance.Instance.GetLessonDetails();
                if (lessonAvailable == null)
                    return false;
                return lessonAvailable.Value;
            }
            
            internal set
            {
                lessonAvailable = value;
            }

        }

        public bool WorksheetAvaliable
        {
            get
            {
                if (worksheetAvailable != null)
                    return worksheetAvailable.Value;
                // Same pattern as LessonAvaliable: ask ImgPersistance once, then treat a
                // still-unset flag as false. There is no login check here.
                ImgPersistance.Instance.GetWorksheetDetails();
                if (worksheetAvailable == null)
                    return false;
                return worksheetAvailable.Value;
            }

            internal set
            {
                worksheetAvailable = value;
            }

        }

        public DateTime Date { get { return date; } }

        /// <summary>
        /// Runtime-only module state: the decrypted module stream built by GetModuleStream and the
        /// assembly loaded from it by GetAssembly. Both act as caches.
        /// </summary>
        [NonSerialized]
        private Stream moduleStream;
        [NonSerialized]
        private Assembly moduleAssembly;

        #region OperationsDuringSerialization

        /// <summary>
        /// Clears every runtime-only reference in place, including the images and event delegates.
        /// On a live object this drops its cached images and subscribers, so use SerializableCopy
        /// when the original must keep working.
        /// </summary>
        public void PrepareSerialize()
        {
            downloadThread = null;
            moduleStream = null;
            moduleAssembly = null;
            downloadThreadThumb = null;
            downloadModule = null;
            imageDownloaded= null;
            imageDownloadedThumb = null;
            thumb = null;
            picture = null;
        }

        /// <summary>A copy with every serialized field, prepared for serializing.</summary>
        internal Product SerializableCopy()
        {
            // MemberwiseClone is shallow, so the original keeps its threads, images and
            // subscribers while only the copy's references are cleared.
            Product copy = (Product)MemberwiseClone();
            copy.PrepareSerialize();
            return copy;
        }

        /// <summary>
        /// Restores runtime state onto a freshly deserialized instance from the live instance p,
        /// which reverses PrepareSerialize. Metadata fields are not touched.
        /// </summary>
        public void SetNonSerializedValues(Product p)
        {
            this.downloadThread = p.downloadThread;
            this.moduleStream = p.moduleStream;
            this.moduleAssembly = p.moduleAssembly;
            this.downloadThreadThumb = p.downloadThreadThumb;
            this.downloadModule = p.downloadModule;
            this.imageDownloaded = p.imageDownloaded;
            this.imageDownloadedThumb = p.imageDownloadedThumb;
            this.thumb = p.thumb;
            this.picture = p.picture;
            p = null;
        }

        #endregion
        /// <summary>
        /// Event fired in case we can't get synchronous image from the network.
        /// </summary>
        public event EventHandler ImageDownloadedThumb
        {
            // Synchronized add and remove lock on this instance, the same monitor InstallModule
            // uses, so subscription changes and package creation don't run concurrently for one
            // product.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                imageDownloadedThumb += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                
                    imageDownloadedThumb -= value;
            }
        }

        /// <summary>
        /// Raised from the download thread, with the full-size image as sender and null event args.
        /// Handlers must marshal to the UI thread themselves.
        /// </summary>
        public event EventHandler ImageDownloaded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                imageDownloaded += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {

                imageDownloaded -= value;
            }
        }



        /// <summary>
        /// Lazy: when no URL is known and the user has a subscription, modules are first added to
        /// the user, and ImgPersistance is then asked for the URL by uid. A null answer is not
        /// cached, so the next read asks again.
        /// </summary>
        public string PackageURL
        {
            get
            {
                if (packageURL == null)
                {
                    if(ImgPersistance.Instance.UserSubscription)
                        ImgPersistance.Instance.AddAllModulesToUser();
                }
                    
                if (packageURL == null)
                    packageURL = ImgPersistance.Instance.GetDownloadURL(uid);
                return packageURL;
            }
        }

        public bool ProductIsHardware
        {
            get
            {
                // Type -1 is the hardware marker. CompareTo also uses this to place hardware ahead
                // of modules.
                return type == -1;
            }
        }

        public bool ModuleInstalled
        {
            get
            {
                // Presence of the machine-wide uid.mod file is the only test for "installed". Its
                // contents are not checked here.
                return ImgPersistance.Instance.PrivateMachineFileExists(ProductModFile);
            }
        }

        public Version InstalledVersion
        {
            get
            {
                if(!ModuleInstalled)
                    return new Version(0,0,0,0);
                try
                {
                    if (ImgPersistance.Instance.PrivateMachineFileExists(ProductVersionFile))
                    {
                        using (Stream s = ImgPersistance.Instance.OpenMachinePrivateFile(ProductVersionFile))
                        {
                            StreamReader reader = new StreamReader(s);
                            return (new Version(reader.ReadToEnd()));
                        }
                    }
                }
                catch{}
                return new Version(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// This read only property returns the version of this module.
        /// </summary>
        public Version MetadataVersion
        {
            get
            {
                // A null field reads as 0.0.0.0. ProductKeyFile and the download handler use the
                // field directly and do not get this default.
                if (metadataVersion == null)
                    return new Version(0, 0, 0, 0);
                return metadataVersion;
            }
        }

        public double InstalledMinVersion { get { return installedMinVersion; } set { installedMinVersion = value; } }

        public double MetadataMinVersion { get { return metadataMinVersion; } set { metadataMinVersion = value; } }

        /// <summary>
        /// Written by downloadModule_ProgressUpdated on a completed download and read by
        /// InstalledVersion.
        /// </summary>
        private string ProductVersionFile
        {
            get
            {
                return uid + ".version";
            }
        }

        private string ProductModFile
        {
            get
            {
                return uid + ".mod";
            }
        }

        /// <summary>
        /// Builds a per-user, per-product, per-version file name. It joins the 16-byte user GUID,
        /// the 16-byte product GUID and four version bytes into 36 bytes, Base64-encodes them and
        /// appends ".key". Both UserID and uid must parse as GUIDs, or the Guid constructor throws.
        /// </summary>
        private string ProductKeyFile
        {
            get
            {
                byte[] guidArray = (new Guid(ImgPersistance.Instance.UserID)).ToByteArray();
                byte[] guidArray2 = (new Guid(uid)).ToByteArray();
                byte[] versionArray = new byte[4];
                // Each version component is cast to a byte, so values above 255 wrap. A component
                // left unset in the Version (value -1) becomes 255. For example, version 1.2 gives
                // the bytes 1, 2, 255, 255.
                versionArray[0] = (byte)metadataVersion.Major;
                versionArray[1] = (byte)metadataVersion.Minor;
                versionArray[2] = (byte)metadataVersion.Build;
                versionArray[3] = (byte)metadataVersion.Revision;
                byte[] keyArray = new byte[guidArray.Length + guidArray2.Length + 4];
                for (int i = 0; i < guidArray.Length; i++)
                {
                    keyArray[i] = guidArray[i];
                }
                for (int i = 0; i < guidArray2.Length; i++)
                {
                    keyArray[i + guidArray.Length] = guidArray2[i];
                }
                for (int i = 0; i < 4; i++)
                {
                    keyArray[i + guidArray.Length + guidArray2.Length] = versionArray[i];
                }
                string b64 = Convert.ToBase64String(keyArray);
                // Drops up to two trailing '=' padding characters from the Base64 text.
                if (b64[b64.Length - 1] == '=')
                    b64 = b64.Substring(0, b64.Length - 1);
                if (b64[b64.Length - 1] == '=')
                    b64 = b64.Substring(0, b64.Length - 1);
                // '/' would act as a path separator, and '+' is swapped too, so the key name is
                // usable as a single file name.
                b64 = b64.Replace('/', '.').Replace('+', '_');
                return b64 + ".key";
            }

        }

        public string LanguageFile
        {
            get
            {
                // The language file is per product and per current UI language, so switching
                // language points at a different file. For example, uid "abc" with language "de"
                // gives "abc.de".
                return uid + "." + Languages.ResourceLanguage.CurrentLanguage;
            }
        }

        /// <summary>
        /// Returns the cached language file's full text, or null when it is not on disk. Unlike
        /// ValidLanguageFileInstalled, it never downloads.
        /// </summary>
        public string ReadLanguageFile()
        {
            string ret;
            if (ImgPersistance.Instance.PrivateMachineFileExists(LanguageFile))
            {
                using (Stream s = ImgPersistance.Instance.OpenMachinePrivateFile(LanguageFile))
                {
                    StreamReader reader = new StreamReader(s);
                    ret = reader.ReadToEnd();
                }
            }
            else 
            {
                return null;
            }
            return ret;
        }



        /// <summary>
        /// The key file is stored in the user-private store, not the machine-wide one, because its
        /// name and contents depend on the user. When it is missing, one download attempt is made
        /// through InstallModuleKey.
        /// </summary>
        public bool ValidProductKeyInstalled()
        {
            if (ImgPersistance.Instance.PrivateFileExists(ProductKeyFile))
                return true;
            return InstallModuleKey();
        }

        /// <summary>
        /// True if the language file is already cached, or after a successful download.
        /// </summary>
        public bool ValidLanguageFileInstalled()
        {
            if (ImgPersistance.Instance.PrivateMachineFileExists(LanguageFile))
                return true;
            return InstallLanguageFile();
        }

         

        /// <summary>
        /// Reads the stored key file and returns its validated 2048-byte payload, or null. If the
        /// stored file fails validation, it is deleted and a fresh key is downloaded and read once
        /// more. A second failure returns null without further retries.
        /// </summary>
        public byte[] GetModuleKey()
        {
            if (ValidProductKeyInstalled())
            {
                byte[] data;
                using (Stream s = ImgPersistance.Instance.OpenPrivateFile(ProductKeyFile)) 
                {
                    data = new byte[s.Length];
                    // A single Read call is relied on to fill the whole buffer.
                    s.Read(data,0,data.Length);
                    data = ValidateKey(data);
                }

                if (data == null)
                {
                    //Bad key, probably moved to another machine
                    //erase wrong key and try to install one:
                    ImgPersistance.Instance.DeletePrivateFile(ProductKeyFile);
                    if (ValidProductKeyInstalled())
                    {
                        using (Stream s = ImgPersistance.Instance.OpenPrivateFile(ProductKeyFile))
                        {
                            data = new byte[s.Length];
                            s.Read(data, 0, data.Length);
                            data = ValidateKey(data);
                        }
                    }
                }

                return data;
            }
            else 
                return null;
        }

        /// <summary>
        /// Asks the server for the language file matching the installed version first, then for the
        /// current metadata version. The answer is Base64 text, decoded and written to the
        /// machine-private LanguageFile. Invalid Base64 returns false.
        /// </summary>
        private bool InstallLanguageFile()
        {
            //See if we have a version file first
            string langFile = ImgPersistance.Instance.GetLanguageFile(uid, this.InstalledVersion);
            //if we couldn't download with the installed version, lets try with the current resource version
            if (String.IsNullOrEmpty(langFile))
            {
                langFile = ImgPersistance.Instance.GetLanguageFile(uid, this.metadataVersion);
            }
           

            if (langFile.Length > 0)
            {
                // The file is created before decoding, so a failed decode leaves an empty file
                // named LanguageFile. ValidLanguageFileInstalled will then report it as installed.
                using (Stream s = ImgPersistance.Instance.CreateMachinePrivateFile(LanguageFile))
                {
                    byte[] data;
                    try
                    {
                        data = Convert.FromBase64String(langFile);
                    }
                    catch 
                    {
                        //Server did not return a valid language file so sopping the untract and making it english.
                        return false;
                    }
                    s.Write(data, 0, data.Length);
                }
                return true;
            }
            return false;

        }

        /// <summary>
        /// Asks the server for a key, trying the installed version first and then the metadata
        /// version. It is saved to ProductKeyFile only if it decodes from Base64, is at least 2048
        /// bytes and passes ValidateKey. Any failure returns false and writes nothing.
        /// </summary>
        private bool InstallModuleKey()
        {
            //See if we have a version file first
            string key = ImgPersistance.Instance.GetModuleKey(uid, this.InstalledVersion);
            //if we couldn't download with the installed version, lets try with the current resource version
            if (String.IsNullOrEmpty(key))
            {
                key = ImgPersistance.Instance.GetModuleKey(uid, this.metadataVersion);
            }

            if (key == null)
            {
                //Server did not return a valid key so the client is not entitled to a key. 
                //Someone could have deleted the product in the db or edited a payment.
                return false;
            }
            byte[] data = Convert.FromBase64String(key);

            // ValidateKey also rejects a key of exactly 2048 bytes, so in practice at least 2049
            // bytes are needed.
            if (data.Length < 2048)
                return false;

            byte[] test = ValidateKey(data);

            if (test == null)
            {
                //server gave us a bogus key
                return false;
            }
            using (Stream s = ImgPersistance.Instance.CreatePrivateFile(ProductKeyFile))
            {
                s.Write(data, 0, data.Length);
            }
            return true;
        }

 
        /// <summary>
        /// verifies that a key is valid
        /// </summary>
        /// <param name="key"></param>
        /// <returns>Returns a byte array containing the key if succesful, null otherwise.</returns>
        private byte[] ValidateKey(byte[] key)
        {
            // Layout of key: the first 2048 bytes are the content, and everything after them is an
            // RSA signature over the SHA-1 of that content. The key must therefore be longer than
            // 2048 bytes. Returns null on a bad signature.
            if ((key == null) || (key.Length <= 2048))
                return null;

            byte[] data = new byte[2048];
            byte[] signature = new byte[2048];
            byte[] hash = new byte[key.Length - 2048];

            for (int i = 0; i < 2048; i++)
            {
                signature[i] = key[i];
                // The returned payload is the content XORed with the user ID characters, cycling
                // every 36 (the length of a GUID in standard text form). A key signed for one user
                // therefore yields a different payload for another user.
                data[i] = (byte)(key[i] ^ ImgPersistance.Instance.UserID[i%36]);
            }
            for (int i = 2048; i < key.Length; i++)
            {
                hash[i - 2048] = key[i];
            }

            System.Security.Cryptography.RSAParameters CSPParams = new RSAParameters();
            System.Security.Cryptography.CspParameters CSP = new CspParameters();
            // Built-in RSA public key used for verification. Only its modulus and exponent are
            // set.
            CSPParams.Modulus = Convert.FromBase64String(
            "pz9YgSsLu4ygW2XunnamxyRzLD4DEHmsIaCEjBhgtR+Suzqc1AvtmxefS3aH/+TdZd1PlKhnW/r02Mnz55YcCyJkb/OC13qUp7w6zlxN+U1bqyxkRSTvVC+kf2LHam4LlWUL+pp6pWAZMh4UpSkO/2IASF7MENuBkKluvh8qZt0=");
            CSPParams.Exponent = Convert.FromBase64String("AQAB");
            // KeyNumber 2 selects the signature key slot of the crypto service provider.
            CSP.KeyNumber = 2;
            RSACryptoServiceProvider RSA = new RSACryptoServiceProvider(CSP);
            RSA.ImportParameters(CSPParams);
            // The variable names are swapped relative to their use: "signature" holds the signed
            // content and "hash" holds the signature bytes, matching VerifyData's parameters
            // (data, hash algorithm, signature).
            if (!RSA.VerifyData(signature, new SHA1CryptoServiceProvider(), hash))
            {
                return null;
            }
            return data;
        }


        public ModulePackage InstallModule
        {
            get
            {
                // Locks on this, the same monitor as the synchronized event accessors. A package
                // is created only for a product that is owned and not yet installed. Otherwise the
                // result may be null. The Owned property's subscription check is not applied here;
                // the field is read directly.
                lock (this)
                {
                    if (downloadModule == null)
                    {
                        if(owned && !ModuleInstalled)
                        {
                            downloadModule = new ModulePackage(this);
                            // The handler writes the version file when the download completes and
                            // then unsubscribes itself.
                            downloadModule.ProgressUpdated+=new EventHandler(downloadModule_ProgressUpdated);                            
                        }
                        
                    }
                    return downloadModule;
                }
            }
        }

        /// <summary>
        /// Next InstallModule read creates a new package if the product still needs one.
        /// </summary>
        public void ResetDownloadModule()
        {
            downloadModule = null;
        }

        public Image ThumbnailImage
        {
            get
            {
                // Never returns null: a missing image is replaced by the shared "No Image"
                // placeholder. The field itself stays null, so BeginGetImageThumb will still try
                // to load it.
                if (thumb == null)
                    return GetNullImage();
                return thumb;
            }
        }

        public Image Image
        {
            get
            {
                if (picture == null)
                    return GetNullImage();
                return picture;
            }
        }

        /// <summary>
        /// This property indicates whether we already have an image. 
        /// This property will indicate that it does not have the image even if it is does ocmputationally. 
        /// Getting the image is an asynchronous operation meaning: 
        /// it will NOT fire the event if this property is false even if the image load is in progress.
        /// ifyou add an event handler AFTER the event fires you will not know we went in.
        /// </summary>
        public Image BeginGetImageThumb()
        {
            // Lookup order: the cached field, then uid.thumb.jpg on disk (waiting up to 2 seconds
            // for the read), then a background download. A null return means a download thread was
            // started and the image will arrive through ImageDownloadedThumb.
            if (thumb != null)
                return thumb;
            string imfile = uid + ".thumb.jpg";
            if (ImgPersistance.Instance.PrivateMachineFileExists(imfile))
            {
                using (Stream inStream = ImgPersistance.Instance.OpenMachinePrivateFile(imfile))
                {
                    if (inStream.Length > 0)
                    {
                        Byte[] data = new Byte[inStream.Length];
                        // The asynchronous read is bounded by a 2-second wait. Undecodable bytes
                        // are swallowed, leaving thumb null so the download path below runs.
                        IAsyncResult r = inStream.BeginRead(data, 0, (int)inStream.Length, null, null);
                        if (r.AsyncWaitHandle.WaitOne(2000, false))
                        {
                            try
                            {
                                lock (imageLock)
                                {
                                    thumb = Image.FromStream((new MemoryStream(data)));
                                }
                            }
                            catch { }
                        }
                        else
                        {
                            inStream.EndRead(r);
                        }
                    }
                    

                }

            }
            // A download already in progress (thread non-null) makes this return the current,
            // possibly null, thumb without starting another.
            if (downloadThreadThumb == null && thumb == null)
            {
                if (Connection.InternetConnectionAvaliable)
                {
                    downloadThreadThumb = new Thread(new ThreadStart(ImageDownloadedThreadStartThumb));
                    downloadThreadThumb.Start();
                    return null;
                }
                else
                {
                    // Offline, the placeholder is stored in the field. This stops later calls from
                    // retrying, and SaveImages skips it.
                    thumb = GetNullImage();//if there's no internt connection make it a null image
                    return thumb;
                }
            }
            else
            {
                return thumb;
            }
        }

        /// <summary>
        /// Same flow as BeginGetImageThumb, but for the full-size uid.jpg, the picture field, the
        /// downloadThread slot and the ImageDownloaded event.
        /// </summary>
        public Image BeginGetImage()
        {
            if (picture != null)
                return picture;
            string imfile = uid + ".jpg";
            if (ImgPersistance.Instance.PrivateMachineFileExists(imfile))
            {
                using (Stream inStream = ImgPersistance.Instance.OpenMachinePrivateFile(imfile))
                {
                    if (inStream.Length > 0)
                    {
                        Byte[] data = new Byte[inStream.Length];
                        IAsyncResult r = inStream.BeginRead(data, 0, (int)inStream.Length, null, null);
                        if (r.AsyncWaitHandle.WaitOne(2000, false))
                        {
                            try
                            {
                                lock (imageLock)
                                {
                                    picture = Image.FromStream(new MemoryStream(data));
                                }
                            }
                            catch { }
                        }
                        else
                        {
                            inStream.EndRead(r);
                        }
                    }
                    
                }
            }
            // Only one download thread per product at a time. While it runs, callers get the
            // current picture, which may be null.
            if (downloadThread == null && picture == null)
            {
                if (Connection.InternetConnectionAvaliable)
                {
                    downloadThread = new Thread(new ThreadStart(ImageDownloadedThreadStart));
                    downloadThread.Start();
                    return null;
                }
                else
                {
                    picture = GetNullImage();//if there's no internt connection make it a null image
                    return picture;
                }
            }
            else
            {
                return picture;
            }
        }

        /// <summary>
        /// Removes every per-product install artifact: the user-private key and the machine-private
        /// language, module and version files. It then drops the cached stream reference (without
        /// disposing it), the loaded assembly reference and the download package, so the next
        /// install starts from scratch.
        /// </summary>
        public void DeleteDownloadDirectory()
        {
            ImgPersistance.Instance.DeletePrivateFile(ProductKeyFile);
            ImgPersistance.Instance.DeleteMachinePrivateFile(LanguageFile);
            ImgPersistance.Instance.DeleteMachinePrivateFile(ProductModFile);
            ImgPersistance.Instance.DeleteMachinePrivateFile(ProductVersionFile);

            moduleAssembly = null;
            moduleStream = null;
            ResetDownloadModule();

        }

        /// <summary>
        /// Depth-first recursion empties each subdirectory before deleting it. Individual failures
        /// are ignored, so whatever cannot be removed is simply left behind.
        /// </summary>
        private void ClearDir(DirectoryInfo dir)
        {
            foreach (DirectoryInfo d in dir.GetDirectories())
                ClearDir(d);
            foreach (FileInfo f in dir.GetFiles())
            {
                try { f.Delete(); }
                catch { }
            }
            try { dir.Delete(); }
            catch { }
        }

        /// <summary>
        /// One placeholder bitmap shared by all products. SaveImages relies on this single instance
        /// to recognise and skip it.
        /// </summary>
        [NonSerialized]
        private static Image nullImage;
        private Image GetNullImage()
        {

            // imageLock is static, so creating the placeholder and decoding cached images are
            // serialized across every product instance.
            lock (imageLock)
            {
                if (nullImage != null)
                    return nullImage;

                // A 128×112 black bitmap with "No Image" drawn in dark grey. The drawing objects
                // are disposed, but the bitmap is kept for reuse.
                Bitmap map = new Bitmap(128, 112);
                Graphics g = Graphics.FromImage(map);

                // Draw the modified image
                g.Clear(Color.Black);

                // Create font and brush.
                Font drawFont = new Font("Verdana", 12);
                Brush drawBrush = new SolidBrush(SystemColors.ControlDark);

                // Draw string to screen.
                g.DrawString("No Image", drawFont, drawBrush, 20, 40);

                drawBrush.Dispose();
                drawFont.Dispose();
                g.Dispose();
                
                nullImage = map;
                return nullImage;
            }
        }

        /// <summary>
        /// Static lock shared by GetNullImage and the disk-image decoding in BeginGetImageThumb and
        /// BeginGetImage.
        /// </summary>
        [NonSerialized]
        static object imageLock = new object();


        /// <summary>
        /// Background thread body for the thumbnail. It raises ImageDownloadedThumb exactly once on
        /// each path: with a cached file's image, with the downloaded image, or with the
        /// placeholder on failure.
        /// </summary>
        private void ImageDownloadedThreadStartThumb()
        {
            try
            {
                string imfile = uid + ".thumb.jpg";
                if (ImgPersistance.Instance.PrivateMachineFileExists(imfile))
                {
                    // The file name is passed to Image.FromFile as given. Any exception lands in
                    // the outer catch, which reports the placeholder.
                    thumb = Image.FromFile(imfile);
                    if (imageDownloadedThumb != null)
                        imageDownloadedThumb(thumb, null);
                    return;
                }
                if (this.thumb == null)
                {
                    // UsingConnection and NoLongerUsingConnection are paired by the finally below,
                    // so every exit path releases the connection.
                    Connection.UsingConnection();
                    try
                    {
                        try
                        {
                            // Thumbnails come from the server's product/thumb/<uid>.jpg path,
                            // through ImgPersistance's configured proxy.
                            WebRequest request = HttpWebRequest.Create(ImgPersistance.Instance.Server + "product/thumb/" + uid + ".jpg");
                            request.Proxy = ImgPersistance.Instance.Proxy;
                            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                            {
                                System.IO.Stream stream = response.GetResponseStream();
                                // The image reads its stream as long as it lives, so it gets a copy that stays open.
                                MemoryStream data = new MemoryStream();
                                stream.CopyTo(data);
                                thumb = Image.FromStream(data);
                                stream.Close();
                            }
                        }
                        catch (WebException ex)
                        {
                            HttpWebResponse errorResponse = ex.Response as HttpWebResponse;
                            // An HTTP 407 response switches ImgPersistance's proxy setting so the
                            // next request can authenticate. Any other web failure just falls
                            // through to the placeholder.
                            if (errorResponse != null && errorResponse.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                                ImgPersistance.Instance.SetProxy(true);
                            thumb = null;
                        }
                    }
                    finally
                    {
                        Connection.NoLongerUsingConnection();
                    }
                }

                if (thumb != null)
                {
                    if (imageDownloadedThumb != null)
                        imageDownloadedThumb(thumb, null);
                }
                else
                {
                    thumb = GetNullImage();
                    if (imageDownloadedThumb != null)
                        imageDownloadedThumb(this.thumb, null);
                }
                // Clearing the slot lets a later BeginGetImageThumb start a new download.
                downloadThreadThumb = null;
            }
            catch
            {
                // On an unexpected error, subscribers receive the placeholder, but the field is
                // then reset to null. A later BeginGetImageThumb will retry rather than keep the
                // placeholder.
                thumb = GetNullImage();
                if (imageDownloadedThumb != null)
                    imageDownloadedThumb(thumb, null);
                downloadThreadThumb = null;
                this.thumb = null;
            }

        }
        /// <summary>
        /// Writes each image to the machine store as JPEG only if it is loaded, not already on disk
        /// and not the placeholder. Existing files are never overwritten.
        /// </summary>
        public void SaveImages()
        {
            if (thumb != null)
            {
                string imfile = uid + ".thumb.jpg";
                if (!ImgPersistance.Instance.PrivateMachineFileExists(imfile) && !thumb.Equals(GetNullImage()))
                {
                    using (Stream outstream = ImgPersistance.Instance.CreateMachinePrivateFile(imfile))
                    {
                        thumb.Save(outstream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                }
            }
            if (picture != null)
            {
                string imfile = uid + ".jpg";
                if (!ImgPersistance.Instance.PrivateMachineFileExists(imfile) && !picture.Equals(GetNullImage()))
                {
                    using (Stream outstream = ImgPersistance.Instance.CreateMachinePrivateFile(imfile))
                    {
                        picture.Save(outstream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                }
            }
        }

        /// <summary>
        /// Full-size counterpart of ImageDownloadedThreadStartThumb. It reads
        /// product/image/&lt;uid&gt;.jpg, raises ImageDownloaded and clears downloadThread.
        /// </summary>
        private void ImageDownloadedThreadStart()
        {

            try
            {
                string imfile = this.uid + ".jpg";
                if (ImgPersistance.Instance.PrivateMachineFileExists(imfile))
                {
                    picture = Image.FromFile(imfile);


                    if (imageDownloaded != null)
                        imageDownloaded(picture, null);
                    return;
                }
                if (this.picture == null)
                {
                    Connection.UsingConnection();
                    try
                    {
                        try
                        {
                            WebRequest request = HttpWebRequest.Create(ImgPersistance.Instance.Server + "product/image/" + uid + ".jpg");
                            request.Proxy = ImgPersistance.Instance.Proxy;
                            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                            {
                                System.IO.Stream stream = response.GetResponseStream();
                                // The image reads its stream as long as it lives, so it gets a copy that stays open.
                                MemoryStream data = new MemoryStream();
                                stream.CopyTo(data);
                                picture = Image.FromStream(data);
                                stream.Close();
                            }
                        }
                        catch (WebException ex)
                        {
                            HttpWebResponse errorResponse = ex.Response as HttpWebResponse;
                            if (errorResponse != null && errorResponse.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                                ImgPersistance.Instance.SetProxy(true);
                            picture = null;
                        }
                    }
                    finally
                    {
                        Connection.NoLongerUsingConnection();
                    }
                }

                if (picture != null)
                {

                    if (imageDownloaded != null)
                        imageDownloaded(picture, null);
                }
                else 
                {
                    picture = GetNullImage();
                    if (imageDownloaded != null)
                        imageDownloaded(this.picture, null);
                }
                downloadThread = null;
            }
            catch
            {
                // As with the thumbnail, the placeholder goes to subscribers while the field is
                // reset to null so the image can be fetched again later.
                picture = GetNullImage();
                if (imageDownloaded != null)
                    imageDownloaded(picture, null);
                downloadThread = null;
                picture=null;
            }

        }

        public string Name { get { return this.name; } }

        public string Author { get { return this.author; } }

        /// <summary>
        /// Looks up the author key stored in this product. Only the display name is returned, and
        /// it may be null if ImgPersistance finds none.
        /// </summary>
        public string GetAuthorName()
        {
            string name, url;
            ImgPersistance.Instance.GetAuthorDetails(author, out name, out url);
            return name;
        }

        public string GetAuthorUrl()
        {
            string name, url;
            ImgPersistance.Instance.GetAuthorDetails(author, out name, out url);
            // An empty or missing author URL yields null, not an empty link.
            if (url == null || url.Length.Equals(0))
                return null;
            // A trailing slash is added first, so the query string becomes "/?redirect_product="
            // followed by the uid.
            if (!url.EndsWith("/"))
                url += "/";
            url += "?redirect_product="+uid;
            return url;
        }

        public decimal Price
        {
            get
            {
                return this.price;
            }

        }

        public int Restriction { get { return this.restriction; } }
        public int Paddles { get { return this.paddles; } }

        public string Description
        {
            get
            {
                return this.description;
            }

        }

        public string CategoryMajor
        {
            get
            {
                return this.category_major;
            }
        }

        public string CategoryMinor
        {
            get
            {
                return this.category_minor;
            }
        }

        public string Summary
        {
            get
            {
                return this.summary;
            }
        }

        public bool Official
        {
            get
            {
                // Owner codes: 2 is official, 1 is third party, 0 is unsupported third party. Any
                // other value makes all three false.
                return this.owner == 2;
            }
        }
        public bool ThirdParty
        {
            get
            {
                return this.owner == 1;
            }
        }

        public bool UnsupportedThirdParty
        {
            get
            {
                return this.owner == 0;
            }
        }

        public bool Owned
        {
            get
            {
                // A subscription permanently sets the field to true as a side effect of reading.
                // Later reads and MergeProduct then see the product as owned even if the
                // subscription ends.
                if (ImgPersistance.Instance.UserSubscription)
                    this.owned = true;
                return owned;
            }
            internal set
            {
                // The setter only revokes. Passing true throws, because ownership is granted
                // through CDKey or MergeProduct.
                if (!value)
                {
                    this.owned = value;
                }
                else
                {
                    throw new ArgumentException();
                }
            }
        }



        public string UID { get { return uid; } }

        #endregion

        #region PersistanceInterface

        /// <summary>
        /// The client calls this function in order to learn about the client's entitlements for this product.
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public Stream GetModuleStream(string userID)
        {
            // Steps, in order: the module file must exist, the key must be present or installable,
            // and the key must validate. Only then is the cached stream returned. Otherwise the
            // whole uid.mod file is read into memory and wrapped in a ModuleStream keyed with the
            // validated payload, the user ID and the uid.
            if (!ModuleInstalled)
                return null;
            if (!ValidProductKeyInstalled())
                return null;

            byte[] moduleKey = GetModuleKey();

            if (moduleKey == null)
            {
                return null;
            }
            // The cache check comes after the key checks, so even a cached stream is withheld once
            // the key becomes invalid.
            if (moduleStream != null)
                return moduleStream;


            if (!ImgPersistance.Instance.PrivateMachineFileExists(ProductModFile))
            {
                return null;
            }
            byte[] data;
            using (Stream file = ImgPersistance.Instance.OpenMachinePrivateFile(ProductModFile))
            {
                data = new byte[file.Length];
                // A single Read call is relied on to fill the buffer with the whole file.
                file.Read(data, 0, data.Length);
            }
            moduleStream = new ModuleStream(data, moduleKey, userID, uid);
            return moduleStream;


        }

        /// <summary>
        /// Returns the cached assembly or builds it from the decrypted module stream. The stream is
        /// read as a zip whose password is the uid. module.dll is loaded as the assembly, and .ogg
        /// entries are extracted as public media. Returns null when no stream is available, when
        /// the archive is corrupt, or when no module.dll entry is present.
        /// </summary>
        public Assembly GetAssembly(string userID)
        {

            if (this.moduleAssembly != null)
                return moduleAssembly;
            if(moduleStream == null)
                moduleStream = GetModuleStream(userID);
            if (moduleStream == null)
                return null;
            ICSharpCode.SharpZipLib.Zip.ZipInputStream zipStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(moduleStream);
            zipStream.Password = uid;
            ZipEntry entry = null;

            try
            {
                // A zip error on the first entry is treated as a corrupt module: the user is shown
                // a message and every install artifact is deleted. If the previous load attempt
                // had failed with a FileLoadException, ModuleDllLoadException is thrown instead.
                entry = zipStream.GetNextEntry();
            }
            catch (ICSharpCode.SharpZipLib.Zip.ZipException)
            {
                if (this.LoadingModuleDllFailed)
                    throw new ModuleDllLoadException("Trying to load an already loaded dll.");
                System.Windows.Forms.MessageBox.Show(ResourceLanguage.Translate("Corrupt module"), ResourceLanguage.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.DeleteDownloadDirectory();
                return null;
            }
            while (entry != null)
            {
                if (entry.Name == "module.dll" || Path.GetExtension(entry.Name) == ".ogg")
                {
                    // Read it all at once!
                    byte[] buffer = new byte[entry.Size];
                    // Read may return fewer bytes than asked, so it loops until entry.Size bytes
                    // are collected. For example, a 10,000-byte entry read as 4096 + 4096 + 1808
                    // ends with pos at 10,000.
                    int pos = zipStream.Read(buffer, 0, (int)entry.Size);
                    while (pos != entry.Size)
                        pos += zipStream.Read(buffer, pos, (int)entry.Size - pos);
                    if (entry.Name == "module.dll")
                    {
                        try
                        {
                            // The assembly is loaded from the byte array, with the evidence taken
                            // from a reflection-only load of the same bytes.
                            this.moduleAssembly = Assembly.Load(buffer, null, Assembly.ReflectionOnlyLoad(buffer).Evidence);
                        }
                        catch (System.IO.FileLoadException)
                        {
                            // The flag is remembered so that a later corrupt-archive error throws
                            // ModuleDllLoadException instead of deleting the install. A successful
                            // load clears it.
                            this.LoadingModuleDllFailed = true;
                            throw new ModuleDllLoadException("Trying to load an already loaded dll.");
                        }
                        this.LoadingModuleDllFailed = false;
                    }
                    else if (!HasParentSegment(entry.Name))
                    {
                        ImgPersistance imageManager = ImgPersistance.Instance;
                        // Media entries are written as "pub_" plus the entry name inside the
                        // public "Media" directory. For example, "intro.ogg" becomes
                        // "pub_intro.ogg". Entries with a parent-directory segment are skipped.
                        Stream stream = imageManager.CreateMachinePublicFileInDirectory ("pub_" + entry.Name, "Media");
                        using (BinaryWriter w = new BinaryWriter(stream))
                            w.Write(buffer);
                    }
                }
                entry = zipStream.GetNextEntry();
            }
            return moduleAssembly;
        }
        bool LoadingModuleDllFailed = false;

        /// <summary>
        /// Splits the entry path on both separator styles. A segment counts as a parent reference
        /// when it contains ".." and has nothing but dots and spaces. For example, ".." and " .. "
        /// match, but "a..b.ogg" does not.
        /// </summary>
        private static bool HasParentSegment(string name)
        {
            foreach (string part in name.Split('/', '\\'))
            {
                if (part.Contains("..") && part.Trim(' ', '.').Length == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// I don't know if we need this but i am adding it for completeness.
        /// </summary>
        public void DisposeModuleStream()
        {
            // Disposes the cached decrypted stream and clears the field, so the next
            // GetModuleStream rebuilds it from disk. The loaded assembly is left cached.
            if (moduleStream != null)
                moduleStream.Dispose();
            moduleStream = null;
        }

        public string CDKey
        {
            set
            {
                // Setting a key also marks the product as owned. The key itself can only be read
                // back through MergeProduct copies.
                cdkey = value;
                owned = true;

            }
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// This implementation of CompareTo will intentionally do TypeSafe conversion.
        /// If you feed in a null value this function will return 0.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {

            // Sort order: owned products first, then hardware, then ascending whole-currency
            // price, then ascending type, then name. Prices are truncated, so 9.99 and 9.10 tie at
            // 9 and fall through to type. Any non-Product argument, including null, compares as
            // equal.
            if (obj is Product)
            {
                Product p = (Product)obj;
                // The owned field is compared directly, without the Owned property's subscription
                // adjustment.
                if (p.owned != owned)
                {
                    if (owned)
                        return -1;
                    else
                        return 1;
                }

                if (p.ProductIsHardware != ProductIsHardware)
                {
                    if (ProductIsHardware)
                        return -1;
                    else
                        return 1;
                }

                if ((int)p.price != (int)price)
                {
                    return (int)price - (int)p.price;
                }

                if (p.type != type)
                {
                    return type - p.type;
                }
                return this.name.CompareTo(p.name);
            }
            else
                return 0;
        }

        #endregion

        public override int GetHashCode()
        {
            // Identity is the uid alone, consistent with Equals below. Products with the same uid
            // but different metadata are equal and hash alike.
            return uid.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj is Product && uid.Equals(((Product)obj).uid);
        }

        /// <summary>
        /// Runs on every progress report from the package. It acts only once the download has
        /// completed: it records the metadata versions as installed, writes the version text to
        /// uid.version for InstalledVersion, and unsubscribes.
        /// </summary>
        private void downloadModule_ProgressUpdated(object sender, EventArgs e)
        {
            // Copied to a local so a concurrent ResetDownloadModule, which nulls the field, cannot
            // change the package mid-handler.
            ModulePackage dl = downloadModule;
            if (dl == null)
                return;

            if (dl.Completed)
            {
                try
                {
                    // The early returns still pass through the finally, so the handler is always
                    // unsubscribed after completion.
                    if (ImgPersistance.Instance == null || this.ProductVersionFile == null || this.MetadataVersion == null)
                        return;
                    this.InstalledMinVersion = this.MetadataMinVersion;
                    this.installedVersion = this.metadataVersion;
                    using (Stream stream = ImgPersistance.Instance.CreateMachinePrivateFile(this.ProductVersionFile))
                    {
                        if (stream == null)
                            return;
                        StreamWriter writer = new StreamWriter(stream);
                        writer.Write(this.MetadataVersion.ToString());
                        writer.Flush();
                    }

                }
                finally
                {
                    // A new delegate for the same method on the same instance compares equal to
                    // the one added in InstallModule, so this removes that subscription.
                    dl.ProgressUpdated -= new EventHandler(downloadModule_ProgressUpdated);
                }
            }
        }
    }
}
