/*
 * Holds one reported problem: whether it is only a warning, its text, and its line and position.
 */
namespace FIUReporting.Classes
{
    public class ClsError
    {
        public bool PropPubBoolIsWarning { get; set; }
        public string PropPubStrDescription { get; set; }
        public int PropPubIntLineNumber { get; set; }
        public int PropPubIntLinePosition { get; set; }
    }
}
