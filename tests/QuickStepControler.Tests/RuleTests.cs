/*
 * Tests the rule classes without the form. clsConfigGlobals reads an order's header and nodes.
 * clsRotation reads one rotation attribute. clsAddCarrierAndPins places carriers and pins into an
 * assembly built on the Inventor classes. clsChkConfiguration writes the missing-parts report.
 * Results are checked through fields, occurrence boxes or the .err file.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Inventor;
using Xunit;

namespace QuickStepControler.Tests
{
    /// <summary>The rules the jobs rest on: reading the order, rotations, the carrier layout, the parts report.</summary>
    public class RuleTests
    {
        [Fact]
        public void OrderHeaderDefaultsOptionalAndRequiredNodes()
        {
            using (var w = new World(false))
            {
                var c = new clsConfigGlobals();
                // A job with only end pieces gets these defaults: connector type uniq, format
                // .stp, "0" for each second end piece and the male frame, no rest width and no
                // second row.
                c._getNameAndFormat(w.Job("min.xml", World.UniEnds));
                Assert.Equal("uniq", c._sConnectorType);
                Assert.Equal(".stp", c._sFormatKonfig);
                Assert.Equal(new[] { "E1", "0", "E2", "0", "E3", "0", "E4", "0" }, new[] { c._sEndPiceMaleStart1, c._sEndPiceMaleStart2,
                    c._sEndPiceMaleEnd1, c._sEndPiceMaleEnd2, c._sEndPiceFemaleStart1, c._sEndPiceFemaleStart2, c._sEndPiceFemaleEnd1, c._sEndPiceFemaleEnd2 });
                Assert.Equal("0", c._sFrameMale);
                Assert.Equal(0, c._dRest);
                Assert.False(c._b2ndRow);

                // Numbers have a decimal point, also where the machine writes a decimal comma.
                var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                // Under de-DE, double.Parse of "7.5" with the thread culture gives 75, so the
                // asserts below show the values are read independently of culture. The finally
                // block restores the thread's culture.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                c = new clsConfigGlobals();
                try
                {
                    c._getNameAndFormat(w.Job("opt.xml", World.UniEnds + "<endstuecksteckerseiteend ID=\"E5\" EmptySpace=\"7.5\"/>"
                        + "<traegersteckerseitemodul2 ID=\"C1\"/><restbreite ID=\"12.5\"/>"));
                }
                finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
                // The added male end node becomes the second male end piece with its EmptySpace of
                // 7.5, and the traegersteckerseitemodul2 node turns on the second row.
                Assert.Equal("E5", c._sEndPiceMaleEnd2);
                Assert.Equal(7.5, c._dEndPiceMaleEnd2Dist);
                Assert.Equal(12.5, c._dRest);
                Assert.True(c._b2ndRow);

                c = new clsConfigGlobals();
                // Direct with a capital letter still counts as direct: the frames are read and the
                // first male end piece stays empty instead of defaulting.
                c._getNameAndFormat(w.Job("dir.xml", "<rahmensteckerseite ID=\"R1\"/><rahmenbuchsenseite ID=\"R2\"/>", "connectortype", "Direct"));
                Assert.Equal(new[] { "R1", "R2", "" }, new[] { c._sFrameMale, c._sFrameFemale, c._sEndPiceMaleStart1 });

                // A null gehaeusesteckerseite, or a body with no end-piece nodes, ends in
                // NullReferenceException rather than a message.
                Assert.Throws<NullReferenceException>(() => new clsConfigGlobals()._getNameAndFormat(w.Job("nobody.xml", World.UniEnds, "gehaeusesteckerseite", null)));
                Assert.Throws<NullReferenceException>(() => new clsConfigGlobals()._getNameAndFormat(w.Job("noend.xml", "")));
            }
        }

        [Fact]
        public void RotationAttributeGivesAxisAndAngleOrAnError()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<k rotation_Z=\"45.5\"/>");
            var r = new clsRotation();
            // rotation_Z with a capital letter still counts, giving axis 3.
            Assert.True(r._chkForRotation(doc.DocumentElement));
            Assert.Equal(3, r.iNumAxle);
            Assert.Equal(45.5, r.dRotationAngle);
            Assert.Equal("", r.sErrMsg);

            doc.LoadXml("<k rotation_y=\"0\"/>");
            // A zero angle and a missing rotation attribute both mean no rotation.
            Assert.False(r._chkForRotation(doc.DocumentElement));
            doc.LoadXml("<k ID=\"P\"/>");
            Assert.False(r._chkForRotation(doc.DocumentElement));

            doc.LoadXml("<k rotation_q=\"90\"/>");
            // The same object is reused. An unknown axis letter sets the axis to 0 with the axis
            // error, and a non-numeric angle gives the angle error.
            r._chkForRotation(doc.DocumentElement);
            Assert.Equal(0, r.iNumAxle);
            Assert.StartsWith("Fehlerhafte Definition der Drehachse", r.sErrMsg);
            doc.LoadXml("<k rotation_x=\"abc\"/>");
            r._chkForRotation(doc.DocumentElement);
            Assert.StartsWith("Fehlerhafte Definition des Drehwinkels", r.sErrMsg);
        }

        [Fact]
        public void CarriersLineUpAndPinsSitOnTheirWorkPoints()
        {
            using (var w = new World())
            {
                string xml = w.Job("lay.xml", "<traegerbuchsenseite ID=\"C1\" rotation_y=\"180\"><kontakte ID=\"PIN\"/><kontakte ID=\"PIN\"/></traegerbuchsenseite>"
                    + "<traegerbuchsenseite ID=\"C2\"><kontakte ID=\"0\"/><kontakte ID=\"PIN\" rotation_x=\"90\"><addelement ID=\"PIN\" rotation_x=\"90\"/></kontakte></traegerbuchsenseite>");
                var app = new Inventor.Application();
                var asm = (AssemblyDocument)app.Documents.Add(DocumentTypeEnum.kAssemblyDocumentObject, "", false);
                var layout = new clsAddCarrierAndPins();
                layout._addElementToAssy(asm, xml, "/daten/traegerbuchsenseite", "PinRotation", w.Parts + "\\");

                var occ = asm.ComponentDefinition.Occurrences.ToDictionary(o => o.Name, o => o.RangeBox);
                // Rounding to four places hides floating-point noise from the rotations, and
                // adding 0.0 turns -0 into 0 so it equals the expected 0.
                Func<string, double[]> box = n => new[] { occ[n].MinPoint.X, occ[n].MinPoint.Y, occ[n].MinPoint.Z, occ[n].MaxPoint.X, occ[n].MaxPoint.Y, occ[n].MaxPoint.Z }
                    .Select(d => Math.Round(d, 4) + 0.0).ToArray();
                // C2 is replaced by its MotherSubstitute C1 and placed after the first carrier; its pin "0" is skipped.
                Assert.Equal(new[] { "C1:1", "PIN:1", "PIN:2", "C1:2", "PIN:3", "PIN:4" }, occ.Keys);
                // C1:2 starts at X 2, where C1:1 ends. C1:1's Z span of -0.5 to 0, against 0 to
                // 0.5 for C1:2, comes from its 180 degree turn about Y.
                Assert.Equal(new[] { 0, 0, -0.5, 2, 1, 0 }, box("C1:1"));
                Assert.Equal(new[] { 2.0, 0, 0, 4, 1, 0.5 }, box("C1:2"));
                // Pins of the turned carrier sit on P01_Rotated / P02_Rotated; the second one is turned by PinRotation (90 about Z).
                Assert.Equal(new[] { 0.3, 0.3, -0.5, 0.5, 0.7, 1.5 }, box("PIN:1"));
                Assert.Equal(new[] { 1.2, 0.4, -0.5, 1.6, 0.6, 1.5 }, box("PIN:2"));
                // Turned about their own axis through (0, 0, 1): the pin on P02 of C1:2, the added part on the pin's Connection_Element.
                Assert.Equal(new[] { 3.4, -0.5, 1.3, 3.6, 1.5, 1.7 }, box("PIN:3"));
                // PIN:3 and PIN:4, turned 90 degrees about X, run 2 long in Y where PIN:1 runs
                // along Z. PIN:4 sits 1 lower in Y and 1 higher in Z than PIN:3.
                Assert.Equal(new[] { 3.4, -1.5, 2.3, 3.6, 0.5, 2.7 }, box("PIN:4"));
            }
        }

        [Fact]
        public void PartsCheckListsEveryMissingPartOnceInItsReport()
        {
            using (var w = new World())
            {
                string body = World.UniEnds + "<traegersteckerseite ID=\"C1\"><kontakte ID=\"PIN\"><addelement ID=\"ADD\"><addelement ID=\"NOADD\"/></addelement></kontakte></traegersteckerseite>"
                    + "<traegerbuchsenseitemodul2 ID=\"NOCARRIER\"><kontakte ID=\"PIN\"/></traegerbuchsenseitemodul2>";
                string ok = w.Job("ok.xml", World.UniEnds + "<traegersteckerseite ID=\"C1\"><kontakte ID=\"PIN\"><addelement ID=\"ADD\"/></kontakte></traegersteckerseite>");
                // When every part exists, chkParts returns true and writes no .err file.
                Assert.True(new clsChkConfiguration().chkParts(null, ok, w.Parts + "\\"));
                Assert.False(File.Exists(Path.ChangeExtension(ok, ".err")));

                string bad = w.Job("bad.xml", body, "schutzwandsteckerseite", "NOWALL");
                var check = new clsChkConfiguration();
                Assert.False(check.chkParts(null, bad, w.Parts + "\\"));
                // The order is the wall, then NOCARRIER, then NOADD, even though NOADD sits in the
                // earlier carrier, nested in ADD.
                Assert.Equal(new[] { "NOWALL", "NOCARRIER", "NOADD" }.Select(n => "MISSING FILE: " + w.Parts + "\\" + n + ".ipt"),
                             File.ReadAllLines(Path.ChangeExtension(bad, ".err")));

                string upper = w.Job("UP.XML", body);
                Assert.False(new clsChkConfiguration().chkParts(null, upper, w.Parts + "\\"));
                // An upper-case .XML job gets its report beside it as UP.err, and the job file is
                // left unchanged.
                Assert.True(File.Exists(Path.Combine(w.Jobs, "UP.err")));
                Assert.StartsWith("<daten>", File.ReadAllText(upper));

                File.WriteAllText(Path.Combine(w.Jobs, "broken.xml"), "<daten/>");
                // A job with an empty daten root fails the check but leaves no .err file.
                Assert.False(new clsChkConfiguration().chkParts(null, Path.Combine(w.Jobs, "broken.xml"), w.Parts + "\\"));
                Assert.False(File.Exists(Path.Combine(w.Jobs, "broken.err")));
            }
        }
    }
}
