/// <summary>
/// Movement states for a different game mode. They are not used by the falling-block code.
/// </summary>
public enum FrogMoveStatus
{
    Idle,
    MoveLeft,
    MoveRight,
    MoveUp,
    MoveDown,
    EndMove
}

public enum Direction
{
    Right,
    Left,
    Up,
    Down
}

public enum BallDirection
{
    Idle,
    TopRight,
    TopLeft,
    BottomRight,
    BottomLeft
}
