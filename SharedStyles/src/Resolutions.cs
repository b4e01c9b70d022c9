namespace SharedStyles
{
    /// <summary>
    /// The size band whose style dictionary a main window has loaded. Each program names the bands
    /// its own way; names of one band share a value.
    /// </summary>
    public enum Resolutions
    {
        None = 0,
        NONE = None,
        Nothing = None,

        /// <summary>Width plus height below 1366 + 768: Styles/GlobalStyle1024x768Dictionary.xaml.</summary>
        P1024x768 = 1,
        Resolution1024x768 = P1024x768,
        FullHDDPI125 = P1024x768,

        /// <summary>Width plus height from 1366 + 768 to below 1600 + 1200: Styles/GlobalStyle1366x768Dictionary.xaml.</summary>
        P1366x768 = 2,
        Resolution1366x768 = P1366x768,
        UltraHDDPI150 = P1366x768,

        /// <summary>Any larger window: Styles/GlobalStyleDictionary.xaml.</summary>
        P1920x1080 = 3,
        Resolution1920x1080 = P1920x1080,
        UltraHDDPI200 = P1920x1080
    }
}
