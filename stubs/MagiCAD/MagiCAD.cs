// Stand-in for MagiCAD's COM server (type library MAGICOMSRVLib): the members that the plug-in calls.
namespace MAGICOMSRVLib
{
    /// <summary>
    /// Атрибуты элементов MagiCAD. Методы, возвращающие int, отвечают 0, если выполнено.
    /// </summary>
    public interface MagiCAD
    {
        string getPartAttString(string handle, string path);
        int getPartAtt(string handle, string path, out string value);
        int getPartAttDouble(string handle, string path, out double value);
        int setPartAtt(string handle, string path, string value);
        int setPartAttDouble(string handle, string path, double value);
        int selectPart(string xml, out string handles);
    }
}
