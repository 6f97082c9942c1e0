/*
 * Checks that every part file named by an order XML exists in the project folder. Names come from
 * clsConfigGlobals (end pieces, bodies, walls) and from the carrier nodes, their kontakte children
 * and each one's nested addelement chain. The names are collected into sListParts first. Only
 * after that does chkIfPartsThere test each name plus ".ipt" and fill sListMissing. If any file is
 * missing, the lines are written to a .err file beside the XML and the check returns false.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;

namespace QuickStepControler
{
    class clsChkConfiguration
    {
        #region Fields

        /// <summary>
        /// Part names without path or extension, in the order they were read. Duplicates are kept,
        /// so a file that is missing and named twice is reported twice.
        /// </summary>
        internal List<string> sListParts = null;
        /// <summary>
        /// Each entry is "MISSING FILE: " followed by the full path that was tested.
        /// </summary>
        internal List<string> sListMissing = null;

        #endregion

        #region Methods

        internal bool chkParts(Inventor.Application oAp, string sXML, string sPrjPath)
        {
            // Both lists are recreated on each call, so results from an earlier order do not carry
            // over.
            sListParts = new System.Collections.Generic.List<string>();
            sListMissing = new System.Collections.Generic.List<string>();

            clsConfigGlobals oConfig = new clsConfigGlobals();
            try
            {
                // If the XML cannot be loaded or a required node is absent, this returns false
                // without writing any report.
                oConfig._getNameAndFormat(sXML);
            }
            catch { return false; }

            // addToList skips "0", which clsConfigGlobals stores for an absent second end piece.
            // It also skips "", which stays in the end-piece fields when the connector type does
            // not start with "uni".
            addToList(oConfig._sEndPiceMaleStart1);
            addToList(oConfig._sEndPiceMaleEnd1);
            addToList(oConfig._sEndPiceMaleStart2);
            addToList(oConfig._sEndPiceMaleEnd2);
            addToList(oConfig._sEndPiceFemaleStart1);
            addToList(oConfig._sEndPiceFemaleEnd1);
            addToList(oConfig._sEndPiceFemaleStart2);
            addToList(oConfig._sEndPiceFemaleEnd2);

            addToList(oConfig._sBodyMale);
            addToList(oConfig._sBodyFemale);
            addToList(oConfig._sWallMale);
            addToList(oConfig._sWallFemale);
            
            oConfig = null;

            
            // The same file is loaded a second time to read the carrier nodes.
            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(sXML);

            // Each of the four loops follows the same pattern: the carrier's ID, then each
            // kontakte child's ID, then that child's addelement chain.
            foreach (XmlNode xFemale in xDoc.SelectNodes("/daten/traegerbuchsenseite"))
            {
                string sFemaleFile = xFemale.Attributes["ID"].Value;
                sListParts.Add(sFemaleFile);
                foreach (XmlNode xFemaleKontakt in xFemale.SelectNodes("kontakte"))
                {
                    string sFemaleKontaktFile = xFemaleKontakt.Attributes["ID"].Value;
                    sListParts.Add(sFemaleKontaktFile);
                    try
                    {
                        XmlNode xEle = xFemaleKontakt.SelectSingleNode("addelement");
                        // When there is no addelement, xEle is null and chkAdditionalElements
                        // throws, which the catch turns into "nothing to add".
                        chkAdditionalElements(xEle);
                    }
                    catch { }
                }
            }

            // This is the second-row variant of the socket-side carriers; there may be none of
            // these nodes.
            foreach (XmlNode xFemale in xDoc.SelectNodes("/daten/traegerbuchsenseitemodul2"))
            {
                string sFemaleFile = xFemale.Attributes["ID"].Value;
                sListParts.Add(sFemaleFile);
                foreach (XmlNode xFemaleKontakt in xFemale.SelectNodes("kontakte"))
                {
                    string sFemaleKontaktFile = xFemaleKontakt.Attributes["ID"].Value;
                    sListParts.Add(sFemaleKontaktFile);
                    try
                    {
                        XmlNode xEle = xFemaleKontakt.SelectSingleNode("addelement");
                        chkAdditionalElements(xEle);
                    }
                    catch { }
                }
            }

            foreach (XmlNode xMale in xDoc.SelectNodes("/daten/traegersteckerseite"))
            {
                string sMaleFile = xMale.Attributes["ID"].Value;
                sListParts.Add(sMaleFile);
                foreach (XmlNode xMaleKontakt in xMale.SelectNodes("kontakte"))
                {
                    string sMaleKontaktFile = xMaleKontakt.Attributes["ID"].Value;
                    sListParts.Add(sMaleKontaktFile);

                    try
                    {
                        XmlNode xEle = xMaleKontakt.SelectSingleNode("addelement");
                        chkAdditionalElements(xEle);
                    }
                    catch { }
                }

            }

            foreach (XmlNode xMale in xDoc.SelectNodes("/daten/traegersteckerseitemodul2"))
            {
                string sMaleFile = xMale.Attributes["ID"].Value;
                sListParts.Add(sMaleFile);
                foreach (XmlNode xMaleKontakt in xMale.SelectNodes("kontakte"))
                {
                    string sMaleKontaktFile = xMaleKontakt.Attributes["ID"].Value;
                    sListParts.Add(sMaleKontaktFile);

                    try
                    {
                        XmlNode xEle = xMaleKontakt.SelectSingleNode("addelement");
                        chkAdditionalElements(xEle);
                    }
                    catch { }
                }

            }

            
            xDoc = null;

            // This runs only after every name is collected, so each one is checked exactly once
            // per entry in the list.
            chkIfPartsThere(sPrjPath);

            if (sListMissing.Count > 0)
            {
                // The extension is replaced whatever its case, so "order.XML" gets "order.err".
                string sReportName = Path.ChangeExtension(sXML, ".err");
                // Any report from an earlier run is overwritten.
                writeReport(sReportName);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Follows the chain depth first. For example, A containing B containing C adds A, B, C in
        /// that order. The recursion ends when the innermost lookup returns null.
        /// </summary>
        private void chkAdditionalElements(XmlNode xAdd)
        {
            string sEleFile = xAdd.Attributes["ID"].Value;
            sListParts.Add(sEleFile);
            try
            {
                XmlNode xEle = xAdd.SelectSingleNode("addelement");
                chkAdditionalElements(xEle);
            }
            catch { }

        }

        private void addToList(string sName)
        {
            // "0" marks an absent optional end piece and "" marks a value that was never read;
            // neither names a file.
            if (sName != "0" && sName != "")
                sListParts.Add(sName);
        }

        /// <summary>
        /// The path is joined by plain concatenation, so sPath needs its trailing separator. For
        /// example, "D:/prj/" and "X" give "D:/prj/X.ipt".
        /// </summary>
        private void chkIfPartsThere(string sPath)
        {
            for (int i = 0; i < sListParts.Count; i++)
            {
                if (!File.Exists(sPath + sListParts[i] + ".ipt"))
                {
                    sListMissing.Add("MISSING FILE: " + sPath + sListParts[i] + ".ipt");
                }

            }

        }

        private void writeReport(string sRepName)
        {
            // false truncates any existing file. The text is written in the system's default ANSI
            // encoding.
            StreamWriter oWrite = new StreamWriter(sRepName, false, System.Text.Encoding.Default);
            for (int i = 0; i < sListMissing.Count;i++ )
                oWrite.WriteLine(sListMissing[i]);
            oWrite.Close();
            oWrite = null;
        }


        #endregion
    }
}
