// Stand-in for AutoCAD's managed API (Autodesk.AutoCAD.Runtime): only the members that the plug-in calls.
namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>
    /// Приложение, которое AutoCAD загружает и инициализирует.
    /// </summary>
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    public class Exception : System.Exception
    {
        public Exception(string message) : base(message)
        {
        }
    }
}
