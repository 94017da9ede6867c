/*
 * Defines two License types that the providers return on success. Each reports its class-wide
 * static LicKey as its license key. Both follow the dispose pattern: Dispose() runs Dispose(true)
 * and suppresses finalization, and the private cleanup it reaches is empty.
 */
using System;
using System.ComponentModel;

namespace FenvaVo.Shared
{
    public class DesignTimeLicense : License
    {
        /// <summary>
        /// Static, so every DesignTimeLicense instance reports the same key. Changing it affects
        /// all of them at once.
        /// </summary>
        public static string LicKey = "";

        /// <summary>
        /// Sealed so subclasses extend disposal through Dispose(bool) instead. SuppressFinalize is
        /// called after cleanup succeeds.
        /// </summary>
        public sealed override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool p)
        {
            if (p)
                Cleanup();
        }
        public override string LicenseKey
        {
            get { return LicKey; }
        }
        private void Cleanup()
        {
        }
    }

    public class RuntimeLicense : License
    {
        /// <summary>
        /// Static and shared by every RuntimeLicense instance. It is separate from
        /// DesignTimeLicense.LicKey.
        /// </summary>
        public static string LicKey = "";

        /// <summary>
        /// Same pattern as DesignTimeLicense: Dispose(true) first, then finalization is suppressed.
        /// </summary>
        public sealed override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool p)
        {
            if (p)
                Cleanup();
        }
        public override string LicenseKey
        {
            get { return LicKey; }
        }
        private void Cleanup()
        {
        }
    }
}
