/*
 * Exercises the base layer through xUnit facts: resource-language lookup, culture-independent date
 * text, the list of display modes, and several custom WinForms controls. Each fact builds its own
 * objects, or a throwaway Form when a control needs a window handle and focus. Drawing is checked
 * by rendering a control with DrawToBitmap and reading pixels back. The facts share no objects,
 * but the language setting and the thread culture are process-wide, so the date fact puts the
 * culture back in a finally block.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Zalralix.Languages;
using Zalralix.UI;
using Zalralix.Video;

namespace Zalralix.Tests
{
    public class BaseTests
    {
        [Fact]
        public void TranslateUsesTheEnglishFileAndFillsTheDistributor()
        {
            // After Initalise, setting an unknown language code is expected to fall back to "eng"
            // rather than keep the value given, as the next assertion checks.
            ResourceLanguage.Initalise();
            ResourceLanguage.CurrentLanguage = "none";
            Assert.Equal("eng", ResourceLanguage.CurrentLanguage);
            Assert.Equal("English", ResourceLanguage.LanguageFullname("eng"));
            Assert.Equal("Run", ResourceLanguage.Translate("Run"));
            // Placeholders wrapped in double percent signs are replaced, %%distributor%% by the
            // distributor's name and %%currency%% by the currency symbol, so the phrase comes back
            // with both filled in.
            Assert.Equal("Lorrevex modules in $", ResourceLanguage.Translate("%%distributor%% modules in %%currency%%"));
        }

        [Fact]
        public void DatesKeepTheirFormInAnyCulture()
        {
            // German uses day-first dates with dots, so this fact fails if GetDate follows the
            // current culture instead of a fixed month/day/year form with slashes.
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal("03/14/2012", Zalralix.Resources.ResourceManager.GetDate(new System.DateTime(2012, 3, 14)));
            }
            finally
            {
                // Restoring the culture in finally keeps a failed assertion from leaking the
                // German culture into later facts on the same thread.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DisplayStandInListsTheScreenAndSmallerWindowModes()
        {
            // Exactly one video device is expected, and its current mode must match the primary
            // screen's pixel size.
            VideoDevice device = Assert.Single(VideoDevice.Devices);
            Rectangle screen = Screen.PrimaryScreen.Bounds;
            VideoMode current = device.CurrentVideoMode;
            Assert.Equal(screen.Size, new Size(current.Width, current.Height));

            VideoMode[] modes = VideoMode.Modes;
            Assert.Contains(modes, m => m.Bpp == 16);
            Assert.Contains(modes, m => m.Bpp == 32);
            // Every listed mode must fit within the screen and report 60 Hz.
            Assert.All(modes, m => Assert.True(m.Width <= screen.Width && m.Height <= screen.Height && m.Frequency == 60));
            // Exactly one mode is full-screen capable and it has the screen's width; every other
            // mode is window-only.
            Assert.Equal(new[] { current.Width }, modes.Where(m => m.FullscreenCapable).Select(m => m.Width).ToArray());

            // Switching the display to a window-only mode is refused with false, while Reset on
            // the current mode succeeds.
            Assert.False(modes.First(m => !m.FullscreenCapable).SetMode());
            Assert.True(current.Reset());
        }

        [Fact]
        public void SkinnedButtonBrightnessMovesEveryPixelAlike()
        {
            using (SkinnedButton button = new SkinnedButton { Size = new Size(75, 23) })
            {
                // Each call sets the bias and renders the whole button into a fresh bitmap, so the
                // three shots differ only in bias.
                System.Func<int, Bitmap> paint = bias =>
                {
                    button.BrightnessBias = bias;
                    Bitmap shot = new Bitmap(75, 23);
                    button.DrawToBitmap(shot, new Rectangle(0, 0, 75, 23));
                    return shot;
                };
                System.Func<Color, int[]> rgb = c => new int[] { c.R, c.G, c.B };
                // 75 pixels make rows of 225 bytes, padded to 228.
                Bitmap plain = paint(1), light = paint(41), dark = paint(-239);
                // All 75 by 23 pixels are checked channel by channel, not a sample.
                for (int x = 0; x < 75; x++)
                    for (int y = 0; y < 23; y++)
                    {
                        int[] p = rgb(plain.GetPixel(x, y));
                        Assert.Equal(p.Select(v => System.Math.Min(v + 40, 255)), rgb(light.GetPixel(x, y)));
                        Assert.Equal(p.Select(v => System.Math.Max(v - 240, 0)), rgb(dark.GetPixel(x, y)));
                    }
            }
        }

        [Fact]
        public void SkinnedButtonClicksOnceForTheSpaceKey()
        {
            using (Form form = new Form())
            {
                // The ordinary Button added ahead of it gives the form another control that could
                // hold focus, so the explicit Focus call is what makes the skinned button receive
                // the key messages.
                SkinnedButton button = new SkinnedButton { Size = new Size(88, 28), ButtonText = "OK", ButtonFont = new Font("Verdana", 10) };
                int clicks = 0;
                button.Click += (s, e) => clicks++;
                form.Controls.Add(new Button());
                form.Controls.Add(button);
                form.Show();
                // DoEvents lets the shown form finish creating its handles before focus is set and
                // messages are sent to button.Handle.
                Application.DoEvents();
                button.Focus();
                // The key's messages as the focused button gets them: down, char, up.
                System.Reflection.MethodInfo wndProc = typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                // WndProc is invoked directly through reflection with the space character as
                // wParam. The fact demands a single click for the whole down, char and up
                // sequence, not one click per message.
                foreach (int msg in new[] { 0x100, 0x102, 0x101 })
                    wndProc.Invoke(button, new object[] { Message.Create(button.Handle, msg, (System.IntPtr)' ', System.IntPtr.Zero) });
                Assert.Equal(1, clicks);
            }
        }

        [Fact]
        public void TransparentImageShowsTheImageLastGiven()
        {
            using (Form form = new Form())
            {
                TransparentImage image = new TransparentImage { Size = new Size(40, 40) };
                form.Controls.Add(image);
                form.Show();
                // Two solid images are assigned in turn, and the centre pixel must follow the
                // latest one. Red must show more red than blue and blue the opposite, so a control
                // that kept drawing the first image fails on the second pass.
                foreach (Color colour in new[] { Color.Red, Color.Blue })
                {
                    Bitmap picture = new Bitmap(40, 40);
                    using (Graphics g = Graphics.FromImage(picture))
                        g.Clear(colour);
                    image.Image = picture;
                    Bitmap shot = new Bitmap(40, 40);
                    image.DrawToBitmap(shot, new Rectangle(0, 0, 40, 40));
                    Color seen = shot.GetPixel(20, 20);
                    Assert.Equal(colour == Color.Red, seen.R > seen.B);
                }
            }
        }

        [Fact]
        public void FancyLabelDrawsInItsCurrentColour()
        {
            // The label is redrawn after each ForeColor change, and at least one pixel must be
            // exactly that colour and fully opaque; going from black to red shows the colour is
            // taken at paint time.
            using (FancyLabel label = new FancyLabel { Font = new Font("Verdana", 20), Size = new Size(120, 40), Text = "Run" })
                foreach (Color colour in new[] { Color.Black, Color.Red })
                {
                    label.ForeColor = colour;
                    Bitmap shot = new Bitmap(120, 40);
                    label.DrawToBitmap(shot, new Rectangle(0, 0, 120, 40));
                    // One index walks the whole shot: i % 120 is the column and i / 120 the row,
                    // so index 125 is column 5 of row 1.
                    Assert.Contains(Enumerable.Range(0, 120 * 40).Select(i => shot.GetPixel(i % 120, i / 120)), p => p.R == colour.R && p.G == colour.G && p.B == colour.B && p.A == 255);
                }
        }

        [Fact]
        public void SkinnedTextPaintsItsTextToABitmap()
        {
            // With a white background, the bitmap must be wider than 10 pixels and hold at least
            // one mostly opaque pixel with little red, which the black text gives and the white
            // background does not.
            using (TextElement text = new TextElement { TextValue = "Run", TextColour = Color.Black })
            using (Bitmap bmp = text.PaintToBitmap(Color.White))
            {
                Assert.True(bmp.Width > 10);
                bool ink = false;
                // The !ink condition in both loops ends the search at the first such pixel.
                for (int x = 0; x < bmp.Width && !ink; x++)
                    for (int y = 0; y < bmp.Height && !ink; y++)
                        ink = bmp.GetPixel(x, y).A > 128 && bmp.GetPixel(x, y).R < 128;
                Assert.True(ink);
            }
        }
    }
}
