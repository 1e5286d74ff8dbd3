namespace BrineTor.Utils
{
    /// <summary>
    /// The picture sources, named as MainWindow's provider panels. Own, the user's included
    /// folders, has ordinal 0, which AllJob never picks.
    /// </summary>
    public enum Providers
    {
        Own,
        Bing,
        GoodFon,
        InterfaceLIFT,
        Randomizer,
        reWalls,
        SkinsBe,
        wallBase
    }

    /// <summary>
    /// Units of the wallpaper rotation interval.
    /// </summary>
    public enum Units
    {
        Minutes,
        Hours,
        Days
    }

    /// <summary>
    /// Units of the automatic download interval.
    /// </summary>
    public enum UpdateUnits
    {
        Hours,
        Days,
        Weeks
    }
}
