using System;
using UnityEngine;
using Zenletia.World;

namespace Zenletia.Quest {
  /// <summary>
  /// Walks a character (the bear) from one stage gate to another in the steps of
  /// BEAR_MOVE_STATUS: it turns to its leave direction, walks through the leave point (if any),
  /// then to the end gate through the arrive point (if any), turns to its arrive direction and
  /// calls OnBearArrived. Each Update call moves it on.
  /// </summary>
  public class CharPathMgr {
    /// <summary>Called once when the character has reached the end gate.</summary>
    public Action OnBearArrived;

    private GameObject character;
    private Transform leavePoint;
    private Transform arrivePoint;
    private int leaveDirection;
    private int arriveDirection;
    private StageGate endGate;
    private BEAR_MOVE_STATUS status = BEAR_MOVE_STATUS.NONE;

    /// <summary>
    /// Places the character on the start gate and sets up the walk to the end gate (index
    /// endIndex of the map's gates). A direction below 0 faces the character left, above 0
    /// right, and 0 keeps its facing.
    /// </summary>
    public void CreateCharMove ( GameObject character, int endIndex, Transform leavePoint, Transform arrivePoint, int leaveDirection, int arriveDirection, StageGate startGate, StageGate endGate ) {
      this.character = character;
      this.leavePoint = leavePoint;
      this.arrivePoint = arrivePoint;
      this.leaveDirection = leaveDirection;
      this.arriveDirection = arriveDirection;
      this.endGate = endGate;

      character.transform.localPosition = LocalPositionOf(startGate.transform);
      status = BEAR_MOVE_STATUS.LEAVE;
    }

    /// <summary>
    /// Moves the character on by <paramref name="speed"/> units a second of the frame's time.
    /// </summary>
    public void Update ( int speed ) {
      float step = speed * Time.deltaTime;

      switch ( status ) {
      case BEAR_MOVE_STATUS.LEAVE:
        Face(leaveDirection);
        status = leavePoint != null ? BEAR_MOVE_STATUS.START : BEAR_MOVE_STATUS.MOVE;
        break;

      case BEAR_MOVE_STATUS.START:
        if ( WalkTo(leavePoint, step) ) {
          status = BEAR_MOVE_STATUS.MOVE;
        }
        break;

      case BEAR_MOVE_STATUS.MOVE:
        if ( WalkTo(arrivePoint != null ? arrivePoint : endGate.transform, step) ) {
          status = arrivePoint != null ? BEAR_MOVE_STATUS.END : BEAR_MOVE_STATUS.ARRIVE;
        }
        break;

      case BEAR_MOVE_STATUS.END:
        if ( WalkTo(endGate.transform, step) ) {
          status = BEAR_MOVE_STATUS.ARRIVE;
        }
        break;

      case BEAR_MOVE_STATUS.ARRIVE:
        Face(arriveDirection);
        status = BEAR_MOVE_STATUS.NONE;
        if ( OnBearArrived != null ) {
          OnBearArrived();
        }
        break;
      }
    }

    /// <summary>
    /// One step toward the target; true once the character stands on it.
    /// </summary>
    private bool WalkTo ( Transform target, float step ) {
      Vector3 goal = LocalPositionOf(target);
      character.transform.localPosition = Vector3.MoveTowards(character.transform.localPosition, goal, step);
      return character.transform.localPosition == goal;
    }

    private Vector3 LocalPositionOf ( Transform target ) {
      Transform parent = character.transform.parent;
      return parent != null ? parent.InverseTransformPoint(target.position) : target.position;
    }

    private void Face ( int direction ) {
      if ( direction == 0 ) {
        return;
      }
      Vector3 scale = character.transform.localScale;
      scale.x = Mathf.Abs(scale.x) * (direction < 0 ? -1 : 1);
      character.transform.localScale = scale;
    }
  }
}
