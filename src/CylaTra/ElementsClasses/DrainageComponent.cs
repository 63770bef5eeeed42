using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.DatabaseServices.Interop;
using Autodesk.AutoCAD.DatabaseServices.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices.Filter;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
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
