using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Zalralix.FrontEnd;

namespace Zalralix.Tests
{
    public class FrontendTests
    {
        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        static void Click(Control c)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void HelpTabShowsTheHelpFile()
        {
            using (Frontend2 front = new Frontend2())
            {
                front.SelectedTab = 2;
                Assert.True(front.HelpControlsEnabled);
                Assert.Contains("Setup: Camera Setup chooses the camera", Field<Label>(front, "helpText").Text);
            }
        }

        [Fact]
        public void SetupTabOpensOnePanelAtATime()
        {
            using (Frontend2 front = new Frontend2())
            {
                front.SelectedTab = 1;
                SetupMenu menu = Field<SetupMenu>(front, "setupMenu");
                string[] panels = { "videoPanel", "filterPanel", "paddlePanel" };
                string[] buttons = { "displaySetupButton", "filterSetupButton", "paddleSetupButton" };
                for (int i = 0; i < panels.Length; i++)
                {
                    Click(Field<Control>(front, buttons[i]));
                    foreach (string panel in panels)
                        Assert.Equal(panel == panels[i], menu.Controls.Contains(Field<Control>(menu, panel)));
                }
                front.SelectedTab = 0;
                Assert.False(menu.Controls.Contains(Field<Control>(menu, "paddlePanel")));
            }
        }

        [Fact]
        public void ZalralixLinkOpensTheTrialDialog()
        {
            using (Frontend2 front = new Frontend2())
            {
                Form trial = front.ProcessCommandLineArguments(new[] { "Zalralix.FrontEnd.exe", "zalralix://GUID=0123456789abcdef0123456789abcdef--x=1" });
                Label error = Field<Label>(trial, "ErrorMessage");
                for (int i = 0; i < 200 && error.Text == "Error"; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(50);
                }
                Assert.Equal("Error: Trial not found", error.Text);
                trial.Dispose();
                Assert.Null(front.ProcessCommandLineArguments(new[] { "Zalralix.FrontEnd.exe" }));
            }
        }
    }
}
