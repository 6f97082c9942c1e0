/*
 * Builds an Inventor assembly from an XML description by inserting part files from a project
 * folder and placing them with transformation matrices. _addElementToAssy must run first, because
 * it stores the application, the assembly and the folder path that every other method reads. It
 * walks the carrier nodes, calls addCarrier for each one, and then calls addPin for each contact
 * node under it. addCarrier leaves oOcc pointing at the newest carrier and widens the shared X/Y
 * extent fields. The frame, start, end and move helpers later read those extents to place end
 * pieces and to recenter the whole assembly.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms.Design;

using System.Windows.Forms;
using Inventor;
using System.Xml;

namespace QuickStepControler
{
    class clsAddCarrierAndPins
    {

       /// <summary>
       /// Set only by _addElementToAssy, from the Parent of the assembly passed in, and used for
       /// every document open and geometry object created later.
       /// </summary>
       private Inventor.Application _oApp = default(Inventor.Application);
        private Inventor.AssemblyDocument _oAssyDoc = default(Inventor.AssemblyDocument);

        /// <summary>
        /// The most recently inserted occurrence. addPin reads work points from it, so pins always
        /// attach to the carrier added just before them.
        /// </summary>
        private ComponentOccurrence oOcc = null;
        /// <summary>
        /// File names are built by plain concatenation (path + name + ".ipt"), so this value needs
        /// its trailing directory separator.
        /// </summary>
        private string sProjectPath = "";

      /// <summary>
      /// Counts successful addCarrier calls. It is never reset, so repeated imports keep adding to
      /// it.
      /// </summary>
      internal  int iNumCarrier = 0;

      /// <summary>
      /// Running X extent of all inserted carriers, starting at 0. The max also serves as the
      /// insertion X of the next carrier, so carriers line up side by side along X.
      /// </summary>
      internal  double _dXallCarrierMax = 0;
      internal  double _dXallCarrierMin = 0;

      /// <summary>
      /// Running Y extent of the carriers, used by _moveAllToZero to find the vertical center.
      /// </summary>
      internal double _dYallCarrierMin = 0;
      internal double _dYallCarrierMax = 0;

        /// <summary>
        /// sXmlMainNode is an XPath selecting the carrier nodes. Each match needs an ID attribute
        /// and may have "kontakte" children, each with its own ID.
        /// </summary>
        internal void _addElementToAssy(AssemblyDocument oDoc, string sXmlName, string sXmlMainNode,string sUserPropRotation,  string sCadPath)
        {
            _oApp = oDoc.Parent;
            _oAssyDoc = oDoc;

            sProjectPath = sCadPath;

            // XML Datei einlesen und die entsprechenden Elemente in den uebergebenen Baugruppenpfad einladen

            XmlDocument xmldoc = new XmlDocument();
            // Without a resolver, no external DTDs or entities are fetched while the file loads.
            xmldoc.XmlResolver = null;

            xmldoc.Load(sXmlName);

            // The third path segment names the carrier kind, so the XPath needs at least three
            // segments. For "/root/traegerbuchsenseite" the split gives ["", "root",
            // "traegerbuchsenseite"].
            string[] sTraeger = sXmlMainNode.Split('/');



	    foreach( XmlNode  node in xmldoc.SelectNodes(sXmlMainNode))
	    {

              string sTraegerID = node.Attributes["ID"].Value;

	      Debug.Print("Träger "+sTraeger[2]+" ID: "+sTraegerID);

              double dY_Axis_Rot = 0;  

              // Only socket-side carriers can carry a Y rotation or be swapped for a substitute
              // part.
              if (sTraeger[2].Contains("traegerbuchsenseite"))
              {
                     XmlNode xnode = null;
                     try
                     {

                        // If the attribute is absent, the indexer returns null and reading .Value
                        // throws. The empty catch swallows that, xnode stays null, and the
                        // substitute lookup below runs. A present but unparsable value leaves
                        // xnode set, keeps the rotation at 0 and skips the substitute.
                        xnode = node.Attributes["rotation_y"];
                        dY_Axis_Rot = _getDoubleValue(xnode.Value);

                     }
                     catch {}
                     if (xnode ==null) 
                     {

                         // An empty result means there is no substitute, so the original ID is
                         // kept.
                         string sPos = chkSubstitute(sTraegerID);

                         if (sPos !="") sTraegerID=sPos;
                     }

               }

               addCarrier(sTraegerID,dY_Axis_Rot);
               // Pin numbers start at 1 for every carrier. They choose the carrier work point
               // "P01", "P02" and so on, and pin 2 gets special rotation handling in addPin.
               int iPinCnt = 1;

                   foreach( XmlNode  n_Pin in node.SelectNodes("kontakte"))
                   {
                     string sPinID = n_Pin.Attributes["ID"].Value;
                      Debug.Print("Pin #: "+iPinCnt.ToString() + "  Pin ID: " + sPinID+"   Carrier:"+oOcc.Name);


              		 addPin(sPinID, iPinCnt,n_Pin,sUserPropRotation,dY_Axis_Rot);
		              iPinCnt++;
                   }


     	}

        xmldoc = null;
    }


       /// <summary>
       /// Opens the part without showing it and reads its MotherSubstitute property. A missing
       /// property or any read error yields "". The document is closed with the skip-save flag, so
       /// nothing is written back.
       /// </summary>
       private string  chkSubstitute(string sName)
       {
               string resSub = "";
               Document oDoc = _oApp.Documents.Open(sProjectPath  + sName + ".ipt", false);

               try
               {
                    
                   resSub = oDoc.PropertySets[4]["MotherSubstitute"].Value.ToString();
                    Debug.Print("************************** " + resSub);
               }
               catch
               {
                   resSub = ""; 
               }
               oDoc.Close(true);
               return resSub;
       }

        /// <summary>
        /// Inserts the carrier at the current right edge (_dXallCarrierMax, 0, 0), optionally turns
        /// it half a turn, and then grows the shared extents from its range box.
        /// </summary>
        internal void addCarrier(string sElementName, double dRot180Y = 0)
        {

            string filename = sProjectPath + sElementName + ".ipt";
         

            Matrix mtxTidentity = _oApp.TransientGeometry.CreateMatrix();

            Vector vecLoc = _oApp.TransientGeometry.CreateVector(_dXallCarrierMax, 0.0, 0.0);
            mtxTidentity.SetTranslation(vecLoc, false);

            oOcc = _oAssyDoc.ComponentDefinition.Occurrences.Add(filename, mtxTidentity);         

            // Änderung 6.2.2014 für Rotationsposition der Camcontroller

            if (dRot180Y != 0)
            {
                // The part is opened separately so its Rotation_Y work axis can be read. The
                // rotation only happens when the axis exists; otherwise the catch leaves the
                // translated placement unchanged.
                PartDocument oPrt = (PartDocument)_oApp.Documents.Open(filename, false);
                //
                // Rotation im Uhrzeigersinn vom Y_Axis_Rot von dRot um den mittelpunkt der Hauptoeffnung
                PartComponentDefinition TempPartDef = oPrt.ComponentDefinition;

                try
                {

                    Point pRotCenter = TempPartDef.WorkAxes["Rotation_Y"].Line.RootPoint; 
                    // Shifts the axis point by half the current right edge. With a root X of 1.0
                    // and _dXallCarrierMax of 4.0, the center X becomes 1 - 2 + 4 = 3.0.
                    pRotCenter.X = pRotCenter.X - _dXallCarrierMax/2 + _dXallCarrierMax; // Mittelpunkt der Baugruppe -> Mittelpunkt Bezugsebene -> Rotation um diesn Bezugspunkt
                    Vector rotaxis = _oAssyDoc.ComponentDefinition.WorkAxes[2].Line.Direction.AsVector();

                    Matrix rotMatrix = _oApp.TransientGeometry.CreateMatrix();
                    rotMatrix.SetToRotation(System.Math.PI, rotaxis, pRotCenter);

                    // Replaces the translation-only matrix from insertion, so the final position
                    // depends entirely on where this rotation center lies.
                    oOcc.Transformation = rotMatrix;
                }
                catch { }

                oPrt.Close(true);

              }

         
         


          // The range box is read after any rotation, so a turned carrier contributes its turned
          // footprint. A carrier spanning X 0..3 raises the max to 3, and the next carrier is
          // inserted at X = 3.
          if (oOcc.RangeBox.MinPoint.X < _dXallCarrierMin) _dXallCarrierMin = oOcc.RangeBox.MinPoint.X;
          if (oOcc.RangeBox.MaxPoint.X > _dXallCarrierMax) _dXallCarrierMax = oOcc.RangeBox.MaxPoint.X;
            
            if (oOcc.RangeBox.MinPoint.Y < _dYallCarrierMin) _dYallCarrierMin = oOcc.RangeBox.MinPoint.Y;
            if (oOcc.RangeBox.MaxPoint.Y > _dYallCarrierMax) _dYallCarrierMax = oOcc.RangeBox.MaxPoint.Y;
          
          iNumCarrier++;

       }

       /// <summary>
       /// Builds a matrix from an optional rotation followed by a move onto the carrier's numbered
       /// work point, then inserts the pin part. Any failure in that last stage is swallowed, and
       /// that pin is simply not added.
       /// </summary>
       private void addPin(string sPinName, int iPinNo, XmlNode xPin,string sPropName,double dCarrierRotationY=0)
       {

           // Entsprechendes Teil hinzufügen
              
          if (sPinName == "0") return;
        if (sPinName == "13000282") return; // Teil hat noch ein Problem
          string filename = sProjectPath + sPinName + ".ipt";

          Matrix mtxTidentity = _oApp.TransientGeometry.CreateMatrix();

          // Änderung 6.2.2014 für Rotationsposition der Camcontroller

          clsRotation ocRotation = new clsRotation();
          // clsRotation inspects the pin node. When it reports a rotation, its axis name, axis
          // index and angle in degrees drive the branch below.
          bool bRot = ocRotation._chkForRotation(xPin);

          if (bRot)
          {

              // The default pivot is the assembly's first work point. It is used whenever the
              // part's own axis cannot be read.
              Point pRotCenter = _oAssyDoc.ComponentDefinition.WorkPoints[1].Point; 
              try
              {

                  PartDocument oPrt = (PartDocument)_oApp.Documents.Open(filename, false);
                  WorkAxis oAXis = null;
                  try
                  {
                      // The axis is looked up by name first and by index second. If both fail,
                      // oAXis stays null, the dereference below throws, the outer catch skips it,
                      // and the default pivot is kept.
                      oAXis = oPrt.ComponentDefinition.WorkAxes[ocRotation.sAxleName];
                  }
                  catch 
                  {
                  }
                  if (oAXis == null)
                  {
                      try
                      {
                          oAXis = oPrt.ComponentDefinition.WorkAxes[ocRotation.iNumAxle];
                      }
                      catch
                      { 
                      }
                  }
                  pRotCenter = oAXis.Line.RootPoint;
                  // Reached only when the pivot was read. If a lookup throws, this Close is
                  // skipped and the part stays open.
                  oPrt.Close(true);

              }
              catch 
             {}

            

              Vector rotaxis = _oAssyDoc.ComponentDefinition.WorkAxes[ocRotation.iNumAxle].Line.Direction.AsVector();

              Matrix rotMatrix = _oApp.TransientGeometry.CreateMatrix();

              // The angle is converted from degrees to radians, so 90 gives PI/2. The direction
              // comes from the assembly axis with the same index as the part axis.
              rotMatrix.SetToRotation((ocRotation.dRotationAngle / 180) * System.Math.PI, rotaxis, pRotCenter);

              mtxTidentity.MultiplyBy(rotMatrix);


          }
          else
          {

              // Neu 6.4.2014 - der abstand muss vorher berechnet werden
              double dPinRotation = 0;

              // Without an explicit rotation, only the second pin reads a rotation angle from the
              // part property named by sPropName. It turns about Z through the assembly's first
              // work point, and a missing or unparsable property leaves the pin unrotated.
              if (iPinNo == 2)
              {
                  Document oPartCheck = _oApp.Documents.Open(filename, false);
                  try
                  {

                      Property oProp = oPartCheck.PropertySets[4][sPropName];
                      dPinRotation = _getDoubleValue(oProp.Value.ToString());

                      Matrix rotMatrix = _oApp.TransientGeometry.CreateMatrix();
                      rotMatrix.SetToRotation((dPinRotation / 180) * System.Math.PI,
                          _oApp.TransientGeometry.CreateVector(0, 0, 1), _oAssyDoc.ComponentDefinition.WorkPoints[1].Point);

                      mtxTidentity.MultiplyBy(rotMatrix);
                  }
                  catch
                  {
                      dPinRotation = 0;
                  }

                  oPartCheck.Close(true);

              }

          }
          string sDrehung = "";
          // A turned carrier has its own set of pin points carrying this suffix, so pin 3 on a
          // turned carrier uses "P03_Rotated".
          if (dCarrierRotationY !=0) sDrehung = "_Rotated";

          // Element versetzen
          PartComponentDefinition oPartDef = (PartComponentDefinition)oOcc.Definition;
          Vector oMoveCenterpoint = null;
          string sPinNo = iPinNo.ToString("00");

          string sPinPoint = "P" + sPinNo+sDrehung; 
          try
          {
              object pWorkP;
              // The proxy expresses the carrier-part work point in assembly coordinates, so the
              // vector below includes the carrier's own placement.
              oOcc.CreateGeometryProxy(oPartDef.WorkPoints[sPinPoint], out pWorkP);

              WorkPointProxy oPointPrx = (WorkPointProxy)pWorkP;

              // The offset runs from the assembly's first work point to the pin point, so a pin
              // modelled around that point lands on the carrier's pin position.
              oMoveCenterpoint = _oAssyDoc.ComponentDefinition.WorkPoints[1].Point.VectorTo(oPointPrx.Point);

              // The move is applied after the rotation built above, so its pivot offset is kept.
              Matrix mtxMove = _oApp.TransientGeometry.CreateMatrix();
              mtxMove.SetTranslation(oMoveCenterpoint, false);
              mtxTidentity.MultiplyBy(mtxMove);

              ComponentOccurrence oOccInserted = _oAssyDoc.ComponentDefinition.Occurrences.Add(filename, mtxTidentity);

              try
              {
                  XmlNode xAddEle = null;
                  // An optional "addelement" child places extra parts relative to the new pin
                  // through clsAddElement. Errors there do not undo the pin insertion.
                  xAddEle = xPin.SelectSingleNode("addelement");

                  if (xAddEle != null)
                  {
                      clsAddElement oNewElement = new clsAddElement();

                      oNewElement._addElement(_oApp, _oAssyDoc, oOccInserted, xAddEle, sProjectPath);
                  }
              }
              catch { }

          }
          catch { }
           
       }


       /// <summary>
       /// Parses with en-US rules no matter what the machine culture is. "12.5" gives 12.5, but
       /// "12,5" is read as 12 and 5 around a group separator and gives 125. Non-numeric text
       /// throws to the caller.
       /// </summary>
       private double _getDoubleValue(string sValue)
       {
           // Kommazahlen - Problem lösen über String 
           System.Globalization.CultureInfo MyCInfo = new System.Globalization.CultureInfo("en-US");
           System.Globalization.NumberFormatInfo NFI = MyCInfo.NumberFormat;
           double dtmp = Double.Parse(sValue, NFI);

           return dtmp;
       }

       
        // Nur Freistanzteil einbauen 

        internal int _addFrame(string sXMLname,bool bRotate=false)
        {

            // Returns 1 by default and 2 when the second dash-separated part of
            // Catalog_Shortdescription ends in 5 or 6. "XY-15-A" gives 2; a text with no dash
            // throws inside the try and leaves 1.
            int iRet = 1;

            if (sXMLname == "0" || sXMLname.Trim() == "") return 1;

            string filename = sProjectPath + sXMLname + ".ipt"; 
          
                Matrix mtxTidentity = _oApp.TransientGeometry.CreateMatrix();

                 // SetTranslation with false keeps the rotation part of the matrix and overwrites
                 // only the translation. Any offset this rotation's pivot added is therefore
                 // replaced by the zero vector below.
                 if(bRotate)
                     mtxTidentity.SetToRotation(System.Math.PI,
                          _oApp.TransientGeometry.CreateVector(0, 0, 1), _oAssyDoc.ComponentDefinition.WorkPoints[1].Point); 

                Vector vecLoc = _oApp.TransientGeometry.CreateVector(0, 0, 0);
                mtxTidentity.SetTranslation(vecLoc, false);

                oOcc = _oAssyDoc.ComponentDefinition.Occurrences.Add(filename, mtxTidentity);

                // The inserted occurrence's own document is read, so nothing needs to be opened or
                // closed here.
                PartDocument oPrtChk = (PartDocument)oOcc.Definition.Document;
           
                try
                {

                string sFrame = oPrtChk.PropertySets[4]["Catalog_Shortdescription"].Value.ToString();

                string[] sPosFrame = sFrame.Split('-');

                if (sPosFrame[1].EndsWith("5") || sPosFrame[1].EndsWith("6"))
                {
                    iRet = 2;
                }

            }
            catch { }

            return iRet;

        }


        // Nur prüfen

        internal int _chkFrame(string sXMLname, bool bRotate = false)
        {

            // Applies the same 1-or-2 rule as _addFrame, but only opens and closes the part and
            // inserts nothing.
            int iRet = 1;

            if (sXMLname == "0" || sXMLname.Trim() == "") return 1;

            string filename = sProjectPath + sXMLname + ".ipt";

            PartDocument oPrt = (PartDocument)_oApp.Documents.Open(filename, false);

           


                try
                {

                    string sFrame = oPrt.PropertySets[4]["Catalog_Shortdescription"].Value.ToString();

                    string[] sPosFrame = sFrame.Split('-');

                    if (sPosFrame[1].EndsWith("5") || sPosFrame[1].EndsWith("6"))
                    {
                        iRet = 2;
                    }

                }
                catch { }

            oPrt.Close(true);

            return iRet;



        }
        /// <summary>
        /// Changes the shared part "000.ipt" on disk. THK is set to a tenth of dLen (25 becomes
        /// 2.5), rebuilt and saved, so later insertions of that file get the new thickness.
        /// </summary>
        internal void _addEmptyPiece(double dLen)
        {

            PartDocument oPrt = (PartDocument)_oApp.Documents.Open(sProjectPath + "000.ipt", false);

            oPrt.ComponentDefinition.Parameters.UserParameters["THK"].Value = dLen/10;
            oPrt.Update();
            oPrt.Save();
            oPrt.Close(true);

            
        
        
        }
        /// <summary>
        /// Places the piece at the left edge of the carrier extent. When bRot is true, the first
        /// branch adds the half-turn about Z; when it is false, the second branch adds the same
        /// half-turn. Either way the piece ends up turned once.
        /// </summary>
        internal ComponentOccurrence _addStartPice(string sXMLname,XmlNode xmlNodeName, bool bRot=true)
        {

            if (sXMLname == "0" || sXMLname.Trim() == "") return null;

            string filename = sProjectPath + sXMLname + ".ipt";


                Matrix mtxTidentity = _oApp.TransientGeometry.CreateMatrix();

                if (bRot) // Normaler fall
                    mtxTidentity.SetToRotation(System.Math.PI,
                        _oApp.TransientGeometry.CreateVector(0, 0, 1), _oAssyDoc.ComponentDefinition.WorkPoints[1].Point); 


                Vector vecLoc = _oApp.TransientGeometry.CreateVector(_dXallCarrierMin, 0.0, 0.0);

                 if(!bRot) // Freistanzteil X Achse ist um 
                        mtxTidentity.SetToRotation(System.Math.PI, _oApp.TransientGeometry.CreateVector(0, 0, 1), _oAssyDoc.ComponentDefinition.WorkPoints[1].Point); 
                mtxTidentity.SetTranslation(vecLoc, false);


                oOcc = _oAssyDoc.ComponentDefinition.Occurrences.Add(filename, mtxTidentity);


            return oOcc;
            
        }

         /// <summary>
         /// Places the piece at the right edge of the carrier extent. Here the half-turn is applied
         /// only when bRot is false.
         /// </summary>
         internal ComponentOccurrence _addEndPice(string sXMLname,XmlNode xmlNodeName, bool bRot=true)
        {

            if (sXMLname == "0" || sXMLname.Trim() == "") return null;

            string filename = sProjectPath + sXMLname + ".ipt";


            Matrix mtxTidentity = _oApp.TransientGeometry.CreateMatrix();

            Vector vecLoc = _oApp.TransientGeometry.CreateVector(_dXallCarrierMax, 0.0, 0.0);

                if(!bRot) // Freistanzteil X Achse ist um 
                       mtxTidentity.SetToRotation(System.Math.PI,
                          _oApp.TransientGeometry.CreateVector(0, 0, 1), _oAssyDoc.ComponentDefinition.WorkPoints[1].Point); 

            mtxTidentity.SetTranslation(vecLoc, false);


                oOcc = _oAssyDoc.ComponentDefinition.Occurrences.Add(filename, mtxTidentity);


            return oOcc;
            
        }


         /// <summary>
         /// Uses an explicit X position and a fixed Y instead of the stored extents. Like the other
         /// start piece, it turns only when bRot is false.
         /// </summary>
         internal ComponentOccurrence _addStartPice(string sXMLname, XmlNode xmlNodeName, double dXval, bool bRot = true)
         {

             if (sXMLname == "0" || sXMLname.Trim() == "") return null;

             string filename = sProjectPath + sXMLname + ".ipt";


             Matrix mtxTidentity = _oApp.TransientGeometry.CreateMatrix();

            // bRot ist für 000 = Emptyzone immer true, Nur bei Freistanzteil verwendet
             if (!bRot) // Freistanzteil X Achse ist um 
                 mtxTidentity.SetToRotation(System.Math.PI, _oApp.TransientGeometry.CreateVector(0, 0, 1), _oAssyDoc.ComponentDefinition.WorkPoints[1].Point); 


             Vector vecLoc = _oApp.TransientGeometry.CreateVector(dXval, 1.8, 0.0);

           
             mtxTidentity.SetTranslation(vecLoc, false);

             oOcc = _oAssyDoc.ComponentDefinition.Occurrences.Add(filename, mtxTidentity);

             return oOcc;

         }

         /// <summary>
         /// Unlike the matching start piece, this overload turns the piece when bRot is true, so a
         /// start and end pair given the same flag face opposite ways.
         /// </summary>
         internal ComponentOccurrence _addEndPice(string sXMLname, XmlNode xmlNodeName,double dXval, bool bRot = true)
         {

             if (sXMLname == "0" || sXMLname.Trim() == "") return null;

             string filename = sProjectPath + sXMLname + ".ipt";

             Matrix mtxTidentity = _oApp.TransientGeometry.CreateMatrix();

             Vector vecLoc = _oApp.TransientGeometry.CreateVector(dXval, 1.8, 0.0);

             if (bRot)
                 mtxTidentity.SetToRotation(System.Math.PI, _oApp.TransientGeometry.CreateVector(0, 0, 1), _oAssyDoc.ComponentDefinition.WorkPoints[1].Point);

             mtxTidentity.SetTranslation(vecLoc, false);


             oOcc = _oAssyDoc.ComponentDefinition.Occurrences.Add(filename, mtxTidentity);

             return oOcc;
         }

        /// <summary>
        /// Moves every unsuppressed occurrence so that the center of the assembly's current range
        /// box lands on the X/Y origin. A box spanning X 0..10 and Y -2..4 has its center at (5, 1)
        /// and is shifted by (-5, -1).
        /// </summary>
        internal void _moveAllToZeroByBox(double dCorrX=0)
        {
            Box bxAll = _oAssyDoc.ComponentDefinition.RangeBox;

            Point oCenter = _oApp.TransientGeometry.CreatePoint((bxAll.MinPoint.X + bxAll.MaxPoint.X) / 2, (bxAll.MinPoint.Y + bxAll.MaxPoint.Y) / 2, 0);

            Vector vecLoc = _oApp.TransientGeometry.CreateVector(-oCenter.X, -oCenter.Y, 0.0);

            ObjectCollection oColl1 = _oApp.TransientObjects.CreateObjectCollection(Type.Missing);
            ObjectCollection omat = _oApp.TransientObjects.CreateObjectCollection(Type.Missing);

            foreach (ComponentOccurrence occur in _oAssyDoc.ComponentDefinition.Occurrences)
            {


                if (!occur.Suppressed)
                {
                    Matrix mtx = occur.Transformation; // Alt

                    

                        Matrix mtxloc = _oApp.TransientGeometry.CreateMatrix();
                        mtxloc.SetTranslation(vecLoc, false);

                        mtx.MultiplyBy(mtxloc);

                    oColl1.Add(occur);
                    omat.Add(mtx);
                }


            }

            // All new matrices are applied in one batch call, so the parts move together instead
            // of one after another.
            _oAssyDoc.ComponentDefinition.TransformOccurrences(oColl1, omat, true);


        }

        /// <summary>
        /// Recenters using the tracked carrier extent instead of the real box, and assumes the
        /// carriers start at X = 0. It rewrites the X extent as symmetric: a max of 12 becomes 6
        /// and the min becomes -6. After that the end-piece methods place at the centered edges,
        /// and calling this twice would halve the extent again.
        /// </summary>
        internal void _moveAllToZero(double dCorrX=0)
            {
                _dXallCarrierMax = _dXallCarrierMax / 2; // Jetzt ist die Mitte im aktuellen Koordinatensystem
                _dXallCarrierMin = -1.0 * _dXallCarrierMax;

                // Y uses the midpoint of the tracked carrier Y extent, so pieces outside that
                // range do not change the center.
                Point oCenter = _oApp.TransientGeometry.CreatePoint(_dXallCarrierMax, ((_dYallCarrierMin + _dYallCarrierMax) / 2), 0);

                Vector vecLoc = _oApp.TransientGeometry.CreateVector(-oCenter.X, -oCenter.Y, 0.0);

                ObjectCollection oColl1 = _oApp.TransientObjects.CreateObjectCollection(Type.Missing);
                ObjectCollection omat = _oApp.TransientObjects.CreateObjectCollection(Type.Missing);

                foreach (ComponentOccurrence occur in _oAssyDoc.ComponentDefinition.Occurrences)
                {


                    if (!occur.Suppressed)
                    {
                        Matrix mtx = occur.Transformation; // Alt

                        

                            Matrix mtxloc = _oApp.TransientGeometry.CreateMatrix();
                            mtxloc.SetTranslation(vecLoc, false);

                            mtx.MultiplyBy(mtxloc);
                      

                        oColl1.Add(occur);
                        omat.Add(mtx);
                    }


                }

                _oAssyDoc.ComponentDefinition.TransformOccurrences(oColl1, omat, true);


            }

      internal void _addBody(string sXMLname)
        {

            if (sXMLname == "0" || sXMLname.Trim() == "") return;

            string filename = sProjectPath + sXMLname + ".ipt";


                Matrix mtxTidentity = _oApp.TransientGeometry.CreateMatrix();

                _oAssyDoc.ComponentDefinition.Occurrences.Add(filename, mtxTidentity);


            return;
            
        }



        internal void _addWall(string sXMLname)
        {

            if (sXMLname == "0" || sXMLname.Trim() == "") return;

            string filename = sProjectPath + sXMLname + ".ipt";


                Matrix mtxTidentity = _oApp.TransientGeometry.CreateMatrix();

                _oAssyDoc.ComponentDefinition.Occurrences.Add(filename, mtxTidentity);


            return;
            
        }

        /// <summary>
        /// Adds dXm to the occurrence's existing X position and applies the result directly,
        /// bypassing assembly constraints.
        /// </summary>
        internal void _moveX(ComponentOccurrence oO, double dXm)
        {
            Vector vecloc = _oApp.TransientGeometry.CreateVector(dXm, 0.0, 0.0);

            Matrix mtx = oO.Transformation;

            Matrix mtxloc = _oApp.TransientGeometry.CreateMatrix();
            mtxloc.SetTranslation(vecloc, false);

            mtx.MultiplyBy(mtxloc);

            oO.SetTransformWithoutConstraints(mtx);
        }


        /// <summary>
        /// Sets an absolute translation of (dXm, -1.8, 0) and keeps the current rotation, so the
        /// occurrence's earlier position is discarded.
        /// </summary>
        internal void _moveToX(ComponentOccurrence oO, double dXm)
        {
            Vector vecloc = _oApp.TransientGeometry.CreateVector(dXm, -1.8, 0.0);

            Matrix mtx = oO.Transformation;

            mtx.SetTranslation(vecloc, false);

            oO.SetTransformWithoutConstraints(mtx);
        }
        /// <summary>
        /// Shifts every occurrence, suppressed ones included, by a tenth of dY along Y, so 20 moves
        /// each part by 2.0.
        /// </summary>
        internal void _moveAllInY(double dY)
        {
            Vector vecloc = _oApp.TransientGeometry.CreateVector(0, dY / 10, 0.0);

            ObjectCollection oColl1 = _oApp.TransientObjects.CreateObjectCollection(Type.Missing);
            ObjectCollection omat = _oApp.TransientObjects.CreateObjectCollection(Type.Missing);

            foreach (ComponentOccurrence occur in _oAssyDoc.ComponentDefinition.Occurrences)
            {

                Matrix mtx = occur.Transformation;

                Matrix mtxloc = _oApp.TransientGeometry.CreateMatrix();
                mtxloc.SetTranslation(vecloc, false);

                mtx.MultiplyBy(mtxloc);



                oColl1.Add(occur);
                omat.Add(mtx);

            }

            _oAssyDoc.ComponentDefinition.TransformOccurrences(oColl1, omat, true);


        }

        /// <summary>
        /// Skips occurrences whose name begins with sExclude. An empty sExclude matches every name,
        /// so nothing moves.
        /// </summary>
        internal void _moveAllInY(double dY,string sExclude)
        {
            Vector vecloc = _oApp.TransientGeometry.CreateVector(0, dY / 10, 0.0);

            ObjectCollection oColl1 = _oApp.TransientObjects.CreateObjectCollection(Type.Missing);
            ObjectCollection omat = _oApp.TransientObjects.CreateObjectCollection(Type.Missing);

            foreach (ComponentOccurrence occur in _oAssyDoc.ComponentDefinition.Occurrences)
            {

                if (!occur.Name.StartsWith(sExclude))
                {
                    Matrix mtx = occur.Transformation;

                    Matrix mtxloc = _oApp.TransientGeometry.CreateMatrix();
                    mtxloc.SetTranslation(vecloc, false);

                    mtx.MultiplyBy(mtxloc);



                    oColl1.Add(occur);
                    omat.Add(mtx);
                }

            }

            _oAssyDoc.ComponentDefinition.TransformOccurrences(oColl1, omat, true);


        }


        /// <summary>
        /// true suppresses every occurrence and false unsuppresses every one. No occurrence is left
        /// out.
        /// </summary>
        internal void _setSuppressedStatForAll(bool bState)
        {
            foreach (ComponentOccurrence occur in _oAssyDoc.ComponentDefinition.Occurrences)
            {
                if (bState) occur.Suppress(true);
                else
                    occur.Unsuppress();
            }
        }


        /// <summary>
        /// Turns each occurrence half a turn about the world Y axis through the origin, which flips
        /// the assembly front to back around that point.
        /// </summary>
        internal void _rotate_Y_180()
        {
            Vector vecAxis = _oApp.TransientGeometry.CreateVector(0, 1, 0);

            ObjectCollection oColl1 = _oApp.TransientObjects.CreateObjectCollection(Type.Missing);
            ObjectCollection omat = _oApp.TransientObjects.CreateObjectCollection(Type.Missing);

            foreach (ComponentOccurrence occur in _oAssyDoc.ComponentDefinition.Occurrences)
            {
                Point pRotCenter = _oApp.TransientGeometry.CreatePoint(0,0,0);

                Matrix mtx = occur.Transformation;

                Matrix mtxloc = _oApp.TransientGeometry.CreateMatrix();
                mtxloc.SetToRotation(System.Math.PI, vecAxis, pRotCenter);

                mtx.MultiplyBy(mtxloc);



                oColl1.Add(occur);
                omat.Add(mtx);

            }

            _oAssyDoc.ComponentDefinition.TransformOccurrences(oColl1, omat, true);


        }



    }
}
