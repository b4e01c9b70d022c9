using System.Reflection;
using System.Windows;

// The connect view reads the title; the settings folders and message boxes are named after it.
[assembly: AssemblyTitle("ServiceToolIP")]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
