/*
 * Wraps one HCMSysEntry handle as an IComponent so that it can be held in a System.ComponentModel
 * Container. Two wrappers count as equal when the low 16 bits of their handle values match, and
 * the upper 16 bits are ignored.
 */
using System;
using System.ComponentModel;

namespace CodeMeter
{
    public class HandleElement : IComponent
    {
        private HCMSysEntry mhHandle;

        public event EventHandler Disposed;

        private System.ComponentModel.ISite site;

        public System.ComponentModel.ISite Site
        {
            get
            {
                return site;
            }
            set
            {
                site = value;
            }
        }


        public HandleElement()
        {
            mhHandle = null;
        }


        public static bool operator ==(HandleElement h1, HandleElement h2)
        {
            return h1.Equals(h2);
        }

        public static bool operator !=(HandleElement h1, HandleElement h2)
        {
            return !h1.Equals(h2);
        }

        public override bool Equals(object obj)
        {
            HandleElement he = (HandleElement)obj;
            // Only the low words are compared, so 0x00020005 and 0x00010005 are equal.
            return (he.mhHandle.handle & 0xFFFF) == (mhHandle.handle & 0xFFFF);
        }

        public override int GetHashCode()
        {
            // A constant hash keeps elements that compare equal on their low word hashing alike.
            return 0;
        }

        public void SetHandle(HCMSysEntry hHandle)
        {
            // Copies the handle value into a new entry, so later changes to the caller's entry do
            // not reach this element.
            mhHandle = new HCMSysEntry();
            mhHandle.handle = hHandle.handle;
        }

        public HCMSysEntry GetHandle()
        {
            return mhHandle;
        }

        public void Dispose()
        {
            // Nothing is disposed when SetHandle was never called.
            if (mhHandle != null)
            {
                mhHandle.Dispose();
            }
        }
    }
}
