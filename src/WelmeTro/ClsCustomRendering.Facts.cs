/*
 * Reads an XBRL instance file and turns each direct child of the root that has a contextRef
 * attribute into a ClsContextRef record. Dates and dimension domains come from splitting the
 * contextRef on underscores. Any exception is logged and yields null instead of a list.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace WelmeTro
{
    public partial class ClsCustomRendering
    {
        public List<ClsContextRef> FunPubXBRLRendererProcessar(string StrInstancePath)
        {
            // If the file is not found, this stays null, the query below throws, and the outer
            // handler returns null.
            XDocument MergedDocument = null;
            try
            {
                try
                {
                    MergedDocument = XDocument.Load(StrInstancePath);
                }
                catch (FileNotFoundException ex)
                {

                    logger.Error(ex, "Error while loading instance file. Instance file: {name}", StrInstancePath);
                }

                // Only direct children of the root element are scanned, so nested elements are
                // never read as facts.
                var Fact = MergedDocument.Elements().Elements().Where(p => p.Attribute("contextRef") != null);

                var ContextRefLst = new List<ClsContextRef>();
                String[] ContextRefValue = null;
                foreach (var FactItem in Fact)
                {
                    var DimDomLst = new List<ClsDimDom>();
                    var contextref = new ClsContextRef();

                    // Example: "fromto_A_B_X" splits to fromto, A, B, X, giving to-date A,
                    // from-date B and domain X. Any other prefix leaves both dates unset and the
                    // dimension list empty.
                    ContextRefValue = FactItem.Attribute("contextRef").Value.Split('_');

                    if (ContextRefValue[0] == "asof")
                    {
                        contextref.PropPubStrToDate = ContextRefValue[1];
                        for (int i = 2; i < ContextRefValue.Length; i++)
                        {
                            // Segments containing this marker are skipped; the others become
                            // domains with an empty dimension and member and a zero hash.
                            if (!ContextRefValue[i].Contains("OOOOOOOO"))
                                DimDomLst.Add(new ClsDimDom { PropPubStrDimension = "", PropPubStrDimensionHashCode=0, PropPubStrDomain = ContextRefValue[i], PropPubStrDomainMember = "" });
                        }
                    }
                    else if (ContextRefValue[0] == "fromto")
                    {
                        contextref.PropPubStrToDate = ContextRefValue[1];
                        contextref.PropPubStrFromDate = ContextRefValue[2];
                        for (int i = 3; i < ContextRefValue.Length; i++)
                        {
                            if (!ContextRefValue[i].Contains("OOOOOOOO"))
                                DimDomLst.Add(new ClsDimDom { PropPubStrDimension = "", PropPubStrDimensionHashCode = 0, PropPubStrDomain = ContextRefValue[i], PropPubStrDomainMember = "" });
                        }
                    }
                    contextref.PropPubUnit = FactItem.Attribute("unitRef") != null ? FactItem.Attribute("unitRef").Value : "";
                    contextref.PropPubDecimals = FactItem.Attribute("decimals") != null ? FactItem.Attribute("decimals").Value : "";

                    contextref.PropPubStrPrimaryElement = FactItem.Name.LocalName;
                    ushort localnameint = 0;
                    // A name absent from the dictionary leaves the out value at 0, so its hash
                    // code is 0.
                    PubPropDictionary.TryGetValue(FactItem.Name.LocalName, out localnameint);
                    contextref.PropPubStrPrimaryElementHashCode = localnameint;
                    contextref.PropPubStrContextRef = FactItem.Attribute("contextRef").Value;
                    contextref.PropPubStrValue = FactItem.Value;
                    // Null when the id attribute is missing, whereas unit and decimals fall back
                    // to an empty string.
                    contextref.PropPubStrFootNoteId = FactItem.Attribute("id") != null ? FactItem.Attribute("id").Value : null;
                    contextref.PropPubLstDimDom = DimDomLst;
                    ContextRefLst.Add(contextref);
                }
                return ContextRefLst;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error in FunPubXBRLRendererProcessar() method.");
                // Callers get null rather than a partial list.
                return null;
            }
        }
    }
}
