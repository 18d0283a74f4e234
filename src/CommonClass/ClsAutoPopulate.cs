/*
 * Fills lookup-driven attributes in a staging XML document and writes the document back to its own
 * path. Each name method loads three files: the staging file, a master list, and a config file.
 * The config file's Row elements for the given form id name the target attribute (Field), the link
 * base id (PLID) and the key attribute (MField). Names are copied by sorting the master rows and
 * the matching staging rows on their key and walking both lists forward together. Commodity rows
 * take their unit text and unit id from CommodityMaster.xml.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Configuration;
namespace CommonClass
{
    public class ClsAutoPopulate
    {
        //to populate commodity details
        public void fn_autoPopulateCommodityDetails(string returnID)
        {
            try
            {
                // XmlDataBasePath ends in a separator, so the return id and CommodityMaster.xml are
                // appended without another one.
                string stagepath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"].ToString() + returnID + @"\Staging.xml";
                string commodityfilepath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + @"CommodityMaster.xml";

                // Both files are read whole; a missing file or malformed XML throws, and the catch
                // below passes the exception on to the caller.
                XElement stage = XElement.Load(stagepath);
                XElement commodityMaster = XElement.Load(commodityfilepath);

                // Only staging rows whose PreLnkBaseId is "3" are treated as commodity rows.
                string plId = "3";

                // Attribute(...).Value throws NullReferenceException for a Row without
                // PreLnkBaseId, and the same holds for COMMODITY below, so every Row must carry
                // both attributes.
                var items = from el in stage.Descendants("Row") where el.Attribute("PreLnkBaseId").Value == plId select el;

                foreach (XElement el in items)
                {
                    string commodity = el.Attribute("COMMODITY").Value;
                    var comm = from el1 in commodityMaster.Descendants("data") where el1.Attribute("value").Value == commodity select el1;
                    if (comm.Count() > 0)
                    {
                        // When the master lists a commodity more than once, the first data element
                        // in document order wins; with no exact, case-sensitive match the row
                        // keeps its current unit attributes.
                        XElement commMaster = comm.ElementAt(0);
                        // updating the measurement unit
                        el.SetAttributeValue("X010_MEASUREMENT_UNIT", commMaster.Attribute("unit").Value);
                        el.SetAttributeValue("MU", commMaster.Attribute("unit_Id").Value);
                    }
                }

                stage.Save(stagepath);

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        //to populate borrower name
        public void fn_autoPopulateBorrowerName(string masterPath, string stagepath, string configPath, string returnID)
        {

            // masterPath must hold a PanMaster element; if it is absent, Element returns null and
            // the query below throws.
            XElement panmaster = XElement.Load(masterPath).Element("PanMaster");
            XElement stage = XElement.Load(stagepath);
            XElement config = XElement.Load(configPath);

            //order borrower name master by pan no
            var mItems = from s in panmaster.Elements("Row") orderby (string)s.Attribute("PanNo") select s;
            // Each selected config row fills one name: Field receives the name, PLID picks the
            // staging rows, and MField holds the key matched against the master's first attribute.
            var items = from r in config.Descendants("Row") where r.Attribute("FormId").Value == returnID select r;

            //array for borrower name
            string[,] bNameArray = new string[mItems.Count(), 2];

            // Copies each master row's attributes in document order, so column 0 must be the key
            // (PanNo) and column 1 the name; a row with more than two attributes indexes past
            // column 1 and throws IndexOutOfRangeException.
            int rowIndex = 0;
            int columnIndex = 0;
            //assigning the values in the 2d array
            foreach (XElement e in mItems)
            {
                foreach (XAttribute at in e.Attributes())
                {
                    bNameArray[rowIndex, columnIndex] = at.Value.ToString();
                    columnIndex++;
                }
                columnIndex = 0;
                rowIndex++;
            }
            foreach (XElement el in items)
            {
                string field = el.Attribute("Field").Value;
                string plId = el.Attribute("PLID").Value;
                string Mfield = el.Attribute("MField").Value;
                // Sorting staging rows by the same string key as the master lets the inner loop
                // resume from the last match instead of restarting at zero.
                var temp = from r in stage.Descendants("Row") where r.Attribute("PreLnkBaseId").Value == plId orderby (string)r.Attribute(Mfield) select r;
                int tempi = 0;
                foreach (XElement tempe in temp)
                {
                    string id = tempe.Attribute(Mfield).Value;
                    string bname = tempe.Attribute(field).Value;

                    // Length of a rows-by-2 array is rows times 2, so Length / 2 is the master row
                    // count. Example with master keys A, B, C and staging keys A, A, C: A matches
                    // at i = 0; tempi stays 0, so the second A matches there too; C is found at i
                    // = 2. A key absent from the master scans to the end and leaves tempi and the
                    // attribute unchanged.
                    for (int i = tempi; i < bNameArray.Length / 2; i++)
                    {
                        if (bNameArray[i, 0].ToString() == id)
                        {
                            tempe.SetAttributeValue(field, bNameArray[i, 1]);
                            tempi = i;
                            break;
                        }

                    }
                }
            }

            // Saved once, after all config rows are applied, so an exception partway through
            // leaves the file on disk untouched.
            stage.Save(stagepath);

        }

        //to populate group name
        public void fn_autoPopulateGroupName(string masterPath, string stagepath, string returnID)
        {
            string groupPopulatePath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + @"\AutoPopulateGrupName.xml";
            XElement groupmaster = XElement.Load(masterPath).Element("GroupMaster");
            XElement stage = XElement.Load(stagepath);
            XElement config = XElement.Load(groupPopulatePath);

            //order group name master by Code
            var mItems = from s in groupmaster.Elements("Row") orderby (string)s.Attribute("Code") select s;
            var items = from r in config.Descendants("Row") where r.Attribute("FormId").Value == returnID select r;

            //array for group name
            string[,] bNameArray = new string[mItems.Count(), 2];

            // Same layout as the borrower array: column 0 holds the first attribute (expected
            // Code) and column 1 holds the group name.
            int rowIndex = 0;
            int columnIndex = 0;
            //assigning the values in the 2d array
            foreach (XElement e in mItems)
            {
                foreach (XAttribute at in e.Attributes())
                {
                    bNameArray[rowIndex, columnIndex] = at.Value.ToString();
                    columnIndex++;
                }
                columnIndex = 0;
                rowIndex++;
            }
            foreach (XElement el in items)
            {
                string field = el.Attribute("Field").Value;
                string plId = el.Attribute("PLID").Value;
                string Mfield = el.Attribute("MField").Value;
                // Only form ids 1009/2009 and 1039/2039 fill anything; for any other id no staging
                // row changes, though the file is still saved.
                if (returnID == "1009" || returnID == "2009")
                {
                    var temp = from r in stage.Descendants("Row") where r.Attribute("PreLnkBaseId").Value == plId orderby (string)r.Attribute(Mfield) select r;
                    int tempi = 0;
                    foreach (XElement tempe in temp)
                    {
                        if (returnID == "1009" || returnID == "2009")
                        {
                            string id = tempe.Attribute(Mfield).Value;
                            string bname = tempe.Attribute(field).Value;

                            for (int i = tempi; i < bNameArray.Length / 2; i++)
                            {
                                if (bNameArray[i, 0].ToString() == id)
                                {
                                    tempe.SetAttributeValue(field, bNameArray[i, 1]);
                                    tempi = i;
                                    break;
                                }

                            }
                        }
                    }
                }
                else if (returnID == "1039" || returnID == "2039")
                {
                    // Rows are sorted by BorrowerGroupCode but matched on MField, so the forward
                    // scan finds every match only when both attributes sort in the same order, as
                    // when MField is BorrowerGroupCode.
                    var temp = from r in stage.Descendants("Row") where r.Attribute("PreLnkBaseId").Value == plId orderby (string)r.Attribute("BorrowerGroupCode") select r;
                    int tempi = 0;
                    foreach (XElement tempe in temp)
                    {
                        string id = tempe.Attribute(Mfield).Value;
                        string bname = tempe.Attribute(field).Value;

                        for (int i = tempi; i < bNameArray.Length / 2; i++)
                        {
                            if (bNameArray[i, 0].ToString() == id)
                            {
                                tempe.SetAttributeValue(field, bNameArray[i, 1]);
                                tempi = i;
                                break;
                            }

                        }

                    }

                }


               
            }

            stage.Save(stagepath);

        }
        //to populate industry name
        public void fn_autoPopulateIndustryName(string masterPath, string stagepath, string returnID)
        {
            string industryPopulatePath = ConfigurationManager.AppSettings["RepositoryPath"] + ConfigurationManager.AppSettings["XmlDataBasePath"] + @"\AutoPopulateIndustryConfig.xml";
            // masterPath must contain an IndustryNameMaster element, and each of its rows must
            // carry at most two attributes, IndustryCode first.
            XElement Industrymaster = XElement.Load(masterPath).Element("IndustryNameMaster");
            XElement stage = XElement.Load(stagepath);
            XElement config = XElement.Load(industryPopulatePath);

            //order industry name master by Industry Code
            var mItems = from s in Industrymaster.Elements("Row") orderby (string)s.Attribute("IndustryCode") select s;
            var items = from r in config.Descendants("Row") where r.Attribute("FormId").Value == returnID select r;

            //array for industry name
            string[,] bNameArray = new string[mItems.Count(), 2];

            int rowIndex = 0;
            int columnIndex = 0;
            //assigning the values in the 2d array
            foreach (XElement e in mItems)
            {
                foreach (XAttribute at in e.Attributes())
                {
                    bNameArray[rowIndex, columnIndex] = at.Value.ToString();
                    columnIndex++;
                }
                columnIndex = 0;
                rowIndex++;
            }
            foreach (XElement el in items)
            {
                string field = el.Attribute("Field").Value;
                string plId = el.Attribute("PLID").Value;
                string Mfield = el.Attribute("MField").Value;
                // Sorted by the MField key so the forward scan from tempi stays in step with the
                // master array sorted by IndustryCode.
                var temp = from r in stage.Descendants("Row") where r.Attribute("PreLnkBaseId").Value == plId orderby (string)r.Attribute(Mfield) select r;
                int tempi = 0;
                foreach (XElement tempe in temp)
                {
                    string id = tempe.Attribute(Mfield).Value;
                    string bname = tempe.Attribute(field).Value;

                    for (int i = tempi; i < bNameArray.Length / 2; i++)
                    {
                        if (bNameArray[i, 0].ToString() == id)
                        {
                            tempe.SetAttributeValue(field, bNameArray[i, 1]);
                            tempi = i;
                            break;
                        }

                    }

                }
            }

            stage.Save(stagepath);

        }
    }
}
