/*
 * Runs one save, read and delete sequence against the local, FTP and SFTP providers of
 * DataProvider, and checks how construction and calls react to blank, missing or unknown provider
 * names. Peer builds the remote connection strings from environment variables with fixed defaults.
 * Each theory case works under a folder named by a fresh GUID and removes that folder afterwards
 * through the local file system.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using com.galnotia.sw.core.system.io;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// The FTP and SFTP servers are the ones that tests/run.sh starts; its environment variables
    /// reach the tests, with the script's values as defaults.
    /// </summary>
    public static class Peer
    {
        /// <summary>
        /// An unset variable returns null, which falls through to the default.
        /// </summary>
        private static string Setting(string Name, string Default) => System.Environment.GetEnvironmentVariable(Name) ?? Default;

        public static string Host => Setting("BACKEND_PEER_HOST", "127.0.0.1");
        public static string User => Setting("BACKEND_PEER_USER", "backendtest");
        /// <summary>
        /// The default root follows User, so overriding only BACKEND_PEER_USER moves the root with
        /// it.
        /// </summary>
        public static string Root => Setting("BACKEND_PEER_ROOT", "/home/" + User);

        public static string ConnectionString(string Provider, string PortVariable, string Port) =>
            $"provider={Provider};host={Host};port={Setting(PortVariable, Port)};username={User};password={Setting("BACKEND_PEER_PASSWORD", "backendtest-pass")};path={Root}";
    }

    public class DataProviderTests
    {
        // Capital letters for the remote providers check that the provider is title-cased, and
        // the '=' in the local folder's name that a value keeps its '='.
        [Theory]
        [InlineData("local")]
        [InlineData("FTP")]
        [InlineData("SFTP")]
        public async Task DataProvider_SavesReadsAndDeletes(string Provider)
        {
            var Local = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "backend-store=" + Guid.NewGuid().ToString("N"));
            // A GUID in 'N' form is 32 hex digits without hyphens, so each run writes into a top
            // folder of its own.
            var Top = "t" + Guid.NewGuid().ToString("N");
            // Two levels below the root mean SaveAsync has to create nested folders on every
            // provider.
            var InnerPath = Top + "/sub";
            var Store = new DataProvider(Provider == "local" ? "provider=local;path=" + Local
                : Provider == "FTP" ? Peer.ConnectionString(Provider, "BACKEND_FTP_PORT", "2121")
                : Peer.ConnectionString(Provider, "BACKEND_SFTP_PORT", "2222"));
            try
            {
                Assert.True(await Store.SaveAsync("a.bin", Encoding.UTF8.GetBytes("bytes"), InnerPath));
                Assert.True(await Store.SaveAsync("b.bin", new MemoryStream(Encoding.UTF8.GetBytes("stream")), InnerPath));

                Assert.Equal("bytes", Encoding.UTF8.GetString(await Store.GetBytesAsync("a.bin", InnerPath)));
                using (var Reader = new StreamReader(await Store.GetStreamAsync("b.bin", InnerPath)))
                    Assert.Equal("stream", Reader.ReadToEnd());
                // A missing file reads as empty bytes and a zero-length stream, not as null or an
                // exception.
                Assert.Empty(await Store.GetBytesAsync("missing.bin", InnerPath));
                Assert.Equal(0, (await Store.GetStreamAsync("missing.bin", InnerPath)).Length);

                Assert.True(await Store.DeleteAsync("a.bin", InnerPath));
                // This overload takes paths relative to the store root, folder included, instead
                // of a name and a folder.
                Assert.True(await Store.DeleteAsync(new[] { InnerPath + "/b.bin" }));
                Assert.Empty(await Store.GetBytesAsync("a.bin", InnerPath));
                Assert.Empty(await Store.GetBytesAsync("b.bin", InnerPath));
            }
            finally
            {
                // The servers run on this machine, so what they made is removed here.
                var Made = Provider == "local" ? Local : System.IO.Path.Combine(Peer.Root, Top);
                // The folder may not exist if the store failed before writing anything, so it is
                // checked first.
                if (System.IO.Directory.Exists(Made)) System.IO.Directory.Delete(Made, true);
            }
        }

        [Fact]
        public async Task DataProvider_RejectsMissingOrUnknownProvider()
        {
            // A blank string fails at construction, whereas a missing or unknown provider fails
            // only once a call is made; for morpheus a save returns false while a read throws
            // NotImplementedException.
            Assert.Throws<ArgumentException>(() => new DataProvider(" "));
            await Assert.ThrowsAsync<ArgumentException>(() => new DataProvider("provider=dropbox;path=x").SaveAsync("a.bin", new byte[1]));
            await Assert.ThrowsAsync<ArgumentException>(() => new DataProvider("path=x").GetBytesAsync("a.bin"));
            Assert.False(await new DataProvider("provider=morpheus;path=x").SaveAsync("a.bin", new byte[1]));
            await Assert.ThrowsAsync<NotImplementedException>(() => new DataProvider("provider=morpheus;path=x").GetBytesAsync("a.bin"));
        }
    }
}
