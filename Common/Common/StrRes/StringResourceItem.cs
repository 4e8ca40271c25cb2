namespace renrelio.vbecs.Common.StrRes
{
    /// <summary>
    /// A localized message taken from one of the StrRes string resources.
    /// </summary>
    public class StringResourceItem
    {
        private readonly string _resString;

        public StringResourceItem(string resString)
        {
            this._resString = resString;
        }

        /// <summary>
        /// The final, localized message text.
        /// </summary>
        public string ResString
        {
            get { return this._resString; }
        }
    }
}
