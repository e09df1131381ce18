/*
 * Holds relative ini paths under ShaderFixes; each doubled backslash is a C# escape for one
 * separator.
 */
using System;

namespace FixManager.Wrapper
{
    public abstract class IncludeSection
    {
        public static String CustomShaderUpscalePath = "ShaderFixes\\upscale.ini";
        public static String CustomShaderSoftwareMousePath = "ShaderFixes\\mouse.ini";
        public static String CustomShader3DVision2SBSPath = "ShaderFixes\\3dvision2sbs.ini";
    }
}
