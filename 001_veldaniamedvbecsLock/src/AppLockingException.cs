/*
 * Wraps a string resource item in a locking exception: both constructors pass the item's ResString
 * up as the message, one also passing an inner exception, and keep the item for callers to read
 * back through Item.
 */
using System;
using renrelio.vbecs.Common.StrRes;

namespace veldania.med.vbecs.Lock
{
        public class AppLockingException : LockingException
        {
            private StringResourceItem _item;
            public AppLockingException(StringResourceItem res_item) : base(res_item.ResString)
            {
                this._item = res_item;
            }

            public AppLockingException(StringResourceItem res_item, Exception inner) : base(res_item.ResString, inner)
            {
                this._item = res_item;
            }

            public StringResourceItem Item
            {
                get
                {
                    return this._item;
                }
            }
        }
}
