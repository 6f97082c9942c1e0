/*
 * Reads the global settings of an order XML into read-only properties: configuration name, output
 * format, module IDs, bodies, walls, and a rest width. Depending on the connector type, it also
 * reads end pieces or frames. _getNameAndFormat must be called before any property is read; until
 * then each one holds its initial value. A missing required node makes that call throw. Missing
 * optional nodes fall back to "0" for names and 0 for numbers. The connector type defaults to
 * "uniq" when its node is absent.
 */
using System;
using System.Xml;
using System.Diagnostics;

namespace QuickStepControler
{
    class clsConfigGlobals
    {
        #region Properties

        /// <summary>
        /// These are the EmptySpace attributes of the end-piece nodes. Each stays 0 when the
        /// attribute is missing or cannot be parsed.
        /// </summary>
        internal double _dEndPiceMaleEnd1Dist
        {
            get { return dEndPiceMaleEnd1Dist; }
        }
        internal double _dEndPiceMaleEnd2Dist
        {
            get { return dEndPiceMaleEnd2Dist; }
        }
        internal double _dEndPiceFemaleEnd1Dist
        {
            get { return dEndPiceFemaleEnd1Dist; }
        }
        internal double _dEndPiceFemaleEnd2Dist
        {
            get { return dEndPiceFemaleEnd2Dist; }
        }

        private double dEndPiceMaleEnd1Dist = 0;
        private double dEndPiceMaleEnd2Dist = 0;
        private double dEndPiceFemaleEnd1Dist = 0;
        private double dEndPiceFemaleEnd2Dist = 0;

        /// <summary>
        /// This stays null until _getNameAndFormat runs, and is then either the connectortype ID or
        /// "uniq".
        /// </summary>
        private string sConnectorType;
        internal string _sConnectorType
        {
            get { return sConnectorType; }
        }
        

        private string sFileNameKonfig;
        internal string _sFileNameKonfig
        {
            get { return sFileNameKonfig; }
        }

        /// <summary>
        /// The value includes the leading dot: an ID of "stp" is stored as ".stp".
        /// </summary>
        private string sFormatKonfig = "";
        internal string _sFormatKonfig
        {
            get { return sFormatKonfig; }
        }

        private string sFileNameMale = "";
        internal string _sFileNameMale
        {
            get { return sFileNameMale; }
        }
        
        private string sFileNameFemale = "";
        internal string _sFileNameFemale
        {
            get { return sFileNameFemale; }
        }
        
        private string sValMale = "";
        internal string _sValMale
        {
            get { return sValMale; }
        }
        
        private string sValFemale = "";
        internal string _sValFemale
        {
            get { return sValFemale; }
        }

        /// <summary>
        /// The end-piece names take three kinds of value. A start or end 1 name is an ID. A second
        /// name is "0" when its node is absent. All of them stay "" when the connector type does
        /// not start with "uni".
        /// </summary>
        private string sEndPiceMaleStart1 = "";
        internal string _sEndPiceMaleStart1
        {
            get { return sEndPiceMaleStart1; }
        }
        
        private string sEndPiceMaleStart2 = "";
        internal string _sEndPiceMaleStart2
        {
            get { return sEndPiceMaleStart2; }
        }
        
        private string sEndPiceMaleEnd1 = "";
        internal string _sEndPiceMaleEnd1
        {
            get { return sEndPiceMaleEnd1; }
        }
        
        private string sEndPiceMaleEnd2 = "";
        internal string _sEndPiceMaleEnd2
        {
            get { return sEndPiceMaleEnd2; }
        }

        private string sEndPiceFemaleEnd1 = "";
        internal string _sEndPiceFemaleEnd1
        {
            get { return sEndPiceFemaleEnd1; }
        }
        
        private string sEndPiceFemaleEnd2 = "";
        internal string _sEndPiceFemaleEnd2
        {
            get { return sEndPiceFemaleEnd2; }
        }
        
        private string sEndPiceFemaleStart1 = "";
        internal string _sEndPiceFemaleStart1
        {
            get { return sEndPiceFemaleStart1; }
        }
        private string sEndPiceFemaleStart2 = "";
        internal string _sEndPiceFemaleStart2
        {
            get { return sEndPiceFemaleStart2; }
        }

        /// <summary>
        /// These hold the end-piece nodes themselves, so callers can read further attributes from
        /// them. A second node stays null when it is absent. All of them stay null for connector
        /// types other than "uni…".
        /// </summary>
        internal XmlNode xmlEndPiceMaleStart1 = null;
        internal XmlNode xmlEndPiceMaleStart2 = null;
        internal XmlNode xmlEndPiceMaleEnd1 = null;
        internal XmlNode xmlEndPiceMaleEnd2 = null;
        internal XmlNode xmlEndPiceFemaleStart1 = null;
        internal XmlNode xmlEndPiceFemaleStart2 = null;
        internal XmlNode xmlEndPiceFemaleEnd1 = null;
        internal XmlNode xmlEndPiceFemaleEnd2 = null;

        /// <summary>
        /// This is set to "0" on every call, and replaced only for connector types starting with
        /// "dire".
        /// </summary>
        private string sFrameMale = "";
        internal string _sFrameMale
        {
            get { return sFrameMale; }
        }
        
        private string sFrameFemale = "";
        internal string _sFrameFemale
        {
            get { return sFrameFemale; }
        }

        private string sFrameMale2 = "";
        internal string _sFrameMale2
        {
            get { return sFrameMale2; }
        }
        
        private string sFrameFemale2 = "";
        internal string _sFrameFemale2
        {
            get { return sFrameFemale2; }
        }
        
        private string sBodyMale = "";
        internal string _sBodyMale
        {
            get { return sBodyMale; }
        }
        
        private string sBodyFemale = "";
        internal string _sBodyFemale
        {
            get { return sBodyFemale; }
        }

        private string sWallMale = "";
        internal string _sWallMale
        {
            get { return sWallMale; }
        }
        
        private string sWallFemale = "";
        internal string _sWallFemale
        {
            get { return sWallFemale; }
        }

        /// <summary>
        /// This is true when at least one traegersteckerseitemodul2 node exists. It is set only for
        /// "uni…" and "dire…" types; any other type leaves it false.
        /// </summary>
        private bool b2ndRow = false;
        internal bool _b2ndRow
        {
            get { return b2ndRow; }
        }

        /// <summary>
        /// This comes from the restbreite ID, parsed with en-US rules. It is 0 when the node is
        /// missing or the value cannot be parsed.
        /// </summary>
        private double dRest = 0;
        internal double _dRest
        {
            get { return dRest; }
        }

        #endregion

        #region Methods
        internal void _getNameAndFormat(string sXmlName)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(sXmlName);
            
            // This node is required: if it is missing, SelectSingleNode returns null and the
            // Attributes access throws out of the method.
            XmlNode xNodeName = xDoc.SelectSingleNode("/daten/namekonfiguration");
            sFileNameKonfig = xNodeName.Attributes["ID"].Value;
            Debug.Print("ZIP-Name : " + sFileNameKonfig);

            // The default is set first, so a missing connectortype node leaves "uniq", and that
            // starts with "uni".
            sConnectorType = "uniq";
            try
            {
                xNodeName = xDoc.SelectSingleNode("/daten/connectortype");
                sConnectorType = xNodeName.Attributes["ID"].Value;
            }
            catch { }


            XmlNode xNodeFormat = xDoc.SelectSingleNode("/daten/formatkonfiguration");
            // The format node is required as well, and a dot is prefixed to it.
            sFormatKonfig = "." + xNodeFormat.Attributes["ID"].Value;
            Debug.Print("FileType : " + sFormatKonfig);


            XmlNode xNodeFileMale = xDoc.SelectSingleNode("/daten/modulidsteckerseite");
            sFileNameMale = xNodeFileMale.Attributes["ID"].Value;
            Debug.Print("CAD-Name Stecker : " + sFileNameMale);


            XmlNode xNodeFileFemale = xDoc.SelectSingleNode("/daten/modulidbuchseseite");
            sFileNameFemale = xNodeFileFemale.Attributes["ID"].Value;
            Debug.Print("CAD-Name Buchse : " + sFileNameFemale);
            

            XmlNode xNodeValMale = xDoc.SelectSingleNode("/daten/bestelltsteckerseite");
            sValMale = xNodeValMale.Attributes["ID"].Value;
            Debug.Print("Männchen : " + sValMale);

            
            XmlNode xNodeValFemale = xDoc.SelectSingleNode("/daten/bestelltbuchseseite");
            sValFemale = xNodeValFemale.Attributes["ID"].Value;
            Debug.Print("Weibchen : " + sValFemale);
            

            XmlNode xNodeBodyMale = xDoc.SelectSingleNode("/daten/gehaeusesteckerseite");
            sBodyMale = xNodeBodyMale.Attributes["ID"].Value;
            Debug.Print("Gehäuse Stecker : " + sBodyMale);

            XmlNode xNodeBodyFemale = xDoc.SelectSingleNode("/daten/gehaeusebuchsenseite");
            sBodyFemale = xNodeBodyFemale.Attributes["ID"].Value;
            Debug.Print("Gehäuse Buchse : " + sBodyFemale);


            XmlNode xNodeWallMale = xDoc.SelectSingleNode("/daten/schutzwandsteckerseite");
            sWallMale = xNodeWallMale.Attributes["ID"].Value;
            Debug.Print("Schutzwand Stecker : " + sWallMale);

            XmlNode xNodeWallFemale = xDoc.SelectSingleNode("/daten/schutzwandbuchsenseite");
            sWallFemale = xNodeWallFemale.Attributes["ID"].Value;
            Debug.Print("Schutzwand Buchse : " + sWallFemale);
            

            // The match ignores case, so "Uniq" and "UNIVERSAL" both take this branch. A type
            // matching neither "uni" nor "dire" reads no end pieces and no frames.
            if (sConnectorType.ToLower().StartsWith("uni"))
            {

                
                // The first start node is required: indexing past the end of the list gives null,
                // and reading its Attributes then throws.
                xmlEndPiceMaleStart1 = xDoc.SelectNodes("/daten/endstuecksteckerseitestart")[0];
                sEndPiceMaleStart1 = xmlEndPiceMaleStart1.Attributes["ID"].Value;
                Debug.Print("Endstück Stecker Start 1 : " + sEndPiceMaleStart1);

                try
                {
                    // The second node is optional: a null node throws inside the try, and the
                    // catch stores "0".
                    xmlEndPiceMaleStart2 = xDoc.SelectNodes("/daten/endstuecksteckerseitestart")[1];
                    sEndPiceMaleStart2 = xmlEndPiceMaleStart2.Attributes["ID"].Value;
                    Debug.Print("Endstück Stecker Start 2 : " + sEndPiceMaleStart2);
                }
                catch
                {
                    sEndPiceMaleStart2 = "0";
                    Debug.Print("Endstück Stecker Start 2 : KEIN ENDSTÜCK");
                }

                

                // The first end node is required, like the first start node.
                xmlEndPiceMaleEnd1 = xDoc.SelectNodes("/daten/endstuecksteckerseiteend")[0];
                sEndPiceMaleEnd1 = xmlEndPiceMaleEnd1.Attributes["ID"].Value;
                try
                {
                    // EmptySpace is optional and is parsed with en-US rules, like restbreite. A
                    // missing or unparsable value keeps the distance at 0.
                    dEndPiceMaleEnd1Dist = _getDoubleValue(xmlEndPiceMaleEnd1.Attributes["EmptySpace"].Value);
                }
                catch { }
                Debug.Print("Endstück Stecker End 1 : " + sEndPiceMaleEnd1);
                
                // If the second end node exists but its EmptySpace is bad, the inner catch keeps
                // the name and leaves the distance at 0.
                try
                {
                    xmlEndPiceMaleEnd2 = xDoc.SelectNodes("/daten/endstuecksteckerseiteend")[1];
                    sEndPiceMaleEnd2 = xmlEndPiceMaleEnd2.Attributes["ID"].Value;
                    try
                    {
                        dEndPiceMaleEnd2Dist = _getDoubleValue(xmlEndPiceMaleEnd2.Attributes["EmptySpace"].Value);
                    }
                    catch { }
                    Debug.Print("Endstück Stecker End 2 : " + sEndPiceMaleEnd2);
                }
                catch
                {
                    sEndPiceMaleEnd2 = "0";
                    Debug.Print("Endstück Stecker End 2 : KEIN ENDSTÜCK");
                }
                


                // The socket side follows the same rules as the plug side: the first node is
                // required, and a second one falls back to "0".
                xmlEndPiceFemaleStart1 = xDoc.SelectNodes("/daten/endstueckbuchsenseitestart")[0];
                sEndPiceFemaleStart1 = xmlEndPiceFemaleStart1.Attributes["ID"].Value;
                Debug.Print("Endstück Buchse Start 1 : " + sEndPiceFemaleStart1);

                try
                {
                    xmlEndPiceFemaleStart2 = xDoc.SelectNodes("/daten/endstueckbuchsenseitestart")[1];
                    sEndPiceFemaleStart2 = xmlEndPiceFemaleStart2.Attributes["ID"].Value;
                    Debug.Print("Endstück Buchse Start 2 : " + sEndPiceFemaleStart2);
                }
                catch
                {
                    sEndPiceFemaleStart2 = "0";
                    Debug.Print("Endstück Buchse Start 2 : KEIN ENDSTÜCK");
                }
                

                xmlEndPiceFemaleEnd1 = xDoc.SelectNodes("/daten/endstueckbuchsenseiteend")[0];
                sEndPiceFemaleEnd1 = xmlEndPiceFemaleEnd1.Attributes["ID"].Value;
                try
                {
                    dEndPiceFemaleEnd1Dist = _getDoubleValue(xmlEndPiceFemaleEnd1.Attributes["EmptySpace"].Value);
                }
                catch { }
                Debug.Print("Endstück Buchse End 1 : " + sEndPiceFemaleEnd1);

                try
                {
                    xmlEndPiceFemaleEnd2 = xDoc.SelectNodes("/daten/endstueckbuchsenseiteend")[1];
                    sEndPiceFemaleEnd2 = xmlEndPiceFemaleEnd2.Attributes["ID"].Value;
                    try
                    {
                        dEndPiceFemaleEnd2Dist = _getDoubleValue(xmlEndPiceFemaleEnd2.Attributes["EmptySpace"].Value);
                    }
                    catch { }
                    Debug.Print("Endstück Buchse End 2 : " + sEndPiceFemaleEnd2);
                }
                catch
                {
                    sEndPiceFemaleEnd2 = "0";
                    Debug.Print("Endstück Buchse End 2 : KEIN ENDSTÜCK");
                }

                // The second row is detected from plug-side module-2 carriers only.
                if (xDoc.SelectNodes("/daten/traegersteckerseitemodul2").Count == 0)
                    b2ndRow = false;
                else
                    b2ndRow = true;

            }
            

            // The frames are reset on every call, so they read "0" unless the "dire" branch below
            // replaces them.
            sFrameMale = "0";
            sFrameFemale = "0";
            if (sConnectorType.ToLower().StartsWith("dire"))
            {
                // For "dire…" types both frame nodes are required; a missing one throws out of the
                // method.
                XmlNode xframeM = xDoc.SelectNodes("/daten/rahmensteckerseite")[0];
                sFrameMale = xframeM.Attributes["ID"].Value;

                XmlNode xframeF = xDoc.SelectNodes("/daten/rahmenbuchsenseite")[0];
                sFrameFemale = xframeF.Attributes["ID"].Value;
                
                if (xDoc.SelectNodes("/daten/traegersteckerseitemodul2").Count == 0)
                    b2ndRow = false;
                else
                    b2ndRow = true;
            }
            // The whole rest-width step is optional: a missing node or an unparsable value leaves
            // 0.
            try
            {
                XmlNode xNodeRest = xDoc.SelectNodes("/daten/restbreite")[0];
                string sRest = xNodeRest.Attributes["ID"].Value;
                Debug.Print("Rest : " + sRest);
                dRest = _getDoubleValue(sRest);
            }
            catch
            {
                dRest = 0;
            }

            xDoc = null;
        }

        /// <summary>
        /// The value is parsed with en-US rules whatever the machine's culture. "12.5" gives 12.5,
        /// while "12,5" gives 125 because the comma is read as a thousands separator.
        /// </summary>
        private double _getDoubleValue(string sValue)
        {
            System.Globalization.CultureInfo cInfo = new System.Globalization.CultureInfo("en-US");
            System.Globalization.NumberFormatInfo nInfo = cInfo.NumberFormat;
            double dValue = double.Parse(sValue, nInfo);
            return dValue;
        }
        #endregion
    } 
}
