/*
 * Turns XML job files dropped into a watched folder into exported CAD models, packed as ZIP
 * archives, through one small status window. Two FileSystemWatchers and a startup scan keep
 * sListJobs, a queue of XML file names, in step with the folder. A 5000 ms timer hands the first
 * entry to doJob whenever bJobAtWork is false. doJob starts Inventor on first use, checks the job,
 * and builds the male and female assemblies through cfgMale and cfgFemale; it then derives a part
 * from each, exports it through saveFile, zips the exports and lets finishJob archive the XML and
 * clear the per-job fields. Watcher events are marshalled to the UI thread, so the queue, the busy
 * flag and the Inventor handle are only touched from that thread, and the timer shuts Inventor
 * down again once the queue is empty and idle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Inventor;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using Ionic.Zip;

namespace QuickStepControler
{

    public partial class frmQuickSTEP : Form
    {

     
        /// <summary>
        /// Win32 SetWindowLong, used in doJob with GWL_HWNDPARENT to make Inventor's main frame the
        /// owner of this form, so the form stays above Inventor's window.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        public static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Index for SetWindowLong that selects the owner window rather than a style or the window
        /// procedure.
        /// </summary>
        public static readonly int GWL_HWNDPARENT = -8;
        
        /// <summary>
        /// Inventor instance used by the jobs; it is null until doJob starts one and is set back to
        /// null when the timer or FormClosing shuts it down, so its nullness decides whether the
        /// next job must start Inventor first.
        /// </summary>
        private Inventor.Application _oApp = null;
        /// <summary>
        /// Document that saveFile exports; doJob sets it to Inventor's active document right before
        /// each saveFile call.
        /// </summary>
        private Document _oDoc = null;
        /// <summary>
        /// Assembly built by the latest cfgMale or cfgFemale call; each call replaces it with a new
        /// document made from the template.
        /// </summary>
        private AssemblyDocument oAssyDoc = null;

        /// <summary>
        /// A separate instance from Properties.Settings.Default, which the designer binds the check
        /// box to; LoadUserSettings and SaveUserSettings copy the check box state and the window
        /// position through this one explicitly.
        /// </summary>
        Properties.Settings mySettings = new Properties.Settings();

        /// <summary>
        /// Watches the job folder for *.xml files being created or deleted.
        /// </summary>
        System.IO.FileSystemWatcher FSW = null;
        /// <summary>
        /// Watches the same folder for *.err files being deleted, which re-queues the XML job with
        /// the same base name.
        /// </summary>
        System.IO.FileSystemWatcher FSWdel = null;
        /// <summary>
        /// Paths and names read by its _Initialize in Form_Load; file names are appended directly
        /// to _sPathXML and _sPathZIP, so both are expected to end with a directory separator.
        /// </summary>
        clsQSsettings myQSsettings = null;
        /// <summary>
        /// Helper that starts and stops Inventor; doJob reads the started instance from its
        /// _oIVapp.
        /// </summary>
        clsIVcontrol clsIVcont = null;

        string sAppPath = "";

        //global Button-Definition
        ControlDefinition oBtnDef = null;

        /// <summary>
        /// Queue of job XML file names without folder; index 0 is the job being or about to be
        /// processed, and finishJob also uses that name to find the file to move.
        /// </summary>
        List<string> sListJobs = null;
        /// <summary>
        /// True from the moment the timer hands a job to doJob until finishJob, a rejection path in
        /// doJob or the timer's catch resets it; while it is true the timer starts no new job and
        /// does not stop Inventor.
        /// </summary>
        bool bJobAtWork = false;

        string sProjectPath = "";
        /// <summary>
        /// Per-job values copied from clsConfigGlobals in doJob; finishJob resets the file names,
        /// the format and both side flags before the next job.
        /// </summary>
        string sFileNameKonfig = "";
        string sFormatKonfig = "";
        string sFileNameMale = "";
        string sFileNameFemale = "";
        /// <summary>
        /// Component names for the start and end pieces of both rows on each side, passed to the
        /// carrier helper in cfgMale and cfgFemale.
        /// </summary>
        string sEndPiceMaleStart1 = "";
        string sEndPiceMaleStart2 = "";
        string sEndPiceMaleEnd1 = "";
        string sEndPiceMaleEnd2 = "";
        string sEndPiceFemaleStart1 = "";
        string sEndPiceFemaleStart2 = "";
        string sEndPiceFemaleEnd1 = "";
        string sEndPiceFemaleEnd2 = "";
        /// <summary>
        /// Body and wall components that are added to each side's assembly after the connector
        /// parts.
        /// </summary>
        string sBodyMale = "";
        string sBodyFemale = "";
        string sWallMale = "";
        string sWallFemale = "";
        /// <summary>
        /// Whether the job builds a male or a female side; doJob only ever sets these to true, so
        /// they depend on finishJob or the isInFolder rejection path to reset them between jobs.
        /// </summary>
        bool bHasMale = false;
        bool bHasFemale = false;
        /// <summary>
        /// Whether a second row of carriers is built; unlike the side flags, it is assigned from
        /// every job.
        /// </summary>
        bool bHas2ndRow = false;

        /// <summary>
        /// Extra carrier length from the job; when it is positive, a rest carrier part is resized
        /// to it, and when there are no carriers it lengthens the temporary empty piece.
        /// </summary>
        double dRestCarrier = 0;

        /// <summary>
        /// Job values parsed from the current XML; doJob creates it fresh, and cfgMale and
        /// cfgFemale read it again for the connector type, frames and end piece distances.
        /// </summary>
        clsConfigGlobals clsCfgGlobals = null;
        
        public frmQuickSTEP()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the settings, sets up both folder watchers and fills the queue from what is
        /// already in the folder; if a configured file is missing, it closes the form before the
        /// queue exists.
        /// </summary>
        private void frmQuickSTEP_Load(object sender, EventArgs e)
        {
           
            sAppPath = System.IO.Path.GetDirectoryName(
                System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\";

            myQSsettings = new clsQSsettings();
            // _Initialize returns the name of a missing file, or an empty string when every file
            // was found.
            string sFalseFile = myQSsettings._Initialize();
            if (sFalseFile != "")
            {
                MessageBox.Show(sFalseFile + " could not be found\n\nPlease check the File 'QuickStepSettings.txt' in the Install-Dir of this Application", "QuickStep Controller", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                // Returning here skips the rest of Load and leaves sListJobs null, which
                // Form_Shown checks for.
                this.Close();
                return;
            }

            // GetFullPath makes a relative configured folder absolute against the current
            // directory, while the rest of the code keeps using _sPathXML as written.
            FSW = new FileSystemWatcher(Path.GetFullPath(myQSsettings._sPathXML), "*.xml");
            FSW.Created += new FileSystemEventHandler(FSW_Created);
            FSW.Deleted += new FileSystemEventHandler(FSW_Deleted);
            FSWdel = new FileSystemWatcher(Path.GetFullPath(myQSsettings._sPathXML), "*.err");
            FSWdel.Deleted += new FileSystemEventHandler(FSWdel_Deleted);
            // Die Ereignisse laufen im UI-Thread, wie Timer und Job, die dieselbe Liste nutzen
            FSW.SynchronizingObject = this;
            FSWdel.SynchronizingObject = this;

            FSW.EnableRaisingEvents = true;
            FSWdel.EnableRaisingEvents = true;
            // The watchers are already enabled, but with SynchronizingObject set their events are
            // posted to this thread and only run after Load returns, by which time the list
            // exists.
            sListJobs = new List<string>();
            // Queues XML files that are already waiting; a file created during the scan can also
            // arrive as a Created event, which FSW_Created skips through its Contains check.
            fillListAtStart();
            // Form_Shown replaces this instance with a new one before any job can run.
            clsIVcont = new clsIVcontrol();
            
        }//Form_Load

        /// <summary>
        /// Restores the saved window position and check box, shows the queue length and only then
        /// starts the job timer, so no job runs before the form is visible.
        /// </summary>
        private void frmQuickSTEP_Shown(object sender, EventArgs e)
        {
            if (sListJobs == null) return; // Mono ruft Shown auch nach Close() im Load
            this.LoadUserSettings();
            clsIVcont = new clsIVcontrol();
            

            lblNumJobs.Text = sListJobs.Count.ToString();
            this.Refresh();
            // With the designer's interval of 5000 ms, the first job is picked up about five
            // seconds after the form appears.
            timerJobs.Enabled = true;

        }//Form_Shown

        /// <summary>
        /// Saves the user settings and, if a job started Inventor, clears its silent mode and quits
        /// it.
        /// </summary>
        private void frmQuickSTEP_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.SaveUserSettings();
            if (_oApp != null)
            {
                _oApp.SilentOperation = false;
                _oApp.Quit();
                _oApp = null;
                clsIVcont = null;
            }
        }

        /// <summary>
        /// The button is hidden while doJob runs and shown again where the job ends or is rejected,
        /// so closing through it normally happens between jobs.
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e)
        {
            Close();
        }


        #region Job-Dateien überwachen
        /// <summary>
        /// Queues a new XML job unless it is already queued or has a same-named .err file beside
        /// it.
        /// </summary>
        private void FSW_Created(object sender, FileSystemEventArgs e)
        {
            //1 erstellen
            Debug.Print("*** neue Datei: " + e.Name);
            // Blocks the UI thread for one second and then pumps pending messages, so other queued
            // watcher events or a timer tick can run before this file is queued.
            System.Threading.Thread.Sleep(1000);
            System.Windows.Forms.Application.DoEvents();
            if (!sListJobs.Contains(e.Name))
            {
                // ChangeExtension swaps only the last extension: for 'job1.xml' it checks
                // _sPathXML + 'job1.err'.
                if (!System.IO.File.Exists(myQSsettings._sPathXML + Path.ChangeExtension(e.Name, ".err")))
                    sListJobs.Add(e.Name);
            }
        }//FSW_Created

        /// <summary>
        /// Drops a deleted or moved-away XML file from the queue; List.Remove just returns false
        /// when the name is not present.
        /// </summary>
        private void FSW_Deleted(object sender, FileSystemEventArgs e)
        {
            //2 löschen
            try
            {
                sListJobs.Remove(e.Name);
            }
            catch { }

        }// FSW_Deleted

        /// <summary>
        /// When a .err file is deleted, its XML job is queued again if that XML still exists and is
        /// not yet queued, so removing the .err marker lets the job be retried.
        /// </summary>
        private void FSWdel_Deleted(object sender, FileSystemEventArgs e)
        {
            //#3 err löschen
            Debug.Print("*** err Datei gelöscht: " + e.Name);
            // Replace swaps every '.err' in the name, so 'job1.err' becomes 'job1.xml'.
            if (!sListJobs.Contains(e.Name.Replace(".err", ".xml")))
            {
                if (System.IO.File.Exists(myQSsettings._sPathXML + e.Name.Replace(".err", ".xml")))
                    sListJobs.Add(e.Name.Replace(".err", ".xml"));
            }

        }// FSWdel_Deleted

        /// <summary>
        /// Adds every *.xml in the job folder that has no matching .err file and is not queued yet;
        /// the timer's catch calls it again to rebuild the queue after a failed job.
        /// </summary>
        private void fillListAtStart()
        {
            DirectoryInfo _oDirInfo = new DirectoryInfo(myQSsettings._sPathXML);
            // GetFiles gives no guaranteed order, and that order becomes the order in which the
            // queued jobs are processed.
            FileInfo[] xmlFiles = _oDirInfo.GetFiles("*.xml");

            for (int i = 0; i < xmlFiles.Length; i++)
            {
                Debug.Print(xmlFiles[i].Name);
                if (!sListJobs.Contains(xmlFiles[i].Name))
                {
                    if (!System.IO.File.Exists(myQSsettings._sPathXML + Path.ChangeExtension(xmlFiles[i].Name, ".err")))
                        sListJobs.Add(xmlFiles[i].Name);
                }
            }
        }//fillListAtStart

        #endregion Job-Dateien überwachen

        /// <summary>
        /// Runs on the UI thread at each timer interval: it refreshes the queue count, starts the
        /// first queued job when none is running, and shuts Inventor down once the queue is empty
        /// and nothing is running.
        /// </summary>
        private void timerJobs_Tick(object sender, EventArgs e)
        {
            lblNumJobs.Text = sListJobs.Count.ToString();
            this.Refresh();
            if (sListJobs.Count > 0 && !bJobAtWork)
            {
                try
                {
                    lblJobsAtWork.Text = sListJobs[0];
                    lblStatus.Text = "Job in Arbeit...";
                    this.Refresh();
                    // Set before doJob, so a tick that fires while doJob's error message box pumps
                    // messages does not start a second job.
                    bJobAtWork = true;
                    doJob(sListJobs[0]);
                }
                catch
                {
                    // Any exception from doJob discards the whole queue and rebuilds it from the
                    // folder, so a failed XML that was not moved yet is queued again unless an
                    // .err file now sits beside it.
                    sListJobs.Clear();
                    fillListAtStart();
                    if (_oApp != null)
                        _oApp.SilentOperation = false;
                    bJobAtWork = false;
                    btnStop.Visible = true;
                }
            }

            // Checked after the first block, so a job that left the queue empty can stop Inventor
            // in the same tick.
            if (sListJobs.Count == 0 && !bJobAtWork)
            {
                if (_oApp != null)
                {
                    try
                    {
                        // Failures while stopping are ignored, and _oApp is cleared only when
                        // stopInventor returns normally, so a failed stop is retried on a later
                        // tick.
                        clsIVcont.stopInventor();
                        _oApp = null;
                    }
                    catch
                    {
                        // nix
                    }
                    // The window was parented to Inventor's main frame through SetWindowLong;
                    // recreating the handle detaches it again (on Windows only, as SetWindowLong;
                    // Mono would also run Form_Load again).
                    if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                        this.RecreateHandle();
                }
            }
        }//timerJobs_Tick

        /// <summary>
        /// Processes one job. It starts Inventor if needed, checks the job against the CAD parts,
        /// builds and exports the requested sides, zips the exports into _sPathZIP and archives the
        /// XML. It is only called with sListJobs[0], so the rejection paths remove index 0, which
        /// is this same job.
        /// </summary>
        private void doJob(string sXMLname)
        {
            // Hidden while the job runs and shown again where the job ends or is rejected.
            btnStop.Visible = false;

            if (_oApp == null)
            {
                lblStatus.Text = "Inventor startet...";
                this.Refresh();
                // Sonst noch kein Inventor-Exemplar gestartet, jetzt starten.
                if (!clsIVcont.getInventorApp(myQSsettings._sCAD))
                {
                    MessageBox.Show("Inventor Start failed - restart QuickStep Controller", "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }
                _oApp = clsIVcont._oIVapp;
                // Width is read first and written back after Left and Top move Inventor to this
                // form's corner, so the move does not change its width.
                int iAppWidth = _oApp.Width;
                // On Windows, Inventor's main frame becomes the owner of this form; the timer
                // undoes this with RecreateHandle when Inventor is stopped.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    SetWindowLong(this.Handle, GWL_HWNDPARENT, _oApp.MainFrameHWND);
                _oApp.Left = this.Left;
                _oApp.Top = this.Top;
                _oApp.Width = iAppWidth;

                // damit es passt...
                sProjectPath = _oApp.FileLocations.Workspace + "\\";
                try
                {
                    // Exceptions from fitting or updating the view are swallowed here and at every
                    // other Fit call in this form, so a missing active view does not stop the job.
                    _oApp.ActiveView.Fit(true);
                    _oApp.ActiveView.Update();
                }
                catch { }
            }//_oAPP == null

            clsChkConfiguration clsCheck = new clsChkConfiguration();
            // A failed part check drops the job from the queue without touching its XML file,
            // which stays in the folder until a restart, a rebuild in the timer's catch or a new
            // Created event queues it again.
            if (!clsCheck.chkParts(_oApp, myQSsettings._sPathXML + sXMLname, myQSsettings._sCadFilePath))
            {
                sListJobs.Remove(sListJobs[0]);
                bJobAtWork = false;
                btnStop.Visible = true;
            }
            else // chkParts ist ok
            {
                lblStatus.Text = "auf Job warten...";
                this.Refresh();

                //##< add v9.1
                clsCfgGlobals = new clsConfigGlobals();
                clsCfgGlobals._getNameAndFormat(myQSsettings._sPathXML + sXMLname);
                sFileNameKonfig = clsCfgGlobals._sFileNameKonfig;
                sFormatKonfig = clsCfgGlobals._sFormatKonfig;
                sFileNameMale = clsCfgGlobals._sFileNameMale;
                sFileNameFemale = clsCfgGlobals._sFileNameFemale;

                sEndPiceMaleStart1 = clsCfgGlobals._sEndPiceMaleStart1;
                sEndPiceMaleEnd1 = clsCfgGlobals._sEndPiceMaleEnd1;
                sEndPiceMaleStart2 = clsCfgGlobals._sEndPiceMaleStart2;
                sEndPiceMaleEnd2 = clsCfgGlobals._sEndPiceMaleEnd2;
                sEndPiceFemaleStart1 = clsCfgGlobals._sEndPiceFemaleStart1;
                sEndPiceFemaleEnd1 = clsCfgGlobals._sEndPiceFemaleEnd1;
                sEndPiceFemaleStart2 = clsCfgGlobals._sEndPiceFemaleStart2;
                sEndPiceFemaleEnd2 = clsCfgGlobals._sEndPiceFemaleEnd2;

                sBodyMale = clsCfgGlobals._sBodyMale;
                sBodyFemale = clsCfgGlobals._sBodyFemale;
                sWallMale = clsCfgGlobals._sWallMale;
                sWallFemale = clsCfgGlobals._sWallFemale;

                // Only the exact text '1' enables a side; any other value leaves the flag as it
                // was, which after finishJob is false.
                if (clsCfgGlobals._sValMale == "1")
                    bHasMale = true;
                if (clsCfgGlobals._sValFemale == "1")
                    bHasFemale = true;

                bHas2ndRow = clsCfgGlobals._b2ndRow;

                dRestCarrier = clsCfgGlobals._dRest;
                //##> add v9.1

                //Dateinamen muessen im jeweiligen Zielverzeichnis bleiben
                string sWorkspace = _oApp.FileLocations.Workspace + "\\";
                // Each resolved output path must stay inside its folder: with a workspace of
                // 'C:\ws\' and a male name of '..\x', 'C:\ws\..\x.iam' resolves to 'C:\x.iam' and
                // the job is rejected. The rejection path clears the side flags itself, because
                // finishJob, which normally clears them, is not reached.
                if (!isInFolder(myQSsettings._sPathZIP, sFileNameKonfig + ".zip")
                    || (bHasMale && (!isInFolder(sWorkspace, sFileNameMale + ".iam")
                                     || !isInFolder(sWorkspace, sFileNameMale + sFormatKonfig)))
                    || (bHasFemale && (!isInFolder(sWorkspace, sFileNameFemale + ".iam")
                                       || !isInFolder(sWorkspace, sFileNameFemale + sFormatKonfig))))
                {
                    sListJobs.Remove(sListJobs[0]);
                    this.bHasMale = false;
                    this.bHasFemale = false;
                    bJobAtWork = false;
                    btnStop.Visible = true;
                    return;
                }

                // Silent operation suppresses Inventor dialogs while the models are built and
                // exported, and it is switched off again after both sides (or by the timer's
                // catch after an exception).
                _oApp.SilentOperation = true;
                lblNumJobs.Text = sListJobs.Count.ToString();

                lblStatus.Text = "Job in Arbeit...";
                this.Refresh();

                if (bHasMale)
                {
                    // Builds and saves the male assembly as <workspace>\<male name>.iam, which is
                    // exactly the path createDerivedPart reads next.
                    cfgMale(myQSsettings._sPathXML + sXMLname);
                    createDerivedPart(sFileNameMale);
                    try
                    {
                        _oApp.ActiveView.Fit(true);
                        _oApp.ActiveView.Update();
                    }
                    catch { }
                    // Takes Inventor's active document, which after createDerivedPart is the part
                    // it has just added with visibility on, and saveFile exports that document.
                    _oDoc = _oApp.ActiveDocument;
                    // Exports a copy next to the assembly, with the job's format as its extension;
                    // the ZIP step below expects the file at <workspace>\<name><format>.
                    saveFile(_oApp.FileLocations.Workspace + "\\" + sFileNameMale, sFormatKonfig);
                    // Closes every open document without saving, including the derived part, so no
                    // document from the male side is left open for the female side.
                    _oApp.Documents.CloseAll(false);

                    //Inventor temp-file löschen
                    System.IO.File.Delete(_oApp.FileLocations.Workspace + "\\" + sFileNameMale + ".iam");
                }//hasMale
                

                lblNumJobs.Text = sListJobs.Count.ToString();
                this.Refresh();

                if (bHasFemale)
                {
                    // Same steps as the male side, on <workspace>\<female name>.iam.
                    cfgFemale(myQSsettings._sPathXML + sXMLname);

                    createDerivedPart(sFileNameFemale);
                    try
                    {
                        _oApp.ActiveView.Fit(true);
                        _oApp.ActiveView.Update();
                    }
                    catch { }
                    _oDoc = _oApp.ActiveDocument;
                    saveFile(_oApp.FileLocations.Workspace + "\\" + sFileNameFemale, sFormatKonfig);
                    _oApp.Documents.CloseAll(false);

                    //Inventor temp-file löschen
                    System.IO.File.Delete(_oApp.FileLocations.Workspace + "\\" + sFileNameFemale + ".iam");
                }//hasFemale

                
                // Switched off only after both sides; an exception before this point leaves it on
                // until the timer's catch turns it off.
                _oApp.SilentOperation = false;
                lblNumJobs.Text = sListJobs.Count.ToString();
                this.Refresh();

                //ZIP anlegen + Rsltfile löschen
                ZipFile zip = new ZipFile();
                // AddFile with an empty directory puts each export at the archive root, so the ZIP
                // holds just the one or two exported files under their own names.
                if (bHasMale)
                    zip.AddFile(_oApp.FileLocations.Workspace + "\\" + sFileNameMale + sFormatKonfig, "");

                if (bHasFemale)
                    zip.AddFile(_oApp.FileLocations.Workspace + "\\" + sFileNameFemale + sFormatKonfig, "");

                zip.Save(myQSsettings._sPathZIP + sFileNameKonfig + ".zip");
                zip.Dispose();
                zip = null;

                // The exports are deleted once they are inside the archive, leaving the ZIP as the
                // job's only output.
                if (bHasMale)
                    System.IO.File.Delete(_oApp.FileLocations.Workspace + "\\" + sFileNameMale + sFormatKonfig);

                if (bHasFemale)
                    System.IO.File.Delete(_oApp.FileLocations.Workspace + "\\" + sFileNameFemale + sFormatKonfig);


                // finishJob moves the XML out of the job folder and clears bJobAtWork, which lets
                // a later tick start the next job.
                finishJob();
                lblNumJobs.Text = sListJobs.Count.ToString();
                this.Refresh();

                btnStop.Visible = true;

            }//else chkParts

        } //doJob

        #region Module konfigurieren
        /// <summary>
        /// Builds the female assembly. It adds carriers and pins from the 'traegerbuchsenseite'
        /// node and an optional rest carrier, then end pieces or frames by connector type for one
        /// or two rows. Body and wall follow, then _rotate_Y_180, removal of the temporary '000'
        /// piece and a save.
        /// </summary>
        private void cfgFemale(string sXMLname)
        {
            // The third argument makes the new assembly visible only when the check box is ticked.
            oAssyDoc = (AssemblyDocument)_oApp.Documents.Add(
                    DocumentTypeEnum.kAssemblyDocumentObject,
                    _oApp.FileLocations.TemplatesPath + "\\ECS.iam", chkModelVisible.Checked);
            // FullFileName gives the unsaved document the path that the Save at the end writes to
            // and that createDerivedPart later reads.
            oAssyDoc.FullFileName = _oApp.FileLocations.Workspace + "\\" + sFileNameFemale + ".iam";

            clsAddCarrierAndPins clsAddCarrier = new clsAddCarrierAndPins();
            // The helper's iNumCarrier after this call decides the rest-carrier and empty-piece
            // branches below.
            clsAddCarrier._addElementToAssy(oAssyDoc, sXMLname, "/daten/traegerbuchsenseite",
                                           myQSsettings._sUserPropName, myQSsettings._sCadFilePath);

            try
            {
                _oApp.ActiveView.Fit(true);
                _oApp.ActiveView.Update();
            }
            catch { }
             
            //##<add v9.1
            //Restcarrier anlegen wenn noetig
            //Sonst vorhandenen Trager veraendern
            if (dRestCarrier > 0 && clsAddCarrier.iNumCarrier > 0)
            {
                // The rest carrier part file in the CAD folder is itself changed: THK is set to a
                // tenth of the rest length (25 gives 2.5), the part is updated, saved and closed,
                // and it is then placed as one more carrier at 0.0.
                PartDocument oRestCarrier = (PartDocument)_oApp.Documents.Open(myQSsettings._sCadFilePath + "10042503.ipt", false);
                oRestCarrier.ComponentDefinition.Parameters.UserParameters["THK"].Value = dRestCarrier / 10;
                oRestCarrier.Update();
                oRestCarrier.Save();
                oRestCarrier.Close(true);
                clsAddCarrier.addCarrier("10042503", 0.0);
            }
            //Prüfen ob Unilink oder direkt
            if (clsCfgGlobals._sConnectorType.ToLower().StartsWith("uni"))
            {//uni

                //##<add v9.1
                ComponentOccurrence oOccStartPice = null;
                // The first row's end pieces are kept for the position correction in the
                // single-row branch.
                ComponentOccurrence oOccEndPice = null;
                double dEndPiceMinX = 0;
                // Stays true unless the empty piece below is added, in which case the
                // _moveAllToZero step is skipped.
                bool bNewCarrierAdded = true;
                //leeres Endstück f. Rest-Trager anlegen
                if (clsCfgGlobals._dEndPiceFemaleEnd1Dist > 0 && clsAddCarrier.iNumCarrier == 0)
                {
                    // With no carriers, an empty piece as long as the end distance plus the rest
                    // stands in (40 and 5 give 45) and is placed as carrier '000'; its occurrence
                    // '000:1' is deleted again at the end.
                    clsAddCarrier._addEmptyPiece(clsCfgGlobals._dEndPiceFemaleEnd1Dist + dRestCarrier);
                    clsAddCarrier.addCarrier("000", 0.0); 
                    bNewCarrierAdded = false;
                }
                if (clsAddCarrier.iNumCarrier > 0 && bNewCarrierAdded)
                    clsAddCarrier._moveAllToZero(0);

                // Left edge of everything placed so far, taken before the end pieces are added;
                // the single-row branch bases its correction on it.
                dEndPiceMinX = oAssyDoc.ComponentDefinition.RangeBox.MinPoint.X;

                // The female side passes the End1 names to _addStartPice and the Start1 names to
                // _addEndPice, the reverse of cfgMale.
                oOccStartPice = clsAddCarrier._addStartPice(sEndPiceFemaleEnd1, clsCfgGlobals.xmlEndPiceFemaleEnd1, true);
                oOccEndPice = clsAddCarrier._addEndPice(sEndPiceFemaleStart1, clsCfgGlobals.xmlEndPiceFemaleStart1, true);
                //##>add 9.1

                if (clsAddCarrier.iNumCarrier > 0)
                    clsAddCarrier._moveAllToZeroByBox(0);
                

                // Second row: the first row is shifted by 36 in Y and suppressed, and a new helper
                // builds the second row from the 'traegerbuchsenseitemodul2' node with the same
                // rest and empty-piece rules; that row is then unsuppressed and shifted by -18.
                if (this.bHas2ndRow)
                {
                    clsAddCarrier._moveAllInY(36);
                    clsAddCarrier._setSuppressedStatForAll(true);

                    clsAddCarrierAndPins clsAddCarrier2 = new clsAddCarrierAndPins();
                    clsAddCarrier2._addElementToAssy(oAssyDoc, sXMLname, "/daten/traegerbuchsenseitemodul2",
                                                    myQSsettings._sUserPropName, myQSsettings._sCadFilePath);

                    try
                    {
                        _oApp.ActiveView.Fit(true);
                        _oApp.ActiveView.Update();
                    }
                    catch { }

                    //Restcarrier überarbeiten wenn noetig
                    if (dRestCarrier > 0 && clsAddCarrier2.iNumCarrier > 0)
                    {
                        PartDocument oRestCarrier = (PartDocument)_oApp.Documents.Open(myQSsettings._sCadFilePath + "10042503.ipt", false);
                        oRestCarrier.ComponentDefinition.Parameters.UserParameters["THK"].Value = dRestCarrier / 10;
                        oRestCarrier.Update();
                        oRestCarrier.Save();
                        oRestCarrier.Close(true);
                        clsAddCarrier2.addCarrier("10042503", 0.0);
                    }

                    bNewCarrierAdded = true;

                    //leeres Endstück f. Rest-Trager anlegen
                    if (clsCfgGlobals._dEndPiceFemaleEnd2Dist > 0 && clsAddCarrier2.iNumCarrier == 0)
                    {
                        clsAddCarrier2._addEmptyPiece(clsCfgGlobals._dEndPiceFemaleEnd2Dist + dRestCarrier);
                        clsAddCarrier2.addCarrier("000", 0.0);
                        bNewCarrierAdded = false;
                    }
                    if (clsAddCarrier2.iNumCarrier > 0 && bNewCarrierAdded)
                        clsAddCarrier2._moveAllToZero(0);

                    dEndPiceMinX = oAssyDoc.ComponentDefinition.RangeBox.MinPoint.X;

                    clsAddCarrier2._addStartPice(sEndPiceFemaleEnd2, clsCfgGlobals.xmlEndPiceFemaleEnd2, true);
                    clsAddCarrier2._addEndPice(sEndPiceFemaleStart2, clsCfgGlobals.xmlEndPiceFemaleStart2, true);
                    //##>add 9.1
                    
                    if (clsAddCarrier2.iNumCarrier > 0)
                        clsAddCarrier2._moveAllToZeroByBox(0);

                    clsAddCarrier2._setSuppressedStatForAll(false);
                    clsAddCarrier2._moveAllInY(-18);
                }
                else //liegt LT-Rahmen auf einer Modulseite
                {
                    // Single row: when _chkFrame reports two frames, a second pair of end pieces
                    // is added and both pairs are placed symmetrically about X using one
                    // correction value.
                    double dXCorrection = 0;
                    //###addiert v9.2 ENDSTÜCKE bei Unilinkmodul
                    int iFrameCnt = clsAddCarrier._chkFrame(clsCfgGlobals._sBodyMale, false);
                    if (iFrameCnt == 2)
                    {
                        clsAddCarrier._moveAllInY(-18, clsCfgGlobals._sBodyMale);
                        // When no left edge was measured, the End2 distance divided by 20 is used
                        // instead: 30 gives 1.5.
                        if (dEndPiceMinX == 0)
                            dEndPiceMinX = clsCfgGlobals._dEndPiceFemaleEnd2Dist / 20;

                        // The correction is the size of the left edge without its sign: -1.2 and
                        // 1.2 both give 1.2.
                        if (dEndPiceMinX < 0)
                            dXCorrection = (-dEndPiceMinX);
                        else
                            dXCorrection = dEndPiceMinX;

                        // The second pair is passed -correction and +correction and then shifted a
                        // further twice that amount with the same signs, so with 1.2 the new start
                        // piece gets -1.2 and is then moved by -2.4. The first pair is then set to
                        // absolute X -correction and +correction.
                        ComponentOccurrence oOccStartPice2 = clsAddCarrier._addStartPice(sEndPiceFemaleStart2, clsCfgGlobals.xmlEndPiceFemaleStart2, (-dXCorrection), true);
                        ComponentOccurrence oOccEndPice2 = clsAddCarrier._addEndPice(sEndPiceFemaleEnd2, clsCfgGlobals.xmlEndPiceFemaleEnd2, dXCorrection, true);

                        if (oOccStartPice2 != null)
                            clsAddCarrier._moveX(oOccStartPice2, (-dXCorrection) * 2);
                        if (oOccEndPice2 != null)
                            clsAddCarrier._moveX(oOccEndPice2, dXCorrection * 2);

                        //####Position-Correction für Trennstelle
                        if (oOccStartPice != null)
                            clsAddCarrier._moveToX(oOccStartPice, (-dXCorrection));
                        if (oOccEndPice != null)
                            clsAddCarrier._moveToX(oOccEndPice, dXCorrection);

                    }//if add
                }
            } //uni

            // Checked separately from 'uni', so a connector type that matches neither prefix gets
            // no end pieces or frames, only body and wall.
            if (clsCfgGlobals._sConnectorType.ToLower().StartsWith("dire"))
            {//Direct
                // Direct connection: the row is moved to zero and the female frame is added; a
                // second row repeats this for the module-2 node, with the same 36 and -18 shifts
                // as the unilink branch.
                clsAddCarrier._moveAllToZero(0);
                clsAddCarrier._addFrame(clsCfgGlobals._sFrameFemale, false);
                
                if (this.bHas2ndRow)
                {
                    clsAddCarrier._moveAllInY(36);
                    clsAddCarrier._setSuppressedStatForAll(true);

                    clsAddCarrierAndPins clsAddCarrier2 = new clsAddCarrierAndPins();
                    clsAddCarrier2._addElementToAssy(oAssyDoc, sXMLname, "/daten/traegerbuchsenseitemodul2",
                                                    myQSsettings._sUserPropName, myQSsettings._sCadFilePath);
                    try
                    {
                        _oApp.ActiveView.Fit(true);
                        _oApp.ActiveView.Update();
                    }
                    catch { }
                    //Restcarrier überarbeiten wenn noetig
                    if (dRestCarrier > 0 && clsAddCarrier2.iNumCarrier > 0)
                    {
                        PartDocument oRestCarrier = (PartDocument)_oApp.Documents.Open(myQSsettings._sCadFilePath + "10042503.ipt", false);
                        oRestCarrier.ComponentDefinition.Parameters.UserParameters["THK"].Value = dRestCarrier / 10;
                        oRestCarrier.Update();
                        oRestCarrier.Save();
                        oRestCarrier.Close(true);
                        clsAddCarrier2.addCarrier("10042503", 0.0);
                    }

                    clsAddCarrier2._moveAllToZeroByBox(0);
                    clsAddCarrier2._addFrame(clsCfgGlobals._sFrameFemale, false);
                    
                    clsAddCarrier2._setSuppressedStatForAll(false);
                    clsAddCarrier2._moveAllInY(-18);

                }//bHas2ndRow

            }//direct

            //BodyAndWall   #< add 9.1
            clsAddCarrier._addBody(sBodyFemale);
            clsAddCarrier._addWall(sWallFemale);
            //BodyAndWall   #> add 9.1

            //##> add 9.1
            //Rotation 
            clsAddCarrier._rotate_Y_180();

            try
            {
                _oApp.ActiveView.Fit(true);
                _oApp.ActiveView.Update();
            }
            catch { }

            //temporäre Komponente wieder löschen
            for (int iOcc = oAssyDoc.ComponentDefinition.Occurrences.Count;
                                 iOcc > 0; iOcc--)
            {
                // Inventor occurrence collections start at 1, so the loop runs from Count down to
                // 1 and stops at the first occurrence named '000:1', the temporary empty piece;
                // when none was added, nothing is deleted.
                if (oAssyDoc.ComponentDefinition.Occurrences[iOcc].Name == "000:1")
                {
                    oAssyDoc.ComponentDefinition.Occurrences[iOcc].Delete();
                    break;
                }
            }//for
            //##< add 9.1

            oAssyDoc.Save();

        }//cfgFemale

        /// <summary>
        /// Builds the male assembly the same way as cfgFemale, from the 'traegersteckerseite'
        /// nodes, with the male frame, body and wall, and without the final _rotate_Y_180 call.
        /// </summary>
        private void cfgMale(string sXMLname)
        {
            oAssyDoc = (AssemblyDocument)_oApp.Documents.Add(
                    DocumentTypeEnum.kAssemblyDocumentObject,
                    _oApp.FileLocations.TemplatesPath + "\\ECS.iam", chkModelVisible.Checked);
            oAssyDoc.FullFileName = _oApp.FileLocations.Workspace + "\\" + sFileNameMale + ".iam";

            clsAddCarrierAndPins clsAddCarrier = new clsAddCarrierAndPins();
            clsAddCarrier._addElementToAssy(oAssyDoc, sXMLname, "/daten/traegersteckerseite", myQSsettings._sUserPropName, myQSsettings._sCadFilePath);

            try
            {
                _oApp.ActiveView.Fit(true);
                _oApp.ActiveView.Update();
            }
            catch { }
            
            
            //##<add v9.1
            //Restcarrier anlegen wenn noetig
            //Sonst vorhandenen Trager veraendern
            if (dRestCarrier > 0 && clsAddCarrier.iNumCarrier > 0)
            {
                PartDocument oRestCarrier = (PartDocument)_oApp.Documents.Open(myQSsettings._sCadFilePath + "10042503.ipt", false);
                oRestCarrier.ComponentDefinition.Parameters.UserParameters["THK"].Value = dRestCarrier / 10;
                oRestCarrier.Update();
                oRestCarrier.Save();
                oRestCarrier.Close(true);
                clsAddCarrier.addCarrier("10042503", 0.0);
            }
            //Prüfen ob Unilink oder direkt
            if (clsCfgGlobals._sConnectorType.ToLower().StartsWith("uni"))
            {//uni

                //##<add v9.1
                ComponentOccurrence oOccStartPice = null;
                ComponentOccurrence oOccEndPice = null;

                double dEndPiceMinX = 0;
                bool bNewCarrierAdded = true;
                //leeres Endstück f. Rest-Trager anlegen
                if (clsCfgGlobals._dEndPiceMaleEnd1Dist > 0 && clsAddCarrier.iNumCarrier == 0)
                {
                    clsAddCarrier._addEmptyPiece(clsCfgGlobals._dEndPiceMaleEnd1Dist + dRestCarrier);
                    clsAddCarrier.addCarrier("000", 0.0); 
                    bNewCarrierAdded = false;
                }
                if (clsAddCarrier.iNumCarrier > 0 && bNewCarrierAdded)
                    clsAddCarrier._moveAllToZero(0);

                dEndPiceMinX = oAssyDoc.ComponentDefinition.RangeBox.MinPoint.X;

                // Unlike cfgFemale, the start and end pieces take the Start1 and End1 names in
                // matching order.
                oOccStartPice = clsAddCarrier._addStartPice(sEndPiceMaleStart1, clsCfgGlobals.xmlEndPiceMaleStart1, true);
                oOccEndPice = clsAddCarrier._addEndPice(sEndPiceMaleEnd1, clsCfgGlobals.xmlEndPiceMaleEnd1, true);

                //##>add 9.1

                if (clsAddCarrier.iNumCarrier > 0)
                    clsAddCarrier._moveAllToZeroByBox(0);

                // Unlike cfgFemale, the second row here does not measure the range box again
                // before adding its end pieces.
                if (this.bHas2ndRow)
                {
                    clsAddCarrier._moveAllInY(36);
                    clsAddCarrier._setSuppressedStatForAll(true);

                    clsAddCarrierAndPins clsAddCarrier2 = new clsAddCarrierAndPins();
                    clsAddCarrier2._addElementToAssy(oAssyDoc, sXMLname, "/daten/traegersteckerseitemodul2",
                                                    myQSsettings._sUserPropName, myQSsettings._sCadFilePath);

                    try
                    {
                        _oApp.ActiveView.Fit(true);
                        _oApp.ActiveView.Update();
                    }
                    catch { }

                    //Restcarrier überarbeiten wenn noetig
                    if (dRestCarrier > 0 && clsAddCarrier2.iNumCarrier > 0)
                    {
                        PartDocument oRestCarrier = (PartDocument)_oApp.Documents.Open(myQSsettings._sCadFilePath + "10042503.ipt", false);
                        oRestCarrier.ComponentDefinition.Parameters.UserParameters["THK"].Value = dRestCarrier / 10;
                        oRestCarrier.Update();
                        oRestCarrier.Save();
                        oRestCarrier.Close(true);
                        clsAddCarrier2.addCarrier("10042503", 0.0);
                    }

                    bNewCarrierAdded = true;

                    //leeres Endstück f. Rest-Trager anlegen
                    if (clsCfgGlobals._dEndPiceMaleEnd2Dist > 0 && clsAddCarrier2.iNumCarrier == 0)
                    {
                        clsAddCarrier2._addEmptyPiece(clsCfgGlobals._dEndPiceMaleEnd2Dist + dRestCarrier);
                        clsAddCarrier2.addCarrier("000", 0.0);
                        bNewCarrierAdded = false;
                    }
                    if (clsAddCarrier2.iNumCarrier > 0 && bNewCarrierAdded)
                        clsAddCarrier2._moveAllToZero(0);

                    clsAddCarrier2._addStartPice(sEndPiceMaleStart2, clsCfgGlobals.xmlEndPiceMaleStart2, true);
                    clsAddCarrier2._addEndPice(sEndPiceMaleEnd2, clsCfgGlobals.xmlEndPiceMaleEnd2, true);
                    //##>add 9.1

                    if (clsAddCarrier2.iNumCarrier > 0)
                        clsAddCarrier2._moveAllToZeroByBox(0);

                    clsAddCarrier2._setSuppressedStatForAll(false);
                    clsAddCarrier2._moveAllInY(-18);
                }//bhas2ndrow
                else
                {
                    double dXCorrection = 0;
                    //###addiert v9.2 ENDSTÜCKE bei Unilinkmodul
                    int iFrameCnt = clsAddCarrier._chkFrame(clsCfgGlobals._sBodyMale, false);
                    if (iFrameCnt == 2)
                    {
                        clsAddCarrier._moveAllInY(-18, clsCfgGlobals._sBodyMale);
                        if (dEndPiceMinX == 0)
                            dEndPiceMinX = clsCfgGlobals._dEndPiceMaleEnd2Dist / 20;
                           
                        if (dEndPiceMinX < 0)
                            dXCorrection = (-dEndPiceMinX);
                        else
                            dXCorrection = dEndPiceMinX;

                        // The male side passes +correction to the start piece and -correction to
                        // the end piece, with false as the last argument, where cfgFemale passes
                        // the opposite signs and true; the later shifts by twice the correction
                        // use the same signs on both sides.
                        ComponentOccurrence oOccStartPice2 = clsAddCarrier._addStartPice(sEndPiceMaleStart2, clsCfgGlobals.xmlEndPiceMaleStart2, dXCorrection, false);
                        ComponentOccurrence oOccEndPice2 =  clsAddCarrier._addEndPice(sEndPiceMaleEnd2, clsCfgGlobals.xmlEndPiceMaleEnd2, (-dXCorrection), false);

                        if (oOccStartPice2 != null)
                            clsAddCarrier._moveX(oOccStartPice2, (-dXCorrection) * 2);
                        if (oOccEndPice2 != null)
                            clsAddCarrier._moveX(oOccEndPice2, dXCorrection * 2);

                        //####Position-Correction für Trennstelle
                        if (oOccStartPice != null)
                           clsAddCarrier._moveToX(oOccStartPice, (-dXCorrection));
                        if (oOccEndPice != null)
                          clsAddCarrier._moveToX(oOccEndPice, dXCorrection);
                        

                    }//if add
                }//if else
            } //uni

            if (clsCfgGlobals._sConnectorType.ToLower().StartsWith("dire"))
            {//Direct
                clsAddCarrier._moveAllToZero(0);
                clsAddCarrier._addFrame(clsCfgGlobals._sFrameMale, false);

                //##2.Modul###
                if (this.bHas2ndRow)
                {
                    clsAddCarrier._moveAllInY(36);
                    clsAddCarrier._setSuppressedStatForAll(true);

                    clsAddCarrierAndPins clsAddCarrier2 = new clsAddCarrierAndPins();
                    clsAddCarrier2._addElementToAssy(oAssyDoc, sXMLname, "/daten/traegersteckerseitemodul2",
                                                    myQSsettings._sUserPropName, myQSsettings._sCadFilePath);
                    try
                    {
                        _oApp.ActiveView.Fit(true);
                        _oApp.ActiveView.Update();
                    }
                    catch { }
                    //Restcarrier überarbeiten wenn noetig
                    if (dRestCarrier > 0 && clsAddCarrier2.iNumCarrier > 0)
                    {
                        PartDocument oRestCarrier = (PartDocument)_oApp.Documents.Open(myQSsettings._sCadFilePath + "10042503.ipt", false);
                        oRestCarrier.ComponentDefinition.Parameters.UserParameters["THK"].Value = dRestCarrier / 10;
                        oRestCarrier.Update();
                        oRestCarrier.Save();
                        oRestCarrier.Close(true);
                        clsAddCarrier2.addCarrier("10042503", 0.0);
                    }

                    clsAddCarrier2._moveAllToZeroByBox(0);
                    clsAddCarrier2._addFrame(clsCfgGlobals._sFrameMale, false);
                    
                    clsAddCarrier2._setSuppressedStatForAll(false);
                    clsAddCarrier2._moveAllInY(-18);

                }//bHas2ndRow
            }//direct

            //##>add v9.1
            //BodyAndWall
            clsAddCarrier._addBody(sBodyMale);
            clsAddCarrier._addWall(sWallMale);
            //BodyAndWall

            try
            {
                _oApp.ActiveView.Fit(true);
                _oApp.ActiveView.Update();
            }
            catch { }

            //temporäre Komponente wieder löschen
            for (int iOcc = oAssyDoc.ComponentDefinition.Occurrences.Count;
                                 iOcc > 0; iOcc--)
            {
                // Same removal of the temporary '000:1' piece as in cfgFemale.
                if (oAssyDoc.ComponentDefinition.Occurrences[iOcc].Name == "000:1")
                {
                    oAssyDoc.ComponentDefinition.Occurrences[iOcc].Delete();
                    break;
                }
            }//for
            //##> addv9.1

            oAssyDoc.Save();

        }//cfgMale
        #endregion

        /// <summary>
        /// Creates a new visible part from the ECS.ipt template and adds to it a derived component
        /// of &lt;workspace&gt;\&lt;sName&gt;.iam, so it must run after the matching cfg method has
        /// saved that assembly. The part stays open and unsaved; doJob exports it as the active
        /// document and then closes it.
        /// </summary>
        private void createDerivedPart(string sName)
        {
            //--- Create Derived Component
            // get a part document for the control part.
            PartDocument oControlPartDoc = (PartDocument)_oApp.Documents.Add(
                        DocumentTypeEnum.kPartDocumentObject,
                        _oApp.FileLocations.TemplatesPath + "\\ECS.ipt", true);
            
            try
            {
                _oApp.ActiveView.Fit(true);
                _oApp.ActiveView.Update();
            }
            catch { }
            
            // create the derived assembly definition
            DerivedAssemblyDefinition oDerivedAssemblyDef;
            oDerivedAssemblyDef = oControlPartDoc.ComponentDefinition.ReferenceComponents.DerivedAssemblyComponents.CreateDefinition(
                                                    _oApp.FileLocations.Workspace + "\\" + sName + ".iam");

            

            // Includes the whole assembly, merges without seams, keeps solids separate where a
            // boolean merge fails, and takes colour overrides from the source.
            oDerivedAssemblyDef.InclusionOption = DerivedComponentOptionEnum.kDerivedIncludeAll;
            oDerivedAssemblyDef.KeepSeams = false;
            oDerivedAssemblyDef.IndependentSolidsOnFailedBoolean = true;
            oDerivedAssemblyDef.UseColorOverridesFromSource = true;

            // add the derived component into the control part
            DerivedAssemblyComponent oDerivedAssembly;
            oDerivedAssembly = oControlPartDoc.ComponentDefinition.ReferenceComponents.DerivedAssemblyComponents.Add(oDerivedAssemblyDef);
            // Suppressing the link means the part no longer follows later changes to the .iam
            // file.
            oDerivedAssembly.SuppressLinkToFile = true;
            
        }//createDerivedPart

        /// <summary>
        /// Tells whether sBasePath + sRelPath, once resolved, still lies inside the folder
        /// sBasePath names; any exception from the path handling counts as outside.
        /// </summary>
        private static bool isInFolder(string sBasePath, string sRelPath)
        {
            try
            {
                // Appending 'x' and taking the directory turns a base that ends in a separator
                // into its folder: 'C:\out\' gives 'C:\out'; a base without a trailing separator,
                // such as 'C:\out', is read as 'C:\' plus a file name prefix.
                string sFolder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(sBasePath + "x"));
                // The separator is added back so that 'C:\out' does not also match paths under
                // 'C:\output\'.
                if (!sFolder.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                    sFolder += System.IO.Path.DirectorySeparatorChar;
                string sFull = System.IO.Path.GetFullPath(sBasePath + sRelPath);
                // The comparison ignores case, as Windows paths do.
                return sFull.StartsWith(sFolder, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }//isInFolder

        /// <summary>
        /// Exports _oDoc through clsSaveAs, which receives the path without an extension and the
        /// format string separately.
        /// </summary>
        private void saveFile(string sPathAndFileName, string sFormat)
        {
            //Neues Verfahren seit v9.1
            //alles im class gekapselt
            clsSaveAs clsSave = new clsSaveAs();
            clsSave.doSaveCopyAs(_oDoc, sPathAndFileName, sFormat);

            clsSave = null;
        }//saveFile

        #region XML file in Tagesverzeichnis verschieben
        /// <summary>
        /// Moves the finished XML into a dated subfolder of the job folder, replacing any file of
        /// the same name there, then updates the labels and clears the per-job fields and the busy
        /// flag.
        /// </summary>
        private void finishJob()
        {
            //xml-File verschieben
            DateTime DT = System.DateTime.Now;

            // The folder name is year_month_day with month and day padded to two digits, so month
            // 3 and day 7 end in '_03_07'.
            string sNewPath = myQSsettings._sPathXML + DT.Year.ToString() + "_"
                                    + string.Format("{0,0:00}", DT.Month) + "_"
                                    + string.Format("{0,0:00}", DT.Day) + "\\";

            if (!Directory.Exists(sNewPath))
                Directory.CreateDirectory(sNewPath);

            // File.Move does not overwrite, so an earlier file with the same name is deleted
            // first.
            if (System.IO.File.Exists(sNewPath + sListJobs[0]))
                System.IO.File.Delete(sNewPath + sListJobs[0]);

            // finishJob leaves sListJobs unchanged; the entry leaves the queue through FSW_Deleted
            // or the timer's rebuild.
            System.IO.File.Move(myQSsettings._sPathXML + sListJobs[0],
                                    sNewPath + sListJobs[0]);


            if (sListJobs.Count > 0)
            {
                lblJobsAtWork.Text = sListJobs[0];
                lblStatus.Text = "Job erledigt";
            }
            else
            {
                lblJobsAtWork.Text = "-";
                lblStatus.Text = "auf Job warten...";
            }
            this.Refresh();

            //Variabeln initialisieren
            this.sFileNameKonfig = "";
            this.sFormatKonfig = "";
            this.sFileNameMale = "";
            this.sFileNameFemale = "";
            this.bHasMale = false;
            this.bHasFemale = false;

            bJobAtWork = false;
        }//finishJob
        #endregion XML file in Tagesverzeichnis verschieben

        #region project handling
        /// <summary>
        /// Applies the check box state and window position saved in mySettings; Form_Shown calls it
        /// after Load.
        /// </summary>
        private void LoadUserSettings()
        {
            this.chkModelVisible.Checked = this.mySettings.chkModelVisible;

            this.Top = mySettings.Top;
            this.Left = mySettings.Left;
        }
        /// <summary>
        /// Copies the check box state and window position back into mySettings and writes them out;
        /// FormClosing calls it.
        /// </summary>
        private void SaveUserSettings()
        {
            this.mySettings.chkModelVisible = this.chkModelVisible.Checked;

            this.mySettings.Top = this.Top;
            this.mySettings.Left = this.Left;

            this.mySettings.Save();
        }
        #endregion project handling

        
    }//class_frmForm
}//namespace
