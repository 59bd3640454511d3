using System;

namespace PRIRONOR.Cloud.Common
{
    public class MTCSDebug // static class with conditional compilation and win rt ui library build
    {
        private static bool _break;
        public static void EnableBreak(bool e) { _break = e; }
        public static void Break()
        {
            if (_break)
            {
#if DEBUG
                System.Diagnostics.Debugger.Break();
#endif
            }
        }
        public static void Break(Exception ex) { Break(); } // quick visual check that exceptions are tracked
    }

}
