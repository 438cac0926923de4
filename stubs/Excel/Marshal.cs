// Stand-in for System.Runtime.InteropServices.Marshal.ReleaseComObject as the program calls it: in the global
// namespace it binds before the files' using directive; the managed Excel stand-ins are not COM objects.
public static class Marshal
{
    public static int ReleaseComObject(object o)
    {
        return System.Runtime.InteropServices.Marshal.IsComObject(o) ? System.Runtime.InteropServices.Marshal.ReleaseComObject(o) : 0;
    }
}
