/*
 * Moves the player racer three units sideways each frame while an arrow key is held or racerStatus
 * asks for it. A move that leaves RacingManager's allowed x range is undone. After a valid move,
 * four rows of the destination column in RacingManager's grid are checked for a crash, and
 * UpdateGrid then records the racer.
 */
using UnityEngine;

public class RacerController : MonoBehaviour {                                             //Racer in Racing Game

    public RacerStatus racerStatus;

    private void Update() {
        CheckUserInput();
    }

    void CheckUserInput() {
        // Releasing an arrow key clears a MoveRight or MoveLeft status, so a status set on the
        // public field keeps moving the racer every frame until then.
        if (Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.LeftArrow) || racerStatus == RacerStatus.Idle) {
            racerStatus = RacerStatus.Idle;
        }

        if (Input.GetKey(KeyCode.RightArrow) || racerStatus == RacerStatus.MoveRight) {
            MoveRight();
        }
        if (Input.GetKey(KeyCode.LeftArrow) || racerStatus == RacerStatus.MoveLeft) {
            MoveLeft();
        }
    }

    void MoveRight() {
        transform.position += new Vector3(3f, 0f, 0f);
        if (CheckValidPos()) {
            // Rows 0 to 3 of column 6 are tested; any occupied cell stops play and destroys the
            // racer.
            for (int i = 0; i < 4; i++) {
                if (Singleton<RacingManager>.Instance.GetTransformAtGridPosition(new Vector2(6, i)) != null) {
                    Singleton<RacingManager>.Instance.isPlaying = false;
                    Singleton<RacingManager>.Instance.RacerPlayerIsDestroy();
                    break;
                }
            }
            Singleton<RacingManager>.Instance.UpdateGrid(transform);
        }
        else {
            // Undoes the step when it went out of range, so the racer stays put.
            transform.position += new Vector3(-3f, 0f, 0f);
        }
    }

    void MoveLeft() {
        transform.position += new Vector3(-3f, 0f, 0f);
        if (CheckValidPos()) {
            for (int i = 0; i < 4; i++) {
                // A left move tests column 3 instead, the lane to the left.
                if (Singleton<RacingManager>.Instance.GetTransformAtGridPosition(new Vector2(3, i)) != null) {
                    Singleton<RacingManager>.Instance.isPlaying = false;
                    Singleton<RacingManager>.Instance.RacerPlayerIsDestroy();
                    break;
                }
            }
            Singleton<RacingManager>.Instance.UpdateGrid(transform);
        }
        else {
            transform.position += new Vector3(3f, 0f, 0f);
        }
    }

    bool CheckValidPos() {
        // Positions are cast to int, so fractional x values are truncated before the range test
        // against leftPosRacer and rightPosRacer.
        if ((int)transform.position.x > Singleton<RacingManager>.Instance.rightPosRacer || (int)transform.position.x < Singleton<RacingManager>.Instance.leftPosRacer) {
            return false;
        }
        return true;
    }

}
