/*
 * Tests the settings singleton's file round trip and typed values, CtkDictionary's XML output, and
 * CtkStockObjects' colour parsing, caching, icons and HSV maths. The config test points the shared
 * Config.Instance at a temp file and puts its values back afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using Xunit;

namespace ko2co.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void ConfigSavesAndLoadsItsFileAndParsesTypedValues()
        {
            var config = Config.Instance;
            string path = Path.GetTempFileName();
            // The temp file is deleted so the first LoadFile meets a missing file.
            File.Delete(path);
            config.Path = path;
            config.LoadFile();

            config.Set("cardTableColorId", "4");
            config.Set("infoVisibility", "true");
            config.Set("cardWidth", "200");
            config.SaveFile();
            string created = config.Get("created");
            // These changes are made only in memory after the save, so LoadFile must bring back
            // the saved values.
            config.Set("cardTableColorId", "0");
            config.Set("programVersion", "old");
            config.LoadFile();

            Assert.Equal(CtkStockObjects.String2Color("#4d260b"), config.CardTableColorPair.Back);
            // The stored text true reads back as false; the reset below writes 1.
            Assert.False(config.InfoVisibility);
            Assert.Equal(200, config.CardWidth);
            // programVersion comes back as the program's own value, not the stored text, and a
            // second save keeps the created stamp.
            Assert.Equal("0.0.B12", config.Get("programVersion"));
            config.SaveFile();
            Assert.Equal(created, config.Get("created"));

            // Shared values are put back so later tests see them.
            config.Set("cardTableColorId", "0");
            config.Set("infoVisibility", "1");
            config.Set("cardWidth", "140");

            // 古いファイルにないキーは既定値のまま
            var old = new CtkDictionary<string, string>();
            // A file holding only cardWidth: the width loads and the height keeps its default of
            // 60.
            old["cardWidth"] = "150";
            old.SaveFile(path);
            config.LoadFile();
            Assert.Equal(150, config.CardWidth);
            Assert.Equal(60, config.CardHeight);
            config.Set("cardWidth", "140");
            File.Delete(path);
        }

        [Fact]
        public void DictionarySaveFileWritesXmlThatReadsBack()
        {
            var dict = new CtkDictionary<string, string>();
            dict["a"] = "会議";
            dict["b"] = "";
            string path = Path.GetTempFileName();

            dict.SaveFile(path);

            // A first byte other than 0xEF means the XML starts without a UTF-8 byte order mark,
            // and the empty value reads back equal.
            Assert.NotEqual(0xEF, File.ReadAllBytes(path)[0]);
            using (var reader = new StreamReader(path))
            {
                var read = (CtkDictionary<string, string>)new XmlSerializer(typeof(CtkDictionary<string, string>)).Deserialize(reader);
                Assert.Equal(dict, read);
            }
        }

        [Fact]
        public void StockObjectsColoursAndCachedResources()
        {
            var stock = CtkStockObjects.Instance;
            // Hex text parses with full alpha, and colour names are accepted.
            Assert.Equal(unchecked((int)0xff123456), CtkStockObjects.String2Color("#123456").ToArgb());
            Assert.Equal(Color.Teal, CtkStockObjects.String2Color("Teal"));
            // Equal arguments return the same cached object, while a different font size gives
            // another font.
            Assert.Same(stock.GetBrush(Color.Red), stock.GetBrush(Color.Red));
            Assert.Same(stock.GetPen(Color.Red), stock.GetPen(Color.Red));
            Assert.Same(stock.GetFont("Meiryo UI", 9), stock.GetFont("Meiryo UI", 9));
            Assert.NotSame(stock.GetFont("Meiryo UI", 9), stock.GetFont("Meiryo UI", 10));

            foreach (var name in new[] { "IconClose", "IconNote", "IconGo", "IconExpand" })
            {
                Assert.Equal(new Size(16, 16), stock.GetBitmap(name).Size);
            }
            // The four icon names give 16x16 bitmaps, and an unknown name gives null.
            Assert.Null(stock.GetBitmap("NoSuchIcon"));

            var hsv = new CtkStockObjects.HSV();
            hsv.FromColor(Color.FromArgb(255, 0, 128));
            // The hue of (255,0,128) is about 329.9 degrees and converts back exactly; Darker with
            // 0.5 turns (200,100,0) into (100,50,0), and a hue of 360 is rejected.
            Assert.Equal(329.9f, hsv.H, 1);
            Assert.Equal(Color.FromArgb(255, 0, 128).ToArgb(), hsv.ToColor().ToArgb());
            Assert.Equal(Color.FromArgb(100, 50, 0).ToArgb(), hsv.Darker(Color.FromArgb(200, 100, 0), 0.5f).ToArgb());
            Assert.Throws<ArgumentException>(() => new CtkStockObjects.HSV(360, 1, 1).ToColor());
        }
    }
}
