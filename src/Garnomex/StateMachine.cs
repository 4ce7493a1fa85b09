using UnityEngine;

namespace Garnomex
{
public class StateMachine<T> : StateMachine where T : State_Controller
{
  /// <summary>
  /// Gives null when the stored controller isn't a T.
  /// </summary>
  public T sc {get{return base.sc as T;}}
}

/// <summary>
/// The current state's handlers, one slot per SM_STATE_EVENT, and the controller they serve.
/// </summary>
public class StateMachine
{
  public delegate void Caller();

  public Caller[] sm_events = new Caller[6];

  /// <summary>
  /// A state asks for the next state by setting its handlers here; the controller installs them
  /// on its next tick.
  /// </summary>
  public Caller[] next_events;

  public State_Controller sc;
}
}
