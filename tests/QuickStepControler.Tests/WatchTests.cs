/*
 * Runs the job form against real folders: jobs are XML files in the watched job folder, and a
 * same-named file ending in .err keeps that job out of the queue. Each test builds a fresh World
 * and creates the form through it with its timer off. It reads private state by reflection and
 * ticks the timer by hand, so work that hangs on the timer happens only when the test calls Tick.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace QuickStepControler.Tests
{
    /// <summary>The job folder watchers, the queue and the STOP/closing path with the user settings.</summary>
    public class WatchTests
    {
        [Fact]
        public void StartQueuesTheJobsWithoutAnErrReport()
        {
            using (var w = new World(false))
            {
                w.Job("a.xml", "");
                w.Job("b.xml", "");
                // The .err beside b.xml keeps b.xml out when the form fills the queue at start, so
                // only a.xml is queued and counted.
                File.WriteAllText(Path.Combine(w.Jobs, "b.err"), "");
                frmQuickSTEP f = w.Form();
                Assert.Equal(new[] { "a.xml" }, World.Queue(f));
                Assert.Equal("1", World.Get<Label>(f, "lblNumJobs").Text);
                Assert.Equal("auf Job warten...", World.Get<Label>(f, "lblStatus").Text);
            }
        }

        [Fact]
        public void WatchersQueueNewJobsHoldBackReportedOnesAndDropDeletedOnes()
        {
            using (var w = new World(false))
            {
                frmQuickSTEP f = w.Form();
                // The .err files exist before any XML, so held.xml arrives already reported, while
                // gone.err never gets an XML at all.
                File.WriteAllText(Path.Combine(w.Jobs, "held.err"), "");
                File.WriteAllText(Path.Combine(w.Jobs, "gone.err"), "");
                w.Job("held.xml", "");
                w.Job("new.xml", "");
                // The watchers' events wait for the form's thread, which also runs the timer and the job.
                System.Threading.Thread.Sleep(2000);
                // No messages have been pumped yet, so the sleep alone leaves the queue empty;
                // Until pumps them.
                Assert.Empty(World.Queue(f));
                Assert.True(World.Until(() => World.Queue(f).Contains("new.xml")));
                Assert.DoesNotContain("held.xml", World.Queue(f));

                File.Delete(Path.Combine(w.Jobs, "gone.err"));
                // Removing held.err lets held.xml join the queue, but removing gone.err must not
                // add a gone.xml.
                File.Delete(Path.Combine(w.Jobs, "held.err"));
                Assert.True(World.Until(() => World.Queue(f).Contains("held.xml")));
                Assert.DoesNotContain("gone.xml", World.Queue(f));

                File.Delete(Path.Combine(w.Jobs, "new.xml"));
                Assert.True(World.Until(() => !World.Queue(f).Contains("new.xml")));
                // With new.xml dropped, the count after a tick is expected to be 1.
                World.Tick(f);
                Assert.Equal("1", World.Get<Label>(f, "lblNumJobs").Text);
            }
        }

        [Fact]
        public void StopSavesPositionAndCadModeQuitsTheStandInAndTheNextStartRestoresThem()
        {
            using (var w = new World())
            {
                // Two jobs: one runs, the other keeps the stand-in running.
                w.Job("one.xml", World.UniEnds + "<traegersteckerseite ID=\"C1\"/>", "bestelltbuchseseite", "0");
                w.Job("two.xml", World.UniEnds + "<traegersteckerseite ID=\"C1\"/>", "bestelltbuchseseite", "0");
                frmQuickSTEP f = w.Form();
                // The unchecked box and the position set below are what STOP must save for the
                // next form.
                World.Get<CheckBox>(f, "chkModelVisible").Checked = false;
                World.Tick(f);
                Assert.NotNull(World.Get<Inventor.Application>(f, "_oApp"));
                f.Left = 123;
                f.Top = 45;
                // The handler is invoked directly, and _oApp must be null afterwards even though
                // two.xml is still waiting.
                World.Call(f, "btnStop_Click", f, EventArgs.Empty);
                Assert.Null(World.Get<Inventor.Application>(f, "_oApp"));

                frmQuickSTEP next = w.Form();
                Assert.Equal(new object[] { 123, 45, false }, new object[] { next.Left, next.Top, World.Get<CheckBox>(next, "chkModelVisible").Checked });
                World.Get<CheckBox>(next, "chkModelVisible").Checked = true;
                // Closing saves the box again, now checked, into the user settings.
                next.Close();
                Assert.True(new Properties.Settings().chkModelVisible);
            }
        }
    }
}
