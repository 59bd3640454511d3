/*
 * IsMono is true when the type Mono.Runtime can be resolved.
 */
using System;

namespace PRIRONOR.Cloud.Common
{
    public class Platform
    {
        public static bool IsMono { get { return Type.GetType("Mono.Runtime") != null; } }
    }
}
