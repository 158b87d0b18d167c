/*
 * Holds the JavaScript snippet used as an onchange handler, which passes the changed element to
 * RegisterToSend.
 */
namespace CALSANIX.Engine
{
    public class CALSANIXClientScripts
    {
        public static readonly string GenericOnChangeScript =
            "RegisterToSend(this);";
    }
}
