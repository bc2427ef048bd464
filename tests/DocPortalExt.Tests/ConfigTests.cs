using System;
using System.IO;
using ValroVex;
using ValroVex.OS;
using Xunit;

namespace DocPortalExt.Tests
{
    // Needs the Encrypt/Decrypt string extensions of ValroVex.Security (Any.Encrypt.cs, ConfigXmlSection.cs, ConfigIniSection.cs).
    public class ConfigTests : IDisposable
    {
        private readonly PathItem m_dir = Path.Combine(Path.GetTempPath(), "vvcfg_" + Guid.NewGuid().ToString("N"));

        public void Dispose() { m_dir.DeleteTree(true); }

        [Fact]
        public void ConfigXmlRoundTrip()
        {
            PathItem file = m_dir.Append("settings.xml");
            var xml = new ConfigXml(file);
            Assert.True(xml.Load());                                    // missing file: empty configuration
            xml.Section("General").SetValue("FontSize", 19);
            xml.Section("General").Section("Recent").SetValue("SharedPath0", (PathItem)"/srv/edm");
            xml.SetValue("Version", new DateTime(2020, 5, 6, 7, 8, 9));
            Assert.True(xml.Save());
            Assert.True(file.FileExists());
            Assert.Contains("<section name=\"General\">", File.ReadAllText(file));

            var again = new ConfigXml(file);
            Assert.True(again.Load());
            Assert.Equal(19, again.Section("General").GetValue("FontSize", 0));
            Assert.Equal("/srv/edm", (string)again.Section("General").Section("Recent").GetValue("SharedPath0"));
            Assert.Equal(new DateTime(2020, 5, 6, 7, 8, 9), (DateTime)again.GetValue("Version"));
            Assert.Equal(new[] { "General" }, again.GetSectionNames());
            Assert.True(again.RemoveSection("General"));
            Assert.True(again.Save());
            again = new ConfigXml(file);
            again.Load();
            Assert.False(again.SectionExists("General"));
            Assert.True(again.GetValue("Missing").IsNull);
        }

        [Fact]
        public void ConfigXmlRejectsForeignXml()
        {
            PathItem file = m_dir.Append("other.xml");
            m_dir.CreateDirectory();
            File.WriteAllText(file, "<root/>");
            Assert.False(new ConfigXml(file).Load());
        }

        [Fact]
        public void ConfigIniRoundTrip()
        {
            PathItem file = m_dir.Append("app.ini");
            m_dir.CreateDirectory();
            var ini = new ConfigIni(file);
            Assert.True(ini.Load());
            ini.Section("Db").SetValue("Server", "127.0.0.1");
            ini.Section("Db").SetValue("Port", 1433);
            ini.Section("Db").SetValue("Città", "Forlì");
            Assert.True(ini.Save());

            var again = new ConfigIni(file);
            Assert.True(again.Load());
            Assert.Equal("127.0.0.1", (string)again.Section("Db").GetValue("Server"));
            Assert.Equal(1433, again.Section("Db").GetValue("Port", 0));
            Assert.Equal("Forlì", (string)again.Section("Db").GetValue("Città"));
            Assert.True(again.SectionExists("Db"));
            Assert.False(again.Section("Db").ValueExists("User"));
        }
    }
}
