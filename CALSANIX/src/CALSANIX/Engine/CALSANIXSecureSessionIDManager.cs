using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.SessionState;

namespace CALSANIX.Engine
{
    /// <summary>
    /// Appends to each session ID an HMAC of the ID, the client IP and the instance GUID, so a
    /// cookie only works from the address it was made for.
    /// </summary>
    public class CALSANIXSecureSessionIDManager : SessionIDManager
    {
        private static readonly string instanceguid = CALSANIXApp.InstanceGuid;

        public string GetClientsFingerprint()
        {
            return HttpContext.Current.Request.UserHostAddress + CALSANIXApp.InstanceGuid;
        }

        public string ComputeSecurityCode(string id)
        {
            // A null instance GUID gives an empty key.
            var key = Encoding.UTF8.GetBytes(CALSANIXApp.InstanceGuid ?? string.Empty);
            using (var hmac = new HMACSHA256(key))
            {
                var hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(id + GetClientsFingerprint()));
                // Keeps the first 16 bytes of the hash as 32 hex characters.
                return BitConverter.ToString(hash, 0, 16).Replace("-", string.Empty);
            }
        }

        /// <summary>
        /// An id that does not validate is dropped, so the request starts a new session: Mono's
        /// SessionIDManager would otherwise fail the request, where ASP.NET starts a new one.
        /// </summary>
        public override string Decode(string id)
        {
            var decoded = base.Decode(id);
            return Validate(decoded) ? decoded : null;
        }

        public override string CreateSessionID(HttpContext context)
        {
            var sessionId = base.CreateSessionID(context);
            var securityCode = ComputeSecurityCode(sessionId);
            return sessionId + "_" + securityCode;
        }

        /// <summary>
        /// Expects "id_code". A missing part throws inside the try and yields false; a change of
        /// client IP invalidates the session.
        /// </summary>
        public override bool Validate(string id)
        {
            bool validId = false;
            bool validCode = true;

            // No id at all (Mono asks about that too) means a new session.
            if (id == null)
                return true;

            try
            {
                // Relies on base IDs never holding '_'; any third part is ignored.
                var sessionId = id.Split('_')[0];
                var securityCode = id.Split('_')[1];
                var expectedCode = ComputeSecurityCode(sessionId);

                validId = base.Validate(sessionId);
                validCode = expectedCode == securityCode;

                if (validCode && validId)
                    return true;
            }
            catch
            {
            }

            return false;
        }
    }
}
