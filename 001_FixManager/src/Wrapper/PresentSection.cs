/*
 * Names five custom shader entries as static strings, each value spelled exactly like its field
 * name, so nameof on a field yields the same text.
 */
using System;

namespace FixManager.Wrapper
{
    public abstract class PresentSection
    {
        public static String CustomShaderAutoConvergence = "CustomShaderAutoConvergence";
        public static String CustomShaderAutoConvergenceHUD = "CustomShaderAutoConvergenceHUD";
        public static String CustomShaderUpscale = "CustomShaderUpscale";
        public static String CustomShaderSoftwareMouse = "CustomShaderSoftwareMouse";
        public static String CustomShader3DVision2SBS = "CustomShader3DVision2SBS";
    }
}
