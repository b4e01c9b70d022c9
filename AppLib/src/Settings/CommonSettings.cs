using System;
using System.IO;
using System.Reflection;

namespace AppLib.Settings
{
    /// <summary>
    /// The program's settings folders, named company\product\application after the starting
    /// program's assembly attributes (company, product, title; the assembly name stands for a
    /// missing title). Each folder is created when it is first asked for.
    /// </summary>
    public static class CommonSettings
    {
        private static readonly Assembly _app = Assembly.GetEntryAssembly() ?? typeof(CommonSettings).Assembly;

        /// <summary>
        /// Shared by all users of the machine.
        /// </summary>
        public static string ProgramConfigCompanyAndProductAndAppPath
        {
            get { return Folder(Environment.SpecialFolder.CommonApplicationData); }
        }

        /// <summary>
        /// The current user's own.
        /// </summary>
        public static string UserConfigCompanyAndProductAndAppPath
        {
            get { return Folder(Environment.SpecialFolder.ApplicationData); }
        }

        internal static string AppTitle
        {
            get
            {
                var title = _app.GetCustomAttribute<AssemblyTitleAttribute>();
                return title != null ? title.Title : _app.GetName().Name;
            }
        }

        private static string Folder(Environment.SpecialFolder root)
        {
            var company = _app.GetCustomAttribute<AssemblyCompanyAttribute>();
            var product = _app.GetCustomAttribute<AssemblyProductAttribute>();
            var path = Path.Combine(Environment.GetFolderPath(root),
                company != null ? company.Company : "", product != null ? product.Product : "", AppTitle);
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
