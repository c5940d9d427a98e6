/// <summary>
/// Four directions, with values UP 0, DOWN 1, LEFT 2, RIGHT 3.
/// </summary>
public enum DIRECTION
{
    UP,
    DOWN,
    LEFT,
    RIGHT
}
