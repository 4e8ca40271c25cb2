/*
 * Base exception for locking failures; its three constructors pass straight through to the
 * matching ApplicationException constructors.
 */
using System;

namespace veldania.med.vbecs.Lock
{
    public class LockingException : ApplicationException
    {
        public LockingException() : base() { }
        public LockingException(string message) : base(message) { }
        public LockingException(string message, Exception inner) : base(message, inner) { }
    }
}
