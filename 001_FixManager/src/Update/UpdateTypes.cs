namespace FixManager.Update
{
    /// <summary>
    /// Which download of a fix: the regular one or the alternative one (names written to 3dfix_version.ini).
    /// </summary>
    public enum FixType
    {
        Regular,
        Alternative
    }

    /// <summary>
    /// The release a program or fix update belongs to.
    /// </summary>
    public enum ReleaseType
    {
        _3dFixManager,
        VR
    }
}
