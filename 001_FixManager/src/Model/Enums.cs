namespace FixManager.Model
{
    public enum PlayMode
    {
        None,
        Normal2D,
        Stereo3D,
        VR
    }

    /// <summary>
    /// The render API of a game; the values are the indexes of comboBox_RenderApi.
    /// </summary>
    public enum RenderApi
    {
        Unknown,
        DirectX9,
        DirectX10,
        DirectX11,
        DirectX12,
        OpenGL,
        Vulkan
    }

    /// <summary>
    /// The 3D fix wrapper; stored in info.ini by name.
    /// </summary>
    public enum WrapperType
    {
        None,
        Unknown,
        Helixmod_DX9_old,
        Helixmod_DX9_new,
        Helixmod_DX11,
        _3dmigoto_DX10,
        _3dmigoto_DX11_old,
        _3dmigoto_DX11,
        Geo11,
        OpenGLWrapper,
        VulkanWrapper
    }

    public enum FileArchitecture
    {
        Unknown,
        x32,
        x64
    }
}
