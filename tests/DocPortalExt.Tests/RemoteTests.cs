using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using ValroVex;
using ValroVex.OS;
using ValroVex.Remote;
using ValroVex.Security;
using ValroVex.Web;
using Xunit;

namespace DocPortalExt.Tests
{
    public class RemoteTests : IDisposable
    {
        private readonly string m_root = Path.Combine(Path.GetTempPath(), "vrfs-" + Guid.NewGuid().ToString("N"));
        private readonly RemoteService m_service = new RemoteService(new RijndaelEncryptor("remoto"));

        public RemoteTests()
        {
            Directory.CreateDirectory(Path.Combine(m_root, "sub"));
            File.WriteAllText(Path.Combine(m_root, "a.txt"), "A");
            File.WriteAllText(Path.Combine(m_root, "sub", "b.txt"), "B");
        }

        public void Dispose() { Directory.Delete(m_root, true); }

        // Il lato server di una chiamata VRFS, senza server web: intestazioni e corpo in memoria
        private sealed class LocalMethod : IRemoteServiceMethod
        {
            private readonly string m_root;
            public readonly MemoryStream Body = new MemoryStream();

            public LocalMethod(RemoteManager manager, string args, string root)
            {
                Manager = manager;
                m_root = root;
                RequestHeaders[RemoteManager.ArgsKey] = args;
            }

            public RemoteManager Manager { get; }
            public string Name => "VRFSPath";
            public NameValueCollection RequestHeaders { get; } = new NameValueCollection();
            public NameValueCollection ResponseHeaders { get; } = new NameValueCollection();
            public T DeserializeArgs<T>(IEncryptor encryptor, Type[] extraTypes = null) => Manager.Deserialize<T>(RequestHeaders[RemoteManager.ArgsKey], encryptor, extraTypes);
            public T DeserializeArgs<T>(Type[] extraTypes = null) => Manager.Deserialize<T>(RequestHeaders[RemoteManager.ArgsKey], extraTypes);
            public void SerializeResult<T>(T result, IEncryptor encryptor, Type[] extraTypes = null) => ResponseHeaders[RemoteManager.ResultKey] = Manager.Serialize(result, encryptor, extraTypes);
            public void SerializeResult<T>(T result, Type[] extraTypes = null) => ResponseHeaders[RemoteManager.ResultKey] = Manager.Serialize(result, extraTypes);
            public bool ReadRequestStream<T>(ref T destination, PathOverwrite overwrite = PathOverwrite.None) => throw new NotSupportedException();
            public bool WriteResponseStream<T>(T source, RemoteContentType contentType = RemoteContentType.Stream, RemoteStreamMode mode = RemoteStreamMode.Managed) =>
                Manager.WriteStream(source, _length => Body, false, ResponseHeaders, mode);
            public bool WriteResponseStream<T>(T source, RemoteStreamMode mode) => WriteResponseStream(source, RemoteContentType.Stream, mode);

            public void ValidatePath(PathItem path)
            {
                string full = Path.GetFullPath(path);
                if (full != m_root && !full.StartsWith(m_root + Path.DirectorySeparatorChar))
                    throw new UnauthorizedAccessException("Accesso al percorso non consentito");
            }
        }

        private LocalMethod Run(VRFSPath command)
        {
            var method = new LocalMethod(m_service, m_service.Serialize<VRFSPath>(command), m_root);
            using (Fault.ActionThrow())
                VRFSPath.Handler(method);
            return method;
        }

        private T Result<T>(LocalMethod method) => m_service.Deserialize<T>(method.ResponseHeaders[RemoteManager.ResultKey]);

        // A stream that gives a little at a time, as a network stream does
        private sealed class Trickle : MemoryStream
        {
            public Trickle(byte[] data) : base(data) { }
            public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 2));
        }

        [Fact]
        public void StreamsKeepTheirLimitAndReportFailures()
        {
            var sink = new MemoryStream();
            using (var limiter = new StreamLimiter(sink, 5))
            {
                limiter.Write(new byte[3], 0, 3);
                limiter.Write(new byte[3], 0, 3);
            }
            Assert.Equal(5, sink.Length);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, new Trickle(new byte[] { 1, 2, 3, 4, 5 }).ReadBytes(4));
            // a request body with no request to read from fails, it gives no negative count; a refused write fails too
            Assert.ThrowsAny<Exception>(() => new RequestStream().Read(new byte[4], 0, 4));
            Assert.ThrowsAny<Exception>(() => new StreamLimiter(new RequestStream(), 4).Read(new byte[4], 0, 4));
            Assert.ThrowsAny<Exception>(() => new StreamLimiter(new MemoryStream(new byte[4], false), 4).Write(new byte[4], 0, 4));
        }

        [Fact]
        public void ExistsChecksKindsInsideAuthorizedPaths()
        {
            string file = Path.Combine(m_root, "a.txt");
            Assert.True(Result<bool>(Run(new VRFSExists { Path = file, Kinds = PathKinds.Files })));
            Assert.False(Result<bool>(Run(new VRFSExists { Path = file, Kinds = PathKinds.Directories })));
            Assert.True(Result<bool>(Run(new VRFSExists { Path = Path.Combine(m_root, "sub"), Kinds = PathKinds.Both })));
            // I percorsi remoti (come li ricevono i client) valgono per il loro percorso locale
            Assert.True(Result<bool>(Run(new VRFSExists { Path = ((PathItem)file).ToRemote(), Kinds = PathKinds.Files })));
            PathItem moved = Path.Combine(m_root, "spostata");
            Assert.True(Result<bool>(Run(new VRFSMoveDirectory { Path = ((PathItem)Path.Combine(m_root, "sub")).ToRemote(), Destination = moved.ToRemote() })));
            Assert.True(Directory.Exists(moved));
            Assert.Throws<UnauthorizedAccessException>(() => Run(new VRFSExists { Path = Path.GetTempPath() }));
        }

        [Fact]
        public void SearchResultTravelsEncryptedInTheBody()
        {
            var method = Run(new VRFSSearch { Path = m_root, Patterns = "*.txt", Kinds = PathKinds.Files, Recursive = true });
            method.Body.Position = 0;
            PathItem[] found = null;
            Assert.True(m_service.ReadStream(method.Body, ref found, method.ResponseHeaders));
            Assert.Equal(new[] { "a.txt", "b.txt" }, found.Select(_p => _p.Name(true)).OrderBy(_n => _n).ToArray());
        }

        [Fact]
        public void LockAndDelete()
        {
            string lockPath = Path.Combine(m_root, "copia.lck");
            Assert.True(Result<bool>(Run(new VRFSLockFile { Path = lockPath, Operation = VRFSLockOperation.Lock, Content = "PC1" })));
            Assert.True(Result<bool>(Run(new VRFSLockFile { Path = lockPath, Operation = VRFSLockOperation.IsLocked })));
            Run(new VRFSLockFile { Path = lockPath, Operation = VRFSLockOperation.Unlock });
            Assert.False(File.Exists(lockPath));
            Assert.True(Result<bool>(Run(new VRFSDelete { Path = Path.Combine(m_root, "sub"), Forced = true })));
            Assert.False(Directory.Exists(Path.Combine(m_root, "sub")));
        }

        [Fact]
        public void ClientKeepsSessionAndRaisesServerErrors()
        {
            var listener = new HttpListener();
            int port = new Random().Next(20000, 40000);
            string url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(url + "/");
            listener.Start();
            string seenArgs = null, name = null;
            var server = new Thread(() =>
            {
                while (name != "EndSession")
                {
                    var context = listener.GetContext();
                    name = RemoteManager.NameFromUrl(context.Request.Url.AbsolutePath);
                    if (name == "BeginSession")
                    {
                        seenArgs = m_service.Deserialize<string>(context.Request.Headers[RemoteManager.ArgsKey]);
                        context.Response.Headers[RemoteManager.ResultKey] = m_service.Serialize("benvenuto");
                        context.Response.SetCookie(new Cookie(RemoteManager.SessionIdCookieKey, "abc123", "/"));
                    }
                    else if (name == "Guasto")
                        context.Response.Headers[RemoteManager.ExceptionKey] = m_service.Serialize(new InvalidOperationException("rotto").GetData());
                    context.Response.Close();
                }
            });
            server.Start();
            using (var client = new RemoteClient(url, new RijndaelEncryptor("remoto")))
            {
                var begin = client.CreateCommand(RemoteCommand.BeginSession);
                begin.SerializeArgs("utente");
                Assert.True(begin.Invoke());
                Assert.Equal("utente", seenArgs);
                Assert.Equal("benvenuto", begin.DeserializeResult<string>());
                Assert.True(client.IsActive);
                Assert.Equal("abc123", client.SessionId);
                Assert.False(RemoteMethod.Create("Guasto", client).Invoke());
                using (Fault.ActionThrow())
                    Assert.Equal("rotto", Assert.Throws<RemoteException>(() => RemoteMethod.Create("Guasto", client).Invoke()).Message);
            }
            // Chiudere il client chiude la sessione aperta
            Assert.True(server.Join(5000));
            listener.Stop();
        }
    }
}
