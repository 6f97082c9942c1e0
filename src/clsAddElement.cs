/*
 * Places an extra part into the assembly and chains further parts onto it. clsRotation reads an
 * optional rotation from the XML node, and the part's transform gets that rotation first and then
 * a move from the assembly's first work point to the source occurrence's Connection_Element point.
 * After the .ipt is added, a nested addelement node is handled by a new instance, with the new
 * occurrence as its source. The nested call's result becomes this call's result.
 */
using System;
using Inventor;
using System.Xml;

namespace QuickStepControler
{
    class clsAddElement
    {
        #region Elements

        /// <summary>
        /// Places the part named by the ID attribute at the source occurrence's
        /// "Connection_Element" work point, then recurses into a nested addelement. Any failure is
        /// swallowed and false is returned.
        /// </summary>
        internal bool _addElement(Inventor.Application oApp, AssemblyDocument oAssyDoc, Inventor.ComponentOccurrence oOccSource, XmlNode xElement, string sPrjPath)
        {
            AssemblyComponentDefinition oAssyCompDef = oAssyDoc.ComponentDefinition;
            bool bAddElements = true;
            string sFileName = xElement.Attributes["ID"].Value;
            string sFileWithPath = sPrjPath + sFileName + ".ipt";

            // oMat starts as a new matrix from TransientGeometry. The rotation, when present, is
            // multiplied in before the translation.
            Matrix oMat = oAssyCompDef.Application.TransientGeometry.CreateMatrix();
            clsRotation oRotationChk = new clsRotation();
            bool bRotate = oRotationChk._chkForRotation(xElement);

            PartComponentDefinition PartCD;

            if (bRotate)
            {
                // The rotation centre defaults to the assembly's first work point. It is replaced
                // by the root point of the part's work axis named like the rotation attribute, as
                // written (for example "Rotation_Z"), if the part opens and has that axis.
                // Otherwise the empty catch keeps the default.
                Point pRotCenter = oAssyCompDef.WorkPoints[1].Point;
                Vector vAxis;
                Matrix oRotMat;
                try
                {
                    PartDocument oPartDoc = (PartDocument)oApp.Documents.Open(sFileWithPath, false);
                    WorkAxis oAxis = oPartDoc.ComponentDefinition.WorkAxes[oRotationChk.sAxleName];
                    pRotCenter = oAxis.Line.RootPoint;
                    // Passing true closes the part document without saving it, so only its axis
                    // was read.
                    oPartDoc.Close(true);
                }
                catch { }
                // iNumAxle picks the assembly work axis: 1 for x, 2 for y, 3 for z.
                vAxis = oAssyDoc.ComponentDefinition.WorkAxes[oRotationChk.iNumAxle].Line.Direction.AsVector();
                oRotMat = oApp.TransientGeometry.CreateMatrix();
                // The angle is given in degrees and converted to radians. For example, 90 gives 90
                // / 180 * π = π/2.
                oRotMat.SetToRotation(oRotationChk.dRotationAngle / 180 * Math.PI, vAxis, pRotCenter);
                oMat.MultiplyBy(oRotMat);
            }
                
            PartCD = (PartComponentDefinition)oOccSource.Definition;
            try
            {
                object oProxy;
                // The proxy gives the part's Connection_Element point in assembly coordinates, so
                // it can be compared with the assembly's own work point.
                oOccSource.CreateGeometryProxy(PartCD.WorkPoints["Connection_Element"], out oProxy);
                WorkPointProxy wPP = (WorkPointProxy)oProxy;

                Point pOC = oAssyDoc.ComponentDefinition.WorkPoints[1].Point;
                Point pOP = wPP.Point;

                // If the assembly point is at (0,0,0) and the connection point is at (5,0,2), the
                // part is moved by (5,0,2).
                Vector oTrans = pOC.VectorTo(pOP);

                Matrix oMove = oApp.TransientGeometry.CreateMatrix();
                // false keeps the rotation already held in the matrix and only sets its
                // translation.
                oMove.SetTranslation(oTrans, false);
                oMat.MultiplyBy(oMove);

                ComponentOccurrence oAddOcc = oAssyDoc.ComponentDefinition.Occurrences.Add(sFileWithPath, oMat);


                XmlNode xAddEle = null;
                try
                {
                    // Only the first addelement child is followed. Its part is positioned against
                    // the occurrence just added, so the parts form a chain.
                    xAddEle = xElement.SelectSingleNode("addelement");
                    if (xAddEle != null)
                    {
                        clsAddElement oAddEle = new clsAddElement();
                        bAddElements = oAddEle._addElement(oApp, oAssyDoc, oAddOcc, xAddEle, sPrjPath);
                    }
                }
                catch { }

            }
            catch { bAddElements = false; }
            // This is true unless placing this part failed, or a nested call returned false.
            return bAddElements;
        }
        #endregion
    }
}
