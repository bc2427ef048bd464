using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using ValroVex;
using ValroVex.Security;
using ValroVex.Teamportal;
using ValroVex.Threading;
using Xunit;

namespace DocPortalExt.Tests
{
    public class SecurityTests : IDisposable
    {
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "sectest-" + Guid.NewGuid().ToString("N"));

        public SecurityTests() { Directory.CreateDirectory(m_dir); }

        public void Dispose() { Directory.Delete(m_dir, true); }

        private static readonly string s_text = string.Concat(Enumerable.Repeat("Documento àèé 0123456789 ", 40));

        // Decifrare con la chiave sbagliata fallisce o non restituisce l'originale
        private static void AssertWrongKey(Func<string> decrypt)
        {
            string result = null;
            try { result = decrypt(); } catch (CryptographicException) { return; }
            Assert.NotEqual(s_text, result);
        }

        [Fact]
        public void RijndaelRoundTripAndWrongKey()
        {
            var encryptor = new RijndaelEncryptor("chiave");
            string encrypted = encryptor.EncryptString(s_text);
            Assert.NotEqual(s_text, encrypted);
            Assert.Equal(s_text, encryptor.DecryptString(encrypted));
            byte[] data = Encoding.UTF8.GetBytes(s_text);
            Assert.Equal(data, (byte[])encryptor.Decrypt(encryptor.Encrypt((BinaryData)data)));
            AssertWrongKey(() => new RijndaelEncryptor("altra").DecryptString(encrypted));
            AssertWrongKey(() => new RijndaelEncryptor().DecryptString(encrypted));
        }

        [Fact]
        public void RijndaelStreamKnowsItsLength()
        {
            var encryptor = new RijndaelEncryptor("chiave");
            foreach (int size in new[] { 0, 15, 16, 1000 })
            {
                var plain = new byte[size];
                new Random(size).NextBytes(plain);
                var cipher = new MemoryStream();
                using (var stream = encryptor.EncryptStream(new MemoryStream(plain)))
                {
                    long length = stream.Length;
                    stream.CopyTo(cipher);
                    Assert.Equal(length, cipher.Length);
                }
                cipher.Position = 0;
                var back = new MemoryStream();
                using (var stream = encryptor.DecryptStream(cipher)) stream.CopyTo(back);
                Assert.Equal(plain, back.ToArray());
            }
        }

        [Fact]
        public void RSAPublicEncryptsPrivateDecrypts()
        {
            string priv = Path.Combine(m_dir, "priv.xml"), pub = Path.Combine(m_dir, "pub.xml");
            using (var server = new RSAEncryptor(priv, pub))
            using (var client = new RSAEncryptor("", pub))
            using (var other = new RSAEncryptor(Path.Combine(m_dir, "other.xml"), ""))
            {
                Assert.True(File.Exists(priv));
                Assert.Equal(server.PublicKey, client.PublicKey);
                string encrypted = client.EncryptString(s_text);
                Assert.Equal(s_text, server.DecryptString(encrypted));
                AssertWrongKey(() => other.DecryptString(encrypted));
                AssertWrongKey(() => client.DecryptString(encrypted));
            }
            using (var reloaded = new RSAEncryptor(priv, pub))
                Assert.Equal(s_text, reloaded.DecryptString(new RSAEncryptor("", pub).EncryptString(s_text)));
        }

        [Fact]
        public void SettingsEncryptionIsRecognised()
        {
            string encrypted = "segreto".Encrypt();
            Assert.NotEqual("segreto", encrypted);
            Assert.Equal("segreto", encrypted.Decrypt());
            Assert.Equal("segreto", "segreto".Encrypt(DataEncrypt.Rijndael).Decrypt());
            Assert.Equal("in chiaro", "in chiaro".Decrypt());
            Assert.Equal("in chiaro", "in chiaro".Encrypt(DataEncrypt.None));
            Assert.Equal("valore", ((string)new Any("valore").Encrypt(DataEncrypt.Default).Decrypt()));
        }

        [Fact]
        public void LicenseAbsentIsUndefined()
        {
            var license = License.Load(Path.Combine(m_dir, "assente.lic"));
            Assert.Equal(LicenseType.Undefined, license.Type);
            Assert.False(license.IsUniversal || license.IsExpiry);
            Assert.Equal(LicenseExceptionCode.LicenseNotFound, Assert.Throws<LicenseException>(() => license.Check()).Code);
        }

        [Fact]
        public void LockFileLocksUntilUnlocked()
        {
            string path = Path.Combine(m_dir, "copia.lock");
            Assert.False(LockFile.IsLocked(path));
            Assert.True(LockFile.Lock(path, "utente"));
            Assert.True(LockFile.IsLocked(path));
            LockFile.UnlockAll();
            Assert.False(LockFile.IsLocked(path));
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void TaskControlSeesJobCancel()
        {
            var job = new Job("test");
            var started = new ManualResetEventSlim();
            var completed = new ManualResetEventSlim();
            bool success = true, updated = true;
            job.Completed += delegate { completed.Set(); };
            job.Start(() =>
            {
                using (var outer = new TaskControl("esterno"))
                using (var inner = new TaskControl("interno"))
                {
                    inner.Begin(1000);
                    started.Set();
                    while (!inner.Canceled) Thread.Sleep(5);
                    updated = inner.Update(1);
                    success = outer.Success;
                }
            });
            Assert.True(started.Wait(5000));
            Assert.True(job.IsRunning);
            job.Cancel();
            Assert.True(completed.Wait(5000));
            job.WaitFor();
            Assert.False(job.IsRunning);
            Assert.False(updated);
            Assert.False(success);
            using (var tc = new TaskControl()) Assert.True(tc.Success && tc.Update(1));
        }

        // Richiesta POST di un modulo, senza server web
        private sealed class FormRequest : SimpleWorkerRequest
        {
            private readonly byte[] m_body;
            public FormRequest(string body) : base("/", Path.GetTempPath(), "TeamPortalAutoLogin.aspx", "", new StringWriter()) { m_body = Encoding.ASCII.GetBytes(body); }
            public override string GetHttpVerbName() => "POST";
            public override string GetKnownRequestHeader(int index) =>
                index == HeaderContentType ? "application/x-www-form-urlencoded" :
                index == HeaderContentLength ? m_body.Length.ToString() : base.GetKnownRequestHeader(index);
            public override byte[] GetPreloadedEntityBody() => m_body;
            public override bool IsEntireEntityBodyIsPreloaded() => true;
        }

        [Fact]
        public void TeamExchangeDecryptsSessione()
        {
            string keys = Path.Combine(m_dir, "RSAExchangeKeys.xml"), pub = Path.Combine(m_dir, "RSAPublicKey.xml");
            var exchange = new TeamExchange();
            Assert.True(exchange.SaveRSAkeys(keys));
            Assert.True(exchange.ExportRSApublicKey(keys, pub));
            string page = "<page><version>1</version></page>";
            string sessione = "<sessione><utente><login>MARIO</login></utente><xmlsessione><preferenze><newlook>1</newlook>" +
                "<newlook_headers><name_headers>blu</name_headers></newlook_headers></preferenze></xmlsessione></sessione>";
            // TeamPortal cifra con la chiave pubblica
            string body = "xmldata=" + HttpUtility.UrlEncode(exchange.EncryptToBase64(pub, page)) +
                "&xmlsession=" + HttpUtility.UrlEncode(exchange.EncryptToBase64(pub, sessione));
            var request = new HttpContext(new FormRequest(body)).Request;

            Assert.True(exchange.DecryptHttpRequest(keys, request, out var pageTP, out var sessioneTP, out var login));
            Assert.Equal("MARIO", login);
            Assert.Equal("1", pageTP.version);
            Assert.Equal("blu", sessioneTP.xmlsessione.preferenze.newlook_headers.name_headers);

            // Un altro mittente (altra chiave) non passa
            string otherKeys = Path.Combine(m_dir, "other.xml");
            exchange.SaveRSAkeys(otherKeys);
            Assert.False(exchange.DecryptHttpRequest(otherKeys, request, out pageTP, out sessioneTP, out login));
        }
    }
}
