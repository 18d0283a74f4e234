using System;
using System.Configuration;
using System.IO;
using System.Linq;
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

        /// <summary>A copy of the example's instance, as Instance/&lt;name&gt;_Instance.xml under the repository; returns its full path.</summary>
        /// <param name="copied">Ids of contexts that are copied with their facts, right after themselves, with "Other" before the id's last part.</param>
        public static string SampleInstance(string name, params string[] copied)
        {
            string path = Path.Combine(Root, "Instance", name + "_Instance.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Copy("CRILC_Instance.xml", path, true);
            if (copied.Length > 0)
            {
                XDocument instance = XDocument.Load(path);
                foreach (string id in copied)
                {
                    foreach (XElement original in instance.Root.Elements().Where(e => (string)e.Attribute("id") == id || (string)e.Attribute("contextRef") == id).ToList())
                    {
                        var copy = new XElement(original);
                        copy.SetAttributeValue(original.Attribute("id") != null ? "id" : "contextRef", id.Insert(id.LastIndexOf('_') + 1, "Other"));
                        original.AddAfterSelf(copy);
                    }
                }
                instance.Save(path);
            }
            return path;
        }

        /// <summary>A new empty folder under the system's temporary folder.</summary>
        public static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Runs the action in a new application domain whose settings are the tests' own with one
        /// setting added, since the settings of this domain cannot be changed once read. The action
        /// reads the argument through AppDomain.CurrentDomain.GetData("argument") and hands its
        /// result back through AppDomain.CurrentDomain.SetData("result", ...).
        /// </summary>
        public static object WithSetting(string key, string value, CrossAppDomainDelegate action, object argument = null)
        {
            string config = Path.Combine(NewFolder(), "Tests.dll.config");
            XDocument settings = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            settings.Root.Element("appSettings").Add(new XElement("add", new XAttribute("key", key), new XAttribute("value", value)));
            settings.Save(config);
            AppDomain domain = AppDomain.CreateDomain(key, null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            try
            {
                domain.SetData("argument", argument);
                domain.DoCallBack(action);
                return domain.GetData("result");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }
}
