namespace SharedStyles
{
    /// <summary>A column's filtering control that can be cleared and set to one value from code.</summary>
    public interface IFilterValue
    {
        void ClearFilter();
        void SetFilter(object value);
    }
}
