/*
 * Checks PmmConfig's conversions between module values and display values. IP addresses and MACs
 * are packed into a decimal with the first byte lowest, and 2- and 4-byte values are split the
 * same way. Flag words become 16-character bit strings, and true/false texts become "1"/"0". Log
 * lines go to one file per second, and the module clock counts seconds from 2000-01-01 00:00:00
 * UTC.
 */
using PmmProductConfigurator;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace PmmProductConfigurator.Tests
{
    // One class, so that the clock test's change of time zone runs apart from the log test.
    public class PmmConfigValueTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so no state carries over.
        /// </summary>
        private readonly PmmConfig config = new PmmConfig();

        [Fact]
        public void IpAddressAndMacArePackedAndUnpackedLowByteFirst()
        {
            // 192 + 168·256 + 1·65536 + 100·16777216 = 1677830336.
            Assert.Equal("1677830336", config.ConvertIPToDecimal(192, 168, 1, 100));
            Assert.Equal(new[] { 192, 168, 1, 100 }, config.ConvertDecimalToIP("1677830336"));

            string mac = config.ConvertMacToDecimal(0x12, 0x34, 0x56, 0x78);
            // The first argument, 0x12, is the lowest byte of 0x78563412.
            Assert.Equal(0x78563412.ToString(), mac);
            Assert.Equal(((byte)0x12, (byte)0x34, (byte)0x56, (byte)0x78), config.ConvertDecimalToMac(mac));
        }

        [Fact]
        public void TwoAndFourByteValuesAreSplitLowByteFirst()
        {
            // 0x80 + 0x01·256 = 0x0180 = 384.
            Assert.Equal(0x0180, config.ConvertTwoInt8ToDecimal(0x80, 0x01));
            Assert.Equal(new[] { 0x80, 0x01 }, config.ConvertDecimalToTwoInt8(0x0180));

            // 16779265 = 0x01000801, and its bytes, lowest first, are 1, 8, 0, 1.
            Assert.Equal((1, 8, 0, 1), config.ConvertDecimalToFourInt8(16779265));
            // Bytes come out as lowercase hex without leading zeros, so 0x0C gives "c".
            Assert.Equal(("10", "c", "b", "a"), config.ConvertDecimalToFourByte(0x0A0B0C10));
        }

        [Fact]
        public void FlagWordsAndTrueFalseTextsAreConverted()
        {
            // 32771 = 32768 + 2 + 1: bits 15, 1 and 0 are set, with the highest bit written first.
            Assert.Equal("1000000000000011", config.ConvertDecimalToBool(32771));

            Assert.True(config.ConvertStringToBool("1"));
            Assert.False(config.ConvertStringToBool("0"));

            Assert.Equal("1", config.ConvertBoolToString("True"));
            Assert.Equal("0", config.ConvertBoolToString("false"));
            // Case is ignored for "True", and any other text gives "0".
            Assert.Equal("0", config.ConvertBoolToString("yes"));
        }

        [Fact]
        public void VersionDigitsAreJoined()
        {
            Assert.Equal("1203", config.ExtractNumbers("v1.20a3"));
            Assert.Equal("", config.ExtractNumbers(null));
        }

        [Fact]
        public void LogLinesOfOneSecondShareThatSecondsFile()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            try
            {
                // Start early in a second, so that both calls fall within it.
                while (DateTime.Now.Millisecond > 500)
                {
                    Thread.Sleep(10);
                }
                config.ExportDGVToCSV(folder, "first,1");
                config.ExportDGVToCSV(folder, "second,2");

                string file = Assert.Single(Directory.GetFiles(folder));
                // The name is the second of writing as yyyyMMdd_HHmmss followed by _Log.csv.
                Match name = Regex.Match(Path.GetFileName(file), @"^(\d{4})(\d\d)(\d\d)_(\d\d)(\d\d)(\d\d)_Log\.csv$");
                Assert.True(name.Success, file);
                // Rebuilds the stamp as yyyy-MM-dd HH:mm:ss, which prefixes each logged line.
                string stamp = name.Result("$1-$2-$3 $4:$5:$6");
                Assert.Equal(new[] { stamp + ",first,1", stamp + ",second,2" }, File.ReadAllLines(file));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ModuleClockIsConvertedBothWaysInUtc()
        {
            Assert.Equal("2000-01-01 00:00:00", config.ConvertUnixTimeToString(0));
            Assert.Equal(0, config.ConvertStringToUnixTime("2000-01-01 00:00:00"));
            // Text in any other format gives -1.
            Assert.Equal(-1, config.ConvertStringToUnixTime("01/01/2000 00:00"));

            string zone = Environment.GetEnvironmentVariable("TZ");
            try
            {
                Environment.SetEnvironmentVariable("TZ", "Europe/Berlin");
                TimeZoneInfo.ClearCachedData();
                // In a zone away from UTC the round trip still gives back the same count only if
                // both directions use UTC; ClearCachedData makes the local zone be read again from
                // TZ.
                Assert.Equal(100000000, config.ConvertStringToUnixTime(config.ConvertUnixTimeToString(100000000)));
            }
            finally
            {
                // Restores TZ so that later tests see the runner's own zone.
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }
    }
}
