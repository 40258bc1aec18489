using System;
using System.Reflection;
using System.IO;

namespace EmbeddedResources
{
    /// <summary>
    /// Enables the resolution of embedded DLL resources.
    /// </summary>
    class EmbeddedAssemblyLoader
    {
        /// <summary>
        /// Set once in the static constructor; ResolveHandler answers resource requests from it and
        /// OnAssemblyResolve hands it out again.
        /// </summary>
        private static readonly Assembly embeddedAssembly;

        /// <summary>
        /// AssemblyResolver constructor.
        /// </summary>
        /// <remarks>
        /// 1. Attach events on the current domain to resolve unknown resources and assemblies.
        /// 2. Formulate the embedded assembly name.
        /// 3. Load the assembly by that name.
        /// </remarks>
        static EmbeddedAssemblyLoader()
        {
            // hook the AppDomain assembly resolver
            AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(ResolveHandler);
            // Both handlers are attached before the Assembly.Load below, so that load can already
            // be served by OnAssemblyResolve.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);

            // formulate a DLL name based on the assembly that contains this code.
            Assembly currentAssembly = Assembly.GetExecutingAssembly();
            string resourceName = GetResourceName(currentAssembly);

            // load the assembly by that name.
            embeddedAssembly = Assembly.Load(resourceName);
        }

        public EmbeddedAssemblyLoader()
        {
        }

        /// <summary>
        /// An empty body whose call still forces the static constructor to run and hook the
        /// resolvers.
        /// </summary>
        internal static void Initialize()
        {
        }

        /// <summary>
        /// Load a resource dynamically at the first unknown reference.
        /// </summary>
        static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // formulate a DLL name based on the assembly that contains this code.
            Assembly currentAssembly = Assembly.GetExecutingAssembly();
            string resourceName = GetResourceName(currentAssembly);

            // A prefix match, so any requested name beginning with the resource name loads from
            // the embedded stream.
            if (args.Name.StartsWith(resourceName))
            {
                // Once loaded, the same assembly answers every later request.
                if (embeddedAssembly != null)
                    return embeddedAssembly;
                using (Stream resourceStream = currentAssembly.GetManifestResourceStream(resourceName))
                {
                    // The 97L argument is passed on to ByteStreamHelper as it stands.
                    byte[] rawAssembly = ByteStreamHelper.ReadBytes(97L, resourceStream);

                    // load from embedded content.
                    return Assembly.Load(rawAssembly);
                }
            }

            // else leave the assembly resolution to another manager...
            return null;
        }

        /// <summary>
        /// Format embedded resource name.
        /// </summary>
        /// <param name="assembly">Current assembly</param>
        /// <returns></returns>
        private static string GetResourceName(Assembly assembly)
        {
            string fullName = assembly.FullName;

            // remove the version information from FullName, to obtain the full name of the assembly
            int commaIndex = fullName.IndexOf(',');
            if (commaIndex >= 0) fullName = fullName.Substring(0, commaIndex);

            // build full embedded resource file name
            return string.Concat(fullName, '&');
        }

        /// <summary>
        /// Resolve an unknown resource from the embedded assembly.
        /// </summary>
        /// <param name="sender">Current appdomain.</param>
        /// <param name="args">Unknown reference resource.</param>
        /// <returns>
        /// 1. Check if the embedded assembly has been loaded.
        /// 2. Check the eventargs to see if the embedded assembly holds the unknown resource.
        /// 3. Returns null if none is found.
        /// </returns>
        static Assembly ResolveHandler(object sender, ResolveEventArgs args)
        {
            // Returns the embedded assembly only when it lists a manifest resource whose name
            // exactly equals the requested one.
            if (embeddedAssembly != null)
            {
                foreach (string manifestName in embeddedAssembly.GetManifestResourceNames())
                    if (manifestName == args.Name)
                        return embeddedAssembly;

                return null;
            }

            return embeddedAssembly;
        }
    }
}
