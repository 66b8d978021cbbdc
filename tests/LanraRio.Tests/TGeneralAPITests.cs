/*
 * Checks two TGeneralAPI helpers: the MD5 of an empty file, matched in either letter case, and the
 * size text chosen for byte counts.
 */
using System.IO;
using Xunit;

using LanraRio.Source.Library;

namespace LanraRio.Tests
{
    public class TGeneralAPITests
    {
        [Theory]
        [InlineData("d41d8cd98f00b204e9800998ecf8427e", true)]
        [InlineData("D41D8CD98F00B204E9800998ECF8427E", true)]
        [InlineData("D41D8CD98F00B204E9800998ECF8427F", false)]
        public void VerifyMD5_ComparesTwoHexDigitsAByte(string In_MD5, bool In_Expected)
        {
            string FilePath = Path.Combine(TTestHelper.NewFolder(), "Empty.exe");
            File.WriteAllBytes(FilePath, new byte[0]);

            Assert.Equal("D41D8CD98F00B204E9800998ECF8427E", TGeneralAPI.GetFileHash(FilePath));
            Assert.Equal(In_Expected, TGeneralAPI.VerifyMD5(In_MD5, FilePath));
        }

        /// <summary>
        /// 1536 bytes gives 1.5 KB; whole values drop the decimal, as in 5 GB.
        /// </summary>
        [Theory]
        [InlineData(0, "0 Bytes")]
        [InlineData(1023, "1023 Bytes")]
        [InlineData(1536, "1.5 KB")]
        [InlineData(5L * 1024 * 1024 * 1024, "5 GB")]
        public void FormatBytes_UsesTheLargestUnit(long In_Bytes, string In_Expected)
        {
            Assert.Equal(In_Expected, TGeneralAPI.FormatBytes(In_Bytes));
        }
    }
}
