using System;
using System.Configuration;
using System.IO;
using System.Xml.Linq;
using Xunit;

// The tests share the repository folder and the settings, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The test run's repository: the shipped Repository/XmlDataBase copied beside the tests.</summary>
    internal static class Repository
    {
        public static string Root => Path.GetFullPath(ConfigurationManager.AppSettings["RepositoryPath"]);

        public static string XmlDataBase => Path.Combine(Root, ConfigurationManager.AppSettings["XmlDataBasePath"]);

        /// <summary>Writes a document under the repository, creating its folder, and returns its full path.</summary>
        public static string Write(string relativePath, XElement root)
        {
            string path = Path.Combine(Root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            new XDocument(root).Save(path);
            return path;
        }

        /// <summary>A new empty folder under the system's temporary folder.</summary>
        public static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
