/// <summary>
/// Colour of the swipe tutor line.
/// </summary>
public enum DragColor
{
    White,
    Green,
    Red
}
