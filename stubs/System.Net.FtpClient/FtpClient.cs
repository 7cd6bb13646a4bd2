// Stand-in for the package System.Net.FtpClient, which NuGet does not serve. It holds only the
// members that io.DataProvider calls and hands every call on to the served package FluentFTP.
using System.IO;

namespace System.Net.FtpClient
{
    public enum FtpDataType
    {
        Binary = (int)FluentFTP.FtpDataType.Binary
    }

    public class FtpClient : IDisposable
    {
        private readonly FluentFTP.FtpClient _client = new FluentFTP.FtpClient();

        public string Host { get => _client.Host; set => _client.Host = value; }
        public int Port { get => _client.Port; set => _client.Port = value; }
        public NetworkCredential Credentials { get => _client.Credentials; set => _client.Credentials = value; }

        public void Connect() => _client.Connect();
        public void Disconnect() => _client.Disconnect();
        public void DeleteFile(string path) => _client.DeleteFile(path);
        public bool DirectoryExists(string path) => _client.DirectoryExists(path);
        public void CreateDirectory(string path, bool force) => _client.CreateDirectory(path, force);
        public bool FileExists(string path) => _client.FileExists(path);
        public Stream OpenWrite(string path, FtpDataType type) => _client.OpenWrite(path, (FluentFTP.FtpDataType)type);
        public Stream OpenRead(string path, FtpDataType type) => _client.OpenRead(path, (FluentFTP.FtpDataType)type);
        public void Dispose() => _client.Dispose();
    }
}
