/*
 * Chooses the checksum a frame carries: none, 16-bit or 32-bit CRC.
 */
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;

namespace Link.Cob.NonSafe.NonSafeApduFormatter
{
    enum RequiredCrc
    {
        None,
        NonSafeCrc16,
        NonSafeCrc32
    }
}
