// Stand-in for the commercial SMPP client library's licence manager, which no registry serves.
// There is no licence server and no key here: every key is refused.
using System;

namespace Smpp
{
    public static class SmppLicense
    {
        public static void SetLicense(string key)
        {
            throw new InvalidOperationException("SMPP licence refused: the key is not valid.");
        }
    }
}
