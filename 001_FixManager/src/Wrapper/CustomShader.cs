/*
 * Holds global on/off switches for five custom shader features, all off until other code sets
 * them.
 */
using System;

namespace FixManager.Wrapper
{
    public abstract class CustomShader
    {
        public static Boolean EnableAutoConvergence = false;
        public static Boolean EnableAutoConvergenceHUD = false;
        public static Boolean EnableUpscale = false;
        public static Boolean EnableSoftwareMouse = false;
        public static Boolean Enable3DVision2SBS = false;
    }
}
