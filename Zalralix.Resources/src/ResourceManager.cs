namespace Zalralix.Resources {

    using System;
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// Per customer resources. Resources are identified as values of Build Action property. At compile time, resources are
    /// built based to the selected value of the Build Action property. For example, if the selected Build Action value is
    /// MINEDOR, files with the "MINEDOR" ending in their name are included in the building process, as well as ending in their 
    /// namespace. The name and namespace ending must match the value of the Build Action property. Please note that files with
    /// the base name (without ending) are the "base case" and are included always, regardless of the Build Action selection.
    /// </summary>
    public class ResourceManager {

        /// <summary>
        /// Names of all product distributors
        /// </summary>
        /// <returns>Names of all product distributors</returns>
        public static String[] GetAllDistributorNames() {
            // Both this array and the window titles list the distributors in the same order, so
            // index i refers to the same distributor in each. Add any new distributor to both
            // arrays at the same position.
            return new String[] { Properties.Resources.Distributor_MINEDOR, Properties.Resources.Distributor_LORREVEX,
                Properties.Resources.Distributor_DORVEMEX, Properties.Resources.Distributor_IXDANO };
        }

        /// <summary>
        /// Name of the project distribution currency
        /// </summary>
        /// <returns>Name of the project distribution currency</returns>
        public static String GetCurrency() {
            // Like the single-value getters below, this names the LORREVEX key directly. The
            // distributor is therefore fixed by the key each getter reads, not chosen at run time.
            // Switching distributors means changing every one of these getters.
            return Properties.Resources.Currency_LORREVEX;
        }

        /// <summary>
        /// Window titles of the product for all distributors
        /// </summary>
        /// <returns>Window titles of the product for all distributors</returns>
        public static String[] GetAllAxiomWindowTitles() {
            // Uses the same distributor order as GetAllDistributorNames, so callers can pair the
            // two arrays by index.
            return new String[] { Properties.Resources.Zalralix_MINEDOR, Properties.Resources.Zalralix_LORREVEX,
                Properties.Resources.Zalralix_DORVEMEX, Properties.Resources.Zalralix_IXDANO };
        }

        /// <summary>
        /// Link to the Zalralix Logging Service web site
        /// </summary>
        /// <returns>Link to the Zalralix Logging Service web site</returns>
        public static String GetLoggingUrl() {
            // This URL has a single entry with no distributor suffix, so every build returns the
            // same logging address.
            return Properties.Resources.LoggingUrl;
        }

        /// <summary>
        /// Splash screen image
        /// </summary>
        /// <returns>Splash screen image</returns>
        public static Bitmap GetSplashScreen() {
            // The splash width and height getters also read the LORREVEX entries, so the image and
            // the size values stay matched to one distributor.
            Bitmap result = Properties.Resources.Splash_LORREVEX;
            // Sets the image's DPI metadata so drawing calls that scale by resolution show it at
            // its pixel size on a 96 DPI surface. For example, a 720 pixel wide image saved at 72
            // DPI would otherwise draw 960 pixels wide (720 * 96 / 72). If the resource is
            // missing, the getter returns null and this call throws NullReferenceException.
            result.SetResolution(96, 96);
            return result;
        }

        /// <summary>
        /// Icon image for the desktop application form of the product
        /// </summary>
        /// <returns>Icon image for the desktop application form of the product</returns>
        public static Icon GetFormIcon() {
            return Properties.Resources.Icon_LORREVEX;
        }

        /// <summary>
        /// Banner image for the application forms of the product
        /// </summary>
        /// <returns>Banner image for the application forms of the product</returns>
        public static Image GetBanner() {
            return Properties.Resources.Banner_LORREVEX;
        }

        /// <summary>
        /// Link to the home web site of the distributor
        /// </summary>
        /// <returns>Link to the home web site of the distributor</returns>
        public static String GetHomeURL() {
            return Properties.Resources.HomeURL_LORREVEX;
        }

        /// <summary>
        /// Small image resource product logo that fits into Application Modules drop down list box
        /// </summary>
        /// <returns>Small image resource product logo that fits into Application Modules drop down list box</returns>
        public static Image GetModuleIcon() {
            return Properties.Resources.ModulesLogo_LORREVEX;
        }

        /// <summary>
        /// Resource file that conains the application help file
        /// </summary>
        /// <returns>Resource file that conains the application help file</returns>
        public static Byte[] GetHelpFile() {
            // The help file is chosen by language, not by distributor. It matches the single
            // English language file returned by GetLanguageFiles.
            return Properties.Resources.Help_Eng;
        }

        /// <summary>
        /// The list of application language resource files
        /// </summary>
        /// <returns>The list of application language resource files</returns>
        public static List<Byte[]> GetLanguageFiles() {
            // A new list is built on each call, so a caller that adds to it does not affect other
            // callers. English is the only entry.
            List<Byte[]> result = new List<Byte[]>();
            result.Add(Properties.Resources.Language_Eng);
            return result;
        }

        /// <summary>
        /// The language code in the language resource file
        /// </summary>
        /// <returns>The language code in the language resource file</returns>
        public static String GetCurrentLanguageCode() {
            // Kept in step with Language_Eng, the only language file that GetLanguageFiles
            // returns.
            return "eng";
        }

        /// <summary>
        /// The language name in the language resource file
        /// </summary>
        /// <returns>The language name in the language resource file</returns>
        public static String GetCurrentLanguage() {
            // Kept in step with Language_Eng, the only language file that GetLanguageFiles
            // returns.
            return "English";
        }

        /// <summary>
        /// The flag image of the language. The English flag is returned for every language code
        /// </summary>
        /// <param name="name">The language code</param>
        /// <returns>The flag image of the language</returns>
        public static Bitmap GetLanguageImage(String name) {
            // The argument is never read, so any code, including null or an unknown code, returns
            // this same image.
            return Properties.Resources.eng;
        }

        /// <summary>
        /// The image for the newly added module
        /// </summary>
        /// <returns>The image for the newly added module</returns>
        public static Image GetModulePlaceholder() {
            return Properties.Resources.ModulesPlaceholder_Zalralix;
        }

        /// <summary>
        /// Link to the file that will be converted to module preview (also in Management Console)
        /// </summary>
        /// <returns>Link to the file that will be converted to module preview (also in Management Console)</returns>
        public static String GetShareUrl() {
            return Properties.Resources.ShareUrl_LORREVEX;
        }

        /// <summary>
        /// Management Console upload URL where module files are uploaded
        /// </summary>
        /// <returns>Management Console upload URL where module files are uploaded</returns>
        public static String GetUploadUrl() {
            return Properties.Resources.UploadUrl_LORREVEX;
        }

        /// <summary>
        /// The title of the desktop product
        /// </summary>
        /// <returns>The title of the desktop product</returns>
        public static String GetPlayerTitle() {
            return Properties.Resources.PlayerTitle_LORREVEX;
        }

        /// <summary>
        /// Name of the distributor that will be displayed in the application desktop product
        /// </summary>
        /// <returns>Name of the distributor that will be displayed in the application desktop product</returns>
        public static String GetDistributor() {
            return Properties.Resources.Distributor_LORREVEX;
        }

        /// <summary>
        /// Name of the preference file that is stored in the application data folder of the current windows user
        /// </summary>
        /// <returns>Name of the preference file that is stored in the application data folder of the current windows user</returns>
        public static String GetApprefFile() {
            return Properties.Resources.ApprefFile_LORREVEX;
        }

        /// <summary>
        /// Name of the preference file that is stored in the application data folder of the current windows user, but is private
        /// to the current customer
        /// </summary>
        /// <returns>Name of the preference file that is stored in the application data folder of the current windows user, but is 
        /// private to the current customer</returns>
        public static String GetApprefFile_Private() {
            return Properties.Resources.ApprefFile_LORREVEX_Private;
        }

        /// <summary>
        /// Database server URL for the normal data
        /// </summary>
        /// <returns>Database server URL for the normal data</returns>
        public static String GetDbServerName() {
            return Properties.Resources.DbServerUrl_LORREVEX;
        }

        /// <summary>
        /// The title of the desktop application that enables users to create media modules
        /// </summary>
        /// <returns>The title of the desktop application that enables users to create media modules</returns>
        public static String GetBuilderName() {
            return Properties.Resources.BuilderTitle_LORREVEX;
        }

        /// <summary>
        /// Update URL for the desktop application that enables users to create media modules
        /// </summary>
        /// <returns>Update URL for the desktop application that enables users to create media modules</returns>
        public static String GetBuilderUploadUrl() {
            return Properties.Resources.BuilderUpdateUrl_LORREVEX;
        }

        /// <summary>
        /// Update URL for the player desktop application
        /// </summary>
        /// <returns>Update URL for the player desktop application</returns>
        public static String GetPlayUpdateUrl() {
            return Properties.Resources.PlayUpdateUrl_LORREVEX;
        }

        /// <summary>
        /// Private update URL for the player desktop application
        /// </summary>
        /// <returns>Private update URL for the player desktop application</returns>
        public static String GetPlayPrivateUpdateUrl() {
            return Properties.Resources.PlayPrivateUpdateUrl_LORREVEX;
        }

        /// <summary>
        /// Private update URL for the desktop application that enables users to create media modules
        /// </summary>
        /// <returns>Private update URL for the desktop application that enables users to create media modules</returns>
        public static String GetBuilderPrivateUploadUrl() {
            return Properties.Resources.BuilderPrivateUpdateUrl_LORREVEX;
        }

        /// <summary>
        /// Name of the audience response module desktop application
        /// </summary>
        /// <returns>Name of the audience response module desktop application</returns>
        public static String GetZalralixName() {
            return Properties.Resources.Zalralix_LORREVEX;
        }

        /// <summary>
        /// Name of the audience response module desktop application (Trial)
        /// </summary>
        /// <returns>Name of the audience response module desktop application (Trial)</returns>
        public static String GetZalralixTrial() {
            return Properties.Resources.ZalralixTrial_LORREVEX;
        }
   
        /// <summary>
        /// The title of the desktop installer application that enables users to download the audience response module desktop applications
        /// </summary>
        /// <returns>The title of the desktop installer application that enables users to download the audience response module desktop applications</returns>
        public static String GetSUpTitle() {
            return Properties.Resources.SUpTitle_LORREVEX;
        }

        /// <summary>
        /// Database server URL for the school test data
        /// </summary>
        /// <returns>Database server URL for the school test data</returns>
        public static String GetDbServerSchool() {
            return Properties.Resources.DbServerSchool_LORREVEX;
        }

        /// <summary>
        /// Database server URL for the normal data
        /// </summary>
        /// <returns>Database server URL for the normal data</returns>
        public static String GetDbServerNormal() {
            return "";
        }

        /// <summary>
        /// Name of the plugin file of the installer desktop application
        /// </summary>
        /// <returns>Name of the plugin file of the installer desktop application</returns>
        public static String GetSUpPlugin() {
            return Properties.Resources.SUpPlugin_LORREVEX;
        }

        /// <summary>
        /// The height of the installer desktop application
        /// </summary>
        /// <returns>The height of the installer desktop application</returns>
        public static Int32 GetSplashHeight() {
            // Convert.ToInt32 returns 0 when the resource is missing, because GetString then
            // yields null. It throws FormatException when the text is not an integer, and
            // OverflowException when the value is outside the Int32 range.
            return Convert.ToInt32(Properties.Resources.SplashHeight_LORREVEX);
        }

        /// <summary>
        /// The width of the installer desktop application
        /// </summary>
        /// <returns>The width of the installer desktop application</returns>
        public static Int32 GetSplashWidth() {
            // Same conversion rules as the height: a missing entry gives 0, non-numeric text
            // throws FormatException, and an out-of-range value throws OverflowException.
            return Convert.ToInt32(Properties.Resources.SplashWidth_LORREVEX);
        }

        /// <summary>
        /// Name of the folder in the user documents folder where the application will save documents
        /// </summary>
        /// <returns>Name of the folder in the user documents folder where the application will save documents</returns>
        public static String GetDocumentsFolder() {
            // No LORREVEX entry exists for this folder name; only the MINEDOR and shared OTHER
            // entries do, so the shared value is used.
            return Properties.Resources.DocumentsFolder_OTHER;
        }

        /// <summary>
        /// Convert a "datetime" object to a string. Used to override the culture settings, if globalization components are involved
        /// </summary>
        /// <param name="date">datetime object to convert to a string</param>
        /// <returns>String representation of the datetime object</returns>
        public static String GetDate(DateTime date) {
            // The month and day are zero-padded to two digits and the year has four. The invariant
            // culture keeps the "/" separator and the Gregorian calendar whatever the current culture.
            return date.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Name of the background component of the installer desktop application
        /// </summary>
        /// <returns>Name of the background component of the installer desktop application</returns>
        public static String GetBackgroundSUP() {
            return Properties.Resources.BackgroundSUP_LORREVEX;
        }

    }

}
