/*
 * Main loads every assembly packed in up to four zip archives found in the working directory into
 * memory, keyed by full assembly name. It then registers a resolver that serves those assemblies
 * whenever the runtime fails to bind one by normal probing. RunApplication hooks the global
 * exception handlers, shows the splash screen, builds the main window and runs the message loop,
 * unless initialisation was cancelled.
 */
using System;
using System.Windows.Forms;
using Zalralix.Systems.HelpSystem;
using Zalralix.Data;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;

namespace Zalralix.FrontEnd
{
    static class Entry
    {
        /// <summary>
        /// Keyed by full assembly name; if two archives hold assemblies with the same full name,
        /// Add throws.
        /// </summary>
        static Dictionary<string, Assembly> memoryAssemblies = new Dictionary<string, Assembly>();

        [STAThread]
        // main entry function of the program
        static void Main()
        {
            // These are relative paths resolved against the working directory, and missing
            // archives are skipped.
            string[] resources = new string[] { "Tao.cz", "Axiom.cz", "Zalralix.cz", "Legacy.cz" };

            foreach (string resource in resources)
            {
                if (File.Exists(resource))
                {
                    using (FileStream stream = File.OpenRead(resource))
                    {
                        ZipFile z = new ZipFile(stream);
                                                
                        foreach (ZipEntry zipEntry in z)
                        {
                            // The buffer is sized from the entry's declared size, and the loop
                            // keeps reading because Read may return fewer bytes than requested.
                            byte[] data = new byte[zipEntry.Size];
                            int read = 0;

                            using (Stream cs = z.GetInputStream(zipEntry.ZipFileIndex))
                                while (read != data.Length)
                                    read += cs.Read(data, read, data.Length - read);

                            // The reflection-only load is used just to obtain the full name for
                            // the key; the assembly that is stored comes from Assembly.Load of the
                            // same bytes.
                            Assembly asm = Assembly.ReflectionOnlyLoad(data);

                            memoryAssemblies.Add(asm.GetName().FullName, Assembly.Load(data));
                        }
                    }
                }
            }

            // The resolver is registered after all archives are loaded and before any of their
            // types are needed by RunApplication.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

            RunApplication();
        }

        static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly asm;

            var aName = new AssemblyName(args.Name);

            // The lookup matches the full name, including version, culture and public key token;
            // any other request gets null, and binding fails as usual.
            bool success = memoryAssemblies.TryGetValue(aName.FullName, out asm);

            if (success)
            {
                return asm;
            }

            return null;
        }

        public static void RunApplication()
        {
            try
            {
                Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

                Splash.ShowSplash();

                Form app = new Frontend2();

                if (ImgPersistance.Instance.CancelInitalise)
                    return;

                Application.Run(app);
            }
            catch (Exception ex) when (ex.GetType().Name == "InvalidDeploymentException") // a ClickOnce type that Mono lacks
            {
            }
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Objects that are not exceptions are wrapped using their ToString; a null object is
            // ignored.
            if (e.ExceptionObject is Exception)
                ImgPersistance.ReportError(e.ExceptionObject as Exception);
            else if(e.ExceptionObject != null)
                ImgPersistance.ReportError(new Exception(e.ExceptionObject.ToString()));
        }

        static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            // An unhandled UI-thread exception is reported, and then the application shuts down.
            ImgPersistance.ReportError(e.Exception);
            Application.Exit();
        }
    }
}
