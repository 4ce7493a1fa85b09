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
}
