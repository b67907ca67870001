namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The numbers are explicit. Keep them, since a stored value maps back to a position by number.
    /// </summary>
    public enum AdPosition
    {
        Top = 0,  // Same as TopLeft
        Bottom = 1,  // Same as BottomLeft
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5,
        Center = 6,
    }
}
