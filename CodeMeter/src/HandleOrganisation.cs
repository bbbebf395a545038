/*
 * Keeps handles in a Container with at most one element per low 16-bit value, while the upper 16
 * bits stay stored alongside. SetHandle adds a handle. DeleteHandle rebuilds the stored full value
 * with GetTHandle before searching. DeleteAllHandles strips each handle to its low word, releases
 * it through the given api and removes it.
 */
using System.ComponentModel;

namespace CodeMeter
{
    class HandleOrganisation
    {
        readonly Container mshndlist = new Container();

        public HandleOrganisation()
        {
        }

        public bool SetHandle(HCMSysEntry h)
        {
            if (h == null)
            {
                return false;
            }
            HandleElement he = new HandleElement();
            he.SetHandle(h);
            // The duplicate test compares low words only. On a match the existing entry is kept
            // and false is returned.
            foreach (HandleElement el in mshndlist.Components)
            {
                if (el == he)
                {
                    return false;
                }
            }
            mshndlist.Add(he);
            return true;
        }

        public void DeleteHandle(HCMSysEntry h)
        {
            HandleElement he;
            HCMSysEntry nhnd;
            uint val;

            if (h == null)
            {
                return;
            }
            he = new HandleElement();
            // For h = 0x0007 and a stored 0x00030007, val is 0x00030000 and nhnd becomes
            // 0x00030007.
            val = GetTHandle(h);
            nhnd = new HCMSysEntry();
            nhnd.handle = h.handle | val;
            he.SetHandle(nhnd);
            foreach (HandleElement el in mshndlist.Components)
            {
                if (el == he)
                {
                    mshndlist.Remove(el);
                    return;
                }
            }
        }

        public void DeleteAllHandles(IHandleApi api)
        {
            foreach (HandleElement he in mshndlist.Components)
            {
                HCMSysEntry h = he.GetHandle();

                // GetHandle returns the stored entry itself, so this change alters the stored
                // value before Release receives it.
                h.handle &= 0xFFFF;
                api.Release(h);
                mshndlist.Remove(he);
            }
        }

        /// <summary>
        /// Returns the upper 16 bits of the first stored entry whose low word matches h, and 0 when
        /// there is no match or those bits are zero.
        /// </summary>
        public uint GetTHandle(HCMSysEntry h)
        {
            uint result = 0;

            uint low = h.handle & 0xFFFF;
            foreach (HandleElement el in mshndlist.Components)
            {
                HCMSysEntry element_handle = el.GetHandle();
                if ((element_handle.handle & 0xFFFF) == low)
                {
                    result = element_handle.handle & 0xFFFF0000;
                    break;
                }
            }
            return result;
        }
    }
}
