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
            ResourceLanguage.Initalise();
            ResourceLanguage.CurrentLanguage = "none";
            Assert.Equal("eng", ResourceLanguage.CurrentLanguage);
            Assert.Equal("English", ResourceLanguage.LanguageFullname("eng"));
            Assert.Equal("Run", ResourceLanguage.Translate("Run"));
            Assert.Equal("Lorrevex modules in $", ResourceLanguage.Translate("%%distributor%% modules in %%currency%%"));
        }

        [Fact]
        public void DisplayStandInListsTheScreenAndSmallerWindowModes()
        {
            VideoDevice device = Assert.Single(VideoDevice.Devices);
            Rectangle screen = Screen.PrimaryScreen.Bounds;
            VideoMode current = device.CurrentVideoMode;
            Assert.Equal(screen.Size, new Size(current.Width, current.Height));

            VideoMode[] modes = VideoMode.Modes;
            Assert.Contains(modes, m => m.Bpp == 16);
            Assert.Contains(modes, m => m.Bpp == 32);
            Assert.All(modes, m => Assert.True(m.Width <= screen.Width && m.Height <= screen.Height && m.Frequency == 60));
            Assert.Equal(new[] { current.Width }, modes.Where(m => m.FullscreenCapable).Select(m => m.Width).ToArray());

            Assert.False(modes.First(m => !m.FullscreenCapable).SetMode());
            Assert.True(current.Reset());
        }

        [Fact]
        public void SkinnedTextPaintsItsTextToABitmap()
        {
            using (TextElement text = new TextElement { TextValue = "Run", TextColour = Color.Black })
            using (Bitmap bmp = text.PaintToBitmap(Color.White))
            {
                Assert.True(bmp.Width > 10);
                bool ink = false;
                for (int x = 0; x < bmp.Width && !ink; x++)
                    for (int y = 0; y < bmp.Height && !ink; y++)
                        ink = bmp.GetPixel(x, y).A > 128 && bmp.GetPixel(x, y).R < 128;
                Assert.True(ink);
            }
        }
    }
}
