/*
 * Calls a native connector function with this assembly's folder and an input string, returning the
 * native integer result and reading the native output pointer back as a managed string.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;

namespace CylaTra
{
  class ABCKBConnector
  {
    [DllImport("solmeren_kb_connector.dll", CharSet = CharSet.Unicode)]
    public static extern int SOLMEREN_GET_PARAM_WITH_INTERFACE_FORM([MarshalAs(UnmanagedType.LPWStr)] string path, [MarshalAs(UnmanagedType.LPWStr)] string InputParam, [MarshalAs(UnmanagedType.SysUInt)] out IntPtr OutputP);
    public static int SOLMERENForm(string solmerenAllString, out string val)
    {      
      string path = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
      // The backslash is appended so the folder is passed ending in a separator.
      path += @"\";      
      int result = SOLMEREN_GET_PARAM_WITH_INTERFACE_FORM(path, solmerenAllString, out var OutputP);
      val = Marshal.PtrToStringAuto(OutputP);  
      return result;
    }
  }
}
