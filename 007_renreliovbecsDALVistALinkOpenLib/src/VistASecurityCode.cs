using System;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// A checked access or verify code: 3 to 12 characters, none of them a semicolon, carriage
    /// return or line feed (the semicolon separates codes on the wire).
    /// </summary>
    public class VistASecurityCode
    {
        public const int MinLength = 3;
        public const int MaxLength = 12;

        /// <exception cref="ArgumentNullException">If code is null.</exception>
        /// <exception cref="ArgumentException">If code has a disallowed character or length.</exception>
        public VistASecurityCode(string code)
        {
            if (code == null) throw new ArgumentNullException("code", SR.Exceptions.VistASecurityCodeCannotBeConstructedFromNullObject());
            int bad = code.IndexOfAny(new[] { ';', '\r', '\n' });
            if (bad >= 0 || code.Length < MinLength || code.Length > MaxLength)
                throw new ArgumentException(SR.Exceptions.VistASecurityCodeDisallowedCharFoundInInputString(bad >= 0 ? code[bad].ToString() : string.Empty, code), "code");
            Code = code;
        }

        public string Code { get; }
    }
}
