/*
 * Exercises static helpers of the core library through xUnit facts: JSON serialization, string
 * compression, the ping clock, value conversion, application paths, type lookup by namespace,
 * connection string parsing and a per-type cache. Each fact pairs a normal round trip with the
 * fallbacks the helpers give on blank, malformed or out-of-range input. Most of those fallbacks
 * are expected to be null, empty or zero rather than thrown exceptions; only the connection string
 * parser is expected to throw. The facts keep no state of their own, and only the cache fact
 * touches state held by the library.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using com.galnotia.sw.core;
using com.galnotia.sw.core.system;
using com.galnotia.sw.core.system.data;
using com.galnotia.sw.core.system.io;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Serialized throughout these tests; FileTests also uses its full type name to predict file
    /// names on disk, so renaming it or moving its namespace changes those expected names.
    /// </summary>
    public class Sample
    {
        public string Name { get; set; }
        public int Count { get; set; }
    }

    public class CoreTests
    {
        [Fact]
        public async Task Json_RoundTripsThroughEveryDeserializeForm()
        {
            // One string feeds every deserialize form below, so each form must accept exactly what
            // Serialize emits.
            var Json = BaseClass.Serialize(new Sample { Name = "a", Count = 2 });

            Assert.Equal(2, BaseClass.Deserialize<Sample>(Json).Count);
            // Without a target type the result is a JObject, read here by property name.
            Assert.Equal("a", ((JObject)BaseClass.Deserialize(Json))["Name"].ToString());
            Assert.Equal("a", ((Sample)BaseClass.Deserialize(Json, typeof(Sample))).Name);
            // The type can also be given as its full name string, which the library must resolve
            // back to Sample.
            Assert.Equal("a", ((Sample)BaseClass.Deserialize(Json, typeof(Sample).FullName)).Name);
            // The async serializer must produce the very same text as the sync one, not merely
            // equivalent JSON.
            Assert.Equal(Json, await BaseClass.SerializeAsync(new Sample { Name = "a", Count = 2 }));
            Assert.Equal(2, (await BaseClass.DeserializeAsync<Sample>(Json)).Count);
            Assert.Equal("a", ((Sample)await BaseClass.DeserializeAsync(Json, typeof(Sample).FullName)).Name);
        }

        [Fact]
        public void Json_BadInputGivesFallbacks()
        {
            // A null object serializes to an empty string, while blank, whitespace or malformed
            // JSON and a whitespace type name all give null instead of an exception.
            Assert.Equal(string.Empty, BaseClass.Serialize<Sample>(null));
            Assert.Null(BaseClass.Deserialize<Sample>(""));
            Assert.Null(BaseClass.Deserialize<Sample>("{not json"));
            Assert.Null(BaseClass.Deserialize(" "));
            Assert.Null(BaseClass.Deserialize("{}", " "));
        }

        [Fact]
        public async Task Compression_RoundTripsWithUtf8ByteCountHeader()
        {
            // Non-ASCII letters make the byte count differ from the character count: the string
            // has 11 characters but 13 UTF-8 bytes, because é and ö take two bytes each, so the
            // first four bytes of the output must read 13.
            var Data = BaseClass.Compress("héllo wörld");

            Assert.Equal(Encoding.UTF8.GetByteCount("héllo wörld"), BitConverter.ToInt32(Data, 0));
            Assert.Equal("héllo wörld", BaseClass.Decompress(Data));
            Assert.Equal("héllo wörld", await BaseClass.DecompressAsync(await BaseClass.CompressAsync("héllo wörld")));
        }

        [Fact]
        public void Compression_BadInputGivesFallbacks()
        {
            // A whitespace-only string compresses to null, and a two-byte array, too short for the
            // four-byte length header, decompresses to an empty string just as null does.
            Assert.Null(BaseClass.Compress(" "));
            Assert.Equal(string.Empty, BaseClass.Decompress(new byte[2]));
            Assert.Equal(string.Empty, BaseClass.Decompress(null));
        }

        [Fact]
        public async Task Ping_GivesCurrentUtcTicks()
        {
            // Taking one bound before the call and the other after it lets the check pass without
            // knowing exactly when the ticks are read.
            var Before = DateTime.UtcNow.Ticks;
            var Ticks = await BaseClass.PingAsync();

            Assert.InRange(Ticks, Before, DateTime.UtcNow.Ticks);
        }

        [Fact]
        public async Task Convert_GivesValues()
        {
            Assert.Equal("12", com.galnotia.sw.core.system.Convert.ToString(12));
            Assert.Equal(42, com.galnotia.sw.core.system.Convert.ToInt32("42"));
            // 2.5 must give 2, so rounding halves upward, which would give 3, is ruled out here.
            Assert.Equal(2, com.galnotia.sw.core.system.Convert.ToInt32(2.5));
            Assert.Equal(3000000000L, com.galnotia.sw.core.system.Convert.ToInt64(3000000000L));
            Assert.Equal(3.0, com.galnotia.sw.core.system.Convert.ToDouble(3));
            Assert.Equal(7m, com.galnotia.sw.core.system.Convert.ToDecimal(7));
            Assert.Equal((byte)200, com.galnotia.sw.core.system.Convert.ToByte(200));
            Assert.Equal('A', com.galnotia.sw.core.system.Convert.ToChar(65));
            Assert.Equal(42, await com.galnotia.sw.core.system.Convert.ToInt32Async("42"));
            Assert.Equal('A', await com.galnotia.sw.core.system.Convert.ToCharAsync(65));
        }

        [Fact]
        public void Convert_FailuresGiveFallbacks()
        {
            // Failures give the type's zero: 3000000000 is above int.MaxValue 2147483647, 300 is
            // above a byte's 255, and a two-character string can't become one char.
            Assert.Equal(0, com.galnotia.sw.core.system.Convert.ToInt32("abc"));
            Assert.Equal(0, com.galnotia.sw.core.system.Convert.ToInt32(3000000000L));
            Assert.Equal(0L, com.galnotia.sw.core.system.Convert.ToInt64("abc"));
            Assert.Equal(0.0, com.galnotia.sw.core.system.Convert.ToDouble("abc"));
            Assert.Equal(0m, com.galnotia.sw.core.system.Convert.ToDecimal("abc"));
            Assert.Equal((byte)0, com.galnotia.sw.core.system.Convert.ToByte(300));
            Assert.Equal((char)0, com.galnotia.sw.core.system.Convert.ToChar("ab"));
        }

        [Fact]
        public async Task AppPath_CombinesUnderCurrentDirectory()
        {
            var Current = System.Environment.CurrentDirectory;

            // AppPath joins its parts under the current directory; a null array gives the
            // directory itself, while a null element among the parts gives an empty string.
            Assert.Equal(Current, com.galnotia.sw.core.system.Environment.AppPath());
            Assert.Equal(System.IO.Path.Combine(Current, "a", "b"), com.galnotia.sw.core.system.Environment.AppPath("a", "b"));
            Assert.Equal(System.IO.Path.Combine(Current, "a"), await com.galnotia.sw.core.system.Environment.AppPathAsync("a"));
            Assert.Equal(Current, com.galnotia.sw.core.system.Environment.AppPath((string[])null));
            Assert.Equal(string.Empty, com.galnotia.sw.core.system.Environment.AppPath("a", null));
        }

        [Fact]
        public async Task GetTypesByNamespaces_FindsPublicClassesOfNamedAssembly()
        {
            // The namespace is asked for in different letter case and is still found, so the
            // lookup ignores case.
            var Types = await Handler.GetTypesByNamespacesAsync(new List<string> { "COM.galnotia.sw.core" });

            Assert.Contains(typeof(DataProvider), Types);
            Assert.Contains(typeof(BaseClass), Types);
            // ContentType, though part of the same library, must be left out of the result.
            Assert.DoesNotContain(typeof(ContentType), Types);
            // An unknown name gives an empty result, but an empty or null list gives null, so
            // callers have to check for both.
            Assert.Empty(Handler.GetTypesByNamespaces(new List<string> { "no.such.assembly" }));
            Assert.Null(Handler.GetTypesByNamespaces(new List<string>()));
            Assert.Null(Handler.GetTypesByNamespaces(null));
        }

        [Fact]
        public void ConnectionStringParser_GetsValueOrThrows()
        {
            // Keys match whole: DatabaseName is not taken for Database, and the value keeps
            // everything after its first '=', so 'b=c' comes back intact.
            Assert.Equal("b", ConnectionStringParser.GetValue("Server=a;Database=b", "Database"));
            Assert.Equal("b=c", ConnectionStringParser.GetValue("DatabaseName=a;Database=b=c", "Database"));
            // A key with no '=' and value, an absent key and a blank string all throw
            // ArgumentException rather than returning an empty value.
            Assert.Throws<ArgumentException>(() => ConnectionStringParser.GetValue("DatabaseName=a;Database", "Database"));
            Assert.Throws<ArgumentException>(() => ConnectionStringParser.GetValue("Server=a", "Database"));
            Assert.Throws<ArgumentException>(() => ConnectionStringParser.GetValue(" ", "Server"));
        }

        /// <summary>
        /// Cache.Keys is reached statically, so entries outlive this test; types private to this
        /// class keep its entries apart from any others.
        /// </summary>
        private class FirstCached { public string Value; }
        private class SecondCached { public string Value; }

        [Fact]
        public void Cache_KeepsOneEntryPerType()
        {
            // Entries are keyed by type, so two different types hold separate values side by side.
            Cache.Keys.Add(new FirstCached { Value = "one" });
            Cache.Keys.Add(new SecondCached { Value = "two" });
            Assert.Equal("one", Cache.Keys.Get<FirstCached>().Value);
            Assert.Equal("two", Cache.Keys.Get<SecondCached>().Value);

            // A second object of the same type replaces the first rather than being added beside
            // it or throwing.
            Cache.Keys.Add(new FirstCached { Value = "three" });
            Assert.Equal("three", Cache.Keys.Get<FirstCached>().Value);
            Assert.True(Cache.Keys.PhysicalMemoryLimit() > 0);
        }
    }
}
