/*
 * Tests for ClsAutoPopulate that build master, staging and config XML, run one fill method and
 * read the staging file back. Each staging file has rows built by Row with 3 and a last row built
 * with 4, so every test also checks that the last row is left alone. A key missing from the master
 * must leave the field at old, and a repeated key must be filled each time. The group-name test
 * edits the shipped AutoPopulateGrupName.xml and restores its text in a finally block.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CommonClass;
using Xunit;
using static Tests.ValidateStagingTests;

namespace Tests
{
    /// <summary>Staging values filled from master lists.</summary>
    public class AutoPopulateTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh folder and the
        /// fixed names Master.xml, Staging.xml and Config.xml don't collide.
        /// </summary>
        private readonly string folder = Repository.NewFolder();

        private string Save(string name, XElement root)
        {
            string path = Path.Combine(folder, name);
            root.Save(path);
            return path;
        }

        /// <summary>A master file holding one list, each row its key then its name.</summary>
        private string Master(string list, string keyName, string valueName, params (string Key, string Value)[] rows)
        {
            // Builds Masters, then the list element, then one Row per pair with key and name as
            // attributes; for example ("P1", "Alpha Ltd") under PanMaster gives a Row with PanNo
            // P1 and Name Alpha Ltd.
            return Save("Master.xml", new XElement("Masters", new XElement(list, rows.Select(r => new XElement("Row", new XAttribute(keyName, r.Key), new XAttribute(valueName, r.Value))))));
        }

        /// <summary>Staging rows, each with a key and the field to fill; the last row is in another section.</summary>
        private string Stage(string keyName, string fieldName, params string[] keys)
        {
            // keys[0] is read for the last row, so at least one key is needed; every row starts at
            // old so an unfilled row can be told apart.
            return Save("Staging.xml", new XElement("Document",
                keys.Select(k => Row(3, (keyName, k), (fieldName, "old"))), Row(4, (keyName, keys[0]), (fieldName, "old"))));
        }

        private static string[] Values(string stagePath, string fieldName)
        {
            // Attribute(fieldName).Value throws on a row without the field, so this only reads
            // staging files where every row has it.
            return XElement.Load(stagePath).Elements("Row").Select(r => r.Attribute(fieldName).Value).ToArray();
        }

        [Fact]
        public void CommodityDetailsComeFromTheCommodityMaster()
        {
            // Written under XmlDataBase/1122 because fn_autoPopulateCommodityDetails takes only
            // the form id, no paths; the Wheat row and the last Gold row have neither field.
            string stage = Repository.Write(Path.Combine("XmlDataBase", "1122", "Staging.xml"), new XElement("Document",
                Row(3, ("COMMODITY", "Gold"), ("X010_MEASUREMENT_UNIT", ""), ("MU", "")),
                Row(3, ("COMMODITY", "Wheat")),
                Row(3, ("COMMODITY", "Silver"), ("X010_MEASUREMENT_UNIT", "Ounce"), ("MU", "9")),
                Row(4, ("COMMODITY", "Gold"))));

            new ClsAutoPopulate().fn_autoPopulateCommodityDetails("1122");

            XElement[] rows = XElement.Load(stage).Elements("Row").ToArray();
            // Empty and missing fields are filled (Gold gets Kilogram and 2, Wheat Quintal and 1),
            // Silver keeps Ounce and 9, and the row built with 4 stays without the attributes,
            // which the string cast reads as null.
            Assert.Equal(new[] { "Kilogram", "Quintal", "Ounce", null }, rows.Select(r => (string)r.Attribute("X010_MEASUREMENT_UNIT")));
            Assert.Equal(new[] { "2", "1", "9", null }, rows.Select(r => (string)r.Attribute("MU")));
        }

        [Fact]
        public void BorrowerNamesComeFromThePanMaster()
        {
            string master = Master("PanMaster", "PanNo", "Name", ("P3", "Gamma Ltd"), ("P1", "Alpha Ltd"), ("P2", "Beta Ltd"));
            string stage = Stage("PAN", "BorrowerName", "P3", "P1", "P9", "P1");
            string config = Save("Config.xml", new XElement("Document",
                new XElement("Row", new XAttribute("FormId", "1039"), new XAttribute("PLID", "3"), new XAttribute("Field", "BorrowerName"), new XAttribute("MField", "PAN")),
                new XElement("Row", new XAttribute("FormId", "1009"), new XAttribute("PLID", "4"), new XAttribute("Field", "BorrowerName"), new XAttribute("MField", "PAN"))));

            new ClsAutoPopulate().fn_autoPopulateBorrowerName(master, stage, config, "1039");

            // Trace: P3 gives Gamma Ltd, P1 Alpha Ltd, P9 has no master row and keeps old, the
            // repeated P1 is filled again, and the last row keeps old because the config row for
            // form 1039 names PLID 3; the 1009 row with PLID 4 must not apply.
            Assert.Equal(new[] { "Gamma Ltd", "Alpha Ltd", "old", "Alpha Ltd", "old" }, Values(stage, "BorrowerName"));
        }

        [Fact]
        public void GroupNamesComeFromTheGroupMasterForTheFormsItHandles()
        {
            string master = Master("GroupMaster", "Code", "Name", ("G2", "Steel Group"), ("G1", "Textile Group"));
            var populate = new ClsAutoPopulate();

            string stage = Stage("BorrowerGroupCode", "BorrowerGroupName", "G2", "G9", "G1", "G2");
            populate.fn_autoPopulateGroupName(master, stage, "1009");
            // For form 1009, G9 has no master row and the row built with 4 is untouched.
            Assert.Equal(new[] { "Steel Group", "old", "Textile Group", "Steel Group", "old" }, Values(stage, "BorrowerGroupName"));

            stage = Stage("BorrowerGroupCode", "BorrowerGroupName", "G1", "G2", "G1");
            populate.fn_autoPopulateGroupName(master, stage, "2039");
            // Form 2039 fills from the same master, with the same rule for the last row.
            Assert.Equal(new[] { "Textile Group", "Steel Group", "Textile Group", "old" }, Values(stage, "BorrowerGroupName"));

            string config = Path.Combine(Repository.XmlDataBase, "AutoPopulateGrupName.xml");
            string shipped = File.ReadAllText(config);
            try
            {
                XElement rows = XElement.Parse(shipped);
                // A config row for form 1021 is added to the shipped file, yet the assert below
                // expects nothing filled, so listing a form there is not enough for this method.
                rows.Add(new XElement("Row", new XAttribute("FormId", "1021"), new XAttribute("PLID", "3"), new XAttribute("Field", "BorrowerGroupName"), new XAttribute("MField", "BorrowerGroupCode")));
                rows.Save(config);
                stage = Stage("BorrowerGroupCode", "BorrowerGroupName", "G1");
                populate.fn_autoPopulateGroupName(master, stage, "1021");
                Assert.Equal(new[] { "old", "old" }, Values(stage, "BorrowerGroupName"));
            }
            finally
            {
                // Restores the shipped text even when an assert fails, so later tests read the
                // file as shipped.
                File.WriteAllText(config, shipped);
            }
        }

        [Fact]
        public void IndustryNamesComeFromTheIndustryNameMaster()
        {
            string master = Master("IndustryNameMaster", "IndustryCode", "IndustryName", ("24", "Basic Metals"), ("13", "Textiles"));
            string stage = Stage("IndustryCode", "IndustryName", "24", "13", "99");

            new ClsAutoPopulate().fn_autoPopulateIndustryName(master, stage, "1039");

            // 99 has no master row, and the last row, a copy of key 24 built with 4, keeps old
            // too.
            Assert.Equal(new[] { "Basic Metals", "Textiles", "old", "old" }, Values(stage, "IndustryName"));
        }
    }
}
