/*
 * Runs whole jobs as the program does. Each test writes a job XML through World, builds the form
 * and ticks it so that it takes the queued job, then checks the ZIP entries, part files, error
 * reports, folders and queue. The ZIP entries hold the derived export that PartDocument.Lines
 * writes: a header line, then one line per unsuppressed occurrence with its name and box. Names
 * and Box read these lines back.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace QuickStepControler.Tests
{
    /// <summary>Jobs run as the program runs them: the form's timer takes the head of the queue.</summary>
    public class JobTests
    {
        /// <summary>
        /// The space after the name keeps C1:1 from matching C1:10. The six numbers are min X, Y,
        /// Z, then max X, Y, Z. Single throws if the name is missing or occurs twice.
        /// </summary>
        static double[] Box(string[] export, string name)
        {
            return export.Single(l => l.StartsWith(name + " ")).Split(' ').Skip(1).Select(double.Parse).ToArray();
        }

        /// <summary>
        /// Skip(1) drops the header line "derived &lt;assembly&gt; &lt;format&gt;", leaving the
        /// occurrence names in insertion order.
        /// </summary>
        static string[] Names(string[] export) { return export.Skip(1).Select(l => l.Split(' ')[0]).ToArray(); }

        [Fact]
        public void UnilinkJobBuildsBothSidesWithSecondRowRestCarrierAndEmptyPieceThenZipsAndArchives()
        {
            using (var w = new World())
            {
                w.Job("uni.xml", "<endstuecksteckerseitestart ID=\"E1\"/><endstuecksteckerseitestart ID=\"E1\"/>"
                    + "<endstuecksteckerseiteend ID=\"E2\"/><endstuecksteckerseiteend ID=\"E2\"/>"
                    + "<endstueckbuchsenseitestart ID=\"E3\"/><endstueckbuchsenseitestart ID=\"E3\"/>"
                    + "<endstueckbuchsenseiteend ID=\"E4\"/><endstueckbuchsenseiteend ID=\"E4\" EmptySpace=\"5\"/>"
                    + "<traegersteckerseite ID=\"C1\"><kontakte ID=\"PIN\"/><kontakte ID=\"PIN\"><addelement ID=\"ADD\"/></kontakte></traegersteckerseite>"
                    + "<traegersteckerseite ID=\"C2\"><kontakte ID=\"PIN\" rotation_x=\"90\"/></traegersteckerseite>"
                    + "<traegersteckerseitemodul2 ID=\"C1\"><kontakte ID=\"PIN\"/></traegersteckerseitemodul2>"
                    + "<traegerbuchsenseite ID=\"C1\" rotation_y=\"180\"><kontakte ID=\"PIN\"/></traegerbuchsenseite>"
                    + "<traegerbuchsenseite ID=\"C2\"><kontakte ID=\"PIN\"/></traegerbuchsenseite>"
                    + "<restbreite ID=\"25\"/>");
                frmQuickSTEP f = w.Form();
                World.Tick(f);

                var zip = w.ZipEntries("K1.zip");
                Assert.Equal(new[] { "F1.stp", "M1.stp" }, zip.Keys.OrderBy(k => k));
                string[] male = zip["M1.stp"], female = zip["F1.stp"];
                Assert.Equal("derived " + w.Work + "\\M1.iam stp", male[0]);
                // Occurrence numbers count per part file across both rows, so the second row's
                // carrier is C1:2 and its pin PIN:4. ADD:1 follows the pin it hangs on.
                Assert.Equal(new[] { "C1:1", "PIN:1", "PIN:2", "ADD:1", "C2:1", "PIN:3", "10042503:1", "E1:1", "E2:1",
                                     "C1:2", "PIN:4", "10042503:2", "E1:2", "E2:2", "B1:1", "W1:1" }, Names(male));
                // The first row lies above the second.
                Assert.True(Box(male, "C1:1")[1] > Box(male, "C1:2")[4]);

                // The substitute C1 stands for C2; the empty piece 000:1 of row 2 is gone again; the side is turned about Y.
                Assert.Equal(new[] { "C1:1", "PIN:1", "C1:2", "PIN:2", "10042503:1", "E4:1", "E3:1", "E4:2", "E3:2", "B2:1", "W2:1" }, Names(female));
                // A 180 degree turn about Y negates X and Z. A box 0 to 0.4 in X and 0 to 0.5 in Z
                // thus spans -0.4 to 0 and -0.5 to 0, while Y stays 0 to 1.
                Assert.Equal(new[] { -0.4, 0, -0.5, 0, 1, 0 }, Box(female, "B2:1"));
                // Parts used by the job are left with their THK parameter set, including 000.ipt,
                // the empty piece that was removed from the assembly again.
                Assert.Contains("parameter THK 2.5", File.ReadAllLines(Path.Combine(w.Parts, "10042503.ipt")));
                Assert.Contains("parameter THK 3", File.ReadAllLines(Path.Combine(w.Parts, "000.ipt")));

                // The work folder ends empty, and the job XML is moved into a folder named for
                // today as yyyy_MM_dd.
                Assert.Empty(Directory.GetFiles(w.Work));
                Assert.False(File.Exists(Path.Combine(w.Jobs, "uni.xml")));
                Assert.True(File.Exists(Path.Combine(w.Jobs, DateTime.Now.ToString("yyyy_MM_dd"), "uni.xml")));
                // Once the queue is empty, the next tick finds no job and releases Inventor,
                // leaving _oApp null.
                Assert.True(World.Until(() => World.Queue(f).Count == 0));
                World.Tick(f);
                Assert.Null(World.Get<Inventor.Application>(f, "_oApp"));
            }
        }

        [Fact]
        public void UnilinkJobWithATwoFrameBodyPutsTheSecondEndPiecesBesideTheFirst()
        {
            using (var w = new World())
            {
                w.Part("B1", "box 0 0 0 0.4 1 0.5", "property Catalog_Shortdescription ABC-25");
                w.Job("two.xml", World.UniEnds + "<endstueckbuchsenseitestart ID=\"E3\"/><endstueckbuchsenseiteend ID=\"E4\"/>"
                    + "<traegerbuchsenseite ID=\"C1\"/>", "bestelltsteckerseite", "0");
                World.Tick(w.Form());

                // The carrier spans X -1 to 1; the second start and end pieces sit 3 to each side of it, raised by 1.8.
                string[] female = w.ZipEntries("K1.zip")["F1.stp"];
                // Both boxes are 0.4 wide in X and 1 high in Y. E3:2 ends at X 3 and E4:2 starts
                // at X -3, and E4:2's top at Y 1.8 is E3:2's bottom.
                Assert.Equal(new[] { 2.6, 1.8, -0.5, 3, 2.8, 0 }, Box(female, "E3:2"));
                Assert.Equal(new[] { -3, 0.8, -0.5, -2.6, 1.8, 0 }, Box(female, "E4:2"));
            }
        }

        [Fact]
        public void AFailedJobIsTakenUpAgainOnTheNextTick()
        {
            using (var w = new World())
            {
                // With bestelltbuchseseite at 0 only the male side is built, so the retry yields
                // only M1.stp.
                w.Job("again.xml", World.UniEnds + "<traegersteckerseite ID=\"C1\"/>", "bestelltbuchseseite", "0");
                frmQuickSTEP f = w.Form();
                // The ZIP folder goes away after the start (a share that is down), so saving the ZIP fails.
                Directory.Delete(w.Zip);
                World.Tick(f);
                // The failed job stays at the head of the queue, and btnStop still shows that the
                // form keeps running.
                Assert.Equal(new[] { "again.xml" }, World.Queue(f));
                Assert.True(World.Get<Button>(f, "btnStop").Visible);

                Directory.CreateDirectory(w.Zip);
                World.Tick(f);
                // With the folder back, the next tick runs the same job again and the ZIP is
                // written.
                Assert.Equal(new[] { "M1.stp" }, w.ZipEntries("K1.zip").Keys);
            }
        }

        [Fact]
        public void DirectJobUsesFramesInsteadOfEndPieces()
        {
            using (var w = new World())
            {
                // With connectortype direct, the frame nodes R1 and R2 take the place of end
                // pieces, so no E entries appear in either side.
                w.Job("dir.xml", "<rahmensteckerseite ID=\"R1\"/><rahmenbuchsenseite ID=\"R2\"/>"
                    + "<traegersteckerseite ID=\"C1\"><kontakte ID=\"PIN\"/></traegersteckerseite>"
                    + "<traegerbuchsenseite ID=\"C1\"><kontakte ID=\"PIN\"/></traegerbuchsenseite>", "connectortype", "direct");
                World.Tick(w.Form());

                var zip = w.ZipEntries("K1.zip");
                Assert.Equal(new[] { "C1:1", "PIN:1", "R1:1", "B1:1", "W1:1" }, Names(zip["M1.stp"]));
                Assert.Equal(new[] { "C1:1", "PIN:1", "R2:1", "B2:1", "W2:1" }, Names(zip["F1.stp"]));
            }
        }

        [Fact]
        public void OnlyTheOrderedSideIsBuiltAndZipped()
        {
            using (var w = new World())
            {
                // bestelltsteckerseite 0 leaves out the male side, so only F1.stp is zipped.
                w.Job("one.xml", World.UniEnds + "<traegerbuchsenseite ID=\"C1\"/>", "bestelltsteckerseite", "0");
                World.Tick(w.Form());
                Assert.Equal(new[] { "F1.stp" }, w.ZipEntries("K1.zip").Keys);
            }
        }

        [Fact]
        public void JobWithAMissingPartGetsAnErrReportAndIsDropped()
        {
            using (var w = new World())
            {
                string xml = w.Job("miss.xml", World.UniEnds + "<traegersteckerseite ID=\"C1\"><kontakte ID=\"NOPIN\"/></traegersteckerseite>", "schutzwandbuchsenseite", "NOWALL");
                frmQuickSTEP f = w.Form();
                World.Tick(f);

                // The wall is reported before the pin. The job XML stays in place, no ZIP is
                // written, the job leaves the queue and the form keeps running.
                Assert.Equal(new[] { "MISSING FILE: " + w.Parts + "\\NOWALL.ipt", "MISSING FILE: " + w.Parts + "\\NOPIN.ipt" },
                             File.ReadAllLines(Path.ChangeExtension(xml, ".err")));
                Assert.True(File.Exists(xml));
                Assert.Empty(Directory.GetFiles(w.Zip));
                Assert.Empty(World.Queue(f));
                Assert.True(World.Get<Button>(f, "btnStop").Visible);
            }
        }

        [Fact]
        public void JobWhoseNameLeadsOutOfItsFolderIsDropped()
        {
            using (var w = new World())
            {
                // The output name would lead one folder up. No ZIP or STEP file appears anywhere
                // under the test root, and the XML is not archived.
                w.Job("out.xml", World.UniEnds, "namekonfiguration", "..\\x");
                frmQuickSTEP f = w.Form();
                World.Tick(f);

                Assert.Empty(Directory.GetFiles(w.Root, "*", SearchOption.AllDirectories).Where(p => p.EndsWith(".zip") || p.EndsWith(".stp")));
                Assert.Empty(World.Queue(f));
                Assert.True(File.Exists(Path.Combine(w.Jobs, "out.xml")));
            }
        }
    }
}
