/* Stand-in for Windows' user32.dll: only GetWindowThreadProcessId, which the program calls to find Excel's
   process. The Excel stand-in has no window, so no process id is found (0). Built as libuser32.so. */
unsigned int GetWindowThreadProcessId(void *hwnd, unsigned int *pid)
{
    (void)hwnd;
    if (pid)
        *pid = 0;
    return 0;
}
