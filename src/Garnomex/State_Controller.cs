using UnityEngine;

namespace Garnomex
{
/// <summary>
/// The handler slots of a state; each value is its index in StateMachine.sm_events.
/// </summary>
public enum SM_STATE_EVENT
{
  STATE_ENTER = 0,
  STATE_EXIT = 1,
  STATE_UPDATE = 2,
  STATE_FIXEDUPDATE = 4,
  STATE_LATEUPDATE = 5
}

/// <summary>
/// Runs the current state's update handler each frame; _F, _L and _LF add the physics and late
/// ticks.
/// </summary>
public class State_Controller: MonoBehaviour
{
  public StateMachine State_Machine;
  protected StateMachine.Caller fn;

  void Update()
  {
      if(State_Machine == null)
        return;

      SM_PROCESS_EVENT(SM_STATE_EVENT.STATE_UPDATE);
      Call(SM_STATE_EVENT.STATE_UPDATE);
  }

  /// <summary>
  /// Carries out the change that a state asked for through next_events: the old state's exit,
  /// the new handlers, the new state's enter. Nothing happens when no change is pending.
  /// </summary>
  protected void SM_PROCESS_EVENT(SM_STATE_EVENT tick)
  {
      StateMachine.Caller[] next = State_Machine.next_events;
      if(next == null)
        return;

      State_Machine.next_events = null;
      Call(SM_STATE_EVENT.STATE_EXIT);
      State_Machine.sm_events = next;
      Call(SM_STATE_EVENT.STATE_ENTER);
  }

  void Call(SM_STATE_EVENT slot)
  {
      StateMachine.Caller handler = State_Machine.sm_events[(int)slot];
      if(handler!=null)
      {
          State_Machine.sc = this;
          handler();
      }
  }
}
}
