using System;

namespace CodeMeter
{
    public class CmUvdLogin
    {
        private UInt32 LoginNumber;
        /// <summary>
        /// Create a new CodeMeter Server Login Object.  Use with the CmAccess.CmActionLogin method
        /// </summary>
        public CmUvdLogin()
        {
            // Zero means no login session, and the field is only set here, so this object never
            // reports valid.
            LoginNumber = 0;
        }
        /// <summary>
        /// Create a new CodeMeter Server Login Object.  Use with the CmAccess.CmActionLogin method
        /// </summary>
        /// <param name="loginNumber">Login Session ID - Use the CmAccess.CmBeginUvdTransaction method to start login session</param>
        public CmUvdLogin(UInt32 loginNumber)
        {
            // Stored unchecked, so passing zero gives an invalid object.
            LoginNumber = loginNumber;
        }
        /// <summary>
        /// Check If Server Login Object is Valid (not 0)
        /// </summary>
        /// <returns>True if valid</returns>
        public bool IsValid()
        {
            // The field is unsigned, so any nonzero session ID counts as valid, with no other
            // range check.
            return LoginNumber > 0;
        }
        /// <summary>
        /// Get CodeMeter Login Object
        /// </summary>
        /// <returns>Login object as UInt32</returns>
        public UInt32 Get()
        {
            return LoginNumber;
        }
    }
}
