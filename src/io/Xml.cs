namespace com.galnotia.sw.core.system.io
{
    /// <summary>
    /// Provides methods for file handling, without using Xml methods. Poor man XML ?:-)
    /// </summary>
    public class Xml : core.BaseClass
    {
        #region Constructor
        /// <summary>
        /// Instantiates a new Xml class
        /// </summary>
        public Xml()
        {
        }

        #endregion Constructor

        /// <summary>
        /// Lock name of a file name, shared by every read and write of it; path separators, which
        /// a mutex name cannot hold, become '_'.
        /// </summary>
        private static string MutexName(string FileName) => "Global\\" + FileName.ToLower().Replace('/', '_').Replace('\\', '_') + ".file.mutex";
   
        #region Write methods
        /// <summary>
        /// Save general plain text
        /// </summary>
        /// <param name="FileName">File name (With extension)</param>
        /// <param name="Content">Content to save</param>
        /// <param name="Path">Path to save to (If empty same as the application entry point (First Assembly file in the App Domain))</param>
        /// <param name="Append">True if the data will be appended at the end of the file. False if the file should be replaced with just this data</param>
        /// <param name="WriteLine">True if the content will have an end-of-line character (Environment.NewLine)</param>
        /// <param name="Encoding">Type of encoding to use for write (Defaults to Unicode)</param>
        /// <returns>True or false</returns>
        public static bool Write(string FileName, string Content, string Path = "", bool Append = true, bool WriteLine = false, System.Text.Encoding Encoding = null)
        {
            // The mutex is declared outside the try so that finally can release it. It stays null
            // when validation throws, and finally then skips the release.
            System.Threading.Mutex _Mutex = null;
            
            try
            {
                // Empty content is refused rather than producing an empty or truncated file. Like
                // any other failure, this is logged and Write returns false instead of throwing.
                if (string.IsNullOrEmpty(FileName) || string.IsNullOrEmpty(Content))
                    throw new System.Exception("No file name or content was supplied");

                // The lock name comes from the lowercased file name only, never the folder. For
                // example, "Log.TXT" in any directory maps to "Global\log.txt.file.mutex", so
                // files with the same name share one lock. The "Global\" prefix makes the name
                // visible to processes in other sessions.
                try
                {
                    //Named global mutex to be accessible for other processes
                    _Mutex = System.Threading.Mutex.OpenExisting(MutexName(FileName));                    
                }
                catch(System.Exception)
                {                    
                    // Any failure to open the mutex falls through to creation, without initial
                    // ownership. If another process creates the same name in between, this
                    // constructor opens that existing mutex, so both processes still share one
                    // lock.
                    _Mutex = new System.Threading.Mutex(false, MutexName(FileName));    
                }

                // There is no timeout, so this blocks until every other holder of the name
                // releases it. Read and ReadAsync take the same name, so reads and writes of one
                // file name never overlap through this class.
                if(_Mutex.WaitOne())
                {
                    // An empty Path resolves through Environment.AppPath. The default encoding is
                    // UTF-16 (Encoding.Unicode), so a reader needs the same encoding. When
                    // appending to a non-empty file, StreamWriter writes no byte order mark.
                    using (System.IO.StreamWriter _StreamWriter = new System.IO.StreamWriter(string.IsNullOrEmpty(Path) ? Environment.AppPath(FileName) : System.IO.Path.Combine(Path, FileName), Append, Encoding == null ? System.Text.Encoding.Unicode : Encoding))
                    {
                        _StreamWriter.AutoFlush = true;
                        if (WriteLine) _StreamWriter.WriteLine(Content);
                        else _StreamWriter.Write(Content);
                        // Everything is flushed to disk inside the locked block, before finally
                        // releases the mutex to the next writer or reader.
                        _StreamWriter.Flush();
                        _StreamWriter.Close();
                    }                
                }                
                return true;
            }
            catch (System.Exception ex)
            {
                // The error log is appended without the mutex and in StreamWriter's default UTF-8.
                // If writing it throws, that exception leaves Write after finally runs, instead of
                // Write returning false.
                using (System.IO.StreamWriter _StreamWriter = new System.IO.StreamWriter(Environment.AppPath("com.galnotia.sw.atomicerror.log"), true))
                {
                    _StreamWriter.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    _StreamWriter.WriteLine("LOCATION       : com.galnotia.sw.core.io");
                    _StreamWriter.WriteLine("CLASS          : File()");
                    _StreamWriter.WriteLine("METHOD         : Write(String FileName, String Content, String Path = \"\", Boolean Append = true, Boolean WriteLine = false, System.Text.Encoding Encoding = null)");
                    _StreamWriter.WriteLine("TIMESTAMP UTC  : " + System.DateTime.UtcNow.ToString());
                    _StreamWriter.WriteLine("ERROR MSG      : " + ex.Message);
                    _StreamWriter.WriteLine("ERROR STACK    :");
                    _StreamWriter.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    _StreamWriter.WriteLine("");
                    // ex.ToString() includes the exception type, the inner exceptions and the
                    // stack trace, which is why it follows the "ERROR STACK" header.
                    _StreamWriter.WriteLine(ex.ToString());
                    _StreamWriter.WriteLine("");
                    _StreamWriter.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    _StreamWriter.WriteLine("END OF ERROR");
                    _StreamWriter.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    _StreamWriter.WriteLine("");
                    _StreamWriter.WriteLine("");
                    _StreamWriter.WriteLine("");
                    _StreamWriter.Flush();
                    _StreamWriter.Close();
                }           
                return false;
            }
            finally
            {
                // This runs on every exit path, including after the return value is set, so the
                // lock is released after both success and failure.
                if(_Mutex != null) { _Mutex.ReleaseMutex(); _Mutex.Dispose(); }
            }
        }

        /// <summary>
        /// Save general plain text, in an Async way
        /// </summary>
        /// <param name="FileName">File name (With extension)</param>
        /// <param name="Content">Content to save</param>
        /// <param name="Path">Path to save to (If empty same as the application entry point (First Assembly file in the App Domain))</param>
        /// <param name="Append">True if the data will be appended at the end of the file. False if the file should be replaced with just this data</param>
        /// <param name="WriteLine">True if the content will have an end-of-line character (Environment.NewLine)</param>
        /// <param name="Encoding">Type of encoding to use for write (Defaults to Unicode)</param>
        /// <returns>True or false in a Task</returns>
        public static async System.Threading.Tasks.Task<bool> WriteAsync(string FileName, string Content, string Path = "", bool Append = true, bool WriteLine = false, System.Text.Encoding Encoding = null)
        {
            // Same lock name, path, encoding and error-log rules as Write. The stream calls stay
            // synchronous, since the mutex must be released on the thread that took it.
            System.Threading.Mutex _Mutex = null;
            
            try
            {
                if (string.IsNullOrEmpty(FileName) || string.IsNullOrEmpty(Content))
                    throw new System.Exception("No file name or content was supplied");

                try
                {
                    //Named global mutex to be accessible for other processes
                    _Mutex = System.Threading.Mutex.OpenExisting(MutexName(FileName));                    
                }
                catch(System.Exception)
                {                    
                    _Mutex = new System.Threading.Mutex(false, MutexName(FileName));    
                }

                // WaitOne is synchronous, so the calling thread blocks while another holder keeps
                // the file name locked.
                if(_Mutex.WaitOne())
                {
                    using (System.IO.StreamWriter _StreamWriter = new System.IO.StreamWriter(string.IsNullOrEmpty(Path) ? Environment.AppPath(FileName) : System.IO.Path.Combine(Path, FileName), Append, Encoding == null ? System.Text.Encoding.Unicode : Encoding))
                    {
                        _StreamWriter.AutoFlush = true;
                        if (WriteLine) _StreamWriter.WriteLine(Content);
                        else _StreamWriter.Write(Content);
                        _StreamWriter.Flush();
                        // The flush ends before the mutex is released in finally, so the next
                        // holder sees the complete content.
                        _StreamWriter.Close();
                    }
                }                
                return true;
            }
            catch (System.Exception ex)
            {
                // The error log is written synchronously even on this async path. If writing it
                // fails, the returned task faults instead of yielding false.
                using (System.IO.StreamWriter _StreamWriter = new System.IO.StreamWriter(Environment.AppPath("com.galnotia.sw.atomicerror.log"), true))
                {
                    _StreamWriter.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    _StreamWriter.WriteLine("LOCATION       : com.galnotia.sw.core.io");
                    _StreamWriter.WriteLine("CLASS          : File()");
                    _StreamWriter.WriteLine("METHOD         : WriteAsync(String FileName, String Content, String Path = \"\", Boolean Append = true, Boolean WriteLine = false, System.Text.Encoding Encoding = null)");
                    _StreamWriter.WriteLine("TIMESTAMP UTC  : " + System.DateTime.UtcNow.ToString());
                    _StreamWriter.WriteLine("ERROR MSG      : " + ex.Message);
                    _StreamWriter.WriteLine("ERROR STACK    :");
                    _StreamWriter.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    _StreamWriter.WriteLine("");
                    _StreamWriter.WriteLine(ex.ToString());
                    _StreamWriter.WriteLine("");
                    _StreamWriter.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    _StreamWriter.WriteLine("END OF ERROR");
                    _StreamWriter.WriteLine("- - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -");
                    _StreamWriter.WriteLine("");
                    _StreamWriter.WriteLine("");
                    _StreamWriter.WriteLine("");
                    _StreamWriter.Flush();
                    _StreamWriter.Close();
                }            
                return false;
            }
            finally
            {
                if(_Mutex != null) { _Mutex.ReleaseMutex(); _Mutex.Dispose(); }
            }
        }
        #endregion Write methods

        #region Read methods
        #region Read methods (Normal and Async)
        /// <summary>
        /// Read a general plain text file
        /// </summary>
        /// <param name="FileName">File name (With extension)</param>
        /// <param name="Path">Path to read from (If empty same as the application entry point (First Assembly file in the App Domain))</param>
        /// <param name="Encoding">Type of encoding to use for write (Defaults to Unicode)</param>
        /// <returns>All the content text, or empty string if file is not found or other issues</returns>
        public static string Read(string FileName, string Path = "", System.Text.Encoding Encoding = null)
        {
            System.Threading.Mutex _Mutex = null;
            
            try
            {
                // Every failure, including a missing name or a missing file, ends as an empty
                // string. Callers cannot tell an empty file from an error.
                if (string.IsNullOrEmpty(FileName))
                    throw new System.Exception("No file name was supplied");

                // Existence is checked before the lock is taken, so a missing file returns early
                // without opening or creating a mutex.
                if (!System.IO.File.Exists(string.IsNullOrEmpty(Path) ? Environment.AppPath(FileName) : System.IO.Path.Combine(Path, FileName)))
                    throw new System.Exception("The file doesn't exist");

                try
                {
                    //Named global mutex to be accessible for other processes
                    _Mutex = System.Threading.Mutex.OpenExisting(MutexName(FileName));                    
                }
                catch(System.Exception)
                {                    
                    _Mutex = new System.Threading.Mutex(false, MutexName(FileName));    
                }

                // Same lock as Write, so a read never runs during a write to the same file name
                // made through this class.
                if(_Mutex.WaitOne())
                {
                    // This constructor also detects a byte order mark. A BOM in the file overrides
                    // the Encoding argument, which defaults to UTF-16 when null.
                    using (System.IO.StreamReader _StreamReader = new System.IO.StreamReader(string.IsNullOrEmpty(Path) ? Environment.AppPath(FileName) : System.IO.Path.Combine(Path, FileName), Encoding == null ? System.Text.Encoding.Unicode : Encoding))
                    {
                        // The content is fully read before finally releases the mutex.
                        return _StreamReader.ReadToEnd();
                    }
                }
                return string.Empty;
            }
            catch (System.Exception)
            {
                return string.Empty;
            }
             finally
            {
                if(_Mutex != null) { _Mutex.ReleaseMutex(); _Mutex.Dispose(); }
            }
        }

        /// <summary>
        /// Read a general plain text file, in an Async way
        /// </summary>
        /// <param name="FileName">File name (With extension)</param>
        /// <param name="Path">Path to read from (If empty same as the application entry point (First Assembly file in the App Domain))</param>
        /// <param name="Encoding">Type of encoding to use for write (Defaults to Unicode)</param>
        /// <returns>All the content text, or empty string if file is not found or other issues, in a Task</returns>
        public static async System.Threading.Tasks.Task<string> ReadAsync(string FileName, string Path = "", System.Text.Encoding Encoding = null)
        {
            System.Threading.Mutex _Mutex = null;
            
            try
            {
                if (string.IsNullOrEmpty(FileName))
                    throw new System.Exception("No file name was supplied");

                if (!System.IO.File.Exists(string.IsNullOrEmpty(Path) ? Environment.AppPath(FileName) : System.IO.Path.Combine(Path, FileName)))
                    throw new System.Exception("The file doesn't exist");

                try
                {
                    //Named global mutex to be accessible for other processes
                    _Mutex = System.Threading.Mutex.OpenExisting(MutexName(FileName));                    
                }
                catch(System.Exception)
                {                    
                    _Mutex = new System.Threading.Mutex(false, MutexName(FileName));    
                }

                if(_Mutex.WaitOne())
                {
                    // The same encoding and BOM rules as Read apply, and the read stays synchronous
                    // for the same reason as in WriteAsync.
                    using (System.IO.StreamReader _StreamReader = new System.IO.StreamReader(string.IsNullOrEmpty(Path) ? Environment.AppPath(FileName) : System.IO.Path.Combine(Path, FileName), Encoding == null ? System.Text.Encoding.Unicode : Encoding))
                    {
                        return _StreamReader.ReadToEnd();
                    }
                }
                return string.Empty;
            }
            catch (System.Exception)
            {
                return string.Empty;
            }
             finally
            {
                if(_Mutex != null) { _Mutex.ReleaseMutex(); _Mutex.Dispose(); }
            }
        }
        #endregion Read methods (Normal and Async)

        #region Get config/settings methods (Normal and Async)
        /// <summary>
        /// Write a config (settings) to disk with every VALID object
        /// </summary>
        /// <param name="Entity">Object to save as .acfg</param>
        /// <typeparam name="T">Object to serialize and write to disk</typeparam>
        /// <returns>True if serialization is success</returns>
        public static bool ConfigWrite<T>(T Entity)
        {
            try
            {
                if(Entity == null) throw new System.Exception("No object was supplied");

                // The file name is the runtime type's full name, lowercased, plus ".acfg", in the
                // application folder. Append is false, so the file is replaced. For example,
                // My.App.Settings becomes "my.app.settings.acfg". ConfigRead<T> looks up
                // typeof(T), so an instance of a derived type passed as its base type is read back
                // only through ConfigRead of the derived type.
                return Xml.Write(Entity.GetType().FullName.ToLower() + ".acfg", BaseClass.Serialize<T>(Entity), "", false);
            }
            catch(System.Exception)
            {
                return false;
            }
            finally
            {
                
            }            
        }
        
        /// <summary>
        /// Write a config (settings) to disk with every VALID object
        /// </summary>
        /// <param name="Entity">Object to save as .acfg</param>
        /// <typeparam name="T">Object to serialize and write to disk</typeparam>
        /// <returns>True if serialization is success, in a Task</returns>
        public static async System.Threading.Tasks.Task<bool> ConfigWriteAsync<T>(T Entity)
        {
            try
            {
                if(Entity == null) throw new System.Exception("No object was supplied");

                // Serialization finishes before WriteAsync takes the file lock, so the lock is
                // held only for the disk write.
                return await Xml.WriteAsync(Entity.GetType().FullName.ToLower() + ".acfg", await BaseClass.SerializeAsync<T>(Entity), "", false);
            }
            catch(System.Exception)
            {
                return false;
            }
            finally
            {
                
            }            
        }

        /// <summary>
        /// Read a config (settings) to disk with every VALID object
        /// </summary>
        /// <typeparam name="T">Object to read from disk and deserialize from the content of the .acfg file</typeparam>
        /// <returns>Te deserialized object based on the original file</returns>
        public static T ConfigRead<T>()
        {
            try
            {
                // Read returns an empty string for a missing or unreadable file, so the outcome
                // then depends on deserializing empty text. Any exception along the way yields
                // default(T): null for reference types.
                return BaseClass.Deserialize<T>(Xml.Read(typeof(T).FullName.ToLower() + ".acfg"));
            }
            catch(System.Exception)
            {
                return default(T);
            }
            finally
            {
                
            }
        }

        /// <summary>
        /// Read a config (settings) to disk with every VALID object
        /// </summary>
        /// <typeparam name="T">Object to read from disk and deserialize from the content of the .acfg file</typeparam>
        /// <returns>Te deserialized object based on the original file, in a Task</returns>
        public static async System.Threading.Tasks.Task<T> ConfigReadAsync<T>()
        {
            try
            {
                return await BaseClass.DeserializeAsync<T>(await Xml.ReadAsync(typeof(T).FullName.ToLower() + ".acfg"));
            }
            catch(System.Exception)
            {
                return default(T);
            }
            finally
            {
                
            }
        }
        #endregion Get config/settings methods (Normal and Async)
        #endregion Read methods

        #region File handling methods (Normal and Async)
        #region Delete methods (Normal and Async)
        /// <summary>
        /// Delete a file
        /// </summary>
        /// <param name="FileName">File to delete</param>
        /// <returns>True if the file was deleted</returns>
        public static bool Delete(string FileName)
        {
            try
            {
                // Unlike Write and Read, paths here are used as given. A relative name resolves
                // against the current working directory, not the application folder.
                if (string.IsNullOrEmpty(FileName)) throw new System.Exception("No file name was supplied");

                // A missing file counts as a failure and returns false, so deleting twice returns
                // false the second time.
                if (!System.IO.File.Exists(FileName)) throw new System.Exception("Source file " + FileName + " does not exist. Delete failed.");

                System.IO.File.Delete(FileName);

                // The result comes from checking again after the delete, not from the Delete call
                // itself.
                return !System.IO.File.Exists(FileName);
            }
            catch(System.Exception)
            {
                return false;
            }
            finally
            {
                
            }
        }

        /// <summary>
        /// Delete a file, in an Async way
        /// </summary>
        /// <param name="FileName">File to delete</param>
        /// <returns>True if the file was deleted, in a Task</returns>
        public static async System.Threading.Tasks.Task<bool> DeleteAsync(string FileName)
        {
            try
            {
                // The work runs on a thread-pool thread. Delete already turns its own exceptions
                // into false.
                return await System.Threading.Tasks.Task.Run<bool>(delegate()
                {
                    return Xml.Delete(FileName);
                });
            }
            catch(System.Exception)
            {
                return false;
            }
            finally
            {
                
            }
        }
        #endregion Delete methods (Normal and Async)

        #region Copy methods (Normal and Async)
        /// <summary>
        /// Copy a file
        /// </summary>
        /// <param name="FileNameSource">Source file to copy</param>
        /// <param name="FileNameDestination">Destination file copy to</param>
        /// <returns>True if the file was copied</returns>
        public static bool Copy(string FileNameSource, string FileNameDestination)
        {
            try
            {
                if (string.IsNullOrEmpty(FileNameSource) || string.IsNullOrEmpty(FileNameDestination)) 
                    throw new System.Exception("Both source and destination file parameters must be supplied");

                if (!System.IO.File.Exists(FileNameSource)) 
                    throw new System.Exception("Source file " + FileNameSource + " does not exist. Copy failed.");				

                // Overwrite is true, so an existing destination is replaced.
                System.IO.File.Copy(FileNameSource, FileNameDestination, true);

                return System.IO.File.Exists(FileNameDestination);
            }
            catch(System.Exception)
            {
                return false;
            }
            finally
            {
                
            }
        }

        /// <summary>
        /// Copy a file, in an Async way
        /// </summary>
        /// <param name="FileNameSource">Source file to copy</param>
        /// <param name="FileNameDestination">Destination file copy to</param>
        /// <returns>True if the file was copied, in a Task</returns>
        public static async System.Threading.Tasks.Task<bool> CopyAsync(string FileNameSource, string FileNameDestination)
        {
            try
            {
                return await System.Threading.Tasks.Task.Run<bool>(delegate()
                {
                    return Xml.Copy(FileNameSource, FileNameDestination);
                });
            }
            catch(System.Exception)
            {
                return false;
            }
            finally
            {
                
            }
        }
        #endregion Copy methods (Normal and Async)

        #region Move methods (Normal and Async)
        /// <summary>
        /// Move a file
        /// </summary>
        /// <param name="FileNameSource">Source file to move</param>
        /// <param name="FileNameDestination">Destination file move to</param>
        /// <returns>True if the file was moved</returns>
        public static bool Move(string FileNameSource, string FileNameDestination)
        {
            try
            {
                if (string.IsNullOrEmpty(FileNameSource) || string.IsNullOrEmpty(FileNameDestination)) 
                    throw new System.Exception("Both source and destination file parameters must be supplied");

                if (!System.IO.File.Exists(FileNameSource)) 
                    throw new System.Exception("Source file " + FileNameSource + " does not exist. Move failed.");
                
                // File.Move on .NET Standard 2.0 has no overwrite option and throws when the
                // destination exists, so any existing destination is removed first. These are two
                // separate steps: if the move then fails, the old destination is already gone.
                if (System.IO.File.Exists(FileNameDestination)) System.IO.File.Delete(FileNameDestination);

                System.IO.File.Move(FileNameSource, FileNameDestination);

                return System.IO.File.Exists(FileNameDestination);
            }
            catch(System.Exception)
            {
                return false;
            }
            finally
            {
                
            }
        }

        /// <summary>
        /// Move a file, in an Async way
        /// </summary>
        /// <param name="FileNameSource">Source file to move</param>
        /// <param name="FileNameDestination">Destination file move to</param>
        /// <returns>True if the file was moved, in a Task</returns>
        public static async System.Threading.Tasks.Task<bool> MoveAsync(string FileNameSource, string FileNameDestination)
        {
            try
            {
                return await System.Threading.Tasks.Task.Run<bool>(delegate()
                {
                    return Xml.Move(FileNameSource, FileNameDestination);
                });
            }
            catch(System.Exception)
            {
                return false;
            }
            finally
            {
                
            }
        }
        #endregion Move methods (Normal and Async)

        #region Rotate methods (Normal and Async)
        /// <summary>
        /// Rotate a file (Replaces old file version with name.txt.[Shadow+1] = name.txt.[Shadow],... name.txt.1 = name.txt)
        /// </summary>
        /// <param name="FileName">File to rotate</param>
        /// <param name="ShadowCopies">Number of versions to keep</param>
        /// <returns>True if the files succesfully suffer replacement</returns>
        public static bool Rotate(string FileName, int ShadowCopies)
        {
            try
            {
                if (string.IsNullOrEmpty(FileName)) throw new System.Exception("No file name was supplied");
                // At least one numbered copy is required. Zero or negative counts return false.
                if (ShadowCopies < 1) throw new System.Exception("Shadow copies must be greater/equal 1");                
				
				// A missing base file returns false, and no numbered files are touched.
				if(System.IO.File.Exists(FileName))
				{
					// The oldest slot is deleted first, so no move below lands on an existing
					// file.
					if (System.IO.File.Exists(FileName + "." + ShadowCopies.ToString()))  System.IO.File.Delete(FileName + "." + ShadowCopies.ToString());
					// Going from high to low numbers means each target slot has just been vacated.
					// With ShadowCopies 3: delete .3, move .2 to .3, move .1 to .2, then the file
					// to .1. Missing numbers are skipped.
					for (int i = ShadowCopies - 1; i > 0; i--)
					{
						if (System.IO.File.Exists(FileName + "." + i.ToString())) System.IO.File.Move(FileName + "." + i.ToString(), FileName + "." + (i + 1).ToString());
					}
					if (System.IO.File.Exists(FileName)) 
					{						
						// After this the base name no longer exists, so the next Write starts a
						// new file.
						System.IO.File.Move(FileName, FileName + ".1");
						System.IO.File.Delete(FileName);
					}

					return true;
				}
				throw new System.Exception("File name " + FileName + " doesnt exist. Rotation not possible.");		
            }
            catch(System.Exception)
            {
                return false;
            }
            finally
            {
                
            }
        }

        /// <summary>
        /// Rotate a file, in an Async way (Replaces old file version with name.txt.[Shadow+1] = name.txt.[Shadow],... name.txt.1 = name.txt)
        /// </summary>
        /// <param name="FileName">File to rotate</param>
        /// <param name="ShadowCopies">Number of versions to keep</param>
        /// <returns>True if the files succesfully suffer replacement</returns>
        public static async System.Threading.Tasks.Task<bool> RotateAsync(string FileName, int ShadowCopies)
        {
            try
            {
                return await System.Threading.Tasks.Task.Run<bool>(delegate()
                {
                    return Xml.Rotate(FileName, ShadowCopies);
                });
            }
            catch(System.Exception)
            {
                return false;
            }
            finally
            {
                
            }
        }
        #endregion Rotate methods (Normal and Async)
        #endregion File handling methods (Normal and Async)
    }    
}
