/*
 * Hides or unhides drawing objects through queued AutoCAD commands. The hide methods get element
 * strings from Lib, convert them to ObjectIds with Lib.GetIdFromHandle and make them the implied
 * selection. They then queue _hideobjects, which acts on that selection, while UnHideWithSOLMEREN
 * only queues _unhide. Queued commands run after the calling method returns.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using MAGICOMSRVLib;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace CylaTra
{
    class Hide
    {
        /// <summary>
        /// Скрывает все элементы с параметром SOLMEREN и sid
        /// </summary>
        public static void HideWithSOLMEREN()
        {
            MagiCAD document = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor ed = acDoc.Editor;

            // Every element the collector returns is hidden; an empty list leaves nothing
            // preselected when the command starts.
            List<ObjectId> selectedids = Lib.GetIdFromHandle(ed, Lib.GetAllElementsWithSOLMEREN());

            ed.SetImpliedSelection(selectedids.ToArray());
            acDoc.SendStringToExecute("_hideobjects ", true, false, true);
        }

        public static void UnHideWithSOLMEREN()
        {
            MagiCAD document = Marshal.GetActiveObject("MagiComSrv.MagiCAD") as MagiCAD;
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor ed = acDoc.Editor;

        // The trailing space acts as Enter to submit the queued command.
        acDoc.SendStringToExecute("_unhide ", true, false, true);
        }

        public static void HideSmetStructure()
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor ed = acDoc.Editor;
            List<string> ids = Lib.GetElementInSmetStructure();
            // Nothing is selected or hidden when the estimate-structure lookup returns null.
            if (ids != null)
            {
                List<ObjectId> selectedids = Lib.GetIdFromHandle(ed, Lib.GetElementInSmetStructure());
                ed.SetImpliedSelection(selectedids.ToArray());
                acDoc.SendStringToExecute("_hideobjects ", true, false, true);
            }
            
        }
    }
}
