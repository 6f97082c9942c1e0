/*
 * Looks for a rotation instruction among an XML element's attributes and reports it through public
 * fields. The first attribute whose name starts with "rotation", ignoring case, gives the axis
 * from the text after its first underscore and the angle in degrees from its value. Problems are
 * recorded in sErrMsg rather than thrown. Callers read sAxleName, iNumAxle and dRotationAngle
 * after _chkForRotation returns true.
 */
using System;
using System.Xml;
using System.Globalization;

namespace QuickStepControler
{
    class clsRotation
    {
        #region Rotation

        internal bool _chkForRotation(XmlNode xNodeRot)
        {
            bool bTurnAround = false;
            // These fields are cleared on each call, but sAxleName is not: it keeps the previous
            // name when no rotation attribute is found.
            iNumAxle = 0;
            dRotationAngle = 0;
            sErrMsg = "";

            XmlAttribute xATurn = null;

            try
            {
                // Only the first matching attribute is used; any later rotation attributes are
                // ignored.
                foreach (XmlAttribute xA in xNodeRot.Attributes)
                {
                    if (xA.Name.ToLower().StartsWith("rotation"))
                    {
                        xATurn = xA;
                        sAxleName = xA.Name;
                        bTurnAround = true;
                        break;
                    }
                }
            }
            catch { }

            
            if (bTurnAround)
            {
                string sAxle = "";
                try
                {
                    // For example, "Rotation_Y" gives "y" and then iNumAxle 2. A name with no
                    // underscore throws here and leaves sAxle as "", so the axis check below
                    // replaces this message with its own.
                    string[] sTmp = xATurn.Name.ToLower().Split('_');
                    sAxle = sTmp[1].ToLower();
                }
                catch
                {
                    sErrMsg = "Fehlerhafte Definition des XML Rotationsknotens: " + xATurn.Name;
                }

                if (sAxle == "x")
                {
                    iNumAxle = 1;
                }
                else if (sAxle == "y")
                {

                    iNumAxle = 2;
                }
                else if (sAxle == "z")
                {
                    iNumAxle = 3;
                }
                else
                {
                    sErrMsg = "Fehlerhafte Definition der Drehachse im XML Rotationsknoten: " + xATurn.Name;
                }
                // Only the exact text "0" turns rotation off. A value of "0.0" still returns true,
                // with an angle of 0.
                if (xATurn.Value.Trim() == "0")
                    bTurnAround = false;

                if (bTurnAround)
                {
                    try
                    {
                        // If the angle cannot be parsed, the method still returns true, with
                        // dRotationAngle left at 0.
                        dRotationAngle = _getDoubleValue(xATurn.Value);
                    }
                    catch
                    {
                        sErrMsg = "Fehlerhafte Definition des Drehwinkels im XML Rotationsknoten: " + xATurn.Name;
                    }
                }
            }

            return bTurnAround;
        }

        /// <summary>
        /// The value is parsed with en-US rules, so "90.5" gives 90.5 on any system culture.
        /// </summary>
        private double _getDoubleValue(string sValue)
        {
            System.Globalization.CultureInfo cInfo = new System.Globalization.CultureInfo("en-US");
            System.Globalization.NumberFormatInfo nInfo = cInfo.NumberFormat;
            double dValue = double.Parse(sValue, nInfo);
            return dValue;
        }

        internal string sAxleName = "";
        internal int iNumAxle = 0;
        internal double dRotationAngle = 0;
        internal string sErrMsg = "";

        #endregion
    }
}
