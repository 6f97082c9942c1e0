/*
 * Builds a throwaway setup for the form tests in a GUID-named temp root: parts, jobs, ZIP and work
 * folders, a QuickStepSettings.txt beside the program pointing at them, and the current directory
 * moved into the work folder. Helpers write jobs and parts, create forms with their timer off,
 * pump messages while waiting on watchers, read result ZIPs and reach private members by
 * reflection. The settings file and current directory are process-wide, so the assembly turns off
 * test parallelization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ionic.Zip;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuickStepControler.Tests
{
    /// <summary>
    /// A parts folder, job folder, ZIP folder and workspace in a new temp folder, named by the
    /// QuickStepSettings.txt beside the program, as a user would set them up.
    /// </summary>
    sealed class World : IDisposable
    {
        internal readonly string Root, Parts, Jobs, Zip, Work;
        readonly List<Form> forms = new List<Form>();

        internal World(bool standardParts = true)
        {
            Root = Path.Combine(Path.GetTempPath(), "qs" + Guid.NewGuid().ToString("N"));
            Parts = Dir("parts"); Jobs = Dir("jobs"); Zip = Dir("zip"); Work = Dir("work");
            // The settings lines are, in order, the location of the Inventor.Application assembly,
            // the parts, jobs and ZIP folders, and then PinRotation, which Settings appends.
            Settings(typeof(Inventor.Application).Assembly.Location, Parts, Jobs, Zip);
            // Relative paths now resolve inside Work, and Dispose moves the current directory out
            // again so that Root can be deleted.
            Environment.CurrentDirectory = Work;
            if (!standardParts) return;
            Part("C1", "box 0 0 0 2 1 0.5", "point P01 0.5 0.5 0.5", "point P02 1.5 0.5 0.5",
                 "point P01_Rotated 1.6 0.5 0.5", "point P02_Rotated 0.6 0.5 0.5", "axis Rotation_Y 1 0 0 0 1 0");
            Part("C2", "box 0 0 0 3 1 0.5", "point P01 1 0.5 0.5", "property MotherSubstitute C1");
            Part("PIN", "box -0.1 -0.2 0 0.1 0.2 2", "point Connection_Element 0 0 2", "axis rotation_x 0 0 1 1 0 0", "property PinRotation 90");
            Part("ADD", "box -0.2 -0.2 0 0.2 0.2 0.3");
            // E1 to E4 match the IDs in UniEnds, and B1, B2, W1 and W2 match the default header
            // IDs in Job.
            foreach (string p in new[] { "E1", "E2", "E3", "E4", "B1", "B2", "W1", "W2", "R1", "R2" })
                Part(p, "box 0 0 0 0.4 1 0.5");
            Part("10042503", "box 0 0 0 1 1 0.5", "parameter THK 0.1");
            Part("000", "box 0 0 0 1 1 0.5", "parameter THK 0.1");
        }

        string Dir(string name) { return Directory.CreateDirectory(Path.Combine(Root, name)).FullName; }

        internal static void Settings(params string[] lines)
        {
            // The file lives beside the form's assembly, so each World overwrites the previous
            // test's setup.
            File.WriteAllLines(Path.Combine(Path.GetDirectoryName(typeof(frmQuickSTEP).Assembly.Location), "QuickStepSettings.txt"),
                               lines.Concat(new[] { "PinRotation" }));
        }

        internal void Part(string name, params string[] lines) { File.WriteAllLines(Path.Combine(Parts, name + ".ipt"), lines); }

        /// <summary>A job XML: the header nodes (each overridable or removable with null), then the body.</summary>
        internal string Job(string file, string body, params string[] header)
        {
            var nodes = new Dictionary<string, string> {
                { "namekonfiguration", "K1" }, { "formatkonfiguration", "stp" }, { "modulidsteckerseite", "M1" },
                { "modulidbuchseseite", "F1" }, { "bestelltsteckerseite", "1" }, { "bestelltbuchseseite", "1" },
                { "gehaeusesteckerseite", "B1" }, { "gehaeusebuchsenseite", "B2" },
                { "schutzwandsteckerseite", "W1" }, { "schutzwandbuchsenseite", "W2" } };
            // header holds name/value pairs that replace or add nodes, for example
            // ("bestelltbuchseseite", "0") gives that node ID="0". An odd count throws at header[i
            // + 1].
            for (int i = 0; i < header.Length; i += 2)
                nodes[header[i]] = header[i + 1];
            string path = Path.Combine(Jobs, file);
            // Nodes whose value is null are left out, and the body follows the header nodes inside
            // <daten>.
            File.WriteAllText(path, "<daten>" + string.Concat(nodes.Where(n => n.Value != null).Select(n => "<" + n.Key + " ID=\"" + n.Value + "\"/>")) + body + "</daten>");
            return path;
        }

        internal const string UniEnds = "<endstuecksteckerseitestart ID=\"E1\"/><endstuecksteckerseiteend ID=\"E2\"/>"
                                      + "<endstueckbuchsenseitestart ID=\"E3\"/><endstueckbuchsenseiteend ID=\"E4\"/>";

        /// <summary>The form as the program starts it: shown, its Load and Shown run; the test ticks the timer itself.</summary>
        internal frmQuickSTEP Form()
        {
            var f = new frmQuickSTEP();
            forms.Add(f);
            f.Show();
            // DoEvents processes the messages queued by Show before the timer is switched off.
            Application.DoEvents();
            Get<Timer>(f, "timerJobs").Enabled = false;
            return f;
        }

        internal static void Tick(frmQuickSTEP f) { Call(f, "timerJobs_Tick", f, EventArgs.Empty); }

        /// <summary>
        /// The field's own list is returned, so callers see the live queue rather than a snapshot.
        /// </summary>
        internal static List<string> Queue(frmQuickSTEP f) { return Get<List<string>>(f, "sListJobs"); }

        /// <summary>Pumps messages until the condition holds or five seconds have passed.</summary>
        internal static bool Until(Func<bool> condition)
        {
            // Each round checks, pumps, then sleeps 50 ms, for about 100 rounds, and the final
            // check after the deadline decides the result.
            for (DateTime end = DateTime.Now.AddSeconds(5); !condition() && DateTime.Now < end; System.Threading.Thread.Sleep(50))
                Application.DoEvents();
            return condition();
        }

        /// <summary>Entry name to lines of each file in the ZIP.</summary>
        internal Dictionary<string, string[]> ZipEntries(string name)
        {
            using (ZipFile zip = ZipFile.Read(Path.Combine(Zip, name)))
                return zip.Entries.ToDictionary(e => e.FileName, e =>
                {
                    var ms = new MemoryStream();
                    e.Extract(ms);
                    // Splitting on \n and trimming \r accepts both LF and CRLF and drops blank
                    // lines. Two entries with one name make ToDictionary throw.
                    return System.Text.Encoding.UTF8.GetString(ms.ToArray()).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToArray();
                });
        }

        internal static object Call(object o, string name, params object[] args)
        {
            // A missing name gives null and so a NullReferenceException. A handler's own exception
            // is unwrapped so the test sees it directly.
            try { return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        internal static T Get<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        public void Dispose()
        {
            foreach (Form f in forms)
                f.Dispose();
            // The current directory sits inside Root and would block its deletion, and any delete
            // error is ignored.
            Environment.CurrentDirectory = Path.GetTempPath();
            try { Directory.Delete(Root, true); } catch { }
        }
    }
}
