/*
 * Creates or deletes one directory on disk while holding a named system mutex built from the
 * directory name, so calls for the same name, including calls from other processes, run one at a
 * time. Each sync method turns any exception into a false result after appending a report to an
 * error log file. When a mutex was obtained, it is released and disposed in the finally block. The
 * async versions only run the sync methods on the thread pool.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace com.galnotia.sw.core.system.io
{
    public class Directory : BaseClass
    {
        #region Constants
        /// <summary>
        /// Suffix of every mutex name; for example, "Data/Cache" maps to
        /// Global\data_cache.directory.mutex.
        /// </summary>
        private const String EXT_MUTEX = ".directory.mutex";
        #endregion

        #region Constructors

        public Directory()
        {
            try { }
            catch (Exception) { }
            finally { }
        }




        #endregion
        #region Methods

        /// <summary>
        /// Path separators, which a mutex name cannot hold, become '_'. The Global\ prefix spans
        /// all sessions on Windows.
        /// </summary>
        private static String MutexName(String DirectoryName) => "Global\\" + DirectoryName.ToLower().Replace('/', '_').Replace('\\', '_') + EXT_MUTEX;

        /// <summary>
        /// Returns whether the directory exists once the call ends; an already existing directory
        /// is not an error. Any exception, including the empty-name check below, gives false.
        /// </summary>
        public static bool Create(String DirectoryName, String UnderlyingPath = "")
        {
            Mutex Mutex = null;
            try
            {
                if (String.IsNullOrEmpty(DirectoryName))
                    throw new System.Exception("No DirectoryName received");

                // The mutex name uses only the lower-cased DirectoryName, so the same name under
                // different UnderlyingPath values shares one lock.
                try { Mutex = Mutex.OpenExisting(MutexName(DirectoryName)); }
                catch (Exception) { Mutex = new Mutex(false, MutexName(DirectoryName)); }

                // WaitOne without a timeout blocks until this thread owns the mutex, so the call
                // waits for any Create or Delete on the same name that holds it.
                if (Mutex.WaitOne())
                {
                    // Without UnderlyingPath the name is used as given, so a relative name
                    // resolves against the process's current directory.
                    var Directory = System.IO.Directory.CreateDirectory((String.IsNullOrWhiteSpace(UnderlyingPath) ?
                        DirectoryName : Path.Combine(UnderlyingPath, DirectoryName)));
                    return Directory.Exists;
                }
                else
                    return true;
            }
            catch (System.Exception ex)
            {
                // The report is appended to the file that Environment.AppPath gives for this log
                // name. If writing the log throws, that exception leaves the method instead of the
                // false result.
                using (StreamWriter sw = new StreamWriter(Environment.AppPath("com.galnotia.sw.atomicerror.log"), true))
                {
                    sw.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    sw.WriteLine("LOCATION       : com.galnotia.sw.core.io");
                    sw.WriteLine("CLASS          : Directory()");
                    sw.WriteLine("METHOD         : Create(String DirectoryName, String UnderlyingPath = \"\")");
                    sw.WriteLine("TIMESTAMP UTC  : " + DateTime.UtcNow.ToString());
                    sw.WriteLine("ERROR MSG      : " + ex.Message);
                    sw.WriteLine("ERROR STACK    :");
                    sw.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    sw.WriteLine("");
                    sw.WriteLine(ex.ToString());
                    sw.WriteLine("");
                    sw.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    sw.WriteLine("END OF ERROR");
                    sw.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    sw.WriteLine("");
                    sw.WriteLine("");
                    sw.WriteLine("");
                    sw.Flush();
                    sw.Close();
                }
                return false;
            }
            finally
            {
                if (Mutex != null)
                {
                    Mutex.ReleaseMutex();
                    Mutex.Dispose();
                }
                Mutex = null;
            }
        }

        public static async Task<bool> CreateAsync(String DirectoryName, String UnderlyingPath = "")
        {
            return await Task.Run(() =>
            {
                return Create(DirectoryName, UnderlyingPath);
            });
        }

        /// <summary>
        /// Returns true when the directory is absent afterward, so deleting one that never existed
        /// also returns true; any exception gives false.
        /// </summary>
        public static bool Delete(String DirectoryName, String UnderlyingPath = "", bool Recursive = true)
        {
            Mutex Mutex = null;
            try
            {
                if (String.IsNullOrEmpty(DirectoryName))
                    throw new System.Exception("No DirectoryName received");

                try { Mutex = Mutex.OpenExisting(MutexName(DirectoryName)); }
                catch (Exception) { Mutex = new Mutex(false, MutexName(DirectoryName)); }

                if (Mutex.WaitOne())
                {
                    var Directory = new DirectoryInfo((String.IsNullOrWhiteSpace(UnderlyingPath) ?
                        DirectoryName : Path.Combine(UnderlyingPath, DirectoryName)));

                    // With Recursive false, a non-empty directory makes Delete throw IOException,
                    // which the catch below logs before returning false.
                    if (Directory.Exists)
                        Directory.Delete(Recursive);

                    // Refreshed so that true means the folder is gone afterward.
                    Directory.Refresh();
                    return !Directory.Exists;
                }
                else
                    return true;
            }
            catch (System.Exception ex)
            {
                using (StreamWriter sw = new StreamWriter(Environment.AppPath("com.galnotia.sw.atomicerror.log"), true))
                {
                    sw.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    sw.WriteLine("LOCATION       : com.galnotia.sw.core.io");
                    sw.WriteLine("CLASS          : Directory()");
                    sw.WriteLine("METHOD         : Delete(String DirectoryName, String UnderlyingPath = \"\", Boolean Recursive = true)");
                    sw.WriteLine("TIMESTAMP UTC  : " + DateTime.UtcNow.ToString());
                    sw.WriteLine("ERROR MSG      : " + ex.Message);
                    sw.WriteLine("ERROR STACK    :");
                    sw.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    sw.WriteLine("");
                    sw.WriteLine(ex.ToString());
                    sw.WriteLine("");
                    sw.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    sw.WriteLine("END OF ERROR");
                    sw.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    sw.WriteLine("");
                    sw.WriteLine("");
                    sw.WriteLine("");
                    sw.Flush();
                    sw.Close();
                }
                return false;
            }
            finally
            {
                if (Mutex != null)
                {
                    Mutex.ReleaseMutex();
                    Mutex.Dispose();
                }
                Mutex = null;
            }
        }

        /// <summary>
        /// Same result and locking as Delete, run on the thread pool.
        /// </summary>
        public static async Task<bool> DeleteAsync(String DirectoryName, String UnderlyingPath = "", bool Recursive = true)
        {
            return await Task.Run(() =>
            {
                return Delete(DirectoryName, UnderlyingPath, Recursive);
            });
        }


        #endregion
    }
}
