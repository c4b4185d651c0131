using System.IO;
using Xunit;
using Zalralix.Data;

namespace Zalralix.Tests
{
    public class DataTests
    {
        static ImgPersistance Data { get { return ImgPersistance.Instance; } }

        [Fact]
        public void CreateTruncatesAPublicFileThatIsOpenForReading()
        {
            using (Stream s = Data.CreateMachinePublicFile("pub_test.dat"))
                s.Write(new byte[] { 1, 2, 3 }, 0, 3);
            using (Stream read = Data.OpenMachinePublicFile("pub_test.dat"))
            using (Stream write = Data.CreateMachinePublicFile("pub_test.dat"))
            {
                write.WriteByte(9);
                write.Flush();
                Assert.Equal(1, read.Length);
            }
            Data.DeleteMachinePublicFile("pub_test.dat");
            Assert.False(Data.PublicMachineFileExists("pub_test.dat"));
        }
    }
}
