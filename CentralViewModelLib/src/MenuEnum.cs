namespace CentralViewModelLib
{
    /// <summary>
    /// Tabs of the I/O modules screen, in tab order; each has its own context menu.
    /// </summary>
    public enum MenuEnum
    {
        General,
        Actions,
        Scripts
    }
}
