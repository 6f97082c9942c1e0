/*
 * Saves a copy of an Inventor document at the path and format joined as given, so "C:/out/A" and
 * ".stp" give "C:/out/A.stp". An existing file of that name is deleted first.
 */
using System.IO;
using Inventor;

namespace QuickStepControler
{
    class clsSaveAs
    {
        #region Methods

        internal void doSaveCopyAs(Document oDoc, string sPathAndName, string sFormat)
        {

            if (File.Exists(sPathAndName + sFormat))
                File.Delete(sPathAndName + sFormat);

            // true saves a copy, so oDoc stays tied to its own file.
            oDoc.SaveAs(sPathAndName + sFormat, true /* Save Copy as ON */);
        }
        #endregion
    }
}
