/*
 * Reads five lines, in order, from QuickStepSettings.txt next to the executable: the CAD file, the
 * CAD file path, the XML path, the ZIP path and the user property name. The XML and ZIP paths are
 * turned from mapped drives into UNC paths. All three folder paths get a trailing backslash.
 * _Initialize must run before the properties are read. It returns "" on success, or the start of a
 * message naming the first path or file that failed.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Text;


namespace QuickStepControler
{
    class clsQSsettings
    {
        #region Fields

        private string sAppPath = "";
        private string sCadFilePath = "";
        private string sCAD = "";
        private string sPathXML = "";
        private string sPathZIP = "";
        private string sUserPropName = "";

        #endregion

        #region Properties

        /// <summary>
        /// Each of these properties holds "" until _Initialize has loaded the settings file.
        /// </summary>
        internal string _sAppPath { get { return sAppPath; } }
        internal string _sCadFilePath { get { return sCadFilePath; } }
        internal string _sCAD {get {return sCAD; }}
        internal string _sPathXML { get { return sPathXML; } }
        internal string _sPathZIP { get { return sPathZIP; } }
        internal string _sUserPropName { get { return sUserPropName; } }
        #endregion

        #region Methods

        internal string _Initialize()
        {
            sAppPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            getAppSettings();
            // The checks stop at the first failure, so only one problem is reported per call.
            if (!chkPath(sPathXML))
                return "The Path " + sPathXML;
            if (!chkPath(sPathZIP))
                return "The Path " + sPathZIP;
            if (!chkFile(sCAD))
                return "The File " + sCAD;
            return "";
        }

        private void getAppSettings()
        {
            // If the file has fewer than five lines, ReadLine returns null for the missing ones,
            // and the EndsWith calls below then throw.
            StreamReader sr = new StreamReader(_sAppPath + "\\QuickStepSettings.txt");

            sCAD = sr.ReadLine();
            sCadFilePath = sr.ReadLine();
            sPathXML = sr.ReadLine();
            sPathZIP = sr.ReadLine();
            sUserPropName = sr.ReadLine();
            sr.Close();
            sPathXML = ConvertToUNC(sPathXML);
            sPathZIP = ConvertToUNC(sPathZIP);

            // A path that ConvertToUNC rejected comes back as "", and becomes "\\" here.
            if (!sCadFilePath.EndsWith("\\"))
                sCadFilePath += "\\";
            
            if (!sPathXML.EndsWith("\\"))
                sPathXML += "\\";
 
            if (!sPathZIP.EndsWith("\\"))
                sPathZIP += "\\";
        }

        private bool chkPath(string sPathName)
        {
            // "\\" is left of a path that ConvertToUNC did not find; as the root it would exist.
            if (sPathName != "\\" && Directory.Exists(sPathName))
                return true;
            return false;
        }

        private bool chkFile(string sFileName)
        {
            if(File.Exists(sFileName))
                return true;
            return false;
        }

        /// <summary>
        /// This Win32 call fills remoteName with the network share behind a mapped local drive such
        /// as "Z:". The buffer stays empty for a local drive.
        /// </summary>
        [DllImport("mpr.dll", EntryPoint = "WNetGetConnection", CharSet = CharSet.Auto)]
        static extern int WNetGetConnection(
               string localName,
               StringBuilder remoteName,
               ref int length);

        /// <summary>
        /// If Z: maps to "\\\\host\\share", then "Z:\\orders" becomes "\\\\host\\share\\orders". A
        /// path on a local drive is returned trimmed and otherwise unchanged.
        /// </summary>
        internal static string ConvertToUNC(string sPath)
        {
            // An empty or blank path gives "" without touching the file system.
            if (sPath.Trim().Length == 0)
                return "";

            string sRet;
            DirectoryInfo oDInfo = new DirectoryInfo(sPath);

            try
            {
                if( oDInfo.Exists)
                {
                    // Outside Windows there are no mapped drives (and no ACL or mpr.dll): the
                    // path comes back trimmed, as a local path does on Windows.
                    if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                        return sPath.Trim();
                    // Reading the folder's access rules throws when they cannot be read. The catch
                    // then leads to the "" result.
                    DirectorySecurity dSecurity = new DirectorySecurity(sPath,AccessControlSections.Access);
                    StringBuilder sb = new StringBuilder(500);
                        
                    //==================
                    //Convert To UNC
                    //==================

                    int length = sb.Capacity;
                    // The lookup key is the first two characters of the path, the drive letter and
                    // colon, for example "Z:".
                    string sLocalDrive = sPath.Substring(0, 2);
                    WNetGetConnection(sLocalDrive, sb, ref length);
                    sRet = sb.ToString();
                    if (sRet.Length > 0)
                    {
                        string sNameUNC = sRet + sPath.Substring(2);
                        return sNameUNC.Trim();
                    }
                    else
                    {
                        return sPath.Trim();
                    }
                }
                else
                    MessageBox.Show("Der angegebene Pfad ist nicht existent oder es bestehen keine Zugriffsrechte.", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss")  + " - Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch { }

            // This is reached when the folder does not exist (after the error dialog) or when a
            // step above threw.
            return ""; 
        }

        #endregion
    }
}
