using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Zalralix.Unleashed;

namespace Zalralix.Examples
{
    /// <summary>
    /// Runs the sample module the way the front end runs a module once its key is accepted: the
    /// module, its package stream (a zip whose password is the module's id, holding module.dll,
    /// its sounds and its marker pattern) and the display settings go to Entry.EntryPoint.
    /// </summary>
    public static class SampleStart
    {
        public const string Uid = "5a3c1e0e-0000-4000-8000-000000000001";

        [STAThread]
        public static void Main()
        {
            Run(new SampleModule());
        }

        public static void Run(SampleModule module)
        {
            Entry.EntryPoint(module, "Sample module", Uid, "Sample\n", Package(), null,
                640, 480, 32, 0, false, false, true, false);
        }

        /// <summary>
        /// The sample's package, built from the files beside this program.
        /// </summary>
        public static Stream Package()
        {
            string dir = Path.GetDirectoryName(typeof(SampleStart).Assembly.Location);
            MemoryStream package = new MemoryStream();
            using (ZipOutputStream zip = new ZipOutputStream(package) { Password = Uid, IsStreamOwner = false })
            {
                foreach (string[] file in new[] { new[] { "module.dll", "SampleModule.dll" }, new[] { "chime.ogg", "chime.ogg" }, new[] { "Patterns/1.xpat", "Patterns/1.xpat" } })
                {
                    zip.PutNextEntry(new ZipEntry(file[0]));
                    byte[] data = File.ReadAllBytes(Path.Combine(dir, file[1]));
                    zip.Write(data, 0, data.Length);
                }
            }
            package.Position = 0;
            return package;
        }
    }
}
