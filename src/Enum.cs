/// <summary>
/// Movement states of the frog: a press sets one, and FrogManager makes that move in Update.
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

public enum MenuStatus
{
    None,
    ShowingLogo,
    SelectingGame
}

/// <summary>
/// TetrisManager reads the four Tetris values to pick variant rules and the high score to save: Two
/// slides the stack right, Three hides it, Four raises it.
/// </summary>
public enum PlayGameStatus
{
    None,
    PlayTetris,
    PlayTank,
    PlayRacing,
    PlaySnake,
    PlaySupplementShooting,
    PlayShootingPlayers,
    PlayBrickBreaker,
    PlayFrog,
    PlayMatchThree,
    PlayTetrisTwo,
    PlayTetrisThree,
    PlayTetrisFour
}

/// <summary>
/// Follows the order of IntroductionMenu.listGame, as SwitchSelectGameStatus counts it.
/// </summary>
public enum SelectGameStatus
{
    None,
    SelectTetris,
    SelectTank,
    SelectRacing,
    SelectSnake,
    SelectSupplementShooting,
    SelectShootingPlayers,
    SelectBrickBreaker,
    SelectFrog,
    SelectMatchThree,
    SelectTetrisTwo,
    SelectTetrisThree,
    SelectTetrisFour
}

/// <summary>
/// Set on the falling piece by TetrisManager's button handlers; TetrisMino reads it each frame
/// alongside the arrow keys.
/// </summary>
public enum TetrisMinoStatus
{
    Idle,
    MoveRight,
    MoveLeft,
    MoveDown,
    /// <summary>
    /// Consumed once: TetrisMino sets the status back to Idle before rotating, so a single press
    /// turns the piece once.
    /// </summary>
    Rotate,
    /// <summary>
    /// The two End values reset the status to Idle and restart that axis's key-repeat timers.
    /// </summary>
    EndMoveHorizontal,
    EndMoveDown
}

public enum RacerStatus
{
    Idle,
    MoveRight,
    MoveLeft
}

public enum SnakePlayerStatus
{
    Idle,
    MoveRight,
    MoveLeft,
    MoveUp,
    MoveDown,
    EndMove
}

public enum ShootingPlayerMoveStatus
{
    Idle,
    MoveRight,
    MoveLeft,
    EndMoveHorizontal
}

public enum ShootingPlayerFireStatus
{
    Idle,
    StartFire,
    EndFire
}

public enum SupplementShootingPlayerMoveStatus
{
    Idle,
    MoveRight,
    MoveLeft,
    EndMoveHorizontal
}

public enum SupplementShootingPlayerFireStatus
{
    Idle,
    StartFire,
    EndFire
}
