/*
 * Holds the caption, message, canned-comment category and override message of one overridable
 * rule, and compares instances by all four strings.
 */
namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A rule the result breaks that the reviewer may override with a comment.
    /// </summary>
    public class ExceptionForDisplayModel
    {
        public string PromptCaption { get; set; }
        public string PromptMessage { get; set; }
        public string CannedCommentCategory { get; set; }
        public string OverrideMessage { get; set; }

        public ExceptionForDisplayModel Clone()
        {
            // MemberwiseClone gives a shallow copy, but all four fields are immutable strings, so
            // the copy cannot change the original.
            return (ExceptionForDisplayModel)MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            ExceptionForDisplayModel other = obj as ExceptionForDisplayModel;
            // Two instances match when all four strings are equal, with two nulls counting as
            // equal; null or another type gives false.
            return other != null && PromptCaption == other.PromptCaption && PromptMessage == other.PromptMessage
                && CannedCommentCategory == other.CannedCommentCategory && OverrideMessage == other.OverrideMessage;
        }

        public override int GetHashCode()
        {
            // Only PromptMessage is hashed, with null read as "", so equal objects always share a
            // hash.
            return (PromptMessage ?? "").GetHashCode();
        }
    }
}
