using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace WelmeTro
{
   /// <summary>
   /// Renumbers every xbrli:context in document order as Ctx_1, Ctx_2 and so on, and writes the
   /// result to InsPath + InsFileNew. The original file is left as it was.
   /// </summary>
   public class ClsInstanceContextNameChange
    {
        /// <summary>
       /// Renumbers the context ids of an Xbrl instance file and writes the result to a new file
        /// </summary>
        public void ChangeContextName(string InsPath,string InsNameOrg,string InsFileNew,out bool isSuccess)
        {
            isSuccess = false;
            try {
                string cName = string.Empty;
                string str = string.Empty;
                string orgInsFilePath = InsPath + InsNameOrg;
                string newInsFilePath = InsPath + InsFileNew;
                int initId = 0;
                XmlDocument OrgINSDoc = new XmlDocument();
                OrgINSDoc.Load(orgInsFilePath);
                XmlNodeList contexts = OrgINSDoc.GetElementsByTagName("xbrli:context");
                // Replacement works on the raw file text rather than the parsed DOM, so every
                // quoted occurrence of an old id is renamed, including references from facts.
                str = File.ReadAllText(orgInsFilePath);
                foreach (XmlNode context in contexts)
                {
                    string name = String.Empty;
                    initId = initId + 1;
                    // The new id carries \uFFFF, which no XML text can hold, until every old id is
                    // replaced, so a later old id such as "Ctx_1" never matches a new one.
                    name = @"'Ctx_" + initId.ToString() + "\uFFFF'";
                    if (context.Attributes["id"] != null)
                        cName = Convert.ToString(context.Attributes["id"].Value);
                    // Single- and double-quoted occurrences are both rewritten. The new id is
                    // always written in single quotes.
                    if (str.Contains("'" + cName + "'"))
                    {
                        str = str.Replace("'" + cName + "'", name);
                    }
                    if (str.Contains(@"""" + cName + @""""))
                    {
                        str = str.Replace(@"""" + cName + @"""", name);
                    }

                }
                str = str.Replace("\uFFFF", "");
                // Any existing output file is replaced.
                if (File.Exists(newInsFilePath))
                {
                    File.Delete(newInsFilePath);
                    File.WriteAllText(newInsFilePath, str);
                    isSuccess = true;
                }
                else
                {
                    File.WriteAllText(newInsFilePath, str);
                    isSuccess = true;
                }
            } catch (Exception ex) {
                isSuccess = false;
                throw ex;
            }
       
        }

    }
}
