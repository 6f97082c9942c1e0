/*
 * Starts Inventor through COM, waits until it reports Ready, and then makes it visible. The
 * running application is exposed through _oIVapp. startInventor must have succeeded before
 * stopInventor is called, because stopInventor uses the stored application.
 */
using System;
using System.Threading;

namespace QuickStepControler
{
    class clsIVcontrol
    {
        #region Fields
        private Inventor.Application oIVapp;
        internal Inventor.Application _oIVapp { get { return oIVapp; } }
        #endregion

        #region Methods

        /// <summary>
        /// Returns false when startInventor could not create Inventor.
        /// </summary>
        internal bool getInventorApp(string sIVpath)
        {
            if (!startInventor(sIVpath))
                return false;

            return true;
        }

        internal bool startInventor(string sIVpath)
        {
            try
            {
                // If creation fails, oIVapp stays null and the start is reported as failed.
                oIVapp = Microsoft.VisualBasic.Interaction.CreateObject("Inventor.Application") as Inventor.Application;
            }
            catch { }
            if (oIVapp == null)
                return false;
            // The loop keeps polling waitForInventor and pumps window messages between polls. It
            // has no time limit, so it waits until Ready is true.
            for (bool bStarted = false; !bStarted; bStarted = waitForInventor())
            {
                System.Windows.Forms.Application.DoEvents();
            }
            oIVapp.Visible = true;

            return true;
        }

        private bool waitForInventor()
        {
            try
            {
                // Ready may throw while Inventor is still busy starting up. The catch then waits 2
                // seconds before the next poll.
                if (oIVapp.Ready)
                    return true;
                return false;
            }
            catch
            {

                System.Threading.Thread.Sleep(2000);
                System.Windows.Forms.Application.DoEvents();
                return false;
            }
        }

        internal void stopInventor()
        {
            // SilentOperation is reset before Quit. If Quit throws, the error is swallowed and
            // oIVapp keeps its reference.
            oIVapp.SilentOperation = false;
            try
            {
                oIVapp.Quit();
                oIVapp = null;
            }
            catch { }

        }
        #endregion
    }
}
