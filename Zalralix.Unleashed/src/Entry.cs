/*
 * Runs a module from start to finish. It raises the loading dialog flag, builds the application
 * around the module with no directory, and starts it. The application is disposed whether Start
 * returns or throws.
 */
using Zalralix.Unleashed.Core.Logic;
using System;
using Zalralix.Unleashed.Core.Interaction;
using Axiom.Core;
using System.IO;
using System.Windows.Forms;
using Zalralix.Systems.HelpSystem;
using Help = Zalralix.Systems.HelpSystem.Help;

namespace Zalralix.Unleashed
{
    public class Entry
    {
        public static void EntryPoint(Module1 module, string name, string uid, string languageFile, 
            Stream moduleStream, Control invoke, int width, int height, int bpp, int deviceIndex,
            bool fullscreen, bool mirroed, bool AR, bool compatibilityMode)
        {
            Help.LoadingDialog = true;
            using (Core.Application application = new Core.Application(module, name, uid, languageFile, null, moduleStream, 
                mirroed, AR, width, height, bpp, fullscreen, deviceIndex, compatibilityMode))
            {
                try
                {
                    application.Start(module, invoke);
                }
                catch (Exception ex)
                {
                    // The exception is written to the console and then rethrown, so the caller
                    // still gets the original exception after the using block disposes the
                    // application.
                    Console.WriteLine(ex);
                    throw;
                }
            }

            module = null;
        }
    }
}
