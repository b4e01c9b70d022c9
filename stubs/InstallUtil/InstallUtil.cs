// Stand-in for the installer host (the Windows setup's custom actions, or InstallUtil.exe) that
// starts the installer classes of DriverSetup and ServiceToolDbHelper, which read
// /name=value parameters from their Context. Mono's installutil sets no Context on them and
// refuses such parameters, and Mono's Installer.Install, Commit and Uninstall leave the On...
// steps to the host: this host runs those steps itself.
// Usage: mono InstallUtil.exe [/u] [/name=value ...] assembly...
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Linq;
using System.Reflection;

static class InstallUtil
{
    static int Main(string[] args)
    {
        bool uninstall = args.Any(a => a == "/u" || a == "-u" || a == "/uninstall" || a == "-uninstall");
        var options = args.Where(a => a.StartsWith("/") || a.StartsWith("-")).Select(a => a.Substring(1)).ToArray();
        var assemblies = args.Where(a => !a.StartsWith("/") && !a.StartsWith("-")).ToArray();
        if (assemblies.Length == 0)
        {
            Console.Error.WriteLine("Usage: InstallUtil [/u] [/name=value ...] assembly...");
            return 1;
        }
        foreach (var path in assemblies)
        {
            foreach (var type in Assembly.LoadFrom(path).GetTypes().Where(IsRunInstaller))
            {
                var installer = (Installer)Activator.CreateInstance(type);
                installer.Context = new InstallContext();
                foreach (var option in options.Where(o => o.Contains("=")))
                {
                    int i = option.IndexOf('=');
                    installer.Context.Parameters[option.Substring(0, i)] = option.Substring(i + 1);
                }
                IDictionary state = new Hashtable();
                try
                {
                    if (uninstall)
                    {
                        Run(installer, state, "OnBeforeUninstall", "Uninstall", "OnAfterUninstall");
                    }
                    else
                    {
                        Run(installer, state, "OnBeforeInstall", "Install", "OnAfterInstall", "OnCommitting", "Commit", "OnCommitted");
                    }
                }
                catch (TargetInvocationException e)
                {
                    Console.Error.WriteLine("{0} failed: {1}", type.FullName, e.InnerException);
                    return 1;
                }
                Console.WriteLine("{0}: {1} done.", type.FullName, uninstall ? "uninstall" : "install");
            }
        }
        return 0;
    }

    static bool IsRunInstaller(Type type)
    {
        var attribute = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
        return typeof(Installer).IsAssignableFrom(type) && attribute != null && attribute.RunInstaller;
    }

    static void Run(Installer installer, IDictionary state, params string[] steps)
    {
        foreach (var step in steps)
        {
            installer.GetType().GetMethod(step, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IDictionary) }, null)
                .Invoke(installer, new object[] { state });
        }
    }
}
