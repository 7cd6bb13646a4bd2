/*
 * Checks the library's Directory, Xml and Entity file helpers against a fresh folder under the
 * temp path, including their fallbacks and the messages they append to an error log in the current
 * folder. xUnit builds a new instance per test, so each test gets its own folder from the
 * constructor and loses it, together with the error log, in Dispose. NewErrors notes the log's
 * length before a call and returns only the text added after it, so earlier entries don't disturb
 * the assertions.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using com.galnotia.sw.core.system.io;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// One class, so that its tests, which share the error log in the current folder, run one at
    /// a time.
    /// </summary>
    public class FileTests : IDisposable
    {
        private readonly string Folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "backend-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The log sits under the current directory, not under Folder, so it is named and deleted
        /// on its own.
        /// </summary>
        private readonly string ErrorLog = com.galnotia.sw.core.system.Environment.AppPath("com.galnotia.sw.atomicerror.log");

        public FileTests() => System.IO.Directory.CreateDirectory(Folder);

        public void Dispose()
        {
            System.IO.Directory.Delete(Folder, true);
            // File.Delete does nothing when the log was never written, so Dispose doesn't throw
            // for tests that logged nothing.
            System.IO.File.Delete(ErrorLog);
        }

        private string NewErrors(Action Call)
        {
            // Recording the length first lets the Substring below skip whatever was already in the
            // log.
            var Before = System.IO.File.Exists(ErrorLog) ? System.IO.File.ReadAllText(ErrorLog).Length : 0;
            Call();
            return System.IO.File.Exists(ErrorLog) ? System.IO.File.ReadAllText(ErrorLog).Substring(Before) : string.Empty;
        }

        [Fact]
        public async Task Directory_CreatesAndDeletesNestedFolder()
        {
            var Parent = System.IO.Path.Combine(Folder, "a", "b");

            // Neither a nor b exists yet, so Create must make the missing parents too; deleting a
            // then removes the whole non-empty tree.
            Assert.True(com.galnotia.sw.core.system.io.Directory.Create("c", Parent));
            Assert.True(System.IO.Directory.Exists(System.IO.Path.Combine(Parent, "c")));
            Assert.True(com.galnotia.sw.core.system.io.Directory.Delete("a", Folder));
            Assert.False(System.IO.Directory.Exists(System.IO.Path.Combine(Folder, "a")));

            Assert.True(await com.galnotia.sw.core.system.io.Directory.CreateAsync("d", Folder));
            Assert.True(await com.galnotia.sw.core.system.io.Directory.DeleteAsync("d", Folder));
            Assert.False(System.IO.Directory.Exists(System.IO.Path.Combine(Folder, "d")));

            // A name that holds a path separator still makes a valid lock name.
            Assert.True(com.galnotia.sw.core.system.io.Directory.Create("e/f", Folder));
            Assert.True(System.IO.Directory.Exists(System.IO.Path.Combine(Folder, "e", "f")));
            Assert.True(com.galnotia.sw.core.system.io.Directory.Delete("e/f", Folder));
            Assert.False(System.IO.Directory.Exists(System.IO.Path.Combine(Folder, "e", "f")));
        }

        [Fact]
        public void Directory_EmptyNameGivesFalseAndLogs()
        {
            // Both start as true so the asserts prove the calls themselves returned false.
            bool Created = true, Deleted = true;

            // An empty name both logs and returns false; the logged text names the method or the
            // missing argument.
            Assert.Contains("METHOD         : Create(", NewErrors(() => Created = com.galnotia.sw.core.system.io.Directory.Create("")));
            Assert.Contains("No DirectoryName received", NewErrors(() => Deleted = com.galnotia.sw.core.system.io.Directory.Delete("")));
            Assert.False(Created);
            Assert.False(Deleted);
        }

        [Fact]
        public async Task Xml_WritesAppendsReplacesAndReads()
        {
            // WriteLine adds a line break after 'one', and the plain Write appends without one,
            // giving 'one', a newline, then 'two'.
            Assert.True(Xml.Write("notes.txt", "one", Folder, WriteLine: true));
            Assert.True(Xml.Write("notes.txt", "two", Folder));
            Assert.Equal("one" + System.Environment.NewLine + "two", Xml.Read("notes.txt", Folder));

            // Passing false as the fourth argument replaces the file's content instead of
            // appending to it.
            Assert.True(Xml.Write("notes.txt", "three", Folder, false));
            Assert.Equal("three", Xml.Read("notes.txt", Folder));

            var Expected = "three";
            // Each pass appends 'four' and reads it back at once, so after five passes the text is
            // 'three' followed by five 'four's; a read that lagged behind its write would fail
            // here.
            for (int i = 0; i < 5; i++)
            {
                Assert.True(await Xml.WriteAsync("notes.txt", "four", Folder));
                Assert.Equal(Expected += "four", await Xml.ReadAsync("notes.txt", Folder));
            }

            // The subfolder is made beforehand, so this covers a name holding a path, not folder
            // creation.
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Folder, "sub"));
            Assert.True(Xml.Write("sub/notes.txt", "five", Folder));
            Assert.Equal("five", Xml.Read("sub/notes.txt", Folder));
        }

        [Fact]
        public void Xml_BadInputGivesFallbacks()
        {
            bool Written = true;

            Assert.Contains("No file name or content was supplied", NewErrors(() => Written = Xml.Write("", "content", Folder)));
            Assert.False(Written);
            // Empty content is refused with false, and the calls on a missing file give an empty
            // string or false rather than throwing.
            Assert.False(Xml.Write("empty.txt", "", Folder));
            Assert.Equal(string.Empty, Xml.Read("missing.txt", Folder));
            Assert.False(Xml.Delete(System.IO.Path.Combine(Folder, "missing.txt")));
            Assert.False(Xml.Copy(System.IO.Path.Combine(Folder, "missing.txt"), System.IO.Path.Combine(Folder, "copy.txt")));
            Assert.False(Xml.Rotate(System.IO.Path.Combine(Folder, "missing.txt"), 2));
        }

        [Fact]
        public async Task Xml_CopiesMovesDeletesAndRotates()
        {
            string Source = System.IO.Path.Combine(Folder, "source.txt"), Copy = System.IO.Path.Combine(Folder, "copy.txt"), Moved = System.IO.Path.Combine(Folder, "moved.txt");
            // Copy, Move, Delete and Rotate take full paths, whereas Write and Read take a name
            // and a folder.
            Xml.Write("source.txt", "data", Folder);

            Assert.True(Xml.Copy(Source, Copy));
            Assert.True(await Xml.MoveAsync(Copy, Moved));
            Assert.False(System.IO.File.Exists(Copy));
            Assert.Equal("data", Xml.Read("moved.txt", Folder));
            Assert.True(await Xml.DeleteAsync(Moved));
            Assert.False(System.IO.File.Exists(Moved));

            // Rotate keeping 2 moves the file to .1 and .1 to .2: after v1, .1 holds v1; after v2,
            // .1 is v2 and .2 is v1; after v3, .1 is v3, .2 is v2 and v1 is dropped, so no .3
            // exists and the source is gone.
            foreach (var Version in new[] { "v1", "v2", "v3" })
            {
                Xml.Write("source.txt", Version, Folder);
                Assert.True(await Xml.RotateAsync(Source, 2));
            }
            Assert.False(System.IO.File.Exists(Source));
            Assert.Equal("v3", Xml.Read("source.txt.1", Folder));
            Assert.Equal("v2", Xml.Read("source.txt.2", Folder));
            Assert.False(System.IO.File.Exists(Source + ".3"));
        }

        [Fact]
        public async Task Xml_ConfigWritesReplaceAndRead()
        {
            // Config files sit in the current directory under the lower-cased full type name plus
            // '.acfg', here backend.tests.sample.acfg, which is why the finally block deletes it
            // by that name.
            var FileName = com.galnotia.sw.core.system.Environment.AppPath(typeof(Sample).FullName.ToLower() + ".acfg");
            try
            {
                // The second write replaces the first rather than merging, so only 'second' is
                // read back.
                Assert.True(Xml.ConfigWrite(new Sample { Name = "first" }));
                Assert.True(Xml.ConfigWrite(new Sample { Name = "second" }));
                Assert.Equal("second", Xml.ConfigRead<Sample>().Name);

                for (int i = 0; i < 5; i++)
                {
                    Assert.True(await Xml.ConfigWriteAsync(new Sample { Count = i }));
                    Assert.Equal(i, (await Xml.ConfigReadAsync<Sample>()).Count);
                }
            }
            finally
            {
                System.IO.File.Delete(FileName);
            }
        }

        [Fact]
        public async Task Entity_WriteReplacesAndReads()
        {
            // An empty entity name falls back to the lower-cased full type name with '.ajson', as
            // the file check below shows.
            Assert.True(Entity.Write(new Sample { Name = "first" }, "", Folder));
            Assert.True(Entity.Write(new Sample { Name = "second" }, "", Folder));
            Assert.Equal("second", Entity.Read<Sample>("", Folder).Name);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Folder, "backend.tests.sample.ajson")));

            for (int i = 0; i < 5; i++)
            {
                // The last argument replaces the default extension, and the same one must be given
                // to read the file back.
                Assert.True(await Entity.WriteAsync(new Sample { Count = i }, "named", Folder, "json"));
                Assert.Equal(i, (await Entity.ReadAsync<Sample>("named", Folder, "json")).Count);
            }
            // A missing entity reads as null.
            Assert.Null(Entity.Read<Sample>("missing", Folder));
        }
    }
}
