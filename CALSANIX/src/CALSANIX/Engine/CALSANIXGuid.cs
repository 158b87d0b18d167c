/*
 * Wraps an identifier held as an object, in practice a non-blank string, and returns it through
 * ToString. An instance created without arguments gets a fresh 32-digit hexadecimal GUID. One
 * created from a value keeps it only when IsGuid accepts it, and otherwise holds null. The file
 * also declares a marker attribute for methods, allowed once per method and not inherited.
 */
using System;

namespace CALSANIX.Engine
{
    [AttributeUsage(AttributeTargets.Method, 
                    Inherited = false, AllowMultiple = false)]
    sealed class ClientVisibleMethodAttribute : Attribute
    {
       
        public ClientVisibleMethodAttribute() 
        {}
    }


    public class CALSANIXGuid
    {
        private Object _guid;
        private object guid
        {
            get { return _guid; }
            set
            {
                // Object != compares references, so an equal string held by a different instance
                // still counts as a change and clears the cached text flag.
                if (_guid != value)
                {
                    _guid = value;
                    strguidcomputed = false;
                }
            }
        }

        private string strguid;
        private bool strguidcomputed;

        public CALSANIXGuid()
        {
            SelfCreate();
        }

        public CALSANIXGuid(Object guid)
        {
            // Null, non-string and blank values are ignored and leave the identifier null.
            if (IsGuid(guid))
            {
                this.guid = guid;
            }
        }

        private void SelfCreate()
        {
            guid = CreateGuid();
        }

        public static bool IsGuid(Object guid)
        {
            if (guid == null)
                return false;
            // Only checks for a non-blank string; the text need not have GUID format.
            if ((guid is string) && (((string)guid).Trim().Length > 0))
                return true;
            return false;
        }

        public override string ToString()
        {
            // A string identifier is returned directly on every call; a null one yields "(null)",
            // which is then cached by setting strguidcomputed.
            if (!strguidcomputed)
            {
                if (_guid == null)
                    strguid = "(null)";
                if (_guid is string)
                    return (string)_guid;
            }
            
            strguidcomputed = true;
            return strguid;
        }

        public static String CreateGuid()
        {
            // The N format gives 32 hexadecimal digits without hyphens or braces.
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// teoretycznie można tworzyć bezpośrednio
        /// po prostu inicjujac
        /// </summary>
        /// <param name="strGuid"></param>
        internal static void CreateIfNeed(ref CALSANIXGuid strGuid)
        {
            // A new instance only when there is none or it holds no identifier.
            if (strGuid == null || !IsGuid(strGuid._guid))
                strGuid = new CALSANIXGuid();
        }
    }
}
