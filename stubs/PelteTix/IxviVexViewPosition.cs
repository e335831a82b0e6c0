// Stand-in for the PelteTix ads SDK (IxviVexViewPosition): where a banner view sits on screen.
namespace PelteTix
{
    public enum IxviVexViewPosition
    {
        Top,
        Bottom,
        Center
    }
}
