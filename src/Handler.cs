/*
 * Collects public classes from assemblies already loaded into the current application domain whose
 * simple assembly name matches one of the given strings, ignoring case. Despite the parameter
 * name, matching is against assembly names, not namespaces. Any error, including bad input,
 * returns null instead of throwing, and the async variant runs the same search on the thread pool.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.galnotia.sw.core.system
{
    public class Handler : BaseClass
    {
        public Handler()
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

        //GENERAL
        public static IList<Type> GetTypesByNamespaces(IList<string> Namespaces)
        {
            try
            {
                // Both checks throw only to reach the catch, so null or empty input returns null.
                if (Namespaces == null) throw new Exception("No IList<String> representing namespaces submited");
                if (Namespaces.Count == 0) throw new Exception("No IList<String> representing namespaces submited");

                List<Type> Types = new List<Type>();
                // A name listed twice adds its types twice, and results follow the order of the
                // input list, then the order of the assemblies.
                foreach (string Namespace in Namespaces)
                {
                    // Assemblies that are referenced but not yet loaded are not found.
                    foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (assembly.GetName().Name.ToLower() == Namespace.ToLower())
                        {
                            // If any type in a matched assembly fails to load, GetTypes throws and
                            // the whole call returns null.
                            foreach (Type type in assembly.GetTypes())
                            {
                                // IsPublic is false for nested types, so only top-level public
                                // classes are collected, including abstract and static ones.
                                if (type.IsPublic && (type.IsClass))
                                {
                                    // Four hard-coded API model types are excluded by their full
                                    // names.
                                    if (type.FullName != "com.galnotia.sw.model.system.api.Data" && type.FullName != "com.galnotia.sw.model.system.api.Responce" && type.FullName != "com.galnotia.sw.model.system.api.Header" && type.FullName != "com.galnotia.sw.model.system.api.Message")
                                    {
                                        Types.Add(type);
                                    }
                                }
                            }
                        }
                    }
                }

                return Types;
            }
            catch (Exception)
            {
                return null;
            }
            finally { }
        }

        public async static Task<IList<Type>> GetTypesByNamespacesAsync(IList<string> Namespaces)
        {
            return await Task.Run(() =>
            {
                return GetTypesByNamespaces(Namespaces);
            });
        }
    }
}
