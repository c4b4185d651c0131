/*
 * UI tests for the Frontend2 main window, driven through reflection. Field reads private fields,
 * and Raise calls protected On... methods to stand for clicks, double-clicks and mouse entry. Wait
 * pumps the message loop until a condition holds or about ten seconds pass. Answering runs an
 * action while a timer answers every message box and hands login or proxy forms to a fill
 * callback; LogIn builds on it with a new account. The tests share process-wide state, so LogOut
 * clears the login flags wherever a test needs a logged-out start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Zalralix.Data;
using Zalralix.FrontEnd;
using Zalralix.UI;

namespace Zalralix.Tests
{
    /// <summary>The main window as Entry starts it, against the server stand-in that run-tests.sh starts.</summary>
    public class FrontendTests
    {
        /// <summary>
        /// The four product names the server's catalogue must list. Tests compare them sorted,
        /// since the row order depends on the sort in force.
        /// </summary>
        static readonly string[] Catalogue = { "Solar System", "Human Heart", "Volcanoes", "BUILD data" };

        static T Field<T>(object o, string name)
        {
            // GetType gives the runtime type, and private fields declared only on a base class are
            // not found by this lookup. A missing name leaves GetField returning null, so the call
            // throws.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>Raises a control's event as a click or key would, through its On... method.</summary>
        static void Raise(Control c, string on, EventArgs e)
        {
            // The method is looked up on the runtime type with the same flags, so a name that is
            // not found throws in the same way as in Field.
            c.GetType().GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
        }

        internal static void Click(Control c)
        {
            Raise(c, "OnClick", EventArgs.Empty);
        }

        static void Wait(Func<bool> done)
        {
            // Up to 500 rounds of 20 ms, about ten seconds, with DoEvents letting the window
            // handle its messages and cross-thread calls. The final assert turns a timeout into a
            // failed test.
            for (int i = 0; i < 500 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(done());
        }

        /// <summary>Shows the main window as Entry does and waits for its catalogue refresh.</summary>
        static Frontend2 Start()
        {
            Frontend2 front = new Frontend2();
            front.Show();
            // The window refreshes its catalogue after showing, and tests read its rows only once
            // Refreshing has cleared.
            Wait(() => !front.Refreshing);
            return front;
        }

        /// <summary>Forgets an earlier test's login, as a start with no saved state would.</summary>
        static void LogOut()
        {
            // Clears both login flags on the shared ImgPersistance instance, so that a login left
            // over from an earlier test does not carry into this one.
            foreach (string flag in new[] { "loggedIn", "loggedInWithoutPassword" })
                typeof(ImgPersistance).GetField(flag, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ImgPersistance.Instance, false);
        }

        static List<ModuleItemContainer> Rows(Frontend2 front)
        {
            // Every control on the left panel is expected to be a row; any other control makes
            // this cast throw.
            return Field<Control>(front, "ModulesLeftPanel").Controls.Cast<ModuleItemContainer>().ToList();
        }

        static List<string> Names(Frontend2 front)
        {
            return Rows(front).Select(r => r.Product.Name).ToList();
        }

        /// <summary>
        /// Runs action while a timer answers what it opens: each message box is noted and closed
        /// (with Yes where it asks), and the login or proxy form is handed to fill once it shows, after the
        /// tick, so that the message boxes that fill brings up are answered too.
        /// </summary>
        internal static List<string> Answering(Action action, Action<Form> fill = null)
        {
            List<string> messages = new List<string>();
            // Each form is answered at most once, because a dialog can stay open across several
            // ticks before it closes.
            HashSet<Form> answered = new HashSet<Form>();
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
                    {
                        // Message boxes are recognised by type name. Setting DialogResult closes
                        // the box, and its text is kept for the caller's asserts.
                        if (f.GetType().Name == "MessageBoxForm" && answered.Add(f))
                        {
                            messages.Add(Field<string>(f, "msgbox_text"));
                            f.DialogResult = DialogResult.Yes;
                        }
                        else if ((f is CreateAccount || f is ProxySetup) && fill != null && answered.Add(f))
                            f.BeginInvoke(new Action(() => fill(f)));
                    }
                };
                timer.Start();
                // The timer is disposed once action returns, so any dialog opened after that point
                // is not answered.
                action();
            }
            return messages;
        }

        internal static void FillIn(Form form, params string[] namesAndTexts)
        {
            // The arguments come as name, text pairs. Find searches nested controls and the first
            // match is used. An odd count makes the last i + 1 fall outside the array.
            for (int i = 0; i < namesAndTexts.Length; i += 2)
                form.Controls.Find(namesAndTexts[i], true)[0].Text = namesAndTexts[i + 1];
        }

        /// <summary>Logs a new account in through the login form that open brings up, by default the sign-up strip's Log In.</summary>
        static List<string> LogIn(Frontend2 front, Action open = null)
        {
            // NewAccount returns the email and sets uid; only the email and the shared password
            // are used to log in.
            string uid, email = DataTests.NewAccount(out uid);
            // When the caller does not supply an open action, the sign-up strip's Log In button
            // opens the form.
            List<string> messages = Answering(open ?? (() => Click(Field<Control>(front, "btnLogin"))), form =>
            {
                FillIn(form, "R_Email", email, "R_Password", DataTests.Password);
                Click(form.Controls.Find("OK", true)[0]);
            });
            // The test fails here unless the form's OK actually logged the account in.
            Assert.True(ImgPersistance.UserLoggedIn);
            return messages;
        }

        [Fact]
        public void StartShowsTheCatalogue()
        {
            using (Frontend2 front = Start())
            {
                Assert.Equal(Catalogue.OrderBy(n => n), Names(front).OrderBy(n => n));
                // The row must hold the very Product object from ImgPersistance, not a copy of it.
                Assert.Same(ImgPersistance.Instance.AllProducts.Single(p => p.Name == "Volcanoes"), Rows(front).Single(r => r.Product.Name == "Volcanoes").Product);
                // a row is drawn with the name on it: a line through the name crosses many shades
                System.Drawing.Bitmap drawn = (System.Drawing.Bitmap)Rows(front)[0].BackgroundImage;
                // Samples one row of pixels at a third of the image's height; more than five
                // distinct colours means text was drawn across the background.
                Assert.True(Enumerable.Range(0, drawn.Width).Select(x => drawn.GetPixel(x, drawn.Height / 3)).Distinct().Count() > 5);
            }
        }

        [Fact]
        public void SignUpRefusesAnAddressWithNoHostAndLogInLogsIn()
        {
            LogOut();
            using (Frontend2 front = Start())
            {
                Control strip = Field<Control>(front, "pnlSignUp");
                Assert.True(strip.Visible);
                List<string> messages = Answering(() => Click(Field<Control>(front, "btnSignUp")), form =>
                {
                    // OK brings up the invalid-address message, which the timer answers while this
                    // callback waits. Cancel then closes the form without logging in.
                    FillIn(form, "C_Email", "new@school.test", "C_UserName", "New School", "C_Password", "Abc123", "C_ConfirmPassword", "Abc123");
                    Click(form.Controls.Find("OK", true)[0]);
                    Click(form.Controls.Find("Cancel", true)[0]);
                });
                Assert.Equal(new[] { "The specified email address does not appear to be valid." }, messages);
                Assert.True(strip.Visible && !ImgPersistance.UserLoggedIn);

                LogIn(front);
                Assert.False(strip.Visible);
                // The welcome text ends with the name of the account that DataTests creates.
                Assert.EndsWith(" Test School", Field<TextElement>(front, "UserWelcomeText").TextValue);
            }
        }

        [Fact]
        public void TheSortHeadersSortAndTheOtherButtonOpensTheFilter()
        {
            using (Frontend2 front = Start())
            {
                MouseEventArgs left = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
                Raise(Field<Control>(front, "descriptionSort"), "OnClick", left);
                List<string> byName = Names(front);
                // The direction of the first sort is not assumed; only that the names come out
                // sorted one way or the other.
                Assert.True(byName.SequenceEqual(Catalogue.OrderBy(n => n)) || byName.SequenceEqual(Catalogue.OrderByDescending(n => n)));
                Raise(Field<Control>(front, "descriptionSort"), "OnClick", left);
                // A second click on the same header must reverse the order just shown.
                Assert.Equal(Enumerable.Reverse(byName), Names(front));

                // A right click on the date header opens the filter popup instead of sorting.
                Raise(Field<Control>(front, "dateSort"), "OnClick", new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0));
                // The popup is found as the latest open form that holds a filter panel.
                Form popup = Application.OpenForms.Cast<Form>().Last(f => f.Controls.OfType<ModuleListFilterPanel>().Any());
                SkinnedCheckBox free = Field<SkinnedCheckBox>(popup.Controls[0], "freeMod_cb");
                free.Checked = true;
                // Only the two free products are left while the free filter is on, and clearing it
                // brings all four back.
                Assert.Equal(new[] { "Human Heart", "Solar System" }, Names(front).OrderBy(n => n));
                free.Checked = false;
                Assert.Equal(4, Names(front).Count);
                // The popup is outside the using block, so it is disposed here.
                popup.Dispose();
            }
        }

        [Fact]
        public void AProductShowsItsDetails()
        {
            using (Frontend2 front = Start())
            {
                TextElement copyright = Field<TextElement>(front, "ModuleInfoCopyright");
                List<bool> offThread = new List<bool>();
                copyright.Invalidated += delegate { offThread.Add(copyright.InvokeRequired); };
                Click(Rows(front).Single(r => r.Product.Name == "Volcanoes"));
                Assert.True(Field<Control>(front, "ModulesRightPanel").Visible);
                Assert.Equal("Volcanoes", Field<TextElement>(front, "ModuleInfoTextName").TextValue);
                Assert.StartsWith("Cut the volcano open", Field<Label>(front, "ModuleInfoTextDescription").Text);
                // the server's answers come in from a thread, and are shown on the window's own
                Wait(() => copyright.TextValue.EndsWith("2014 Lorrevex Learning"));
                Assert.NotEmpty(offThread);
                Assert.DoesNotContain(true, offThread);
                // For Volcanoes, a video demo is offered but lessons are not, and it can be
                // installed but not run.
                Assert.True(Field<Control>(front, "ModuleVideoDemoButton").Enabled && !Field<Control>(front, "moduleLessonsButton").Enabled);
                Assert.True(Field<Control>(front, "ModuleInstallButton").Enabled && !Field<Control>(front, "ModuleRunButton").Enabled);

                // hovering the selected row draws it afresh and frees the copy drawn for the selection
                ModuleItemContainer row = Rows(front).Single(r => r.Product.Name == "Volcanoes");
                System.Drawing.Image selected = row.BackgroundImage;
                Raise(row, "OnMouseEnter", EventArgs.Empty);
                Assert.NotSame(selected, row.BackgroundImage);
                // A disposed GDI+ Image throws ArgumentException on property access, which shows
                // the selection's image was freed.
                Assert.Throws<ArgumentException>(() => selected.Width);
            }
        }

        [Fact]
        public void ADoubleClickWhileLoggedOutOnAFirstStartLogsInThenOpensTheStorePage()
        {
            // Starts logged out so that the double-click has to go through the login form.
            LogOut();
            // a first start: the registry holds no computer name yet
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Zalralix"))
                key.DeleteValue("ComputerName", false);
            using (Frontend2 front = Start())
            {
                ModuleItemContainer volcanoes = Rows(front).Single(r => r.Product.Name == "Volcanoes");
                // Here the double-click itself opens the login, and no message box may appear
                // along the way.
                Assert.Empty(LogIn(front, () => Raise(volcanoes, "OnDoubleClick", EventArgs.Empty)));
                // After logging in, the double-click's store page is shown in the window's
                // browser.
                Assert.True(Field<WebBrowser>(front, "ModulesWebBrowser").Visible);
            }
        }

        [Fact]
        public void AnOwnedFreeModuleInstallsWithProgressInItsRowAndItsRunEndsAtTheKeyRefusal()
        {
            LogOut();
            using (Frontend2 front = Start())
            {
                LogIn(front);
                // Human Heart asks for engine 1.5; Solar System's 1.0 would end at the engine update notice
                Product heart = ImgPersistance.Instance.AllProducts.Single(p => p.Name == "Human Heart");
                // Removes any earlier download so that the install below starts from nothing.
                heart.DeleteDownloadDirectory();
                DataTests.Store("download", heart);

                // The store page ends its visit with a blank page, and the list is built afresh:
                // the new row of the owned module starts its download and shows its progress.
                List<string> shown = new List<string>();
                // Watches every row added to the left panel and records the price text each time
                // its image changes. Rows without an item are skipped, and all the recorded texts
                // must end in a percent sign.
                Field<Control>(front, "ModulesLeftPanel").ControlAdded += (s, e) => e.Control.BackgroundImageChanged += delegate
                {
                    ModuleItem2 item = Field<ModuleItem2>(e.Control, "item");
                    if (item != null)
                        shown.Add(Field<TextElement>(item, "PriceTextElement").TextValue);
                };
                // Stands for the browser going to a blank page, which ends the store visit and
                // rebuilds the module list.
                Raise(Field<WebBrowser>(front, "ModulesWebBrowser"), "OnNavigating", new WebBrowserNavigatingEventArgs(new Uri("about:<HTML><BODY bgcolor=#444444></BODY></HTML>"), ""));
                // Waits for the install to complete and the list refresh to finish.
                Wait(() => heart.ModuleInstalled && !front.Refreshing);
                Assert.NotEmpty(shown);
                Assert.All(shown, text => Assert.EndsWith("%", text));

                ModuleItemContainer row = Rows(front).Single(r => r.Product == heart);
                // Running the installed module must end in exactly one message, the corrupt-module
                // refusal.
                List<string> messages = Answering(() => Raise(row, "OnDoubleClick", EventArgs.Empty));
                Assert.Equal(new[] { "The module could not be loaded, it may be corrupt." }, messages);
                // the refused module is downloaded afresh
                Wait(() => heart.InstallModule.Completed && !front.Refreshing);
            }
        }

        [Fact]
        public void TheSetupTabOpensOnePanelAtATime()
        {
            using (Frontend2 front = new Frontend2())
            {
                // Tab 1 is the setup tab; the window is never shown in this test.
                front.SelectedTab = 1;
                SetupMenu menu = Field<SetupMenu>(front, "setupMenu");
                string[] panels = { "cameraPanel", "videoPanel", "updatePanel", "filterPanel", "paddlePanel" };
                string[] buttons = { "cameraSetupButton", "displaySetupButton", "updateSetupButton", "filterSetupButton", "paddleSetupButton" };
                List<string> messages = Answering(() =>
                {
                    // Clicking each button in turn must leave exactly its own panel in the menu.
                    for (int i = 0; i < panels.Length; i++)
                    {
                        Click(Field<Control>(front, buttons[i]));
                        foreach (string panel in panels)
                            Assert.Equal(panel == panels[i], menu.Controls.Contains(Field<Control>(menu, panel)));
                    }
                });
                // a build is not network-deployed, so Online Update offers the module updates only
                Assert.Equal(new[] { "Application Deployment information is invalid" }, messages);

                // a page opened while the camera is still being detected is the one shown
                using (System.Windows.Forms.Timer soon = new System.Windows.Forms.Timer { Interval = 20 })
                {
                    // Fires once, 20 ms in, while the camera button's click may still be detecting
                    // cameras, and opens the display page instead.
                    soon.Tick += delegate { soon.Stop(); Click(Field<Control>(front, "displaySetupButton")); };
                    soon.Start();
                    Click(Field<Control>(front, "cameraSetupButton"));
                }
                // Only the video panel may be left, so the later click wins over the earlier
                // camera page.
                foreach (string panel in panels)
                    Assert.Equal(panel == "videoPanel", menu.Controls.Contains(Field<Control>(menu, panel)));
                front.SelectedTab = 0;
                // After switching back to tab 0, the paddle panel must not be in the menu.
                Assert.False(menu.Controls.Contains(Field<Control>(menu, "paddlePanel")));
            }
        }

        [Fact]
        public void ViewPdfSavesThePaddlesAndOpensTheSavedCopyLater()
        {
            using (Frontend2 front = new Frontend2())
            {
                front.SelectedTab = 1;
                Click(Field<Control>(front, "paddleSetupButton"));
                Control paddles = Field<Control>(Field<SetupMenu>(front, "setupMenu"), "paddlePanel");
                Control view = Field<Control>(paddles, "btnPaddles");
                Click(view);
                // The button is disabled while the PDF is being saved, so waiting for it to be
                // enabled again waits for the save.
                Wait(() => view.Enabled);
                // The path kept in saveDownloadedPDFAs must now exist on disk.
                Assert.True(System.IO.File.Exists(Field<string>(paddles, "saveDownloadedPDFAs")));
                // the saved copy is opened at once, and the button stays usable
                Click(view);
                Assert.True(view.Enabled);
            }
        }

        [Fact]
        public void HelpTabShowsTheHelpFile()
        {
            using (Frontend2 front = new Frontend2())
            {
                // Tab 2 is the help tab; its controls must be enabled and its text taken from the
                // help file.
                front.SelectedTab = 2;
                Assert.True(front.HelpControlsEnabled);
                Assert.Contains("Setup: Camera Setup chooses the camera", Field<Label>(front, "helpText").Text);
            }
        }

        [Fact]
        public void LogOffShowsOnTheNextStartAndAsksThenClosesAndForgetsTheSavedLogin()
        {
            LogOut();
            // The first window logs in and is disposed, which must leave the login saved in
            // settings.dat.
            using (Frontend2 first = Start())
                LogIn(first);
            Assert.True(ImgPersistance.Instance.PrivateFileExists("settings.dat"));
            // This window is not in a using block, because the Yes answer to the log-off question
            // closes and disposes it.
            Frontend2 front = Start();
            Control link = Field<Control>(front, "LogOffButton");
            Assert.True(link.Visible);
            List<string> asked = Answering(() => Click(link));
            // Exactly one question is asked; answering Yes must close the window and delete the
            // saved settings.
            Assert.Equal(new[] { "Logoff Zalralix Frontend?" }, asked);
            Assert.True(front.IsDisposed);
            Assert.False(ImgPersistance.Instance.PrivateFileExists("settings.dat"));
        }

        [Fact]
        public void ZalralixLinkOpensTheTrialDialog()
        {
            using (Frontend2 front = new Frontend2())
            {
                // A zalralix link on the command line returns the trial dialog, which then asks
                // the server about the trial.
                Form trial = front.ProcessCommandLineArguments(new[] { "Zalralix.FrontEnd.exe", "zalralix://GUID=0123456789abcdef0123456789abcdef--x=1" });
                Label error = Field<Label>(trial, "ErrorMessage");
                // Waits up to 200 rounds of 50 ms for the label to change from its first text,
                // then expects the trial-not-found error.
                for (int i = 0; i < 200 && error.Text == "Error"; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                Assert.Equal("Error: Trial not found", error.Text);
                trial.Dispose();
                // With the program path as the only argument, no dialog is opened and null is
                // returned.
                Assert.Null(front.ProcessCommandLineArguments(new[] { "Zalralix.FrontEnd.exe" }));
            }
        }
    }
}
