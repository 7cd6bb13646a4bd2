/*
 * Base type for the system classes, supplying a disposal pattern plus static helpers for JSON
 * serialization with Newtonsoft.Json, type lookup by name, and GZip compression of strings.
 * Helpers report failure by returning an empty string, null or default rather than throwing.
 * Compress and Decompress share one format, a four-byte length prefix followed by the GZip stream,
 * so Decompress expects bytes produced by Compress. Every async method runs its synchronous
 * counterpart on the thread pool.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace com.galnotia.sw.core
{
    public class BaseClass : IDisposable
    {
        #region Constructors

        public BaseClass()
        {
            try
            {
                //Executed when an instance is created
            }
            catch (Exception)
            {
            }
            finally
            {
                //Always gets executed
            }
        }

        #endregion Constructors

        #region Destructors

        /// <summary>
        /// The finalizer passes true, so the same cleanup path runs whether disposal is explicit or
        /// comes from garbage collection.
        /// </summary>
        ~BaseClass()
        {
            //Cleanup on object destruction
            Dispose(true);
        }

        #endregion Destructors

        #region Methods

        public async static Task<long> PingAsync()
        {
            return await Task.Run(() =>
            {
                // Returns the current UTC time as ticks, counted in 100-nanosecond intervals since
                // year 1.
                return DateTime.UtcNow.Ticks;
            });
        }

        /// <summary>
        /// Set once by Dispose(bool), so later calls skip the cleanup block.
        /// </summary>
        private bool _Disposed = false;

        protected virtual void Dispose(bool Disposing)
        {
            //Free working resources
            if (!_Disposed)
            {
                // Resources owned by a subclass belong in an override of this method; the flag
                // means repeated Dispose calls run the cleanup block only once.
                if (Disposing)
                {
                    //Cleanup Working Resources
                }

                //Flag Cleanup Completed
                _Disposed = true;
            }
            //Suppresses finalization
            GC.SuppressFinalize(this);
        }

        public void Dispose()
        {
            //Forces Complete Cleanup
            Dispose(true);
        }

        //SERIALIZATION/DESERIALIZATION
        public static string Serialize<T>(T Entity)
        {
            try
            {
                if (Entity == null) throw new Exception("No object was supplied");

                // Output is indented JSON; a null entity or any serializer error gives an empty
                // string.
                return Newtonsoft.Json.JsonConvert.SerializeObject(Entity, Newtonsoft.Json.Formatting.Indented);
            }
            catch (Exception)
            {
                return string.Empty;
            }
            finally
            {
            }
        }

        public async static Task<string> SerializeAsync<T>(T Entity)
        {
            return await Task.Run(() =>
            {
                return Serialize(Entity);
            });
        }

        public static string Serialize(object Entity)
        {
            try
            {
                if (Entity == null) throw new Exception("No object was supplied");

                // Same behaviour as the generic overload: a null entity or serializer error
                // returns an empty string.
                return Newtonsoft.Json.JsonConvert.SerializeObject(Entity, Newtonsoft.Json.Formatting.Indented);
            }
            catch (Exception)
            {
                return string.Empty;
            }
            finally
            {
            }
        }

        public async static Task<string> SerializeAsync(object Entity)
        {
            return await Task.Run(() =>
            {
                return Serialize(Entity);
            });
        }

        public static T Deserialize<T>(string Json)
        {
            try
            {
                // Only null or empty input is rejected here, while the other overloads also reject
                // whitespace. Malformed JSON returns default(T), which is null for reference types
                // and zero-like for value types.
                if (string.IsNullOrEmpty(Json)) throw new Exception("No JSON string was supplied");

                return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(Json);
            }
            catch (Exception)
            {
                return default;
            }
            finally
            {
            }
        }

        public async static Task<T> DeserializeAsync<T>(string Json)
        {
            return await Task.Run(() =>
            {
                return Deserialize<T>(Json);
            });
        }

        public static object Deserialize(string Json)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(Json)) throw new Exception("Wrong parameter supplied");

                // Without a target type, Newtonsoft returns its own token objects, such as a
                // JObject for a JSON object, rather than an instance of a specific class.
                return Newtonsoft.Json.JsonConvert.DeserializeObject(Json);
            }
            catch (Exception)
            {
                return null;
            }
            finally { }
        }

        public async static Task<object> DeserializeAsync(string Json)
        {
            return await Task.Run(() =>
            {
                return Deserialize(Json);
            });
        }

        public static object Deserialize(string Json, Type Type)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(Json)) throw new Exception("Wrong parameter supplied");

                // Malformed JSON, or values that do not fit Type, return null.
                return Newtonsoft.Json.JsonConvert.DeserializeObject(Json, Type);
            }
            catch (Exception)
            {
                return null;
            }
            finally { }
        }

        public async static Task<object> DeserializeAsync(string Json, Type Type)
        {
            return await Task.Run(() =>
            {
                return Deserialize(Json, Type);
            });
        }

        public static object Deserialize(string Json, string TypeAsString)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(Json) || string.IsNullOrWhiteSpace(TypeAsString)) throw new Exception("Wrong parameter supplied");

                // The type name is resolved by GetType below before deserializing.
                return Newtonsoft.Json.JsonConvert.DeserializeObject(Json, GetType(TypeAsString));
            }
            catch (Exception)
            {
                return null;
            }
            finally { }
        }

        public async static Task<object> DeserializeAsync(string Json, string TypeAsString)
        {
            return await Task.Run(() =>
            {
                return Deserialize(Json, TypeAsString);
            });
        }

        private static Type GetType(string TypeAsString)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(TypeAsString)) throw new Exception("Wrong parameter supplied");

                // Type.GetType finds assembly-qualified names, or plain full names in the calling
                // assembly and the core library.
                Type Type = Type.GetType(TypeAsString);
                if (Type is not null) return Type;

                // Otherwise every loaded assembly is searched by full name, for example
                // "My.Namespace.Order", with nested types written using '+'. The first match wins,
                // and null means no loaded assembly defines the name.
                foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type = assembly.GetType(TypeAsString);
                    if (Type is not null) return Type;
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
            finally { }
        }

        private async static Task<Type> GetTypeAsync(string TypeAsString)
        {
            return await Task.Run(() =>
            {
                return GetType(TypeAsString);
            });
        }

        //COMPRESSION/DECOMPRESSION
        public static byte[] Compress(string Data)
        {
            try
            {
                // Empty or whitespace-only strings are rejected and return null.
                if (string.IsNullOrWhiteSpace(Data)) throw new Exception("No Data string received");

                //Compress a string through GZip
                byte[] RawData = Encoding.UTF8.GetBytes(Data);
                using (MemoryStream CompressedData = new MemoryStream())
                {
                    byte[] Compressed, CompressedDataWithLength;
                    // leaveOpen true keeps the MemoryStream usable after the GZipStream is
                    // disposed. Disposal must come first because it writes the remaining
                    // compressed data and the footer.
                    using (GZipStream GzipStream = new GZipStream(CompressedData, CompressionMode.Compress, true))
                    {
                        GzipStream.Write(RawData, 0, RawData.Length);
                    }

                    // Rewinds so the whole compressed output is read back.
                    CompressedData.Position = 0;
                    Compressed = new byte[CompressedData.Length];
                    CompressedData.Read(Compressed, 0, Compressed.Length);

                    // Layout is four bytes holding the uncompressed UTF-8 length, then the GZip
                    // bytes. For "hello", 5 raw bytes give the prefix 05 00 00 00 on a
                    // little-endian machine, because BitConverter uses the machine's byte order.
                    CompressedDataWithLength = new byte[Compressed.Length + 4];
                    Buffer.BlockCopy(Compressed, 0, CompressedDataWithLength, 4, Compressed.Length);
                    Buffer.BlockCopy(BitConverter.GetBytes(RawData.Length), 0, CompressedDataWithLength, 0, 4);

                    return CompressedDataWithLength;
                }
            }
            catch (Exception)
            {
                return null;
            }
            finally { }
        }

        public async static Task<byte[]> CompressAsync(string Data)
        {
            return await Task.Run(() =>
            {
                return Compress(Data);
            });
        }

        public static string Decompress(byte[] Data)
        {
            try
            {
                //Decompress a string through GZip
                using (MemoryStream DecompressedData = new MemoryStream())
                {
                    // The prefix gives the exact output size, so the buffer can be allocated up
                    // front. Null input, or input shorter than four bytes, throws and returns an
                    // empty string.
                    int Length = BitConverter.ToInt32(Data, 0);
                    // Everything after the four-byte prefix is the GZip stream.
                    DecompressedData.Write(Data, 4, Data.Length - 4);

                    byte[] DecompressedBytes = new byte[Length];
                    DecompressedData.Position = 0;
                    using (GZipStream GzipStream = new GZipStream(DecompressedData, CompressionMode.Decompress))
                    {
                        int Offset = 0, Read;
                        // Read may return fewer bytes than requested, so the loop repeats until
                        // the buffer is full or the stream ends. If it ends early, the remaining
                        // bytes stay zero and decode as null characters.
                        while (Offset < DecompressedBytes.Length && (Read = GzipStream.Read(DecompressedBytes, Offset, DecompressedBytes.Length - Offset)) > 0)
                            Offset += Read;
                    }

                    return Encoding.UTF8.GetString(DecompressedBytes, 0, DecompressedBytes.Length);
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
            finally { }
        }

        public async static Task<string> DecompressAsync(byte[] Data)
        {
            return await Task.Run(() =>
            {
                return Decompress(Data);
            });
        }
        #endregion Methods
    }
}
