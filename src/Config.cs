/*
 * Holds the program's settings as string name/value pairs behind one shared instance. The private
 * constructor fills in defaults. LoadFile merges an XML file at Path over them, and SaveFile
 * stamps times and writes the map back to Path. The typed properties parse the strings again on
 * each read and map color ids and fonts through CtkStockObjects. Path must be set before either
 * file method is called.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml.Serialization;




namespace ko2co
{
  public class Config
  {
    // ********************************************************
    // プライベート変数

    private const string m_progName = "ko2co";
    private const string m_progVersion = "0.0.B12";

    /// <summary>
    /// Every value is stored as a string. A bad number in the file is only found when a property
    /// parses it, for example with int.Parse throwing FormatException.
    /// </summary>
    private CtkDictionary<string, string> m_config = new CtkDictionary<string, string>();


    /// ********************************************************
    /// コンストラクタ

    private Config()
    {
      // These defaults stand for every key that the loaded file does not have.
      m_config["programName"] = m_progName;
      m_config["programVersion"] = m_progVersion;
      // Color ids are indexes into the CtkStockObjects color-pair lists, so "0" selects the first
      // pair.
      m_config["cardTableColorId"] = "0";
      m_config["infoVisibility"] = "1";
      m_config["infoFontFamily"] = "Meiryo UI";
      m_config["infoFontSize"] = "9";
      m_config["cardWidth"] = "140";
      m_config["cardHeight"] = "60";
      m_config["cardColorId"] = "0";
      m_config["cardFontFamily"] = "Meiryo UI";
      m_config["cardFontSize"] = "9";
    }


    /// <summary>
    /// 唯一のインスタンス。
    /// </summary>
    private static Config m_singleton = new Config();

    /// <summary>
    /// m_singleton is made by a static initializer, so the defaults are in place before any caller
    /// can reach the instance.
    /// </summary>
    public static Config Instance {
      get { return m_singleton; }
    }


    /// ********************************************************
    /// プロパティ

    public string Path { get; set; }

    /// カードテーブルの色ペア。
    public CtkStockObjects.CtkColorPair CardTableColorPair {
      get {
        // An id read from the file that is past the end of the list fails here, when the property
        // is read, not during LoadFile.
        int id = int.Parse(m_config["cardTableColorId"]);
        return CtkStockObjects.Instance.CardTableColorPairs[id];
      }
    }

    /// 情報窓の表示状態。
    public bool InfoVisibility {
      get {
        // Only the exact string "1" counts as visible; "true", "0" or an empty string all give
        // false.
        if (m_config["infoVisibility"].CompareTo("1") == 0) {
          return true;
        } else {
          return false;
        }
      }
    }

    /// 情報窓の書式。
    public Font InfoFont {
      get {
        string family = m_config["infoFontFamily"];
        // The size must be a whole number, so a stored "9.5" makes int.Parse throw.
        int size = int.Parse(m_config["infoFontSize"]);
        return CtkStockObjects.Instance.GetFont(family, size);
      }
    }

    /// カードの横幅。
    public int CardWidth {
      get { return int.Parse(m_config["cardWidth"]); }
    }

    /// カードの高さ。
    public int CardHeight {
      get { return int.Parse(m_config["cardHeight"]); }
    }

    /// カードの色ペア。
    public CtkStockObjects.CtkColorPair CardColorPair {
      get {
        int id = int.Parse(m_config["cardColorId"]);
        return CtkStockObjects.Instance.CardColorPairs[id];
      }
    }

    /// カードの書式。
    public Font CardFont {
      get {
        string family = m_config["cardFontFamily"];
        int size = int.Parse(m_config["cardFontSize"]);
        return CtkStockObjects.Instance.GetFont(family, size);
      }
    }


    /// ********************************************************
    /// メソッド

    /// マップを介して値をセットする。
    ///
    /// <param name="name">
    /// 名称。
    /// </param>
    /// <param name="value">
    /// 値。
    /// </param>
    public void Set(string name, string value)
    {
      // Any name is accepted, including ones no property reads. The change stays in memory until
      // SaveFile.
      m_config[name] = value;
    }


    /// マップを介して値をゲットする。
    ///
    /// <param name="name">
    /// 名称。
    /// </param>
    /// <returns>
    /// 値。
    /// </returns>
    public string Get(string name)
    {
      return m_config[name];
    }


    /// ファイルに保存する。
    ///
    public void SaveFile()
    {
      // "created" is only written when missing, so a value loaded from the file is kept, while
      // "modified" is reset on every save. Both use the current culture's date format.
      if (!m_config.ContainsKey("created")) {
        m_config["created"] = DateTime.Now.ToString();
      }
      m_config["modified"] = DateTime.Now.ToString();
      m_config.SaveFile(this.Path);  // UTF-8 です。
    }


    /// ファイルを読み込む。
    ///
    public void LoadFile()
    {
      // If there is no file, nothing changes and the constructor defaults stay in effect.
      if (File.Exists(this.Path)) {
        var serializer = new XmlSerializer(typeof(CtkDictionary<string, string>));
        CtkDictionary<string, string> loaded;
        using (var reader = new StreamReader(this.Path, new UTF8Encoding(false))) {  // UTF-8 です。
          loaded = (CtkDictionary<string, string>)serializer.Deserialize(reader);  // 読み込んで直列化解除。
        }
        // The file's values are merged over the defaults, so a key missing from the file keeps its
        // default.
        foreach (var pair in loaded) {
          m_config[pair.Key] = pair.Value;
        }
        // These are rewritten after the merge so that values saved by another program version
        // never replace the running program's own name and version.
        m_config["programName"] = m_progName;
        m_config["programVersion"] = m_progVersion;
      }
    }
  }
}
