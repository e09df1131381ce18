namespace FixManager.Helpers
{
    /// <summary>
    /// How VisionHelper.saveFixData saves a profile: from the editor, or from a fix update.
    /// </summary>
    public enum SaveMode
    {
        Normal,
        FixUpdate
    }
}
