/*
 * Builds a file name from the given FileName or, when none is given, from the lower-cased full
 * name of T, then adds an extension that defaults to .ajson. Writes serialize the entity with
 * BaseClass and hand the text to Xml.Write. Reads take the text from Xml.Read and pass it to
 * BaseClass.Deserialize. The async methods follow the same steps with the async counterparts.
 */
using System;
using System.Threading.Tasks;

namespace com.galnotia.sw.core.system.io
{
    /// <summary>
    /// Stores one object of type T as a serialized file through Xml and reads it back, returning
    /// false or default(T) instead of throwing.
    /// </summary>
    public class Entity : BaseClass
    {
        #region Constructors

        public Entity()
        {
            try { }
            catch (Exception) { }
            finally { }
        }



        #endregion
        #region Methods

        /// <summary>
        /// FileName is tested with IsNullOrEmpty, so a whitespace-only name is used as given;
        /// FileExtension is given without its dot.
        /// </summary>
        public static bool Write<T>(T Entity, String FileName = "", String Path = "", String FileExtension = "")
        {
            try
            {
                // A null entity throws into the method's own catch and so returns false.
                if (Entity == null)
                    throw new System.Exception("No Entity was supplied");

                // With no FileName and T named My.App.Settings, the file is my.app.settings.ajson;
                // with FileExtension "cfg" it is my.app.settings.cfg.
                return String.IsNullOrEmpty(FileName) ? Xml.Write(typeof(T).FullName.ToLower() + (String.IsNullOrWhiteSpace(FileExtension) ? ".ajson" : "." + FileExtension), BaseClass.Serialize(Entity), Path, false) :
                    Xml.Write(FileName + (String.IsNullOrWhiteSpace(FileExtension) ? ".ajson" : "." + FileExtension), BaseClass.Serialize(Entity), Path, false);
            }
            catch (System.Exception)
            {
                return false;
            }
            finally { }
        }

        public static async Task<bool> WriteAsync<T>(T Entity, String FileName = "", String Path = "", String FileExtension = "")
        {
            try
            {
                if (Entity == null)
                    throw new System.Exception("No Entity was supplied");

                // Serialization is awaited first, and its text is then written under the same name
                // rules as Write.
                return String.IsNullOrEmpty(FileName) ? await Xml.WriteAsync(typeof(T).FullName.ToLower() + (String.IsNullOrWhiteSpace(FileExtension) ? ".ajson" : "." + FileExtension), await BaseClass.SerializeAsync(Entity), Path, false) :
                    await Xml.WriteAsync(FileName + (String.IsNullOrWhiteSpace(FileExtension) ? ".ajson" : "." + FileExtension), await BaseClass.SerializeAsync(Entity), Path, false);
            }
            catch (System.Exception)
            {
                return false;
            }
            finally { }
        }

        public static T Read<T>(String FileName = "", String Path = "", String FileExtension = "")
        {
            try
            {
                // Any exception while reading or deserializing gives default(T), so a null result
                // for a reference type can mean either a failure or a stored null.
                return String.IsNullOrEmpty(FileName) ? BaseClass.Deserialize<T>(Xml.Read(typeof(T).FullName.ToLower() + (String.IsNullOrWhiteSpace(FileExtension) ? ".ajson" : "." + FileExtension), Path)) :
                    BaseClass.Deserialize<T>(Xml.Read(FileName + (String.IsNullOrWhiteSpace(FileExtension) ? ".ajson" : "." + FileExtension), Path));
            }
            catch (System.Exception)
            {
                return default(T);
            }
            finally { }
        }

        public static async Task<T> ReadAsync<T>(String FileName = "", String Path = "", String FileExtension = "")
        {
            try
            {
                // Mirrors Read with the async helpers; the name is built the same way, and
                // failures also give default(T).
                return String.IsNullOrEmpty(FileName) ? await BaseClass.DeserializeAsync<T>(
                    await Xml.ReadAsync(typeof(T).FullName.ToLower() + (String.IsNullOrWhiteSpace(FileExtension) ? ".ajson" : "." + FileExtension), Path)) :
                    await BaseClass.DeserializeAsync<T>(await Xml.ReadAsync(FileName + (String.IsNullOrWhiteSpace(FileExtension) ? ".ajson" : "." + FileExtension), Path));
            }
            catch (System.Exception)
            {
                return default(T);
            }
            finally { }
        }

        #endregion
    }
}
