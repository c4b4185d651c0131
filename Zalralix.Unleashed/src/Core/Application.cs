/*
 * Adapts InteractionApplication to drive the help system's loading dialog flag: it is raised when
 * the base triggers loading, and cleared when frames start rendering.
 */
using Zalralix.Unleashed.Core.Interaction;
using Axiom.Core;
using System.IO;
using Zalralix.Unleashed.Core.Logic;
using System.Windows.Forms;
using Zalralix.Systems.HelpSystem;
using Help = Zalralix.Systems.HelpSystem.Help;

namespace Zalralix.Unleashed.Core
{
    /// <summary>
    /// Class representing the application
    /// </summary>
    sealed class Application : InteractionApplication
    {
        /// <summary>
        /// Passes every argument to the base unchanged, except that directory and moduleStream swap
        /// places to fit the base's parameter order.
        /// </summary>
        public Application(Module1 module, string name, string uid, string languageFile, string directory, Stream moduleStream,
            bool reflected, bool ar, int width, int height, int bpp, bool fullscreen, int device,
            bool compatibilityMode)
            : base(module, name, uid, languageFile, moduleStream, directory, reflected, ar, width, height, bpp,
                fullscreen, device, compatibilityMode)
        {
        }

        public override void DebugOutput<T> (T input)
        {
        }

        protected override void OnFrameStarted(object source, FrameEventArgs e)
        {
            // Cleared at every frame start, so the dialog flag drops as soon as rendering resumes
            // after a load.
            Help.LoadingDialog = false;
            base.OnFrameStarted(source, e);
        }
        protected override void TriggerLoadingDialog()
        {
            Help.LoadingDialog = true;

            if(window != null && window.Handle != null && window.IsFullScreen)
            {
                // The handle is cast with as, so a handle that is not a Control reaches
                // SetLoadingDialogPosition as null.
                Help.SetLoadingDialogPosition(window.Handle as Control);
            }
        }
    }
}
