namespace FixManager
{
    public enum DisplayType
    {
        Monitor,
        Projector,
        Tv,
        Vr,
        All
    }

    /// <summary>
    /// The display profiles; the values are the indexes of Settings.ActiveDisplayProfile, the names are ini section names.
    /// </summary>
    public enum DisplayProfileType
    {
        Monitor,
        Projector,
        TV,
        VR
    }

    public enum TabView
    {
        Total,
        NewProfile,
        EditProfile
    }

    /// <summary>
    /// The buttons and content a CustomDialog shows.
    /// </summary>
    public enum DialogButtons
    {
        OK,
        YesNo,
        TextInput,
        ChangeNotes,
        ChangeNotesYesNo,
        CmuWarningDialog,
        Donate,
        DonateShaderHackers,
        DriverUpdateDialog,
        FixChoice,
        SliFixChoice,
        WrapperChoice,
        GeneralVrInfo,
        MinimizeToTray,
        ProfileSelectionAppStart,
        ShowImportantFaq,
        _3dVisionAnnouncement
    }
}
