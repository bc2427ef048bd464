using System;
using System.IO;
using System.Linq;
using System.Web;
using DocPortalExt.Handlers;
using Newtonsoft.Json.Linq;
using ValroVex.EDM;
using Xunit;

namespace DocPortalExt.Tests
{
  /// <summary>ArchivioHandler's record list and columns, the dictionary data, and the grid preferences of PublicWebMethods.</summary>
  [Collection("Demo")]
  public class ArchivioTests : IDisposable
  {
    public ArchivioTests(EdmFixture fx) { EDMCore.Config = fx.Login(); }

    public void Dispose() { EDMCore.DisposeConfig(); }

    static JToken Call(IHttpHandler handler, string query)
    {
      var sw = new StringWriter();
      handler.ProcessRequest(new HttpContext(new HttpRequest("x.ashx", "http://localhost/Handlers/x.ashx", query), new HttpResponse(sw)));
      return JToken.Parse(sw.ToString());
    }

    static JObject List(string query) => (JObject)Call(new ArchivioHandler(), query);
    static string F(string property, string value) => "&filter=" + HttpUtility.UrlEncode(new JArray(new JObject { ["property"] = property, ["value"] = value }).ToString());
    static JArray Fields(string serial) => (JArray)Call(new ArchivioHandler(), "actionArchivio=GETFIELD&serial=" + serial);
    static JObject Field(string serial, string name) => (JObject)Fields(serial).First(_f => (string)_f["Name"] == name);

    [Fact]
    public void ListPageFilterWordSort()
    {
      var page = List("serial=ARC00001&page=2&limit=4");
      Assert.Equal(6, (int)page["Total"]);
      Assert.Equal(2, page["Items"].Count());
      Assert.Equal("Fatture fornitori", (string)page["Description"]);
      Assert.Equal(new[] { "Codice", "Documento", "Fornitore", "PK_ARC00001" }, page["Indexes"].Select(_i => (string)_i["Name"]).OrderBy(_n => _n));

      var filtered = List("serial=ARC00001&page=1&limit=10" + F("Ragione_sociale", "Rossi Mario"));
      Assert.Equal(2, (int)filtered["Total"]);
      Assert.All(filtered["Items"], _r => Assert.Equal("Rossi Mario", (string)_r["Ragione_sociale"]));

      // the word wins over the filter and looks into every text column
      var word = List("serial=ARC00001&page=1&limit=10&word=beta" + F("Ragione_sociale", "Rossi Mario"));
      Assert.Equal(new[] { 2, 5 }, word["Items"].Select(_r => (int)_r["SYS_RECORD"]).OrderBy(_r => _r));

      var sorted = List("serial=ARC00001&page=1&limit=3&sort=" + HttpUtility.UrlEncode("[{\"property\":\"Importo\",\"direction\":\"DESC\"}]"));
      Assert.Equal(new[] { 2440.0, 1220.0, 610.0 }, sorted["Items"].Select(_r => (double)_r["Importo"]));
    }

    [Fact]
    public void FilterNullMacro()
    {
      Assert.Equal(4, (int)List("serial=ARC00002&page=1&limit=10" + F("Cod_fiscale", "@isnull()"))["Total"]);
      Assert.Equal(0, (int)List("serial=ARC00001&page=1&limit=10" + F("Cod_fiscale", "@ISNULL()"))["Total"]);
      // as a word: records with any empty text column
      Assert.Equal(12, (int)List("serial=ARC00002&page=1&limit=10&word=@ISNULL()")["Total"]);
    }

    [Fact]
    public void StartIndexChosenByTheUser()
    {
      var methods = new PublicWebMethods();
      methods.SaveArchivioIndex("ARC00001", "Fornitore");
      var list = List("serial=ARC00001&page=1&limit=10");
      Assert.Equal("Fornitore", (string)list["Indexes"][(int)list["StartIndex"]]["Name"]);
      Assert.Equal(new[] { "Alfa Forniture S.r.l.", "Alfa Forniture S.r.l.", "Beta Servizi S.n.c." }, list["Items"].Take(3).Select(_r => (string)_r["Ragione_sociale"]));
      methods.SaveArchivioIndex("ARC00001", "Documento");
      list = List("serial=ARC00001&page=1&limit=10");
      Assert.Equal("Documento", (string)list["Indexes"][(int)list["StartIndex"]]["Name"]);
      Assert.Equal(3, (int)list["Items"][0]["SYS_RECORD"]);
      using (var settings = EDMCore.Config.Settings)
        Assert.Equal("Documento", settings.Utente.Archivio("ARC00001").StartIndex);
    }

    [Fact]
    public void Errors()
    {
      Assert.Equal(0, (int)List("serial=ARC09999&page=1&limit=10")["Total"]);
      Assert.Equal(JTokenType.Null, List("page=1&limit=10")["Items"].Type);
      Assert.Empty(Fields("ARC09999"));
      Assert.Empty(Fields(""));
      EDMCore.DisposeConfig();
      Assert.Equal(JTokenType.Null, List("serial=ARC00001&page=1&limit=10")["Items"].Type);
      Assert.False((bool)Call(new DizionarioDataHandler(), "serial=ARC00002&field=Causale")["Result"]);
    }

    [Fact]
    public void DizionarioData()
    {
      var diz = Call(new DizionarioDataHandler(), "serial=ARC00002&field=Causale&page=1&limit=10");
      Assert.Equal(5, (int)diz["Total"]);
      Assert.Equal("VALORE", (string)diz["FieldToFind"]);
      var temp = (JArray)Call(new DizionarioDataHandler(), "action=TempData&serial=ARC00002&sysRecord=4&field=Causale&value=CONT&values=" + HttpUtility.UrlEncode("[{\"Field\":\"Oggetto\",\"Value\":\"x\"}]"));
      Assert.Equal("Contratto", (string)temp.First(_v => (string)_v["Field"] == "Descr_causale")["Value"]);
      Assert.Equal("x", (string)temp.First(_v => (string)_v["Field"] == "Oggetto")["Value"]);
      Assert.False((bool)Call(new DizionarioDataHandler(), "serial=ARC00002&field=Oggetto")["Result"]);
    }

    [Fact]
    public void GridPreferencesKeptAndReset()
    {
      var methods = new PublicWebMethods();
      int width = (int)Field("ARC00002", "Oggetto")["Width"];
      methods.SaveColumnWidth("ARC00002", "Oggetto", width + 77);
      methods.SaveColumnVisibility("ARC00002", "Cod", false);
      Assert.Equal(width + 77, (int)Field("ARC00002", "Oggetto")["Width"]);
      Assert.False((bool)Field("ARC00002", "Cod")["IsVisible"]);

      var names = Fields("ARC00002").Select(_f => (string)_f["Name"]).ToList();
      methods.SwapColumnPosition("ARC00002", "Oggetto", 1);
      Assert.Equal("Oggetto", (string)Fields("ARC00002")[0]["Name"]);

      methods.ResetLayout("ARC00002");
      Assert.Equal(names.Where(_n => _n != "Cod").ToList(), Fields("ARC00002").Select(_f => (string)_f["Name"]).Where(_n => _n != "Cod").ToList());
      Assert.True((bool)Field("ARC00002", "Cod")["IsVisible"]);
      Assert.NotEqual(width + 77, (int)Field("ARC00002", "Oggetto")["Width"]);

      methods.SetRecordPerPage(40);
      using (var settings = EDMCore.Config.Settings)
        Assert.Equal(40, settings.Utente.General.DisplayedRecords);
    }
  }
}
