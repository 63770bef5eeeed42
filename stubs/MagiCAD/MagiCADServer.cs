// Stand-in for MagiCAD's COM server (MagiComSrv.MagiCAD) over the drawing file of the AutoCAD stand-in:
// <Drawing><Project>…</Project><Part Handle="1A">…</Part>…</Drawing>.
// Mono leaves Marshal.GetActiveObject unimplemented: Start patches it with Harmony, so that the ProgID
// "MagiComSrv.MagiCAD" answers the server over the open drawing.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using HarmonyLib;

namespace MAGICOMSRVLib
{
    public class MagiCADServer : MagiCAD
    {
        private static MagiCADServer running;
        private readonly XDocument drawing;

        private MagiCADServer(XDocument drawing)
        {
            this.drawing = drawing;
        }

        /// <summary>
        /// Запускает сервер над чертежом и регистрирует его для Marshal.GetActiveObject.
        /// </summary>
        public static void Start(string drawingPath)
        {
            if (running == null)
                new Harmony("MagiComSrv.MagiCAD").Patch(AccessTools.Method(typeof(Marshal), nameof(Marshal.GetActiveObject)),
                    prefix: new HarmonyMethod(typeof(MagiCADServer), nameof(GetActiveObject)));
            running = new MagiCADServer(XDocument.Load(drawingPath));
        }

        /// <summary>
        /// Harmony prefix: returning false skips Mono's method and hands back __result. On .NET
        /// Framework, GetActiveObject instead looks the ProgID up in the COM running object table.
        /// </summary>
        private static bool GetActiveObject(string progID, ref object __result)
        {
            if (progID != "MagiComSrv.MagiCAD")
                return true;
            __result = running;
            return false;
        }

        public string getPartAttString(string handle, string path)
        {
            getPartAtt(handle, path, out string value);
            return value;
        }

        public int getPartAtt(string handle, string path, out string value)
        {
            if (path.StartsWith("Count(") && path.EndsWith(")"))
            {
                value = Find(handle, path.Substring(6, path.Length - 7)).Count().ToString(CultureInfo.InvariantCulture);
                return 0;
            }
            XElement element = Find(handle, path).FirstOrDefault();
            value = element == null ? string.Empty : OwnText(element);
            return element == null ? 1 : 0;
        }

        public int getPartAttDouble(string handle, string path, out double value)
        {
            getPartAtt(handle, path, out string text);
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? 0 : 1;
        }

        public int setPartAtt(string handle, string path, string value)
        {
            string[] steps = path.Trim('/').Split('/');
            XElement element = Root(handle, steps[0]).FirstOrDefault();
            if (element == null)
                return 1;
            foreach (string step in steps.Skip(1))
            {
                XElement child = element.Element(step);
                if (child == null)
                    element.Add(child = new XElement(step));
                element = child;
            }
            element.Nodes().OfType<XText>().Remove();
            element.AddFirst(value);
            return 0;
        }

        public int setPartAttDouble(string handle, string path, double value)
        {
            return setPartAtt(handle, path, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Элементы, у которых значения равны всем листьям фильтра.
        /// </summary>
        public int selectPart(string xml, out string handles)
        {
            XElement filter = XElement.Parse(xml).Element("Filter")?.Element("Part");
            var leaves = filter == null ? new XElement[0] : filter.Descendants().Where(e => !e.HasElements).ToArray();
            handles = string.Join(" ", drawing.Root.Elements("Part").Select(p => (string)p.Attribute("Handle"))
                .Where(h => leaves.All(leaf => getPartAttString(h, PathOf(leaf, filter)) == leaf.Value.Trim())));
            return 0;
        }

        private static string PathOf(XElement leaf, XElement part)
        {
            return "/Part/" + string.Join("/", leaf.AncestorsAndSelf().TakeWhile(e => e != part).Reverse().Select(e => e.Name.LocalName));
        }

        private IEnumerable<XElement> Root(string handle, string name)
        {
            return name == "Project"
                ? drawing.Root.Elements("Project")
                : drawing.Root.Elements("Part").Where(p => (string)p.Attribute("Handle") == handle);
        }

        /// <summary>
        /// Путь /Part/A/B[n]/C, [n] считается от 0.
        /// </summary>
        private IEnumerable<XElement> Find(string handle, string path)
        {
            string[] steps = path.Trim('/').Split('/');
            IEnumerable<XElement> found = Root(handle, steps[0]);
            foreach (string step in steps.Skip(1))
            {
                int bracket = step.IndexOf('[');
                if (bracket < 0)
                    found = found.Elements(step);
                else
                {
                    int index = int.Parse(step.Substring(bracket + 1, step.Length - bracket - 2), CultureInfo.InvariantCulture);
                    found = found.Select(e => e.Elements(step.Substring(0, bracket)).ElementAtOrDefault(index)).Where(e => e != null);
                }
            }
            return found;
        }

        private static string OwnText(XElement element)
        {
            return string.Concat(element.Nodes().OfType<XText>().Select(t => t.Value)).Trim();
        }
    }
}
