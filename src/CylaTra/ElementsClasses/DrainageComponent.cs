/*
 * Declares a drainage component type with no state and an empty parameterless constructor.
 */
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using MAGICOMSRVLib;
using Microsoft.Win32;


namespace CylaTra.ElementsClasses
{
    class DrainageComponent
    {
        public DrainageComponent()
        {

        }
    }
}
