/*
 * Static entry points for the help system. Show and ForceShow each build a HelpDialog from a help
 * file path and display it without blocking. Show skips files the user opted out of, while
 * ForceShow clears that opt-out and hides the opt-out check box. Any exception while building or
 * showing the dialog becomes a translated message box captioned with the path. LoadingDialog shows
 * or hides one shared Loading window, moving the call onto that window's thread when needed, and
 * SetLoadingDialogPosition centres it over a control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


using Zalralix.Languages;

namespace Zalralix.Systems.HelpSystem
{
    /// <summary>
    /// Entry points for showing help dialogs and the loading dialog.
    /// </summary>
    public class Help
    {
        /// <summary>
        /// One Loading window serves every caller; it is created when Help is first used and is
        /// shown and hidden rather than recreated.
        /// </summary>
        static private Loading loading = new Loading();
        /// <summary>
        /// Last value set through LoadingDialog; the setter compares against it and the getter
        /// returns it, whatever the form's own Visible state is.
        /// </summary>
        static private bool visible = false;

        private Help()
        {}
		
        static public void ForceShow(string file)
        {
			try
			{
				HelpDialog dialog = new HelpDialog(file);
				// Setting this to false stores 'True' for the file in the hide list and saves it,
				// so later Show calls display this help again as well.
				dialog.AbortDialog = false;
				dialog.ShowAgainCheckbox = false;
				dialog.Show();
			}
			catch
			{
				MessageBox.Show(ResourceLanguage.Translate("Failed to show help system"),file);
			}
        }
		
        static public void Show(string file)
        {
			try
			{
				HelpDialog dialog = new HelpDialog(file);
				// True once the user closed this help with the 'do not show again' box ticked.
				if (dialog.AbortDialog)
					return;
				dialog.Show();
			}
			catch
			{
				MessageBox.Show(ResourceLanguage.Translate("Failed to show help system"), file);
			}
        }

        static public void SetLoadingDialogPosition(Control control)
        {
            if (control == null)
                return;
            // Centres the window over control in screen coordinates, on control's thread. For
            // example, control at 400x300 and the 128x48 window give (136, 126) inside control.
            control.Invoke(new EventHandler(delegate (Object sender, EventArgs e) { loading.Location = control.PointToScreen(new Point((control.Width / 2) - (loading.Width / 2), (control.Height / 2) - (loading.Height / 2))); }));
        }

        static public bool LoadingDialog
        {
            get
            {
                return visible;
            }
            set
            {
                // Repeating the current value skips the cursor change and only brings the window
                // to the front if the value is true.
                if (value != visible)
                {
                    Application.UseWaitCursor = value;
                    visible = value;
                    if (visible)
                    {
                        if (loading.InvokeRequired)
                        {
                            loading.Invoke(new EventHandler(delegate (Object sender, EventArgs e) { loading.Show(); loading.BringToFront(); }));
                        }
                        else
                        {
                            loading.Show();
                            loading.BringToFront();
                            // Processes pending messages so the window paints before this call
                            // returns on the UI thread.
                            Application.DoEvents();
                        }
                    }
                    else
                    {
                        if (loading.InvokeRequired)
                        {
                            loading.Invoke(new EventHandler(delegate (Object sender, EventArgs e) { loading.Hide(); }));
                        }
                        else
                        {
                            loading.Hide();
                        }
                    }
                }
                else
                {
                    if (value)
                    {
                        if (loading == null)
                            return;
                        if (loading.InvokeRequired)
                        {
                            loading.Invoke(new EventHandler(delegate (Object sender, EventArgs e) { loading.BringToFront(); }));
                        }
                        else
                        {
                            loading.BringToFront();
                        }
                    }
                }

            }
        }
    }
}
