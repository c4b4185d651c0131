/*
 * Client for a remote account and product service reached by HTTP POST: each method names a server
 * command, sends name/value pairs and reads back a list of NUL-separated, escaped values. Requests
 * pass from ExecuteWebCommand to ExecuteWebDownload, which can answer from ImgPersistance's query
 * cache and otherwise runs ExecuteWebRequest on a worker thread while pumping the Windows Forms
 * message loop. ExecuteWebRequest escapes the fields, retries failed attempts and records most
 * failures in the static error field rather than throwing. Callers reset that field to null before
 * a request and read it afterwards, so every instance and thread shares it. Account calls depend
 * on order: the salt must be set by the constructor, CreateNewUser or RecoverUserSalt before
 * PasswordHash is used. CreateNewUser, RecoverUserID and RecoverUserType then confirm the result
 * with CheckUserExists.
 */
namespace Zalralix.Data
{
    using System;
    using System.Text;
    using System.Security.Cryptography;
    using System.Net;
    using System.IO;
    using System.Threading;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.Globalization;

    using Zalralix.Toolkit;
    using Zalralix.Platform;

    using ICSharpCode.SharpZipLib.Zip;

    internal class ImgDBConnection : IDisposable
    {

        /// <summary>
        /// Read by ExecuteWebRequest: while false, every attempt uses ImgPersistance's proxy. When
        /// true, only attempts with a retry count below 5 use it, and the later retries are sent
        /// without assigning that proxy.
        /// </summary>
        private static bool partialProxyIgnore = false;
        public static bool PartialProxyIgnore
        {
            get { return ImgDBConnection.partialProxyIgnore; }
            set { ImgDBConnection.partialProxyIgnore = value; }
        }

        /// <summary>
        /// Account state. userID and password are set by the constructor or by a successful
        /// recovery call, and cleared again when CheckUserExists rejects them. The salt is combined
        /// with the password in every hash sent to the server.
        /// </summary>
        private string userID;
        private string password;
        private string salt;
        /// <summary>
        /// Stays -1 until RecoverUserType or RecoverUserIdent parses a type from the server. A
        /// failed int.TryParse inside those calls still writes 0 here, because the field is passed
        /// as the out argument.
        /// </summary>
        private int userType = -1;
        private bool userSubscription;
        public bool UserSubscription
        {
            get { return userSubscription; }
            set { this.userSubscription = value; }
        }

        public string UserID { get { return this.userID; } }

        /// <summary>
        /// <see cref="Product_Types"/>
        /// </summary>
        public int UserType { get { return this.userType; } }

        /// <summary>
        /// Only stores the credentials and does not contact the server. The engine version from
        /// settings becomes serializationVersion, which the product queries send as their "version"
        /// field.
        /// </summary>
        public ImgDBConnection(string userID, string password, string salt)
        {
            this.serializationVersion = Properties.Settings.Default.EngineVersion;
            this.password = password;
            this.userID = userID;
            this.salt = salt;
        }

        private readonly double serializationVersion;
        public double SerializationVersion
        {
            get { return this.serializationVersion; }
        }

        /// <summary>
        /// Base address of the service. Every request is posted to this value with "logic/"
        /// appended.
        /// </summary>
        internal static string db_server = Zalralix.Resources.ResourceManager.GetDbServerName();

        private static object requestLock = new object();

        public void Dispose()
        {
        }

        private bool Connect()
        {
            return true;
        }


        public static bool ValidateEmail(string address)
        {
            string pattern = @"^[a-zA-Z][\w\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$";
            Regex check = new Regex(pattern);

            if (check.IsMatch(address))
            {
                try
                {
                    if (Dns.GetHostEntry(address.Split('@')[1]) != null)
                        return true;
                    else
                        return false;
                }
                catch
                {
                    try
                    {
                        if (Dns.GetHostEntry("www." + address.Split('@')[1]) != null)
                            return true;
                        else
                            return false;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the value that the server compares, instead of the plain password. Salt and
        /// password are joined and each char is cast to one byte, so only its low 8 bits are kept.
        /// The SHA-1 digest of those bytes is 20 bytes long and is written as 40 lowercase hex
        /// characters.
        /// </summary>
        public string PasswordHash(string password, string salt)
        {
            string preHash = salt + password;
            byte[] buffer = new byte[preHash.Length];

            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = (byte)preHash[i];
            }

            SHA1 sha = new SHA1CryptoServiceProvider();

            buffer = sha.ComputeHash(buffer);

            preHash = "";

            for (int i = 0; i < buffer.Length; i++)
            {
                // Splits each byte into two nibbles, high first. For 0xA7, high = 10 gives 'a' and
                // low = 7 gives "7", so the byte becomes "a7".
                int low = buffer[i] & 15;
                int high = (buffer[i] >> 4) & 15;

                string next = "";

                if (high > 9)
                {
                    next += (char)('a' + (high - 10));
                }
                else
                {
                    next += high.ToString();
                }

                if (low > 9)
                {
                    next += (char)('a' + (low - 10));
                }
                else
                {
                    next += low.ToString();
                }

                preHash += next;
            }
            return preHash;
        }

        /// <summary>
        /// Registers a new account. It refuses an email the server already knows, generates a GUID
        /// string as the user id and another GUID string as the salt, and sends only the salted
        /// hash. The out salt is returned so the caller can keep it for later logins. It is null
        /// whenever the server does not answer with exactly "1".
        /// </summary>
        public bool CreateNewUser(string email, string password, string name, out string error,
            out string uid, out string salt)
        {
            error = null;
            uid = null;
            salt = null;

            // password hash, new salt, generate guid for user id and password hash based on salt

            // check if a user already exists with that email
            if (this.CheckEmailExists(email))
            {
                error = "An existing user is already using the email address " + email;
                return false;
            }

            Guid guid = Guid.NewGuid();
            uid = guid.ToString();
            // The static error is reset here so that the check below only reports failures from
            // the ADD_USER request.
            Zalralix.Data.ImgDBConnection.error = null;
            error = null;

            this.userID = uid;
            this.password = password;


            guid = Guid.NewGuid();
            salt = guid.ToString();
            string passhash = this.PasswordHash(password, salt);

            string[] results = ExecuteWebCommand("ADD_USER", "uid", uid, "name", name, "email", email,
                "passhash", passhash, "salt", salt);

            bool ok = false;

            // Anything other than a single "1" counts as a rejection. Setting the shared error
            // makes the next check return false with that message.
            if (results != null && results.Length == 1 && results[0].Trim() == "1")
                ok = true; // all ok!
            else
                Zalralix.Data.ImgDBConnection.error = "Server rejected the request";

            if (!ok)
                salt = null;

            if (Zalralix.Data.ImgDBConnection.error != null)
            {
                error = Zalralix.Data.ImgDBConnection.error;
                return false;
            }

            if (ok)
            {
                this.userID = uid;
                this.password = password;
                this.salt = salt;
            }

            // Confirms the new credentials with a USER_EXISTS round trip. If that fails, all three
            // credential fields are cleared and the method returns false.
            if (!CheckUserExists())
            {// didn't go - something odd...
                this.userID = null;
                this.password = null;
                this.salt = null;
            }

            return this.userID != null;
        }

        /// <summary>
        /// We need to have this globally accessible for logging
        /// as there is no user context when an exception happens
        /// </summary>
        private static string error = null;

        /// <summary>
        /// Sends error text to the server and uses the static error field as the failure signal. It
        /// succeeds only when the reply is a single non-empty value.
        /// </summary>
        public static bool ReportError(string errorText)
        {
            ImgDBConnection.error = null;
            string[] results = ExecuteWebCommand("REPORT_ERROR", "error", errorText);
            if (ImgDBConnection.error != null)
                return false;
            else if (results != null && results.Length == 1 && results[0].Length > 0)
                return true; // received back our random id that links all parts of the error
            else
                return false;
        }
        /// <summary>
        /// Asks for the salt stored for an email. A reply is accepted only if it is 36 characters
        /// long, the length of a GUID string like those CreateNewUser generates. When the reply is
        /// not accepted, the salt already held is returned unchanged. Call this before the
        /// password-based recovery methods, because they all hash with this.salt.
        /// </summary>
        public string RecoverUserSalt(string email, out string error)
        {
            Zalralix.Data.ImgDBConnection.error = null;
            error = null;

            string[] results = ExecuteWebCommand("RECOVER_SALT", "email", email);

            if (Zalralix.Data.ImgDBConnection.error != null)
            {
                error = Zalralix.Data.ImgDBConnection.error;
                return null;
            }

            if (results != null && results.Length == 1 && results[0].Length == 36)
                this.salt = results[0];

            return this.salt;
        }
        /// <summary>
        /// Sends the email and the salted hash of the password, and accepts a single reply between
        /// 33 and 63 characters long as the user id. A GUID string of 36 characters fits that
        /// range. The id is then checked with CheckUserExists, which clears it and the password if
        /// the check fails.
        /// </summary>
        public bool RecoverUserID(string email, string password, out string error)
        {
            Zalralix.Data.ImgDBConnection.error = null;
            error = null;

            string[] results = ExecuteWebCommand("RECOVER_UID", "email", email,
                "password", this.PasswordHash(password, this.salt));

            if (Zalralix.Data.ImgDBConnection.error != null)
            {
                error = Zalralix.Data.ImgDBConnection.error;
                return false;
            }

            if (results != null && results.Length == 1 && results[0].Length > 32 && results[0].Length < 64)
            { // uid (guid)
                this.userID = results[0];
                this.password = password;
            }

            if (!CheckUserExists())
            {// didn't go - something odd...
                this.userID = null;
                this.password = null;
            }

            return this.userID != null;
        }

        /// <summary>
        /// Returns false when the server does not send exactly one value. Otherwise it stores in
        /// UserSubscription whether that value is "1" and returns the same result.
        /// </summary>
        public bool RecoverUserSubscription(string email, out string error)
        {
            Zalralix.Data.ImgDBConnection.error = null;
            error = null;

            string[] results = ExecuteWebCommand("RECOVER_USER_SUBSCRIPTION", "email", email);

            if (results.Length != 1)
                return false;

            return (this.UserSubscription = ((results[0].Equals("1")) ? (true) : (false)));
        }

        /// <summary>
        /// Expects three values: the user id (33 to 63 characters), an ident string that is
        /// returned, and a user type that is parsed straight into userType. Any other reply clears
        /// userID and password and returns null. This method does not call CheckUserExists.
        /// </summary>
        public string RecoverUserIdent(string email, string password, int userType, out string error)
        {
            Zalralix.Data.ImgDBConnection.error = null;
            error = null;

            string[] results = ExecuteWebCommand("RECOVER_IDENT", "email", email,
                "password", this.PasswordHash(password, this.salt),
                "usertype", userType.ToString());

            if (Zalralix.Data.ImgDBConnection.error != null)
            {
                error = Zalralix.Data.ImgDBConnection.error;
                return null;
            }
            if (results != null && results.Length == 3 && results[0].Length > 32 && results[0].Length < 64
                && int.TryParse(results[2], NumberStyles.Integer, ImgPersistance.NumberFormat, out this.userType))
            { // uid (guid)
                this.userID = results[0];
                this.password = password;
                return results[1];
            }
            else
            {// something odd...
                this.userID = null;
                this.password = null;
            }

            return null;
        }

        /// <summary>
        /// The reply "1" means valid. The reply "7" sets a login-limit message but the method still
        /// returns false, so callers should read the error to tell the two failures apart.
        /// </summary>
        public bool ValidatePrivateUser(string email, string ident, out string error)
        {
            Zalralix.Data.ImgDBConnection.error = null;
            error = null;

            string[] results = ExecuteWebCommand("PRIVATE_USER_VALIDATE", "email", email, "uid", ident);

            if (Zalralix.Data.ImgDBConnection.error != null)
            {
                error = Zalralix.Data.ImgDBConnection.error;
                return false;
            }
            if (results != null && results.Length == 1 && results[0] == "7")
            {
                error = "Maximum login count exceeded!";
            }

            return results != null && results.Length == 1 && results[0] == "1";
        }

        /// <summary>
        /// On a single numeric reply it stores the type and the password. Success still depends on
        /// userID having been set by an earlier call, because it is the userID check of
        /// CheckUserExists that decides the return value.
        /// </summary>
        public bool RecoverUserType(string email, string password, out string error)
        {
            Zalralix.Data.ImgDBConnection.error = null;
            error = null;

            string[] results = ExecuteWebCommand("RECOVER_TYPE", "email", email,
                "password", this.PasswordHash(password, this.salt));

            if (Zalralix.Data.ImgDBConnection.error != null)
            {
                error = Zalralix.Data.ImgDBConnection.error;
                return false;
            }
            if (results != null && results.Length == 1 &&
                int.TryParse(results[0], NumberStyles.Integer, ImgPersistance.NumberFormat, out this.userType))
            { // type
                this.password = password;
            }

            if (!CheckUserExists())
            {// didn't go - something odd...
                this.userID = null;
                this.password = null;
            }

            return this.userID != null;
        }

        /// <summary>
        /// Returns the name only when the reply is a single value of 1 to 256 characters. Otherwise
        /// it returns null, with error set only if the request itself failed.
        /// </summary>
        public string RecoverUserName(string email, string password, out string error)
        {
            Zalralix.Data.ImgDBConnection.error = null;
            error = null;

            string[] results = ExecuteWebCommand("RECOVER_NAME", "email", email,
                "password", this.PasswordHash(password, this.salt));

            if (Zalralix.Data.ImgDBConnection.error != null)
            {
                error = Zalralix.Data.ImgDBConnection.error;
                return null;
            }
            if (results != null && results.Length == 1 &&
                results[0].Length > 0 && results[0].Length <= 256)
            { // name
                return results[0];
            }
            return null;
        }

        public bool Login()
        {
            return CheckUserExists();
        }

        /// <summary>
        /// Turns the raw reply into values. A reply of "a\0b\0" loses its trailing NUL, is split
        /// into ["a", "b"] and each part is unescaped. An empty reply, which is also what a failed
        /// request returns, gives an empty array rather than null.
        /// </summary>
        private static string[] ExecuteWebCommand(string commandName, params string[] inputs)
        {
            string ret = ExecuteWebDownload(commandName, inputs);

            if (ret == "")
                return new string[0];

            // Without this step a trailing separator would add an empty last element, and the
            // checks of the form Length == 1 would fail.
            if (ret.Length > 0 && ret[ret.Length - 1] == '\0')
                ret = ret.Substring(0, ret.Length - 1);

            string[] retVals = ret.Split('\0');

            for (int i = 0; i < retVals.Length; i++)
                retVals[i] = ImgDBConnection.UnescapeString(retVals[i]);

            return retVals;
        }

        /// <summary>
        /// Same parsing as the overload above, except that the cache flag is passed through to
        /// ExecuteWebDownload.
        /// </summary>
        private static string[] ExecuteWebCommand(bool cache, string commandName, params string[] inputs)
        {
            string ret = ExecuteWebDownload(cache, commandName, inputs);

            if (ret == "")
                return new string[0];

            if (ret.Length > 0 && ret[ret.Length - 1] == '\0')
                ret = ret.Substring(0, ret.Length - 1);

            string[] retVals = ret.Split('\0');

            for (int i = 0; i < retVals.Length; i++)
                retVals[i] = ImgDBConnection.UnescapeString(retVals[i]);

            return retVals;
        }

        private static string ExecuteWebDownload(string commandName, params string[] inputs)
        {
            return ImgDBConnection.ExecuteWebDownload(false, commandName, inputs);
        }

        /// <summary>
        /// The cache key is the command followed by every input, joined with no separator, for
        /// example "USER_EXISTS" + "uid" + id + "password" + hash. A cache hit returns at once,
        /// with no request and without touching the static error.
        /// </summary>
        private static string ExecuteWebDownload(bool cache, string commandName, params string[] inputs)
        {
            string key = commandName;
            for (int i = 0; i < inputs.Length; i++)
                key += inputs[i];

            string output = null;
            if (cache && ImgPersistance.Instance.QueryCache.TryGetValue(key, out output))
                return output;

            Exception lastEx = null;
            // The worker captures output and lastEx from this method, and the caller reads them
            // only after Join returns true.
            Thread t = new Thread(delegate()
            {
                try
                {
                    // must use a new thread, because the calling thread will be involved in querying
                    // message loop in thread safe method - therefore this would allow us to get into 
                    // a live-lock condition.
                    Connection.UsingConnection();
                    output = ImgDBConnection.ExecuteWebRequest(commandName, 0, inputs);
                }
                catch (Exception e)
                {
                    lastEx = e;
                }
                finally
                {
                    Connection.NoLongerUsingConnection();
                }
            });

            t.Start();

            // Polls the worker every 20 ms and runs Application.DoEvents between polls, so the
            // calling thread keeps handling window messages while it waits.
            while (!t.Join(20)) // progress message pump while waiting
                global::System.Windows.Forms.Application.DoEvents();

            // Any exception from the worker, such as the ArgumentException for an odd number of
            // inputs, is rethrown on the calling thread wrapped in a new Exception.
            if (lastEx != null)
                throw new Exception("Inner exception", lastEx);

            // A reply is cached only when the static error is null after the call. This relies on
            // callers resetting the error beforehand. Normal replies, including a "0", are cached
            // and reused until the cache entry is replaced.
            if (cache && ImgDBConnection.error == null)
            {
                // bung in cache, unless the call failed, so that it is asked again
                if (!ImgPersistance.Instance.QueryCache.ContainsKey(key))
                    ImgPersistance.Instance.QueryCache.Add(key, output);
                else
                    ImgPersistance.Instance.QueryCache[key] = output;
            }

            return output;
        }

        /// <summary>
        /// Encodes in two layers. First MySQL-style backslash escapes are applied, then
        /// percent-encoding. For example "a'b" becomes "a\'b" and then "a%5C%27b". UnescapeString
        /// undoes the layers in reverse order.
        /// </summary>
        private static string EscapeString(string str)
        {
            StringBuilder builder = new StringBuilder(str.Length * 2);

            for (int i = 0; i < str.Length; i++)
            {
                switch (str[i])
                {
                    case '\0':  /* Must be escaped for 'mysql' */
                        builder.Append("\\0");
                        break;
                    case '\n':  /* Must be escaped for logs */
                        builder.Append("\\n");
                        break;
                    case '\r':
                        builder.Append("\\r");
                        break;
                    case '\\':
                        builder.Append("\\\\");
                        break;
                    case '\'':  /* Better safe than sorry */
                        builder.Append("\\'");
                        break;
                    case '"':  /* Better safe than sorry */
                        builder.Append("\\\"");
                        break;
                    case '\x1a':  /* This gives problems on Win32 */
                        builder.Append("\\x1a");
                        break;
                    default:
                        builder.Append(str[i]);
                        break;
                }
            }

            return Uri.EscapeDataString(builder.ToString());
        }

        /// <summary>
        /// Percent-decodes first and then replaces each backslash sequence in the listed order,
        /// which reverses EscapeString for values the server encodes the same way.
        /// </summary>
        private static string UnescapeString(string str)
        {
            str = Uri.UnescapeDataString(str);

            string[] from = new string[] { "\\0", "\\n", "\\r", "\\\\", "\\'", "\\\"", "\\x1a" };
            string[] to = new string[] { "\0", "\n", "\r", "\\", "'", "\"", "\x1a" };

            for (int i = 0; i < from.Length; i++)
                str = str.Replace(from[i], to[i]);

            return str;
        }

        /// <summary>
        /// Sends one POST and returns the body text. On failure it sets the static error and
        /// returns "" instead of throwing. Retries call this method again with the count increased,
        /// so each attempt builds a new request.
        /// </summary>
        private static string ExecuteWebRequest(string commandName, int retry, params string[] inputs)
        {
            // The inputs must be name/value pairs. This throw happens outside the try blocks
            // below, so it reaches the worker thread and is rethrown by ExecuteWebDownload.
            if (inputs.Length % 2 != 0)
                throw new ArgumentException("inputs.Length");

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(db_server + "logic/");
                request.Method = "POST";
                request.KeepAlive = false;
                // With PartialProxyIgnore set, attempts numbered 5 and 6 skip this assignment and
                // keep the request's default proxy.
                if (retry < 5 || !PartialProxyIgnore)
                    request.Proxy = ImgPersistance.Instance.Proxy;
                // Turns off the 100-continue handshake, so the form body is sent straight after
                // the headers.
                request.ServicePoint.Expect100Continue = false;

                request.ContentType = "application/x-www-form-urlencoded";

                using (Stream stream = request.GetRequestStream())
                {
                    using (StreamWriter vals = new StreamWriter(stream))
                    {
                        string data = "";

                        // Builds a body such as "email=x%40y.z&command=RECOVER_SALT". Names and
                        // values are escaped, pairs are joined with '&', and the command name is
                        // always appended last without escaping.
                        for (int i = 0; i < inputs.Length; i += 2)
                        {
                            data += ImgDBConnection.EscapeString(inputs[i]);
                            data += '=';
                            data += ImgDBConnection.EscapeString(inputs[i + 1]);
                            if (i != inputs.Length - 2)
                                data += '&';
                        }

                        if (inputs.Length == 0)
                            data += "command=" + commandName;
                        else
                            data += "&command=" + commandName;

                        vals.Write(data);
                    }
                }

                string responseText = null;

                HttpWebResponse response = null;

                try
                {
                    response = (HttpWebResponse)request.GetResponse();

                    using (Stream dataStream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(dataStream))
                        {
                            // A response stream that cannot be read is retried up to five times,
                            // 50 ms apart, before giving up with an error.
                            if (!reader.BaseStream.CanRead)
                            {
                                if (retry++ < 5)
                                {
                                    Thread.Sleep(50);
                                    return ImgDBConnection.ExecuteWebRequest(commandName, retry, inputs);
                                }
                                error = "Connection rejected by the server";
                                return "";
                            }

                            responseText = reader.ReadToEnd();
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (ex is WebException)
                    {
                        WebException wex = (WebException)ex;
                        // A 407 status asks ImgPersistance to set up the proxy again. If SetProxy
                        // reports failure, the request stops here. Otherwise the request falls
                        // through to the ordinary retry below.
                        if (wex.Response is HttpWebResponse && ((HttpWebResponse)wex.Response).StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                        {
                            if (!ImgPersistance.Instance.SetProxy(true))
                            {
                                error = wex.Message;
                                return "";
                            }
                        }
                    }

                    // Exceptions while getting the response are retried while the count before
                    // increment is below 6, which allows up to seven attempts in all, 50 ms apart.
                    if (retry++ < 6)
                    {
                        Thread.Sleep(50);
                        return ImgDBConnection.ExecuteWebRequest(commandName, retry, inputs);
                    }
                    error = "Connection rejected by the server: " + ex.Message;
                    return "";
                }
                finally
                {
                    if (response != null)
                        response.Close();
                }

                if (responseText == null)
                {
                    error = "The connection to the server failed";
                    return "";
                }

                return responseText;
            }
            catch (Exception ex)
            {
                error = "Unable to connect to the server: " + ex.Message;
                return "";
            }
        }

        /// <summary>
        /// True only on a single "1". An empty reply after a failed request reads as "not in use".
        /// </summary>
        private bool CheckEmailExists(string email)
        {
            string[] results = ExecuteWebCommand("USER_EMAIL_EXISTS", "email", email);

            return results != null && results.Length == 1 && results[0] == "1";
        }

        private bool CheckUserExists()
        {
            return CheckUserExists(this.password);
        }

        /// <summary>
        /// Returns false without contacting the server if the user id or password is missing. The
        /// request is cached, so a second check with the same id and hash is answered locally.
        /// </summary>
        private bool CheckUserExists(string password)
        {
            if (this.userID == null || password == null)
                return false;
            string[] results = ExecuteWebCommand(true, "USER_EXISTS", "uid", this.userID,
                "password", this.PasswordHash(password, this.salt));

            return results != null && results.Length == 1 && results[0] == "1";
        }

        /// <summary>
        /// The server returns a flat list that is regrouped into pairs: six values become three
        /// two-element arrays, in order. A failed request gives null, and so does an odd number of
        /// values.
        /// </summary>
        public string[][] GetUserProducts(string password, out string error)
        {
            string[] results = null;

            ImgDBConnection.error = null;
            results = ExecuteWebCommand("USER_PRODUCTS", "uid", this.userID,
                "password", this.PasswordHash(password, this.salt));
            error = ImgDBConnection.error;

            if (error != null || results == null)
                return null;

            string[][] ret = new string[results.Length / 2][];

            if (results.Length % 2 != 0)
                return null;

            for (int i = 0; i < results.Length; i += 2)
            {
                ret[i / 2] = new string[2];

                ret[i / 2][0] = results[i];
                ret[i / 2][1] = results[i + 1];
            }

            return ret;
        }

        /// <summary>
        /// Waits half a second before every check and then tests the given password against the
        /// current user id and salt. The shared error tells a failed request apart from a wrong
        /// password.
        /// </summary>
        public bool TestUserPassword(string password, out string error)
        {
            Thread.Sleep(500);
            bool ret = false;

            ImgDBConnection.error = null;
            ret = CheckUserExists(password);
            error = ImgDBConnection.error;

            return ret;
        }

        internal string GetWebUrl()
        {
            ImgDBConnection.error = null;
            string[] results = ImgDBConnection.ExecuteWebCommand("SERVER_WEB_ADDR");

            if (ImgDBConnection.error != null)
                return null;

            if (results != null && results.Length == 1 && results[0].Length > 0)
                return results[0];

            return null;
        }

        /// <summary>
        /// The reply is cached per product, user and engine version, so a repeated call with the
        /// same values reuses the first successful URL.
        /// </summary>
        internal string GetDownloadURL(string productID)
        {
            ImgDBConnection.error = null;
            string[] results = ImgDBConnection.ExecuteWebCommand(true, "GET_PRODUCT_URL", "productID", productID, "uid", this.userID,
                "version", this.serializationVersion.ToString());

            if (ImgDBConnection.error != null)
                return null;

            if (results != null && results.Length == 1 && results[0].Length > 0)
                return results[0];

            return null;
        }

        /// <summary>
        /// Accepts the list only when its length is a multiple of three, which suggests three
        /// values per author. An empty list also passes and is returned as an empty array.
        /// </summary>
        internal string[] GetAuthors()
        {
            ImgDBConnection.error = null;
            string[] results = ImgDBConnection.ExecuteWebCommand(false, "GET_AUTHORS");

            if (ImgDBConnection.error != null)
                return null;

            if (results != null && results.Length % 3 == 0)
                return results;
            return null;
        }

        /// <summary>
        /// Cached per product, version and current language. Only the first returned value is used.
        /// </summary>
        internal string GetProductsMetadataAsJson(string productID)
        {
            ImgDBConnection.error = null;
            string[] results = ImgDBConnection.ExecuteWebCommand(true, "GET_PRODUCT_JSON", "productID", productID,
                "version", this.serializationVersion.ToString(),
                "lang", Zalralix.Languages.ResourceLanguage.CurrentLanguage);

            if (ImgDBConnection.error != null || results.Length == 0)
                return null;
            return results[0];
        }

        /// <summary>
        /// Needs exactly 13 values. Note that results[6] is used twice: as the type number and,
        /// through its lowest bit, to choose the Android version. An odd value such as 3 selects
        /// ICE_CREAM_SANDWICH and an even value such as 2 selects FROYO. The int, decimal and
        /// Version parsing can throw on malformed values.
        /// </summary>
        internal Product GetProductMetadata(string productID)
        {
            ImgDBConnection.error = null;
            string[] results = ImgDBConnection.ExecuteWebCommand(true, "GET_PRODUCT", "productID", productID,
                "version", this.serializationVersion.ToString(),
                "lang", Zalralix.Languages.ResourceLanguage.CurrentLanguage);

            if (ImgDBConnection.error != null)
                return null;

            if (results != null && results.Length == 13)
            {
                IFormatProvider formatter = ImgPersistance.NumberFormat;

                return new Product(
                    results[0], results[2], int.Parse(results[6], formatter), int.Parse(results[5], formatter),
                    decimal.Parse(results[8], formatter), productID, new Version(results[9]),
                    results[1], results[3], results[4], int.Parse(results[7], formatter),
                    (int.Parse(results[6], formatter) & 1) == 1 ? (AndroidVersion.ICE_CREAM_SANDWICH) : (AndroidVersion.FROYO),
                    results[10], results[11], Convert.ToDouble(results[12], CultureInfo.InvariantCulture)
                );
            }

            return null;
        }

        /// <summary>
        /// Each field of the bulk product reply is base64 of UTF-8 text that is also
        /// backslash-escaped, so both layers are decoded.
        /// </summary>
        private string Base64Decode(string str)
        {
            return UnescapeString(Encoding.UTF8.GetString(Convert.FromBase64String(str)));
        }

        /// <summary>
        /// Collects the two halves of one product from the bulk reply. detailsSet becomes true only
        /// once the second half has been merged in.
        /// </summary>
        private class ProductBuild
        {
            public bool detailsSet = false;
            public string name;
            public string summary;
            public string description;
            public string catMinor;
            public string catMajor;
            public string owner;
            public string type;
            public string restriction;
            public string price;
            public string version;
            public string author;
            public string date;
            public string moduleMetadataMinVersion;
        }

        /// <summary>
        /// Sends the user id only when one is set. The reply is read as "lang_data:", then six
        /// values per product (id, name, summary, description, minor category, major category),
        /// then "detail_data:", then nine values per product (id, version, owner, type,
        /// restriction, price, author, date, minimum metadata version).
        /// </summary>
        internal Product[] GetAllProductsMetadata(bool kioskMode, out string error)
        {
            ImgDBConnection.error = null;
            string[] results;
            if (this.userID != null)
            {
                results = ImgDBConnection.ExecuteWebCommand(false, "ALL_PRODUCT_DETAILS",
                    "private", kioskMode ? "1" : "0", "version", this.serializationVersion.ToString(),
                    "uid", this.userID, "lang", Zalralix.Languages.ResourceLanguage.CurrentLanguage);
            }
            else
            {
                results = ImgDBConnection.ExecuteWebCommand(false, "ALL_PRODUCT_DETAILS",
                    "private", kioskMode ? "1" : "0", "version", this.serializationVersion.ToString(),
                    "lang", Zalralix.Languages.ResourceLanguage.CurrentLanguage);
            }

            error = ImgDBConnection.error;

            if (error != null)
                return null;

            // number of entries returned should be divisible by 15 if result valid
            if ((results.Length - 2) % 15 != 0)
                return null;

            Dictionary<string, ProductBuild> builds = new Dictionary<string, ProductBuild>();

            if (results[0] == "lang_data:")
            {
                bool loadingDict = true;

                for (int i = 1; i < results.Length; )
                {
                    if (results[i] == "detail_data:")
                    {
                        loadingDict = false;
                        i++;
                        continue;
                    }

                    if (loadingDict)
                    {
                        ProductBuild build = new ProductBuild();

                        string id = this.Base64Decode(results[i++]);

                        build.name = this.Base64Decode(results[i++]);
                        build.summary = this.Base64Decode(results[i++]);
                        build.description = this.Base64Decode(results[i++]);
                        build.catMinor = this.Base64Decode(results[i++]);
                        build.catMajor = this.Base64Decode(results[i++]);

                        // An id that is not a valid GUID makes the constructor throw, and so does
                        // a duplicate id through Add. Both throws are caught, so such entries are
                        // skipped and the first entry for an id is kept.
                        try
                        {
                            new Guid(id);

                            builds.Add(id, build);
                        }
                        catch { }
                    }
                    else
                    {
                        ProductBuild build = null;

                        // When the id matches no language entry, the other eight detail values are
                        // skipped so the index stays aligned with the next entry.
                        if (!builds.TryGetValue(this.Base64Decode(results[i++]), out build))
                        {
                            i += 8; continue;
                        }

                        build.version = this.Base64Decode(results[i++]);

                        build.owner = this.Base64Decode(results[i++]);

                        build.type = this.Base64Decode(results[i++]);

                        build.restriction = this.Base64Decode(results[i++]);

                        build.price = this.Base64Decode(results[i++]);

                        build.author = this.Base64Decode(results[i++]);

                        build.date = this.Base64Decode(results[i++]);

                        build.moduleMetadataMinVersion = this.Base64Decode(results[i++]);

                        build.detailsSet = true;
                    }
                }

            }

            // Products whose details never arrived are left out. Each built product uses the same
            // low-bit rule for the Android version as GetProductMetadata.
            if (results[0] == "lang_data:")
            {
                // incomplete entries is a legit case where a module has not been fully deployed yet
                IFormatProvider formatter = ImgPersistance.NumberFormat;
                List<Product> products = new List<Product>();
                foreach (KeyValuePair<string, ProductBuild> kvp in builds)
                {
                    ProductBuild build = kvp.Value; string id = kvp.Key;
                    if (build.detailsSet)
                        products.Add(new Product(
                            build.name, build.description, int.Parse(build.type, formatter), int.Parse(build.owner, formatter),
                            decimal.Parse(build.price, formatter), id, new Version(build.version),
                            build.summary, build.catMajor, build.catMinor, int.Parse(build.restriction, formatter),
                            (int.Parse(build.type, formatter) & 1) == 1 ? (AndroidVersion.ICE_CREAM_SANDWICH) : (AndroidVersion.FROYO),
                            build.author, build.date, double.Parse(build.moduleMetadataMinVersion, CultureInfo.InvariantCulture)
                        ));
                }

                return products.ToArray();
            }

            return null;
        }

        /// <summary>
        /// Returns the raw reply text without splitting it into values. An attempt that throws is
        /// repeated, up to five attempts in all, and the fifth exception is rethrown wrapped. A
        /// failed request that returns "" without throwing ends the loop and returns "", leaving
        /// the reason in the static error.
        /// </summary>
        internal string GetModuleKey(string productID, Version productVersion)
        {
            string result = null;

            for (int i = 0; i < 5; i++)
            {
                ImgDBConnection.error = null;
                try
                {
                    result = ImgDBConnection.ExecuteWebDownload(true, "GET_PRODUCT_KEY", "productID", productID, "uid", this.userID,
                        "version", this.serializationVersion.ToString(), "product_version", productVersion.ToString());
                }
                catch (Exception e)
                {
                    if (i == 4)
                        throw new Exception("Inner exception", e);
                    continue;
                }

                break;
            }

            return result;
        }

        /// <summary>
        /// Same retry and caching behaviour as GetModuleKey, with the current language added to the
        /// request and to the cache key.
        /// </summary>
        internal string GetLanguageFile(string productID, Version productVersion)
        {
            string result = null;

            for (int i = 0; i < 5; i++)
            {
                ImgDBConnection.error = null;
                try
                {
                    result = ImgDBConnection.ExecuteWebDownload(true, "GET_LANGUAGE_FILE", "productID", productID, "uid", this.userID,
                        "version", this.serializationVersion.ToString(), "product_version", productVersion.ToString(),
                        "lang", Zalralix.Languages.ResourceLanguage.CurrentLanguage);

                }
                catch (Exception e)
                {
                    if (i == 4)
                        throw new Exception("Inner exception", e);
                    continue;
                }

                break;
            }

            return result;
        }

        /// <summary>
        /// Cached for the session. The list of product values is returned as the server sent it, or
        /// null if the request failed.
        /// </summary>
        internal string[] GetVideoSupportedProducts()
        {
            ImgDBConnection.error = null;
            string[] results = ImgDBConnection.ExecuteWebCommand(true, "GET_VIDEO_PRODUCTS");

            if (ImgDBConnection.error != null)
                return null;

            return results;
        }

        internal string[] GetLessonSupportedProducts()
        {
            ImgDBConnection.error = null;
            string[] results = ImgDBConnection.ExecuteWebCommand(true, "GET_LESSON_PRODUCTS");

            if (ImgDBConnection.error != null)
                return null;

            return results;
        }

        internal string[] GetWorksheetSupportedProducts()
        {
            ImgDBConnection.error = null;
            string[] results = ImgDBConnection.ExecuteWebCommand(true, "GET_WORKSHEET_PRODUCTS");

            if (ImgDBConnection.error != null)
                return null;

            return results;
        }

        /// <summary>
        /// Sends this.userID and discards whatever the server replies.
        /// </summary>
        internal void ADD_ALL_MODULES_TO_USER(string uid)
        {
            ImgDBConnection.error = null;
            string[] results = ImgDBConnection.ExecuteWebCommand(false, "ADD_ALL_MODULES_TO_USER", "uid", this.userID);
        }
    }

}
