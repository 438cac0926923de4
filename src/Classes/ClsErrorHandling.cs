/*
 * Holds one error record as four independent string values (rule, sheet, description and details),
 * each a plain get/set over its own private field with no checks, so every value stays null until
 * a caller assigns it.
 */
namespace FIUReporting.Classes
{
    /// <summary>
    /// Error handling class
    /// </summary>
    public class ClsErrorHandling
    {
        private string strRule;
        private string strSheet;
        private string strErrorDescr;
        private string strErrorDetails;
       
        public string PropPubStrRule
        {
            get { return strRule; }
            set { strRule = value; }
        }
        public string PropPubStrSheet
        {
            get { return strSheet; }
            set { strSheet = value; }
        }
        public string PropPubStrErrorDescr
        {
            get { return strErrorDescr; }
            set { strErrorDescr = value; }
        }
        
        public string  PropPubStrErrorDetails
        {
            get { return strErrorDetails; }
            set { strErrorDetails = value; }
        }
    }
}
