/*
 * Builds paths under the process's current working directory, which can differ from the
 * executable's folder and can change at run time. Failures while building a path come back as an
 * empty string rather than an exception.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace com.galnotia.sw.core.system
{
    public class Environment : BaseClass
    {
        #region Variables

        public static Guid GuidEmpty = Guid.Parse("{ABBE0099-9999-9999-9990-999999999999}");

        #endregion Variables

        #region Constructors

        public Environment()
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

        #region Methods

        public static string AppPath()
        {
            // Passing one empty segment makes both Path.Combine calls return the current directory
            // unchanged.
            return AppPath("");
        }

        public static string AppPath(params string[] DirectoryNames)
        {
            try
            {
                if (DirectoryNames == null) return System.Environment.CurrentDirectory;
                if (DirectoryNames.Length == 0) return System.Environment.CurrentDirectory;

                // Segments are joined in order, so AppPath("data", "logs") gives the current
                // directory plus data/logs. A rooted segment discards everything before it, and a
                // null segment throws and yields an empty string.
                return Path.Combine(System.Environment.CurrentDirectory, Path.Combine(DirectoryNames));
            }
            catch (Exception)
            {
                return string.Empty;
            }
            finally
            {
            }
        }

        public async static Task<string> AppPathAsync()
        {
            return await Task.Run(() =>
            {
                return AppPath();
            });
        }

        public async static Task<string> AppPathAsync(params string[] DirectoryNames)
        {
            return await Task.Run(() =>
            {
                return AppPath(DirectoryNames);
            });
        }

        #endregion Methods
    }
}
