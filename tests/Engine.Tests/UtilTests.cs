/*
 * Covers the small helpers: BashUtil's stdout capture, JsonUtil's envelope round trip,
 * RandomUtil's percentage draw, TextUtil's string builders and its reader for translation files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Engine;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Engine.Tests
{
    public class UtilTests
    {
        [Fact]
        public void Bash_ReturnsStdoutOnly()
        {
            // Output written to stderr is dropped, and the trailing newline from echo is kept.
            Assert.Equal("a b\n", new BashUtil().Bash("echo \"a b\"; echo err >&2"));
        }

        [Fact]
        public void Json_RoundTripsTheEnvelope()
        {
            // The three arguments become ViewModel, DBModel and Content. The models come back as
            // JToken, not as the original anonymous types.
            string json = JsonUtil.SerializeJsonString(new { A = 1 }, new { B = "x" }, "note");

            JsonModel model = JsonUtil.DeserializeJsonString(json);

            Assert.Equal(1, ((JToken)model.ViewModel)["A"]!.Value<int>());
            Assert.Equal("x", ((JToken)model.DBModel)["B"]!.Value<string>());
            Assert.Equal("note", model.Content);
        }

        [Fact]
        public void TrueOrFalse_ZeroNeverAndHundredAlways()
        {
            // Repeated 1000 times because a single draw could pass by chance; 0 and 100 must be
            // certain outcomes.
            for (int i = 0; i < 1000; i++)
            {
                Assert.False(RandomUtil.TrueOrFalse(0));
                Assert.True(RandomUtil.TrueOrFalse(100));
            }
        }

        [Fact]
        public void TrueOrFalse_HonoursAFractionalPercentage()
        {
            // The argument is a percentage, so 0.5 means half of one percent. That is about 500
            // hits in 100,000 draws, and 300 to 700 are allowed for chance.
            int hits = 0;
            for (int i = 0; i < 100_000; i++)
                if (RandomUtil.TrueOrFalse(0.5))
                    hits++;

            Assert.InRange(hits, 300, 700);
        }

        [Fact]
        public void TextHelpers()
        {
            Assert.Equal("a,b", TextUtil.CombineText(["a", "b"]));
            // Empty input gives empty text. LeadZeroPrefix pads to the given width but never cuts
            // a longer number.
            Assert.Equal("", TextUtil.CombineText([]));
            Assert.Equal("{0},{1},{2}", TextUtil.GenerateStringFormatParam(3));
            Assert.Equal("", TextUtil.GenerateStringFormatParam(0));
            Assert.Equal("0007", TextUtil.LeadZeroPrefix(7, 4));
            Assert.Equal("12345", TextUtil.LeadZeroPrefix(12345, 4));
            // Hex padding uses upper-case digits.
            Assert.Equal("00FF", TextUtil.LeadZeroPrefixHex(255, 4));
            Assert.Equal("hel", TextUtil.CutText("hello", 3));
            Assert.Equal("hi", TextUtil.CutText("hi", 5));

            // The random string must encode 16 bytes, and two calls are expected to differ.
            string random = TextUtil.GetRandomBase64String();
            Assert.Equal(16, Convert.FromBase64String(random).Length);
            Assert.NotEqual(random, TextUtil.GetRandomBase64String());
        }

        [Fact]
        public void GenerateStringFormatParam_UsesTheSeparator()
        {
            Assert.Equal("{0}|{1}|{2}", TextUtil.GenerateStringFormatParam(3, "|"));
        }

        [Fact]
        public void GetTranslatorList_ReadsCategoriesAndEntries()
        {
            string path = Path.GetTempFileName();
            // The file has one entry per line and trailing commas. The value "Hi, there" contains
            // a comma and a space and must come back whole.
            File.WriteAllText(path, "{\n\"Common\":{\n\"Hello\":\"Hi, there\",\n\"Bye\":\"See you\",\n},\n\"Error\":{\n\"NotFound\":\"Missing\",\n},\n}\n");
            List<Tuple<string, string, string, string>> list = [];

            // Entries are appended to the caller's list as (language, category, key, value), in
            // file order.
            TextUtil.GetTranslatorList("en", path, list);
            File.Delete(path);

            Assert.Equal(
                [
                    Tuple.Create("en", "Common", "Hello", "Hi, there"),
                    Tuple.Create("en", "Common", "Bye", "See you"),
                    Tuple.Create("en", "Error", "NotFound", "Missing"),
                ],
                list);
        }
    }
}
