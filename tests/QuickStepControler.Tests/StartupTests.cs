/*
 * Checks how clsQSsettings._Initialize reads the settings World prepares. With valid folders it
 * returns an empty error and folder paths that end in a backslash. With a missing jobs folder or
 * CAD program path it returns an error text. A timer closes the modal message boxes so the test
 * never blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace QuickStepControler.Tests
{
    public class StartupTests
    {
        [Fact]
        public void StartupReadsTheSettingsFileAndRefusesAMissingFolderOrCadProgram()
        {
            using (var w = new World(false))
            {
                var s = new clsQSsettings();
                Assert.Equal("", s._Initialize());
                Assert.Equal(w.Parts + "\\", s._sCadFilePath);
                Assert.Equal(w.Jobs + "\\", s._sPathXML);
                Assert.Equal(w.Zip + "\\", s._sPathZIP);
                Assert.Equal("PinRotation", s._sUserPropName);

                // A folder that is not there: the program says so in a message box, which is closed here.
                World.Settings(typeof(Inventor.Application).Assembly.Location, w.Parts, Path.Combine(w.Root, "nojobs"), w.Zip);
                // Modal message boxes still pump the UI message loop, so this 300 ms tick fires
                // under them and closes them; without it the calls below would wait for a click.
                var closer = new Timer { Interval = 300 };
                closer.Tick += (o, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) f.Close(); };
                closer.Start();
                string sError = new clsQSsettings()._Initialize();
                Assert.Equal("The Path \\", sError);

                // The program started so: both messages, then it ends without going on in Shown.
                var form = new frmQuickSTEP();
                // Run returns only once the form closes after its startup messages.
                Application.Run(form);
                closer.Dispose();
                // A disabled timerJobs shows startup stopped before starting it.
                Assert.False(World.Get<Timer>(form, "timerJobs").Enabled);

                string sCad = Path.Combine(w.Root, "Inventor.exe");
                // The folders are valid again, so only the CAD program path can cause the error.
                World.Settings(sCad, w.Parts, w.Jobs, w.Zip);
                Assert.Equal("The File " + sCad, new clsQSsettings()._Initialize());
            }
        }
    }
}
