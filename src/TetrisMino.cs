/*
 * Moves one falling piece from the arrow keys or from a status set by TetrisManager's buttons,
 * checked every frame. Each step moves or rotates the Transform first, tests the result against
 * the board edges and TetrisManager's grid, and either records it with UpdateGrid or undoes it.
 * When a step down fails the piece lands: TetrisManager clears rows, ends the game or queues the
 * next spawn, and the piece disables itself.
 */
using UnityEngine;

public class TetrisMino : MonoBehaviour
{
    public bool allowRotation = true;
    public bool limitRotation = false;

    /// <summary>
    /// Time of the last step down; gravity fires once Time.time − fall reaches
    /// SaveManager.minoMoveDownTimer.
    /// </summary>
    private float fall = 0;
    private float verticalTimer = 0;
    private float horizontalTimer = 0;
    private float horizontalButtonDownTimer = 0;
    private float verticalButtonDownTimer = 0;
    private bool moveImmediateHorizontal = true;
    private bool moveImmediateVertical = true;

    /// <summary>
    /// Held right: one step at press, the next after about 0.2 + 0.1 = 0.3 s, then one per 0.1 s as
    /// frames allow.
    /// </summary>
    private float waitButtonDownTimer = 0.2f;
    private float waitVerticalTimer = 0.05f;
    private float waitHorizontalTimer = 0.1f;

    public TetrisMinoStatus tetrisMinoStatus;

    private void Start()
    {
        tetrisMinoStatus = TetrisMinoStatus.Idle;
    }

    private void Update()
    {
        CheckUserInput();
    }

    /// <summary>
    /// Releases and End statuses are handled first so repeat timers reset before any move this
    /// frame; several moves can run in one frame, each tested on its own.
    /// </summary>
    private void CheckUserInput()
    {
        if (Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.LeftArrow) || tetrisMinoStatus == TetrisMinoStatus.EndMoveHorizontal)
        {
            tetrisMinoStatus = TetrisMinoStatus.Idle;
            moveImmediateHorizontal = true;
            horizontalButtonDownTimer = 0; 
            horizontalTimer = 0;
        }

        if (Input.GetKeyUp(KeyCode.DownArrow) || tetrisMinoStatus == TetrisMinoStatus.EndMoveDown)
        {
            tetrisMinoStatus = TetrisMinoStatus.Idle;
            moveImmediateVertical = true;
            verticalButtonDownTimer = 0;
            verticalTimer = 0;
        }

        if(Input.GetKey(KeyCode.RightArrow) || tetrisMinoStatus == TetrisMinoStatus.MoveRight)
        {
            MoveRight();
        }

        if (Input.GetKey(KeyCode.LeftArrow) || tetrisMinoStatus == TetrisMinoStatus.MoveLeft)
        {
            MoveLeft();
        }

        if (Input.GetKeyDown(KeyCode.UpArrow) || tetrisMinoStatus == TetrisMinoStatus.Rotate)
        {
            tetrisMinoStatus = TetrisMinoStatus.Idle;
            Rotate();
        }

        if (Input.GetKey(KeyCode.DownArrow) || Time.time - fall >= SaveManager.minoMoveDownTimer || tetrisMinoStatus == TetrisMinoStatus.MoveDown)
        {
            MoveDown();
        }
    }

    /// <summary>
    /// Step, test, then keep or undo: a blocked move leaves the piece where it was with no sound.
    /// </summary>
    private void MoveRight()
    {
        if (!moveImmediateHorizontal)
        {
            if (horizontalButtonDownTimer < waitButtonDownTimer)
            {
                horizontalButtonDownTimer += Time.deltaTime;
                return;
            }

            if (horizontalTimer < waitHorizontalTimer)
            {
                horizontalTimer += Time.deltaTime;
                return;
            }
        }
        else
        {
            moveImmediateHorizontal = false;    
        }

        horizontalTimer = 0;

        transform.position += new Vector3(1, 0, 0);

        if (CheckIsValidPosition())
        {
            Singleton<TetrisManager>.Instance.UpdateGrid(transform);
            Singleton<AudioManager>.Instance.PlayMove();
        }
        else
        {
            transform.position += new Vector3(-1, 0, 0);
        }
    }

    private void MoveLeft()
    {
        if (!moveImmediateHorizontal)
        {
            if (horizontalButtonDownTimer < waitButtonDownTimer)
            {
                horizontalButtonDownTimer += Time.deltaTime;
                return;
            }

            if (horizontalTimer < waitHorizontalTimer)
            {
                horizontalTimer += Time.deltaTime;
                return;
            }
        }
        else
        {
            moveImmediateHorizontal = false;   
        }

        horizontalTimer = 0;

        transform.position += new Vector3(-1, 0, 0);

        if (CheckIsValidPosition())
        {
            Singleton<TetrisManager>.Instance.UpdateGrid(transform);
            Singleton<AudioManager>.Instance.PlayMove();
        }
        else
        {
            transform.position += new Vector3(1, 0, 0);
        }
    }

    /// <summary>
    /// Unlike sideways repeat, while the down key or MoveDown status is held the second wait is
    /// skipped, so after the 0.2 s hold delay the piece drops a row every frame. Early returns
    /// leave fall unchanged, so gravity keeps calling this each frame until a step is taken.
    /// </summary>
    private void MoveDown()
    {
        if (!moveImmediateVertical)
        {
            if (verticalButtonDownTimer < waitButtonDownTimer)
            {
                verticalButtonDownTimer += Time.deltaTime;
                return;
            }

            if (tetrisMinoStatus != TetrisMinoStatus.MoveDown && !Input.GetKey(KeyCode.DownArrow) && verticalTimer < waitVerticalTimer)
            {
                verticalTimer += Time.deltaTime;
                return;
            }
        }
        else
        {
            moveImmediateVertical = false;
        }

        verticalTimer = 0;

        transform.position += new Vector3(0, -1, 0);

        if (CheckIsValidPosition())
        {
            Singleton<TetrisManager>.Instance.UpdateGrid(transform);

            if (tetrisMinoStatus == TetrisMinoStatus.MoveDown || Input.GetKey(KeyCode.DownArrow))
            {
                Singleton<AudioManager>.Instance.PlayMove();
            }
        }
        else
        {
            // The failed step is undone; grid already holds this position from the last successful
            // move, so no UpdateGrid is needed. Landing with any block above row 19 ends the game.
            transform.position += new Vector3(0, 1, 0);
            Singleton<AudioManager>.Instance.PlayLand();
            Singleton<TetrisManager>.Instance.CheckWarningAboveGrid();
            Singleton<TetrisManager>.Instance.CheckFullRow();

            if (Singleton<TetrisManager>.Instance.CheckIsAboveGrid(this))
            {
                Singleton<GUIManager>.Instance.ShowGridEnd();
                Singleton<GUIManager>.Instance.ShowFinishMenu();
                Singleton<TetrisManager>.Instance.FinishGame();
            }
            else
            {
                Singleton<TetrisManager>.Instance.CheckSpawnNextTetrisMino();
            }

            // Stops this piece's Update, so it no longer reads input once it is part of the stack.
            enabled = false;
        }

        fall = Time.time;
    }

    /// <summary>
    /// Turn, and accept if valid; if out only past the walls without overlap, shift back in by
    /// GetOffsetX_OutOfGrid and accept if that fits, otherwise undo the shift and the turn. With
    /// limitRotation the piece flips between 0° and 90° instead of turning on.
    /// </summary>
    private void Rotate()
    {
        if (allowRotation)
        {
            if (limitRotation)
            {
                if (transform.rotation.eulerAngles.z >= 90)
                {
                    transform.Rotate(0, 0, -90);
                }
                else
                {
                    transform.Rotate(0, 0, 90);
                }
            }
            else
            {
                transform.Rotate(0, 0, 90);
            }

            if (CheckIsInsideGrid() && !CheckIsOverlapOtherTetrisMino())
            {
                Singleton<TetrisManager>.Instance.UpdateGrid(transform);
                Singleton<AudioManager>.Instance.PlayRotate();
            }

            if (!CheckIsInsideGrid() && !CheckIsOverlapOtherTetrisMino())
            {
                int offsetX_OutOfGrid = GetOffsetX_OutOfGrid();
                transform.position += new Vector3(-offsetX_OutOfGrid, 0, 0);

                if (CheckIsInsideGrid() && !CheckIsOverlapOtherTetrisMino())
                {
                    Singleton<TetrisManager>.Instance.UpdateGrid(transform);
                    Singleton<AudioManager>.Instance.PlayRotate();

                    return;
                }
                else
                {
                    transform.position += new Vector3(offsetX_OutOfGrid, 0, 0);
                }
            }

            // Any still-invalid state reverses the turn; the limitRotation branch is its own
            // inverse, taking 90° back to 0° and 0° back to 90°.
            if (CheckIsInsideGrid() && CheckIsOverlapOtherTetrisMino() || !CheckIsInsideGrid() && CheckIsOverlapOtherTetrisMino() || !CheckIsInsideGrid() && !CheckIsOverlapOtherTetrisMino())
            {
                if (limitRotation)
                {
                    if (transform.rotation.eulerAngles.z >= 90)
                    {
                        transform.Rotate(0, 0, -90);
                    }
                    else
                    {
                        transform.Rotate(0, 0, 90);
                    }
                }
                else
                {
                    transform.Rotate(0, 0, -90);
                }
            }
        }
    }

    private bool CheckIsValidPosition()
    {
        if (CheckIsInsideGrid() && !CheckIsOverlapOtherTetrisMino())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the most negative x when blocks stick out left, else how far the rightmost block
    /// passes column 9. Example: blocks at −1…2 give −1, shifted by +1; blocks at 8…11 give 2,
    /// shifted by −2.
    /// </summary>
    private int GetOffsetX_OutOfGrid()
    {
        int minOffsetX = 0;
        int maxOffsetX = 0;

        foreach (Transform child in transform)
        {
            Vector2 pos = FunctionLibrary.Round(child.position);

            if ((int)pos.x < 0)
            {
                if ((int)pos.x <= minOffsetX)
                {
                    minOffsetX = (int)pos.x;
                }
            }

            if ((int)pos.x > 9)
            {
                if ((int)pos.x >= maxOffsetX)
                {
                    maxOffsetX = (int)pos.x;
                }
            }
        }

        if (minOffsetX < 0)
        {
            return minOffsetX;
        }

        return maxOffsetX - 9;
    }

    /// <summary>
    /// Tests sides and bottom only; blocks above row 19 count as inside, which lets a freshly
    /// spawned piece move and turn above the board.
    /// </summary>
    private bool CheckIsInsideGrid()
    {
        foreach (Transform child in transform)
        {
            Vector2 pos = FunctionLibrary.Round(child.position);

            if ((int)pos.x < 0 || (int)pos.x >= 10 || (int)pos.y < 0)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Blocks of this same piece are ignored, since grid still holds its previous position;
    /// positions off the board come back null and never overlap.
    /// </summary>
    private bool CheckIsOverlapOtherTetrisMino()
    {
        foreach (Transform child in transform)
        {
            Vector2 pos = FunctionLibrary.Round(child.position);

            if (Singleton<TetrisManager>.Instance.GetTransformAtGridPosition(pos) != null && Singleton<TetrisManager>.Instance.GetTransformAtGridPosition(pos).parent != transform)
            {
                return true;  
            }
        }

        return false;
    }
}
