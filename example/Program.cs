using System;
using System.Configuration;
using System.IO;
using WelmeTro;

namespace Example
{
    /// <summary>
    /// Renders the sample CRILC instance to HTML and prints the path of the file written.
    /// Run from the project's root: MONO_IOMAP=all mono example/bin/Debug/net48/Example.exe
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            int returnId = 1039;
            string instancePath = args.Length > 0 ? args[0] : Path.Combine("example", "CRILC_Instance.xml");
            string fileName = new ClsCustomRendering().CRILCRendering(returnId, instancePath);
            Console.WriteLine(Path.GetFullPath(Path.Combine(ConfigurationManager.AppSettings["RepositoryPath"], ConfigurationManager.AppSettings["RenderPath"], returnId.ToString(), fileName)));
        }
    }
}
