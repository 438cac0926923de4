namespace FIUReporting.Classes
{
    /// <summary>
    /// Child mapping class
    /// </summary>
    public class ClsChildMapping
    {
        /// <summary>
        /// Pairs a child tag with a mapping column. Both stay null until set, since nothing here
        /// checks them.
        /// </summary>
        private string strChildTag;
        private string strMapClmn;
        /// <summary>
        /// Child tag
        /// </summary>
        public string PropPubStrChildTag
        {
            get { return strChildTag; }
            set { strChildTag = value; }
        }
        /// <summary>
        /// Mapping column
        /// </summary>
        public string PropPubStrMapClmn
        {
            get { return strMapClmn; }
            set { strMapClmn = value; }
        }

    }
}
