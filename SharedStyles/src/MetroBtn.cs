using System.Windows.Controls;

namespace SharedStyles
{
    /// <summary>The flat command button of the programs' pages.</summary>
    public partial class MetroBtn : Button
    {
    }
}
