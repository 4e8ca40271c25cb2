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

        public StringResourceItem(string resString, string messageClass) : this(resString)
        {
            this.MessageClass = messageClass;
        }

        /// <summary>
        /// The message class the text comes from (ConfMsg, SysErrMsg, ...): it tells how the text is shown.
        /// </summary>
        public string MessageClass { get; private set; }

        /// <summary>
        /// The final, localized message text.
        /// </summary>
        public string ResString
        {
            get { return this._resString; }
        }
    }
}
