using UnityEngine;

namespace Garnomex
{
public class State_Controller_F: State_Controller
{
  void FixedUpdate()
  {
      if(State_Machine == null)
        return;    
      
      SM_PROCESS_EVENT(SM_STATE_EVENT.STATE_FIXEDUPDATE);
      // Handlers are read after SM_PROCESS_EVENT, so one it installs for the FixedUpdate slot runs
      // in this same tick.
      StateMachine.Caller fn = State_Machine.sm_events[(int)SM_STATE_EVENT.STATE_FIXEDUPDATE];
      if(fn!=null)
      {
          // Set before the call so the handler sees this controller as sc.
          State_Machine.sc = this;
          fn();
      }
  }
}
}
