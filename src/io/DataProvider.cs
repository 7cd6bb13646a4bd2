/*
 * Reads, writes and deletes files on an FTP server, an SFTP server or the local file system. The
 * provider key of a semicolon-separated key=value connection string picks which. Each public call
 * re-reads the provider from that string and dispatches to the matching private method, which
 * re-reads host, port, credentials and base path the same way, so no parsed value is kept between
 * calls. Every FTP and SFTP method opens its own connection and closes it before returning.
 * Relative paths are joined under the configured path key, and the remote methods turn backslashes
 * into forward slashes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace com.galnotia.sw.core.system.io
{
    public class DataProvider
    {
        #region Fields

        /// <summary>
        /// Accepted values of the provider key after title-casing. Morpheus parses but has no
        /// branch in any dispatch method, so it reaches each default case: delete and save return
        /// false, and both reads throw NotImplementedException.
        /// </summary>
        private enum ProviderEnum
        {
            Ftp,
            Sftp,
            Local,
            Morpheus
        }

        /// <summary>
        /// Raw connection string, set only in the constructor and split on ';' again at every
        /// property read.
        /// </summary>
        private String ConnectionString;

        #endregion
        #region Constructors

        /// <summary>
        /// Only null or blank text is rejected here; a missing key or a bad value surfaces later,
        /// when the first operation reads the matching property.
        /// </summary>
        public DataProvider(String ConnectionString)
        {
            if (String.IsNullOrWhiteSpace(ConnectionString))
                throw new ArgumentException("Connection String cannot be null, empty or white space.");
            this.ConnectionString = ConnectionString;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Parsed anew on each read, so a missing or unknown provider throws ArgumentException from
        /// whichever public method touches it first.
        /// </summary>
        private ProviderEnum Provider
        {
            get
            {
                return this.ExtractProvider();
            }
        }

        private String Host
        {
            get
            {
                return this.ExtractValueForKey("host");
            }
        }

        /// <summary>
        /// Kept as text; the FTP and SFTP methods hand it to Int32.Parse, which throws when the key
        /// is absent (null) or not a number.
        /// </summary>
        private String Port
        {
            get
            {
                return this.ExtractValueForKey("port");
            }
        }

        private String Username
        {
            get
            {
                return this.ExtractValueForKey("username");
            }
        }

        private String Password
        {
            get
            {
                return this.ExtractValueForKey("password");
            }
        }

        /// <summary>
        /// Base directory that every relative path is joined under. When the key is absent this is
        /// null, and the System.IO.Path.Combine calls below throw ArgumentNullException.
        /// </summary>
        private String Path
        {
            get
            {
                return this.ExtractValueForKey("path");
            }
        }

        #endregion
        #region Methods

        #region Simple accessors

        /// <summary>
        /// Each entry is relative to the configured path, which the provider method joins in. The
        /// SFTP and local work is synchronous, so Task.Run moves it to the thread pool. False comes
        /// only from the default branch; provider failures surface as exceptions.
        /// </summary>
        public async Task<Boolean> DeleteAsync(params String[] FullPaths)
        {
            switch (this.Provider)
            {
                case ProviderEnum.Ftp:
                    return await DeleteFromFtpAsync(FullPaths);
                case ProviderEnum.Sftp:
                    return await Task.Run(() => DeleteFromSftp(FullPaths));
                case ProviderEnum.Local:
                    return await Task.Run(() => DeleteFromLocal(FullPaths));
                default:
                    return false;
            }
        }
        /// <summary>
        /// Joins InnerPath and FileName into one relative path and then deletes it as the params
        /// overload would. For example, InnerPath "a\b" with FileName "f.txt" gives "a/b/f.txt",
        /// and an empty InnerPath leaves just "f.txt".
        /// </summary>
        public async Task<Boolean> DeleteAsync(String FileName, String InnerPath = "")
        {
            switch (this.Provider)
            {
                case ProviderEnum.Ftp:
                    return await DeleteFromFtpAsync(System.IO.Path.Combine(InnerPath, FileName).Replace("\\", "/"));
                case ProviderEnum.Sftp:
                    return await Task.Run(() => DeleteFromSftp(System.IO.Path.Combine(InnerPath, FileName).Replace("\\", "/")));
                case ProviderEnum.Local:
                    return await Task.Run(() => DeleteFromLocal(System.IO.Path.Combine(InnerPath, FileName).Replace("\\", "/")));
                default:
                    return false;
            }
        }

        /// <summary>
        /// The byte-array and stream overloads differ only in the payload, which is passed on as
        /// the single params argument that each Save method type-checks at run time.
        /// </summary>
        public async Task<Boolean> SaveAsync(String FileName, Byte[] FileData, String InnerPath = "")
        {
            switch (this.Provider)
            {
                case ProviderEnum.Ftp:
                    return await this.SaveToFtpAsync(FileName, InnerPath, FileData);
                case ProviderEnum.Sftp:
                    return await Task.Run(() => this.SaveToSftp(FileName, InnerPath, FileData));
                case ProviderEnum.Local:
                    return await this.SaveToLocalAsync(FileName, InnerPath, FileData);
                default:
                    return false;
            }
        }
        public async Task<Boolean> SaveAsync(String FileName, Stream FileData, String InnerPath = "")
        {
            switch (this.Provider)
            {
                case ProviderEnum.Ftp:
                    return await this.SaveToFtpAsync(FileName, InnerPath, FileData);
                case ProviderEnum.Sftp:
                    return await Task.Run(() => this.SaveToSftp(FileName, InnerPath, FileData));
                case ProviderEnum.Local:
                    return await this.SaveToLocalAsync(FileName, InnerPath, FileData);
                default:
                    return false;
            }
        }

        /// <summary>
        /// A file that does not exist yields an empty array on all three providers, so an empty
        /// result cannot tell a missing file from an empty one.
        /// </summary>
        public async Task<byte[]> GetBytesAsync(String FileName, String InnerPath = "")
        {
            switch (Provider)
            {
                case ProviderEnum.Ftp:
                    return await GetBytesFromFtpAsync(FileName, InnerPath);
                case ProviderEnum.Sftp:
                    return await GetBytesFromSftpAsync(FileName, InnerPath);
                case ProviderEnum.Local:
                    return await GetBytesFromLocalAsync(FileName, InnerPath);
                default:
                    throw new NotImplementedException("Specified provider not implemented.");
            }
        }
        /// <summary>
        /// Returns a MemoryStream holding the whole file and rewound to position 0, or an empty one
        /// when the file is missing, on all three providers; the caller owns and disposes it.
        /// </summary>
        public async Task<Stream> GetStreamAsync(String FileName, String InnerPath = "")
        {
            switch (Provider)
            {
                case ProviderEnum.Ftp:
                    return await GetStreamFromFtpAsync(FileName, InnerPath);
                case ProviderEnum.Sftp:
                    return await GetStreamFromSftpAsync(FileName, InnerPath);
                case ProviderEnum.Local:
                    return await GetStreamFromLocalAsync(FileName, InnerPath);
                default:
                    throw new NotImplementedException("Specified provider not implemented.");
            }
        }

        #endregion

        #region Ftp

        private async Task<Boolean> DeleteFromFtpAsync(params String[] FullPaths)
        {
            // Settings are read before connecting; each read splits the connection string again.
            var FtpHost = Host;
            var FtpPort = Port;
            var FtpUsername = Username;
            var FtpPassword = Password;

            using (var FtpClient = new System.Net.FtpClient.FtpClient())
            {
                FtpClient.Host = FtpHost;
                // Int32.Parse throws here for a missing or non-numeric port, before any connection
                // is made.
                FtpClient.Port = Int32.Parse(FtpPort);
                FtpClient.Credentials = new NetworkCredential(FtpUsername, FtpPassword);
                FtpClient.Connect();
                // Each path is joined under the base path. For example, path "/data" and
                // "old/f.txt" give "/data/old/f.txt". If one delete throws, the loop stops there:
                // earlier files stay deleted and later ones are left untouched.
                foreach (var FullPath in FullPaths)
                    FtpClient.DeleteFile(System.IO.Path.Combine(this.Path, FullPath).Replace("\\", "/"));
                FtpClient.Disconnect();
            }
            return true;
        }
        /// <summary>
        /// Args must carry exactly one Stream or Byte[]; the params array lets both public
        /// SaveAsync overloads share this method. The target is base path, then Path, then
        /// FileName, with forward slashes.
        /// </summary>
        private async Task<Boolean> SaveToFtpAsync(String FileName, String Path = "", params Object[] Args)
        {
            var FtpHost = Host;
            var FtpPort = Port;
            var FtpPath = System.IO.Path.Combine(this.Path, Path, FileName).Replace("\\", "/");
            var FtpUsername = Username;
            var FtpPassword = Password;

            using (var FtpClient = new System.Net.FtpClient.FtpClient())
            {
                FtpClient.Host = FtpHost;
                FtpClient.Port = Int32.Parse(FtpPort);
                FtpClient.Credentials = new NetworkCredential(FtpUsername, FtpPassword);
                // The connection is opened before the directory step and before the payload check
                // that follows it.
                FtpClient.Connect();

                // Create any directories with are required.
                if (!FtpClient.DirectoryExists(System.IO.Path.Combine(this.Path, Path).Replace("\\", "/")))
                    FtpClient.CreateDirectory(System.IO.Path.Combine(this.Path, Path).Replace("\\", "/"), true);

                // Zero or more than one payload throws ArgumentException.
                if (Args.Length != 1)
                    throw new ArgumentException($"Invalid amount of arguments passed. Allowed: 1, Passed: {Args.Length}");

                // IsSubclassOf matches any concrete stream type because Stream itself is abstract,
                // while Byte[] needs an exact type match; a null payload makes GetType throw
                // NullReferenceException.
                if (Args[0].GetType().IsSubclassOf(typeof(System.IO.Stream)))
                {
                    var DataStream = Args[0] as System.IO.Stream;
                    using (var WriteStream = FtpClient.OpenWrite(FtpPath, System.Net.FtpClient.FtpDataType.Binary))
                    {
                        // Rewinding uploads the whole stream no matter where the caller left its
                        // position; a non-seekable stream throws NotSupportedException here.
                        DataStream.Seek(0, SeekOrigin.Begin);
                        await DataStream.CopyToAsync(WriteStream);
                        await WriteStream.FlushAsync();
                    }
                }
                else if (Args[0].GetType() == typeof(Byte[]))
                {
                    var dataBytes = Args[0] as Byte[];
                    using (var WriteStream = FtpClient.OpenWrite(FtpPath, System.Net.FtpClient.FtpDataType.Binary))
                    {
                        await WriteStream.WriteAsync(dataBytes, 0, dataBytes.Length);
                    }
                }
                else
                    throw new ArgumentException("Invalid data type passed to ftp provider. Only Stream and Byte[] is allowed.");
            }

            return true;
        }

        /// <summary>
        /// Path is relative to the configured base path, like FileName after it.
        /// </summary>
        private async Task<Byte[]> GetBytesFromFtpAsync(String FileName, String Path = "")
        {
            var FtpHost = Host;
            var FtpPort = Port;
            var FtpPath = System.IO.Path.Combine(this.Path, Path, FileName).Replace("\\", "/");
            var FtpUsername = Username;
            var FtpPassword = Password;

            using (var FtpClient = new System.Net.FtpClient.FtpClient())
            {
                FtpClient.Host = FtpHost;
                FtpClient.Port = Int32.Parse(FtpPort);
                FtpClient.Credentials = new NetworkCredential(FtpUsername, FtpPassword);
                FtpClient.Connect();

                // Checked first so that a missing file returns an empty array instead of reaching
                // OpenRead.
                if (!FtpClient.FileExists(FtpPath))
                    return new byte[0];

                using (var ReadStream = FtpClient.OpenRead(FtpPath, System.Net.FtpClient.FtpDataType.Binary))
                {
                    // The buffer is sized from the reported length and filled in a loop because
                    // ReadAsync may return fewer bytes than asked. For example, a 10-byte file
                    // read as 6 and then 4 bytes ends with Offset 10. If the stream ends early,
                    // the loop stops and the remaining bytes stay zero.
                    Byte[] Buffer = new Byte[ReadStream.Length];
                    int Offset = 0, Read;
                    while (Offset < Buffer.Length && (Read = await ReadStream.ReadAsync(Buffer, Offset, Buffer.Length - Offset)) > 0)
                        Offset += Read;
                    ReadStream.Close();

                    return Buffer;
                }
            }
        }
        private async Task<Stream> GetStreamFromFtpAsync(String FileName, String Path = "")
        {
            var FtpHost = Host;
            var FtpPort = Port;
            var FtpPath = System.IO.Path.Combine(this.Path, Path, FileName).Replace("\\", "/");
            var FtpUsername = Username;
            var FtpPassword = Password;

            // Created before connecting so that the missing-file branch can return it empty.
            MemoryStream ReturnStream = new MemoryStream();

            using (var FtpClient = new System.Net.FtpClient.FtpClient())
            {
                FtpClient.Host = FtpHost;
                FtpClient.Port = Int32.Parse(FtpPort);
                FtpClient.Credentials = new NetworkCredential(FtpUsername, FtpPassword);
                FtpClient.Connect();

                if (!FtpClient.FileExists(FtpPath))
                    return ReturnStream;

                using (var ReadStream = FtpClient.OpenRead(FtpPath, System.Net.FtpClient.FtpDataType.Binary))
                {
                    // The whole remote file is copied into memory and then rewound, so the
                    // returned stream stays readable after the using block closes the FTP
                    // connection.
                    await ReadStream.CopyToAsync(ReturnStream);
                    ReturnStream.Seek(0, SeekOrigin.Begin);
                    ReadStream.Close();

                    return ReturnStream;
                }
            }
        }

        #endregion
        #region Sftp

        /// <summary>
        /// Same path joining as the FTP delete; a throwing delete stops the loop. SSH.NET is called
        /// synchronously here, so DeleteAsync wraps this method in Task.Run.
        /// </summary>
        private bool DeleteFromSftp(params String[] FullPaths)
        {
            var SftpHost = Host;
            var SftpPort = Port;
            var SftpUsername = Username;
            var SftpPassword = Password;

            // The client takes host, port, username and password directly; Int32.Parse throws for
            // a missing or non-numeric port.
            using (var SftpClient = new Renci.SshNet.SftpClient(SftpHost, Int32.Parse(SftpPort), SftpUsername, SftpPassword))
            {
                SftpClient.Connect();

                foreach (var FullPath in FullPaths)
                {
                    SftpClient.Delete(System.IO.Path.Combine(this.Path, FullPath).Replace("\\", "/"));
                }

                SftpClient.Disconnect();
            }
            return true;
        }
        /// <summary>
        /// SFTP counterpart of SaveToFtpAsync, synchronous, run on the thread pool by SaveAsync;
        /// the same one-payload rule applies.
        /// </summary>
        private bool SaveToSftp(String FileName, String Path = "", params Object[] Args)
        {
            var SftpHost = Host;
            var SftpPort = Port;
            var SftpPath = System.IO.Path.Combine(this.Path, Path, FileName).Replace("\\", "/");
            var SftpUsername = Username;
            var SftpPassword = Password;

            using (var SftpClient = new Renci.SshNet.SftpClient(SftpHost, Int32.Parse(SftpPort), SftpUsername, SftpPassword))
            {
                SftpClient.Connect();

                // A missing target directory is made with mkdir -p over a second SSH connection
                // that uses the same host, port and credentials; -p also creates every missing
                // parent.
                if (!SftpClient.Exists(System.IO.Path.Combine(this.Path, Path).Replace("\\", "/")))
                {
                    using (var SshClient = new Renci.SshNet.SshClient(SftpHost, Int32.Parse(SftpPort), SftpUsername, SftpPassword))
                    {
                        SshClient.Connect();
                        var DirectoryPath = System.IO.Path.Combine(this.Path, Path).Replace("\\", "/");
                        // The path is wrapped in single quotes and each embedded ' becomes '\'' so
                        // that the shell sees one argument. For example, /data/a'b becomes
                        // '/data/a'\''b'.
                        SshClient.RunCommand($"mkdir -p '{DirectoryPath.Replace("'", "'\\''")}'");
                        SshClient.Disconnect();
                    }
                }

                if (Args.Length != 1)
                    throw new ArgumentException($"Invalid amount of arguments passed. Allowed: 1, Passed: {Args.Length}");

                // The stream is uploaded from its current position, and the true argument lets the
                // upload overwrite an existing remote file.
                if (Args[0].GetType().IsSubclassOf(typeof(System.IO.Stream)))
                {
                    var DataStream = Args[0] as System.IO.Stream;
                    SftpClient.UploadFile(DataStream, SftpPath, true);
                }
                else if (Args[0].GetType() == typeof(Byte[]))
                {
                    var dataBytes = Args[0] as Byte[];
                    // A byte array is wrapped in a MemoryStream so both payload types go through
                    // the same UploadFile call.
                    using (var DataStream = new MemoryStream(dataBytes))
                    {
                        SftpClient.UploadFile(DataStream, SftpPath, true);
                        DataStream.Dispose();
                    }
                }
                else
                    throw new ArgumentException("Invalid data type passed to Sftp provider. Only Stream and Byte[] is allowed.");
            }
            return true;
        }

        private async Task<Byte[]> GetBytesFromSftpAsync(String FileName, String Path = "")
        {
            // The lookup and download run inside Task.Run because the SFTP calls are synchronous.
            return await Task.Run<byte[]>(() =>
            {
                var SftpHost = Host;
                var SftpPort = Port;
                var SftpPath = System.IO.Path.Combine(this.Path, Path, FileName).Replace("\\", "/");
                var SftpUsername = Username;
                var SftpPassword = Password;
                MemoryStream BufferStream = new MemoryStream();

                using (var SftpClient = new Renci.SshNet.SftpClient(SftpHost, Int32.Parse(SftpPort), SftpUsername, SftpPassword))
                {
                    SftpClient.Connect();

                    // A missing file returns the still-empty buffer as a zero-length array.
                    if (!SftpClient.Exists(SftpPath))
                        return BufferStream.ToArray();

                    SftpClient.DownloadFile(SftpPath, BufferStream);
                    SftpClient.Disconnect();

                    return BufferStream.ToArray();
                }
            });
        }
        private async Task<Stream> GetStreamFromSftpAsync(String FileName, String Path = "")
        {
            return await Task.Run(() =>
            {
                var SftpHost = Host;
                var SftpPort = Port;
                var SftpPath = System.IO.Path.Combine(this.Path, Path, FileName).Replace("\\", "/");
                var SftpUsername = Username;
                var SftpPassword = Password;
                var ReturnStream = new MemoryStream();

                using (var SftpClient = new Renci.SshNet.SftpClient(SftpHost, Int32.Parse(SftpPort), SftpUsername, SftpPassword))
                {
                    SftpClient.Connect();

                    if (!SftpClient.Exists(SftpPath))
                        return ReturnStream;

                    // Downloaded into memory and rewound before return, so the caller reads from
                    // the start after the client is disposed.
                    SftpClient.DownloadFile(SftpPath, ReturnStream);
                    ReturnStream.Seek(0, SeekOrigin.Begin);
                    SftpClient.Disconnect();
                    return ReturnStream;
                }
            });
        }

        #endregion
        #region Local

        /// <summary>
        /// Each path is joined under the base path without slash conversion. File.Delete does not
        /// throw for a file that is already gone, so that case still counts as success.
        /// </summary>
        private bool DeleteFromLocal(params String[] FullPaths)
        {
            foreach (var FullPath in FullPaths)
            {
                System.IO.File.Delete(System.IO.Path.Combine(this.Path, FullPath));
            }
            return true;
        }
        private async Task<Boolean> SaveToLocalAsync(String FileName, String Path = "", params Object[] Args)
        {
            var LocalPath = System.IO.Path.Combine(this.Path, Path, FileName);

            // CreateDirectory builds every missing level of base path plus Path.
            if (!System.IO.Directory.Exists(System.IO.Path.Combine(this.Path, Path)))
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(this.Path, Path));

            // FileMode.Create replaces any existing file, and FileShare.None keeps other openers
            // out until the write finishes.
            using (var FileStream = new FileStream(LocalPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                if (Args.Length != 1)
                    throw new ArgumentException($"Invalid amount of arguments passed. Allowed: 1, Passed: {Args.Length}");

                // The stream is copied from its current position to its end; same type rules as
                // the FTP branch.
                if (Args[0].GetType().IsSubclassOf(typeof(System.IO.Stream)))
                {
                    var DataStream = Args[0] as System.IO.Stream;
                    await DataStream.CopyToAsync(FileStream);
                    await FileStream.FlushAsync();
                    FileStream.Close();
                }
                else if (Args[0].GetType() == typeof(Byte[]))
                {
                    var dataBytes = Args[0] as Byte[];
                    await FileStream.WriteAsync(dataBytes, 0, dataBytes.Length);
                    FileStream.Close();
                }
                else
                    throw new ArgumentException("Invalid data type passed to local provider. Only Stream and Byte[] is allowed.");
            }
            return true;
        }

        private async Task<Byte[]> GetBytesFromLocalAsync(String FileName, String Path = "")
        {
            var LocalPath = System.IO.Path.Combine(this.Path, Path, FileName);
            var FileInfo = new System.IO.FileInfo(LocalPath);

            // A missing file gives an empty array, matching the FTP and SFTP readers.
            if (!FileInfo.Exists)
                return new byte[0];

            using (var FileStream = new FileStream(LocalPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Sized from the file length at the moment the file is opened, and filled by one
                // ReadAsync call.
                Byte[] Buffer = new Byte[FileStream.Length];
                await FileStream.ReadAsync(Buffer, 0, Buffer.Length);
                FileStream.Close();

                return Buffer;
            }
        }
        private async Task<Stream> GetStreamFromLocalAsync(String FileName, String Path = "")
        {
            var LocalPath = System.IO.Path.Combine(this.Path, Path, FileName);

            MemoryStream ReturnStream = new MemoryStream();
            var FileInfo = new System.IO.FileInfo(LocalPath);

            if (!FileInfo.Exists)
                return ReturnStream;

            using (var FileStream = new FileStream(LocalPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The content is copied into memory so that the file handle is closed before the
                // stream is returned.
                await FileStream.CopyToAsync(ReturnStream);
                ReturnStream.Seek(0, SeekOrigin.Begin);
                FileStream.Close();
                return ReturnStream;
            }
        }

        #endregion
        #region Internals

        private ProviderEnum ExtractProvider()
        {
            var Provider = this.ExtractValueForKey("provider");

            // A missing or blank provider key throws rather than choosing any provider.
            if (String.IsNullOrWhiteSpace(Provider))
                throw new ArgumentException("No provider specified.");

            // Title-cases the value so that "sftp" or "SFTP" both become "Sftp" before it is
            // matched against the enum; ToTitleCase leaves all-capital words alone, so the value is
            // lowercased first. Enum.TryParse also accepts numeric text such as "1".
            Provider = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Provider.ToLower());

            // A name outside the enum, for example "ftps" after title-casing to "Ftps", fails
            // here, and the title-cased text is reported in the message.
            if (Enum.TryParse<ProviderEnum>(Provider, out ProviderEnum Result))
                return Result;

            throw new ArgumentException($"Invalid provider specified. Passed: {Provider}");
        }


        /// <summary>
        /// Matches the text before the first '=' to the key, case-insensitively. SingleOrDefault
        /// throws when the key is given twice, and a pair without '=' fails the two-part check;
        /// the value keeps any further '='.
        /// </summary>
        private String ExtractValueForKey(String Key)
        {
            // Pairs are separated by ';', so no value can contain a semicolon; empty segments,
            // such as one after a trailing ';', never match a key. For example, with
            // "provider=sftp;port=22;path=/data", Key "PORT" matches "port=22".
            var FilterList = ConnectionString.Split(';');

            // An absent key yields null, which the property getters pass straight on to their
            // callers.
            if (!FilterList.Any(x => x.Split('=')[0].ToLowerInvariant() == Key.ToLowerInvariant()))
                return null;

            var Filter = FilterList.SingleOrDefault(x => x.Split('=')[0].ToLowerInvariant() == Key.ToLowerInvariant());
            var KeyParts = Filter.Split(new[] { '=' }, 2);

            if (KeyParts.Length != 2)
                throw new ArgumentException($"Invalid {Key} formatting. Passed: {Filter}");

            // A pair written as "path=" returns an empty string, not null.
            return KeyParts[1];
        }

        #endregion

        #endregion
    }
}
